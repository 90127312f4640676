/*
 * Applies one set of chart options to every SfChart in a shared list at once. Each control of the
 * embedded settings panel gets a handler that writes the chosen value into the
 * ConfiguracoesGrafico held in each chart's Tag, and then changes the live chart to match. The
 * window receives the list and the main chart window in its constructor, builds the settings panel
 * when it loads, and only then wires the handlers. The handlers that change charts loop over
 * ListaGraficos, so every chart in it must carry a ConfiguracoesGrafico in Tag or the cast throws.
 * Numeric boxes accept only typed digits and are stepped by plus and minus buttons; the text those
 * buttons write back also raises the box's own TextChanged handler. Styling of the Y value labels
 * works by searching each chart's visual tree for TextBlocks with fixed names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;

using Image = System.Windows.Controls.Image;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Grafico_ConfiguracoesColetivas : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Main chart window received in the constructor and passed to the settings panel when that
        /// panel is built in the Loaded handler.
        /// </summary>
        private GraficoMain JanelaGrafico { get; set; }
        /// <summary>
        /// Settings panel created in the Loaded handler. It stays null until the window has loaded,
        /// so nothing that needs it may run earlier.
        /// </summary>
        private UCGraficoConfiguracoes ucConfiguracoes { get; set; }

        /// <summary>
        /// Charts that every change handler updates together. The constructor stores the caller's
        /// collection reference, not a copy, so charts added to it or removed from it later are
        /// included in or dropped from the next change.
        /// </summary>
        public ObservableCollection<SfChart> ListaGraficos { get; set; }

        /// <summary>
        /// Only stores the two references. The settings panel and all event wiring come later, in
        /// the Loaded handler.
        /// </summary>
        public Grafico_ConfiguracoesColetivas(ObservableCollection<SfChart> Graficos, GraficoMain janelaGrafico)
        {
            // InitializeComponent creates the XAML elements, such as grdPrincipal, that the Loaded
            // handler later adds the panel to, so it must run first.
            InitializeComponent();

            ListaGraficos = Graficos;

            JanelaGrafico = janelaGrafico;
        }

        /// <summary>
        /// Builds the settings panel, hosts it in the main grid and wires its controls. Any
        /// exception from building or wiring is shown as its message and not propagated, so the
        /// window stays open; the panel is then possibly only partly wired.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The negative top margin of 25 pulls the panel up by 25 device-independent units
                // inside grdPrincipal.
                ucConfiguracoes = new UCGraficoConfiguracoes(JanelaGrafico)
                {
                    Margin = new Thickness(0, -25, 0, 0)
                };
                grdPrincipal.Children.Add(ucConfiguracoes);
                // Wiring runs after the panel has been constructed and added. Events that the
                // panel's controls raise while they set themselves up therefore never reach these
                // handlers.
                InserirAcoesNosControles(ucConfiguracoes);
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; the exception type and stack trace are
                // dropped.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Connects every control of the settings panel to the handler that applies its value to
        /// all charts, then fills the palette list. Handlers that must read or rewrite other
        /// controls of the panel receive it through a lambda that captures ucConfig. The others
        /// work from sender alone.
        /// </summary>
        private void InserirAcoesNosControles(UCGraficoConfiguracoes ucConfig)
        {
            try
            {
                //Aba Titulo
                ucConfig.tbNomeGrafico.TextChanged += TbNomeGrafico_TextChanged;
                ucConfig.cbNomeFonte.SelectionChanged += CbNomeFonte_SelectionChanged;
                ucConfig.cbTamanhoFonte.SelectionChanged += CbTamanhoFonte_SelectionChanged;
                ucConfig.btnNegrito.Click += btnNegrito_Click;
                ucConfig.btnItalico.Click += BtnItalico_Click;
                ucConfig.cppCorFonte.SelectedBrushChanged += CppCorFonte_SelectedBrushChanged;
                // The legend position is wired with the title tab. Its handler reads the chosen
                // enum from the selected item's Tag.
                ucConfig.cbLegendaPosicao.SelectionChanged += CbLegendaPosicao_SelectionChanged;

                //Aba EixoX
                ucConfig.ckEixoXVisivel.Checked += CkEixoXVisivel_Checked;
                // Checked and Unchecked go to the same handler, which reads IsChecked itself, so
                // one method covers switching an option on and off. Every checkbox below uses the
                // same pairing.
                ucConfig.ckEixoXVisivel.Unchecked += CkEixoXVisivel_Checked;
                ucConfig.tbEixoXDescricao.TextChanged += TbEixoXDescricao_TextChanged;
                ucConfig.cbEixoXFonte.SelectionChanged += CbEixoXFonte_SelectionChanged;
                ucConfig.cbEixoXTamanhoFonte.SelectionChanged += CbEixoXTamanhoFonte_SelectionChanged;
                ucConfig.btnEixoXNegrito.Click += BtnEixoXNegrito_Click;
                ucConfig.btnEixoXItalico.Click += BtnEixoXItalico_Click;
                ucConfig.cppEixoXCorFonte.SelectedBrushChanged += CppEixoXCorFonte_SelectedBrushChanged;
                ucConfig.cbEixoXPosicaoRotulo.SelectionChanged += CbEixoXPosicaoRotulo_SelectionChanged;
                ucConfig.ckEixoXInverter.Checked += CkEixoXInverter_Checked;
                ucConfig.ckEixoXInverter.Unchecked += CkEixoXInverter_Checked;
                ucConfig.ckEixoXBarradeRolagem.Checked += CkEixoXBarradeRolagem_Checked;
                ucConfig.ckEixoXBarradeRolagem.Unchecked += CkEixoXBarradeRolagem_Checked;
                // PreviewTextInput runs before the text changes and cancels typed input that
                // contains a non-digit. TextChanged then applies the resulting number to the
                // charts.
                ucConfig.tbEixoXRotuloAngulo.PreviewTextInput += TbEixoXRotuloAngulo_PreviewTextInput;
                ucConfig.tbEixoXRotuloAngulo.TextChanged += TbEixoXRotuloAngulo_TextChanged;
                // The plus and minus buttons receive the panel through a closure because they read
                // and rewrite the text box they step.
                ucConfig.btnEixoXRotuloAnguloMenos.Click += (s, e) => BtnEixoXRotuloAnguloMenos_Click(s, e, ucConfig);
                ucConfig.btnEixoXRotuloAnguloMais.Click += (s, e) => BtnEixoXRotuloAnguloMais_Click(s, e, ucConfig);
                ucConfig.tbEixoXRotuloExtensao.PreviewTextInput += TbEixoXRotuloExtensao_PreviewTextInput;
                ucConfig.tbEixoXRotuloExtensao.TextChanged += TbEixoXRotuloExtensao_TextChanged;
                ucConfig.btnEixoXRotuloExtensaoMenos.Click += (s, e) => BtnEixoXRotuloExtensaoMenos_Click(s, e, ucConfig);
                ucConfig.btnEixoXRotuloExtensaoMais.Click += (s, e) => BtnEixoXRotuloExtensaoMais_Click(s, e, ucConfig);
                ucConfig.ckEixoXLinhasVisiveis.Checked += CkEixoXLinhasVisiveis_Checked;
                ucConfig.ckEixoXLinhasVisiveis.Unchecked += CkEixoXLinhasVisiveis_Checked;

                //Aba EixoY
                ucConfig.ckEixoYVisivel.Checked += CkEixoYVisivel_Checked;
                ucConfig.ckEixoYVisivel.Unchecked += CkEixoYVisivel_Checked;
                ucConfig.tbEixoYCategoria.TextChanged += TbEixoYCategoria_TextChanged;
                ucConfig.cbEixoYCategoriaFonte.SelectionChanged += CbEixoYCategoriaFonte_SelectionChanged;
                ucConfig.cbEixoYCategoriaTamanhoFonte.SelectionChanged += CbEixoYCategoriaTamanhoFonte_SelectionChanged;
                ucConfig.btnEixoYCategoriaNegrito.Click += BtnEixoYCategoriaNegrito_Click;
                ucConfig.btnEixoYCategoriaItalico.Click += BtnEixoYCategoriaItalico_Click;
                ucConfig.cppEixoYCategoriaCorFonte.SelectedBrushChanged += CppEixoYCategoriaCorFonte_SelectedBrushChanged;
                ucConfig.cbEixoYPosicaoRotulo.SelectionChanged += CbEixoYPosicaoRotulo_SelectionChanged;
                ucConfig.ckEixoYInverter.Checked += CkEixoYInverter_Checked;
                ucConfig.ckEixoYInverter.Unchecked += CkEixoYInverter_Checked;
                ucConfig.ckEixoYBarradeRolagem.Checked += CkEixoYBarradeRolagem_Checked;
                ucConfig.ckEixoYBarradeRolagem.Unchecked += CkEixoYBarradeRolagem_Checked;
                ucConfig.tbEixoYRotuloAngulo.PreviewTextInput += TbEixoYRotuloAngulo_PreviewTextInput;
                ucConfig.tbEixoYRotuloAngulo.TextChanged += TbEixoYRotuloAngulo_TextChanged;
                ucConfig.btnEixoYRotuloAnguloMenos.Click += (s, e) => BtnEixoYRotuloAnguloMenos_Click(s, e, ucConfig);
                ucConfig.btnEixoYRotuloAnguloMais.Click += (s, e) => BtnEixoYRotuloAnguloMais_Click(s, e, ucConfig);
                ucConfig.tbEixoYRotuloExtensao.PreviewTextInput += TbEixoYRotuloExtensao_PreviewTextInput;
                ucConfig.tbEixoYRotuloExtensao.TextChanged += TbEixoYRotuloExtensao_TextChanged;
                ucConfig.btnEixoYRotuloExtensaoMenos.Click += (s, e) => BtnEixoYRotuloExtensaoMenos_Click(s, e, ucConfig);
                ucConfig.btnEixoYRotuloExtensaoMais.Click += (s, e) => BtnEixoYRotuloExtensaoMais_Click(s, e, ucConfig);
                // The automatic scale start and end panels are hidden in this window and get no
                // handlers here.
                ucConfig.stkEixoYEscalaAutomaticaInicio.Visibility = Visibility.Collapsed;
                ucConfig.stkEixoYEscalaAutomaticaFim.Visibility = Visibility.Collapsed;
                ucConfig.ckEixoYLinhasVisiveis.Checked += CkEixoYLinhasVisiveis_Checked;
                ucConfig.ckEixoYLinhasVisiveis.Unchecked += CkEixoYLinhasVisiveis_Checked;
                ucConfig.cbEixoYEtiquetaFonte.SelectionChanged += CbEixoYEtiquetaFonte_SelectionChanged;
                ucConfig.cbEixoYEtiquetaTamanhoFonte.SelectionChanged += CbEixoYEtiquetaTamanhoFonte_SelectionChanged;
                ucConfig.btnEixoYEtiquetaNegrito.Click += BtnEixoYEtiquetaNegrito_Click;
                ucConfig.btnEixoYEtiquetaItalico.Click += BtnEixoYEtiquetaItalico_Click;
                ucConfig.cppEixoYEtiquetaCorFonte.SelectedBrushChanged += CppEixoYEtiquetaCorFonte_SelectedBrushChanged;
                ucConfig.tbEixoYEtiquetaPrefixo.TextChanged += TbEixoYEtiquetaPrefixo_TextChanged;
                ucConfig.tbEixoYEtiquetaSufixo.TextChanged += TbEixoYEtiquetaSufixo_TextChanged;
                // The label distance buttons need no panel reference. They move the label
                // TextBlocks directly, and no text box holds the distance.
                ucConfig.btnEixoYEtiquetaDistanciaSuperiorMenos.Click += BtnEixoYEtiquetaDistanciaSuperiorMenos_Click;
                ucConfig.btnEixoYEtiquetaDistanciaSuperiorMais.Click += BtnEixoYEtiquetaDistanciaSuperiorMais_Click;
                ucConfig.btnEixoYEtiquetaDistanciaBordasLateraisMenos.Click += BtnEixoYEtiquetaDistanciaBordasLateraisMenos_Click;
                ucConfig.btnEixoYEtiquetaDistanciaBordasLateraisMais.Click += BtnEixoYEtiquetaDistanciaBordasLateraisMais_Click;
                ucConfig.tbEixoYEtiquetaAngulo.PreviewTextInput += TbEixoYEtiquetaAngulo_PreviewTextInput;
                ucConfig.tbEixoYEtiquetaAngulo.TextChanged += TbEixoYEtiquetaAngulo_TextChanged;
                ucConfig.btnEixoYEtiquetaAnguloMenos.Click += (s, e) => BtnEixoYEtiquetaAnguloMenos_Click(s, e, ucConfig);
                ucConfig.btnEixoYEtiquetaAnguloMais.Click += (s, e) => BtnEixoYEtiquetaAnguloMais_Click(s, e, ucConfig);

                // =========================
                // Aba Marca d'água
                // =========================
                ucConfig.btnMarcaDaguaImagem.Click += (s, e) => BtnMarcaDaguaImagem_Click(s, e, ucConfig);
                ucConfig.btnMarcaDaguaImagemZoomMenos.Click += BtnMarcaDaguaImagemZoomMenos_Click;
                ucConfig.btnMarcaDaguaImagemZoomMais.Click += BtnMarcaDaguaImagemZoomMais_Click;
                // The watermark text handler needs the panel because entering text resets the
                // font, size, style and opacity controls to their defaults.
                ucConfig.tbMarcaDaguaTexto.TextChanged += (s, e) => TbMarcaDaguaTexto_TextChanged(s, e, ucConfig);
                ucConfig.cbMarcaDaguaFonte.SelectionChanged += CbMarcaDaguaFonte_SelectionChanged;
                ucConfig.btnMarcaDaguaNegrito.Click += BtnMarcaDaguaNegrito_Click;
                ucConfig.btnMarcaDaguaItalico.Click += BtnMarcaDaguaItalico_Click;
                ucConfig.cppMarcaDaguaCorFonte.SelectedBrushChanged += CppMarcaDaguaCorFonte_SelectedBrushChanged;
                ucConfig.tbMarcaDaguaOpacidade.PreviewTextInput += TbMarcaDaguaOpacidade_PreviewTextInput;
                // The opacity handlers take the panel because the buttons read and rewrite the
                // opacity box.
                ucConfig.tbMarcaDaguaOpacidade.TextChanged += (s, e) => TbMarcaDaguaOpacidade_TextChanged(s, e, ucConfig);
                ucConfig.btnMarcaDaguaOpacidadeMenos.Click += (s, e) => BtnMarcaDaguaOpacidadeMenos_Click(s, e, ucConfig);
                ucConfig.btnMarcaDaguaOpacidadeMais.Click += (s, e) => BtnMarcaDaguaOpacidadeMais_Click(s, e, ucConfig);

                ucConfig.cbMarcaDaguaPosicaoHorizontal.SelectionChanged += CbMarcaDaguaPosicaoHorizontal_SelectionChanged;
                ucConfig.cbMarcaDaguaPosicaoVertical.SelectionChanged += CbMarcaDaguaPosicaoVertical_SelectionChanged;
                ucConfig.btnMarcaDaguaMargemSuperiorMenos.Click += BtnMarcaDaguaMargemSuperiorMenos_Click;
                ucConfig.btnMarcaDaguaMargemSuperiorMais.Click += BtnMarcaDaguaMargemSuperiorMais_Click;
                ucConfig.btnMarcaDaguaMargemLateralMenos.Click += BtnMarcaDaguaMargemLateralMenos_Click;
                ucConfig.btnMarcaDaguaMargemLateralMais.Click += BtnMarcaDaguaMargemLateralMais_Click;
                // =========================
                // Aba Paleta de Cores
                // =========================
                ucConfig.cbColorPallete.Items.Clear();
                foreach (_solrezo.Caseboard.Entities.GraficoPaletaPersonalizada item in App.ConfiguracaoCaseboard.PaletasPersonalizadas)
                {
                    ucConfig.cbColorPallete.Items.Add(new UCComboBoxItemPaletaCores(item));
                }
                // Selects the first palette. When the configuration has no palettes,
                // FirstOrDefault gives null and nothing is selected.
                ucConfig.cbColorPallete.SelectedItem = ucConfig.cbColorPallete.Items
                    .OfType<UCComboBoxItemPaletaCores>()
                    .FirstOrDefault();
                // Wired after the initial selection, so choosing the first palette above does not
                // rebuild every chart.
                ucConfig.cbColorPallete.SelectionChanged += (s, e) => CbColorPallete_SelectionChanged(s, e, ucConfig);
            }
            catch
            {
                // Rethrowing hands any wiring failure to the Loaded handler, which shows its
                // message.
                throw;
            }
        }

        /// <summary>
        /// Evento que chama o método que atualiza as configurações dos gráficos da lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="ucConfig"></param>
        private void CbColorPallete_SelectionChanged(object sender, SelectionChangedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            try
            {
                // Owner must be a GraficoMain. Otherwise the as-cast gives null, and the first
                // RemontarGrafico call inside the loop throws NullReferenceException.
                GraficoMain janelaGrafico = this.Owner as GraficoMain;

                // The selection must be a UCComboBoxItemPaletaCores. A null selection leaves item
                // null, and the next line throws.
                UCComboBoxItemPaletaCores item = (UCComboBoxItemPaletaCores)((ComboBox)sender).SelectedItem;
                _solrezo.Caseboard.Entities.GraficoPaletaPersonalizada paleta = item.Paleta;

                foreach (SfChart grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                    // Only the palette's name is stored in each chart's settings, not the palette
                    // object.
                    cfgGrafico.Paleta = paleta.Nome;

                    // Rebuilds the chart through the main window's RemontarGrafico, passing the
                    // chart's own type and false. Most other handlers here patch properties of the
                    // live chart instead of rebuilding it.
                    janelaGrafico.RemontarGrafico(grafico, cfgGrafico.TipoGrafico, false);
                }
            }
            catch
            {
                throw;
            }
        }

        // =========================
        // Aba Marca d'água
        // =========================
        private void BtnMarcaDaguaMargemLateralMais_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                cfgGrafico.MarcaDaguaMargemSuperior += 2;

                // Thickness is a struct read back as a copy, so a new Thickness is built from the
                // current margin with only Left moved by 2; the other three sides keep their
                // values. Example: a margin of 10,0,0,0 becomes 12,0,0,0.
                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left + 2, grafico.Watermark.Margin.Top, grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
        }

        /// <summary>
        /// Moves each watermark 2 units back by lowering its left margin. There is no lower bound,
        /// so repeated clicks take Left below zero: 1 becomes -1.
        /// </summary>
        private void BtnMarcaDaguaMargemLateralMenos_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                cfgGrafico.MarcaDaguaMargemSuperior -= 2;

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left - 2, grafico.Watermark.Margin.Top, grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
        }

        /// <summary>
        /// Shifts each watermark's top margin down by 2 units and leaves the left, right and bottom
        /// sides as they were.
        /// </summary>
        private void BtnMarcaDaguaMargemSuperiorMais_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                // The stored top margin moves by the same 2 units as the live Thickness, so the
                // saved setting and the chart stay in step.
                cfgGrafico.MarcaDaguaMargemSuperior += 2;

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left, grafico.Watermark.Margin.Top + 2, grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
        }

        /// <summary>
        /// Lowers the top margin by 2 per click with no lower bound, so a margin of 1 becomes -1
        /// after one click.
        /// </summary>
        private void BtnMarcaDaguaMargemSuperiorMenos_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                cfgGrafico.MarcaDaguaMargemSuperior -= 2;           

                grafico.Watermark.Margin = new Thickness(grafico.Watermark.Margin.Left, grafico.Watermark.Margin.Top - 2, grafico.Watermark.Margin.Right, grafico.Watermark.Margin.Bottom);
            }
        }

        private void CbMarcaDaguaPosicaoVertical_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chosen position is the enum held in the selected ComboBoxItem's Tag. Every item
            // must carry a GraficoPosicaoMarcaDaguaVertical there, or the unboxing cast throws.
            GraficoPosicaoMarcaDaguaVertical posicao = (GraficoPosicaoMarcaDaguaVertical)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                // The setting is stored before the switch, so it is kept even for a value that the
                // switch does not map.
                cfgGrafico.MarcaDaguaPosicaoVertical = posicao;

                // Maps the three positions to top, centre and bottom alignment. Any other enum
                // value leaves the watermark's current alignment unchanged.
                switch (posicao)
                {
                    case GraficoPosicaoMarcaDaguaVertical.Acima:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Top;
                        break;

                    case GraficoPosicaoMarcaDaguaVertical.Centro:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Center;
                        break;

                    case GraficoPosicaoMarcaDaguaVertical.Abaixo:
                        grafico.Watermark.VerticalAlignment = VerticalAlignment.Bottom;
                        break;
                }
            }
        }

        private void CbMarcaDaguaPosicaoHorizontal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Follows the same scheme as the vertical handler. The item's Tag must hold a
            // GraficoPosicaoMarcaDaguaHorizontal.
            GraficoPosicaoMarcaDaguaHorizontal posicao = (GraficoPosicaoMarcaDaguaHorizontal)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

            foreach (SfChart grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)grafico.Tag;

                cfgGrafico.MarcaDaguaPosicaoHorizontal = posicao;

                // Direita maps to Right, Centro to Center and Esquerda to Left. An unmapped value
                // keeps the alignment already set.
                switch (posicao)
                {
                    case GraficoPosicaoMarcaDaguaHorizontal.Direita:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Right;
                        break;

                    case GraficoPosicaoMarcaDaguaHorizontal.Centro:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Center;
                        break;

                    case GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                        grafico.Watermark.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                }
            }
        }

        /// <summary>
        /// Steps the opacity up by 5 percentage points and caps it at 100. The box must hold an
        /// integer, because empty text makes Convert.ToInt32 throw FormatException. Example: 97
        /// becomes 102, is capped to 100, and gives Opacity 1.0.
        /// </summary>
        private void BtnMarcaDaguaOpacidadeMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int opacidade = Convert.ToInt32(ucConfig.tbMarcaDaguaOpacidade.Text) + 5;
            if (opacidade > 100)
                opacidade = 100;

            // Writing the new text raises the box's TextChanged handler, which applies the same
            // value to every chart before the loop below applies it again.
            ucConfig.tbMarcaDaguaOpacidade.Text = opacidade.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.MarcaDaguaOpacidade = opacidade;
                // The cast to double avoids integer division: 50 / 100 would give 0, while 50.0 /
                // 100 gives 0.5.
                Grafico.Watermark.Opacity = (double)opacidade / 100;
            }
        }

        /// <summary>
        /// Steps the opacity down by 5 and floors it at 0. Example: 3 becomes -2, is floored to 0,
        /// and leaves the watermark fully transparent.
        /// </summary>
        private void BtnMarcaDaguaOpacidadeMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int opacidade = Convert.ToInt32(ucConfig.tbMarcaDaguaOpacidade.Text) - 5;
            if (opacidade < 0)
                opacidade = 0;

            // As with the plus button, this write raises the box's TextChanged handler, which
            // applies the same value first.
            ucConfig.tbMarcaDaguaOpacidade.Text = opacidade.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.MarcaDaguaOpacidade = opacidade;
                Grafico.Watermark.Opacity = (double)opacidade / 100;
            }
        }

        /// <summary>
        /// Applies a typed opacity from 0 to 100 to every watermark. An empty box is skipped, so
        /// clearing the text keeps the last opacity.
        /// </summary>
        private void TbMarcaDaguaOpacidade_TextChanged(object sender, TextChangedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            if (!string.IsNullOrEmpty((sender as TextBox).Text))
            {
                // Convert.ToInt32 throws OverflowException for a digit string beyond the Int32
                // range, such as eleven nines.
                int opacidade = Convert.ToInt32((sender as TextBox).Text);
                if (opacidade < 0)
                    opacidade = 0;

                // Example: 150 is clamped to 100, and the box is rewritten to show 100.
                if (opacidade > 100)
                    opacidade = 100;

                (sender as TextBox).Text = opacidade.ToString();

                // The write-back above raises this handler again. On that nested pass the text is
                // already in range, so the same value is applied.
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                    cfgGrafico.MarcaDaguaOpacidade = opacidade;
                    Grafico.Watermark.Opacity = (double)opacidade / 100;
                }
            }
        }

        /// <summary>
        /// Cancels the typed input when it contains any non-digit, so characters such as the minus
        /// sign, a decimal point or letters never reach the opacity box.
        /// </summary>
        private void TbMarcaDaguaOpacidade_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Stores the picked brush and paints the watermark text with it. Each chart must already
        /// have a watermark that holds a TextBlock, as the text watermark handler builds. With an
        /// image watermark, the cast throws InvalidCastException.
        /// </summary>
        private void CppMarcaDaguaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            var brushCor = ((ColorPickerPalette)sender).SelectedBrush;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.MarcaDaguaFonteCor = brushCor;

                TextBlock texto = (TextBlock)Grafico.Watermark.Content;
                texto.Foreground = cfgGrafico.MarcaDaguaFonteCor;
            }
        }

        /// <summary>
        /// Stores the position for every chart, including charts without a legend, so the setting
        /// is kept. The live legend is moved only when one exists.
        /// </summary>
        private void CbLegendaPosicao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's Tag must hold a GraficoPosicaoLegenda, or the unboxing cast throws.
            GraficoPosicaoLegenda posicao = (GraficoPosicaoLegenda)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.PosicaoLegenda = posicao;

                if (Grafico.Legend != null)
                {
                    // Each position maps to the ChartDock side of the same meaning, and Flutuante
                    // maps to Floating. The legend must be a ChartLegend, or the cast throws.
                    switch (posicao)
                    {
                        case GraficoPosicaoLegenda.Acima:
                            ((ChartLegend)Grafico.Legend).DockPosition = ChartDock.Top;                            
                            break;

                        case GraficoPosicaoLegenda.Abaixo:
                            ((ChartLegend)Grafico.Legend).DockPosition = ChartDock.Bottom;
                            break;

                        case GraficoPosicaoLegenda.Direita:
                            ((ChartLegend)Grafico.Legend).DockPosition = ChartDock.Right;
                            break;

                        case GraficoPosicaoLegenda.Esquerda:
                            ((ChartLegend)Grafico.Legend).DockPosition = ChartDock.Left;
                            break;

                        case GraficoPosicaoLegenda.Flutuante:
                            ((ChartLegend)Grafico.Legend).DockPosition = ChartDock.Floating;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Every title handler relies on each chart's Header being a TextBlock; a header of any
        /// other kind makes the cast throw.
        /// </summary>
        private void CppCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            var brushCor = ((ColorPickerPalette)sender).SelectedBrush;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.TituloCor = brushCor;
                ((TextBlock)Grafico.Header).Foreground = brushCor;
            }
        }

        /// <summary>
        /// The toggle state lives in the button's background. The Brushes.Transparent object means
        /// the style is off, so a click turns italic on and shades the button LightGray; any other
        /// background turns it off. Brush defines no == operator, so the check compares references.
        /// </summary>
        private void BtnItalico_Click(object sender, RoutedEventArgs e)
        {
            var italico = false;
            if (((Button)sender).Background == Brushes.Transparent)
            {
                ((Button)sender).Background = Brushes.LightGray;
                italico = true;
            }
            else
            {
                ((Button)sender).Background = Brushes.Transparent;
                italico = false;
            }

            // The same flag goes to every chart, so charts that were styled differently before the
            // click all end up with the same title style.
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.TituloItalico = italico;
                if (italico)
                    ((TextBlock)Grafico.Header).FontStyle = FontStyles.Italic;
                else
                    ((TextBlock)Grafico.Header).FontStyle = FontStyles.Normal;
            }
        }

        /// <summary>
        /// Uses the same background toggle as the italic button: a Transparent background before
        /// the click switches bold on.
        /// </summary>
        private void btnNegrito_Click(object sender, RoutedEventArgs e)
        {
            var negrito = false;
            if (((Button)sender).Background == Brushes.Transparent)
            {
                ((Button)sender).Background = Brushes.LightGray;
                negrito = true;
            }
            else
            {
                ((Button)sender).Background = Brushes.Transparent;
                negrito = false;
            }

            // Every chart gets the same weight, and its settings record the flag.
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.TituloNegrito = negrito;
                if (negrito)
                    ((TextBlock)Grafico.Header).FontWeight = FontWeights.Bold;
                else
                    ((TextBlock)Grafico.Header).FontWeight = FontWeights.Normal;
            }
        }

        /// <summary>
        /// Convert.ToInt32 receives the selected item as an object, so the items must be integers
        /// or numeric strings. A null selection converts to 0.
        /// </summary>
        private void CbTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tamanho = Convert.ToInt32(((ComboBox)sender).SelectedItem);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.TituloTamanho = tamanho;
                ((TextBlock)Grafico.Header).FontSize = tamanho;
            }
        }

        /// <summary>
        /// The font is built from the text shown in the selected ComboBoxItem, so that text must
        /// name a font family. One FontFamily instance is shared by all charts.
        /// </summary>
        private void CbNomeFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.TituloFonte = fonte;

                ((TextBlock)Grafico.Header).FontFamily = fonte;
            }
        }

        /// <summary>
        /// Empty text is ignored, so clearing the box leaves every chart with its previous title
        /// rather than a blank one.
        /// </summary>
        private void TbNomeGrafico_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(((TextBox)sender).Text))
            {
                string Texto = ((TextBox)sender).Text;

                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                    cfgGrafico.Titulo = Texto;
                    ((TextBlock)Grafico.Header).Text = cfgGrafico.Titulo;
                }
            }
        }

        /// <summary>
        /// The axis check boxes: each one sets its option in every chart's settings and on its axis.
        /// </summary>
        private void CkEixoXVisivel_Checked(object sender, RoutedEventArgs e)
        {
            // Comparing IsChecked with true turns the nullable state into a bool and treats an
            // indeterminate null as unchecked. The other checkbox handlers do the same.
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoXVisivel = marcado;
                // Collapsed hides the X axis and also gives up its layout space.
                Grafico.PrimaryAxis.Visibility = marcado ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void CkEixoXInverter_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoXRotuloInvertido = marcado;
                // The stored flag drives IsInversed, which reverses the direction of the whole X
                // axis.
                Grafico.PrimaryAxis.IsInversed = marcado;
            }
        }

        private void CkEixoXBarradeRolagem_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoXRolagem = marcado;
                Grafico.PrimaryAxis.EnableScrollBar = marcado;
                // Touch mode is switched off on every change, whether the scrollbar is being shown
                // or hidden.
                Grafico.PrimaryAxis.EnableTouchMode = false;
            }
        }

        private void CkEixoXLinhasVisiveis_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoXExibirLinhas = marcado;
                // Grid lines follow the box, and the stored flag is kept in step with them.
                Grafico.PrimaryAxis.ShowGridLines = marcado;
            }
        }

        private void CkEixoYVisivel_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoYVisivel = marcado;
                // SecondaryAxis serves as the Y axis throughout this window. Its visibility
                // follows the box in the same way as the X axis above.
                Grafico.SecondaryAxis.Visibility = marcado ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void CkEixoYInverter_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            // The Y axis must be a ChartAxis for IsInversed to be set; another kind of axis makes
            // the cast throw.
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoYRotuloInvertido = marcado;
                ((ChartAxis)Grafico.SecondaryAxis).IsInversed = marcado;
            }
        }

        private void CkEixoYBarradeRolagem_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            // The cast requires the Y axis to derive from ChartAxisBase2D. As on the X axis, touch
            // mode is turned off on every change.
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoYRolagem = marcado;
                ((ChartAxisBase2D)Grafico.SecondaryAxis).EnableScrollBar = marcado;
                ((ChartAxisBase2D)Grafico.SecondaryAxis).EnableTouchMode = false;
            }
        }

        /// <summary>
        /// Sets grid lines on the Y axis through the same ChartAxis cast as the inversion handler.
        /// </summary>
        private void CkEixoYLinhasVisiveis_Checked(object sender, RoutedEventArgs e)
        {
            bool marcado = ((CheckBox)sender).IsChecked == true;
            foreach (SfChart Grafico in ListaGraficos)
            {
                ((ConfiguracoesGrafico)Grafico.Tag).EixoYExibirLinhas = marcado;
                ((ChartAxis)Grafico.SecondaryAxis).ShowGridLines = marcado;
            }
        }

        /// <summary>
        /// Empty text is skipped, so the last axis title is kept. The X axis header must be a
        /// TextBlock, which is edited in place.
        /// </summary>
        private void TbEixoXDescricao_TextChanged(object sender, TextChangedEventArgs e)
        {
            string Texto = ((TextBox)sender).Text;
            if (!String.IsNullOrEmpty(Texto))
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                    cfgGrafico.EixoXCategoria = Texto;

                    ((TextBlock)Grafico.PrimaryAxis.Header).Text = Texto;
                }
            }
        }

        /// <summary>
        /// Restyles the existing X header TextBlock in place. The Y title handlers below replace
        /// the whole axis instead.
        /// </summary>
        private void CbEixoXFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXCategoriaFonte = fonte;
                ((TextBlock)Grafico.PrimaryAxis.Header).FontFamily = fonte;
            }
        }

        /// <summary>
        /// Converted like the title size, so a null selection becomes 0.
        /// </summary>
        private void CbEixoXTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tamanho = Convert.ToInt32(((ComboBox)sender).SelectedItem);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXCategoriaTamanho = tamanho;
                ((TextBlock)Grafico.PrimaryAxis.Header).FontSize = (double)tamanho;
            }
        }

        private void BtnEixoXNegrito_Click(object sender, RoutedEventArgs e)
        {
            bool negrito = false;
            // Uses the same background toggle as the title buttons, applied to the X axis header.
            if (((Button)sender).Background == Brushes.Transparent)
            {
                negrito = true;
                ((Button)sender).Background = Brushes.LightGray;
            }
            else
            {
                negrito = false;
                ((Button)sender).Background = Brushes.Transparent;
            }

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXCategoriaNegrito = negrito;

                ((TextBlock)Grafico.PrimaryAxis.Header).FontWeight = negrito ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Italic toggle for the X header, using the same background rule as bold.
        /// </summary>
        private void BtnEixoXItalico_Click(object sender, RoutedEventArgs e)
        {
            bool italico = false;
            if (((Button)sender).Background == Brushes.Transparent)
            {
                italico = true;
                ((Button)sender).Background = Brushes.LightGray;
            }
            else
            {
                italico = false;
                ((Button)sender).Background = Brushes.Transparent;
            }

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXCategoriaItalico = italico;

                ((TextBlock)Grafico.PrimaryAxis.Header).FontStyle = italico ? FontStyles.Italic : FontStyles.Normal;
            }
        }

        /// <summary>
        /// Stores the brush and colours the X header TextBlock with it.
        /// </summary>
        private void CppEixoXCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            var brushCor = ((ColorPickerPalette)sender).SelectedBrush;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXCategoriaCor = brushCor;
                ((TextBlock)Grafico.PrimaryAxis.Header).Foreground = brushCor;
            }
        }

        private void CbEixoXPosicaoRotulo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's Tag must hold a GraficoPosicaoVertical, or the unboxing cast throws.
            GraficoPosicaoVertical posicao = (GraficoPosicaoVertical)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXRotuloPosicao = posicao;

                // Each of the four values sets two properties: OpposedPosition puts the axis above
                // (true) or below (false), and LabelsPosition places its labels inside or outside.
                // Example: AcimaExterno gives an axis on top with its labels outside.
                switch (cfgGrafico.EixoXRotuloPosicao)
                {
                    case GraficoPosicaoVertical.AcimaInterno:
                        ((ChartAxis)Grafico.PrimaryAxis).OpposedPosition = true;
                        ((ChartAxis)Grafico.PrimaryAxis).LabelsPosition = AxisElementPosition.Inside;
                        break;

                    case GraficoPosicaoVertical.AcimaExterno:
                        ((ChartAxis)Grafico.PrimaryAxis).OpposedPosition = true;
                        ((ChartAxis)Grafico.PrimaryAxis).LabelsPosition = AxisElementPosition.Outside;
                        break;

                    case GraficoPosicaoVertical.AbaixoInterno:
                        ((ChartAxis)Grafico.PrimaryAxis).OpposedPosition = false;
                        ((ChartAxis)Grafico.PrimaryAxis).LabelsPosition = AxisElementPosition.Inside;
                        break;

                    case GraficoPosicaoVertical.AbaixoExterno:
                        ((ChartAxis)Grafico.PrimaryAxis).OpposedPosition = false;
                        ((ChartAxis)Grafico.PrimaryAxis).LabelsPosition = AxisElementPosition.Outside;
                        break;
                }
            }
        }

        /// <summary>
        /// Lets only digits be typed into the X angle box.
        /// </summary>
        private void TbEixoXRotuloAngulo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Applies the typed angle as it is, without the 0 to 360 clamp that the Y angle box uses.
        /// An empty box is ignored.
        /// </summary>
        private void TbEixoXRotuloAngulo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
                return;

            int rotacao = Convert.ToInt32(((TextBox)sender).Text);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXRotuloRotacao = rotacao;
                Grafico.PrimaryAxis.LabelRotationAngle = rotacao;
            }
        }

        /// <summary>
        /// Steps the angle down by 5 and floors it at 0: 3 becomes -2 and is floored to 0. The box
        /// must hold an integer, or Convert.ToInt32 throws.
        /// </summary>
        private void BtnEixoXRotuloAnguloMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = Convert.ToInt32(ucConfig.tbEixoXRotuloAngulo.Text) - 5;
            if (rotacao < 0)
                rotacao = 0;

            // Rewriting the box raises the TextChanged handler above, which applies the same angle
            // before the loop here.
            ucConfig.tbEixoXRotuloAngulo.Text = rotacao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXRotuloRotacao = rotacao;
                Grafico.PrimaryAxis.LabelRotationAngle = rotacao;
            }
        }

        /// <summary>
        /// Steps the angle up by 5 and caps it at 360: 358 becomes 363 and is capped to 360.
        /// </summary>
        private void BtnEixoXRotuloAnguloMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = Convert.ToInt32(ucConfig.tbEixoXRotuloAngulo.Text) + 5;
            if (rotacao > 360)
                rotacao = 360;

            ucConfig.tbEixoXRotuloAngulo.Text = rotacao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoXRotuloRotacao = rotacao;
                Grafico.PrimaryAxis.LabelRotationAngle = rotacao;
            }
        }

        /// <summary>
        /// Lets only digits be typed into the X extent box.
        /// </summary>
        private void TbEixoXRotuloExtensao_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// An empty box is ignored. Values below zero are floored to 0 before they reach the
        /// charts.
        /// </summary>
        private void TbEixoXRotuloExtensao_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
                return;

            int extensao = Convert.ToInt32(((TextBox)sender).Text);
            if (extensao < 0)
                extensao = 0;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoXRotuloExtensao = extensao;
                Grafico.PrimaryAxis.LabelExtent = extensao;
            }
        }

        /// <summary>
        /// Adds 5 with no upper bound, so the extent grows with every click: 20 becomes 25.
        /// </summary>
        private void BtnEixoXRotuloExtensaoMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int extensao = Convert.ToInt32(ucConfig.tbEixoXRotuloExtensao.Text) + 5;

            ucConfig.tbEixoXRotuloExtensao.Text = extensao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoXRotuloExtensao = extensao;
                Grafico.PrimaryAxis.LabelExtent = extensao;
            }
        }

        /// <summary>
        /// Subtracts 5 and floors the result at 0, so 3 becomes 0.
        /// </summary>
        private void BtnEixoXRotuloExtensaoMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int extensao = Convert.ToInt32(ucConfig.tbEixoXRotuloExtensao.Text) - 5;
            if (extensao < 0)
                extensao = 0;

            ucConfig.tbEixoXRotuloExtensao.Text = extensao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoXRotuloExtensao = extensao;
                Grafico.PrimaryAxis.LabelExtent = extensao;
            }
        }

        /// <summary>
        /// Empty text is skipped and the last title is kept.
        /// </summary>
        private void TbEixoYCategoria_TextChanged(object sender, TextChangedEventArgs e)
        {
            string Texto = ((TextBox)sender).Text;
            if (!String.IsNullOrEmpty(Texto))
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                    // Sets the Y header to a plain string and replaces whatever header object the
                    // axis had. The Y title style handlers below rebuild the header as a TextBlock
                    // from the stored settings.
                    cfgGrafico.EixoYCategoria = Texto;
                     
                    ((ChartAxis)Grafico.SecondaryAxis).Header = Texto;
                }
            }
        }

        /// <summary>
        /// Instead of restyling the header, this replaces SecondaryAxis with a new NumericalAxis
        /// whose header is rebuilt from the stored Y title settings. The title then shows the new
        /// font together with the stored size, weight, style, colour and text.
        /// </summary>
        private void CbEixoYCategoriaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYCategoriaFonte = fonte;

                // The TextBlock is filled from cfgGrafico, not from the controls, so all stored
                // title settings carry over, including the one just changed.
                var etiqueta = new TextBlock()
                {
                    FontFamily = cfgGrafico.EixoYCategoriaFonte,
                    FontSize = cfgGrafico.EixoYCategoriaTamanho,
                    FontStyle = cfgGrafico.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                    FontWeight = cfgGrafico.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = cfgGrafico.EixoYCategoriaCor,
                    Text = cfgGrafico.EixoYCategoria
                };
                // Only the header is set on the new axis. Settings applied to the previous axis
                // object, such as IsInversed, EnableScrollBar, ShowGridLines, LabelRotationAngle,
                // LabelExtent and OpposedPosition, are not copied onto it.
                var cte = new NumericalAxis()
                {
                    Header = etiqueta
                };

                
                // A new TextBlock and axis are built for each chart, because one WPF element can
                // have only one parent.
                Grafico.SecondaryAxis = cte;
            }
        }

        /// <summary>
        /// Stores the size first and then rebuilds the Y axis exactly as the font handler does. A
        /// null selection converts to size 0.
        /// </summary>
        private void CbEixoYCategoriaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tamanho = Convert.ToInt32(((ComboBox)sender).SelectedItem);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYCategoriaTamanho = tamanho;

                var etiqueta = new TextBlock()
                {
                    FontFamily = cfgGrafico.EixoYCategoriaFonte,
                    FontSize = cfgGrafico.EixoYCategoriaTamanho,
                    FontStyle = cfgGrafico.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                    FontWeight = cfgGrafico.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = cfgGrafico.EixoYCategoriaCor,
                    Text = cfgGrafico.EixoYCategoria
                };
                // The new axis again carries only the header and takes none of the previous axis's
                // other settings.
                var cte = new NumericalAxis()
                {
                    Header = etiqueta
                };

                
                Grafico.SecondaryAxis = cte;
            }
        }

        /// <summary>
        /// Uses the same background toggle as the other bold buttons, then rebuilds the Y axis from
        /// the stored title settings.
        /// </summary>
        private void BtnEixoYCategoriaNegrito_Click(object sender, RoutedEventArgs e)
        {
            bool negrito = false;
            if (((Button)sender).Background == Brushes.Transparent)
            {
                negrito = true;
                ((Button)sender).Background = Brushes.LightGray;
            }
            else
            {
                negrito = false;
                ((Button)sender).Background = Brushes.Transparent;
            }

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYCategoriaNegrito = negrito;

                // Weight is read back from cfgGrafico, which was just set, so the header reflects
                // the flag together with the stored font, size, style and colour.
                var etiqueta = new TextBlock()
                {
                    FontFamily = cfgGrafico.EixoYCategoriaFonte,
                    FontSize = cfgGrafico.EixoYCategoriaTamanho,
                    FontStyle = cfgGrafico.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                    FontWeight = cfgGrafico.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = cfgGrafico.EixoYCategoriaCor,
                    Text = cfgGrafico.EixoYCategoria
                };
                var cte = new NumericalAxis()
                {
                    Header = etiqueta
                };

 
                Grafico.SecondaryAxis = cte;
            }
        }

        /// <summary>
        /// Italic toggle for the Y title, which rebuilds the axis like the bold handler.
        /// </summary>
        private void BtnEixoYCategoriaItalico_Click(object sender, RoutedEventArgs e)
        {
            bool italico = false;
            if (((Button)sender).Background == Brushes.Transparent)
            {
                italico = true;
                ((Button)sender).Background = Brushes.LightGray;
            }
            else
            {
                italico = false;
                ((Button)sender).Background = Brushes.Transparent;
            }

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYCategoriaItalico = italico;

                var etiqueta = new TextBlock()
                {
                    FontFamily = cfgGrafico.EixoYCategoriaFonte,
                    FontSize = cfgGrafico.EixoYCategoriaTamanho,
                    FontStyle = cfgGrafico.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                    FontWeight = cfgGrafico.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = cfgGrafico.EixoYCategoriaCor,
                    Text = cfgGrafico.EixoYCategoria
                };
                var cte = new NumericalAxis()
                {
                    Header = etiqueta
                };

                
                Grafico.SecondaryAxis = cte;
            }
        }

        /// <summary>
        /// Stores the brush, then rebuilds the Y axis so its header shows the colour together with
        /// the other stored title settings.
        /// </summary>
        private void CppEixoYCategoriaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            var brushCor = ((ColorPickerPalette)sender).SelectedBrush;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYCategoriaCor = brushCor;

                var etiqueta = new TextBlock()
                {
                    FontFamily = cfgGrafico.EixoYCategoriaFonte,
                    FontSize = cfgGrafico.EixoYCategoriaTamanho,
                    FontStyle = cfgGrafico.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                    FontWeight = cfgGrafico.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = cfgGrafico.EixoYCategoriaCor,
                    Text = cfgGrafico.EixoYCategoria
                };
                var cte = new NumericalAxis()
                {
                    Header = etiqueta
                };


                Grafico.SecondaryAxis = cte;
            }
        }

        private void CbEixoYPosicaoRotulo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's Tag must hold a GraficoPosicaoHorizontal. Only Direita puts the Y axis on
            // the opposite side; every other value keeps it on the default side.
            GraficoPosicaoHorizontal posicao = (GraficoPosicaoHorizontal)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYRotuloPosicao = posicao;

                ((ChartAxis)Grafico.SecondaryAxis).OpposedPosition = (posicao == GraficoPosicaoHorizontal.Direita ? true : false);
            }
        }

        /// <summary>
        /// Lets only digits be typed into the Y angle box.
        /// </summary>
        private void TbEixoYRotuloAngulo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// An empty box is ignored and the last angle is kept.
        /// </summary>
        private void TbEixoYRotuloAngulo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
                return;

            // Clamps the angle to the range 0 to 360 and writes the clamped text back. That write
            // raises this handler again, which then finds the value already in range. Example: 400
            // is shown and applied as 360.
            int rotacao = Convert.ToInt32(((TextBox)sender).Text);
            if (rotacao < 0)
                rotacao = 0;
            if (rotacao > 360)
                rotacao = 360;

            ((TextBox)sender).Text = rotacao.ToString();
            
            // The angle comes from the stored setting just written, so the chart and the settings
            // hold the same value.
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYRotuloRotacao = rotacao;
                ((ChartAxis)Grafico.SecondaryAxis).LabelRotationAngle = cfgGrafico.EixoYRotuloRotacao;
            }
        }

        /// <summary>
        /// Steps the angle down by 5 and floors it at 0. The box must hold an integer, or
        /// Convert.ToInt32 throws.
        /// </summary>
        private void BtnEixoYRotuloAnguloMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = Convert.ToInt32(ucConfig.tbEixoYRotuloAngulo.Text) - 5;

            if (rotacao < 0)
                rotacao = 0;

            ucConfig.tbEixoYRotuloAngulo.Text = rotacao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoYRotuloRotacao = rotacao;

                ((ChartAxis)Grafico.SecondaryAxis).LabelRotationAngle = cfgGrafico.EixoYRotuloRotacao;
            }
        }

        /// <summary>
        /// Steps the angle up by 5 and caps it at 360: 360 stays at 360.
        /// </summary>
        private void BtnEixoYRotuloAnguloMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = Convert.ToInt32(ucConfig.tbEixoYRotuloAngulo.Text) + 5;

            if (rotacao > 360)
                rotacao = 360;

            ucConfig.tbEixoYRotuloAngulo.Text = rotacao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoYRotuloRotacao = rotacao;

                ((ChartAxis)Grafico.SecondaryAxis).LabelRotationAngle = cfgGrafico.EixoYRotuloRotacao;
            }
        }

        /// <summary>
        /// Lets only digits be typed into the Y extent box.
        /// </summary>
        private void TbEixoYRotuloExtensao_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// An empty box is ignored. Otherwise the value is floored at 0, written back and applied,
        /// with no upper bound.
        /// </summary>
        private void TbEixoYRotuloExtensao_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
                return;

            int extensao = Convert.ToInt32(((TextBox)sender).Text);
            if (extensao < 0)
                extensao = 0;

            ((TextBox)sender).Text = extensao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYRotuloExtensao = extensao;
                ((ChartAxis)Grafico.SecondaryAxis).LabelExtent = cfgGrafico.EixoYRotuloExtensao;
            }
        }

        /// <summary>
        /// Subtracts 5 and floors the result at 0. Rewriting the box raises the extent TextChanged
        /// handler first.
        /// </summary>
        private void BtnEixoYRotuloExtensaoMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int extensao = Convert.ToInt32(ucConfig.tbEixoYRotuloExtensao.Text) - 5;
            if (extensao < 0)
                extensao = 0;

            ucConfig.tbEixoYRotuloExtensao.Text = extensao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoYRotuloExtensao = extensao;

                ((ChartAxis)Grafico.SecondaryAxis).LabelExtent = cfgGrafico.EixoYRotuloExtensao;
            }
        }

        /// <summary>
        /// Adds 5 with no upper bound: 20 becomes 25.
        /// </summary>
        private void BtnEixoYRotuloExtensaoMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int extensao = Convert.ToInt32(ucConfig.tbEixoYRotuloExtensao.Text) + 5;
            ucConfig.tbEixoYRotuloExtensao.Text = extensao.ToString();

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                cfgGrafico.EixoYRotuloExtensao = extensao;

                ((ChartAxis)Grafico.SecondaryAxis).LabelExtent = cfgGrafico.EixoYRotuloExtensao;
            }
        }

        /// <summary>
        /// Styles the value labels by walking each chart's visual tree for TextBlocks named
        /// AdornmentPrefix, AdornmentSufix and AdornmentValue. Only labels in the tree when the
        /// handler runs change; the font is also stored in the chart settings.
        /// </summary>
        private void CbEixoYEtiquetaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYEtiquetaFonte = fonte;

                // FindVisualChildren yields lazily, so each chart's tree is walked while this loop
                // runs, once per chart.
                foreach (var tb in FindVisualChildren<TextBlock>(Grafico))
                {
                    // The three name checks are separate ifs. A TextBlock has one name, so it
                    // matches at most one check and gets the font once.
                    if (tb.Name.ToString() == "AdornmentPrefix")
                        tb.FontFamily = fonte;

                    if (tb.Name.ToString() == "AdornmentSufix")
                        tb.FontFamily = fonte;

                    if (tb.Name.ToString() == "AdornmentValue")
                        tb.FontFamily = fonte;
                }
            }
        }

        private void BtnEixoYEtiquetaNegrito_Click(object sender, RoutedEventArgs e)
        {
            // The flag is computed from the background first, and the button is then reshaded to
            // match: a Transparent background before the click switches bold on.
            bool negrito = (((Button)sender).Background == Brushes.Transparent ? true : false);
            ((Button)sender).Background = (negrito ? Brushes.LightGray : Brushes.Transparent);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYEtiquetaNegrito = negrito;

                foreach (var tb in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (tb.Name.ToString() == "AdornmentPrefix")
                        tb.FontWeight = (cfgGrafico.EixoYEtiquetaNegrito ? FontWeights.Bold : FontWeights.Normal);

                    if (tb.Name.ToString() == "AdornmentSufix")
                        tb.FontWeight = (cfgGrafico.EixoYEtiquetaNegrito ? FontWeights.Bold : FontWeights.Normal);

                    if (tb.Name.ToString() == "AdornmentValue")
                        tb.FontWeight = (cfgGrafico.EixoYEtiquetaNegrito ? FontWeights.Bold : FontWeights.Normal);
                }
            }
        }

        private void BtnEixoYEtiquetaItalico_Click(object sender, RoutedEventArgs e)
        {            
            // Follows the same rule as the bold button: a Transparent background before the click
            // switches italic on.
            bool italico = (((Button)sender).Background == Brushes.Transparent ? true : false);
            ((Button)sender).Background = (italico ? Brushes.LightGray : Brushes.Transparent);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYEtiquetaItalico = italico;

                foreach (var tb in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (tb.Name.ToString() == "AdornmentPrefix")
                        tb.FontStyle = (cfgGrafico.EixoYEtiquetaItalico ? FontStyles.Italic : FontStyles.Normal);

                    if (tb.Name.ToString() == "AdornmentSufix")
                        tb.FontStyle = (cfgGrafico.EixoYEtiquetaItalico ? FontStyles.Italic : FontStyles.Normal);

                    if (tb.Name.ToString() == "AdornmentValue")
                        tb.FontStyle = (cfgGrafico.EixoYEtiquetaItalico ? FontStyles.Italic : FontStyles.Normal);
                }
            }
        }

        /// <summary>
        /// Stores the brush and paints the prefix, suffix and value TextBlocks found in each
        /// chart's tree.
        /// </summary>
        private void CppEixoYEtiquetaCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            var brushCor = ((ColorPickerPalette)sender).SelectedBrush;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYEtiquetaCor = brushCor;

                foreach (var tb in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (tb.Name.ToString() == "AdornmentPrefix")
                        tb.Foreground = cfgGrafico.EixoYEtiquetaCor;

                    if (tb.Name.ToString() == "AdornmentSufix")
                        tb.Foreground = cfgGrafico.EixoYEtiquetaCor;

                    if (tb.Name.ToString() == "AdornmentValue")
                        tb.Foreground = cfgGrafico.EixoYEtiquetaCor;
                }
            }
        }

        private void CbEixoYEtiquetaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection converts to 0. Every matching label then gets the stored size.
            int tamanho = Convert.ToInt32(((ComboBox)sender).SelectedItem);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.EixoYEtiquetaFonteTamanho = tamanho;

                foreach (var tb in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (tb.Name.ToString() == "AdornmentPrefix")
                        tb.FontSize = cfgGrafico.EixoYEtiquetaFonteTamanho;

                    if (tb.Name.ToString() == "AdornmentSufix")
                        tb.FontSize = cfgGrafico.EixoYEtiquetaFonteTamanho;

                    if (tb.Name.ToString() == "AdornmentValue")
                        tb.FontSize = cfgGrafico.EixoYEtiquetaFonteTamanho;
                }
            }
        }

        /// <summary>
        /// Moves the TextBlocks named AdormentTxt 2 units by raising their left margin. Only the
        /// live TextBlocks change; the chart settings record no distance.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaBordasLateraisMais_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                {
                    // Only TextBlocks whose Name equals this string exactly are moved; all others
                    // are left alone.
                    if (adornment.Name.ToString() == "AdormentTxt")
                    {
                        adornment.Margin = new Thickness(adornment.Margin.Left + 2, adornment.Margin.Top, adornment.Margin.Right, adornment.Margin.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the left margin of each AdormentTxt TextBlock by 2 with no lower bound, so a
        /// margin of 1 becomes -1.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaBordasLateraisMenos_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adornment.Name.ToString() == "AdormentTxt")
                    {
                        adornment.Margin = new Thickness(adornment.Margin.Left - 2, adornment.Margin.Top, adornment.Margin.Right, adornment.Margin.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the top margin of each AdormentTxt TextBlock by 2, which pushes the label down.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaSuperiorMais_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adornment.Name.ToString() == "AdormentTxt")
                    {
                        adornment.Margin = new Thickness(adornment.Margin.Left, adornment.Margin.Top + 2, adornment.Margin.Right, adornment.Margin.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the top margin of each AdormentTxt TextBlock by 2 with no lower bound.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaSuperiorMenos_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adornment.Name.ToString() == "AdormentTxt")
                    {
                        adornment.Margin = new Thickness(adornment.Margin.Left, adornment.Margin.Top - 2, adornment.Margin.Right, adornment.Margin.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the text of every TextBlock named AdornmentSufix found in the charts.
        /// </summary>
        private void TbEixoYEtiquetaSufixo_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sufixo = ((TextBox)sender).Text;
            // An empty box is skipped, so clearing it keeps the last suffix on screen.
            if (!String.IsNullOrEmpty(sufixo))
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                    cfgGrafico.EixoYEtiquetaPrefixo = sufixo;

                    foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                    {
                        if (adornment.Name.ToString() == "AdornmentSufix")
                        {
                            adornment.Text = sufixo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the text of every TextBlock named AdornmentPrefix. An empty box is skipped, so
        /// clearing it keeps the last prefix.
        /// </summary>
        private void TbEixoYEtiquetaPrefixo_TextChanged(object sender, TextChangedEventArgs e)
        {
            string prefixo = ((TextBox)sender).Text;
            if (!String.IsNullOrEmpty(prefixo))
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                    cfgGrafico.EixoYEtiquetaPrefixo = prefixo;

                    foreach (var adornment in FindVisualChildren<TextBlock>(Grafico))
                    {
                        if (adornment.Name.ToString() == "AdornmentPrefix")
                        {
                            adornment.Text = prefixo;
                        }
                    }
                }
            }
        }

        private void BtnEixoYEtiquetaAnguloMais_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = 0;
            // An empty box counts as 0 and is not stepped, so the first click on an empty box
            // gives 0 rather than 5.
            if (!String.IsNullOrEmpty(ucConfig.tbEixoYEtiquetaAngulo.Text))
                rotacao = Convert.ToInt32(ucConfig.tbEixoYEtiquetaAngulo.Text) + 5;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                // The angle is the same for every chart, so clamping inside the loop gives one
                // value: 358 steps to 363 and is capped at 360.
                if (rotacao > 360)
                    rotacao = 360;

                cfgGrafico.EixoYEtiquetaAngulo = rotacao;
                // Writing the box raises its TextChanged handler, which applies the same angle to
                // every chart. With several charts this happens once per chart.
                ucConfig.tbEixoYEtiquetaAngulo.Text = cfgGrafico.EixoYEtiquetaAngulo.ToString();

                // The origin 0.5, 0.5 is relative, so each label turns about its centre.
                foreach (var adormento in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adormento.Name.ToString() == "AdormentTxt")
                    {
                        adormento.RenderTransformOrigin = new Point(0.5, 0.5);
                        // RotateTransform takes degrees, and each click replaces any earlier
                        // transform, so the angle is absolute rather than added: going from 10 to
                        // 15 shows 15 degrees.
                        adormento.RenderTransform = new RotateTransform(cfgGrafico.EixoYEtiquetaAngulo);
                    }

                }
            }
        }

        /// <summary>
        /// Steps the label angle down by 5 and floors it at 0. An empty box gives 0 and is not
        /// stepped.
        /// </summary>
        private void BtnEixoYEtiquetaAnguloMenos_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            int rotacao = 0;
            if (!String.IsNullOrEmpty(ucConfig.tbEixoYEtiquetaAngulo.Text))
                rotacao = Convert.ToInt32(ucConfig.tbEixoYEtiquetaAngulo.Text) - 5;

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                // The floor is checked per chart but applies to the single shared value, so every
                // chart gets the same angle.
                if (rotacao < 0)
                    rotacao = 0;
                cfgGrafico.EixoYEtiquetaAngulo = rotacao;
                ucConfig.tbEixoYEtiquetaAngulo.Text = cfgGrafico.EixoYEtiquetaAngulo.ToString();

                foreach (var adormento in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adormento.Name.ToString() == "AdormentTxt")
                    {
                        adormento.RenderTransformOrigin = new Point(0.5, 0.5);
                        adormento.RenderTransform = new RotateTransform(cfgGrafico.EixoYEtiquetaAngulo);
                    }

                }
            }
        }

        private void TbEixoYEtiquetaAngulo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int rotacao = 0;
            // Unlike the other angle boxes, which ignore empty text, an empty box here applies 0.
            // Because 0 is then written back, clearing the box makes it show 0.
            if (!String.IsNullOrEmpty(((TextBox)sender).Text))
                rotacao = Convert.ToInt32(((TextBox)sender).Text);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                // Out-of-range values are clamped for each chart, so 500 gives 360. The clamped
                // value is then written back, which raises this handler again with in-range text.
                if (rotacao >= 0 && rotacao <= 360)
                    cfgGrafico.EixoYEtiquetaAngulo = rotacao;
                else if (rotacao < 0)
                    cfgGrafico.EixoYEtiquetaAngulo = 0;
                else
                    cfgGrafico.EixoYEtiquetaAngulo = 360;

                ((TextBox)sender).Text = cfgGrafico.EixoYEtiquetaAngulo.ToString();

                // Every AdormentTxt TextBlock turns about its centre by the stored angle,
                // replacing its previous transform.
                foreach (var adormento in FindVisualChildren<TextBlock>(Grafico))
                {
                    if (adormento.Name.ToString() == "AdormentTxt")
                    {
                        adormento.RenderTransformOrigin = new Point(0.5, 0.5);
                        adormento.RenderTransform = new RotateTransform(cfgGrafico.EixoYEtiquetaAngulo);
                    }

                }
            }
        }

        /// <summary>
        /// Lets only digits be typed into the label angle box.
        /// </summary>
        private void TbEixoYEtiquetaAngulo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Replaces every chart's watermark with a new text watermark built from fixed defaults:
        /// not bold, not italic, size 100, black, 50 percent opacity, and the font item named in
        /// the code.
        /// </summary>
        private void TbMarcaDaguaTexto_TextChanged(object sender, TextChangedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            string textoMarcaDagua = ((TextBox)sender).Text;

            // Empty text is ignored, so clearing the box keeps the current watermark, text or
            // image.
            if (!String.IsNullOrEmpty(textoMarcaDagua))
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                    // Clearing the image path and re-enabling the text-styling controls switches
                    // the panel back to text mode after an image was chosen.
                    ucConfig.tbMarcaDaguaImagem.Text = String.Empty;

                    ucConfig.btnMarcaDaguaItalico.IsEnabled = true;
                    // The backgrounds are reset to Transparent, so the bold and italic toggles
                    // read as off and match the defaults stored below.
                    ucConfig.btnMarcaDaguaItalico.Background = Brushes.Transparent;

                    ucConfig.btnMarcaDaguaNegrito.IsEnabled = true;
                    ucConfig.btnMarcaDaguaNegrito.Background = Brushes.Transparent;

                    ucConfig.cppMarcaDaguaCorFonte.IsEnabled = true;

                    ucConfig.cbMarcaDaguaFonte.IsEnabled = true;
                    // When a selection actually changes, it raises that control's own handler, and
                    // so does the opacity text below. Those handlers act on the watermark each
                    // chart holds at that moment, before the new one is assigned.
                    ucConfig.cbMarcaDaguaFonte.SelectedItem = ucConfig.cbMarcaDaguaFonte.Items
                        .OfType<ComboBoxItem>().
                        FirstOrDefault(x => x.Content.ToString() == "Roboto");

                    ucConfig.cbMarcaDaguaTamanhoFonte.IsEnabled = true;
                    // OfType<int> expects the size items to be ints. If none equals 100,
                    // FirstOrDefault gives 0.
                    ucConfig.cbMarcaDaguaTamanhoFonte.SelectedItem = ucConfig.cbMarcaDaguaTamanhoFonte.Items
                        .OfType<int>()
                        .FirstOrDefault(x => x == 100);

                    // The text 50 matches the 0.5 opacity set on the new watermark below.
                    ucConfig.tbMarcaDaguaOpacidade.Text = "50";

                    // The stored settings are reset to the same defaults the controls now show, so
                    // the saved state and the panel agree.
                    cfgGrafico.MarcaDaguaNegrito = false;
                    cfgGrafico.MarcaDaguaItalico = false;
                    cfgGrafico.MarcaDaguaFonteTamanho = 100;
                    cfgGrafico.MarcaDaguaFonte = new FontFamily("Roboto");
                    cfgGrafico.MarcaDaguaFonteCor = Brushes.Black;
                    cfgGrafico.MarcaDaguaTexto = textoMarcaDagua;
                    cfgGrafico.MarcaDaguaOpacidade = 50;

                    // A new TextBlock is built for each chart because a WPF element can have only
                    // one parent.
                    var conteudo = new TextBlock()
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        FontSize = cfgGrafico.MarcaDaguaFonteTamanho,
                        FontFamily = cfgGrafico.MarcaDaguaFonte,
                        FontWeight = cfgGrafico.MarcaDaguaNegrito ? FontWeights.Bold : FontWeights.Normal,
                        FontStyle = cfgGrafico.MarcaDaguaItalico ? FontStyles.Italic : FontStyles.Normal,
                        Foreground = cfgGrafico.MarcaDaguaFonteCor,
                        Text = cfgGrafico.MarcaDaguaTexto
                    };

                    // The opacity is set directly to 0.5, matching the stored MarcaDaguaOpacidade
                    // of 50.
                    Watermark marcaDagua = new Watermark()
                    {
                        Name = "wmMarcadagua",
                        Content = conteudo,
                        Opacity = 0.5
                    };

                    // A ZIndex of -1 places the watermark below sibling elements that keep the
                    // default 0 in the panel hosting it.
                    Panel.SetZIndex(marcaDagua, -1);

                    // Assigning replaces any earlier watermark, whether text or image.
                    Grafico.Watermark = marcaDagua;
                }
            }
        }

        /// <summary>
        /// Opens a file dialog and, on confirmation, gives every chart an image watermark from the
        /// chosen file at 50 percent opacity. It also clears the watermark text box and disables
        /// the text-only styling controls. Cancelling the dialog changes nothing.
        /// </summary>
        private void BtnMarcaDaguaImagem_Click(object sender, RoutedEventArgs e, UCGraficoConfiguracoes ucConfig)
        {
            // The filter offers the common image types first and all files second, so a file that
            // is not an image can still be picked.
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".*",
                Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png;*.gif)|*.jpeg;*.jpg;*.bmp;*.png;*.gif|All Files (*.*)|*.*"
            };
            // ShowDialog returns a nullable bool, so comparing it with true treats both false and
            // null as a cancel.
            if (dialog.ShowDialog() == true)
            {
                foreach (SfChart Grafico in ListaGraficos)
                {
                    ucConfig.tbMarcaDaguaImagem.Text = dialog.FileName;

                    // A new BitmapImage and Image are created for each chart, because an Image
                    // element can sit in only one watermark.
                    BitmapImage bitmapimage = new BitmapImage(new Uri(dialog.FileName));
                    Image image = new Image() { Source = bitmapimage };

                    // Clearing the text raises the text box's handler, which returns at once on
                    // empty text, so no text watermark replaces the image.
                    ucConfig.tbMarcaDaguaTexto.Text = String.Empty;

                    // The text-only controls are disabled because an image watermark has no font,
                    // weight, style or colour to set.
                    ucConfig.btnMarcaDaguaItalico.IsEnabled = false;
                    ucConfig.btnMarcaDaguaNegrito.IsEnabled = false;
                    ucConfig.cppMarcaDaguaCorFonte.IsEnabled = false;
                    ucConfig.cbMarcaDaguaFonte.IsEnabled = false;
                    ucConfig.cbMarcaDaguaTamanhoFonte.IsEnabled = false;

                    Watermark marcaDagua = new Watermark()
                    {
                        Name= "wmMarcadagua",
                        Content = image,
                        Opacity = 0.5
                    };
                    // Writing 50 raises the opacity box's handler, which sets the opacity of the
                    // watermarks the charts hold at that moment. The new watermark gets 0.5
                    // directly.
                    ucConfig.tbMarcaDaguaOpacidade.Text = "50";

                    // As for the text watermark, a ZIndex of -1 keeps the image below siblings at
                    // the default 0.
                    Panel.SetZIndex(marcaDagua, -1);

                    ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;

                    // The settings keep the Image element itself, not the file path.
                    cfgGrafico.MarcaDaguaImagem = image;
                    cfgGrafico.MarcaDaguaOpacidade = 50;

                    // Replaces any earlier watermark on this chart.
                    Grafico.Watermark = marcaDagua;
                }
            }              
        }

        /// <summary>
        /// Shrinks each watermark to 95 percent of its current rendered size by setting an explicit
        /// Height and Width: 200 by 100 becomes 190 by 95. The new size is not recorded in the
        /// chart settings.
        /// </summary>
        private void BtnMarcaDaguaImagemZoomMenos_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                // The cast requires an image watermark and throws InvalidCastException when the
                // watermark holds text.
                Image imgDagua = (Image)Grafico.Watermark.Content;

                // ActualHeight and ActualWidth are 0 until the watermark has been laid out, and
                // the result would then be a size of 0.
                Grafico.Watermark.Height = (Grafico.Watermark.ActualHeight * 0.95);
                Grafico.Watermark.Width = (Grafico.Watermark.ActualWidth * 0.95);
            }
        }

        /// <summary>
        /// Grows each watermark to 105 percent of its rendered size per click. The steps compound,
        /// so two clicks from 200 give 210 and then 220.5.
        /// </summary>
        private void BtnMarcaDaguaImagemZoomMais_Click(object sender, RoutedEventArgs e)
        {
            foreach (SfChart Grafico in ListaGraficos)
            {
                Image imgDagua = (Image)Grafico.Watermark.Content;

                // Width is scaled by the same factor as height, so the aspect ratio of the
                // rendered watermark is kept.
                Grafico.Watermark.Height = (Grafico.Watermark.ActualHeight * 1.05);
                Grafico.Watermark.Width = (Grafico.Watermark.ActualWidth * 1.05);
            }
        }

        /// <summary>
        /// Requires a text watermark, because the Content cast throws for an image watermark. The
        /// font name comes from the selected item's text.
        /// </summary>
        private void CbMarcaDaguaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fonte = new FontFamily(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString());

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.MarcaDaguaFonte = fonte;

                ((TextBlock)Grafico.Watermark.Content).FontFamily = cfgGrafico.MarcaDaguaFonte;
            }
        }

        private void BtnMarcaDaguaNegrito_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other bold buttons, this one treats any background other than LightGray
            // as off, so its first click turns bold on whatever the starting background.
            var negrito = ((Button)sender).Background != Brushes.LightGray;
            ((Button)sender).Background = (negrito ? Brushes.LightGray : Brushes.Transparent);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.MarcaDaguaNegrito = negrito;

                ((TextBlock)Grafico.Watermark.Content).FontWeight = (negrito ? FontWeights.Bold : FontWeights.Normal);
            }
        }

        private void BtnMarcaDaguaItalico_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same LightGray rule as the watermark bold button. The watermark must
            // hold a TextBlock.
            var italico = ((Button)sender).Background != Brushes.LightGray;
            ((Button)sender).Background = (italico ? Brushes.LightGray : Brushes.Transparent);

            foreach (SfChart Grafico in ListaGraficos)
            {
                ConfiguracoesGrafico cfgGrafico = (ConfiguracoesGrafico)Grafico.Tag;
                cfgGrafico.MarcaDaguaItalico = italico;

                ((TextBlock)Grafico.Watermark.Content).FontStyle = (italico ? FontStyles.Italic : FontStyles.Normal);
            }
        }

        #region TextBox numérico
        /// <summary>
        /// Built once and shared by every instance and by all the digit-only PreviewTextInput
        /// handlers.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+"); //regex that matches disallowed text
        /// <summary>
        /// Returns true only when the text contains no non-digit character: "42" passes, while "4a"
        /// and "-4" fail. An empty string also passes, because the pattern then finds nothing to
        /// match.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            return !_regex.IsMatch(text);
        }

        /// <summary>
        /// Depth-first walk of the visual tree below depObj that yields each descendant of type T,
        /// a parent before its own descendants. depObj itself is never yielded, and a null root
        /// yields nothing. As an iterator, it walks only while the caller enumerates.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Only the realized visual tree is searched: elements not yet rendered or
                // templated are not children yet and are not found.
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    // An element is yielded when it is of type T, whether or not its children are
                    // also searched.
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursing into every child, matched or not, finds TextBlocks nested inside
                    // other elements. The recursion depth equals the depth of the tree.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        #endregion
    }
}
