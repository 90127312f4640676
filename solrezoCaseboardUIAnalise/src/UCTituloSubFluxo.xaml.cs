/*
 * Header for a subflow: it shows the name, writes the status and definition into the rich text
 * box, and sets up an optional edit button.
 */
using _solrezo.Languages;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTituloSubFluxo.xaml
    /// </summary>
    public partial class UCTituloSubFluxo : UserControl
    {
        public UCTituloSubFluxo(_solrezo.Caseboard.Entities.TarefaCaso subFluxo, bool mostrarBotaoEditar = false, RoutedEventHandler eventoBotao = null)
        {
            InitializeComponent();

            tbNomeSubfluxo.Text = subFluxo.Nome;

            // The box is emptied before the status and definition paragraphs are added.
            RichTextBoxHelper.LimparTexto(rtbDetalhes);

            //Status
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Status"), subFluxo.GetStringStatus(), 3);

            //Definição do Subfluxo
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Definicao_de_Subfluxo"), subFluxo.GetTextoDefinicaoDoSubfluxo(), 3);

            if (!mostrarBotaoEditar)
                btnEditarFluxo.Visibility = Visibility.Collapsed;

            if (eventoBotao != null)
            {
                btnEditarFluxo.Click += new RoutedEventHandler(eventoBotao);

            }

            // The subflow is kept in the button's Tag so a click handler can read it from the
            // sender.
            btnEditarFluxo.Tag = subFluxo;
        }
    }
}
