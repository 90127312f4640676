/*
 * Lists the collections of an explorer environment as checkable tree entries and lets the user
 * pick one metadata attribute name from a combo box. It then fills a grid with each file, across
 * the checked collections, whose metadata JSON has that attribute, along with the attribute's
 * value. Selecting one row shows all of that file's metadata as "name: value" paragraphs in a rich
 * text box. The export button writes that text, or one text file per row when several rows are
 * selected. Rows find their collection by matching their Evidencia value against the Guid of each
 * top-level tree item's collection, so the tree built in the constructor is the shared lookup for
 * details and export. Checking or unchecking a collection clears the attribute choice and the
 * grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Alturos.Yolo.Model;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using _solrezo.Languages;
using Syncfusion.Windows.PdfViewer;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using System.Reflection.Metadata.Ecma335;
using System.Windows.Ink;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para VisualizarMetaDados_EA.xaml
    /// </summary>
    public partial class VisualizarMetaDados_EA : ChromelessWindow
    {
        public string TituloJanela
        {
            get
            {
                return this.Title;
            }
            set
            {
                Title = value;
            }
        }
        /// <summary>
        /// Resource keys read in ChromelessWindow_Loaded to fetch the icon and top background
        /// images; the `as` casts there give null if a key does not name an ImageSource.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed on every read from CorJanela through ImagemHelper.EscurecerCor, so it follows
        /// later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return _solrezo.UTILS.ImagemHelper.EscurecerCor(this.CorJanela);
            }
        }

        /// <summary>
        /// Empty tab list handed to the header ribbon in ChromelessWindow_Loaded, whose tab and
        /// ribbon areas are collapsed there.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        public Colecao Colecao { get; set; }
        /// <summary>
        /// These default instances are replaced by the constructor arguments.
        /// </summary>
        public AmbienteExploradorDeArquivos Ambiente { get; set; } = new AmbienteExploradorDeArquivos();
        public ExploradorDeArquivos ExploradorDeArquivos { get; set; } = new ExploradorDeArquivos();
        public List<Evidencia> Evidencias { get; set; } = new List<Evidencia>();
        /// <summary>
        /// Flat list of evidence files, filled at construction and grown or shrunk as collections
        /// are checked or unchecked; being a List, it accepts repeated entries.
        /// </summary>
        public List<ArquivoEvidencia> ArquivoDeEvidencias { get; set; } = new List<ArquivoEvidencia>();
        /// <summary>
        /// Keys are the attribute names offered in the filter combo box.
        /// </summary>
        public Dictionary<string, Hashtable> MetadadosDisponiveis { get; set; } = new Dictionary<string, Hashtable>();
        public List<Colecao> ColecoesMarcadas { get; set; } = new List<Colecao>();
        /// <summary>
        /// Rebuilt from scratch on every filter change and bound as the grid's source.
        /// </summary>
        public List<ItemMetadados> MetadadosFiltrados { get; set; } = new List<ItemMetadados>();

        public VisualizarMetaDados_EA
            (
                ExploradorDeArquivos exploradorDeArquivos,
                AmbienteExploradorDeArquivos ambiente, 
                Dictionary<string, Hashtable> metaDadosDisponiveis
            )
        {
            // Must run first so that named controls such as tvColecaoEvidencias and
            // cbMetadadosDisponiveis exist before the loop below fills them.
            InitializeComponent();
            this.TituloJanela = Lang.Label("Explorar_Metadados");
            this.IconeJanela = "ExploradorArquivos";
            this.Topo = "Topo_Explorador_Arquivos";
            // Gives null if the resource is missing or not a SolidColorBrush; the same brush
            // becomes the background and the ribbon colour.
            this.CorJanela = System.Windows.Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            this.Background = CorJanela;

            Ambiente = ambiente;
            ExploradorDeArquivos = exploradorDeArquivos;
            MetadadosDisponiveis = metaDadosDisponiveis;

            // Each collection gets a tree entry, which later serves as the row-to-collection
            // lookup; its files are added to ArquivoDeEvidencias, and it is recorded in
            // ColecoesMarcadas.
            foreach (Colecao collection in Ambiente.Colecoes)
            {
                this.CarregarColecao(collection);
                this.ListaDeArquivos(collection);
                this.GetDadosDoArquivo(collection.Evidencias);
                ColecoesMarcadas.Add(collection);
            }
            // The grid stays empty until an attribute is chosen.
            CarregarListaDeFiltrosDeMetadados();
        }

        private void CarregarListaDeFiltrosDeMetadados()
        {
            // The query is deferred, so the combo box enumerates the dictionary keys when it
            // binds; ordering uses the default culture-aware string comparison.
            cbMetadadosDisponiveis.ItemsSource = MetadadosDisponiveis.Keys.Cast<string>().OrderBy(x => x.ToString());
        }

        /// <summary>
        /// Appends every file of every evidence, with no category filter.
        /// </summary>
        private void GetDadosDoArquivo(List<Evidencia> evidencias)
        {
            foreach (Evidencia evi in evidencias)
            {
                ArquivoDeEvidencias.AddRange(evi.ArquivosDaEvidencia);
            }
        }

        /// <summary>
        /// Exporta os metadados do arquivo selecionado para um arquivo txt, onde o mesmo será salvo no endereço selecionado pelo usuário.
        /// </summary>
        /// <param name="arquivoSelecionado">Arquivo selecionado pelo usuário</param>
        private void ExportarMetadadosDoArquivoSelecionado(string arquivoSelecionado)
        {
            // Exports the rich text exactly as shown, that is, the "name: value" lines written for
            // the single selected row; the text stays selected afterwards.
            rchDetalhesArquivo.SelectAll();
            String fileContent = rchDetalhesArquivo.Selection.Text; //Obtem o conteudo da RichTextBox

            //Salvando o arquivo txt com os metadados do arquivo selecionado
            var saveDialog = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = Lang.Label("Arquivo_de_Texto"),
                DefaultExt = "txt",
                Title = Lang.Label("Exportar"),
            };

            string NomeDoArquivo;

            // ShowDialog returns a nullable bool; Cancel or closing the dialog gives a non-true
            // result, so nothing is written.
            if (saveDialog.ShowDialog() != true)
                return;
            NomeDoArquivo = saveDialog.FileName;

            // Puts a header with the file path and the current time above the exported lines,
            // separated by a blank line.
            fileContent = Lang.Label("Metadados_exportados_do_arquivo_P0_em_P1", arquivoSelecionado, System.DateTime.Now.ToString()) + "\n\n" + fileContent;

            // WriteAllText replaces any existing file at the chosen path.
            File.WriteAllText(NomeDoArquivo, fileContent);

            CbMessageBox.Show(Lang.Message("Arquivo_exportado_com_sucesso"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);                        
            
        }

        /// <summary>
        /// Writes one text file per selected row into a folder the user picks, building each text
        /// from the collection's metadata JSON, since for a multi-selection the rich text box only
        /// shows a count.
        /// </summary>
        private void ExportarMetadadosDeMultiplosArquivos()
        {
            string fileContent = string.Empty, pathDeSalvamento = string.Empty;
            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

                if (result != System.Windows.Forms.DialogResult.OK)
                    return;

                pathDeSalvamento = folderBrowserDialog.SelectedPath;
            }

            // Also stops when the dialog returns OK with an empty path.
            if (string.IsNullOrEmpty(pathDeSalvamento))
                return;

            HashSet<string> caminhosUsados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ItemMetadados item in dtMetadadosArquivos.SelectedItems.OfType<ItemMetadados>())
            {
                // Each selected row gets its own file in the chosen folder, named from the
                // localized "Metadados" label, an underscore and the last path segment after '\'.
                // A file "C:\ev\IMG_01.jpg" becomes "Metadados_IMG_01.jpg.txt". Two selected rows
                // with the same file name from different folders get a numeric suffix, so
                // neither overwrites the other.
                string pathDoArquivo = Path.Combine(pathDeSalvamento, Lang.Label("Metadados") + "_" + item.Arquivo.Split('\\').Last());
                string pathBase = pathDoArquivo;
                // Add returns false for a path already used in this run, so the loop tries
                // pathBase_1, pathBase_2 and so on; a second "x.jpg" row becomes
                // "Metadados_x.jpg_1". The set covers only this export, so files already in the
                // folder are overwritten.
                for (int i = 1; !caminhosUsados.Add(pathDoArquivo); i++)
                    pathDoArquivo = pathBase + "_" + i;
                fileContent = MontarTextoDeMetadados(item);
                
                // The ".txt" extension is added after the duplicate check, so that check compares
                // names without it.
                File.WriteAllText(pathDoArquivo + ".txt", fileContent); //Salvando o arquivo txt com os metadados do arquivo selecionado
            }

            CbMessageBox.Show(Lang.Message("Arquivos_exportados_com_sucesso"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }

        /// <summary>
        /// Uses the same layout as the single export: a header, a blank line, then one "key: value"
        /// line per JSON property of the file, in the object's property order.
        /// </summary>
        private string MontarTextoDeMetadados(ItemMetadados item)
        {
            string textoDeMetadados = Lang.Label("Metadados_exportados_do_arquivo_P0_em_P1", item.Arquivo, System.DateTime.Now.ToString("G", CultureInfo.CurrentCulture));
            textoDeMetadados += "\n\n";
            // item.Evidencia carries a collection Guid here; GetDispositivoOrigemDoArquivo maps it
            // to the collection, whose MetadadosDosArquivos is keyed by file path.
            foreach (KeyValuePair<String, JToken> atributo in GetDispositivoOrigemDoArquivo(item.Evidencia).MetadadosDosArquivos[item.Arquivo]) //Obtendo os metadados do arquivo selecionado
            {
                textoDeMetadados += $"{atributo.Key}: {atributo.Value}\n";
            }
            return textoDeMetadados;
        }

        /// <summary>
        /// Searches the top-level tree items, whose headers are the collection checkboxes, for the
        /// collection whose EntidadeColecao.Guid equals the given value. If none matches,
        /// FirstOrDefault gives null and reading .Colecao throws, which the export button's catch
        /// reports.
        /// </summary>
        private Colecao GetDispositivoOrigemDoArquivo(string evidencia)
        {
            return tvColecaoEvidencias.Items.OfType<TreeViewItem>().Select(x => x.Header as UCCheckBoxColecoes).FirstOrDefault(x => x != null && (x.Colecao.EntidadeColecao).Guid == evidencia).Colecao;
        }

        /// <summary>
        /// Carrega os dados de uma determinada coleção no TreeView, onde mostra inicialmente a coleção e as evidencias dela
        /// </summary>
        /// <param name="colecao">uma determinada coleção</param>
        private void CarregarColecao(Colecao colecao)
        {
            // Dispatcher.Invoke runs the delegate synchronously on the UI thread, so the item is
            // in the tree when the method returns, whatever thread calls it.
            TreeViewItem tviColecaoCarregada = null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                tviColecaoCarregada = new TreeViewItem();
                // Checking or unchecking this header calls Checkbox_Checked, which updates the
                // file list.
                tviColecaoCarregada.Header = new UCCheckBoxColecoes(colecao, Checkbox_Checked); //Montando a coleção
                tviColecaoCarregada.Padding = new Thickness(5);
                tviColecaoCarregada.IsExpanded = true;
                // dtMetadadosArquivos_SelectionChanged reads this Tag to find a row's collection.
                tviColecaoCarregada.Tag = colecao;

                #region Eventos da treeview
                tviColecaoCarregada.MouseLeftButtonUp += new MouseButtonEventHandler(tviColecao_MouseLeftButtonUp);
                #endregion

                tvColecaoEvidencias.Items.Add(tviColecaoCarregada);
            }));
        }

        /// <summary>
        /// Routes checkbox changes to ListaDeArquivos; any exception raised there is discarded
        /// without a message.
        /// </summary>
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender != null)
                    ListaDeArquivos(null, sender);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Has two call forms. With a sender, a tree checkbox, it adds or removes that collection's
        /// image files depending on the checkbox state. With only a collection, as the constructor
        /// calls it, it adds that collection's image files. Both forms clear the grid.
        /// </summary>
        private void ListaDeArquivos(Colecao colecao = null, object sender = null)
        {
            if (sender != null)
            {

                // The checkbox's Parent is expected to be a UCCheckBoxColecoes, which supplies the
                // collection.
                CheckBox chk = sender as CheckBox;

                if (chk.IsChecked == false)
                {
                    dtMetadadosArquivos.ItemsSource = null;
                    //remove os arquivos da coleção que foi removida
                    foreach (ArquivoEvidencia arq in ((chk.Parent as UCCheckBoxColecoes).Colecao.Evidencias).SelectMany(x => x.ArquivosDaEvidencia.Where(y => y.Categoria == Categoria.Imagem)).ToList())
                    {
                        // List.Remove drops only the first equal entry, so a file present twice
                        // keeps one copy.
                        ArquivoDeEvidencias.Remove(arq);
                    }
                    // Clearing the combo selection raises cbMetadadosDisponiveis_SelectionChanged
                    // with no item, which resets MetadadosFiltrados to an empty list; the user
                    // picks an attribute again to see rows for the new set of checked collections.
                    cbMetadadosDisponiveis.SelectedItem = null;
                    dtMetadadosArquivos.ItemsSource = null;
                    return;
                }

                dtMetadadosArquivos.ItemsSource = null;

                foreach (ArquivoEvidencia arq in (chk.Parent as UCCheckBoxColecoes).Colecao.Evidencias.SelectMany(x => x.ArquivosDaEvidencia.Where(y => y.Categoria == Categoria.Imagem)).ToList())
                {
                    ArquivoDeEvidencias.Add(arq);
                }
                 cbMetadadosDisponiveis.SelectedItem = null;
                dtMetadadosArquivos.ItemsSource = null;
            }
            else
            {
                // Only files with Categoria.Imagem are taken.
                List<ArquivoEvidencia> ListaColecao = colecao.Evidencias.SelectMany(x => x.ArquivosDaEvidencia.Where(y => y.Categoria == Categoria.Imagem)).ToList();

                ArquivoDeEvidencias.AddRange(ListaColecao);
                dtMetadadosArquivos.ItemsSource = null;
            }
        }

        /// <summary>
        /// Função responsável por montar de forma recursiva os diretorios e subdiretorios das Evidencias
        /// </summary>
        private void MontarDiretoriosFilhos(string[] subDiretorios, TreeViewItem tviPai, string colecao, string evidencia)
        {
            // Works depth-first: each subdirectory's tree item is added under tviPai before its
            // own subdirectories are read from disk and placed under it. An empty array ends the
            // recursion.
            foreach (string caminho in subDiretorios)
            {
                DiretorioEvidencia diretorioEvidencia = new DiretorioEvidencia(colecao, evidencia, caminho);
                DirectoryInfo directoryInfo = new DirectoryInfo(caminho);
                TreeViewItem tviDiretorios = null;

                // Because Invoke is synchronous, tviDiretorios is assigned before it is passed
                // down as the next parent.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    tviDiretorios = new TreeViewItem();
                    tviDiretorios.Header = new UCTreeviewItemHeader(directoryInfo.Name, "Pasta"); //Montando o diretorio
                    tviDiretorios.Padding = new Thickness(2);
                    tviDiretorios.IsSelected = true;
                    tviDiretorios.Tag = diretorioEvidencia;

                    #region Eventos do TreeView
                    tviDiretorios.MouseLeftButtonUp += new MouseButtonEventHandler(tviDiretorios_MouseLeftButtonUp);
                    #endregion

                    tviPai.Items.Add(tviDiretorios);
                }));

                string[] SubDirs = Directory.GetDirectories(caminho);

                MontarDiretoriosFilhos(SubDirs, tviDiretorios, colecao, evidencia);
            }
        }

        /// <summary>
        /// Verifica recursivamente o diretorio pai e seus filhos e coloca os arquivos de cada diretorio na lista
        /// </summary>
        private void PopularListaDeArquivosDoDiretorio(TreeViewItem tviDiretorio, List<ArquivoEvidencia> arquivosEvidencia, Colecao colecao)
        {
            // The Tag must be a DiretorioEvidencia, as set in MontarDiretoriosFilhos; its
            // Evidencia Guid selects the evidence, and First throws if no evidence of the
            // collection matches.
            DiretorioEvidencia diretorioEvidencia = tviDiretorio.Tag as DiretorioEvidencia;
            Evidencia ev = colecao.Evidencias.First(e => (e.EntidadeEvidencia).Guid == diretorioEvidencia.Evidencia);

            // Compares the file's directory with this folder's path as exact strings, so only
            // files directly inside it are added; files in subfolders come from the recursion
            // below.
            arquivosEvidencia.AddRange(ev.ArquivosDaEvidencia.Where(arq => arq.Diretorio == diretorioEvidencia.CaminhoDiretorio)); //adiciona sem a restricao de Imagem

            // Recurses into child tree items, so a folder's files are listed before those of its
            // subfolders.
            foreach (TreeViewItem tviItem in tviDiretorio.Items.OfType<TreeViewItem>())
            {
                PopularListaDeArquivosDoDiretorio(tviItem, arquivosEvidencia, colecao);
            }
        }

        #region foda
        /// <summary>
        /// Popula o RichTextBox com as informações do arquivo selecionado retiradas do JSON de metadados do arquivo
        /// </summary>
        /// <param name="jAtributos">Objeto JSON com os atributos retirados sobre o arquivo selecionado</param>
        private void PreencherDetalhesDoArquivo(JObject jAtributos)
        {

            // Visits properties in JSON order; JToken.ToString writes nested objects and arrays as
            // JSON text.
            foreach (KeyValuePair<String, JToken> atributo in jAtributos) //Obtendo os metadados do arquivo selecionado
            {
                string nomeAtributo = atributo.Key;

                InserirParagrafo(nomeAtributo, atributo.Value.ToString());
            }

        }

        /// <summary>
        /// Insere uma nova linha no rchDetalhesArquivo
        /// </summary>
        private void InserirParagrafo(string nomeAtributo, string valorAtributo)
        {
            // Sets LineHeight 7 to keep lines tight, and writes the name in bold followed by the
            // plain value. It only appends, so callers clear the document first.
            Paragraph paragrafoNovo = new Paragraph();
            paragrafoNovo.LineHeight = 7;
            paragrafoNovo.Inlines.Add(new Bold(new Run(nomeAtributo + ": "))); ;

            paragrafoNovo.Inlines.Add(valorAtributo);

            rchDetalhesArquivo.Document.Blocks.Add(paragrafoNovo);
        }

        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up the icon and background by the resource keys set in the constructor.
            UCRibbonAreaAbas univGrid = new UCRibbonAreaAbas(this.abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
            };

            // Leaves only the icon strip and the background image visible.
            univGrid.gridRibbon.Visibility = Visibility.Collapsed;
            univGrid.gridAbas.Visibility = Visibility.Collapsed;
            univGrid.gridIcone.Height = 40;

            univGrid.ImgBackground.Width = 400;

            borderTopo.Child = univGrid;
        }

        private void dtMetadadosArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Replacing the whole selection with an empty string clears the previous details
            // before anything new is drawn.
            rchDetalhesArquivo.SelectAll();
            rchDetalhesArquivo.Selection.Text = "";

            if (dtMetadadosArquivos.SelectedItem != null)
            {

                // SelectedItem is non-null here, so a count other than 1 means several rows; three
                // rows show the localized "P0_itens_selecionados" text with "3" and no metadata.
                if (dtMetadadosArquivos.SelectedItems.Count != 1)
                {
                    Paragraph par = new Paragraph();
                    par.LineHeight = 7;
                    par.Inlines.Add(Lang.Label("P0_itens_selecionados", dtMetadadosArquivos.SelectedItems.Count.ToString()));
                    rchDetalhesArquivo.Document.Blocks.Add(par);
                    return;
                }

                ItemMetadados itemMetadados = dtMetadadosArquivos.SelectedItem as ItemMetadados;

                // Finds the top-level tree item whose Tag collection Guid matches the row's
                // Evidencia value.
                var Metadados = tvColecaoEvidencias.Items
                                .OfType<TreeViewItem>()
                                .FirstOrDefault(x => ((x.Tag as Colecao).EntidadeColecao).Guid == itemMetadados.Evidencia).Tag as Colecao;

                // Holds the file's metadata JSON, keyed by the row's file path.
                var teste = Metadados.MetadadosDosArquivos[itemMetadados.Arquivo] ;
                PreencherDetalhesDoArquivo(teste);
            }
        }

        private void cbMetadadosDisponiveis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Makes a new list each time, so earlier results are not kept; with no selection
                // it stays empty.
                MetadadosFiltrados = new List<ItemMetadados>();
                if (cbMetadadosDisponiveis.SelectedItem != null)
                {
                    string key = cbMetadadosDisponiveis.SelectedItem.ToString();

                    // If no collection is checked, the grid is emptied instead.
                    if (tvColecaoEvidencias.Items.OfType<TreeViewItem>()
                            .Select(x => x.Header as UCCheckBoxColecoes)
                            .Any(ck => ck.cbColecoes.IsChecked == true))
                    {
                        var listaColecoes = tvColecaoEvidencias.Items.OfType<TreeViewItem>()
                                        .Select(x => x.Header as UCCheckBoxColecoes)
                                        .Where(x => x.cbColecoes.IsChecked == true)
                                        .Select(ck => ck.Colecao)
                                        .ToList();

                        List<ItemMetadados> itensMeta;

                        foreach (var col in listaColecoes)
                        {
                            itensMeta = new List<ItemMetadados>();

                            foreach (var item in col.MetadadosDosArquivos)
                            {
                                // The JObject indexer gives null when the property is absent, so
                                // only files that have the attribute become rows. With key
                                // "Model", a file with {"Model":"X"} yields a row with value "X",
                                // and a file without it yields none.
                                if ((item.Value)[key] != null)
                                {
                                    itensMeta.Add
                                        (
                                            new ItemMetadados
                                                (
                                                item.Key.ToString(),
                                                (item.Value)[key].ToString(),
                                                (col.EntidadeColecao).Guid,
                                                col.Cor
                                                )
                                            );
                                }
                            }

                            MetadadosFiltrados.AddRange(itensMeta);
                        }


                        // Binds the grid to this list instance; the next filter change builds a
                        // new list and rebinds.
                        dtMetadadosArquivos.ItemsSource = MetadadosFiltrados;
                    }
                    else
                    {
                        dtMetadadosArquivos.ItemsSource = null;
                    }


                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show($"{ex.Message}", Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Chooses the export mode by selection size, and shows any exception from either export in
        /// a message box.
        /// </summary>
        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // se não existir nenhum item selecionado na lista de Metadados, exibe uma mensagem ao usuário e retorna
                if (dtMetadadosArquivos.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_arquivo_da_lista_para_continuar"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // se existirem arquivos selecionados, exporta os metadados 
                else if (dtMetadadosArquivos.SelectedItems.Count > 1)
                {
                    ExportarMetadadosDeMultiplosArquivos();
                }
                else
                {
                    // With exactly one row, the export uses the rich-text details shown for it.
                    ExportarMetadadosDoArquivoSelecionado(((ItemMetadados)dtMetadadosArquivos.SelectedItem).Arquivo);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show($"{ex.Message}", Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region eventos das treeView
        private void tviColecao_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {

        }

        private void tviEvidencia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {

        }

        private void tviDiretorios_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// On right-click, finds the row under the pointer, selects it and asks the explorer to
        /// build the context menu for the matching environment file.
        /// </summary>
        private void dtMetadadosArquivos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataGrid dataGrid = sender as DataGrid;

                if (dataGrid != null)
                {
                    FrameworkElement element = e.OriginalSource as FrameworkElement;
                    DataGridRow row = null;
                    // Clicks on headers or on empty space never reach a row, so the walk ends at
                    // null and nothing happens.
                    while (element != null && !(element is DataGridRow))
                    {
                        element = VisualTreeHelper.GetParent(element) as FrameworkElement;
                    }

                    if (element is DataGridRow)
                    {
                        row = (DataGridRow)element;
                    }
                    if (row != null)
                    {
                        ItemMetadados itemMetadados = (ItemMetadados)row.Item;

                        if (itemMetadados != null)
                        {
                            // Selecting the row makes the right-clicked file the current one,
                            // which raises SelectionChanged if the selection changed.
                            dataGrid.SelectedItem = itemMetadados;
                            //Popular menu de contexto
                            var arquivo = ExploradorDeArquivos.ArquivosDoAmbiente.FirstOrDefault(x => x.Caminho == itemMetadados.Arquivo);
                            ExploradorDeArquivos.MontarMenuDeContexto(arquivo, null);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show($"{ex.Message}", Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
