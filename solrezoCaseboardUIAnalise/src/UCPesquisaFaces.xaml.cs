/*
 * A WPF user control for comparing faces: it lists the selected faces, lets the user tune a
 * similarity cut and a result limit, and shows each face's most similar matches in its own row.
 * SetListaDeFacesSelecionadas fills FacesSelecionadas and stkFacesSemelhantes together, so face i
 * and result row i share an index; PesquisarFacesSelecionadas and btnAnaliseDeVinculos_Click both
 * rely on that pairing to find a face's row. The search reads and writes bound and visual state
 * through the application dispatcher, with the source queries made between those calls. Checked
 * results can then be turned into entities and links and opened in a link-analysis window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCPesquisaFaces.xaml
    /// </summary>
    public partial class UCPesquisaFaces : UserControl
    {
        #region Membros
        /// <summary>
        /// The default in the metadata is a single collection shared by every instance; the
        /// constructor assigns a fresh collection so each control gets its own.
        /// </summary>
        private static readonly DependencyProperty FacesSelecionadasProperty =
            DependencyProperty.Register(nameof(FacesSelecionadas), typeof(ObservableCollection<FotoFacePesquisa>), typeof(UCPesquisaFaces), new PropertyMetadata(new ObservableCollection<FotoFacePesquisa>()));
        public ObservableCollection<FotoFacePesquisa> FacesSelecionadas
        {
            get { return (ObservableCollection<FotoFacePesquisa>)GetValue(FacesSelecionadasProperty); }
            set { SetValue(FacesSelecionadasProperty, value); }
        }
        /// <summary>
        /// Whole-number cut percentage, set by the general slider and passed to
        /// GerarObjetoDePesquisa as the starting value for each new face.
        /// </summary>
        public double PercentualCorte { get; set; } = 60;
        /// <summary>
        /// Sent to the search as ParametrosPesquisaFaces.Limite; the minus and plus buttons move it
        /// in steps of 5 and keep it between 0 and 500.
        /// </summary>
        private int QuantidadeLimite { get; set; } = 50;
        #endregion
        public UCPesquisaFaces()
        {
            // Assigned before InitializeComponent, so bindings created from the XAML see this
            // instance's own collection and not the shared default.
            this.FacesSelecionadas = new ObservableCollection<FotoFacePesquisa>();
            this.InitializeComponent();
        }

        /// <summary>
        /// Empties only the face collection; the result rows in stkFacesSemelhantes are replaced
        /// the next time SetListaDeFacesSelecionadas runs.
        /// </summary>
        internal void LimparPesquisa()
        {
            this.FacesSelecionadas.Clear();
        }

        internal void SetListaDeFacesSelecionadas(ObservableCollection<FotoFace> facesSelecionadas)
        {
            // The cast from bool? needs the check box to be checked or unchecked; the
            // indeterminate (null) state would throw here.
            bool todos = (bool)ckSelectionarTodos.IsChecked;
            // Both lists are cleared together so the face-to-row index pairing starts again from
            // zero.
            this.FacesSelecionadas.Clear();
            stkFacesSemelhantes.Items.Clear();
            foreach (FotoFace face in facesSelecionadas)
            {
                // Each face gets an empty result row: a 140-high, horizontally scrolling viewer
                // around an ItemsControl that uses the "panelTemplate" panel.
                // PesquisarFacesSelecionadas fills it later.
                ScrollViewer scrollViewer = new ScrollViewer()
                {
                    Height = 140,
                    CanContentScroll = true,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Margin = new Thickness(0, 0, 0, 0),
                    Content = new ItemsControl()
                    {
                        ItemsPanel = this.grdMaster.Resources["panelTemplate"] as ItemsPanelTemplate,
                        Height = 100,
                        VerticalAlignment = VerticalAlignment.Top
                    }
                };
                // Vertical scrolling is disabled in the row, so wheel input is handed on to the
                // surrounding list by ScrollViewer_PreviewMouseWheel.
                scrollViewer.PreviewMouseWheel += new MouseWheelEventHandler(this.ScrollViewer_PreviewMouseWheel);

                // The face and its row are added in the same iteration, so both keep the same
                // index.
                this.FacesSelecionadas.Add(ReconhecimentoFacialHelper.GerarObjetoDePesquisa(face, this.PercentualCorte, todos));
                this.stkFacesSemelhantes.Items.Add(scrollViewer);
            }
        }
        /// <summary>
        /// Marks the row's wheel event handled, so the row does not consume it, and raises a fresh
        /// MouseWheel event on the ScrollViewer returned by LocalizarParent for the row. The
        /// handled check stops the same event being forwarded twice.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    e.Handled = true;
                    ScrollViewer scrollViewer = ObjetoVisualHelper.LocalizarParent<ScrollViewer>((ScrollViewer)sender);
                    if (scrollViewer != null)
                    {
                        // A new args object is needed because the original is now marked handled.
                        // It is raised as MouseWheelEvent, not the preview event, so this handler
                        // does not run again for it.
                        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                        eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                        eventArg.Source = sender;
                        scrollViewer.RaiseEvent(eventArg);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// For each face that is selected at the start, it queries every source in
        /// itensParaConsulta and replaces that face's row with the matches, best first. It writes
        /// one success audit entry per face. If no face yields any match, it shows a message. Any
        /// exception is logged as an error with its message and then rethrown to the caller.
        /// </summary>
        internal async Task PesquisarFacesSelecionadas(List<ItemFotoFace> itensParaConsulta)
        {
            try
            {
                bool possuiResultados = false;
                List<FotoFacePesquisa> listaFacesIdentificadas = null;
                // One parameter object serves every face: Tolerancia and Limite stay fixed, and
                // only Corte is overwritten before each face is queried.
                ParametrosPesquisaFaces parametros = new ParametrosPesquisaFaces()
                {
                    Tolerancia = 0.06,
                    Limite = QuantidadeLimite,                    
                };

                // A snapshot of the faces selected now; changing a face's Selecionado during the
                // loop does not change which faces are searched.
                await Application.Current.Dispatcher.InvokeAsync(() => { listaFacesIdentificadas = FacesSelecionadas.Where(x => x.Selecionado).ToList(); });

                for (int i = 0; i < listaFacesIdentificadas.Count; i++)
                {
                    FotoFacePesquisa faceIdentificada = listaFacesIdentificadas[i];
                    int percentualCorte = 0;
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Convert.ToInt32 on a double rounds to the nearest integer, with ties
                        // going to even: 60.5 becomes 60 and 61.5 becomes 62.
                        percentualCorte = System.Convert.ToInt32(faceIdentificada.SliderValue);
                        parametros.Corte = percentualCorte;
                    });

                    ItemsControl itemsControl = null;
                    List<FotoFaceSemelhanca> dados = new List<FotoFaceSemelhanca>();
                    // Results from all sources are combined in one list. A source whose Tipo
                    // matches none of the three cases adds nothing.
                    foreach (ItemFotoFace itemFotoFace in itensParaConsulta)
                    {
                        // Updates the progress label before each source is queried, so it names
                        // the comparison that is running.
                        AtualizarAcaoDeConsultaNaProgressBar(itemFotoFace);
                        switch (itemFotoFace.Tipo)
                        {
                            case Caseboard.Entities.FonteDeDadosFaces.BancoDeDados:
                                {
                                    dados.AddRange(ConsultarFaces.CompararFacesDaBaseDeInteligencia(faceIdentificada, itemFotoFace, parametros));
                                    break;
                                }
                            case Caseboard.Entities.FonteDeDadosFaces.Pasta:
                                {
                                    dados.AddRange(ConsultarFaces.CompararFacesDasPastas(faceIdentificada, itemFotoFace, parametros));
                                    break;
                                }
                            case Caseboard.Entities.FonteDeDadosFaces.Video:
                                {
                                    dados.AddRange(ConsultarFaces.CompararFacesDosVideos(faceIdentificada, itemFotoFace, parametros));
                                    break;
                                }
                        }
                    }

                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Finds the row by the face's position in FacesSelecionadas, which relies
                        // on the pairing built by SetListaDeFacesSelecionadas; the face must still
                        // be in that collection.
                        itemsControl = (this.stkFacesSemelhantes.Items[this.FacesSelecionadas.IndexOf(faceIdentificada)] as ScrollViewer).Content as ItemsControl;
                        itemsControl.Items.Clear();
                    });
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Sorted by Semelhanca, highest first. For example, scores 0.75, 0.91 and
                        // 0.88 are shown as 0.91, 0.88, 0.75.
                        foreach (FotoFaceSemelhanca foto in dados.OrderByDescending(x => x.Semelhanca)) itemsControl.Items.Add(foto);
                    });

                    // Stays true once any face returns a match, so the "no results" message
                    // appears only when every face came back empty.
                    if (dados.Count != 0) {
                        possuiResultados = true;
                    }

                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, EnumsTransform.RetornaStringTipoDeArquivo(Ferramenta.ReconhecimentoFacial), Lang.Label("Pesquisar"), Lang.Label("Realizando_comparacao_de_faces_na_base_de_analise"), Convert.ToInt32(Ferramenta.ReconhecimentoFacial), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                }

                if (!possuiResultados)
                {
                    Application.Current.Dispatcher.Invoke(() => { CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_as_faces_selecionadas"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); });
                }
            }
            catch (Exception ex)
            {
                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, EnumsTransform.RetornaStringTipoDeArquivo(Ferramenta.ReconhecimentoFacial), Lang.Label("Pesquisar"), Lang.Label("Realizando_comparacao_de_faces_na_base_de_analise"), Convert.ToInt32(Ferramenta.ReconhecimentoFacial), Lang.Label("Erro"), App.IPMaquina, ex.Message, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                throw;
            }
        }

        /// <summary>
        /// Picks the progress text from the first check that matches: ItemPesquisa, then
        /// ItemConjunto, then Tipo Pasta or Video. For example, an item that is neither type and
        /// has Tipo BancoDeDados leaves the label empty.
        /// </summary>
        private void AtualizarAcaoDeConsultaNaProgressBar(ItemFotoFace item)
        {
            string mensagem = string.Empty;
            if (item is ItemPesquisa)
            {
                mensagem = Lang.Label("Realizando_pesquisa_para_comparacao_de_faces");
            }
            else if(item is ItemConjunto)
            {
                mensagem = Lang.Label("Comparando_faces_de_Conjuntos");
            }
            else if (item.Tipo == Caseboard.Entities.FonteDeDadosFaces.Pasta)
            {
                mensagem = Lang.Label("Comparando_faces_processadas_em_arquivos_locais");
            }
            else if (item.Tipo == Caseboard.Entities.FonteDeDadosFaces.Video)
            {
                mensagem = Lang.Label("Comparando_faces_processadas_em_videos");
            }
            Application.Current.Dispatcher.Invoke(() => { this.ucProgressBar.SetLabel(mensagem); });
        }

        /// <summary>
        /// Rounds the slider to a whole number (Math.Round ties to even, so 72.5 gives 72) and
        /// copies it to every face's SliderValue, replacing any value set for a single face. The
        /// null check covers ValueChanged firing while InitializeComponent is still setting the
        /// slider, before tbPercenturalGeral exists.
        /// </summary>
        private void sliderPercetualGeral_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                this.PercentualCorte = Math.Round(((Slider)sender).Value, 0);
                if (tbPercenturalGeral != null) { this.tbPercenturalGeral.Text = this.PercentualCorte.ToString(); }
                foreach (FotoFacePesquisa item in this.FacesSelecionadas)
                {
                    item.SliderValue = this.PercentualCorte;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies the check box state to every face's Selecionado, which decides which faces
        /// PesquisarFacesSelecionadas searches.
        /// </summary>
        private void ckSelectionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                bool todos = (bool)ckSelectionarTodos.IsChecked;
                foreach (FotoFacePesquisa item in this.FacesSelecionadas)
                {
                    item.Selecionado = todos;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnQtdCorteMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clamped at 0: for example, 3 goes to 0 rather than to -2.
                if (QuantidadeLimite - 5 < 0) QuantidadeLimite = 0; else QuantidadeLimite -= 5;
                tbqtdCorte.Text = QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnQtdCorteMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clamped at 500: for example, 498 goes to 500 rather than to 503.
                if (QuantidadeLimite + 5 > 500) QuantidadeLimite = 500; else QuantidadeLimite += 5;
                tbqtdCorte.Text = QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Keeps the two panes aligned by copying each pane's offsets to the other. The echo event
        /// from the other pane then has nothing to change, because ScrollChanged fires only when an
        /// offset actually moves.
        /// </summary>
        private void ScroolSincronizadoScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (sender == this.sclFaces)
                {
                    this.sclFacesComparacao.ScrollToVerticalOffset(e.VerticalOffset);
                    this.sclFacesComparacao.ScrollToHorizontalOffset(e.HorizontalOffset);
                }
                else
                {
                    this.sclFaces.ScrollToVerticalOffset(e.VerticalOffset);
                    this.sclFaces.ScrollToHorizontalOffset(e.HorizontalOffset);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void sliderPercetual_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }

        /// <summary>
        /// Hands the search over to the enclosing ReconhecimentoFacial; nothing happens if the
        /// control is not hosted inside one.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ReconhecimentoFacial principal = ObjetoVisualHelper.LocalizarParent<ReconhecimentoFacial>(this);
                if (principal != null)
                {
                    principal.IniciarProcessoDeExibicaoDeResultados();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With mostrarMensagemParaUsuario set, the license helper itself informs the user
                // when it returns false.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, mostrarMensagemParaUsuario: true))
                    return;
                List<Entidade> listaDeEntidades = new List<Entidade>();
                List<Ligacao> listaDeLigacoes = new List<Ligacao>();
                for (int i = 0; i < this.FacesSelecionadas.Count; i++)
                {
                    FotoFacePesquisa faceSelecionada = this.FacesSelecionadas[i];
                    if (faceSelecionada.Selecionado)
                    {
                        // Row i holds the results for face i, matching the order built in
                        // SetListaDeFacesSelecionadas.
                        ItemsControl itemsControl = (this.stkFacesSemelhantes.Items[i] as ScrollViewer).Content as ItemsControl;
                        var objPF = ReconhecimentoFacialHelper.GetObjetoFotoFace(faceSelecionada.Face) as Entidade;
                        // Creates or looks up the reference entity for the searched face; its
                        // display image is the face crop.
                        Entidade entidadeDeRef = EntidadeHelper.AdicionarEntidadeNaLista(listaDeEntidades, objPF, Lang.Label("Reconhecimento_Facial"));
                        Arquivo arquivo = new Arquivo()
                        {
                            TipoObjeto = TipoObjeto.Entidade,
                            Binario = faceSelecionada.Face.ImagemFace
                        };
                        entidadeDeRef.ImagemExibicao = arquivo;
                        int countItemSemelhanca = 0;
                        // Only results the user checked in this face's row are turned into
                        // entities and links.
                        foreach (FotoFaceSemelhanca item in itemsControl.Items.OfType<FotoFaceSemelhanca>().Where(x => x.Selecionado))
                        {
                            Entidade objPFitem = item.ObjetoFotoFace as Entidade;
                            Arquivo arquivoItem = new Arquivo()
                            {
                                TipoObjeto = TipoObjeto.Entidade,
                                Binario = item.Face.ImagemFace
                            };
                            // Results whose ObjetoFotoFace is not an Entidade are skipped and are
                            // not counted.
                            if (entidadeDeRef != null && objPFitem != null)
                            {
                                objPFitem.ImagemExibicao = arquivoItem;
                                countItemSemelhanca++;
                                // Uses the instance returned by the list, so the link joins the
                                // entities that are actually in listaDeEntidades.
                                objPFitem = EntidadeHelper.AdicionarEntidadeNaLista(listaDeEntidades, objPFitem, Lang.Label("Reconhecimento_Facial"));
                                // The link carries the similarity score; a null link is dropped
                                // without adding an entry.
                                var ligacaoFoto = ReconhecimentoFacialHelper.GetLigacaoFotoFaceSemelhanca(item.Semelhanca, entidadeDeRef, objPFitem);
                                if (ligacaoFoto != null)
                                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(listaDeLigacoes, ligacaoFoto);
                            }
                        }
                        // Calls AdicionarEntidadeNaLista for the reference entity again only when
                        // at least one checked result was linked; its return value is not used.
                        if (countItemSemelhanca > 0)
                        {
                            EntidadeHelper.AdicionarEntidadeNaLista(listaDeEntidades, entidadeDeRef, Lang.Label("Reconhecimento_Facial"));
                        }
                    }
                }
                // Opens the analysis window owned by the main window only when something was
                // gathered.
                if (listaDeEntidades.Any() || listaDeLigacoes.Any())
                {
                    Window window = new AnaliseDeVinculos(listaDeEntidades, listaDeLigacoes);
                    window.Owner = App.Current.MainWindow;
                    window.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds a one-item context menu for a result. The sender must be a Grid whose DataContext
        /// is a FotoFaceSemelhanca holding an Entidade; any other case throws and is reported by
        /// the catch.
        /// </summary>
        private void ResultadoPesquisa_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Style = App.Current.Resources["MDContextMenu"] as System.Windows.Style;
                Entidade entidade = (Entidade) ((sender as Grid).DataContext as FotoFaceSemelhanca).ObjetoFotoFace;
                // The entity given here is read back from the menu item's Tag in
                // btnVisualizarDados_Click.
                ContextMenuHelper.CriarItem(Lang.Label("Visualizar_Dados"), contextMenu, "Editar_Entidade", btnVisualizarDados_Click, entidade);
                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a non-modal data viewer for the entity on the menu item, using the
        /// "CorReconhecimentoFacial" brush; it returns quietly when the Tag is not an Entidade.
        /// </summary>
        private void btnVisualizarDados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var entidade = (sender as MenuItem).Tag as Entidade;
                if (entidade == null)
                    return;
                Window win = new VisualizarDadosObjeto(entidade, App.Current.Resources["CorReconhecimentoFacial"] as System.Windows.Media.SolidColorBrush);
                win.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
