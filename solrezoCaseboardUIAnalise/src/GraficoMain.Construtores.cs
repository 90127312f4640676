/*
 * Builds the chart window's ribbon tabs, its constructors, the step that places a new chart on the
 * canvas, and the loading of entity and link data. The constructors that take a stored record or a
 * file path read the bytes as UTF-8 text, pass it to Crypto4sec.Decifrar, parse the result as
 * JSON, deserialize the charts with the configured custom palettes and open them. Any failure in
 * that chain shows an error box and leaves the window without charts. CriarGraficoNoCanvas stores
 * each chart's ConfiguracoesGrafico in the chart's Tag, and InserirDados reads that Tag back to
 * rebuild every chart when more data arrives.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.ProgressBar;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Fills the abas collection with five tabs, in this order: home, model, chart types,
        /// operations and get data. Each CriarBotao call passes the tab, an icon key, a localized
        /// group caption, a localized button caption and the click handler. CriarSeparador is
        /// called between consecutive groups of a tab.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            #region Aba Arquivo
            var abaPaginaInicial = new Aba(Lang.Label("Pagina_Inicial"), true, true);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Novo2", Lang.Label("Arquivo"), Lang.Label("Novo"), btnNovo);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Abrir", Lang.Label("Arquivo"), Lang.Label("Abrir"), btnAbrir);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Salvar_Arquivo", Lang.Label("Arquivo"), Lang.Label("Salvar"), btnSalvar);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Salvar_Arquivo_Como", Lang.Label("Arquivo"), Lang.Label("Salvar_como_ML"), btnSalvarComo);
            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            // The database buttons pass an extra true argument that the file buttons above do not.
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Abrir_Banco", Lang.Label("Banco_de_Dados"), Lang.Label("Abrir_do_Banco"), btnAbrirDoBanco, true);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Salvar_Banco", Lang.Label("Banco_de_Dados"), Lang.Label("Salvar_no_Banco"), btnSalvarNoBanco, true);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Salvar_Banco_como", Lang.Label("Banco_de_Dados"), Lang.Label("Salvar_no_Banco_Como"), btnSalvarNoBancoComo, true);
            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Copiar", Lang.Label("Exportar_Imagem"), Lang.Label("Para_Area_De_Transferencia_ML"), btnExportarParaClipBoard);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Exportar_Imagem", Lang.Label("Exportar_Imagem"), Lang.Label("Para_Imagem_ML"), btnExportarImagemSalvar);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Imprimir", Lang.Label("Exportar_Imagem"), Lang.Label("Imprimir"), btnImprimirGraficos);
            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Imagem_Marca_Dagua", Lang.Label("Marca_Dagua"), Lang.Label("Adicionar_Imagem_ML"), btnCanvasMarcaDaguaImagem);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Texto_Marca_Dagua", Lang.Label("Marca_Dagua"), Lang.Label("Adicionar_Texto_ML"), btnCanvasMarcaDaguaTexto);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Remover_Marca_Dagua", Lang.Label("Marca_Dagua"), Lang.Label("Remover"), btnCanvasMarcaDaguaRemover);
            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Grafico_Configurar", Lang.Label("Configurar"), Lang.Label("Configurar"), btnConfiguracaoVisualColetiva);
            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            // The ordering drop-down is created in AdicionarEventosAosComponentesDeDrop, so that
            // method has to run before this one for the menu to receive a control.
            abaPaginaInicial.ItemMenu.Add(btnRibbonButtonDropDownOrdenacao);
            abas.Add(abaPaginaInicial);
            #endregion

            #region Aba Modelo

            var abaModelo = new Aba(Lang.Label("Modelo"), true, true);
            BotaoRibbonHelper.CriarBotao(abaModelo, "Abrir_ModeloGrafico", Lang.Label("Arquivo"), Lang.Label("Abrir_Modelo_ML"), btnAbrirModelo);
            BotaoRibbonHelper.CriarBotao(abaModelo, "Salvar_ModeloGrafico", Lang.Label("Arquivo"), Lang.Label("Salvar_Modelo_ML"), btnSalvarModelo);
            BotaoRibbonHelper.CriarBotao(abaModelo, "SalvarComo_ModeloGrafico", Lang.Label("Arquivo"), Lang.Label("Salvar_Modelo_Como_ML"), btnSalvarModeloComo);
            BotaoRibbonHelper.CriarSeparador(abaModelo);

            BotaoRibbonHelper.CriarBotao(abaModelo, "AbrirDoBanco_ModeloGrafico", Lang.Label("Banco_de_Dados"), Lang.Label("Abrir_Modelo_no_Banco"), btnAbrirModelodoBanco, true);
            BotaoRibbonHelper.CriarBotao(abaModelo, "SalvarNoBanco_ModeloGrafico", Lang.Label("Banco_de_Dados"), Lang.Label("Salvar_Modelo_no_Banco"), btnSalvarModeloNoBanco, true);
            BotaoRibbonHelper.CriarBotao(abaModelo, "SalvarNoBancoComo_ModeloGrafico", Lang.Label("Banco_de_Dados"), Lang.Label("Salvar_Modelo_no_Banco_como"), btnSalvarModeloNoBancoComo, true);
            
            abas.Add(abaModelo);

            #endregion

            #region Aba Tipos de Grafico
            var abaTipoGrafico = new Aba(Lang.Label("Tipos_de_Grafico"), true, true);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Colunas", Lang.Label("Barras_Colunas"), Lang.Label("Colunas"), btnColunas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Barras", Lang.Label("Barras_Colunas"), Lang.Label("Barras"), btnBarras);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Pizza", Lang.Label("Circular"), Lang.Label("Pizza"), btnPizza);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Pizza", Lang.Label("Circular"), Lang.Label("Doughnut"), btnDoughut);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Linhas", Lang.Label("Linhas"), Lang.Label("Linhas"), btnLinhas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Curvas", Lang.Label("Linhas"), Lang.Label("Curvas"), btnCurvas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Degraus", Lang.Label("Linhas"), Lang.Label("Degraus"), btnDegraus);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Area", Lang.Label("Area"), Lang.Label("Area"), btnArea);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Area_Curvas", Lang.Label("Area"), Lang.Label("Curvas"), btnAreaCurvas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Area_Degraus", Lang.Label("Area"), Lang.Label("Degraus"), btnAreaDegraus);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Colunas_Empilhadas", Lang.Label("Empilhados"), Lang.Label("Colunas"), btnColunasEmpilhadas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Barras_Empilhadas", Lang.Label("Empilhados"), Lang.Label("Barras"), btnBarrasEmpilhadas);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Area_Empilhada", Lang.Label("Empilhados"), Lang.Label("Area"), btnAreaEmpilhadas);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Piramide", Lang.Label("Arquivo"), Lang.Label("Piramide"), btnPiramide); 
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Funil", Lang.Label("Arquivo"), Lang.Label("Funil"), btnFunil);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Dispersao", Lang.Label("Arquivo"), Lang.Label("Dispersao"), btnDispersao);
            BotaoRibbonHelper.CriarSeparador(abaTipoGrafico);

            // The three 100 percent buttons close the tab and have no trailing separator.
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Colunas_Empilhadas_100", Lang.Label("100"), Lang.Label("Colunas"), btnColunasEmpilhadas100);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Barras_Empilhadas_100", Lang.Label("100"), Lang.Label("Barras"), btnBarrasEmpilhadas100);
            BotaoRibbonHelper.CriarBotao(abaTipoGrafico, "Area_Empilhada_100", Lang.Label("100"), Lang.Label("Area"), btnAreaEmpilhadas100);

            abas.Add(abaTipoGrafico);

            #endregion
            

            #region Aba Operacoes de Grafico
            var abaOperacoes = new Aba(Lang.Label("Operacoes"), true, true);
            // The operation buttons are kept in fields so other code in the class can reach them
            // after creation. The cast throws if CriarBotao returns something other than a
            // UCRibbonButton.
            botaoMedia = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(abaOperacoes, "Grafico_Media", Lang.Label("Operacoes"), Lang.Label("Media"), btnMedia);
            botaoMediana = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(abaOperacoes, "Grafico_Mediana", Lang.Label("Operacoes"), Lang.Label("Mediana"), btnMediana);
            botaoModa = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(abaOperacoes, "Grafico_Moda", Lang.Label("Operacoes"), Lang.Label("Moda"), btnModa);
            botaoDesvioPadrao = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(abaOperacoes, "Grafico_Desvio_Padrao", Lang.Label("Operacoes"), Lang.Label("Desvio_Padrao"), btnDesvioPadrao);
            // The regression drop-down is also built in AdicionarEventosAosComponentesDeDrop, with
            // its handlers already attached.
            abaOperacoes.ItemMenu.Add(btnRegressaoDropDown);
            abas.Add(abaOperacoes);
            #endregion

            #region Aba Obter Dados

            var abaObterDados = new Aba(Lang.Label("Obter_Dados"), true, true);
            BotaoRibbonHelper.CriarBotao(abaObterDados, "Grafico_Pesquisa_Visual", Lang.Label("Pesquisas"), Lang.Label("Pesquisa_Visual_ML"), btnAbrirPesquisaVisual);
            BotaoRibbonHelper.CriarBotao(abaObterDados, "Grafico_Pesquisa_Visual_Pontuada", Lang.Label("Pesquisas"), Lang.Label("Pontuada"), btnAbrirPesquisaVisualPontuada);
            BotaoRibbonHelper.CriarBotao(abaObterDados, "PesquisaRapida_Cor", Lang.Label("Pesquisas"), Lang.Label("Pesquisa_Rapida_ML"), btnAbrirPesquisaRapida);
            BotaoRibbonHelper.CriarSeparador(abaObterDados);

            BotaoRibbonHelper.CriarBotao(abaObterDados, "Grafico_Importar_Dados", Lang.Label("Importar_Dados"), Lang.Label("Importar_Dados"), btnAbrirImportador);
            
            abas.Add(abaObterDados);
            #endregion
        }

        #endregion

        #region Construtores
        /// <summary>
        /// Runs the parameterless constructor first, then loads the given lists through
        /// InserirDados. In a fresh window that path adopts the lists directly, because no entities
        /// or links are held yet.
        /// </summary>
        public GraficoMain(List<Entidade> entidades, List<Ligacao> ligacoes) : this()
        {
            InserirDados(entidades, ligacoes);
        }

        /// <summary>
        /// Opens the charts stored in a database record. The decode steps and the error handling
        /// match the file-path constructor below.
        /// </summary>
        public GraficoMain(ArquivoCaseboard arquivoSelecionado) : this()
        {
            try
            {
                new WaitCursor(TipoCursor.Grafico);
                // The chain runs bytes, then a UTF-8 string, then the decrypted text, then a
                // JObject. A wrong key, damaged bytes or text that is not JSON all end up as an
                // exception in the catch below.
                var CanvasStringSerializado = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(arquivoSelecionado.ArquivoBinario), ChaveCriptografia));
                AbrirGraficos(Serializador.DesserializarGrafico(CanvasStringSerializado, App.ConfiguracaoCaseboard.PaletasPersonalizadas));
                // The record is kept only when its content could be read, so a record that fails
                // to load does not become the target of a later database save.
                ArquivoBancoDeDados = arquivoSelecionado;
            }
            catch (Exception ex)
            {
                // The message is composed from two localized texts joined by a line break and is
                // shown with a single OK button.
                CbMessageBox.Show(Lang.Message("Erro_ao_carregar_os_dados_do_arquivo_p0", ArquivoGraficoPath)+ "\n" + Lang.Message("Arquivo_incorreto_ou_corrompido"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                // Resets the cursor to the arrow on success and on failure, whatever the
                // WaitCursor instance created above did to it.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens the charts from a file on disk. Unlike the record constructor, it leaves
        /// ArquivoBancoDeDados unset, so the window is not tied to any database record.
        /// </summary>
        public GraficoMain(string arquivoMaquina) : this()
        {
            try
            {
                new WaitCursor(TipoCursor.Grafico);
                // File.ReadAllBytes errors, such as a missing file or denied access, land in the
                // same catch as decryption and parse errors.
                var CanvasStringSerializado = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(File.ReadAllBytes(arquivoMaquina)), ChaveCriptografia));
                AbrirGraficos(Serializador.DesserializarGrafico(CanvasStringSerializado, App.ConfiguracaoCaseboard.PaletasPersonalizadas));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Erro_ao_carregar_os_dados_do_arquivo_p0", ArquivoGraficoPath) + "\n" + Lang.Message("Arquivo_incorreto_ou_corrompido"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Prepares the shared palette list, hooks the drag events of the two axis drop areas, and
        /// creates and wires the regression and ordering drop-downs used by the ribbon tabs.
        /// </summary>
        private void AdicionarEventosAosComponentesDeDrop()
        {
            // A null list and an empty list are both replaced. The assignment changes the
            // application-wide configuration, so every later deserialization and palette lookup
            // sees the default palettes.
            if(App.ConfiguracaoCaseboard.PaletasPersonalizadas == null || !App.ConfiguracaoCaseboard.PaletasPersonalizadas.Any())
            {
                //Caso não estiver nenhuma paleta criada, irá criar a paleta padrão.
                App.ConfiguracaoCaseboard.PaletasPersonalizadas = PaletasHelper.CriarListaPaletasPadrao();
            }

            // The X axis polygon acts as a drop target. DragOver and DragLeave pair up to react
            // while a dragged item hovers over it and after it leaves.
            PoligonoEixoX.Drop += PoligonoEixoX_Drop;
            PoligonoEixoX.DragOver += PoligonoEixoX_DragOver;
            PoligonoEixoX.DragLeave += PoligonoEixoX_DragLeave;

            // The Y axis polygon gets the same three handlers as the X axis, each with its own
            // methods.
            PoligonoEixoY.Drop += PoligonoEixoY_Drop;
            PoligonoEixoY.DragOver += PoligonoEixoY_DragOver;
            PoligonoEixoY.DragLeave += PoligonoEixoY_DragLeave;

            btnRegressaoDropDown = new UCRibbonButtonDropDownRegressao(Lang.Label("Operacoes"), "Grafico_Regressao_Linear", Lang.Label("Regressao"));
            // This runs before the handlers below are attached, so any selection it sets on the
            // combo boxes does not reach CbTipo_SelectionChanged or the other handlers.
            CarregaInformacoesDropDowButton();

            btnRegressaoDropDown.cbTipo.SelectionChanged += CbTipo_SelectionChanged;
            btnRegressaoDropDown.cbOrdem.SelectionChanged += CbOrdem_SelectionChanged;
            btnRegressaoDropDown.cppCorLinha.SelectedBrushChanged += CppCorLinha_SelectedBrushChanged;
            btnRegressaoDropDown.btnEspessuraLinhaMais.Click += BtnEspessuraLinhaMais_Click;
            btnRegressaoDropDown.btnEspessuraLinhaMenos.Click += BtnEspessuraLinhaMenos_Click;
            // Each numeric text box gets two handlers. PreviewTextInput sees the typed characters
            // before they enter the text, and TextChanged sees the resulting value.
            btnRegressaoDropDown.tbEspessuraLinha.PreviewTextInput += TbEspessuraLinha_PreviewTextInput;
            btnRegressaoDropDown.tbEspessuraLinha.TextChanged += TbEspessuraLinha_TextChanged;
            btnRegressaoDropDown.cbRiscaTraco.SelectionChanged += CbRiscaTraco_SelectionChanged;
            btnRegressaoDropDown.tbExtenderEsquerda.PreviewTextInput += TbExtenderEsquerda_PreviewTextInput;
            btnRegressaoDropDown.tbExtenderEsquerda.TextChanged += TbExtenderEsquerda_TextChanged;
            btnRegressaoDropDown.btnExtenderEsquerdaMenos.Click += BtnExtenderEsquerdaMenos_Click;
            btnRegressaoDropDown.btnExtenderEsquerdaMais.Click += BtnExtenderEsquerdaMais_Click;
            btnRegressaoDropDown.tbExtenderDireita.PreviewTextInput += TbExtenderDireita_PreviewTextInput;
            btnRegressaoDropDown.tbExtenderDireita.TextChanged += TbExtenderDireita_TextChanged;
            btnRegressaoDropDown.btnExtenderDireitaMenos.Click += BtnExtenderDireitaMenos_Click;
            btnRegressaoDropDown.btnExtenderDireitaMais.Click += BtnExtenderDireitaMais_Click;
            btnRegressaoDropDown.btnRemoverRegressao.Click += BtnRemoverRegressao_Click;

            btnRibbonButtonDropDownOrdenacao = new UCRibbonButtonDropDownOrdenacao(Lang.Label("Configurar"), "Grafico_Regressao_Linear", Lang.Label("Ordenar"));
            // Only Buttons that are direct children of grdPrincipal are found, and they all share
            // BtnOrdenacao_Click. Buttons nested inside other panels of that grid get no handler.
            foreach (var button in btnRibbonButtonDropDownOrdenacao.ucOrdenacao.grdPrincipal.Children.OfType<Button>())
            {
                button.Click += BtnOrdenacao_Click;
            }

        }
        /// <summary>
        /// Creates an SfChart for the given configuration, chooses how the X axis of the first
        /// series is grouped, and hands the chart to RemontarGrafico and InserirGraficoNoCanvas.
        /// abrindoGrafico is true when the chart comes from a saved file, which suppresses the
        /// grouping dialog and the default palette.
        /// </summary>
        private void CriarGraficoNoCanvas(ConfiguracoesGrafico config, bool abrindoGrafico = false)
        {
            
            // The drop placeholder ucArrasteAqui is removed as soon as any UCArrasteAqui is on the
            // canvas, so it disappears when the first chart is added.
            if (cnvAreaGraficos.Children.OfType<UCArrasteAqui>().Count() > 0)
                cnvAreaGraficos.Children.Remove(ucArrasteAqui);

            SfChart chart = new();

            //Zoom chart
            //-----------------------------------------------
            ChartZoomPanBehavior zoomBehavior = new()
            {
                ZoomMode = ZoomMode.XY,
                EnablePanning = true,
                EnableMouseWheelZooming = false
            };

            // Zoom works on both axes and panning is on, but wheel zooming is off. Wheel input is
            // handled by NovoGrafico_PreviewMouseWheel instead.
            chart.Behaviors.Add(zoomBehavior);
            //-----------------------------------------------

            chart.Margin = new Thickness(10, 10, 20, 10);
            chart.Padding = new Thickness(15);
            chart.AllowDrop = true;
            // The color model comes from the application resource CustomColor. The Custom palette
            // setting makes the chart draw its series from it, and the as-cast gives null if that
            // resource is some other type.
            chart.ColorModel = System.Windows.Application.Current.Resources["CustomColor"] as ChartColorModel;
            chart.Palette = ChartColorPalette.Custom;

            // These handlers let a chart that is already placed accept further drops.
            chart.DragOver += NovoGrafico_DragOver;
            chart.PreviewDrop += NovoGrafico_PreviewDrop;
            chart.QueryContinueDrag += NovoGrafico_QueryContinueDrag;
            chart.PreviewMouseWheel += NovoGrafico_PreviewMouseWheel;
            
            //Eixo primário e estilo
            chart.PrimaryAxis = new CategoryAxis
            {
                PlotOffset = 20,
                Style = grdMaster.FindResource("axis") as Style
            };
            // Keeps zoomed or panned drawing inside the chart's own bounds.
            chart.ClipToBounds = true;

            //Selecão de segmento
            ChartSelectionBehavior selection = new()
            {
                EnableSegmentSelection = true,
                SelectionStyle = SelectionStyle.Multiple,
                SelectionMode = Syncfusion.UI.Xaml.Charts.SelectionMode.MouseClick,
            };

            // Grouping rules for the first series' X axis. A date attribute on a new chart prompts
            // for a grouping, and cancelling the dialog falls back to the first entry of
            // ListaAgrupamentoData. A date attribute on an opened chart keeps the stored grouping.
            // Any other attribute type takes the first entry of ListaAgrupamentoTexto, even when
            // the chart is opened from a file.
            if (TiposData.Contains(config.AtributoModeloEixoXPrimeriaSerie.Tipo) && abrindoGrafico == false)
            {
                Grafico_FiltroData filtroDataJanela = new()
                {
                    Owner = this
                };

                // ShowDialog blocks until the dialog closes. Setting Owner to this keeps the
                // dialog tied to this window.
                filtroDataJanela.ShowDialog();

                if (filtroDataJanela.DialogResult == true)
                {
                    config.AgrupamentoEixoXPrimeriaSerie = ((GraficoAgrupamentos)filtroDataJanela.cbAgrupamento.SelectedItem).Agrupamento;
                }
                else
                {
                    // First() throws if ListaAgrupamentoData is empty, so that list must hold at
                    // least one grouping.
                    config.AgrupamentoEixoXPrimeriaSerie = this.ListaAgrupamentoData.First().Agrupamento;
                }
            }
            else if (TiposData.Contains(config.AtributoModeloEixoXPrimeriaSerie.Tipo) && abrindoGrafico != false)
            {
                config.AgrupamentoEixoXPrimeriaSerie = config.AgrupamentoEixoXPrimeriaSerie;
            }
            else
            {
                // This replaces any stored grouping for non-date attributes, including grouping
                // read from a saved file.
                config.AgrupamentoEixoXPrimeriaSerie = this.ListaAgrupamentoTexto.First().Agrupamento;
            }


            // Unlike the other WaitCursor uses in this file, this one is disposed when the block
            // ends.
            using (var x = new WaitCursor(TipoCursor.Grafico))
            {
                chart.Behaviors.Add(selection);
                tviSelecionado = null;
                // The configuration travels with the chart through Tag and is set before the
                // context menu, header, Y label and rebuild steps run. InserirDados reads it back
                // from here.
                chart.Tag = config;

                CriarContextMenu(chart);
                CriarHeaderGrafico(chart);
                CriarLabelEixoY(chart);
                // Opened charts skip GetPaletaDefault; only a new chart receives the default
                // palette.
                if (!abrindoGrafico)
                {
                    GetPaletaDefault(chart);
                }
                // The chart is built with true here, while InserirDados rebuilds existing charts
                // with false.
                RemontarGrafico(chart, config.TipoGrafico, true);
                InserirGraficoNoCanvas(chart, abrindoGrafico);
            }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Loads entities and links into Configuracoes, rebuilds the tree view and data tab, and
        /// redraws every chart already on the canvas. A progress bar and wait cursor are shown for
        /// the duration.
        /// </summary>
        public void InserirDados(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            #region Atualizar progress bar e iniciar wait cursor
            ucProgress.progressBar.Progress = 70;
            // Indeterminate mode animates the bar rather than showing a fixed share.
            ucProgress.progressBar.IsIndeterminate = true;
            ucProgress.SetLabel(Lang.Label("Processando_TP"));
            ucProgress.Visibility = Visibility.Visible;
            new WaitCursor(TipoCursor.Grafico);
            #endregion

            // If both held lists are empty, the given lists are adopted as they are. Otherwise
            // they are merged item by item, and for each link both endpoint entities go through
            // InserirDadosEntidade before the link itself. For example, two entities and one link
            // give four InserirDadosEntidade calls and one InserirDadosLigacao call.
            if (!Configuracoes.ListaEntidades.Any() && !Configuracoes.ListaLigacoes.Any())
            {
                Configuracoes.ListaEntidades = listaEntidades;
                Configuracoes.ListaLigacoes = listaLigacoes;
            }
            else
            {
                foreach (var item in listaEntidades)
                {
                    this.InserirDadosEntidade(item);
                }

                foreach (var item in listaLigacoes)
                {
                    this.InserirDadosEntidade(item.EntidadeA);
                    this.InserirDadosEntidade(item.EntidadeB);
                    this.InserirDadosLigacao(item);
                }
            }
            // The derived data, the tree view and the data tab are rebuilt only after the merge,
            // so they reflect the full set of entities and links.
            DesserializarObjetos();
            MontarTreeViewEntidadeELigacoes();
            MontarAbaDeDados();
            // Each chart on the canvas is found inside its UCGrafico and rebuilt from the
            // configuration kept in its Tag, so existing charts pick up the newly inserted data.
            if (cnvAreaGraficos.Children.OfType<UCGrafico>().Any())
            {
                foreach (var grafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    var chart = grafico.grdPrincipal.LocalizaChild<SfChart>();
                    var config = chart.Tag as ConfiguracoesGrafico;
                    RemontarGrafico(chart, config.TipoGrafico, false);
                }
            }

            // The cursor and the progress bar are restored only at the end of the method, and
            // there is no try/finally, so an exception in the steps above leaves both as they
            // were.
            Mouse.OverrideCursor = Cursors.Arrow;
            #region Esconder progress bar
            ucProgress.Visibility = Visibility.Collapsed;
            ucProgress.progressBar.IsIndeterminate = false;
            #endregion
        }
        #endregion
    }
}
