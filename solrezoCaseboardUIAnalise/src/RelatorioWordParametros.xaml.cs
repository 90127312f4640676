/*
 * Collects the options for a Word report in a dialog: which standard attributes to include and an
 * optional .docx template path. The parent attribute checkbox pushes its state to eleven child
 * boxes. GetAtributosPadraoSelecionados turns the ticked children into attribute names. The
 * template path is kept in tbArquivoModelo. Confirming sets DialogResult to true and closes the
 * window.
 */
using _solrezo.Languages;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for RelatorioWordParametros.xaml
    /// </summary>
    public partial class RelatorioWordParametros : ChromelessWindow
    {
        public RelatorioWordParametros()
        {
            InitializeComponent();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only allowed when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }

        private void cbAtributosPadrao_Checked(object sender, RoutedEventArgs e)
        {
            // The parent box ticks or clears every standard-attribute box under it.
            foreach (var cb in new[] { cbLatitude, cbLongitude, cbOrigem, cbTipoOrigem, cbClassFonte, cbClassInformacao, cbClassConfiabilidade, cbUsuarioIdCriacao, cbDataCriacao, cbUsuarioIdAlteracao, cbDataAlteracao })
            {
                // IsChecked is a nullable bool, so an indeterminate parent copies null to every
                // child.
                cb.IsChecked = cbAtributosPadrao.IsChecked;
            }
        }

        public List<string> GetAtributosPadraoSelecionados()
        {
            // Only an explicit false returns early; an indeterminate (null) parent falls through
            // and the children are read one by one.
            if (this.cbAtributosPadrao.IsChecked == false)
                return new List<string>();

            List<string> listaAtributos = new List<string>();

            // Names are added in this fixed order and only for boxes that are exactly true; e.g.
            // ticking Latitude and DataCriacao yields ["Latitude", "DataCriacao"].
            if (this.cbLatitude.IsChecked == true)
                listaAtributos.Add("Latitude");

            if (this.cbLongitude.IsChecked == true)
                listaAtributos.Add("Longitude");

            if (this.cbOrigem.IsChecked == true)
                listaAtributos.Add("Origem");

            if (this.cbTipoOrigem.IsChecked == true)
                listaAtributos.Add("TipoOrigem");

            if (this.cbClassFonte.IsChecked == true)
                listaAtributos.Add("ClassFonte");

            if (this.cbClassInformacao.IsChecked == true)
                listaAtributos.Add("ClassInformacao");

            if (this.cbClassConfiabilidade.IsChecked == true)
                listaAtributos.Add("ClassConfiabilidade");

            if (this.cbUsuarioIdCriacao.IsChecked == true)
                listaAtributos.Add("UsuarioIdCriacao");

            if (this.cbDataCriacao.IsChecked == true)
                listaAtributos.Add("DataCriacao");

            if (this.cbUsuarioIdAlteracao.IsChecked == true)
                listaAtributos.Add("UsuarioIdAlteracao");

            if (this.cbDataAlteracao.IsChecked == true)
                listaAtributos.Add("DataAlteracao");

            return listaAtributos;
        }

        private void btnEscolherArquivo_Click(object sender, RoutedEventArgs e)
        {
            // The filter offers only *.docx under a localized label, and AddExtension appends
            // .docx to a name typed without an extension.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = Lang.Label("Arquivo_do_MS_Word") + " (*.docx)|*.docx",
                AddExtension = true,
                DefaultExt = ".docx"
            };

            // Cancelling leaves any previously chosen path unchanged.
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            this.tbArquivoModelo.Text = openFileDialog.FileName;
        }

        private void miExcluirArquivo_Click(object sender, RoutedEventArgs e)
        {
            // An empty text box is how the dialog represents having no template.
            this.tbArquivoModelo.Text = "";
        }
    }
}
