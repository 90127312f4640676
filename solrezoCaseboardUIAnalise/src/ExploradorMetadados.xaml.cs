/*
 * Shows a grid of files whose metadata holds one chosen key, for the devices the user checks, with
 * each row showing that key's value and the device's color. Each device maps a file path to a
 * JObject of attributes, and each row keeps the path and the device Guid so later steps can fetch
 * the full JObject again. Selecting one row lists all its attributes in the rich text box, while
 * selecting several shows a count. Export saves that text for one row, or rebuilds text per row
 * into a chosen folder. Device checkboxes and filter keys are filled only when the window loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
        /// <summary>
        /// One grid row: the file path used as key in a device's metadata Hashtable, the chosen
        /// attribute's value as text, the owning device's Guid and its color; path and Guid
        /// together let later lookups reach the file's full JObject.
        /// </summary>
        public class ItemMetadados
        {
                public string Arquivo { get; set; }
                public string Valor { get; set; }
                public string Evidencia { get; set; }
                public Brush Cor { get; set; }

                public ItemMetadados(string path, string valor, string evidencia, Brush cor)
                {
                        Arquivo = path;
                        Valor = valor;
                        Evidencia = evidencia;
                        Cor = cor;
                }
        }
        public partial class ExploradorMetadados : ChromelessWindow
        {
                #region "Construtores"
                public string TituloJanela
                {
                        get { return this.Title; }
                        set { this.Title = value; }
                }
                public string IconeJanela { get; set; }
                public string Topo { get; set; }
                public Brush CorJanela { get; set; }
                /// <summary>
                /// Computed from CorJanela on every read, so it follows any later change to
                /// CorJanela.
                /// </summary>
                public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);
                /// <summary>
                /// Handed to the ribbon header control; nothing in this window adds items to it.
                /// </summary>
                private List<Aba> abas = new List<Aba>();

                /// <summary>
                /// Only the keys are read here: they fill the filter combo box, and the chosen key
                /// is then looked up as a property name in each file's JObject.
                /// </summary>
                public Dictionary<string, Hashtable> MetadadosDisponiveis { get; set; } = new Dictionary<string, Hashtable>();
                public List<Dispositivo> ListaDispositivos { get; set; } = new List<Dispositivo>();
                public List<ItemMetadados> MetadadosFiltrados { get; set; } = new List<ItemMetadados>();

                /// <summary>
                /// Only stores the inputs and sets the window's look; the checkboxes and filter
                /// list are built from these collections in ChromelessWindow_Loaded, so changes
                /// made to them after loading are not shown.
                /// </summary>
                public ExploradorMetadados(Dictionary<string, Hashtable> metadadosDisponiveis, List<Dispositivo> listaDispositivos)
                {
                        InitializeComponent();
                        TituloJanela = Lang.Label("Explorar_Metadados");
                        IconeJanela = "ExploradorCelulares";
                        Topo = "Topo_Explorador_Celulares";
                        // The as-cast gives null if the resource is missing or is not a
                        // SolidColorBrush, and Background then becomes null.
                        CorJanela = System.Windows.Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
                        Background = CorJanela;
                        MetadadosDisponiveis = metadadosDisponiveis;
                        ListaDispositivos = listaDispositivos;
                }
                #endregion
                #region "Funcoes"
                /// <summary>
                /// Adds one checkbox control per device in list order, handing each
                /// CkDispositivo_Checked as its callback, so toggling any box rebuilds the grid.
                /// </summary>
                private void CarregarListaDeDispositivos()
                {
                        foreach (Dispositivo dispositivo in this.ListaDispositivos)
                        {
                                UCCheckBoxDispositivo uC = new UCCheckBoxDispositivo(dispositivo, CkDispositivo_Checked);
                                stkDispositivos.Children.Add(uC);
                        }
                }

                private void CarregarListaDeFiltrosDeMetadados()
                {
                        // Keys are sorted with the default culture-aware string comparison; the
                        // grid stays empty until one of them is chosen.
                        cbMetadadosDisponiveis.ItemsSource = MetadadosDisponiveis.Keys.Cast<string>().OrderBy(x => x.ToString());

                }

                /// <summary>
                /// Appends one paragraph per property in the JObject's own order and never clears
                /// the box, so callers clear it first; nested objects or arrays appear as their
                /// JSON text.
                /// </summary>
                private void PreencherDetalhesDoArquivo(JObject jAtributos)
                {
                        foreach (KeyValuePair<string,JToken> atributo in jAtributos)
                        {
                                string nomeAtributo = atributo.Key;
                                InserirParagrafo(nomeAtributo, atributo.Value.ToString());
                        }
                }

                private void InserirParagrafo(string nomeAtributo, string valorAtributo)
                {
                        Paragraph paragraph = new Paragraph();
                        // The same fixed line height of 7 is used for the selection-count
                        // paragraph, keeping both displays alike.
                        paragraph.LineHeight = 7;
                        paragraph.Inlines.Add(new Bold(new Run(nomeAtributo + ": ")));
                        paragraph.Inlines.Add(valorAtributo);
                        rchDetalhesArquivo.Document.Blocks.Add(paragraph);
                }

                /// <summary>
                /// Rebuilds the grid from the combo's key and the checked devices. Example: key
                /// Make with one checked device holding a.jpg {Make: X} and b.jpg {Width: 10}
                /// yields one row, a.jpg with value X. Each Hashtable value must be a JObject or
                /// the cast throws.
                /// </summary>
                private void PrepararDataGridFiltrada()
                {
                        // A List raises no change notifications, so rows only change by assigning
                        // ItemsSource; clearing it first makes the grid drop old rows even when
                        // the result is empty.
                        dtMetadadosArquivos.ItemsSource = null;
                        MetadadosFiltrados = new List<ItemMetadados>();
                        // With no key selected the grid stays cleared.
                        if (cbMetadadosDisponiveis.SelectedItem != null)
                        {
                                string preenchido = cbMetadadosDisponiveis.SelectedItem.ToString();
                                if (stkDispositivos.Children.OfType<UCCheckBoxDispositivo>().Any(ck => ck.cbDispositivo.IsChecked == true))
                                {
                                        // Device order follows the checkbox order, which follows
                                        // ListaDispositivos, so rows come grouped per device in
                                        // that order.
                                        List<Dispositivo> listaDeDispositivos = stkDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(uc => uc.cbDispositivo.IsChecked == true).Select(ck => ck.DispositivoCelular).ToList();
                                        foreach (Dispositivo disp in listaDeDispositivos)
                                        {
                                                List<ItemMetadados> filtrados = new List<ItemMetadados>();
                                                foreach (DictionaryEntry atributo in disp.HashTableMetadados)
                                                {
                                                        // The indexer returns null when the key is absent,
                                                        // so files lacking it are skipped; a key present
                                                        // with a JSON null value still yields a row.
                                                        if (((JObject)atributo.Value)[preenchido] != null)
                                                        {
                                                                // The Hashtable key is the file path; disp.Guid is
                                                                // stored as Evidencia so
                                                                // GetDispositivoOrigemDoArquivo can find the device
                                                                // again.
                                                                filtrados.Add(new ItemMetadados(atributo.Key.ToString(), ((JObject)atributo.Value)[preenchido].ToString(), disp.Guid, disp.Cor));
                                                        }
                                                }
                                                MetadadosFiltrados.AddRange(filtrados);
                                        }
                                        dtMetadadosArquivos.ItemsSource = MetadadosFiltrados;
                                }
                                else
                                {
                                        dtMetadadosArquivos.ItemsSource = null;
                                }
                        }
                }

                /// <summary>
                /// Exports the rich text box's visible text, so it relies on
                /// dtMetadadosArquivos_SelectionChanged having filled the box for the single
                /// selected row; the argument only feeds the header line.
                /// </summary>
                private void ExportarMetadadosDoArquivoSelecionado(string arquivoSelecionado)
                {
                        // SelectAll followed by Selection.Text reads the whole document as plain
                        // text, and leaves everything selected in the box.
                        rchDetalhesArquivo.SelectAll();
                        string conteudo = rchDetalhesArquivo.Selection.Text;

                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.Filter = Lang.Label("Arquivo_de_Texto");
                        sfd.DefaultExt = "txt";
                        sfd.Title = Lang.Label("Exportar");
                        // Cancelling the dialog writes nothing and shows no message.
                        if (sfd.ShowDialog() == true)
                        {
                                string fileName = sfd.FileName;
                                // Header uses DateTime.Now in the current culture's default
                                // format, then a blank line, then the attribute lines.
                                conteudo = $"{Lang.Label("Metadados_exportados_do_arquivo_P0_em_P1", arquivoSelecionado, DateTime.Now.ToString())}\n\n" + conteudo;
                                // Replaces any existing file at the chosen path.
                                File.WriteAllText(fileName, conteudo);
                                CbMessageBox.Show(Lang.Message("Arquivo_exportado_com_sucesso"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                        }
                }

                /// <summary>
                /// Writes one .txt file per selected row into a chosen folder, each built from the
                /// stored JObject by MontarTextoDeMetadados rather than from the rich text box.
                /// </summary>
                private void ExportarMetadadosDeMultiplosArquivos()
                {
                        string caminho = String.Empty;
                        using (var diag = new System.Windows.Forms.FolderBrowserDialog())
                        {
                                // Cancelling the folder dialog ends the export without writing
                                // files or showing a message.
                                if (diag.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                {
                                        return;
                                }
                                caminho = diag.SelectedPath;
                        }

                        if (string.IsNullOrEmpty(caminho))
                        {
                                return;
                        }

                        List<ItemMetadados> itensSelecionados = dtMetadadosArquivos.SelectedItems.OfType<ItemMetadados>().ToList();
                        // Case-insensitive, so names differing only in letter case count as
                        // duplicates.
                        HashSet<string> nomesUsados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        foreach (ItemMetadados item in itensSelecionados)
                        {
                                // Output name is the localized label, an underscore and the last
                                // segment after a backslash; two selected files with the same name
                                // on different devices get a numeric suffix so neither
                                // overwrites the other.
                                string arquivo = System.IO.Path.Combine(caminho, $"{Lang.Label("Metadados")}_" + $"{item.Arquivo.Split('\\').Last()}");
                                string nomeBase = arquivo;
                                // Add returns false for a name already used, so the loop tries _2,
                                // _3 and onward. Example: three rows whose paths end in a.jpg give
                                // base, base_2 and base_3, each saved with .txt appended; only
                                // names from this export are tracked, so files already in the
                                // folder are replaced.
                                for (int n = 2; !nomesUsados.Add(arquivo); n++)
                                {
                                        arquivo = $"{nomeBase}_{n}";
                                }
                                string conteudo = MontarTextoDeMetadados(item);
                                File.WriteAllText(arquivo + ".txt", conteudo);
                        }
                        // Reached only after every file is written; an exception partway leaves
                        // the earlier files in place and goes to btnExportar_Click's catch.
                        CbMessageBox.Show(Lang.Message("Arquivos_exportados_com_sucesso"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                }

                /// <summary>
                /// Builds a header with the file path and the current time in the culture's general
                /// format, a blank line, then one key-colon-value line per JObject property, each
                /// ended by \n. Example: {Make: X, Width: 10} gives Make: X and Width: 10 on two
                /// lines after the header.
                /// </summary>
                private string MontarTextoDeMetadados(ItemMetadados item)
                {
                        string conteudo = Lang.Label("Metadados_exportados_do_arquivo_P0_em_P1", item.Arquivo, DateTime.Now.ToString("G", CultureInfo.CurrentCulture));
                        conteudo += "\n\n";
                        // The JObject is fetched again through the device Guid and path, so it
                        // holds every attribute, not only the filtered one.
                        JObject jObject = (JObject)GetDispositivoOrigemDoArquivo(item.Evidencia).HashTableMetadados[item.Arquivo];
                        foreach (var atributo in jObject)
                        {
                                conteudo += $"{atributo.Key}: {atributo.Value}\n";
                        }
                        return conteudo;
                }

                /// <summary>
                /// Searches the checkbox controls, not ListaDispositivos, for the first device
                /// whose Guid equals the given text; with no match FirstOrDefault yields null and
                /// reading DispositivoCelular throws, which each calling handler shows in a message
                /// box.
                /// </summary>
                private Dispositivo GetDispositivoOrigemDoArquivo(string evidencia)
                {
                        return stkDispositivos.Children.OfType<UCCheckBoxDispositivo>().FirstOrDefault(x => x.DispositivoCelular.Guid == evidencia).DispositivoCelular;
                }

                #endregion
                #region "Eventos"
                /// <summary>
                /// Builds the header from a UCRibbonAreaAbas with its ribbon and tab areas hidden,
                /// leaving only the icon and background image, then fills devices and filter keys;
                /// any failure is shown in a message box and can leave the window partly filled.
                /// </summary>
                private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
                {
                        try
                        {
                                UCRibbonAreaAbas ucRibbon = new UCRibbonAreaAbas(this.abas);
                                ucRibbon.CorJanela = CorJanela;
                                // Resource names come from IconeJanela and Topo set in the
                                // constructor; a missing or non-ImageSource resource gives null.
                                ucRibbon.ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource;
                                ucRibbon.ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource;
                                ucRibbon.gridRibbon.Visibility = Visibility.Collapsed;
                                ucRibbon.gridAbas.Visibility = Visibility.Collapsed;
                                ucRibbon.gridIcone.Height = 40;
                                ucRibbon.ImgBackground.Width = 400;
                                this.borderTopo.Child = ucRibbon;

                                CarregarListaDeDispositivos();
                                CarregarListaDeFiltrosDeMetadados();
                        }
                        catch (Exception ex)
                        {
                                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                }

                /// <summary>
                /// Rebuilds from the state of all checkboxes, not just the sender.
                /// </summary>
                private void CkDispositivo_Checked(object sender, RoutedEventArgs e)
                {
                        try
                        {
                                // Callbacks raised before the window has loaded are ignored.
                                if (IsLoaded)
                                {
                                        PrepararDataGridFiltrada();
                                }

                        }
                        catch (Exception ex)
                        {

                                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                }

                /// <summary>
                /// Repeats the filtering of PrepararDataGridFiltrada with the newly selected key
                /// but without first clearing ItemsSource; the fresh list instance still makes the
                /// grid rebind. When the selection becomes null the grid keeps its previous rows.
                /// </summary>
                private void cbMetadadosDisponiveis_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
                {
                        try
                        {
                                MetadadosFiltrados = new List<ItemMetadados>();
                                if (cbMetadadosDisponiveis.SelectedItem != null)
                                {
                                        string preenchido = cbMetadadosDisponiveis.SelectedItem.ToString();
                                        if (stkDispositivos.Children.OfType<UCCheckBoxDispositivo>().Any(ck => ck.cbDispositivo.IsChecked == true))
                                        {
                                                List<Dispositivo> listaDeDispositivos = stkDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(uc => uc.cbDispositivo.IsChecked == true).Select(ck => ck.DispositivoCelular).ToList();
                                                foreach (Dispositivo disp in listaDeDispositivos)
                                                {
                                                        List<ItemMetadados> filtrados = new List<ItemMetadados>();
                                                        foreach (DictionaryEntry atributo in disp.HashTableMetadados)
                                                        {
                                                                if (((JObject)atributo.Value)[preenchido] != null)
                                                                {
                                                                        filtrados.Add(new ItemMetadados(atributo.Key.ToString(), ((JObject)atributo.Value)[preenchido].ToString(), disp.Guid, disp.Cor));
                                                                }
                                                        }
                                                        MetadadosFiltrados.AddRange(filtrados);
                                                }
                                                dtMetadadosArquivos.ItemsSource = MetadadosFiltrados;
                                        }
                                        else
                                        {
                                                // No device checked: the grid empties even though a
                                                // key is chosen.
                                                dtMetadadosArquivos.ItemsSource = null;
                                        }
                                }
                        }
                        catch (Exception ex)
                        {

                                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                }

                /// <summary>
                /// No selection gives a warning; several rows go to the folder export; exactly one
                /// goes to the save dialog, which exports the details text shown for it.
                /// </summary>
                private void btnExportar_Click(object sender, RoutedEventArgs e)
                {
                        try
                        {
                                if (dtMetadadosArquivos.SelectedItems.Count == 0)
                                {
                                        CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_arquivo_da_lista_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                        return;
                                }
                                if (dtMetadadosArquivos.SelectedItems.Count > 1)
                                {
                                        ExportarMetadadosDeMultiplosArquivos();
                                }
                                else
                                {
                                        // SelectedItem is the only selected row here, since the
                                        // count is exactly one.
                                        ExportarMetadadosDoArquivoSelecionado((dtMetadadosArquivos.SelectedItem as ItemMetadados).Arquivo);
                                }
                        }
                        catch (Exception ex)
                        {
                                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                }


                /// <summary>
                /// Clears the details box on every selection change, then shows either the number
                /// of selected rows or, for exactly one row, all attributes of that file.
                /// </summary>
                private void dtMetadadosArquivos_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
                {
                        try
                        {
                                // Selecting all and assigning empty text removes every block, so
                                // PreencherDetalhesDoArquivo appends to an empty document.
                                rchDetalhesArquivo.SelectAll();
                                rchDetalhesArquivo.Selection.Text = "";

                                if (dtMetadadosArquivos.SelectedItem != null)
                                {
                                        // With several rows only a count line is shown; the
                                        // multi-file export does not read this box.
                                        if (dtMetadadosArquivos.SelectedItems.Count != 1)
                                        {
                                                Paragraph paragraph = new Paragraph();
                                                paragraph.LineHeight = 7;
                                                paragraph.Inlines.Add(Lang.Label("P0_itens_selecionados", dtMetadadosArquivos.SelectedItems.Count.ToString()));
                                                rchDetalhesArquivo.Document.Blocks.Add(paragraph);
                                                return;
                                        }

                                        ItemMetadados item = dtMetadadosArquivos.SelectedItem as ItemMetadados;
                                        JObject jAtributos = (JObject)GetDispositivoOrigemDoArquivo(item.Evidencia).HashTableMetadados[item.Arquivo];

                                        PreencherDetalhesDoArquivo(jAtributos);
                                }
                        }
                        catch (Exception ex)
                        {
                                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                }
                #endregion
        }
}
