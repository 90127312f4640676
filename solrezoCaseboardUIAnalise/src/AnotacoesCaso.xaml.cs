/*
 * Shows the annotations of one case in a rich text box and lets the user add more. The constructor
 * stores the case id, clears the box and loads the saved annotations newest first. Each annotation
 * becomes a paragraph titled with its author's full name and its creation time. A new annotation
 * is taken from a dialog, saved, then inserted into the box.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AnotacoesCaso.xaml
    /// </summary>
    public partial class AnotacoesCaso : ChromelessWindow
    {
        /// <summary>
        /// Set once in the constructor and used both to load annotations and to open the add
        /// dialog.
        /// </summary>
        private int _idCaso { get; set; }

        public AnotacoesCaso(int idCaso)
        {
            InitializeComponent();
            _idCaso = idCaso;
            // Clears the box before loading, so it holds only the loaded annotations.
            RichTextBoxHelper.LimparTexto(rtbAnotacoes);
            CarregarAnotacoesDoCaso();
        }

        private void CarregarAnotacoesDoCaso()
        {
            // One helper instance serves every author lookup in the loop.
            RegistroServidorLicencaHelper serverlicence = new RegistroServidorLicencaHelper();
            // Sorted by creation date descending, so the most recent annotation is inserted first.
            foreach (Entities.AnotacaoCaso itemAtual in 
                WorkFlowBO.GetAnotacoesDoCaso(_idCaso, App.ConfiguracaoCaseboard.Conexao).OrderByDescending(x => x.DataCriacao).ToList())
            {
                // Title is author name plus the date in the current culture's general ("G")
                // format.
                string titulo = serverlicence.GetUsuario(itemAtual.UsuarioIdCriacao).NomeCompleto +
                    " (" + itemAtual.DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture) + ")";
                RichTextBoxHelper.InserirParagrafo(rtbAnotacoes, titulo, itemAtual.Anotacao, 7);
            }
        }

        private void btnAdicionarAnotacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarAnotacao aAdAnotacao = new AdicionarAnotacao(_idCaso, null);
                // If the dialog is cancelled, nothing is saved and the box is left as it was.
                if (aAdAnotacao.ShowDialog() != true)
                {
                    return;
                }
                // Saved before display, so a failed insert shows an error and adds no paragraph.
                WorkFlowBO.InserirAnotacaoDoCaso(aAdAnotacao.AnotacaoCaso, App.ConfiguracaoCaseboard.Conexao);
                // Uses the logged-in user's name here, not the lookup used when loading.
                string titulo = App.UsuarioLogado.NomeCompleto + " (" + aAdAnotacao.AnotacaoCaso.DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture) + ")";
                RichTextBoxHelper.InserirParagrafo(rtbAnotacoes, titulo, aAdAnotacao.AnotacaoCaso.Anotacao, 7);
            }
            catch (Exception erro)
            {
                // Any failure is shown as an error message and the window stays open.
                CbMessageBox.Show(erro.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
