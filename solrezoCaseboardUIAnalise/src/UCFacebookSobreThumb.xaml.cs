/*
 * Builds a small about panel from a PerfilFacebook. Gender, birth date, languages, phone, address
 * and relationship are each shown as a localized label, a colon and the value, and only when the
 * value is non-empty.
 */
using _solrezo.Languages;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFacebookSobreThumb.xaml
    /// </summary>
    public partial class UCFacebookSobreThumb : UserControl
    {       

        /// <summary>
        /// Reads the profile only at construction, so later changes to it are not shown.
        /// </summary>
        public UCFacebookSobreThumb(PerfilFacebook perfil)
        {
            InitializeComponent();

            // An empty or null field leaves its TextBlock at the visibility set in the XAML, so
            // absent data shows no label.
            if (!string.IsNullOrEmpty(perfil.Genero))
            {
                tbGenero.Visibility = System.Windows.Visibility.Visible;
                tbGenero.Text = Lang.Label("Genero") + ": " + perfil.Genero;
            }

            if (!string.IsNullOrEmpty(perfil.DataNascimento))
            {
                tbNascimento.Visibility = System.Windows.Visibility.Visible;
                tbNascimento.Text = Lang.Label("Data_de_Nascimento") + ": " + perfil.DataNascimento;
            }

            if (!string.IsNullOrEmpty(perfil.Idiomas))
            {
                tbIdiomas.Visibility = System.Windows.Visibility.Visible;
                tbIdiomas.Text = Lang.Label("Idiomas") + ": " + perfil.Idiomas;
            }

            if (!string.IsNullOrEmpty(perfil.Telefone))
            {
                tbTelefone.Visibility = System.Windows.Visibility.Visible;
                tbTelefone.Text = Lang.Label("Telefone") + ": " + perfil.Telefone;
            }

            // The address is shown under the Localizacao label.
            if (!string.IsNullOrEmpty(perfil.Endereco))
            {
                tbLocalizacao.Visibility = System.Windows.Visibility.Visible;
                tbLocalizacao.Text = Lang.Label("Localizacao") + ": " + perfil.Endereco;
            }
            if (!string.IsNullOrEmpty(perfil.Relacionamento))
            {
                tbRelacionamento.Visibility = System.Windows.Visibility.Visible;
                tbRelacionamento.Text = Lang.Label("Relacionamento") + ": " + perfil.Relacionamento;
            }
        }
    }
}
