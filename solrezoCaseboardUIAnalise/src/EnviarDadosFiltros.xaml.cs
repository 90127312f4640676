/*
 * Runs a modal dialog that collects which collections and data categories to send, plus creation
 * and modification date ranges and file size limits, and packs them into a FiltrosSelecionadosEA
 * for the caller. The constructor fills a panel with one checkbox per collection and a tree with
 * seven category items. Each category checkbox raises CkItemPai_Checked, which keeps seven bool
 * properties in step with the tree. On confirm, the chosen collections go into
 * ColecoesSelecionada, the date pickers and size boxes are read, the filters are built and
 * DialogResult is set to true. Key and text-input handlers limit what can be typed into the date
 * and size fields.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDadosFiltros : Syncfusion.Windows.Shared.ChromelessWindow
    {

        #region Propriedades

        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }

        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it always follows the current window colour
        /// and is never cached.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Starts out as the same list object passed to the constructor. btnConfirmar_Click
        /// replaces it with a new list holding only the checked collections, or leaves it empty if
        /// none were checked.
        /// </summary>
        public List<Colecao> ColecoesSelecionada { get; set; } = new List<Colecao>();
        private List<Colecao> Colecoes { get; set; } = new List<Colecao>();

        private List<Entidade> ListaEntidades { get; set; } = new List<Entidade>();
        private List<Ligacao> ListaLigacoes { get; set; } = new List<Ligacao>();

        /// <summary>
        /// This and the six category flags below start false and are changed only by
        /// CkItemPai_Checked. btnConfirmar_Click copies them into the filter object.
        /// </summary>
        public bool Imagens { get; set; }

        public bool Videos { get; set; }

        public bool Audios { get; set; }
        public bool BancoDeDados { get; set; }

        public bool Documentos { get; set; }

        public bool Programas { get; set; }
        public bool Outros { get; set; }

        /// <summary>
        /// Both limits are in bytes: btnConfirmar_Click multiplies the typed megabyte value by 1024
        /// * 1024. Each one is only rewritten when its checkbox is checked, so otherwise it keeps
        /// its earlier value, which starts at 0.
        /// </summary>
        public long MaiorQue { get; set; }
        public long MenorQue { get; set; }

        /// <summary>
        /// The four date bounds are null whenever their picker has no selected date.
        /// </summary>
        public DateTime? DataCriacaoInicio { get; set; }

        public DateTime? DataCriacaoFim { get; set; }

        public DateTime? DataModificacaoInicio { get; set; }
        public DateTime? DataModificacaoFim { get; set; }

        /// <summary>
        /// Set from FirstOrDefault in the constructor, so it is null when no default item has the
        /// matching provider.
        /// </summary>
        public ItemPadrao ItemPadrao { get; set; }

        /// <summary>
        /// Null until btnConfirmar_Click runs. The caller should read it only after the dialog
        /// returns true.
        /// </summary>
        public FiltrosSelecionadosEA FiltrosSelecionados { get; set; }

        private Ferramenta FerramentaEnviar { get; set; }

        #endregion

        #region Propriedades Globais

        private List<Aba> abas = new List<Aba>();
        private readonly System.ComponentModel.BackgroundWorker Worker = new System.ComponentModel.BackgroundWorker();

        #endregion

        #region Eventos

        public EnviarDadosFiltros(List<Colecao> colecoes, Ferramenta ferramentaEnviar)
        {
            InitializeComponent();

            // Title and icon are set before the collection list and tree are built. The window
            // background is the brush from the application resources, and the "as" cast leaves it
            // null if that resource is not a SolidColorBrush.
            TituloJanela = Languages.Lang.Label("Enviar_para_Ferramenta");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = System.Windows.Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;

            Colecoes = colecoes;
            // Both properties point to the same list here, so before confirm the "selected"
            // collections are all collections.
            ColecoesSelecionada = colecoes;
            FerramentaEnviar = ferramentaEnviar;

            // Runs before CarregarTreeViewDeDados, so it only touches tree items that already
            // exist at this point. The seven category items added next stay enabled.
            DesabilitarItensDeEnvio();
            CarregarListaDeColecoes();
            CarregarTreeViewDeDados();
            ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares");
        }


        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void CarregarListaDeColecoes()
        {
            // Adds one checkbox control per collection, in list order, to spColecoes.
            // ResgatarListaDeColecoesSelecionadas later reads the checked state back from these
            // controls.
            foreach (Colecao colecao in Colecoes)
            {
                spColecoes.Children.Add(new UCCheckBoxColecoes(colecao, ckColecao_Checked));
            }
        }

        private void CarregarTreeViewDeDados()
        {
            //Imagens
            TreeViewItem tviFilesSystem = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Imagens"), "Exportar_Imagem"),
            };
            ((tviFilesSystem.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviFilesSystem.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            // Clicking the row, not only the box, toggles the checkbox through TvItem_Selected.
            // The Tag holds the Categoria that CkItemPai_Checked uses to pick the flag to update.
            // The other six items below follow the same pattern.
            tviFilesSystem.MouseLeftButtonUp += TvItem_Selected;
            tviFilesSystem.Tag = Categoria.Imagem;
            tvItensParaEnviar.Items.Add(tviFilesSystem);

            //Videos
            TreeViewItem tviVideos = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Videos"), "Camera_Video_Line"),
            };
            ((tviVideos.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviVideos.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviVideos.MouseLeftButtonUp += TvItem_Selected;
            tviVideos.Tag = Categoria.Video;
            tvItensParaEnviar.Items.Add(tviVideos);

            //Audios
            TreeViewItem tviAudios = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Audios"), "Ico_ArquivosDeDadosAudios"),
            };
            ((tviAudios.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviAudios.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviAudios.MouseLeftButtonUp += TvItem_Selected;
            tviAudios.Tag = Categoria.Audio;
            tvItensParaEnviar.Items.Add(tviAudios);

            //Banco de Dados
            TreeViewItem tviBancoDeDados = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Banco_de_Dados"), "Banco_de_Dados_Line"),
            };
            ((tviBancoDeDados.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviBancoDeDados.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviBancoDeDados.MouseLeftButtonUp += TvItem_Selected;
            tviBancoDeDados.Tag = Categoria.BancoDeDados;
            tvItensParaEnviar.Items.Add(tviBancoDeDados);

            //Documentos
            TreeViewItem tviDocumentos = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Documentos"), "Documento_Geral3_Line"),
            };
            ((tviDocumentos.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviDocumentos.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviDocumentos.MouseLeftButtonUp += TvItem_Selected;
            tviDocumentos.Tag = Categoria.Documento;
            tvItensParaEnviar.Items.Add(tviDocumentos);

            //Programas
            TreeViewItem tviProgramas = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Programas"), "Arquivo_Csharp_Line"),
            };
            ((tviProgramas.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviProgramas.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviProgramas.MouseLeftButtonUp += TvItem_Selected;
            tviProgramas.Tag = Categoria.Programa;
            tvItensParaEnviar.Items.Add(tviProgramas);

            //Outros
            TreeViewItem tviDesconhecidos = new TreeViewItem()
            {
                Header = new UCTreeViewItemDadosCheckBox(Languages.Lang.Label("Outros"), "Pasta_Documento1_Line"),
            };
            ((tviDesconhecidos.Header as UCTreeViewItemDadosCheckBox).ckItem).Checked += new RoutedEventHandler(CkItemPai_Checked);
            ((tviDesconhecidos.Header as UCTreeViewItemDadosCheckBox).ckItem).Unchecked += new RoutedEventHandler(CkItemPai_Checked);
            tviDesconhecidos.MouseLeftButtonUp += TvItem_Selected;
            tviDesconhecidos.Tag = Categoria.Outros;
            tvItensParaEnviar.Items.Add(tviDesconhecidos);
        }

        private void DesabilitarItensDeEnvio()
        {
            // For a leaf item the item itself is disabled. For an item with children only the
            // children are disabled, so the parent stays clickable.
            foreach (var item in tvItensParaEnviar.Items.OfType<TreeViewItem>())
            {
                if (item.Items.Count.Equals(0))
                    item.IsEnabled = false;
                else
                    item.Items.OfType<TreeViewItem>().ToList().ForEach(x => x.IsEnabled = false);
            }
        }

        private List<Colecao> ResgatarListaDeColecoesSelecionadas()
        {
            // Only IsChecked == true counts, so unchecked and indeterminate (null) boxes are both
            // left out. The result keeps the order of the controls in the panel.
            return spColecoes.Children.OfType<UCCheckBoxColecoes>().Where(uc => uc.cbColecoes.IsChecked == true).Select(x => x.Colecao).ToList();

        }


        private void TvItem_Selected(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A left-button release on an item that is not selected is ignored. Only the
                // selected item toggles its checkbox.
                if ((sender as TreeViewItem).IsSelected == false)
                    return;

                CheckBox ck = ((sender as TreeViewItem).Header as UCTreeViewItemDadosCheckBox).ckItem;
                // Negating a nullable bool flips true and false but leaves null as null. The
                // change raises Checked or Unchecked, and both of those reach CkItemPai_Checked.
                ck.IsChecked = !ck.IsChecked;

            }
            catch (Exception ex)
            {


                CbMessageBox.Show($"{ex.Message}", Languages.Lang.Label("Explorador_Arquivos"),
                                MessageBoxBotao.OK, MessageBoxImagem.Erro);
                // The cursor is reset so that any override cursor does not stay on screen after an
                // error.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }


        private void CkItemPai_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Walks up the Parent chain CheckBox → StackPanel → UCTreeViewItemDadosCheckBox →
                // TreeViewItem to read the Categoria Tag set in CarregarTreeViewDeDados. If the
                // header layout changes, an "as" cast yields null, the access throws, and the
                // catch below shows the message instead.
                Categoria Categoria = (Categoria)((((sender as CheckBox).Parent as StackPanel).Parent as UCTreeViewItemDadosCheckBox).Parent as TreeViewItem).Tag;
                // Both Checked and Unchecked come here, so the box state picks the branch. A null
                // (indeterminate) state goes to the else branch and clears the flag.
                if ((sender as CheckBox).IsChecked == true)
                {

                    switch (Categoria)
                    {
                        case Categoria.Imagem:
                            {
                                Imagens = true;
                                break;
                            }

                        case Categoria.Video:
                            {
                                Videos = true;
                                break;
                            }

                        case Categoria.Audio:
                            {
                                Audios = true;
                                break;
                            }

                        // A switch matches by value and not by position, so this default placed in
                        // the middle only catches Categoria values without their own case. The
                        // cases after it still run normally.
                        default:
                            {
                                break;
                            }


                        case Categoria.Documento:
                            {
                                Documentos = true;
                                break;
                            }

                        case Categoria.Programa:
                            {
                                Programas = true;
                                break;
                            }


                        case Categoria.BancoDeDados:
                            {
                                BancoDeDados = true;
                                break;
                            }


                        case Categoria.Outros:
                            {
                                Outros = true;
                                break;
                            }

                    }
                }

                else
                {
                    // This branch has no default, so a Categoria value not listed leaves every
                    // flag unchanged.
                    switch (Categoria)
                    {
                        case Categoria.Imagem:
                            {
                                Imagens = false;
                                break;
                            }

                        case Categoria.Video:
                            {
                                Videos = false;
                                break;
                            }

                        case Categoria.Audio:
                            {
                                Audios = false;
                                break;
                            }

                        case Categoria.Documento:
                            {
                                Documentos = false;
                                break;
                            }

                        case Categoria.Programa:
                            {
                                Programas = false;
                                break;
                            }


                        case Categoria.BancoDeDados:
                            {
                                BancoDeDados = false;
                                break;
                            }

                        case Categoria.Outros:
                            {
                                Outros = false;
                                break;
                            }

                    }
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                                     MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }



        private void ckColecao_Checked(object sender, RoutedEventArgs e)
        {
        }

        public void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared first, so when the check below fails and returns, the caller sees no
                // selected collections.
                ColecoesSelecionada = new List<Colecao>();
                // Returning without setting DialogResult keeps the dialog open, so the user can
                // tick a collection and confirm again.
                if (!spColecoes.Children.OfType<UCCheckBoxColecoes>().Any(x => x.cbColecoes.IsChecked == true))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_pelo_menos_uma_colecao_para_continuar"), Languages.Lang.Label("Explorador_Arquivos"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                ColecoesSelecionada = ResgatarListaDeColecoesSelecionadas();
                var waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);


                // Placeholder with no dates, zero sizes and every category off. If an exception is
                // thrown before the real object is built below, this placeholder is what remains.
                this.FiltrosSelecionados = new FiltrosSelecionadosEA(null,null,null,null,0,0,false,false,false,false,false,false,false);
                //Data de criação

                if (txtDataInicial.SelectedDate != null)
                {
                    DataCriacaoInicio = txtDataInicial.SelectedDate.Value; //atribui a primeira data inserida na busca

                }

                else
                    DataCriacaoInicio = null;
                if (txtDataFinal.SelectedDate != null)
                {
                    DataCriacaoFim = txtDataFinal.SelectedDate.Value;//atribui a segunda data inserida na busca

                }
                else
                    DataCriacaoFim = null;

                if (txtDataInicialMod.SelectedDate != null)
                {
                    DataModificacaoInicio = txtDataInicialMod.SelectedDate.Value; //atribui a primeira data inserida na busca

                }

                else
                    DataModificacaoInicio = null;
                if (txtDataFinalMod.SelectedDate != null)
                {
                    DataModificacaoFim = txtDataFinalMod.SelectedDate.Value;//atribui a segunda data inserida na busca

                }
                else
                    DataModificacaoFim = null;




                // Example: with the box checked and "5" typed, MaiorQue becomes 5 * 1024 * 1024 =
                // 5242880 bytes. Empty text, or a number too large for long, fails TryParse and
                // gives 0.
                if (ckArquivosMaioresQue.IsChecked == true)
                {


                    long ArquivoMaiorQue;
                    if (long.TryParse(txtTamanhoMaiorQue.Text, out ArquivoMaiorQue))
                    {
                        MaiorQue = ArquivoMaiorQue * 1024 * 1024; //calculo para megabytes
                    }
                    else
                    {
                        MaiorQue = 0;
                    }

                }
                // Same conversion as above, for the upper size limit.
                if (ckArquivosMenoresQue.IsChecked == true)
                {

                    long ArquivoMenorQue;
                    if (long.TryParse(txtTamanhoMenorQue.Text, out ArquivoMenorQue))
                    {
                        MenorQue = ArquivoMenorQue * 1024 * 1024; //calculo para megabytes
                    }
                    else
                    {
                        MenorQue = 0;
                    }


                }

                // This local hides the property of the same name, which is why the next line uses
                // "this." to store it.
                FiltrosSelecionadosEA FiltrosSelecionados = new FiltrosSelecionadosEA(DataCriacaoInicio, DataCriacaoFim,
                                                                                          DataModificacaoInicio, DataModificacaoFim, MaiorQue, MenorQue,
                                                                                          Imagens, Videos, Audios, BancoDeDados, Documentos, Programas, Outros);
                this.FiltrosSelecionados = FiltrosSelecionados;

                // Setting DialogResult on a window shown with ShowDialog closes it and returns
                // true to the caller.
                DialogResult = true;

            }


            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult to false already closes a modal window and reports cancel.
                // The cursor is reset before closing.
                DialogResult = false;
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                                MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {

            try
            {
                // The handler can fire while InitializeComponent is still wiring the markup,
                // before these named fields are assigned. In that case it returns without doing
                // anything.
                if (spColecoes == null || ckArquivosMaioresQue == null || ckArquivosMenoresQue == null)
                    return;
                if ((sender as CheckBox).Name == "ckArquivosMenoresQue")
                {
                    // The size box is read-only unless its checkbox is checked, and it gets focus
                    // as soon as it becomes editable.
                    txtTamanhoMenorQue.IsReadOnly = ckArquivosMenoresQue.IsChecked != true;
                    if (ckArquivosMenoresQue.IsChecked == true)
                        txtTamanhoMenorQue.Focus();
                }
                if ((sender as CheckBox).Name == "ckArquivosMaioresQue")
                {
                    txtTamanhoMaiorQue.IsReadOnly = ckArquivosMaioresQue.IsChecked != true;
                    if (ckArquivosMaioresQue.IsChecked == true)
                        txtTamanhoMaiorQue.Focus();
                }

                ResgatarListaDeColecoesSelecionadas();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),  MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        /// <summary>
        /// Filters PreviewKeyDown on a DatePicker to keep a two-digit / two-digit / four-digit text
        /// shape of at most 10 characters. DataPicker.Text is the text before this key is applied.
        /// Setting e.Handled to true drops the key.
        /// </summary>
        private void ValidacaoData(object sender, KeyEventArgs e)
        {
            string valor = e.Key.ToString();
            DatePicker DataPicker = (DatePicker)sender;
            Regex regex = new Regex("^\\d+$");
            // At 10 characters only Back and Delete get through. Every other key, the arrows
            // included, is dropped.
            if (DataPicker.Text.Length == 10 && e.Key != Key.Back && e.Key != Key.Delete)
            {
                e.Handled = true;
                return;
            }
            else if ((DataPicker.Text.Length == 2 || DataPicker.Text.Length == 5)
                && (e.Key != Key.Divide && e.Key != Key.Back &&
                  e.Key != Key.Delete && e.Key != Key.Left && e.Key != Key.Right))
            {
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Divide)
            {
                if (DataPicker.Text.Length == 2 || DataPicker.Text.Length == 5)
                {
                    e.Handled = false;
                    return;
                }
            }
            // Turns key names into digits: Key.D7 gives "D7", which becomes "7". Key.NumPad7 has
            // no capital D, so it goes to the next branch, where the first six characters "NumPad"
            // are removed, also leaving "7". Other names such as "Delete" or "Down" also lose
            // their first letter here.
            if (valor.Contains("D"))
            {
                valor = valor.Remove(0, 1);
            }
            else if (valor.Contains("NumPad"))
            {
                valor = valor.Remove(0, 6);
            }
            // Whatever is not purely digits after that trim is dropped, apart from the editing and
            // arrow keys, which pass so the user can still correct the text.
            if (!regex.Match(valor).Success)
            {
                if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right)
                {
                    e.Handled = false;
                    return;
                }
                e.Handled = true;
                return;
            }
        }

        private void txtDataInicial_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // All four date pickers share ValidacaoData. A sender that is not a DatePicker
                // makes the cast there throw, and the error is shown here.
                ValidacaoData(sender, e);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtDataFinal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                // Same shared validation, for the end creation date.
                ValidacaoData(sender, e);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtDataInicialMod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Same shared validation, for the start modification date.
                ValidacaoData(sender, e);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtDataFinalMod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Same shared validation, for the end modification date.
                ValidacaoData(sender, e);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }



        private void txtTamanhoMaiorQue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The pattern matches any non-digit character, so any typed text containing one is
                // dropped and only 0 to 9 reach the box. btnConfirmar_Click then parses that text
                // as megabytes.
                Regex regex = new Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtTamanhoMenorQue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Same digit-only filter, for the upper size limit.
                Regex regex = new Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"),
                                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion Eventos
    }
}
