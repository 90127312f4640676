/*
 * Shows a list of video items as tiles and, for the tile picked, displays its thumbnail, file
 * details and metadata. The constructor wraps the supplied list in ListaVideos, which is both the
 * tile control's source and the record of which item is marked IsSelected. Selecting a tile stores
 * its FileInfo in imgMetadados.Tag, which the double-click and open-button handlers later read to
 * open the file externally. A right-click offers face processing, which opens a dialog for the
 * tile control's current selection. Each handler catches its errors and shows the message in a
 * message box.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Languages;
using _solrezo.UTILS;
using System.Linq;
using _solrezo.Caseboard.UI;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucVideos.xaml
    /// </summary>
    public partial class UCVideos : UserControl
    {
        /// <summary>
        /// Holds the same items the tile control displays; the IsSelected flags on these items
        /// decide whether the context menu appears.
        /// </summary>
        public ObservableCollection<ItemMidia> ListaVideos { get; set; }

        public UCVideos(System.Collections.Generic.List<ItemMidia> lista)
        {
            InitializeComponent();

            ListaVideos = new ObservableCollection<ItemMidia>(lista);

            tileViewControl.ItemsSource = ListaVideos;
        }

        private void tileViewControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ItemMidia itemMidia = (ItemMidia)((Syncfusion.Windows.Shared.TileViewControl)sender).SelectedItem;

                FileInfo file = itemMidia.FileInfo;

                // Clearing every flag first means the toggle below always leaves exactly this item
                // marked: after the loop its IsSelected is false, so negating it sets it to true.
                LimparSelecaoAnterior();
                itemMidia.IsSelected = !itemMidia.IsSelected;

                imgMetadados.Source = ImagemHelper.imagemBitmapDeUriString((tileViewControl.SelectedItem as ItemMidia).PathThumb);

                // The FileInfo kept here is the one later opened by double-clicking the image or
                // by btnAbrir.
                imgMetadados.Tag = file;

                rtbDados.LimparTexto();
                rtbDados.InserirParagrafo(Lang.Label("Nome"), file.Name, 7);
                rtbDados.InserirParagrafo(Lang.Label("Pasta"), file.DirectoryName, 7);
                rtbDados.InserirParagrafo(Lang.Label("Tamanho"), StringHelper.FormatarTamanhoDoArquivo(file.Length), 7);

                rtbMetadados.LimparTexto();

                // Each metadata key and value is written as one paragraph through ToString, so
                // each value appears in its default text form.
                var listaMetadados = ForenseHelper.GetMetadados(file);

                foreach (var metadado in listaMetadados)
                {
                    rtbMetadados.InserirParagrafo(metadado.Key.ToString(), metadado.Value.ToString(), 1);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void imgMetadados_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double click opens the file; single clicks do nothing.
                if (e.ClickCount == 2)
                {
                    ((FileInfo)imgMetadados.Tag).FullName.AbrirArquivosExternamente(false);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((FileInfo)imgMetadados.Tag).FullName.AbrirArquivosExternamente(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tileViewControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no item flagged, for instance before any tile has been chosen,
                // right-clicking shows no menu.
                if (!ListaVideos.Any(item => item.IsSelected)) return;

                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                ContextMenuHelper.CriarItem(Lang.Label("Processar_Faces"), contextMenu, "ReconhecimentoFacial_Cor", ReconhecimentoFacial_Click, null);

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
                // The video passed to the dialog comes from the tile control's current selection,
                // not from the IsSelected flags; ShowDialog blocks until the dialog closes.
                if (tileViewControl.SelectedItem == null) return;

                var reconhecimentoFacialCarregarVideo = new ReconhecimentoFacial_CarregarVideo(((ItemMidia)tileViewControl.SelectedItem).FileInfo);

                reconhecimentoFacialCarregarVideo.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void LimparSelecaoAnterior()
        {
            for (int i = 0; i < ListaVideos.Count; i++)
            {
                ListaVideos[i].IsSelected = false;
            }
        }
    }
}
