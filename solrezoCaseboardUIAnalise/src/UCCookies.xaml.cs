/*
 * Fills a rich text box with the fields of the cookie selected in a grid, one labelled paragraph
 * per field.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCCookies.xam
    /// </summary>
    public partial class UCCookies : UserControl
    {
        public UCCookies()
        {
            InitializeComponent();
        }

        private void dgDados_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A cleared selection leaves this null, and the panel is then left empty.
            var dado = this.dgDados.SelectedItem as CookiesGrid;

            rtbDados.LimparTexto();

            if (dado == null)
                return;

            // All eight fields are written in a fixed order whether or not they have a value;
            // unlike the contact view, none are skipped.
            rtbDados.InserirParagrafo(Lang.Label("Nome"), dado.Nome, 7);

            // A missing date is passed as null text. A present one is formatted with the current
            // culture's general date and long time pattern.
            rtbDados.InserirParagrafo(Lang.Label("Data_Criacao"), (dado.DataCriacao != null ? dado.DataCriacao.Value.ToString("G", CultureInfo.CurrentCulture) : null), 7);

            rtbDados.InserirParagrafo(Lang.Label("Valor"), dado.Valor, 7);

            rtbDados.InserirParagrafo(Lang.Label("Dominio"), dado.Dominio, 7);

            rtbDados.InserirParagrafo(Lang.Label("Ultimo_Acesso"), (dado.DataUltimoAcesso != null ? dado.DataUltimoAcesso.Value.ToString("G", CultureInfo.CurrentCulture) : null), 7);

            rtbDados.InserirParagrafo(Lang.Label("Data_de_Expiracao"), (dado.DataExpiracao != null ? dado.DataExpiracao.Value.ToString("G", CultureInfo.CurrentCulture) : null), 7);

            rtbDados.InserirParagrafo(Lang.Label("Origem"), dado.Origem, 7);

            rtbDados.InserirParagrafo(Lang.Label("Arquivo_Origem"), dado.ArquivoOrigem, 7);
        }
    }
}
