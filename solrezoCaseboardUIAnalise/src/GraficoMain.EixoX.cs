/*
 * Applies edits from a chart settings panel to a Syncfusion SfChart, covering the watermark, the
 * header title, the legend and both axes. Each handler reads the ConfiguracoesGrafico kept in the
 * chart's Tag, updates one field from the sending control, and then pushes that value onto the
 * matching chart element: the watermark, the header TextBlock, the legend, PrimaryAxis (X) or
 * SecondaryAxis (Y). Each handler returns early while the window's AbrindoPropriedades flag is
 * set, so controls can be filled from saved settings without writing back. Each handler takes the
 * chart, and sometimes the UCGraficoConfiguracoes panel, as extra parameters, so it must be
 * attached through a wrapper that supplies them. Any exception is caught and shown with
 * CbMessageBox.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using Microsoft.WindowsAPICodePack.Shell;
using Syncfusion.UI.Xaml.Charts;
using System.Windows.Markup;
using System.Windows.Forms;
using Syncfusion.Data.Extensions;

namespace _solrezo.Caseboard.UI.Analise
{
     public partial class GraficoMain : ChromelessWindow
    {
        #region Grafico

        /// <summary>
        /// Rebuilds the whole watermark as text from the box's contents. A text watermark and an
        /// image watermark are exclusive, so the image setting is cleared and the text-only font
        /// controls are enabled again.
        /// </summary>
        private void TbMarcaDaguaTexto_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                // Skipped while AbrindoPropriedades is set, so text assigned while the panel is
                // being loaded is not written back into the settings or the chart.
                if (this.AbrindoPropriedades)
                    return;

                // The chart's Tag must hold a ConfiguracoesGrafico; otherwise the as-cast gives
                // null, the next line throws, and the catch block shows the message.
                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.MarcaDaguaTexto = (sender as System.Windows.Controls.TextBox).Text;

                // Clearing the stored image keeps only one watermark source in the settings, which
                // matches the text box for the image being emptied further down.
                configuracoesGrafico.MarcaDaguaImagem = null;
                // A new Watermark is built on every keystroke and replaces the previous one when
                // it is assigned to the chart at the end, so no earlier watermark state carries
                // over.
                Watermark watermark = new Watermark() {
                    Name = "wmMarcadagua"
                };
                // The font, size, weight, style and colour all come from the stored settings, so
                // only the text changes here and the other watermark options keep their saved
                // values.
                watermark.Content = new TextBlock()
                {
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    FontSize = configuracoesGrafico.MarcaDaguaFonteTamanho,
                    FontFamily = configuracoesGrafico.MarcaDaguaFonte,
                    FontWeight = configuracoesGrafico.MarcaDaguaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    FontStyle = configuracoesGrafico.MarcaDaguaItalico ? FontStyles.Italic : FontStyles.Normal,
                    Foreground = configuracoesGrafico.MarcaDaguaFonteCor,
                    Text = configuracoesGrafico.MarcaDaguaTexto
                };
                // Opacity is stored as a percentage and scaled to WPF's 0–1 range; for example, a
                // stored 40 gives 0.4.
                watermark.Opacity = configuracoesGrafico.MarcaDaguaOpacidade / 100.0;
                // A ZIndex of -1 sorts the watermark below siblings that keep the default 0, in
                // any panel that honours ZIndex.
                System.Windows.Controls.Panel.SetZIndex(watermark, -1);

                // These font controls only apply to a text watermark, so they are enabled here.
                // The image path box is emptied to match the cleared image setting.
                ucConfiguracoes.btnMarcaDaguaItalico.IsEnabled = true;
                ucConfiguracoes.btnMarcaDaguaNegrito.IsEnabled = true;
                ucConfiguracoes.cppMarcaDaguaCorFonte.IsEnabled = true;
                ucConfiguracoes.cbMarcaDaguaFonte.IsEnabled = true;
                ucConfiguracoes.cbMarcaDaguaTamanhoFonte.IsEnabled = true;
                ucConfiguracoes.tbMarcaDaguaImagem.Text = string.Empty;

                // The chart gets the watermark only after it is fully configured. If anything
                // above throws, the chart keeps its old watermark, but settings fields changed
                // before the failure stay changed.
                grafico.Watermark = watermark;
            }
            catch (Exception ex)
            {
                // The error is only shown, not rethrown, so the UI keeps running with whatever
                // partial change was made before the failure.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the title colour from the palette's selected brush and applies it to the chart
        /// header, which must be a TextBlock for the assignment to succeed.
        /// </summary>
        private void CppCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                // The sender must be a ColorPickerPalette; any other control gives null and a
                // caught exception.
                ColorPickerPalette colorPickerPalette = sender as ColorPickerPalette;
                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.TituloCor = colorPickerPalette.SelectedBrush;
                (grafico.Header as TextBlock).Foreground = configuracoesGrafico.TituloCor;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the title font size. The combo box items must be boxed ints, because the cast is a
        /// direct unboxing; any other item type, or no selection, throws and is shown.
        /// </summary>
        private void CbTamanhoFonte_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.TituloTamanho = (int)(sender as System.Windows.Controls.ComboBox).SelectedItem;
                (grafico.Header as TextBlock).FontSize = configuracoesGrafico.TituloTamanho;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles bold on the title. The stored flag, not the button, decides the new state, and
        /// the button background shows it: Gray means on, Transparent means off.
        /// </summary>
        private void BtnNegrito_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // When bold is currently on, this branch turns it off.
                if (configuracoesGrafico.TituloNegrito)
                {
                    configuracoesGrafico.TituloNegrito = false;
                    (grafico.Header as TextBlock).FontWeight = FontWeights.Normal;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Transparent;
                }
                else
                {
                    configuracoesGrafico.TituloNegrito = true;
                    (grafico.Header as TextBlock).FontWeight = FontWeights.Bold;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Gray;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles italic on the title in the same way as bold: the stored flag decides the new
        /// state, and the button background shows Gray when on and Transparent when off.
        /// </summary>
        private void BtnItalico_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // When italic is currently on, this branch turns it off.
                if (configuracoesGrafico.TituloItalico)
                {
                    configuracoesGrafico.TituloItalico = false;
                    (grafico.Header as TextBlock).FontStyle = FontStyles.Normal;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Transparent;
                }
                else
                {
                    configuracoesGrafico.TituloItalico = true;
                    (grafico.Header as TextBlock).FontStyle = FontStyles.Italic;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Gray;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Takes the title font from the selected ComboBoxItem's own FontFamily, which is how each
        /// item carries its font. The combo box itself is switched to that font so its closed face
        /// previews it.
        /// </summary>
        private void CbNomeFonte_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // SelectedItem must be a ComboBoxItem; a null selection or a plain item throws at
                // the next line and is reported.
                var comboBoxItem = (sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem;
                configuracoesGrafico.TituloFonte = comboBoxItem.FontFamily;
                (sender as System.Windows.Controls.ComboBox).FontFamily = configuracoesGrafico.TituloFonte;
                (grafico.Header as TextBlock).FontFamily = configuracoesGrafico.TituloFonte;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the text box contents into the stored title and into the chart header on every
        /// change, so the header follows each keystroke.
        /// </summary>
        private void TbNomeGrafico_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.Titulo = (sender as System.Windows.Controls.TextBox).Text;
                (grafico.Header as TextBlock).Text = configuracoesGrafico.Titulo;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the legend position from the selected ComboBoxItem's Tag, which must be a
        /// GraficoPosicaoLegenda value. The value is stored, and the chart's legend is docked to
        /// the matching side.
        /// </summary>
        private void CbLegendaPosicao_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // The setting is stored before the legend check, so a chart with no legend still
                // keeps the chosen position.
                configuracoesGrafico.PosicaoLegenda = (GraficoPosicaoLegenda)((sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem).Tag;
                // Without a legend on the chart, only the stored setting changes.
                if (grafico.Legend != null)
                {
                    // The legend is cast to ChartLegend, so a legend of another type throws and is
                    // reported. Return and break have the same effect here because nothing follows
                    // the switch.
                    switch (configuracoesGrafico.PosicaoLegenda)
                    {
                        case GraficoPosicaoLegenda.Esquerda:
                            ((ChartLegend)grafico.Legend).DockPosition = ChartDock.Left;
                            return;
                        case GraficoPosicaoLegenda.Direita:
                            ((ChartLegend)grafico.Legend).DockPosition = ChartDock.Right;
                            return;
                        case GraficoPosicaoLegenda.Acima:
                            ((ChartLegend)grafico.Legend).DockPosition = ChartDock.Top;
                            return;
                        case GraficoPosicaoLegenda.Abaixo:
                            ((ChartLegend)grafico.Legend).DockPosition = ChartDock.Bottom;
                            return;
                        case GraficoPosicaoLegenda.Flutuante:
                            ((ChartLegend)grafico.Legend).DockPosition = ChartDock.Floating;
                            break;
                        // An enum value not listed above leaves the current dock position
                        // unchanged.
                        default:
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The X axis is the chart's PrimaryAxis. The same handler serves both checking and
        /// unchecking, and any state other than true, including an indeterminate null, hides the
        /// axis.
        /// </summary>
        private void CkEixoXVisivel_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                bool? marcado = (sender as System.Windows.Controls.CheckBox).IsChecked;
                if (marcado == true)
                {
                    configuracoesGrafico.EixoXVisivel = true;
                    grafico.PrimaryAxis.Visibility = Visibility.Visible;
                }
                else
                {
                    configuracoesGrafico.EixoXVisivel = false;
                    // Collapsed rather than Hidden, so the hidden axis takes up no layout space.
                    grafico.PrimaryAxis.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the X axis, applied to SecondaryAxis (the Y axis): only a checked state of
        /// true shows it, and anything else collapses it.
        /// </summary>
        private void CkEixoYVisivel_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.EixoYVisivel = (sender as System.Windows.Controls.CheckBox).IsChecked == true;
                grafico.SecondaryAxis.Visibility = configuracoesGrafico.EixoYVisivel ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows or hides the X axis grid lines. A null IsChecked counts as off.
        /// </summary>
        private void CkEixoXLinhasVisiveis_Checked(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                bool? marcado = (sender as System.Windows.Controls.CheckBox).IsChecked;
                if (marcado == true)
                {
                    configuracoesGrafico.EixoXExibirLinhas = true;
                }
                else
                {
                    configuracoesGrafico.EixoXExibirLinhas = false;
                }
                // The chart is set from the stored flag after either branch, so the settings and
                // the chart always end up with the same value.
                grafico.PrimaryAxis.ShowGridLines = configuracoesGrafico.EixoXExibirLinhas;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies the chosen brush to the X axis header, which must be a TextBlock. The same
        /// stored colour is kept as the X category colour.
        /// </summary>
        private void CppEixoXCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                ColorPickerPalette colorPickerPalette = sender as ColorPickerPalette;
                configuracoesGrafico.EixoXCategoriaCor = colorPickerPalette.SelectedBrush;
                (grafico.PrimaryAxis.Header as TextBlock).Foreground = configuracoesGrafico.EixoXCategoriaCor;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Widens the space reserved for X axis labels in steps of 5, up to 100. For example, 95
        /// becomes 100, but 98 stays 98 because 103 would pass the cap.
        /// </summary>
        private void BtnEixoXRotuloExtensaoMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                if ((configuracoesGrafico.EixoXRotuloExtensao + 5) <= 100)
                {
                    configuracoesGrafico.EixoXRotuloExtensao += 5;
                    // The panel's text box is refreshed so it shows the new extent, because the
                    // stored value changed outside that box.
                    ucConfiguracoes.tbEixoXRotuloExtensao.Text = configuracoesGrafico.EixoXRotuloExtensao.ToString();
                    grafico.PrimaryAxis.LabelExtent = configuracoesGrafico.EixoXRotuloExtensao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Narrows the label extent in steps of 5, down to 0. For example, 5 becomes 0, but 3 stays
        /// 3 because -2 is below the floor.
        /// </summary>
        private void BtnEixoXRotuloExtensaoMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                if ((configuracoesGrafico.EixoXRotuloExtensao - 5) >= 0)
                {
                    configuracoesGrafico.EixoXRotuloExtensao -= 5;
                    ucConfiguracoes.tbEixoXRotuloExtensao.Text = configuracoesGrafico.EixoXRotuloExtensao.ToString();
                    grafico.PrimaryAxis.LabelExtent = configuracoesGrafico.EixoXRotuloExtensao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the X label rotation from typed text, kept within the range 0 to 360. Non-numeric
        /// text makes Convert.ToInt32 throw; the message is shown and the rotation keeps its old
        /// value.
        /// </summary>
        private void TbEixoXRotuloAngulo_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // An empty box is treated as 0. Writing "0" into the box raises TextChanged again,
                // and that second pass parses "0" normally.
                if (String.IsNullOrEmpty((sender as System.Windows.Controls.TextBox).Text))
                {
                    (sender as System.Windows.Controls.TextBox).Text = "0";
                    configuracoesGrafico.EixoXRotuloRotacao = 0;
                }
                else
                {
                    int angulo = Convert.ToInt32((sender as System.Windows.Controls.TextBox).Text);
                    // Out-of-range values are clamped, not rejected: -30 becomes 0 and 400 becomes
                    // 360. The box still shows the typed number, because only the stored value is
                    // clamped.
                    if (angulo >= 0 && angulo <= 360)
                    {
                        configuracoesGrafico.EixoXRotuloRotacao = angulo;
                    }
                    if (angulo < 0)
                    {
                        configuracoesGrafico.EixoXRotuloRotacao = 0;
                    }
                    if (angulo > 360)
                    {
                        configuracoesGrafico.EixoXRotuloRotacao = 360;
                    }
                }

                // Applied in every path that did not throw, so after clamping the chart gets the
                // clamped value.
                grafico.PrimaryAxis.LabelRotationAngle = configuracoesGrafico.EixoXRotuloRotacao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rotates the X labels by 5 more degrees. The test is strictly less than 360, so this
        /// button stops at 355 (355 + 5 = 360 fails), while the text box accepts 360.
        /// </summary>
        private void BtnEixoXRotuloAnguloMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                if ((configuracoesGrafico.EixoXRotuloRotacao + 5) < 360)
                {
                    configuracoesGrafico.EixoXRotuloRotacao += 5;
                    // The angle text box is refreshed with the new value so the panel shows the
                    // current rotation.
                    ucConfiguracoes.tbEixoXRotuloAngulo.Text = configuracoesGrafico.EixoXRotuloRotacao.ToString();
                    grafico.PrimaryAxis.LabelRotationAngle = configuracoesGrafico.EixoXRotuloRotacao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rotates the X labels 5 degrees back, stopping at 0. For example, 5 becomes 0, and 3
        /// stays 3.
        /// </summary>
        private void BtnEixoXRotuloAnguloMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                if ((configuracoesGrafico.EixoXRotuloRotacao - 5) >= 0)
                {
                    configuracoesGrafico.EixoXRotuloRotacao -= 5;
                    ucConfiguracoes.tbEixoXRotuloAngulo.Text = configuracoesGrafico.EixoXRotuloRotacao.ToString();
                    grafico.PrimaryAxis.LabelRotationAngle = configuracoesGrafico.EixoXRotuloRotacao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Maps the selected ComboBoxItem's Tag, which must be a GraficoPosicaoVertical, onto two
        /// axis properties. Acima sets OpposedPosition so the axis moves to the opposite side, and
        /// Interno/Externo picks whether labels sit inside or outside the plot area.
        /// </summary>
        private void CbEixoXPosicaoRotulo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                var comboBoxItem = (sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem;
                configuracoesGrafico.EixoXRotuloPosicao = (GraficoPosicaoVertical)(comboBoxItem).Tag;
                // Any value not listed in the switch is stored but leaves the axis as it was.
                switch (configuracoesGrafico.EixoXRotuloPosicao)
                {
                    case GraficoPosicaoVertical.AcimaInterno:
                        grafico.PrimaryAxis.OpposedPosition = true;
                        grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Inside;
                        break;
                    case GraficoPosicaoVertical.AcimaExterno:
                        grafico.PrimaryAxis.OpposedPosition = true;
                        grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Outside;
                        break;
                    case GraficoPosicaoVertical.AbaixoInterno:
                        grafico.PrimaryAxis.OpposedPosition = false;
                        grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Inside;
                        break;
                    case GraficoPosicaoVertical.AbaixoExterno:
                        grafico.PrimaryAxis.OpposedPosition = false;
                        grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Outside;
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turns the X axis scroll bar on or off. Touch mode is switched off every time, whichever
        /// way the box is set.
        /// </summary>
        private void CkEixoXBarradeRolagem_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                bool? marcado = (sender as System.Windows.Controls.CheckBox).IsChecked;
                if (marcado == true)
                {
                    configuracoesGrafico.EixoXRolagem = true;
                }
                else
                {
                    configuracoesGrafico.EixoXRolagem = false;
                }

                grafico.PrimaryAxis.EnableScrollBar = configuracoesGrafico.EixoXRolagem;
                // Because this runs on every call, any touch-mode setting made elsewhere is
                // overwritten whenever this box changes.
                grafico.PrimaryAxis.EnableTouchMode = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles italic on the X axis header. The button turns LightGray when on, unlike the Gray
        /// used by the title buttons, and Transparent when off.
        /// </summary>
        private void BtnEixoXItalico_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                // Here the test is on the off state, the reverse order of the title handlers, with
                // the same toggle result.
                if (!configuracoesGrafico.EixoXCategoriaItalico)
                {
                    configuracoesGrafico.EixoXCategoriaItalico = true;
                    (grafico.PrimaryAxis.Header as TextBlock).FontStyle = FontStyles.Italic;
                    (sender as System.Windows.Controls.Button).Background = Brushes.LightGray;
                }
                else
                {
                    configuracoesGrafico.EixoXCategoriaItalico = false;
                    (grafico.PrimaryAxis.Header as TextBlock).FontStyle = FontStyles.Normal;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Transparent;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles bold on the X axis header, shown by a LightGray button when on and a Transparent
        /// one when off.
        /// </summary>
        private void BtnEixoXNegrito_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                if (!configuracoesGrafico.EixoXCategoriaNegrito)
                {
                    configuracoesGrafico.EixoXCategoriaNegrito = true;
                    (grafico.PrimaryAxis.Header as TextBlock).FontWeight = FontWeights.Bold;
                    (sender as System.Windows.Controls.Button).Background = Brushes.LightGray;
                }
                else
                {
                    configuracoesGrafico.EixoXCategoriaNegrito = false;
                    (grafico.PrimaryAxis.Header as TextBlock).FontWeight = FontWeights.Normal;
                    (sender as System.Windows.Controls.Button).Background = Brushes.Transparent;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the X axis header font size. Items must be boxed ints, just as for the title size;
        /// anything else throws and is reported.
        /// </summary>
        private void CbEixoXTamanhoFonte_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                configuracoesGrafico.EixoXCategoriaTamanho = (int)(sender as System.Windows.Controls.ComboBox).SelectedItem;
                (grafico.PrimaryAxis.Header as TextBlock).FontSize = configuracoesGrafico.EixoXCategoriaTamanho;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Takes the X axis header font from the selected item's FontFamily and shows that font on
        /// the combo box itself. A null or non-ComboBoxItem selection throws and is reported.
        /// </summary>
        private void CbEixoXFonte_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                var comboBoxItem = (sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem;
                configuracoesGrafico.EixoXCategoriaFonte = comboBoxItem.FontFamily;
                (sender as System.Windows.Controls.ComboBox).FontFamily = configuracoesGrafico.EixoXCategoriaFonte;
                (grafico.PrimaryAxis.Header as TextBlock).FontFamily = configuracoesGrafico.EixoXCategoriaFonte;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reverses the direction of the X axis. A null IsChecked counts as not reversed, and the
        /// chart is set from the stored flag after either branch.
        /// </summary>
        private void CkEixoXInverter_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (this.AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico configuracoesGrafico = grafico.Tag as ConfiguracoesGrafico;
                bool? marcado = (sender as System.Windows.Controls.CheckBox).IsChecked;
                if (marcado == true)
                {
                    configuracoesGrafico.EixoXRotuloInvertido = true;
                }
                else
                {
                    configuracoesGrafico.EixoXRotuloInvertido = false;
                }
                grafico.PrimaryAxis.IsInversed = configuracoesGrafico.EixoXRotuloInvertido;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion
    }
}
