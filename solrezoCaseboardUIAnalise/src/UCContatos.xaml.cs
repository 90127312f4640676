/*
 * Shows the details of the contact selected in a grid. A name heading and labelled fields go in
 * one rich text box, the status goes in a second box, and each phone number gets its own line. The
 * photo depends on the contact's origin. An Instagram contact's picture is downloaded from its URL
 * through the configured proxy, a WhatsApp contact's picture is looked up in the file list given
 * to the constructor, and any other origin gets the unknown-contact resource. Errors outside the
 * photo lookup are reported in a message box.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCContatos.xam
    /// </summary>
    public partial class UCContatos : UserControl, IDisposable
    {
        /// <summary>
        /// Reference to the caller's file collection, kept as passed in. Only the WhatsApp photo
        /// lookup uses it, searching the file names.
        /// </summary>
        private ObservableCollection<FileInfo> ListaArquivos;
        public UCContatos(ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();
            this.ListaArquivos = listaArquivos;
        }

        private void dgVisualizarDados_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {               
                // When the selection is cleared or the row is not a ContatoExplorador, this is
                // null and the panel is only emptied.
                var dados = this.dgDados.SelectedItem as ContatoExplorador;
                // Both boxes are cleared before the null check, so a cleared selection leaves them
                // blank.
                rtbDados.LimparTexto();
                rtbStatus.LimparTexto();
                if (dados == null)
                {
                    // The phone list needs clearing here too, because the early return skips the
                    // later clear.
                    lbTelefones.Children.Clear();
                    return;
                }

                if (!string.IsNullOrEmpty(dados.Nome))
                {
                    Paragraph paragraph = new Paragraph();
                    paragraph.LineHeight = 16;
                    paragraph.TextAlignment = TextAlignment.Center;
                    paragraph.Foreground = Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush;
                    paragraph.Inlines.Add(new Bold(new Run(dados.Nome) { FontSize = 15 }));
                    rtbDados.Document.Blocks.Add(paragraph);
                }               

                // The ID row is always written, while every other field appears only when it has a
                // value.
                rtbDados.InserirParagrafo(Lang.Label("ID"), dados.Id.ToString(), 1);

                if (!string.IsNullOrEmpty(dados.Status))
                {
                    rtbStatus.InserirParagrafo(dados.Status, 7);
                }

                if (!string.IsNullOrEmpty(dados.Identificador))
                {
                    rtbDados.InserirParagrafo(Lang.Label("Guid"), dados.Identificador, 1);
                }

                // "G" uses the current culture's short date with long time, so the field shows
                // date, hours, minutes and seconds.
                if (dados.DataCriacao != null)
                {
                    rtbDados.InserirParagrafo(Lang.Label("Data_Criacao"), dados.DataCriacao?.ToString("G"), 1);
                }

                if (dados.UltimaAlteracao != null)
                {
                    rtbDados.InserirParagrafo(Lang.Label("Data_Alteracao"), dados.UltimaAlteracao?.ToString("G"), 1);

                }

                if (!string.IsNullOrEmpty(dados.Origem))
                {
                    rtbDados.InserirParagrafo(Lang.Label("Origem"), dados.Origem, 1);
                }

                if (!string.IsNullOrEmpty(dados.ArquivoOrigem))
                {
                    rtbDados.InserirParagrafo(Lang.Label("Arquivo_Origem"), dados.ArquivoOrigem, 1);
                }

                lbTelefones.Children.Clear();
                foreach (var numero in dados.Numeros)
                {
                    var tbMessage = new TextBlock();
                    tbMessage.TextWrapping = TextWrapping.Wrap;
                    tbMessage.FontSize = 12;
                    // When a number has no type, the localized "Numero" label is used as its
                    // caption, giving "label: number".
                    tbMessage.Inlines.Add(new Bold(new Run((!string.IsNullOrEmpty(numero.Tipo) ? numero.Tipo : Lang.Label("Numero")) + ": ")));
                    tbMessage.Inlines.Add(new Run(numero.Numero));
                    lbTelefones.Children.Add(tbMessage);                   
                }
                      
                // Origin is compared with the localized label text, so the stored origin must
                // match that text exactly for either photo branch to run. When the matching branch
                // finds no photo name or URL, the image is left as it was.
                if(dados.Origem == Lang.Label("Instagram"))
                {
                    if (!string.IsNullOrEmpty(dados.FotoUrl))
                    {
                        // This inner try keeps a failed download or decode from reaching the outer
                        // message box. Such a failure only shows the unknown-contact picture.
                        try
                        {
                            var imgData = new WebClient();
                            imgData.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                            var bytes = imgData.DownloadData(dados.FotoUrl);
                            imgContato.Source = ImagemHelper.ByteArrayToBitmapImage(bytes, 100, 100);
                        }
                        catch
                        {
                            this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                        }
                    }
                }   
                else if (dados.Origem == Lang.Label("WhatsApp"))
                {                                   
                    try
                    {
                        if (!string.IsNullOrEmpty(dados.Foto))
                        {
                            // Several files can contain the photo name, so the largest is taken.
                            // For example, with a 2,000-byte and a 500-byte match, the 2,000-byte
                            // file is used.
                            var validar = ListaArquivos.OrderByDescending(x => x.Length).FirstOrDefault(s => s.Name.Contains(dados.Foto));
                            // The file is checked on disk again because the FileInfo list may
                            // describe files that no longer exist. If none is found, the stored
                            // photo path is tried before the unknown-contact picture.
                            if (validar != null && File.Exists(validar.FullName))
                            {
                                this.imgContato.Source = ImagemHelper.imagemBitmapDeUriString(validar.FullName, 100, 100);
                            }
                            else if (!string.IsNullOrEmpty(dados.CaminhoFoto))
                            {
                                this.imgContato.Source = ImagemHelper.imagemBitmapDeUriString(dados.CaminhoFoto, 100, 100);
                            }
                            else
                            {
                                this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                            }
                        }
                    }
                    catch
                    {
                        this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                    }                  
                }
                else 
                {
                    this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region :: IDisposable ::

        /// <summary>
        /// Suppresses finalization for this control and forces a blocking garbage collection;
        /// nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        #endregion
    }
}
