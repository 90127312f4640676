/*
 * Shows one general web search result: the title as a clickable hyperlink, the URL, the
 * description and a localized publication date/time line. Clicking the link opens the address in
 * the system's default handler.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPesquisaWebTudo.xaml
    /// </summary>
    public partial class UCPesquisaWebTudo : UserControl
    {
        public UCPesquisaWebTudo(string titulo, string url, string descricao, string dataHora)
        {
            InitializeComponent();
            this.tbTitulo.Text = titulo;
            // new Uri(string) throws if url is null or not an absolute URI, so the caller must
            // pass a full address.
            this.hlTitulo.NavigateUri = new Uri(url);
            this.tbUrl.Text = url;
            this.tbDescricao.Text = descricao;
            // When no date is given, the localized label still appears, ending in a bare colon, so
            // the row keeps its caption.
            if (dataHora != null)
                this.tbDataHora.Text = Lang.Label("Data/Hora_publicacao") + ": " + dataHora;
            else
                this.tbDataHora.Text = Lang.Label("Data/Hora_publicacao") + ":";
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the operating system open the URL in its default browser, and
            // marking the event handled stops WPF from navigating on its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
