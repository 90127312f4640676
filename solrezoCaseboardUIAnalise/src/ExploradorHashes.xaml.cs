/*
 * Window that lists groups of files sharing the same hash and lets the user inspect and open each
 * file. The constructor receives a dictionary from hash to comparison results. Loaded builds a
 * header and one list entry per group, largest first. Selecting a group fills the file list,
 * coloured by device, and selects the first file. That selection fills the metadata view and
 * preview and records the path in tbMetaNome. The open button and a double-click then use that
 * path to launch the file through the shell.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ExploradorHashes : ChromelessWindow
    {
        public String TituloJanela { get => Title; set => Title = value; }
        public String IconeJanela { get; set; }
        public String Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every access through the helper.
        /// </summary>
        public Brush _corJanelaEscura => _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela);
        /// <summary>
        /// Passed empty to the header control, whose ribbon and tab areas are hidden below.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        private Dictionary<String, List<ResultadoHashComparacao>> DicionarioHashes { get; set; }

        public ExploradorHashes(Dictionary<string, List<ResultadoHashComparacao>> dicionarioHashes)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Comparar_Hashes");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;
            DicionarioHashes = dicionarioHashes;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds a header from this window's colour and the icon and background resources
                // named by IconeJanela and Topo.
                UCRibbonAreaAbas uc = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };
                uc.gridRibbon.Visibility = System.Windows.Visibility.Collapsed;
                uc.gridAbas.Visibility = System.Windows.Visibility.Collapsed;
                uc.gridIcone.Height = 40;
                uc.ImgBackground.Width = 400;
                borderTopo.Child = uc;

                lbHashes.Items.Clear();
                var i = 1;
                // Groups are ordered by result count, so a group of 5 files is listed before a
                // group of 2. Groups with equal counts keep their dictionary order, because
                // OrderByDescending is stable.
                foreach (var x in DicionarioHashes.OrderByDescending(x => x.Value.Count))
                {
                    var resultadosCount = x.Value.Count();
                    // Counts distinct devices, which gives the second number in the label.
                    var dispositivosCount = x.Value.GroupBy(x => x.Dispositivo).Count();
                    // Extensions are lowercased before Distinct, so ".JPG" and ".jpg" appear once.
                    var extensoes = string.Join(",", x.Value.Select(x => x.Arquivo.Extension.ToLower()).Distinct().ToList());
                    // For example, the third group with 4 files from 2 devices, all .jpg, gives
                    // "Hash003 (.jpg)(4/2)" when the label resolves to "Hash".
                    var nomeHash = $"{Lang.Label("Hash") + i.ToString("000")} ({extensoes})({resultadosCount}/{dispositivosCount})";
                    // The Tag holds the group's KeyValuePair, which the selection handler unboxes.
                    lbHashes.Items.Add(new ListBoxItem() { Content = nomeHash, Tag = x });
                    i++;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void lbHashes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var item = (ListBoxItem)((ListBox)sender).SelectedItem;
                var dados = (KeyValuePair<String, List<ResultadoHashComparacao>>)item.Tag;
                // Takes the text before the first "(" minus the preceding space. In "Hash003
                // (.jpg)(4/2)" that "(" is at index 8, so 7 characters remain: "Hash003".
                var nomeHash = item.Content.ToString().Substring(0, item.Content.ToString().IndexOf("(") - 1);
                var tituloHash = $"{Lang.Label("Arquivos")} - {nomeHash} ({dados.Key})";
                ((TextBlock)gbArquivos.Header).Text = tituloHash;

                // Clearing the list also raises lbArquivos_SelectionChanged with no selection,
                // which wipes the preview.
                lbArquivos.Items.Clear();
                foreach (var x in dados.Value)
                {
                    var tb = new TextBlock()
                    {
                        Text = x.Arquivo.FullName,
                        Tag = x,
                        Foreground = x.Dispositivo.Cor,
                    };

                    lbArquivos.Items.Add(tb);
                }
                // Selecting the first file fires lbArquivos_SelectionChanged, so its details
                // appear at once.
                lbArquivos.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The preview and metadata are cleared first, so nothing from the previous file
                // remains when the selection is empty or loading fails.
                imgVisualizacao.Source = null;
                // Selecting everything and setting the selection text to empty removes the whole
                // document content.
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";

                if (lbArquivos.SelectedItems.Count == 0)
                    return;
                
                var nomeArquivo = ((TextBlock)lbArquivos.SelectedItem).Text;

                FileInfo f = new FileInfo(nomeArquivo);
                // tbMetaNome keeps the current file path, which btnAbrir_Click and
                // AbrirArquivoExternamente read.
                tbMetaNome.Text = f.FullName;
                var dados = ForenseHelper.GetMetadados(f);
                // Each metadata entry becomes one compact paragraph with the key in bold.
                foreach (var x in dados)
                {
                    var paragrafo = new Paragraph()
                    {
                        LineHeight = 7
                    };
                    paragrafo.Inlines.Add(new Bold(new Run(x.Key.ToString() + ": ")));
                    paragrafo.Inlines.Add(new Run(x.Value.ToString()));
                    rtbDados.Document.Blocks.Add(paragrafo);
                }
                // Preview errors are swallowed here, so the metadata stays visible even when the
                // image cannot load.
                try
                {
                    switch (ExploradorCelularesHelper.GetTipoArquivo(f))
                    {
                        case TiposArquivosExploradorCelulares.Imagem:
                            imgVisualizacao.Source = _solrezo.UTILS.ImagemHelper.imagemBitmapDeUriString(f.FullName);
                            break;

                        case TiposArquivosExploradorCelulares.Video:
                            imgVisualizacao.Source = Application.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                            break;

                        case TiposArquivosExploradorCelulares.Audio:
                            imgVisualizacao.Source = Application.Current.Resources["Arquivo_Audio"] as ImageSource;
                            break;

                        // Files with no recognised type get no preview, while other types not
                        // listed fall to the text icon.
                        case TiposArquivosExploradorCelulares.Nenhum:
                            break;

                        default:
                            imgVisualizacao.Source = Application.Current.Resources["Arquivo_Texto"] as ImageSource;
                            break;
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing opens until a file has been selected at least once.
                if (String.IsNullOrEmpty(tbMetaNome.Text))
                    return;

                AbrirArquivoExternamente(tbMetaNome.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lbArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lbArquivos.SelectedItem == null)
                    return;

                var nomeArquivo = ((TextBlock)lbArquivos.SelectedItem).Text;
                AbrirArquivoExternamente(nomeArquivo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void AbrirArquivoExternamente(string nomeArquivo)
        {
            // Existence is tested on the path held in tbMetaNome, which the selection handler sets
            // to the selected file.
            if (!File.Exists(tbMetaNome.Text))
                return;

            // UseShellExecute lets the operating system open the file with its associated
            // application instead of running it as an executable.
            Process.Start(new ProcessStartInfo(nomeArquivo)
            {
                UseShellExecute = true
            });
        }
    }
}
