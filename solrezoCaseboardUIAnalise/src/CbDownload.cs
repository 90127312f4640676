using System;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Downloads one file to the given path, showing its progress. ShowDialog answers true once the file is
    /// saved, false when the download fails or the window is closed before the end.
    /// </summary>
    public class CbDownload : Window
    {
        private readonly string _url;
        private readonly string _destino;
        private readonly ProgressBar _progresso = new ProgressBar { Height = 18, Width = 360, Maximum = 100 };

        public CbDownload(string url, string destino)
        {
            _url = url;
            _destino = destino;
            Title = Lang.Label("Caseboard");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var painel = new StackPanel { Margin = new Thickness(12) };
            painel.Children.Add(new TextBlock { Text = Path.GetFileName(destino), Margin = new Thickness(0, 0, 0, 8) });
            painel.Children.Add(_progresso);
            Content = painel;
            Loaded += async (s, e) => await Baixar();
        }

        private async System.Threading.Tasks.Task Baixar()
        {
            try
            {
                using (var cliente = new HttpClient())
                using (var resposta = await cliente.GetAsync(_url, HttpCompletionOption.ResponseHeadersRead))
                {
                    resposta.EnsureSuccessStatusCode();
                    long? total = resposta.Content.Headers.ContentLength;
                    _progresso.IsIndeterminate = total == null;
                    using (var origem = await resposta.Content.ReadAsStreamAsync())
                    using (var arquivo = File.Create(_destino))
                    {
                        var buffer = new byte[81920];
                        long lidos = 0;
                        int n;
                        while ((n = await origem.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await arquivo.WriteAsync(buffer, 0, n);
                            lidos += n;
                            if (total > 0)
                                _progresso.Value = lidos * 100.0 / total.Value;
                        }
                    }
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Title, MessageBoxBotao.OK, MessageBoxImagem.Erro);
                if (IsVisible)
                    DialogResult = false;
            }
        }
    }
}
