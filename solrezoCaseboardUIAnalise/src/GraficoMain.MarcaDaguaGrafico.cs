/*
 * Handles the chart window's property-panel events: colour palette, axis grouping, print, save and
 * copy buttons, and the watermark's image, text format, position, margins, zoom and opacity. Each
 * handler first returns if AbrindoPropriedades is set. It then reads the ConfiguracoesGrafico
 * object kept in the chart's Tag, writes the chosen value into it, and either applies that value
 * straight to grafico.Watermark or rebuilds the chart with RemontarGrafico. The extra chart and
 * panel parameters do not fit a standard event signature, so these methods must be attached
 * through delegates that pass those arguments in. Every handler except the key filter catches any
 * exception and shows its message with CbMessageBox.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using System.Windows.Media.Imaging;

using static _solrezo.Caseboard.Entities.Grafico;
using Microsoft.Win32;

using System.Windows.Media;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Stores the picked palette's name, not the palette object, in the configuration and
        /// rebuilds the chart so the new colours take effect. A selected item that is not a
        /// UCComboBoxItemPaletaCores is ignored.
        /// </summary>
        private void CbColorPallete_SelectionChanged(object sender, SelectionChangedEventArgs e, UCGraficoConfiguracoes ucConfig, SfChart grafico)
        {
            try
            {
                // A return inside try still runs the finally block, so the event is marked handled
                // even while the flag is set.
                if (AbrindoPropriedades)
                    return;

                if (((ComboBox)sender).SelectedItem is UCComboBoxItemPaletaCores)
                {
                    _solrezo.Caseboard.Entities.GraficoPaletaPersonalizada paleta = ((UCComboBoxItemPaletaCores)((ComboBox)sender).SelectedItem).Paleta;
                    _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                    conf.Paleta = paleta.Nome;
                    // The rebuild passes the chart type already stored in the configuration, so
                    // only the palette setting differs.
                    RemontarGrafico(grafico, conf.TipoGrafico, false);

                }

            }
            catch (System.Exception ex)
            {
                // For example, a Tag that does not hold a ConfiguracoesGrafico throws on the cast,
                // and that message is shown here.
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // SelectionChanged bubbles, so marking it handled stops selector handlers higher
                // in the tree from reacting to this change.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Stores the X-axis grouping for the first series. The setting takes effect through a
        /// rebuild of the chart rather than through a direct chart property.
        /// </summary>
        private void CbEixoXPrimeiraSerieAgrupamento_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;

                // A null selection, or one of another type, leaves the configuration and the chart
                // unchanged.
                if (((ComboBox)sender).SelectedItem is GraficoAgrupamentos)
                {
                    GraficoAgrupamentos agrupamento = (GraficoAgrupamentos)((ComboBox)sender).SelectedItem;
                    conf.AgrupamentoEixoXPrimeriaSerie = agrupamento.Agrupamento;

                    //Reabrir o grafico após setar o agrupamento
                    RemontarGrafico(grafico, conf.TipoGrafico, false);

                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same as the first-series handler, but writes AgrupamentoEixoXSegundaSerie before
        /// rebuilding.
        /// </summary>
        private void CbEixoXSegundaSerieAgrupamento_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;

                if (((ComboBox)sender).SelectedItem is GraficoAgrupamentos)
                {
                    GraficoAgrupamentos agrupamento = (GraficoAgrupamentos)((ComboBox)sender).SelectedItem;
                    conf.AgrupamentoEixoXSegundaSerie = agrupamento.Agrupamento;

                    //Reabrir o grafico após setar o agrupamento
                    RemontarGrafico(grafico, conf.TipoGrafico, false);
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Does not rebuild the chart, unlike the X-axis handlers. It stores the Y grouping,
        /// patches the label suffix in the visual tree, then recalculates values with
        /// ProcessarValoresCalculadosGrafico.
        /// </summary>
        private void CbEixoYAgrupamento_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                // This is a direct cast, so a selection of another type, or no selection, raises
                // an exception that the catch below shows.
                GraficoAgrupamentos agrupamento = (GraficoAgrupamentos)((ComboBox)sender).SelectedItem;

                conf.AgrupamentoEixoY = agrupamento.Agrupamento;

                // The suffix comes from the enum member's name. Any member whose name ends in Perc
                // gets "%", and every other member gets an empty suffix.
                if (conf.AgrupamentoEixoY.ToString().EndsWith("Perc"))
                {
                    conf.EixoYEtiquetaSufixo = "%";
                }
                else
                {
                    conf.EixoYEtiquetaSufixo = string.Empty;
                }

                // Adornment labels already present in the visual tree are updated in place. Only
                // TextBlocks named AdornmentSufix are touched, so the suffix changes without a
                // rebuild.
                var eList = _solrezo.UTILS.ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico);

                foreach (TextBlock textBlock in eList)
                {
                    if (textBlock.Name.ToString() == "AdornmentSufix")
                    {
                        textBlock.Text = conf.EixoYEtiquetaSufixo;
                    }
                }


                // Called after AgrupamentoEixoY and the suffix are stored, so it sees the new
                // grouping in the configuration.
                ProcessarValoresCalculadosGrafico(grafico);

            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }



        #region Botoes Grafico

        /// <summary>
        /// Sends the chart to the Syncfusion chart's own print routine.
        /// </summary>
        private void BtnImprimir_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;


                grafico.Print();
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        private void BtnSalvarImagem_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                // The filter offers several formats, but the file is always written with a
                // PngBitmapEncoder, so its bytes are PNG whatever extension the name has.
                var sfd = new SaveFileDialog();
                sfd.Filter = "Bitmap(*.bmp)|*.bmp|JPEG(*.jpg,*.jpeg)|*.jpg;*.jpeg|Gif (*.gif)|*.gif|PNG(*.png)|*.png|TIFF(*.tif,*.tiff)|*.tif|All files (*.*)|*.*";
                var result = sfd.ShowDialog();
                // ShowDialog returns bool?. Only true (OK) continues; false or null means the
                // dialog was cancelled.
                if (result == true)
                {
                    // OpenFile creates or overwrites the chosen file, and the using block closes
                    // the stream once Save has written it.
                    using (var stream = sfd.OpenFile())
                    {
                        grafico.Save(stream, new PngBitmapEncoder());
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Copies the whole UCGrafico control, not just the SfChart, so anything it draws around
        /// the chart is included in the image.
        /// </summary>
        private void BtnAreaTransferencia_Click(object sender, RoutedEventArgs e, UCGrafico uCGrafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                // The pixel size is the control's laid-out size truncated to int at 96 DPI, the
                // WPF unit size. For example, 640.7 by 480.2 becomes a 640 by 480 bitmap.
                var chartImage = new RenderTargetBitmap((int)uCGrafico.ActualWidth, (int)uCGrafico.ActualHeight, 96d, 96d,
                PixelFormats.Default);
                chartImage.Render(uCGrafico);
                Clipboard.SetImage(chartImage);
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion


        #region MarcaDagua

        /// <summary>
        /// Grows the watermark by 5% of its rendered size.
        /// </summary>
        private void BtnMarcaDaguaImagemZoomMais_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;

                //Aumentar o zoom da imagem
                double height = grafico.Watermark.ActualHeight * 1.05;
                // Example: a rendered size of 200 by 100 becomes 210 by 105.
                double width = grafico.Watermark.ActualWidth * 1.05;
                // Setting Height and Width explicitly fixes the size, so repeated clicks compound:
                // two clicks take a width of 200 to 220.5.
                grafico.Watermark.Height = height;
                grafico.Watermark.Width = width;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Shrinks the watermark by 5% and lowers the stored MarcaDaguaImageZoom by 5, with a floor
        /// of 5. The rendered size itself has no floor.
        /// </summary>
        private void BtnMarcaDaguaImagemZoomMenos_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaImageZoom -= 5;

                // Example: a zoom of 8 drops to 3 and is then raised to 5.
                if (conf.MarcaDaguaImageZoom < 5)
                    conf.MarcaDaguaImageZoom = 5;

                Image imgmd = (Image)grafico.Watermark.Content;
                //Diminuir o zoom da imagem
                double height = grafico.Watermark.ActualHeight * 0.95;
                // Shrinking is not the exact inverse of growing: 210 × 0.95 is 199.5, not 200.
                double width = grafico.Watermark.ActualWidth * 0.95;
                grafico.Watermark.Height = height;
                grafico.Watermark.Width = width;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Moves the watermark down by 2 units by growing its top margin, and adds the same 2 to
        /// MarcaDaguaMargemSuperior.
        /// </summary>
        private void BtnMarcaDaguaMargemSuperiorMais_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaMargemSuperior += 2;

                // Thickness is a struct returned by value, so a new one is built. Only Top
                // changes; for example, 10 becomes 12.
                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left, grafico.Watermark.Margin.Top + 2,
                    grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Reverse of the step above: the top margin and the stored value both drop by 2 with no
        /// lower bound, so the margin can go negative.
        /// </summary>
        private void BtnMarcaDaguaMargemSuperiorMenos_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaMargemSuperior -= 2;

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left, grafico.Watermark.Margin.Top - 2,
                    grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Shifts the watermark right by 2 units through its left margin, and adds the same 2 to
        /// MarcaDaguaMargemLateral.
        /// </summary>
        private void BtnMarcaDaguaMargemLateralMais_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaMargemLateral += 2;

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left + 2, grafico.Watermark.Margin.Top,
                    grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// The left margin and MarcaDaguaMargemLateral both drop by 2, with no lower bound.
        /// </summary>
        private void BtnMarcaDaguaMargemLateralMenos_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaMargemLateral -= 2;

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left - 2, grafico.Watermark.Margin.Top,
                    grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// The selected ComboBoxItem's Tag must hold a GraficoPosicaoMarcaDaguaVertical value. That
        /// enum value is stored, then mapped to a WPF VerticalAlignment.
        /// </summary>
        private void CbMarcaDaguaPosicaoVertical_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaPosicaoVertical = (GraficoPosicaoMarcaDaguaVertical)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

                // A value outside the three listed cases is still stored but leaves the alignment
                // unchanged.
                switch (conf.MarcaDaguaPosicaoVertical)
                {
                    case GraficoPosicaoMarcaDaguaVertical.Centro:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Center;
                        break;
                    case GraficoPosicaoMarcaDaguaVertical.Acima:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Top;
                        break;
                    case GraficoPosicaoMarcaDaguaVertical.Abaixo:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Bottom;
                        break;
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// The selected ComboBoxItem's Tag must hold a GraficoPosicaoMarcaDaguaHorizontal value. It
        /// is stored and mapped to a HorizontalAlignment, and any unlisted value leaves the
        /// alignment as it is.
        /// </summary>
        private void CbMarcaDaguaPosicaoHorizontal_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaPosicaoHorizontal = (GraficoPosicaoMarcaDaguaHorizontal)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

                switch (conf.MarcaDaguaPosicaoHorizontal)
                {
                    case GraficoPosicaoMarcaDaguaHorizontal.Centro:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case GraficoPosicaoMarcaDaguaHorizontal.Direita:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Opacity is kept as a 0–100 percentage in the configuration and divided by 100 for WPF,
        /// whose Opacity runs from 0 to 1.
        /// </summary>
        private void BtnMarcaDaguaOpacidadeMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico config = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                config.MarcaDaguaOpacidade += 5;

                // Clamp example: 98 + 5 = 103 becomes 100, which gives an Opacity of 1.0.
                if (config.MarcaDaguaOpacidade > 100)
                    config.MarcaDaguaOpacidade = 100;

                // The panel's text box is rewritten so it shows the clamped value.
                ucConfiguracoes.tbMarcaDaguaOpacidade.Text = config.MarcaDaguaOpacidade.ToString(); ;
                grafico.Watermark.Opacity = config.MarcaDaguaOpacidade / 100;


            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Mirror of the increase: steps down by 5 with a floor of 0.
        /// </summary>
        private void BtnMarcaDaguaOpacidadeMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico config = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                config.MarcaDaguaOpacidade -= 5;

                // Example: 3 − 5 = −2 becomes 0, a fully transparent watermark.
                if (config.MarcaDaguaOpacidade < 0)
                    config.MarcaDaguaOpacidade = 0;

                ucConfiguracoes.tbMarcaDaguaOpacidade.Text = config.MarcaDaguaOpacidade.ToString(); ;
                grafico.Watermark.Opacity = config.MarcaDaguaOpacidade / 100;

            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Converts the Key enum's numeric value to a char and marks the key event handled when
        /// Char.IsNumber rejects that char.
        /// </summary>
        private void TbMarcaDaguaOpacidade_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (AbrindoPropriedades)
                return;

            if (!Char.IsNumber(Convert.ToChar(e.Key)))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Parses the typed text as a double using the current culture, caps it at 100 and applies
        /// it as the watermark's opacity.
        /// </summary>
        private void TbMarcaDaguaOpacidade_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico config = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                config.MarcaDaguaOpacidade = Convert.ToDouble(((TextBox)sender).Text);

                // Only the upper bound is corrected here. Typing 150 stores 100, rewrites the box
                // to 100 and sets Opacity to 1.0.
                if (config.MarcaDaguaOpacidade > 100)
                {
                    config.MarcaDaguaOpacidade = 100;
                    ((TextBox)sender).Text = config.MarcaDaguaOpacidade.ToString();
                }

                // Example: a value of 55 becomes an Opacity of 0.55.
                grafico.Watermark.Opacity = config.MarcaDaguaOpacidade / 100;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Lets the user pick an image file and switches the watermark from text to that image.
        /// </summary>
        private void BtnMarcaDaguaImagem_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;

                // Load Image
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.DefaultExt = ".*"; // Default file extension
                openFileDialog.Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png;*.gif)|*.jpeg;*.jpg;*.bmp;*.png;*.gif|All Files (*.*)|*.*"; // Filter files by extension;

                OpenFileDialog dlg = openFileDialog;

                // Show open file dialog box
                if (dlg.ShowDialog() == true)
                {
                    ucConfiguracoes.tbMarcaDaguaImagem.Text = dlg.FileName;

                    // BitmapImage reads the file through a Uri built from the absolute path the
                    // dialog returns.
                    BitmapImage bi3 = new BitmapImage(new Uri(dlg.FileName));
                    Image img = new Image();

                    img.Source = bi3;
                    // The configuration keeps the Image element itself, which then becomes the new
                    // watermark's content.
                    conf.MarcaDaguaImagem = img;
                    // Text and image are exclusive, so the text is cleared both in the
                    // configuration and in the panel.
                    conf.MarcaDaguaTexto = string.Empty;
                    ucConfiguracoes.tbMarcaDaguaTexto.Text = string.Empty;

                    // The text-format controls are disabled because their handlers cast
                    // Watermark.Content to TextBlock, and that cast fails on an Image.
                    ucConfiguracoes.btnMarcaDaguaItalico.IsEnabled = false;
                    ucConfiguracoes.btnMarcaDaguaNegrito.IsEnabled = false;
                    ucConfiguracoes.cppMarcaDaguaCorFonte.IsEnabled = false;
                    ucConfiguracoes.cbMarcaDaguaFonte.IsEnabled = false;
                    ucConfiguracoes.cbMarcaDaguaTamanhoFonte.IsEnabled = false;

                    // A new Watermark is built only when an image is chosen. It uses that image at
                    // the current opacity, and keeps the current position and margins.
                    Watermark registeredWatermark = new Watermark { Name = "wmMarcadagua", Content = conf.MarcaDaguaImagem, Opacity = conf.MarcaDaguaOpacidade / 100 };
                    // When there is no watermark yet, the new Watermark keeps its own default
                    // margin and alignment.
                    if (grafico.Watermark != null)
                    {
                        registeredWatermark.Margin = grafico.Watermark.Margin;
                        registeredWatermark.HorizontalAlignment = grafico.Watermark.HorizontalAlignment;
                        registeredWatermark.VerticalAlignment = grafico.Watermark.VerticalAlignment;
                    }
                    // A Z-index of −1 places it below sibling elements that keep the default index
                    // of 0.
                    Panel.SetZIndex(registeredWatermark, -1);
                    grafico.Watermark = registeredWatermark;
                }

                // Set whether or not a file was chosen.
                e.Handled = true;


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Text-only handler: Watermark.Content must be a TextBlock. With an image watermark the
        /// cast throws and the message is shown.
        /// </summary>
        private void CppMarcaDaguaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;

                ColorPickerPalette cp = (ColorPickerPalette)sender;
                // The selected brush is stored as it is in the configuration and applied as the
                // watermark text colour.
                conf.MarcaDaguaFonteCor = cp.SelectedBrush;

                ((TextBlock)grafico.Watermark.Content).Foreground = conf.MarcaDaguaFonteCor;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Builds a FontFamily from the selected ComboBoxItem's Content text, so that content must
        /// be a font name.
        /// </summary>
        private void CbMarcaDaguaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                var item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
                conf.MarcaDaguaFonte = new System.Windows.Media.FontFamily(item.Content.ToString());
                ((TextBlock)grafico.Watermark.Content).FontFamily = conf.MarcaDaguaFonte;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Toggles italic. The stored flag decides the new state, and the button background shows
        /// it: LightGray when on, Transparent when off. It needs a TextBlock watermark, like the
        /// other text handlers.
        /// </summary>
        private void BtnMarcaDaguaItalico_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                if (conf.MarcaDaguaItalico)
                {
                    conf.MarcaDaguaItalico = false;
                    ((Button)sender).Background = Brushes.Transparent;
                    ((TextBlock)grafico.Watermark.Content).FontStyle = FontStyles.Normal;
                }
                else
                {
                    conf.MarcaDaguaItalico = true;
                    ((Button)sender).Background = Brushes.LightGray;
                    ((TextBlock)grafico.Watermark.Content).FontStyle = FontStyles.Italic;
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Same toggle for bold, switching FontWeight between Normal and Bold and the button
        /// background between Transparent and LightGray.
        /// </summary>
        private void BtnMarcaDaguaNegrito_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                if (conf.MarcaDaguaNegrito)
                {
                    conf.MarcaDaguaNegrito = false;
                    ((Button)sender).Background = Brushes.Transparent;
                    ((TextBlock)grafico.Watermark.Content).FontWeight = FontWeights.Normal;
                }
                else
                {
                    conf.MarcaDaguaNegrito = true;
                    ((Button)sender).Background = Brushes.LightGray;
                    ((TextBlock)grafico.Watermark.Content).FontWeight = FontWeights.Bold;
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// The selected item itself is converted, so the list must hold numbers or numeric strings.
        /// A ComboBoxItem would make Convert.ToInt32 throw, and the message would be shown.
        /// </summary>
        private void CbMarcaDaguaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {

                if (AbrindoPropriedades)
                    return;

                _solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico conf = (_solrezo.Caseboard.Entities.Grafico.ConfiguracoesGrafico)grafico.Tag;
                conf.MarcaDaguaFonteTamanho = Convert.ToInt32(((ComboBox)sender).SelectedItem);
                ((TextBlock)grafico.Watermark.Content).FontSize = conf.MarcaDaguaFonteTamanho;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
   
        #endregion

        #endregion
    }
}
