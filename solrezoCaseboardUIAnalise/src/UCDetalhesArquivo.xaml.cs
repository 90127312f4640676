/*
 * Fills a file's detail view: its type picks an icon from the application resources, and its name,
 * creation date and creating user's full name fill the text blocks.
 */
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDetalhesArquivo.xaml
    /// </summary>
    public partial class UCDetalhesArquivo : UserControl
    {
        public UCDetalhesArquivo()
        {
            InitializeComponent();
        }

        internal void CarregarDetalhesDoArquivo(ArquivoCaseboard arquivoCaseboard)
        {
            // The resource key comes from the file type; a resource that is not an ImageSource
            // leaves the icon empty.
            imgIcone.Source = Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(arquivoCaseboard.Tipo)] as System.Windows.Media.ImageSource;

            tbNomeArquivo.Text = arquivoCaseboard.NomeArquivo;
            tbDataCriacao.Text = arquivoCaseboard._dataCriacao;

            tbUsuarioCriacao.Text = new RegistroServidorLicencaHelper().GetUsuario(arquivoCaseboard.IDUsuarioCriacao).NomeCompleto;

            UpdateLayout();
        }

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
