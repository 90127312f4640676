/*
 * Shows groups of files that share the same hash and lets the user inspect each file and open it.
 * The constructor stores the hash-to-files dictionary. The Loaded handler builds the header and
 * fills lbHashes. Picking a group fills lbArquivos and selects its first file, and that selection
 * fills the metadata panel and the preview image. Double-click and the open button launch the file
 * through the shell. Right-clicks look the file up in ExploradorDeArquivos by path to build its
 * context menu.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Media;
using System.Diagnostics;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Windows.Media;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class VisualizarHashDeArquivos_EA : ChromelessWindow
    {
        /// <summary>
        /// Each key is a hash and its list holds the files that share it. It is set once by the
        /// constructor and only read in the Loaded handler.
        /// </summary>
        private Dictionary<String, List<CompararHashes_EA.ArquivoHash>> DicionarioHashes { get; set; }
        private List<Aba> abas = new List<Aba>();
        public String TituloJanela { get { return Title; } set { Title = value; } }
        public String IconeJanela { get; set; }
        public String Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Derived from CorJanela on every read and never stored, so it follows any later change to
        /// CorJanela.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }
        public ExploradorDeArquivos ExploradorDeArquivos { get; set; }

        /// <summary>
        ///     Construtor
        /// </summary>
        public VisualizarHashDeArquivos_EA(ExploradorDeArquivos exploradorDeArquivos, Dictionary<String, List<CompararHashes_EA.ArquivoHash>> arquivosComMesmoHash)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Comparar_Hashes");
            IconeJanela = "ExploradorArquivos";
            Topo = "Topo_Explorador_Arquivos";
            // With "as", a missing resource or one that is not a SolidColorBrush gives null, and
            // Background is then null too.
            CorJanela = App.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            Background = CorJanela;
            ExploradorDeArquivos = exploradorDeArquivos;
            DicionarioHashes = arquivosComMesmoHash;
        }

        private void AbrirArquivoExternamente(String nomeArquivo)
        {

            // Returns quietly when the path no longer exists on disk.
            if (!File.Exists(nomeArquivo)) { return; }
            // UseShellExecute makes the shell open the file with the application associated with
            // its type.
            Process.Start(new ProcessStartInfo(nomeArquivo) { UseShellExecute = true });
            return;
        }

        /// <summary>
        ///     Loaded
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var UCRibbonAreaAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = App.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = App.Current.Resources[Topo] as ImageSource
                };

                // Only the icon and background strip of the header stays visible, because the
                // ribbon and tab rows are collapsed.
                UCRibbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
                UCRibbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;

                UCRibbonAreaAbas.gridIcone.Height = 40;
                UCRibbonAreaAbas.ImgBackground.Width = 400;

                borderTopo.Child = UCRibbonAreaAbas;

                lbHashes.Items.Clear();
                Int32 contador = 1;
                // Largest groups come first, so Hash001 is always a group with the most files.
                // OrderByDescending is stable, so groups of equal size keep the dictionary's
                // enumeration order.
                foreach (var kv in DicionarioHashes.OrderByDescending(x => x.Value.Count))
                {
                    Int32 quantidadeArquivos = kv.Value.Count();
                    // Counts the distinct collection colours in the group; this is the second
                    // number in the label.
                    Int32 quantidaCorUsadasArquivos = kv.Value.GroupBy(x => x.CorColecao).Count();
                    String extensoes = String.Join(",", kv.Value.Select(x => x.Arquivo.Extensao.ToLower()).Distinct().ToList());
                    // A group of three files with extensions .JPG, .jpg and .png in two colours,
                    // with contador 1, gives the Hash label followed by "001 (jpg,png)(3/2)".
                    String texto = String.Format("{0} ({1})({2}/{3})", (Lang.Label("Hash") + contador.ToString("000")), extensoes, quantidadeArquivos, quantidaCorUsadasArquivos);

                    // The Tag keeps the whole KeyValuePair, so the selection handler gets the
                    // group back without parsing the text.
                    lbHashes.Items.Add(new ListBoxItem { Content = texto, Tag=kv });
                    contador += 1;
                }
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message); }
        }

        private void lbHashes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // If nothing is selected, lbi is null and the resulting exception is shown in a
                // message box.
                ListBoxItem lbi = (ListBoxItem)lbHashes.SelectedItem;
                var hash = (KeyValuePair<String, List<CompararHashes_EA.ArquivoHash>>)lbi.Tag;
                // Keeps the text before the first "(", minus the space in front of it. "Hash001
                // (jpg)(3/2)" becomes "Hash001".
                String texto = lbi.Content.ToString().Substring(0, lbi.Content.ToString().IndexOf("(") - 1);
                // The header then reads the Arquivos label, a dash, the short label, and the full
                // hash in parentheses.
                String hashEscolhida = String.Format("{0} - {1} ({2})", Lang.Label("Arquivos"), texto, hash.Key);
                ((TextBlock)gbArquivos.Header).Text = hashEscolhida;
                lbArquivos.Items.Clear();
                foreach (var item in hash.Value)
                {
                    var runNomeArquivo = new TextBlock();
                    runNomeArquivo.FontWeight = FontWeights.Bold;
                    runNomeArquivo.Text = $"[{item.EvidenciaLetra}] {item.Arquivo.Caminho}";
                    runNomeArquivo.Tag = item;
                    // Each path is drawn in its collection colour, the same colours counted in the
                    // group label.
                    runNomeArquivo.Foreground = item.CorColecao;
                    lbArquivos.Items.Add(runNomeArquivo);
                }

                btnAbrir.Visibility = Visibility.Visible;
                // Selecting the first entry raises lbArquivos_SelectionChanged, so that file's
                // details show at once.
                lbArquivos.SelectedIndex = 0;
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message); }
        }

        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The preview and metadata are cleared before the empty-selection check, so
                // clearing the list also empties the panel. tbMetaNome keeps the last path.
                imgVisualizacao.Source = null;
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";
                btnAbrir.Visibility = Visibility.Visible;
                if (lbArquivos.SelectedItems.Count == 0) { return; }

                var runNomeArquivo = (TextBlock)lbArquivos.SelectedItem;
                var arquivoHash = runNomeArquivo.Tag as CompararHashes_EA.ArquivoHash;
                var file = new FileInfo(arquivoHash.Arquivo.Caminho);
                tbMetaNome.Text = file.FullName;

                // Each metadata entry becomes one paragraph with the key in bold, followed by its
                // value.
                var dicionario = ForenseHelper.GetMetadados(file); ;
                foreach (var item in dicionario)
                {
                    Paragraph p = new Paragraph();
                    p.LineHeight = 7; //Espaçamento entre linhas
                    p.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(item.Key.ToString() + ": ")));
                    p.Inlines.Add(new System.Windows.Documents.Run(item.Value.ToString()));

                    rtbDados.Document.Blocks.Add(p);
                }

                // Preview errors are swallowed here, so the metadata already written stays
                // visible.
                try
                {
                    switch (ExploradorCelularesHelper.GetTipoArquivo(file))
                    {
                        case TiposArquivosExploradorCelulares.Imagem:
                            imgVisualizacao.Source = ImagemHelper.imagemBitmapDeUriString(file.FullName);
                            break;
                        case TiposArquivosExploradorCelulares.Video:
                            imgVisualizacao.Source = App.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                            break;
                        case TiposArquivosExploradorCelulares.Audio:
                            imgVisualizacao.Source = App.Current.Resources["Arquivo_Audio"] as ImageSource;
                            break;
                        // Nenhum leaves the image empty, because it was already cleared above. Any
                        // type not listed gets the text icon.
                        case TiposArquivosExploradorCelulares.Nenhum:
                            break;
                        default:
                            imgVisualizacao.Source = App.Current.Resources["Arquivo_Texto"] as ImageSource;
                            break;
                    }
                }
                catch { }
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message); }
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // tbMetaNome holds the full path of the last file shown. It is not cleared when
                // the selection empties, so the button may still open that file.
                if (String.IsNullOrEmpty(tbMetaNome.Text)) { return; }
                AbrirArquivoExternamente(tbMetaNome.Text);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        private void lbArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lbArquivos.SelectedItem == null) { return; }
                // Uses the stored path as it is, while the other handlers compare
                // FileInfo.FullName.
                String nomeArquivo = ((CompararHashes_EA.ArquivoHash)((TextBlock)lbArquivos.SelectedItem).Tag).Arquivo.Caminho;
                AbrirArquivoExternamente(nomeArquivo);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message); }
        }

        private void lbArquivos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var runNomeArquivo = (TextBlock)lbArquivos.SelectedItem;
                var arquivoHash = runNomeArquivo.Tag as CompararHashes_EA.ArquivoHash;
                var file= new FileInfo(arquivoHash.Arquivo.Caminho);
                // The match is an exact string comparison against the normalized full path. When
                // no file matches, First throws InvalidOperationException and the message is shown
                // as an error.
                var item = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == file.FullName);
                ExploradorDeArquivos.MontarMenuDeContexto(item, null);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        private void StackPanel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Repeats the list right-click lookup for the panel. With no selected file, the
                // null reference is caught and reported.
                var runNomeArquivo = (TextBlock)lbArquivos.SelectedItem;
                var arquivoHash = runNomeArquivo.Tag as CompararHashes_EA.ArquivoHash;
                var file = new FileInfo(arquivoHash.Arquivo.Caminho);
                var item = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == file.FullName);
                ExploradorDeArquivos.MontarMenuDeContexto(item, null);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

    }
}
