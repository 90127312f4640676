/*
 * Shows a device's images in a tile view and keeps a selection flag on each item, which drives the
 * details panes, the title and a context menu. A tile click runs tileViewControl_SelectionChanged.
 * It first lets ValidarSelecaoAtual apply the Shift, Ctrl or plain-click rule, then toggles the
 * clicked item, fills the file details and metadata boxes and updates the title count. A
 * right-click over a non-empty selection opens a menu that hands ItemsSelecionados to face
 * recognition or, through MenuItem_Click, to an analysis tool after a license check and a device
 * lookup. ItemMidia is the bound item type and carries the file, its thumbnail path and its face
 * counts.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.IO;
using _solrezo.UTILS;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCImages
    {
        /// <summary>
        /// Device identifier from the constructor; MenuItem_Click uses it to find the device in the
        /// hosting window.
        /// </summary>
        private string IdDispositivo { get; set; }

        /// <summary>
        /// Evaluated anew on every access, so each use walks the whole collection and reflects the
        /// current IsSelected flags.
        /// </summary>
        private IEnumerable<ItemMidia> ItemsSelecionados => ItemsMidia.Where(item => item.IsSelected);
        private ObservableCollection<ItemMidia> ItemsMidia { get; set; } = new();

        public UCImages(List<ItemMidia> lista, string guid)
        {
            InitializeComponent();
            IdDispositivo = guid;
            // The ObservableCollection constructor copies the list, so later changes to the
            // caller's list do not reach the tile view.
            ItemsMidia = new(lista);

            // The tiles bind to this collection, so IsSelected changes on its items update the
            // view through ItemMidia's notifications.
            tileViewControl.ItemsSource = ItemsMidia;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any failure here is swallowed by the empty catch with no message, including a sender
            // that is not an Image, a source string shorter than eight characters or an unreadable
            // file.
            try
            {
                // The text form of the image source is expected to be a file URI; the next step
                // depends on that prefix.
                var uri = ((Image)sender).Source.ToString();

                //elimina "file:///"
                uri = uri.Substring(8);

                // ClickCount values above 2 match neither branch, so a triple click does nothing.
                if (e.ClickCount == 2) //Double click
                {
                    ArquivoHelper.AbrirArquivosExternamente(uri);
                }
                else if (e.ClickCount == 1) //Single click
                {
                    var arq_info = new System.IO.FileInfo(uri);

                    // Selecting everything and replacing it with empty text clears the previous
                    // file's details before the new paragraphs are appended.
                    rtbDados.SelectAll();
                    rtbDados.Selection.Text = "";

                    var paragraph = new Paragraph();
                    // Every detail paragraph uses the same small line height of 7 so the rows sit
                    // tightly together.
                    paragraph.LineHeight = 7;
                    paragraph.Inlines.Add(new Bold(new Run($"{Lang.Label("Nome")}: ")));
                    paragraph.Inlines.Add(new Run(arq_info.Name));
                    rtbDados.Document.Blocks.Add(paragraph);

                    if (!string.IsNullOrEmpty("Imagem"))
                    {
                        var paragraph2 = new Paragraph();
                        paragraph2.LineHeight = 7;
                        paragraph2.Inlines.Add(new Bold(new Run($"{Lang.Label("Tipo")}: ")));
                        paragraph2.Inlines.Add(new Run("Imagem"));
                        rtbDados.Document.Blocks.Add(paragraph2);
                    }
                    if (!string.IsNullOrEmpty(arq_info.Extension))
                    {
                        var paragraph3 = new Paragraph();
                        paragraph3.LineHeight = 7;
                        paragraph3.Inlines.Add(new Bold(new Run($"{Lang.Label("Extensao")}: ")));
                        paragraph3.Inlines.Add(new Run(arq_info.Extension));
                        rtbDados.Document.Blocks.Add(paragraph3);
                    }
                    // Reading Length throws for a file that does not exist, which aborts the rest
                    // of the details and the preview through the empty catch.
                    if (!string.IsNullOrEmpty(Convert.ToString(arq_info.Length)))
                    {
                        var paragraph4 = new Paragraph();
                        paragraph4.LineHeight = 7;
                        paragraph4.Inlines.Add(new Bold(new Run($"{Lang.Label("Tamanho_bytes")}: ")));
                        paragraph4.Inlines.Add(new Run(Convert.ToString(arq_info.Length)));
                        rtbDados.Document.Blocks.Add(paragraph4);
                    }
                    if (!string.IsNullOrEmpty(arq_info.FullName))
                    {
                        var paragraph5 = new Paragraph();
                        paragraph5.LineHeight = 7;
                        paragraph5.Inlines.Add(new Bold(new Run($"{Lang.Label("Caminho")}: ")));
                        paragraph5.Inlines.Add(new Run(arq_info.FullName));
                        rtbDados.Document.Blocks.Add(paragraph5);
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(arq_info.CreationTime)))
                    {
                        var paragraph6 = new Paragraph();
                        paragraph6.LineHeight = 7;
                        paragraph6.Inlines.Add(new Bold(new Run($"{Lang.Label("Criado_em")}: ")));
                        paragraph6.Inlines.Add(new Run(Convert.ToString(arq_info.CreationTime)));
                        rtbDados.Document.Blocks.Add(paragraph6);
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(arq_info.LastWriteTime)))
                    {
                        var paragraph7 = new Paragraph();
                        paragraph7.LineHeight = 7;
                        paragraph7.Inlines.Add(new Bold(new Run($"{Lang.Label("Alterado_em")}: ")));
                        paragraph7.Inlines.Add(new Run(Convert.ToString(arq_info.LastWriteTime)));
                        rtbDados.Document.Blocks.Add(paragraph7);
                    }

                    // Loads a preview bounded by 200 by 200 from the stripped path into the
                    // metadata image.
                    imgMetadados.Source = ImagemHelper.imagemBitmapDeUriString(uri, 200, 200);

                }
            }
            catch { }

        }

        private void imgMetadados_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Passes the source string unchanged, with its file URI prefix, unlike the tile
            // handler, which strips it.
            ArquivoHelper.AbrirArquivosExternamente(((Image)sender).Source.ToString());
        }




        private void tileViewControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // If nothing is selected the cast gives null, and the toggle below throws into the
                // catch, which shows the message.
                var selecionado = (ItemMidia)((Syncfusion.Windows.Shared.TileViewControl)sender).SelectedItem;
                // Must run before the toggle: with no modifier it clears every flag, so the toggle
                // leaves only the clicked item selected.
                ValidarSelecaoAtual(selecionado);
                // With Ctrl held, nothing is cleared and this flips the clicked item alone, adding
                // it to or removing it from the selection.
                selecionado.IsSelected = !selecionado.IsSelected;

                var arq_info = selecionado.FileInfo;
                // Loads the image at full size from its path, unlike the 200 by 200 preview used
                // by the double-click handler.
                imgMetadados.Source = ImagemHelper.imagemBitmapDeUriString(arq_info.FullName);

                RichTextBoxHelper.LimparTexto(rtbDados);
                // The details box shows the name without extension, the folder and a formatted
                // size, all at line height 7.
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Nome"), Path.GetFileNameWithoutExtension(arq_info.Name) , 7);
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Pasta"), arq_info.Directory.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Tamanho"), StringHelper.FormatarTamanhoDoArquivo(arq_info.Length), 7);

                RichTextBoxHelper.LimparTexto(rtbMetadados);
                // Each metadata key and value pair becomes one paragraph; values are shown through
                // ToString.
                foreach (var id in ForenseHelper.GetMetadados(arq_info))
                {
                    // The third argument is 1 here instead of 7 as in the details box.
                    RichTextBoxHelper.InserirParagrafo(rtbMetadados, id.Key, id.Value.ToString(), 1);
                }

                // Runs after the toggle so the count includes the item just clicked.
                EscreverSelecaoNoTituloDaUserControl();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void EscreverSelecaoNoTituloDaUserControl()
        {
            // Example: three flagged items give a total of 3, so the title shows the count label
            // with "3"; with zero or one the plain title is shown.
            var total = ItemsMidia.Count(i => i.IsSelected);

            if (total > 1)
            {
                tbImagens.Text = Lang.Label("P0_imagens_selecionadas", total.ToString());
            }
            else
            {
                tbImagens.Text = Lang.Label("Imagens");
            }
        }

        /// <summary>
        /// Applies keyboard modifiers to the selection before the caller toggles the clicked item;
        /// only the left Shift and left Ctrl keys are checked.
        /// </summary>
        private void ValidarSelecaoAtual(ItemMidia control)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                //seleção com base indice

                int maior = ItemsMidia.IndexOf(ItemsMidia.FirstOrDefault(x => x.IsSelected));
                // maior holds the index of the first selected item and menor the index of the last
                // one.
                int menor = ItemsMidia.IndexOf(ItemsMidia.LastOrDefault(x => x.IsSelected));
                int location = ItemsMidia.IndexOf(control);

                // With no current selection a Shift click changes nothing here, and the caller
                // then toggles the clicked item alone.
                if (maior < 0)
                    return;

                // A click between the first and the last selected index matches neither branch and
                // leaves the selection as it is.
                if (location < maior)
                {
                    for (int i = location; i < maior; i++)
                        ItemsMidia[i].IsSelected = true;
                }
                else if (location > menor)
                {
                    // Example: items 2 and 4 selected, Shift-click on 7: indices 4, 5 and 6 are
                    // set here and the caller's toggle turns 7 on.
                    for (int i = menor; i < location; i++)
                        ItemsMidia[i].IsSelected = true;
                }
                return;
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                //não apaga nada soma com os outros
                return;
            }

            // A plain click clears every flag so that the caller's toggle leaves a single
            // selection.
            for (int i = 0; i < ItemsMidia.Count; i++)
            {
                ItemsMidia[i].IsSelected = false;
            }
        }



        private void imgMetadados_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Reading UriSource needs the source to be a BitmapImage; any other source type
                // gives null and the resulting exception is shown.
                if (e.ClickCount == 2)
                    ArquivoHelper.AbrirArquivosExternamente((imgMetadados.Source as BitmapImage).UriSource.OriginalString);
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
                // Same BitmapImage requirement as the double-click handler; with no preview loaded
                // the error reaches the message box.
                ArquivoHelper.AbrirArquivosExternamente((imgMetadados.Source as BitmapImage).UriSource.OriginalString);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tileViewControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // With nothing selected no menu is built, so a right-click on an empty selection
                // does nothing.
                if (!ItemsMidia.Any(item => item.IsSelected))
                    return;

                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                ContextMenuHelper.CriarItem(Lang.Label("Processar_Faces"), contextMenu, "ReconhecimentoFacial_Cor", ReconhecimentoFacial_Click, null);

                //-------------
                ContextMenuHelper.CriarSeparador(contextMenu);

                //Enviar para
                CarregarItensDeMenuDeContextoParaFerramentas(ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos", null, null));
                                
                // The menu is built anew on every right-click and opened directly rather than
                // assigned to the control.
                contextMenu.IsOpen = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ReconhecimentoFacial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both this count and the constructor call below enumerate the lazy selection
                // query separately.
                if (ItemsSelecionados.Count() == 0)
                    return;

                // The window receives the query itself, not a snapshot, so what it sees depends on
                // when it enumerates.
                new ReconhecimentoFacial_SelecionarFaces(ItemsSelecionados).Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ProcessarOCR_Click(object sender, RoutedEventArgs e)
        {
        }




        /// <summary>
        /// Shared handler for the five tool entries, which are told apart by the Ferramenta value
        /// stored in each menu item's Tag.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ItemsSelecionados.Count() == 0)
                    return;

                // A Tag that is null or not a Ferramenta throws here and ends in the catch.
                var ferramenta = (Ferramenta)(sender as MenuItem).Tag;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
                    return;

                // Returns quietly when the device for IdDispositivo is not found in this window.
                var dispositivo = ExploradorCelularesHelper.LocalizarDispositivoNaJanela(this, IdDispositivo);
                if (dispositivo == null)
                    return;

                // Picks the first default item whose provider matches the literal text; it can be
                // null and is passed on as is.
                var itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares");

                var (Entidades, Ligacoes) = EnviarArquivosDispositivo.PopularListaEntidadeLigacaoMidiaDoDispositivo(ItemsSelecionados, itemPadrao, dispositivo);

                // A Ferramenta value not listed in these cases does nothing after the entities and
                // links are built.
                switch (ferramenta)
                {
                    case Ferramenta.AnaliseDeVinculos:
                        new AnaliseDeVinculos(Entidades, Ligacoes).Show();
                        break;
                    case Ferramenta.Conjuntos:
                        ConjuntoHelper.EnviarDadosParaConjuntos(Entidades, Ligacoes);
                        break;

                    case Ferramenta.Mapa:
                        new MapaMain(null, Entidades, Ligacoes, "").Show();
                        break;
                    case Ferramenta.Grafico:
                        new GraficoMain(Entidades, Ligacoes).Show();
                        break;
                    case Ferramenta.PadroesTemporais:
                        new PadroesTemporais(Entidades, Ligacoes).Show();
                        break;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }
        }

        /// <summary>
        /// Each entry stores its Ferramenta value as the menu item's tag, which MenuItem_Click
        /// casts back to choose the tool.
        /// </summary>
        private void CarregarItensDeMenuDeContextoParaFerramentas(MenuItem menuItem)
        {
            ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), menuItem, "AnaliseDeVinculos_Cor", MenuItem_Click, Ferramenta.AnaliseDeVinculos);
            ContextMenuHelper.CriarItem(Lang.Label("Mapa"), menuItem, "Mapa_Cor", MenuItem_Click, Ferramenta.Mapa);
            ContextMenuHelper.CriarItem(Lang.Label("Grafico"), menuItem, "Grafico_Cor", MenuItem_Click, Ferramenta.Grafico);
            ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), menuItem, "PadroesTemporais_Cor", MenuItem_Click, Ferramenta.PadroesTemporais);
            ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), menuItem, "Conjuntos_Cor", MenuItem_Click, Ferramenta.Conjuntos);
        }

    }


    /// <summary>
    /// One media file bound to a tile; it raises PropertyChanged for selection and face-count
    /// changes so the bound views refresh.
    /// </summary>
    public class ItemMidia: INotifyPropertyChanged
    {
        public List<FotoFace> Selecao { get; set; } = new List<FotoFace>();

        private bool _isSelected;

        /// <summary>
        /// Thumbnail rule: use the first cached file whose name, up to "_thumb", equals this file's
        /// name with or without extension. Otherwise a video gets a temporary thumbnail, and
        /// any other media gets an empty path.
        /// </summary>
        public ItemMidia(FileInfo fileInfo, string pathBase, MidiaExplorador midia, ObservableCollection<FileInfo> listaArquivos)
        {
            FileInfo = fileInfo;
            PathBase = pathBase;
            TipoMidia = midia;

            var itemCache = string.Empty;
            // A null list skips the cache search, so PathThumb comes only from the video rule.
            if (listaArquivos != null)
            {
                // The part before "_thumb" must equal the name, so "a.jpg" does not pick up
                // "ab_thumb.png".
                itemCache = listaArquivos.FirstOrDefault(arq => EhThumbDe(arq, fileInfo))?.FullName;
            }

            // IsNullOrEmpty covers both a search with no match, which gives null, and a skipped
            // search.
            if (!string.IsNullOrEmpty(itemCache))
                PathThumb = itemCache;
            else
                PathThumb = midia == MidiaExplorador.Video? ImagemHelper.CriarThumbTemporariaVideo(fileInfo) : string.Empty;
            
        }

        /// <summary>
        /// Splits at the last "_thumb", so "foto.jpg_thumb.png" matches "foto.jpg" by its full name
        /// and "foto_thumb.png" matches it by the name without extension.
        /// </summary>
        private static bool EhThumbDe(FileInfo arq, FileInfo fileInfo)
        {
            var indice = arq.Name.LastIndexOf("_thumb");
            if (indice < 0)
                return false;
            var prefixo = arq.Name.Substring(0, indice);
            // String equality here is ordinal and case-sensitive, so "Foto_thumb.png" does not
            // match "foto.jpg".
            return prefixo == Path.GetFileNameWithoutExtension(fileInfo.Name) || prefixo == fileInfo.Name;
        }

        public FileInfo FileInfo { get; set; }
        public MidiaExplorador TipoMidia { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            // The event is raised on every assignment, even when the value does not change.
            set { _isSelected = value; NotifyPropertyChanged("IsSelected"); }
        }


        private int _facesSelecionadas;
        public int FacesSelecionadas
        {
            get => _facesSelecionadas;
            set
            {
                _facesSelecionadas = value;
                NotifyPropertyChanged("FacesSelecionadas");
                // SelecaoFormatada is derived from this count, so it is announced too and the
                // bound text refreshes.
                NotifyPropertyChanged("SelecaoFormatada");
            }
        }

        /// <summary>
        /// Raises no change notification; the formatted text picks up a new total only on the next
        /// FacesSelecionadas change.
        /// </summary>
        public int TotalFaces { get; set; }
        /// <summary>
        /// Example: 3 faces selected out of 10 gives "3/10".
        /// </summary>
        public string SelecaoFormatada => $"{FacesSelecionadas.ToString()}/{TotalFaces.ToString()}";
        public string FullName => FileInfo.FullName;

        public string PathBase { get; set; }

        public string PathThumb { get; set; }

        #region INotifyPropertyChanged
        private void NotifyPropertyChanged(string info)
        {
            // The event is null until something subscribes, so the check skips raising it with no
            // listeners.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
