/*
 * Dialog for replacing an entity's icon and display image, with a preview of each. The constructor
 * shows the given icon and optional image bytes. The two change buttons open an icon picker or a
 * file dialog and update NomeIcone, ImagemExibicao and the previews. Confirmar copies the shown
 * icon into Icone, sets Continuar and closes the window. Callers read these public members after
 * the window closes and use Continuar to tell a confirmation apart from Cancelar.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AlterarIconeEntidade : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public bool Continuar; // o usuário clicou em Continuar, sem essa flag, se ele clicar no "Fechar" (X), ele terá salvado as alterações de qualquer jeito, queremos abortar o processo em caso deste evento acontecer.
        private EntidadeModelo EntidadeModelo { get; set; }
        public string NomeIcone { get; set; }
        public ImageSource Icone { get; set; }
        public Arquivo ImagemExibicao { get; set; }

        public AlterarIconeEntidade(string icone, EntidadeModelo entidadeModelo, byte[] imagemExibicao = null)
        {
            InitializeComponent();
            // The icon name drives both the image lookup through IconeHelper and the localized
            // label through Lang.Icons, and it is kept in NomeIcone so it can be read back
            // unchanged if the user never picks another icon.
            imgIconeAtual.Source = IconeHelper.GetIcone(icone);
            tbIcone.Text = Lang.Icons(icone);
            NomeIcone = icone;
            EntidadeModelo = entidadeModelo;

            // The incoming bytes are used only for the preview and are not wrapped into
            // ImagemExibicao, so ImagemExibicao stays null unless the user chooses a new file.
            if (imagemExibicao != null)
            {
                imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(imagemExibicao, 100, 100);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Icone is taken from the preview at confirmation time, so it reflects the latest
                // pick from the icon picker or the constructor's icon if none was made.
                Icone = imgIconeAtual.Source;
                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnTrocarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The picker is modal and centered on this window, and it receives the entity
                // model; nothing changes here unless it returns DialogResult true.
                var iconesAdicionar = new IconesAdicionar { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner, EntidadeSelecionada = EntidadeModelo };

                iconesAdicionar.ShowDialog();

                if (iconesAdicionar.DialogResult == true)
                {
                    // On a successful pick the name, preview image, Tag and localized label are
                    // all refreshed from the same IconeSelecionado value.
                    NomeIcone = iconesAdicionar.IconeSelecionado;
                    imgIconeAtual.Source = null;
                    imgIconeAtual.Source = IconeHelper.GetIcone(iconesAdicionar.IconeSelecionado);
                    imgIconeAtual.Tag = iconesAdicionar.IconeSelecionado;
                    tbIcone.Text = Lang.Icons(iconesAdicionar.IconeSelecionado);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }

        private void btnTrocarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                OpenFileDialog openFileDlg = new OpenFileDialog();
                // The filter pairs a localized description with the accepted extensions, and
                // Multiselect is off, so FileName holds one path.
                openFileDlg.Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tiff; *.png; *.bmp";
                openFileDlg.DefaultExt = ".jpg";
                openFileDlg.Multiselect = false;

                Nullable<bool> result = openFileDlg.ShowDialog();
                if (result == true)
                {
                    // The chosen file is loaded into an Arquivo holding its bytes, full path, name
                    // and extension; the preview is then rebuilt from those bytes and the file
                    // name is shown next to it.
                    var arquivo = new Arquivo();
                    var fileInfo = new FileInfo(openFileDlg.FileName);

                    using (FileStream fileStream = new FileStream(openFileDlg.FileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] b = new byte[fileInfo.Length];
                        fileStream.Read(b, 0, (int)fileInfo.Length);
                        arquivo.Binario = b;
                        arquivo.NomeArquivoCompleto = fileInfo.FullName;
                        arquivo.NomeArquivo = fileInfo.Name;
                        arquivo.Extensao = fileInfo.Extension;
                    }

                    imgImagemExibicao.Source = null;
                    imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(arquivo.Binario, 100, 100);
                    tbImagem.Text = arquivo.NomeArquivo;
                    ImagemExibicao = arquivo;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
