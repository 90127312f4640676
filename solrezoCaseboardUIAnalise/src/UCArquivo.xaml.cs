/*
 * Shows the details of one local file in a WPF user control: its name, folder, creation time,
 * readable size, extension and icon. Two hyperlinks open the file or its folder through the shell.
 * The constructor fills every text block from the FileInfo and then keeps the ArquivoLocal. If
 * opening a link fails, the path is copied to the clipboard and an error box explains it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCArquivo.xaml
    /// </summary>
    public partial class UCArquivo : UserControl
    {
        public ArquivoLocal ArquivoLocal { get; set; }

        #region Construtores
        public UCArquivo(ArquivoLocal arquivoLocal)
        {
            InitializeComponent();

            tbNomeArquivo.Text = arquivoLocal.FileInfo.Name;
            // An absolute local path becomes a file URI; the handlers later use OriginalString to
            // get back the path exactly as it was given.
            linkCaminhoArquivo.NavigateUri = new Uri(arquivoLocal.FileInfo.FullName);
            linkCaminhoPasta.NavigateUri = new Uri(arquivoLocal.FileInfo.Directory.ToString());
            tbCaminhoPasta.Text = arquivoLocal.FileInfo.Directory.ToString();
            tbDataArquivo.Text = Lang.Label("Criacao") + ": " + arquivoLocal.FileInfo.CreationTime.ToString();
            tbTamanhoArquivo.Text = Lang.Label("Tamanho") + ": " + BytesToString(arquivoLocal.FileInfo.Length);
            iconeArquivo.Source = arquivoLocal.Icone;
            tbExtensao.Text = arquivoLocal.FileInfo.Extension;
            this.ArquivoLocal = arquivoLocal;
        }

        private static string BytesToString(long byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" }; //Longs run out around EB
            // Zero must return early because Math.Log(0, 1024) is negative infinity and would give
            // no valid suffix index.
            if (byteCount == 0) return "0" + suf[0];
            long bytes = Math.Abs(byteCount);
            // The unit is picked by the floor of log base 1024: 1536 bytes gives log ≈ 1.058, so
            // place 1; 1536 / 1024 = 1.5, which yields "1.5KB".
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + suf[place];
        }
        #endregion
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // UseShellExecute lets the operating system open the file with its associated
                // program, or open a folder in the file browser.
                Process.Start(new ProcessStartInfo(e.Uri.OriginalString)
                {
                    UseShellExecute = true
                });
                // Marking the event handled stops WPF from trying its own navigation to the URI.
                e.Handled = true;
            }
            catch(Exception ex)
            {
                // On failure, the path goes on the clipboard so the user can still open it by
                // hand.
                Clipboard.SetText(e.Uri.OriginalString);
                CbMessageBox.Show(ex.Message + Lang.Message("O_caminho_foi_copiado_para_a_area_de_transferencia."),MessageBoxImagem.Erro);
            }
        }

        private void Hyperlink_RequestNavigate_Pasta(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.OriginalString)
                {
                    UseShellExecute = true
                });
                e.Handled = true;
            }
            catch(Exception ex)
            {
                Clipboard.SetText(e.Uri.OriginalString);
                CbMessageBox.Show(ex.Message + Lang.Message("O_caminho_foi_copiado_para_a_area_de_transferencia."), MessageBoxImagem.Erro);
            }
        }
    }

    public class ArquivoLocal
    {
        public System.IO.FileInfo FileInfo { get; set; }
        /// <summary>
        /// The icon is looked up again from the full path on every read and is not cached.
        /// </summary>
        public ImageSource Icone { get {
                return ImagemHelper.FindIconForFilename(FileInfo.FullName,true);
            } }
    }
}
