/*
 * A window for browsing text extracted by OCR from the files of a set of devices, searching it and
 * highlighting matches. The constructor takes the devices, and the Loaded handler adds a header
 * and one checkbox per device, then fills the list. Each device's HashTableOCR maps a file path
 * (key) to its recognized text (value), and entries are shown as ItemOCR rows tinted with the
 * device colour. Selecting a row writes its path and text into the rich text box, shows the file
 * as an image and highlights the current search term. The list is rebuilt when a device checkbox
 * changes, when Enter is pressed in the file filter box, or when the search button is clicked.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System.Collections;
using Path = System.IO.Path;
using Syncfusion.UI.Xaml.Grid;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System;
using Color = System.Windows.Media.Color;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using _solrezo.Caseboard;
using Syncfusion.Windows.Edit;
using System.ComponentModel;
using Syncfusion.Pdf.Parsing;
using System.Data.SQLite;
using static System.Net.WebRequestMethods;
using Syncfusion.Pdf;
using System.Net;
using System.Windows.Media.Imaging;
using File = System.IO.File;
using System.Windows.Shapes;
using GMap.NET;
using Microsoft.WindowsAPICodePack.Dialogs;
using MathNet.Numerics;
using Alturos.Yolo.Model;
using Alturos.Yolo;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisarOCR.xaml
    /// </summary>
    public partial class PesquisarOCR : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Computed from CorJanela on each read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        private List<Aba> abas = new List<Aba>();
        private object keyword;

        private readonly System.ComponentModel.BackgroundWorker Worker = new System.ComponentModel.BackgroundWorker();

        private List<Dispositivo> Dispositivos { get; set; } = new List<Dispositivo>();
        public PesquisarOCR(List<Dispositivo> listaDispositivos)
        {
            InitializeComponent();

            TituloJanela = Lang.Label("Pesquisar_OCR");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            // The window colour comes from an application resource; if that resource is not a
            // SolidColorBrush, CorJanela and the background become null.
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;

            Dispositivos = listaDispositivos;
        }

        #region Eventos

        // Ao iniciar a janela
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The header reuses the ribbon control with an empty tab list; the ribbon and tab
                // grids are collapsed below, so only the icon and background image show.
                UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                ribbon.gridRibbon.Visibility = Visibility.Collapsed;
                ribbon.gridAbas.Visibility = Visibility.Collapsed;
                ribbon.gridIcone.Height = 40;
                ribbon.ImgBackground.Width = 400;

                borderTopo.Child = ribbon;

                foreach (Dispositivo d in Dispositivos)
                {
                    // Checkbox_Checked is handed to each device checkbox as its callback, so
                    // toggling a device rebuilds the list.
                    spEvidencias.Children.Add(new UCCheckBoxDispositivo(d, Checkbox_Checked));
                }

                // The list is still empty at this point, so no Clear is needed before the first
                // fill.
                ProcessarArquivosDispositivosSelecionados();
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
                if (lbArquivos.SelectedItem != null)
                {
                    // The box is cleared first, so the text's paragraph is the last block, which
                    // is where DestacarPalavraNoTexto looks.
                    RichTextBoxHelper.LimparTexto(rtbDados);
                    var item = lbArquivos.SelectedItem as ItemOCR;
                    RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Caminho"), item.Arquivo, 7);
                    RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Texto"), item.Texto, 7);
                    imgArquivo.Source = ImagemHelper.imagemBitmapDeUriString(item.Arquivo);
                    // Text from the highlight box wins; without it, the file filter text is
                    // highlighted so the user sees why the file matched.
                    DestacarPalavraNoTexto(!string.IsNullOrEmpty(tbPesquisaTexto.Text) ? tbPesquisaTexto.Text : tbPesquisaArquivos.Text);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Antes de fechar a janela
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Checkbox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Returns when the panel field is not set yet, since the list cannot be rebuilt
                // before that.
                if (spEvidencias == null)
                {
                    return;
                }

                // ProcessarArquivosDispositivosSelecionados only appends, so the list must be
                // cleared first to avoid duplicate rows. Any error here is swallowed without a
                // message.
                lbArquivos.Items.Clear();
                ProcessarArquivosDispositivosSelecionados();
            }
            catch (Exception)
            {
            }
        }
        private void imgArquivo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount == 2)
                {
                    ArquivoHelper.AbrirArquivosExternamente((imgArquivo.Source as BitmapImage).UriSource.OriginalString, false);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tbPesquisaTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(tbPesquisaTexto.Text))
                {
                    DestacarPalavraNoTexto(tbPesquisaTexto.Text);
                }
                else
                {
                    // Clearing the search box removes all formatting from the second inline of the
                    // last paragraph to the end, which drops the yellow highlight.
                    TextRange range = new TextRange(((rtbDados.Document.Blocks.Last() as Paragraph).Inlines.ToList())[1].ContentStart, rtbDados.Document.ContentEnd);
                    range.ClearAllProperties();
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private List<Dispositivo> GetDispositivosSelecionados()
        {
            // IsChecked == true excludes both unchecked and indeterminate checkboxes.
            return spEvidencias.Children.OfType<UCCheckBoxDispositivo>().Where(disp => disp.cbDispositivo.IsChecked == true).Select(disp => disp.DispositivoCelular).ToList();
        }

        /// <summary>
        /// Highlights every place the case-insensitive search finds the word, starting at the
        /// second inline of the last paragraph. Old highlights in that range are cleared first, so
        /// only the current word is shown.
        /// </summary>
        private void DestacarPalavraNoTexto(string palavra)
        {
            if (string.IsNullOrEmpty(palavra))
            {
                return;
            }

            TextRange wordRange = new TextRange(((rtbDados.Document.Blocks.Last() as Paragraph).Inlines.ToList())[1].ContentStart, rtbDados.Document.ContentEnd);
            wordRange.ClearAllProperties();

            string stringMatch = palavra.ToLower();

            // Walks forward one context position at a time. Each step takes the text from the
            // pointer to the end of its run and highlights the first occurrence found there.
            for (TextPointer position = ((rtbDados.Document.Blocks.Last() as Paragraph).Inlines.ToList())[1].ContentStart;
              position.CompareTo(rtbDados.Document.ContentEnd) <= 0;
              position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Stops at the document end; GetTextInRun is not called there.
                if (position.CompareTo(rtbDados.Document.ContentEnd) == 0)
                    break;
                string stringToMatch = position.GetTextInRun(LogicalDirection.Forward).ToLower();
                int matchIndex = stringToMatch.IndexOf(stringMatch);
                if (matchIndex >= 0)
                {
                    // Example: searching "ab" in run text "xxabyy" gives matchIndex 2, so the
                    // range from offset 2 to 4 turns yellow. The loop then carries on from the
                    // match position.
                    position = position.GetPositionAtOffset(matchIndex);
                    if (position != null)
                    {
                        TextPointer nextPosition = position.GetPositionAtOffset(stringMatch.Length);
                        TextRange result = new TextRange(position, nextPosition);
                        result.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
                    }
                }
            }
        }

        /// <summary>
        /// Appends rows for the checked devices whose text contains the file filter, compared in
        /// lower case. An empty filter keeps every entry. Callers clear the list beforehand when
        /// needed.
        /// </summary>
        private void ProcessarArquivosDispositivosSelecionados()
        {
            foreach (Dispositivo dispositivo in GetDispositivosSelecionados())
            {
                foreach (DictionaryEntry item in dispositivo.HashTableOCR)
                {
                    if (string.IsNullOrEmpty(tbPesquisaArquivos.Text) || item.Value.ToString().ToLower().Contains(tbPesquisaArquivos.Text.ToLower()))
                    {
                        AdicionarItemNaLista(item, dispositivo.Cor);
                    }
                }
            }

            // Picking the first row fires SelectionChanged, which fills the text box and image for
            // it.
            lbArquivos.SelectedIndex = 0;
        }

        /// <summary>
        /// Expects textoPesquisa already in lower case, since only the stored text is lowered here;
        /// both callers pass ToLower(). Unlike ProcessarArquivosDispositivosSelecionados, it clears
        /// the list itself and reapplies the highlight.
        /// </summary>
        private void FiltrarArquivosNaLista(string textoPesquisa)
        {
            lbArquivos.Items.Clear();
            foreach (Dispositivo dispositivo in GetDispositivosSelecionados())
            {
                foreach (DictionaryEntry item in dispositivo.HashTableOCR)
                {
                    if (item.Value.ToString().ToLower().Contains(textoPesquisa))
                    {
                        AdicionarItemNaLista(item, dispositivo.Cor);
                    }
                }
            }
            lbArquivos.SelectedIndex = 0;

            DestacarPalavraNoTexto(!string.IsNullOrEmpty(tbPesquisaTexto.Text) ? tbPesquisaTexto.Text : tbPesquisaArquivos.Text);
        }

        private void AdicionarItemNaLista(DictionaryEntry item, Brush corDipositivo)
        {
            // Key becomes the file path and Value the recognized text.
            lbArquivos.Items.Add(new ItemOCR
            {
                Arquivo = item.Key.ToString(),
                Texto = item.Value.ToString(),
                Cor = corDipositivo
            });
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the file behind the shown image. This needs imgArquivo.Source to be a
                // BitmapImage; otherwise the null reference is reported in the error box.
                ArquivoHelper.AbrirArquivosExternamente((imgArquivo.Source as BitmapImage).UriSource.OriginalString, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbPesquisaArquivos_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only keys typed while the box has focus are handled.
                if ((sender as TextBox).IsFocused != true)
                {
                    return;
                }

                // Once the box is empty, any key restores the unfiltered list without needing
                // Enter, e.g. after deleting the text with Backspace.
                if (string.IsNullOrEmpty(tbPesquisaArquivos.Text))
                {
                    lbArquivos.Items.Clear();
                    ProcessarArquivosDispositivosSelecionados();
                    return;
                }
                
                // With text present, only Enter runs the filter, so the list is not rebuilt on
                // every keystroke.
                if (!e.Key.Equals(Key.Enter))
                {
                    return;
                }

                string textoPesquisa = tbPesquisaArquivos.Text;
                FiltrarArquivosNaLista(textoPesquisa.ToLower());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty filter gets a warning here instead of restoring the full list as KeyUp
                // does.
                if (string.IsNullOrEmpty(tbPesquisaArquivos.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_texto_para_pesquisar_nos_arquivos"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                string textoPesquisa = tbPesquisaArquivos.Text;
                FiltrarArquivosNaLista(textoPesquisa.ToLower());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the file list: the file path, its OCR text, and the colour of the device it came
    /// from.
    /// </summary>
    public class ItemOCR
    {
        public string Arquivo { get; set; }
        public string Texto { get; set; }
        public Brush Cor { get; set; }

        // Extra
        public string NomeArquivo => Path.GetFileName(Arquivo);
    }

    /// <summary>
    /// Pairs a file with the YOLO detections for it; Objetos starts as an empty list, not null.
    /// </summary>
    public class ArquivoYoloItem
    {
        public System.IO.FileInfo Arquivo { get; set; }

        public List<YoloItem> Objetos { get; set; } = new List<YoloItem>();
    }
}
