/*
 * These handlers copy edits from a chart settings panel into a ConfiguracoesGrafico object and
 * onto a live Syncfusion SfChart. Each handler receives the chart as an extra argument and reads
 * the settings object held in the chart's Tag. It changes one field there and then pushes that
 * value onto the PrimaryAxis header, the SecondaryAxis, or named TextBlocks inside the chart's
 * visual tree. Every handler returns at once while AbrindoPropriedades is true, so no setting or
 * chart property changes while that flag is set. Some handlers also write back into
 * UCGraficoConfiguracoes controls so the panel shows the clamped, reset or toggled value. Any
 * exception is caught and its message shown through CbMessageBox instead of propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;



namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain 
    {
        #region Eixo X

        /// <summary>
        /// Stores the typed text as the X-axis category and copies it into the PrimaryAxis header.
        /// The header must already be a TextBlock; otherwise the cast throws, the error is shown,
        /// and conf keeps the new text while the chart does not.
        /// </summary>
        private void TbEixoXDescricao_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                // grafico.Tag must hold a ConfiguracoesGrafico; a null Tag leaves conf null, so
                // the next assignment throws NullReferenceException, which the catch reports.
                var conf = (ConfiguracoesGrafico)grafico.Tag;
                conf.EixoXCategoria = ((TextBox)sender).Text;

                ((TextBlock)((ChartAxis)(grafico.PrimaryAxis)).Header).Text = conf.EixoXCategoria;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Eixo Y

        #region Exibir Linhas
        /// <summary>
        /// Reads the check box state instead of flipping the stored flag, so the setting always
        /// matches the box after the call; a null (indeterminate) IsChecked counts as false.
        /// </summary>
        private void CkEixoYLinhasVisiveis_Checked(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                if (((CheckBox)sender).IsChecked == true)
                    conf.EixoYExibirLinhas = true;
                else
                    conf.EixoYExibirLinhas = false;

                ((ChartAxis)(grafico.SecondaryAxis)).ShowGridLines = conf.EixoYExibirLinhas;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Rótulo Extensão

        /// <summary>
        /// Raises the Y-axis label extent by 5, capped at 360, and writes the result into
        /// tbEixoYRotuloExtensao before applying it as the axis LabelExtent.
        /// </summary>
        private void BtnEixoYRotuloExtensaoMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // The cap is checked before adding. For example, 358 + 5 = 363 exceeds 360, so 360
                // is stored; 100 becomes 105.
                if (conf.EixoYRotuloExtensao + 5 > 360)
                    conf.EixoYRotuloExtensao = 360;
                else
                    conf.EixoYRotuloExtensao = conf.EixoYRotuloExtensao + 5;
                

                ucConfiguracoes.tbEixoYRotuloExtensao.Text = conf.EixoYRotuloExtensao.ToString();

                ((ChartAxis)(grafico.SecondaryAxis)).LabelExtent = conf.EixoYRotuloExtensao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies a typed label extent to the Y axis. Unlike the button handlers, it does not
        /// write the value back into the panel.
        /// </summary>
        private void TbEixoYRotuloExtensao_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // An empty box stores 0 but leaves the box itself empty. Any other text goes
                // through Convert.ToInt32, so text such as "abc" or "4.5" throws FormatException,
                // and both conf and the axis keep their previous extent.
                if (string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    conf.EixoYRotuloExtensao = 0;
                }
                else
                {
                    if (conf.EixoYRotuloExtensao >= 0 || conf.EixoYRotuloExtensao <= 360)
                        conf.EixoYRotuloExtensao = Convert.ToInt32(((TextBox)sender).Text);
                    else if (conf.EixoYRotuloExtensao < 0)
                        conf.EixoYRotuloExtensao = 0;
                    else
                        conf.EixoYRotuloExtensao = 360;
                }

                ((ChartAxis)(grafico.SecondaryAxis)).LabelExtent = conf.EixoYRotuloExtensao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lowers the label extent by 5 with a floor of 0. For example, 3 − 5 = −2 is below 0, so 0
        /// is stored; 20 becomes 15.
        /// </summary>
        private void BtnEixoYRotuloExtensaoMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                if (conf.EixoYRotuloExtensao - 5 < 0)
                    conf.EixoYRotuloExtensao = 0;
                else
                    conf.EixoYRotuloExtensao = conf.EixoYRotuloExtensao - 5;

                ucConfiguracoes.tbEixoYRotuloExtensao.Text = conf.EixoYRotuloExtensao.ToString();

                ((ChartAxis)(grafico.SecondaryAxis)).LabelExtent = conf.EixoYRotuloExtensao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Rótulo Ângulo

        /// <summary>
        /// Raises the Y-axis label rotation by 5 degrees, capped at 360; 357 becomes 360 and 90
        /// becomes 95. The new angle is shown in tbEixoYRotuloAngulo and set as LabelRotationAngle.
        /// </summary>
        private void BtnEixoYRotuloAnguloMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                if (conf.EixoYRotuloRotacao + 5 > 360)
                    conf.EixoYRotuloRotacao = 360;
                else
                    conf.EixoYRotuloRotacao = conf.EixoYRotuloRotacao + 5;


                ucConfiguracoes.tbEixoYRotuloAngulo.Text = conf.EixoYRotuloRotacao.ToString();

                ((ChartAxis)(grafico.SecondaryAxis)).LabelRotationAngle = conf.EixoYRotuloRotacao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lowers the rotation by 5 degrees with a floor of 0; 2 becomes 0 and 45 becomes 40. The
        /// result is mirrored into tbEixoYRotuloAngulo like the increase button.
        /// </summary>
        private void BtnEixoYRotuloAnguloMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                if (conf.EixoYRotuloRotacao - 5 < 0)
                    conf.EixoYRotuloRotacao = 0;
                else
                    conf.EixoYRotuloRotacao = conf.EixoYRotuloRotacao - 5;


                ucConfiguracoes.tbEixoYRotuloAngulo.Text = conf.EixoYRotuloRotacao.ToString();

                ((ChartAxis)(grafico.SecondaryAxis)).LabelRotationAngle = conf.EixoYRotuloRotacao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Parses the typed rotation with Convert.ToInt32, so non-numeric text throws and leaves
        /// the angle unchanged. Unlike the extent text handler, it writes the stored angle back
        /// into tbEixoYRotuloAngulo.
        /// </summary>
        private void TbEixoYRotuloAngulo_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // Clearing the box stores 0, and the write-back below then puts "0" into
                // tbEixoYRotuloAngulo.
                if (string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    conf.EixoYRotuloRotacao = 0;
                }
                else
                {
                    if (conf.EixoYRotuloRotacao >= 0 && conf.EixoYRotuloRotacao <= 360)
                        conf.EixoYRotuloRotacao = Convert.ToInt32(((TextBox)sender).Text);
                    else if (conf.EixoYRotuloRotacao < 0)
                        conf.EixoYRotuloRotacao = 0;
                    else
                        conf.EixoYRotuloRotacao = 360;
                }

                ucConfiguracoes.tbEixoYRotuloAngulo.Text = conf.EixoYRotuloRotacao.ToString();

                ((ChartAxis)(grafico.SecondaryAxis)).LabelRotationAngle = conf.EixoYRotuloRotacao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Rolagem
        /// <summary>
        /// Flips the stored flag instead of reading the check box, so each call inverts
        /// EixoYRolagem no matter which way the box moved. Touch mode is switched off on every
        /// call, whichever way the scroll bar goes.
        /// </summary>
        private void CkEixoYBarradeRolagem_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                conf.EixoYRolagem = !conf.EixoYRolagem;
                ((ChartAxisBase2D)(grafico.SecondaryAxis)).EnableScrollBar = conf.EixoYRolagem;
                ((ChartAxisBase2D)(grafico.SecondaryAxis)).EnableTouchMode = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Posição Rótulos
        /// <summary>
        /// The selected item must be a ComboBoxItem whose Tag holds a GraficoPosicaoHorizontal. A
        /// null selection or another Tag type throws, and the error is shown.
        /// </summary>
        private void CbEixoYPosicaoRotulo_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                ComboBoxItem itemSelecionado = (ComboBoxItem)((ComboBox)sender).SelectedItem;

                // Only the underlying value matters for the axis: 0 leaves OpposedPosition false,
                // and any other value sets it true.
                conf.EixoYRotuloPosicao = (GraficoPosicaoHorizontal)itemSelecionado.Tag;

                ((ChartAxis)(grafico.SecondaryAxis)).OpposedPosition = (uint)conf.EixoYRotuloPosicao != 0;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Inverter
        /// <summary>
        /// Flips EixoYRotuloInvertido rather than reading the check box, so every call reverses the
        /// axis direction relative to the stored state.
        /// </summary>
        private void CkEixoYInverter_Checked(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                conf.EixoYRotuloInvertido = !conf.EixoYRotuloInvertido;

                ((ChartAxis)(grafico.SecondaryAxis)).IsInversed = conf.EixoYRotuloInvertido;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Categoria

        #region Cores
        /// <summary>
        /// Stores the picked brush and applies it to the Y-axis header, which must already be a
        /// TextBlock, such as the one TbEixoYCategoria_TextChanged installs. The stored brush is
        /// also reused when that handler rebuilds the header.
        /// </summary>
        private void CppEixoYCategoriaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                var cpp = (ColorPickerPalette)sender;
                conf.EixoYCategoriaCor = cpp.SelectedBrush;
                ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).Foreground = conf.EixoYCategoriaCor;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Fonte
        /// <summary>
        /// Toggles italics on the Y-axis header. The panel button's background marks the state:
        /// LightGray when on, Transparent when off.
        /// </summary>
        private void BtnEixoYCategoriaItalico_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                
                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // The stored flag decides the new state, so the header, the button and conf flip
                // together on each click.
                if (conf.EixoYCategoriaItalico)
                {
                    conf.EixoYCategoriaItalico = false;
                    ucConfiguracoes.btnEixoYCategoriaItalico.Background = Brushes.Transparent;
                    ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontStyle = FontStyles.Normal;
                }
                else
                {
                    conf.EixoYCategoriaItalico = true;
                    ucConfiguracoes.btnEixoYCategoriaItalico.Background = Brushes.LightGray;
                    ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontStyle = FontStyles.Italic;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles bold on the Y-axis header using the same pattern as the italic button: LightGray
        /// background for on and Transparent for off.
        /// </summary>
        private void BtnEixoYCategoriaNegrito_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                if (conf.EixoYCategoriaNegrito)
                {
                    conf.EixoYCategoriaNegrito = false;
                    ucConfiguracoes.btnEixoYCategoriaNegrito.Background = Brushes.Transparent;
                    ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontWeight = FontWeights.Normal;
                }
                else
                {
                    conf.EixoYCategoriaNegrito = true;
                    ucConfiguracoes.btnEixoYCategoriaNegrito.Background = Brushes.LightGray;
                    ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontWeight = FontWeights.Bold;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies the chosen font size to the Y-axis header and stores it for later header
        /// rebuilds.
        /// </summary>
        private void CbEixoYCategoriaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                // SelectedItem is unboxed straight to int, so the combo's items must be boxed int
                // values. A ComboBoxItem or a null selection throws instead, and the error is
                // shown.
                conf.EixoYCategoriaTamanho = (int)((ComboBox)sender).SelectedItem;
                ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontSize = conf.EixoYCategoriaTamanho;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a FontFamily from the text of the selected ComboBoxItem's Content and applies it
        /// to the Y-axis header.
        /// </summary>
        private void CbEixoYCategoriaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                // The font goes into EixoXCategoriaFonte, the same field the Y header rebuild
                // reads, so this choice survives when the header TextBlock is replaced.
                conf.EixoXCategoriaFonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());
                ((TextBlock)((ChartAxis)(grafico.SecondaryAxis)).Header).FontFamily = conf.EixoXCategoriaFonte;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Descrição
        /// <summary>
        /// Replaces the Y-axis header with a new TextBlock on each edit instead of editing the old
        /// one. The other header handlers cast Header to TextBlock, so they depend on a TextBlock
        /// having been placed there.
        /// </summary>
        private void TbEixoYCategoria_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                conf.EixoYCategoria = ((TextBox)sender).Text;

                // Every style is rebuilt from conf: the color, italic, bold, size and font chosen
                // by the other handlers. Without this, retyping the category would reset the
                // header to default styling.
                var txtCategoria = new TextBlock();
                txtCategoria.Text = conf.EixoYCategoria;
                txtCategoria.Foreground = conf.EixoYCategoriaCor;
                txtCategoria.FontStyle = conf.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal;
                txtCategoria.FontWeight = conf.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal;
                txtCategoria.FontSize = conf.EixoYCategoriaTamanho;
                txtCategoria.FontFamily = conf.EixoXCategoriaFonte;

                txtCategoria.FontFamily = conf.EixoXCategoriaFonte;
                ((ChartAxis)(grafico.SecondaryAxis)).Header = txtCategoria;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #endregion

        #region Escala
        #region Fim

        private void TbEixoYFimEscalaValor_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                // An empty box is rewritten to "0" before parsing, so the user sees 0 and the
                // maximum becomes 0.
                if (string.IsNullOrEmpty(((TextBox)sender).Text))
                    ((TextBox)sender).Text = "0";

                conf.EixoYFimEscalaValor = Convert.ToDouble(((TextBox)sender).Text);

                ((NumericalAxis)grafico.SecondaryAxis).Maximum = conf.EixoYFimEscalaValor;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switches between an automatic and a fixed Y-axis maximum. In both branches the stored
        /// value is reset to 0 and the text box shows "0".
        /// </summary>
        private void CkEixoYFimEscalaAutomatico_Checked(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // When the box is checked, EixoYFimEscalaAutomatico is stored as false, the value
                // box is hidden, and Maximum is cleared to null. When unchecked, the flag is
                // stored as true, the box is shown, and Maximum is fixed at 0 until a value is
                // typed.
                if (((CheckBox)sender).IsChecked == true)
                {
                    conf.EixoYFimEscalaAutomatico = false;
                    conf.EixoYFimEscalaValor = 0;

                    ucConfiguracoes.tbEixoYFimEscalaValor.Text = conf.EixoYFimEscalaValor.ToString();
                    ucConfiguracoes.tbEixoYFimEscalaValor.Visibility = Visibility.Hidden;

                    ((NumericalAxis)grafico.SecondaryAxis).Maximum = null;
                }
                else
                {
                    conf.EixoYFimEscalaAutomatico = true;
                    conf.EixoYFimEscalaValor = 0;

                    ucConfiguracoes.tbEixoYFimEscalaValor.Text = "0";
                    ucConfiguracoes.tbEixoYFimEscalaValor.Visibility = Visibility.Visible;

                    ((NumericalAxis)grafico.SecondaryAxis).Maximum = conf.EixoYFimEscalaValor;

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Início
        private void TbEixoYInicioEscalaValor_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                // Unlike the end-of-scale handler, an empty box stores 0 but leaves the box empty.
                if (string.IsNullOrEmpty(((TextBox)sender).Text))
                    conf.EixoYInicioEscalaValor = 0;
                else
                    conf.EixoYInicioEscalaValor = Convert.ToDouble(((TextBox)sender).Text);

                ((NumericalAxis)grafico.SecondaryAxis).Minimum = conf.EixoYInicioEscalaValor;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switches between an automatic and a fixed Y-axis minimum, with the same flag values per
        /// branch as the end-of-scale check box.
        /// </summary>
        private void CkEixoYInicioEscalaAutomatico_Checked(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                if (((CheckBox)sender).IsChecked == true)
                {
                    conf.EixoYInicioEscalaAutomatico = false;
                    // The checked branch resets the stored value to 0, hides the box, writes "0"
                    // into it, and clears Minimum to null.
                    conf.EixoYInicioEscalaValor = 0;

                    ucConfiguracoes.tbEixoYInicioEscalaValor.Visibility = Visibility.Hidden;
                    ucConfiguracoes.tbEixoYInicioEscalaValor.Text = conf.EixoYInicioEscalaValor.ToString();

                    ((NumericalAxis)grafico.SecondaryAxis).Minimum = null;
                }
                else
                {
                    // The unchecked branch stores 0 and shows the box but does not rewrite its
                    // text, so any earlier text stays visible while Minimum is 0.
                    conf.EixoYInicioEscalaAutomatico = true;
                    conf.EixoYInicioEscalaValor = 0;

                    ucConfiguracoes.tbEixoYInicioEscalaValor.Visibility = Visibility.Visible;

                    ((NumericalAxis)grafico.SecondaryAxis).Minimum = conf.EixoYInicioEscalaValor;

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #endregion

        #region Etiqueta

        #region Cores
        /// <summary>
        /// Stores the picked brush and recolors value labels by walking every TextBlock in the
        /// chart's visual tree. Only TextBlocks named AdornmentPrefix, AdornmentSufix or
        /// AdornmentValue change.
        /// </summary>
        private void CppEixoYEtiquetaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;
                conf.EixoYEtiquetaCor = ((ColorPickerPalette)sender).SelectedBrush;

                // Only TextBlocks present in the visual tree at this moment are recolored; text
                // blocks created later do not get the color from this handler.
                var children = ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);
                foreach (var child in children)
                {
                    if (child.Name.ToString() == "AdornmentPrefix")
                    {
                        child.Foreground = conf.EixoYEtiquetaCor;
                    }
                    if (child.Name.ToString() == "AdornmentSufix")
                    {
                        child.Foreground = conf.EixoYEtiquetaCor;
                    }
                    if (child.Name.ToString() == "AdornmentValue")
                    {
                        child.Foreground = conf.EixoYEtiquetaCor;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Fonte
        /// <summary>
        /// Toggles italics for every TextBlock named "AdormentTxt" in the chart's visual tree. That
        /// name differs from the three the color handler matches, so the two handlers style
        /// different text blocks.
        /// </summary>
        private void BtnEixoYEtiquetaItalico_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // The stored flag chooses the branch. Each branch sets the flag, the button
                // background and the font style of every matching TextBlock currently in the tree.
                if (conf.EixoYEtiquetaItalico)
                {
                    conf.EixoYEtiquetaItalico = false;
                    ucConfiguracoes.btnEixoYEtiquetaItalico.Background = Brushes.Transparent;

                    var children = ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);
                    foreach (var child in children)
                    {
                        if (child.Name.ToString() == "AdormentTxt")
                        {
                            child.FontStyle = FontStyles.Normal;
                        }
                    }
                }
                else
                {
                    conf.EixoYEtiquetaItalico = true;
                    ucConfiguracoes.btnEixoYEtiquetaItalico.Background = Brushes.LightGray;

                    var children = ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);
                    foreach (var child in children)
                    {
                        if (child.Name.ToString() == "AdormentTxt")
                        {
                            child.FontStyle = FontStyles.Italic;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles bold for every TextBlock named "AdormentTxt" in the chart's visual tree, using
        /// the same LightGray/Transparent button marking as the italic handler.
        /// </summary>
        private void BtnEixoYEtiquetaNegrito_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades) return;

                var conf = (ConfiguracoesGrafico)grafico.Tag;

                // As with italics, only TextBlocks present now are changed. The stored flag, not
                // the current font weight of those blocks, decides whether they become Normal or
                // Bold.
                if (conf.EixoYEtiquetaNegrito)
                {
                    conf.EixoYEtiquetaNegrito = false;
                    ucConfiguracoes.btnEixoYEtiquetaNegrito.Background = Brushes.Transparent;

                    var children = ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);
                    foreach (var child in children)
                    {
                        if (child.Name.ToString() == "AdormentTxt")
                        {
                            child.FontWeight = FontWeights.Normal;
                        }
                    }
                }
                else
                {
                    conf.EixoYEtiquetaNegrito = true;
                    ucConfiguracoes.btnEixoYEtiquetaNegrito.Background = Brushes.LightGray;

                    var children = ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);
                    foreach (var child in children)
                    {
                        if (child.Name.ToString() == "AdormentTxt")
                        {
                            child.FontWeight = FontWeights.Bold;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
