/*
 * Shows one video search result: a thumbnail loaded from imagemUrl, the title as a hyperlink, the
 * URL, the description, and localized lines for publication date, format and duration. Each
 * optional text falls back to its bare label when null. Clicking the link opens the URL outside
 * the app.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPesquisaWebVideo.xaml
    /// </summary>
    public partial class UCPesquisaWebVideo : UserControl
    {
        public UCPesquisaWebVideo(string titulo, string url, string descricao, string dataHora, string formato, string imagemUrl, string duracao)
        {
            InitializeComponent();
            this.img.Source = ImagemHelper.imagemBitmapDeUriString(imagemUrl, 140, 180);
            this.tbTituloImg.Text = titulo;
            this.hlTituloImg.NavigateUri = new Uri(url);
            this.tbUrlImg.Text = url;
            this.tbDescricao.Text = descricao;
            if (dataHora != null)
                this.tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + dataHora;
            else
                this.tbData.Text = Lang.Label("Data/Hora_publicacao") + ":";
            // The format is appended right after the label with no separator added, unlike the
            // date line, which inserts ": ".
            if (formato != null)
                this.tbFormato.Text = Lang.Label("Formato") + (formato);
            else
                this.tbFormato.Text = Lang.Label("Formato");
            // An ISO 8601 duration such as "PT4M13S" has its "PT" prefix replaced by the localized
            // label, giving label + "4M13S".
            if (duracao != null)
                this.tbDuracao.Text = duracao.Replace("PT", Lang.Label("Duracao"));
            else
                this.tbDuracao.Text = Lang.Label("Duracao") + ":";
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The same shell launch is used as for the general result, with the event marked
            // handled.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
