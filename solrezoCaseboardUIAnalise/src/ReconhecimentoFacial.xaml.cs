/*
 * This WPF window runs a step-by-step face recognition wizard and coordinates several child user
 * controls. Picking an action stores FuncaoSelecionada and forwards it to the action,
 * selected-faces and results controls. The Next and Back buttons then move the selection between
 * the step items, and the origin step is visited only when the function is Pesquisar. On load, the
 * window builds its header, loads the intelligence-base data and, if faces came from another tool,
 * starts in Pesquisar mode with those faces. Confirm checks the chosen data sources, fetches their
 * faces and shows the results with a progress bar, and closing clears the child controls unless
 * the file control refuses.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ReconhecimentoFacial : ChromelessWindow
    {
        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// The getter recomputes the darker shade from CorJanela on every read, so it always
        /// follows the current window color instead of a stored value.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }
        /// <summary>
        /// Set only in AlterarControleFuncaoSelecionada. It decides which steps Next and Back
        /// visit, whether Next may leave the current step, and which result Confirm builds.
        /// </summary>
        private FuncaoFaces FuncaoSelecionada { get; set; }
        private TipoArquivoFaces TipoArquivoFaces { get; set; }
        /// <summary>
        /// Stays null unless the constructor that takes faces was used. The Loaded handler uses
        /// that null check to decide whether to preload faces.
        /// </summary>
        private List<FotoFace> FacesImportadas { get; set; }

        /// <summary>
        /// Handed to the header control in the Loaded handler. Nothing adds to it here, and the tab
        /// strip is collapsed anyway.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        public ReconhecimentoFacial()
        {
            InitializeComponent();
            TituloJanela = Languages.Lang.Label("Reconhecimento_Facial");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            CorJanela = System.Windows.Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Does the same setup as the default constructor and also keeps the faces passed in. They
        /// are not applied until the Loaded handler runs, after the child controls are ready.
        /// </summary>
        public ReconhecimentoFacial(List<FotoFace> faces)
        {
            InitializeComponent();
            TituloJanela = Languages.Lang.Label("Reconhecimento_Facial");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            CorJanela = System.Windows.Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            FacesImportadas = faces;
        }

        /// <summary>
        /// The function type is stored before the child controls are told about it, so later
        /// navigation and result building see the same choice the controls display.
        /// </summary>
        internal void AlterarControleFuncaoSelecionada(FuncaoReconhecimentoFacial itemSelecionado)
        {
            FuncaoSelecionada = itemSelecionado.Tipo;
            ucAcaoSelecionada.SetFuncaoSelecionada(itemSelecionado);
            ucFacesSelecionadas.HabilitarAnimacaoDeControleFacesParaPesquisa(itemSelecionado.Tipo);
            ucResultadosFaces.SetResultadoDaFuncaoSelecionada(itemSelecionado.Tipo);
        }

        internal void AtualizarControleDeFacesSelecionadas(int count)
        {
            ucFacesSelecionadas.SetQuantidade(count);
        }

        /// <summary>
        /// If the data-source selection fails validation, the method returns before the progress
        /// bar appears. Otherwise it fetches the faces, switches the progress message and awaits
        /// the result display for the stored function. FinalizarProgresso runs on both the success
        /// and the error path, so the bar is closed either way.
        /// </summary>
        internal async void IniciarProcessoDeExibicaoDeResultados()
        {
            if (!ucSelecionarFonteDeDados.ValidarSelecaoDeFontesDeDados())
            {
                return;
            }

            try
            {
                ucProgressBar.InicializarProgressBar(Languages.Lang.Label("Organizando_faces_TP"), 10, true);

                var faces = await ucSelecionarFonteDeDados.GetFacesDasFontesDeDados();

                ucProgressBar.AtualizarProgresso(Languages.Lang.Label("Montando_resultados_TP"));

                await ucResultadosFaces.MostrarResultado(FuncaoSelecionada, faces);

                ucProgressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                ucProgressBar.FinalizarProgresso();
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region Eventos
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The header reuses the ribbon control with its tabs and ribbon collapsed, so it
                // shows only the icon strip, 35 high, with the window color and the top image.
                UCRibbonAreaAbas abasCaseboard = new UCRibbonAreaAbas(abas);
                abasCaseboard.CorJanela = CorJanela;
                abasCaseboard.ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource;
                abasCaseboard.ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource;
                abasCaseboard.gridAbas.Visibility = System.Windows.Visibility.Collapsed;
                abasCaseboard.gridRibbon.Visibility = System.Windows.Visibility.Collapsed;
                abasCaseboard.gridIcone.Height = 35;
                borderTopo.Child = abasCaseboard;
                borderTopo.Visibility = System.Windows.Visibility.Visible;

                // The wizard always starts on the action step.
                etapaAcoes.Selecionado = true;

                ucSelecionarFonteDeDados.CarregarDadosBaseDeInteligencia();

                // Faces imported from another tool force the Pesquisar action before they are
                // passed to the file control, so the wizard's later steps already include the
                // origin step.
                if (FacesImportadas != null)
                {
                    ucAcoesReconhecimentoFacial.SelecionarAcao(this, FuncaoFaces.Pesquisar);
                    ucSelecionarArquivos.PrepararFacesImportadasDeOutraFerramenta(FacesImportadas);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // A false return from the file control cancels the window close, and the other
                // controls are left as they are. Only after it succeeds are the data-source and
                // result controls cleared.
                if (!ucSelecionarArquivos.LimparControles())
                {
                    e.Cancel = true;
                    return;
                }

                ucSelecionarFonteDeDados.LimparControles();
                ucResultadosFaces.LimparControles();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Eventos Passo a passo
        private void itemsEtapas_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (sender == null)
                {
                    return;
                }
                // The current step is the first item whose Selecionado flag is set. If none is
                // set, as during the moment Next clears every flag, nothing happens.
                var etapaSelecionada = itemsEtapas.Items.OfType<EtapaReconhecimentoFacial>().FirstOrDefault(x => x.Selecionado);
                if (etapaSelecionada == null)
                {
                    return;
                }

                // In Pesquisar mode, reaching the result step copies the faces chosen in the file
                // control into the results control so they can be compared.
                if (etapaSelecionada.Tipo == TipoEtapa.Resultado && FuncaoSelecionada == FuncaoFaces.Pesquisar)
                {
                    ucResultadosFaces.SetListaDeFacesSelecionadas(ucSelecionarArquivos.FacesSelecionadas);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Eventos Botões de navegação
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var etapaSelecionada = itemsEtapas.Items.OfType<EtapaReconhecimentoFacial>().FirstOrDefault(x => x.Selecionado);
                // Back mirrors Next. For example, from FonteDeDados with Pesquisar it returns to
                // Origem, and with any other function it returns to Acoes, because Next skipped
                // Origem in that case. On Acoes it stays put.
                switch (etapaSelecionada.Tipo)
                {
                    case TipoEtapa.Acoes:
                        break;
                    case TipoEtapa.Origem:
                        etapaAcoes.Selecionado = true;
                        break;
                    case TipoEtapa.FonteDeDados:
                        if (FuncaoSelecionada == FuncaoFaces.Pesquisar)
                        {
                            etapaOrigem.Selecionado = true;
                        }
                        else
                        {
                            etapaAcoes.Selecionado = true;
                        }
                        break;
                    case TipoEtapa.Resultado:
                        etapaFonteDeDados.Selecionado = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnProximo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current step is read before the flags are cleared a few lines below, since
                // the switch needs it after every flag has been reset.
                var etapaSelecionada = itemsEtapas.Items.OfType<EtapaReconhecimentoFacial>().FirstOrDefault(x => x.Selecionado);
                // Next cannot move on until an action has been chosen. The warning is shown and
                // the current step stays selected.
                if (FuncaoSelecionada == FuncaoFaces.Nenhum)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_uma_acao_para_continuar"), Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // All flags are cleared so that only the single step set by the switch remains
                // selected.
                itemsEtapas.Items.OfType<EtapaReconhecimentoFacial>().ForEach(x => x.Selecionado = false);

                switch (etapaSelecionada.Tipo)
                {
                    case TipoEtapa.Acoes:
                        if (FuncaoSelecionada == FuncaoFaces.Pesquisar)
                        {
                            etapaOrigem.Selecionado = true;
                        }
                        else
                        {
                            etapaFonteDeDados.Selecionado = true;
                        }
                        break;
                    case TipoEtapa.Origem:
                        etapaFonteDeDados.Selecionado = true;
                        break;
                    case TipoEtapa.FonteDeDados:
                        etapaResultados.Selecionado = true;
                        break;
                    // The result step is the last one, so Next from there simply selects it again.
                    case TipoEtapa.Resultado:
                        etapaResultados.Selecionado = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Confirm only starts the result process. The validation and error reporting take
                // place inside IniciarProcessoDeExibicaoDeResultados.
                IniciarProcessoDeExibicaoDeResultados();
            }
            catch (Exception ex)
            {
                ucProgressBar.FinalizarProgresso();
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void ChromelessWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The file control resizes its face bounding boxes so they stay aligned with the
                // images after the window size changes.
                ucSelecionarArquivos.RedimensionarBoudingBoxes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
