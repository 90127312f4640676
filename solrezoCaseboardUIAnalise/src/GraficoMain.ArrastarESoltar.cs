/*
 * Handles the chart window's trend-line controls, drag and drop of model attributes from the tree
 * view, window start-up, and the Data tab grid. Each chart keeps its settings in a
 * ConfiguracoesGrafico held in its SfChart's Tag. The trend-line handlers change that object and
 * then call CalculaRegressao to redraw. A drop on the empty canvas builds a new configuration,
 * registers it and draws a new chart. A drop on a chart's X or Y axis polygon changes that chart's
 * configuration and rebuilds it with RemontarGrafico. While a polygon is under the drag, the
 * canvas Drop handler is detached; the polygon's Drop or DragLeave reattaches it and removes the
 * polygons.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using MessageBoxBotao = _solrezo.Caseboard.UI.MessageBoxBotao;
using Keyboard = System.Windows.Input.Keyboard;
using TiposGraficos = _solrezo.Caseboard.Entities.TiposGraficos;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region Propriedade do grafico da linha de tendencia

        /// <summary>
        /// Parses the thickness box and applies it only when it is between 1 and 9. For example,
        /// "4" is stored and the line is redrawn, while "12" is silently ignored. Text that does
        /// not parse, including an empty box, makes Convert.ToInt32 throw, and the catch shows the
        /// message.
        /// </summary>
        private void TbEspessuraLinha_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                //Alterar a espessura da linha de tendência
                if (btnRegressaoDropDown.tbEspessuraLinha != null && GraficoSelecionado != null)
                {
                    int espessura = Convert.ToInt32(btnRegressaoDropDown.tbEspessuraLinha.Text);
                    if (espessura >= 1 && espessura <= 9)
                    {
                        // Takes the first SfChart inside the selected chart control, and First
                        // throws if there is none. Every handler here expects the chart's Tag to
                        // be its ConfiguracoesGrafico.
                        SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                        ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                        configuracoesGrafico.LinhaTendenciaEspessura = espessura;
                        CalculaRegressao(sfChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Marks typed text as handled when IsTextAllowed rejects it, so that text never reaches
        /// the box. TextChanged still enforces the 1 to 9 range on whatever does arrive.
        /// </summary>
        private void TbEspessuraLinha_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.tbEspessuraLinha != null)
                {
                    e.Handled = !IsTextAllowed(e.Text);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lowers the thickness by one, but only while the result stays at least 1, so at 1 the
        /// click does nothing. Writing the new value into the text box also raises TextChanged,
        /// which applies the same value.
        /// </summary>
        private void BtnEspessuraLinhaMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnEspessuraLinhaMenos != null && GraficoSelecionado != null)
                {
                    SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    var configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    if (configuracoesGrafico.LinhaTendenciaEspessura - 1 >= 1)
                    {
                        configuracoesGrafico.LinhaTendenciaEspessura--;
                        btnRegressaoDropDown.tbEspessuraLinha.Text = $"{configuracoesGrafico.LinhaTendenciaEspessura}";
                        CalculaRegressao(sfChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Raises the thickness by one, but only while the result stays at most 9. For example, at
        /// 9 the check 10 &lt;= 9 fails and nothing changes, which keeps the value within the range
        /// TextChanged accepts.
        /// </summary>
        private void BtnEspessuraLinhaMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnEspessuraLinhaMais != null && GraficoSelecionado != null)
                {
                    SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    var configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    if (configuracoesGrafico.LinhaTendenciaEspessura + 1 <= 9)
                    {
                        configuracoesGrafico.LinhaTendenciaEspessura++;
                        btnRegressaoDropDown.tbEspessuraLinha.Text = $"{configuracoesGrafico.LinhaTendenciaEspessura}";
                        CalculaRegressao(sfChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the palette's selected brush as the trend-line colour and redraws so the new
        /// colour shows at once.
        /// </summary>
        private void CppCorLinha_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.cppCorLinha != null && GraficoSelecionado != null)
                {
                    ColorPickerPalette palette = (ColorPickerPalette)sender;
                    SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    var configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    configuracoesGrafico.LinhaTendenciaCor = palette.SelectedBrush;
                    CalculaRegressao(sfChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Casts the selected item straight to int, so the order list must hold boxed integers. A
        /// null selection fails the cast and ends in the catch.
        /// </summary>
        private void CbOrdem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.cbOrdem != null && GraficoSelecionado != null)
                {
                    var comboBox = (ComboBox)sender;

                    SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    // The polynomial order is stored on the chart's configuration, and
                    // CalculaRegressao reads it from there.
                    configuracoesGrafico.OrdemPolinomial = (int)comboBox.SelectedItem;

                    CalculaRegressao(sfChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unlike the other guards, this one checks the combo's SelectedItem rather than the
        /// control itself. Each item must be a ComboBoxItem whose Tag is a GraficoTipoRegressao.
        /// </summary>
        private void CbTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.cbTipo.SelectedItem != null && GraficoSelecionado != null)
                {
                    var combobox = (ComboBox)sender;
                    var cb = (ComboBoxItem)combobox.SelectedItem;
                    GraficoTipoRegressao tipoRegressao = (GraficoTipoRegressao)cb.Tag;

                    SfChart sfChart = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    configuracoesGrafico.TipoRegressao = tipoRegressao;

                    CalculaRegressao(sfChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Arrastar e Soltar
        /// <summary>
        /// Creates a new chart from an attribute dropped on the empty canvas. The drag data is the
        /// attribute's TreeViewItem. Its Tag is the AtributoModelo, and its parent item's Tag is
        /// the entity or link model. Errors here are only written to the console, not shown to the
        /// user.
        /// </summary>
        private void cnvAreaGraficos_Drop(object sender, DragEventArgs e)
        {
            try
            {
                TreeViewItem tvi = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                var tviLigacaoModelo = ObjetoVisualHelper.LocalizarParent<TreeViewItem>(tvi);
                // If the parent Tag is not an EntidadeModelo, it is cast to LigacaoModelo. Any
                // other type throws InvalidCastException and ends in the catch.
                object objetoModelo = tviLigacaoModelo.Tag is EntidadeModelo ? (EntidadeModelo)tviLigacaoModelo.Tag : (LigacaoModelo)tviLigacaoModelo.Tag;

                AtributoModelo atributoModelo = tvi.Tag as AtributoModelo;

                ConfiguracoesGrafico configuracoesGrafico = new ConfiguracoesGrafico();
                // Gives the configuration a short generated identifier, stored in its Guid field.
                configuracoesGrafico.Guid = ShortID.Generate(10, true, false);
                configuracoesGrafico.ObjetoEixoXPrimeiraSerie = objetoModelo;
                configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie = atributoModelo;

                // Date attributes start with the first date grouping and all other attributes with
                // the first text grouping. Both lists must be non-empty for First to succeed.
                if (TiposData.Contains(atributoModelo.Tipo))
                    configuracoesGrafico.AgrupamentoEixoXPrimeriaSerie = ListaAgrupamentoData.First().Agrupamento;
                else
                    configuracoesGrafico.AgrupamentoEixoXPrimeriaSerie = ListaAgrupamentoTexto.First().Agrupamento;

                // Defaults for a new chart: Y counts records, sorting is ascending on the X axis,
                // the type is columns, and the top-left corner sits at the drop point in canvas
                // coordinates.
                configuracoesGrafico.AgrupamentoEixoY = GraficoAgrupamentoEixos.Contagem;
                configuracoesGrafico.EixoOrdenacao = "X"; // Ordenação no Eixo X
                configuracoesGrafico.Ordenacao = GraficoOrdenacaoEixos.Crescente;
                configuracoesGrafico.TipoGrafico = TiposGraficos.Colunas;
                configuracoesGrafico.PosicaoX = e.GetPosition(cnvAreaGraficos).X;
                configuracoesGrafico.PosicaoY = e.GetPosition(cnvAreaGraficos).Y;

                // Registers the configuration in the shared list before the chart is drawn from
                // it.
                Configuracoes.ListaConfiguracoes.Add(configuracoesGrafico);

                CriarGraficoNoCanvas(configuracoesGrafico, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Runs whether or not the drop failed, so the cursor always returns to the arrow.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }
        /// <summary>
        /// Adds a second X-axis series to an existing chart from an attribute dropped on its X
        /// polygon. The chart is found from the polygon's parent UCGrafico. A chart with two or
        /// more series refuses the drop.
        /// </summary>
        private void PoligonoEixoX_Drop(object sender, DragEventArgs e)
        {
            try
            {
                SfChart sfChart = ObjetoVisualHelper.LocalizaChild<SfChart>(((Polygon)sender).LocalizarParent<UCGrafico>().grdPrincipal);
                if (sfChart.Series.Count() > 1)
                {
                    CbMessageBox.Show($"{Lang.Message("O_grafico_ja_possui_duas_series_no_eixo_X")} {Lang.Message("Exclua_uma_para_inserir_um_novo_atributo")}");
                    // The return is inside the try, so the finally below still runs. The polygons
                    // are still removed and the canvas drop handler is still reattached.
                    return;
                }

                var configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;

                // Reads the chart's current values. The first value's label attribute and object
                // are taken, so the chart must already hold at least one value.
                var (valoresGrafico, objetosValoresX, tipoGrafico) = GetObjetosGraficoPrincipal(sfChart);

                var atributoSel = valoresGrafico.First().AtributoModeloLabel;
                var entidadeSel = valoresGrafico.First().ObjetoModeloLabel;

                //Localizando o Tree View do Atributo Modelo
                TreeViewItem tvi = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                AtributoModelo atributoModelo = tvi.Tag as AtributoModelo;
                TreeViewItem tviLigacaoModelo = tvi.LocalizarParent<TreeViewItem>();
                // Here the as casts leave objetoModelo null instead of throwing when the parent
                // Tag is neither model type.
                object objetoModelo = tviLigacaoModelo.Tag is EntidadeModelo ? tviLigacaoModelo.Tag as EntidadeModelo : tviLigacaoModelo.Tag as LigacaoModelo;

                configuracoesGrafico.ObjetoEixoXSegundaSerie = objetoModelo;
                configuracoesGrafico.AtributoModeloEixoXSegundaSerie = atributoModelo;

                // Caso o atributo não seja data entra como SemAgrupamento.
                if (TiposData.Contains(configuracoesGrafico.AtributoModeloEixoXSegundaSerie.Tipo))
                {
                    // For date attributes, a modal dialog owned by this window asks for the
                    // grouping. ShowDialog blocks until the dialog closes.
                    Grafico_FiltroData grafico_FiltroData = new Grafico_FiltroData
                    {
                        Owner = this
                    };
                    grafico_FiltroData.ShowDialog();
                    if (grafico_FiltroData.DialogResult == true)
                    {
                        // A confirmed dialog supplies the chosen grouping. A cancelled dialog
                        // falls back to the first date grouping.
                        configuracoesGrafico.AgrupamentoEixoXSegundaSerie = ((GraficoAgrupamentos)grafico_FiltroData.cbAgrupamento.SelectedItem).Agrupamento;
                    }
                    else
                    {
                        configuracoesGrafico.AgrupamentoEixoXSegundaSerie = ListaAgrupamentoData.First().Agrupamento;
                    }
                }
                else
                    configuracoesGrafico.AgrupamentoEixoXSegundaSerie = ListaAgrupamentoTexto.First().Agrupamento;

                // The wait cursor is scoped by the using block to the rebuild of the chart with
                // its new second series.
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    RemontarGrafico(sfChart, configuracoesGrafico.TipoGrafico, true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // The finally runs after success, error or early return alike. It removes the drop
                // polygons and reattaches the canvas drop handler that DragOver detached.
                UCGrafico ucGrafico = ((Polygon)sender).LocalizarParent<UCGrafico>();
                RemoverPoligonosXYGrafico(ucGrafico);
                this.cnvAreaGraficos.Drop += cnvAreaGraficos_Drop;
            }
        }

        /// <summary>
        /// Sets the Y axis of an existing chart from an attribute dropped on its Y polygon. Only
        /// numeric attributes are accepted. The object must also pass ValidaObjetoEixoY against the
        /// chart's configuration. Any rejection is raised as an exception, and the catch shows it.
        /// </summary>
        private void PoligonoEixoY_Drop(object sender, DragEventArgs e)
        {
            try
            {
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    SfChart sfChart = ObjetoVisualHelper.LocalizaChild<SfChart>(((Polygon)sender).LocalizarParent<UCGrafico>().grdPrincipal);

                    TreeViewItem tvi = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                    AtributoModelo atributoModelo = tvi.Tag as AtributoModelo;
                    TreeViewItem tviLigacaoModelo = tvi.LocalizarParent<TreeViewItem>();
                    // The direct casts mean a parent Tag of any other type throws
                    // InvalidCastException, which reaches the catch.
                    object objetoModelo = tviLigacaoModelo.Tag is EntidadeModelo ? (EntidadeModelo)tviLigacaoModelo.Tag : (LigacaoModelo)tviLigacaoModelo.Tag;


                    var configuracoesGrafico = (ConfiguracoesGrafico)sfChart.Tag;
                    if (!TiposNumericos.Contains(atributoModelo.Tipo))
                    {
                        throw new Exception(Lang.Message("Somente_valores_numericos_sao_aceitos_no_eixo_Y"));
                    }
                    if (!ValidaObjetoEixoY(configuracoesGrafico, objetoModelo))
                    {
                        // On a failed check, the Y axis is reset to counting with no object or
                        // attribute before throwing. RemontarGrafico is skipped, so the chart is
                        // not rebuilt at this point.
                        configuracoesGrafico.ObjetoEixoY = null;
                        configuracoesGrafico.AtributoModeloEixoY = null;
                        configuracoesGrafico.AgrupamentoEixoY = GraficoAgrupamentoEixos.Contagem;
                        throw new Exception(Lang.Message("Somente_Entidades_Ligacoes_que_possuam_conexao_entre_si_podem_ser_utilizadas"));
                    }
                    configuracoesGrafico.ObjetoEixoY = objetoModelo;
                    configuracoesGrafico.AtributoModeloEixoY = atributoModelo;
                    // A valid numeric attribute switches Y from counting records to summing the
                    // attribute. The Y label is created before the chart is rebuilt.
                    configuracoesGrafico.AgrupamentoEixoY = GraficoAgrupamentoEixos.Soma;

                    CriarLabelEixoY(sfChart);
                    RemontarGrafico(sfChart, configuracoesGrafico.TipoGrafico, true);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                UCGrafico ucGrafico = ((Polygon)sender).LocalizarParent<UCGrafico>();
                RemoverPoligonosXYGrafico(ucGrafico);
                this.cnvAreaGraficos.Drop += cnvAreaGraficos_Drop;
            }
        }

        /// <summary>
        /// When the drag leaves the Y polygon, the field PoligonoEixoY gets back its idle look of
        /// white at 0.6 opacity. The polygons are then removed, and the canvas drop handler is
        /// attached again.
        /// </summary>
        private void PoligonoEixoY_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                PoligonoEixoY.Fill = Brushes.White;
                PoligonoEixoY.Opacity = 0.6;
                UCGrafico ucGrafico = ((Polygon)sender).LocalizarParent<UCGrafico>();
                RemoverPoligonosXYGrafico(ucGrafico);
                this.cnvAreaGraficos.Drop += cnvAreaGraficos_Drop;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same as the Y case, for the X polygon. Here an error is shown in a message box rather
        /// than written to the console.
        /// </summary>
        private void PoligonoEixoX_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                PoligonoEixoX.Fill = Brushes.White;
                PoligonoEixoX.Opacity = 0.6;
                UCGrafico ucGrafico = ((Polygon)sender).LocalizarParent<UCGrafico>();
                RemoverPoligonosXYGrafico(ucGrafico);
                this.cnvAreaGraficos.Drop += cnvAreaGraficos_Drop;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Highlights the polygon and detaches the canvas Drop handler. Drop bubbles, so a drop on
        /// the polygon would otherwise also reach the canvas and create a new chart. DragOver fires
        /// repeatedly, but removing a handler that is no longer attached is a no-op.
        /// </summary>
        private void PoligonoEixoY_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                PoligonoEixoY.Fill = Brushes.LightGray;
                PoligonoEixoY.Opacity = 0.8;
                this.cnvAreaGraficos.Drop -= cnvAreaGraficos_Drop;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void PoligonoEixoX_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                PoligonoEixoX.Fill = Brushes.LightGray;
                PoligonoEixoX.Opacity = 0.8;
                this.cnvAreaGraficos.Drop -= cnvAreaGraficos_Drop;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the pressed attribute item as the current selection in tviSelecionado.
        /// </summary>
        private void TviAtributo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                tviSelecionado = (TreeViewItem)sender;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// These two helpers receive the tree item itself rather than event arguments. They switch
        /// between the hand and arrow cursors while the pointer is over an attribute item.
        /// </summary>
        private void TviAtributo_MouseLeave(TreeViewItem tvi)
        {
            try
            {
                tvi.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void TviAtributo_MouseEnter(TreeViewItem tvi)
        {
            try
            {
                tvi.Cursor = Cursors.Hand;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        #endregion

        #region Componentes de login e novo
        /// <summary>
        /// Tabs and ribbons are filled first, because UCRibbonAreaAbas is built from abas. The
        /// background is looked up in the application resources under the Topo key. The as cast
        /// yields null if that resource is not an ImageSource.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();
            UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = IconeHelper.GetIconeResource(IconeJanela),
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };
            borderTopo.Child = ucRibbonAreaAbas;
        }

        // Alocando o arrastar aqui label para Grafico.
        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            // Runs once the window content has first rendered. When a stored file is present, its
            // bytes are read as UTF-8 text and decrypted with ChaveCriptografia. The result is
            // parsed as JSON and deserialized with the custom palettes, and its charts are opened.
            // This step is outside the try, so its errors are not caught here.
            if (ArquivoBancoDeDados != null)
            {
                //Le o array byte de banco de dados transforma em string, decifra a string, passa para Json e deserealiza o gráfico.
                var graficoConfiguracoesGerais = Serializador.DesserializarGrafico(JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(ArquivoBancoDeDados.ArquivoBinario), ChaveCriptografia)), App.ConfiguracaoCaseboard.PaletasPersonalizadas, false);
                AbrirGraficos(graficoConfiguracoesGerais, false);
            }

            try
            {
                // A failure while building the tree is shown in a message box. Placement of the
                // drag-here label still runs afterwards.
                MontarTreeViewEntidadeELigacoes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            AlocarArrasteAqui();
            // Leaves the progress control in indeterminate mode with the processing label.
            ucProgress.SetLabel(Lang.Label("Processando_TP"));
            ucProgress.progressBar.IsIndeterminate = true;
            ucProgress.progressBar.Progress = 75;
        }
        #endregion

        #region Funções da Aba Dados
        /// <summary>
        /// When this tree item is selected while the Data tab is open, the grid is refilled with
        /// every entity. The temporary list is cleared and refilled, then copied into a new
        /// ObservableCollection. The grid is rebound to that new collection.
        /// </summary>
        private void TviEntidades_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).IsSelected && tbiDados.IsSelected)
                {
                    _objetosTemp.Clear();
                    _objetosTemp.AddRange(Configuracoes.ListaEntidades);
                    _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                    dtDados.ItemsSource = _objetos;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same refill as the entity case, but with every link.
        /// </summary>
        private void TviLigacoes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).IsSelected && tbiDados.IsSelected)
                {
                    _objetosTemp.Clear();
                    _objetosTemp.AddRange(Configuracoes.ListaLigacoes);
                    _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                    dtDados.ItemsSource = _objetos;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviLigacaoModelo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).IsSelected && tbiDados.IsSelected)
                {
                    _objetosTemp.Clear();
                    // Keeps only the links whose model has the same Nome as the link model stored
                    // in the clicked item's Tag.
                    _objetosTemp.AddRange(Configuracoes.ListaLigacoes.Where(x => x.LigacaoModelo.Nome == ((LigacaoModelo)((TreeViewItem)sender).Tag).Nome));
                    _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                    dtDados.ItemsSource = _objetos;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviEntidadeModelo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).IsSelected && tbiDados.IsSelected)
                {
                    _objetosTemp.Clear();
                    // Keeps only the entities whose model has the same Nome as the entity model in
                    // the clicked item's Tag. A Tag of another type fails the cast and is reported
                    // by the catch.
                    _objetosTemp.AddRange(Configuracoes.ListaEntidades.Where(x => x.EntidadeModelo.Nome == ((EntidadeModelo)((TreeViewItem)sender).Tag).Nome));
                    _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                    dtDados.ItemsSource = _objetos;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
