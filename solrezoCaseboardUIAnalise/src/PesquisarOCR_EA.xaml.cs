/*
 * Shows the image files of evidence collections that already carry OCR text, and lets the user
 * search them by OCR text or file name and view each file's path, text and picture. The
 * constructor builds a tree with one checkbox per collection and per evidence. It also fills the
 * shared ListaDeArquivos, which backs lbArquivos. Ticking or unticking a checkbox calls
 * CarregarListaDeArquivos, which adds or removes that branch's files. A search builds a separate
 * filtered list. A selection change calls AtualizarConteudo and then DestacarPalavraNoTexto.
 * Right-clicks hand the chosen file to ExploradorDeArquivos to build its context menu.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using _solrezo.Languages;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using _solrezo.UTILS;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para PesquisarOCR_EA.xaml
    /// </summary>
    public partial class PesquisarOCR_EA : ChromelessWindow
    {
        #region [ Propriedades ]

        /// <summary>
        /// Define o título da janela.
        /// </summary>
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        /// <summary>
        /// Define o ícone da janela.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Define a imagem da barra de topo.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Define a cor de fundo da janela.
        /// </summary>
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Define a cor de fundo da janela escura.
        /// </summary>
        public Brush _corJanelaEscura
        {
            // Computed on every read by darkening CorJanela, so it follows any later change to
            // CorJanela.
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Looked up by collection guid when a directory tree item is clicked.
        /// </summary>
        private AmbienteExploradorDeArquivos Ambiente { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }

        private Evidencia Evidencia { get; set; }
        public class ItemOCR
        {
            public string? Arquivo { get; set; }
            public string? Texto { get; set; }
            /// <summary>
            /// Derived from Arquivo on each read; for Arquivo "C:\\ev\\foto.png" it yields
            /// "foto.png".
            /// </summary>
            public string NomeArquivo { get { return Path.GetFileName(Arquivo); } }
            public Brush? Cor { get; set; }
        }

        /// <summary>
        /// Passed empty to the ribbon header built in ChromelessWindow_Loaded, which shows no tabs.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Every collection given to the constructor is added here, whether or not its checkbox is
        /// later unticked.
        /// </summary>
        private List<Colecao> ColecoesMarcadas { get; set; } = new List<Colecao>();

        /// <summary>
        /// Master list of the image files of the ticked branches. Searches build their own list and
        /// leave this one intact, so clearing a search can restore it.
        /// </summary>
        private List<ArquivoEvidencia> ListaDeArquivos { get; set; } = new List<ArquivoEvidencia>();

        /// <summary>
        /// Replaced with the owning collection each time a directory tree item is clicked.
        /// </summary>
        private Colecao ColecaoSelecionada { get; set; } = new Colecao();

        #endregion

        #region [ Construtor ]

        /// <summary>
        /// Inicia o formulário de pesquisar OCR de Evidências.
        /// </summary>
        /// <param name="exploradorDeArquivos"></param>
        /// <param name="colecoes"></param>
        public PesquisarOCR_EA(ExploradorDeArquivos exploradorDeArquivos, List<Colecao> colecoes)
        {

            InitializeComponent();
            ExploradorDeArquivos = exploradorDeArquivos;

            // For each collection, the tree is built first. CarregarListaDeArquivos is then called
            // with no sender, which appends all of the collection's image files that have OCR.
            foreach (Colecao colecao in colecoes)
            {
                CarregarColecao(colecao);
                CarregarListaDeArquivos(colecao);
                ColecoesMarcadas.Add(colecao);
            }


            // IconeJanela and Topo are resource keys that ChromelessWindow_Loaded reads, so they
            // must be set before the window loads.
            this.TituloJanela = Lang.Label("Pesquisar_OCR");
            this.IconeJanela = "ExploradorArquivos";
            this.Topo = "Topo_Explorador_Arquivos";


            // The "as" cast leaves CorJanela null if the resource is missing or is not a
            // SolidColorBrush.
            this.CorJanela = System.Windows.Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            this.Background = this.CorJanela;

        }


        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Adds one tree item for the collection, with an evidence item under it for each of its
        /// evidences. The Tag on each item holds the entity, and each checkbox is wired to the
        /// matching handler.
        /// </summary>
        private void CarregarColecao(Colecao colecao)
        {
            TreeViewItem tviColecaoCarregada = null;

            // Dispatcher.Invoke runs synchronously, so tviColecaoCarregada is already assigned
            // when the evidence loop below adds children to it.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() => //chama a Thread Principal
            {
                tviColecaoCarregada = new TreeViewItem();

                tviColecaoCarregada.Header = new UCCheckBoxColecoes(
                    colecao,
                    new RoutedEventHandler(Checkbox_Checked)
                );
                tviColecaoCarregada.Padding = new Thickness(5);
                tviColecaoCarregada.IsExpanded = true;
                tviColecaoCarregada.Tag = colecao;
                tviColecaoCarregada.MouseLeftButtonUp += tviColecao_MouseLeftButtonUp;
                tvColecaoEvidencias.Items.Add(tviColecaoCarregada);
            }));

            foreach (Evidencia evidencia in colecao.Evidencias)
            {
                // Stamps each evidence with the guid of the collection it was loaded under.
                evidencia.Colecao = colecao.EntidadeColecao.Guid;
                TreeViewItem tviEvidencia = null;

                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() => //chama a Thread Principal
                {
                    tviEvidencia = new TreeViewItem();

                    tviEvidencia.Header = new UCCheckBoxEvidencias(
                        colecao,
                        evidencia,
                        new RoutedEventHandler(CheckboxEvidencia_Checked)
                    );
                    tviEvidencia.Padding = new Thickness(5);
                    tviEvidencia.IsExpanded = true;
                    tviEvidencia.Tag = evidencia;
                    tviEvidencia.MouseLeftButtonUp += tviEvidencia_MouseLeftButtonUp;
                    tviColecaoCarregada.Items.Add(tviEvidencia);
                }));
            }
        }

        /// <summary>
        /// Builds the folder tree depth first. Each directory gets an item tagged with a
        /// DiretorioEvidencia for the given collection and evidence, and the method then recurses
        /// into that directory's own subdirectories on disk.
        /// </summary>
        private void MontarDiretoriosFilhos(string[] subDiretorios, TreeViewItem tviPai, string colecao, string evidencia)
        {
            foreach (string diretorio in subDiretorios)
            {
                DiretorioEvidencia diretorioEvidencia = new DiretorioEvidencia(colecao, evidencia, diretorio);
                DirectoryInfo diretorioInfo = new DirectoryInfo(diretorio);
                TreeViewItem tviDiretorios = new TreeViewItem();

                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() => //chama a Thread Principal
                {
                    tviDiretorios.Header = new UCTreeviewItemHeader(diretorioInfo.Name, "Pasta");
                    tviDiretorios.Padding = new Thickness(2);
                    tviDiretorios.IsSelected = true;
                    tviDiretorios.Tag = diretorioEvidencia;
                    tviDiretorios.MouseLeftButtonUp += tviDiretorios_MouseLeftButtonUp;
                    tviPai.Items.Add(tviDiretorios);
                }));


                // The disk is read outside the dispatcher call; only the tree changes run on the
                // UI thread.
                string[] subSubDiretorios = Directory.GetDirectories(diretorio);


                MontarDiretoriosFilhos(subSubDiretorios, tviDiretorios, colecao, evidencia);
            }
        }

        /// <summary>
        /// Appends to arquivosEvidencia the files of this item's evidence whose Diretorio equals
        /// the item's path, then does the same for every child item. A whole folder subtree is
        /// gathered into one list.
        /// </summary>
        private void PopularListaDeArquivosDoDiretorio(TreeViewItem tviDiretorio, List<ArquivoEvidencia> arquivosEvidencia, Colecao colecao)
        {
            DiretorioEvidencia diretorio = tviDiretorio.Tag as DiretorioEvidencia;
            // First throws if the item's evidence guid is not among the collection's evidences. A
            // child item without a DiretorioEvidencia tag leaves diretorio null and fails here.
            var evidencia = colecao.Evidencias.First(e => e.EntidadeEvidencia.Guid == diretorio.Evidencia);
            arquivosEvidencia.AddRange(evidencia.ArquivosDaEvidencia.Where(arq => arq.Diretorio == diretorio.CaminhoDiretorio));

            foreach (var subDiretorio in tviDiretorio.Items.OfType<TreeViewItem>())
            {
                PopularListaDeArquivosDoDiretorio(subDiretorio, arquivosEvidencia, colecao);
            }
        }

        /// <summary>
        /// Keeps ListaDeArquivos in step with the checkboxes. Only files with Categoria.Imagem and
        /// a non-null OCR are ever added or removed, so an empty-string OCR still counts.
        /// </summary>
        private void CarregarListaDeArquivos(Colecao colecao = null, Evidencia evidencia = null, object? sender = null)
        {
            if (sender != null) // Chamado por um Checkbox; se der null, adicionando todos os arquivos da coleção à lista principal
            {
                CheckBox checkbox = sender as CheckBox;
                if (checkbox.IsChecked == false) // Se o Checkbox não estiver marcado, remover os arquivos; se estiver marcado, adicionar
                {
                    // The checkbox sits inside either a collection control or an evidence control,
                    // so exactly one of these casts is expected to be non-null.
                    UCCheckBoxColecoes colecoesCheck = checkbox.Parent as UCCheckBoxColecoes;
                    UCCheckBoxEvidencias evidenciasCheck = checkbox.Parent as UCCheckBoxEvidencias;

                    List<ArquivoEvidencia> arquivosParaRemover = new List<ArquivoEvidencia>();

                    if (colecoesCheck != null)
                    {
                        // Unticking a collection also unticks its evidence checkboxes and disables
                        // them, so they cannot be ticked on their own while the collection is off.
                        foreach (var item in (((TreeViewItem)colecoesCheck.Parent).Items).OfType<TreeViewItem>())
                        {
                            (((UCCheckBoxEvidencias)item.Header).cbEvidencias).IsChecked = false;
                            (((UCCheckBoxEvidencias)item.Header).cbEvidencias).IsEnabled = false;
                        }
                        // Gathers the matching files of every evidence in the collection for
                        // removal.
                        arquivosParaRemover.AddRange(
                            colecoesCheck.Colecao.Evidencias.SelectMany(
                                x => x.ArquivosDaEvidencia.Where(
                                    y => y.Categoria == Categoria.Imagem && y.OCR != null
                                    )
                                ).ToList());
                    }
                    else
                    {
                        arquivosParaRemover.AddRange(evidenciasCheck.Evidencia.ArquivosDaEvidencia.Where(x => x.Categoria == Categoria.Imagem && x.OCR != null).ToList());
                    }

                    // List.Remove drops one occurrence per call and does nothing for a file that
                    // is not in the list.
                    foreach (ArquivoEvidencia arq in arquivosParaRemover)
                    {
                        ListaDeArquivos.Remove(arq);
                    }
                    // List<T> raises no change notifications, so ItemsSource is cleared and set
                    // again to make the ListBox rebuild from the same instance.
                    lbArquivos.ItemsSource = null;
                    lbArquivos.ItemsSource = ListaDeArquivos;
                }
                else
                {
                    UCCheckBoxColecoes colecoesCheck = checkbox.Parent as UCCheckBoxColecoes;
                    UCCheckBoxEvidencias evidenciasCheck = checkbox.Parent as UCCheckBoxEvidencias;

                    List<ArquivoEvidencia> arquivosParaAdicionar = new List<ArquivoEvidencia>();
                    if (colecoesCheck != null)
                    {
                        // Ticking a collection ticks and re-enables all of its evidence
                        // checkboxes. Their handlers add each evidence's files, so the add below
                        // skips files already in the list.
                        foreach (var item in (((TreeViewItem)colecoesCheck.Parent).Items).OfType<TreeViewItem>())
                        {
                            (((UCCheckBoxEvidencias)item.Header).cbEvidencias).IsChecked = true;
                            (((UCCheckBoxEvidencias)item.Header).cbEvidencias).IsEnabled = true;
                        }
                        arquivosParaAdicionar.AddRange(
                            colecoesCheck.Colecao.Evidencias.SelectMany(
                                x => x.ArquivosDaEvidencia.Where(
                                    y => y.Categoria == Categoria.Imagem && y.OCR != null
                                    )
                                ).ToList());
                    }
                    else
                    {
                        arquivosParaAdicionar.AddRange(evidenciasCheck.Evidencia.ArquivosDaEvidencia.Where(x => x.Categoria == Categoria.Imagem && x.OCR != null).ToList());
                    }

                    // The Contains check stops a file from being listed twice when it is added by
                    // both the collection and the evidence handlers.
                    foreach (ArquivoEvidencia arq in arquivosParaAdicionar)
                    {
                        if (!ListaDeArquivos.Contains(arq))
                            ListaDeArquivos.Add(arq);
                    }

                    lbArquivos.ItemsSource = null;
                    lbArquivos.ItemsSource = ListaDeArquivos;
                }
            }
            else
            {

                List<ArquivoEvidencia> arquivos = new List<ArquivoEvidencia>();

                // Constructor path: all matching files of the collection are appended with no
                // duplicate check.
                arquivos = colecao.Evidencias.SelectMany(
                    x => x.ArquivosDaEvidencia.Where(
                        y => y.Categoria == Categoria.Imagem && y.OCR != null
                        )
                    ).ToList();

                ListaDeArquivos.AddRange(arquivos);

                lbArquivos.ItemsSource = ListaDeArquivos;
            }
        }

        /// <summary>
        /// Highlights the search term in yellow in rtbDados. It first clears all formatting, then
        /// walks the document one context position at a time. At each text run it finds the first
        /// case-insensitive match and paints a range of the term's length starting there. An empty
        /// term returns before anything is cleared.
        /// </summary>
        private void DestacarPalavraNoTexto(string palavra)
        {
            if (string.IsNullOrEmpty(palavra)) return;
            TextPointer start = rtbDados.Document.ContentStart;
            TextPointer end = rtbDados.Document.ContentEnd;

            TextRange allText = new TextRange(start, end);
            allText.ClearAllProperties(); // Limpa formatações anteriores

            // Both sides are lower-cased, so "Nota" matches "NOTA FISCAL".
            string lowerPalavra = palavra.ToLower();

            TextPointer p = rtbDados.Document.ContentStart;
            while (p.CompareTo(rtbDados.Document.ContentEnd) <= 0)
            {
                if (p.CompareTo(rtbDados.Document.ContentEnd) == 0)
                    break;

                // GetTextInRun returns only the text up to the next element boundary, so a term
                // split across two runs is not found.
                int index = p.GetTextInRun(LogicalDirection.Forward).ToLower().IndexOf(lowerPalavra);
                if (index >= 0)
                {
                    // Moves p to the match start. From there, GetNextContextPosition goes to the
                    // end of that run, and the scan continues with the following run.
                    p = p.GetPositionAtOffset(index);
                    if (p != null)
                    {
                        TextPointer end2 = p.GetPositionAtOffset(lowerPalavra.Length);
                        TextRange palavraRange = new TextRange(p, end2);
                        palavraRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
                    }
                }

                p = p.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

        /// <summary>
        /// Expects textoPesquisa already lower-cased, since it is compared with lower-cased OCR
        /// text and names.
        /// </summary>
        private void FiltrarArquivosNaLista(string textoPesquisa)
        {
            lbArquivos.ItemsSource = null;

            List<ArquivoEvidencia> arquivosParaMostrar = new List<ArquivoEvidencia>();

            if (tbPesquisaArquivos.Text == null)
                lbArquivos.ItemsSource = ListaDeArquivos;

            // Files whose OCR text matches come first, followed by files whose name matches.
            arquivosParaMostrar = ListaDeArquivos.Where(x => x.OCR.ToLower().Contains(textoPesquisa)).ToList();
            arquivosParaMostrar.AddRange(ListaDeArquivos.Where(x => x.Nome.ToLower().Contains(textoPesquisa)));

            lbArquivos.ItemsSource = arquivosParaMostrar;
            // Selecting the first result raises SelectionChanged, which fills the detail pane.
            // With no results, the index stays -1.
            lbArquivos.SelectedIndex = 0;
            // The in-text search box takes priority over the file search box as the term to
            // highlight.
            DestacarPalavraNoTexto(!string.IsNullOrEmpty(tbPesquisaTexto.Text) ? tbPesquisaTexto.Text : tbPesquisaArquivos.Text);
        }

        /// <summary>
        /// Rebuilds the detail pane for the selected file: its path, a text paragraph and its
        /// picture. With no selection, it empties the pane and hides the open button.
        /// </summary>
        private void AtualizarConteudo()
        {
            RichTextBoxHelper.LimparTexto(rtbDados);
            ArquivoEvidencia? arquivo = lbArquivos.SelectedItem as ArquivoEvidencia;
            btnAbrir.Visibility = Visibility.Visible;

            if (arquivo == null)
            {
                imgArquivo.Source = null;
                rtbDados.AppendText(string.Empty);
                btnAbrir.Visibility = Visibility.Collapsed;
                return;
            }

            RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Caminho"), arquivo.Caminho, 7);
            // A null OCR shows the not-processed message and an empty string shows the no-text
            // message. Files listed from the directory tree are not filtered on OCR, so null can
            // reach here.
            if (arquivo.OCR == null)
            {
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Texto"), Lang.Message("OCR_nao_foi_processado"), 7);
            }
            else if (arquivo.OCR == "")
            {
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Texto"), Lang.Message("Nenhum_texto_encontrado_neste_arquivo"), 7);
            }
            else
            {
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Texto"), arquivo.OCR, 7);
            }

            // The picture is loaded from the file path. btnAbrir_Click and the image double-click
            // later read this same path back from the image's UriSource.
            imgArquivo.Source = ImagemHelper.imagemBitmapDeUriString(arquivo.Caminho);
        }

        /// <summary>
        /// Opens the displayed file with an external program, using the path taken from the image
        /// source. With no image shown, the cast or UriSource access throws, and the error is shown
        /// in a message box.
        /// </summary>
        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoHelper.AbrirArquivosExternamente(((BitmapImage)imgArquivo.Source).UriSource.OriginalString, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Event Handlers ]

        /// <summary>
        /// Runs the file search with the lower-cased text from tbPesquisaArquivos.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(tbPesquisaArquivos.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_texto_para_pesquisar_nos_arquivos"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    // An empty search clears the selection and the detail pane, then shows the
                    // full master list again.
                    lbArquivos.SelectedItem = null; AtualizarConteudo(); lbArquivos.ItemsSource = ListaDeArquivos;
                    return;
                }

                string textoPesquisa = tbPesquisaArquivos.Text;

                FiltrarArquivosNaLista(textoPesquisa.ToLower());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lists the image files of the clicked folder and of all its subfolders in the tree.
        /// ColecaoSelecionada is set to the folder's collection.
        /// </summary>
        private void tviDiretorios_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            this.ColecaoSelecionada = null;

            TreeViewItem TVI = sender as TreeViewItem;
            DiretorioEvidencia diretorio = TVI.Tag as DiretorioEvidencia;
            var colecao = Ambiente.Colecoes.First(c => c.EntidadeColecao.Guid == diretorio.Colecao);
            this.ColecaoSelecionada = colecao;
            var evidencia = colecao.Evidencias.First(j => j.EntidadeEvidencia.Guid == diretorio.Evidencia);

            // The collection lookups above run before this check, so ColecaoSelecionada is updated
            // even when the item is not selected.
            if (!TVI.IsSelected) return;
            List<ArquivoEvidencia> arquivosDaEvidencia = new List<ArquivoEvidencia>();
            arquivosDaEvidencia.AddRange(evidencia.ArquivosDaEvidencia.Where(arq => arq.Diretorio == diretorio.CaminhoDiretorio));

            foreach (var subDiretorio in TVI.Items.OfType<TreeViewItem>())
            {
                PopularListaDeArquivosDoDiretorio(subDiretorio, arquivosDaEvidencia, colecao);
            }

            lbArquivos.ItemsSource = null;
            // Only Categoria.Imagem is filtered here, so files whose OCR is null can appear;
            // AtualizarConteudo handles that case.
            lbArquivos.ItemsSource = arquivosDaEvidencia.Where(img => img.Categoria == Categoria.Imagem);
        }

        /// <summary>
        /// Same behaviour as the search button, but only on Enter and only while the box has focus.
        /// </summary>
        private void tbPesquisaArquivos_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (!(sender as TextBox).IsFocused) return;
                if (!e.Key.Equals(Key.Enter)) return;

                if (string.IsNullOrEmpty(tbPesquisaArquivos.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_texto_para_pesquisar_nos_arquivos"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    lbArquivos.SelectedItem = null; AtualizarConteudo(); lbArquivos.ItemsSource = ListaDeArquivos;
                    return;
                }
                string textoPesquisa = tbPesquisaArquivos.Text;

                FiltrarArquivosNaLista(textoPesquisa.ToLower());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-highlights on every keystroke, within the text already shown for the selected file.
        /// </summary>
        private void tbPesquisaTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                DestacarPalavraNoTexto(tbPesquisaTexto.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A double-click on the picture opens the file externally, the same way as btnAbrir.
        /// </summary>
        private void imgArquivo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount == 2)
                {
                    ArquivoHelper.AbrirArquivosExternamente(((BitmapImage)imgArquivo.Source).UriSource.OriginalString, false);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Resetting ItemsSource to null raises this event with no selection, which returns early.
        /// The previous content stays until a new file is selected.
        /// </summary>
        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lbArquivos.SelectedItem == null) return;
                AtualizarConteudo();
                // Highlighting runs after AtualizarConteudo so that it applies to the newly
                // inserted text.
                DestacarPalavraNoTexto(!string.IsNullOrEmpty(tbPesquisaTexto.Text) ? tbPesquisaTexto.Text : tbPesquisaArquivos.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shared by tick and untick of a collection checkbox. The sender's IsChecked decides
        /// whether files are added or removed. Exceptions are caught and dropped without a message.
        /// </summary>
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarListaDeArquivos(null, null, sender);
            }
            catch (Exception)
            {
            }
        }

        private void CheckboxEvidencia_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarListaDeArquivos(null, null, sender);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Builds the top bar from a ribbon control that shows only the icon and background image.
        /// These come from the resource keys in IconeJanela and Topo, and a missing key leaves the
        /// image null.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas);

                ribbon.CorJanela = CorJanela;
                ribbon.ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource;
                ribbon.ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource;
                // The ribbon and tab areas are hidden because this window has no tabs.
                ribbon.gridRibbon.Visibility = Visibility.Collapsed;
                ribbon.gridAbas.Visibility = Visibility.Collapsed;
                ribbon.gridIcone.Height = 40;
                ribbon.ImgBackground.Width = 400;

                this.borderTopo.Child = ribbon;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tviColecao_MouseLeftButtonUp(object sender, RoutedEventArgs e){}

        private void tviEvidencia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The sender is the StackPanel of a list entry, and its DataContext is that entry's file.
        /// e.Handled stops the click from bubbling to the GroupBox handler below.
        /// </summary>
        private void lbArquivos_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                string caminho = ((ArquivoEvidencia)((StackPanel)sender).DataContext).Caminho;
                FileInfo arquivoInfo = new FileInfo(caminho);

                // The path is normalized through FileInfo.FullName and matched against the
                // explorer's own file entries. First throws if none matches, and the error is
                // shown below.
                ArquivoEvidencia arquivoSelecionado = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == arquivoInfo.FullName);

                this.ExploradorDeArquivos.MontarMenuDeContexto(arquivoSelecionado, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the context menu for the currently selected file. With nothing selected, the path
        /// access throws and the error is shown in a message box.
        /// </summary>
        private void GroupBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;

                ArquivoEvidencia selectedItem = lbArquivos.SelectedItem as ArquivoEvidencia;

                FileInfo arquivoInfo = new FileInfo(selectedItem.Caminho);

                this.ExploradorDeArquivos.MontarMenuDeContexto(selectedItem, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
