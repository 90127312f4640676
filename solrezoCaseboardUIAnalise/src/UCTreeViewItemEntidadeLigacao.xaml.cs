/*
 * Tree entry that wraps an entity or a link in Objeto and shows a label and icon for its type. A
 * second constructor builds a yellow group header that shows the child count.
 */
using _solrezo.Caseboard.Entities;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeViewItemEntidadeLigacao : UserControl
    {
        /// <summary>
        /// Holds the wrapped Entidade or Ligacao as given to the constructor.
        /// </summary>
        public object Objeto { get; set; }
        public string Contador { get; set; }

        public UCTreeViewItemEntidadeLigacao(object objeto, bool exibeIcone = false)
        {
            InitializeComponent();

            Objeto = objeto;

            // Anything that is not an Entidade is treated as a Ligacao. Any other type becomes
            // null through "as", and reading its model name then throws.
            if (objeto is Entidade)
            {
                Entidade TagEntidade = objeto as Entidade;

                imgImagem.Source = System.Windows.Application.Current.Resources["EntidadeAzul"] as ImageSource;
                tbTexto.Text = TagEntidade.Etiqueta;

                // A null or empty label falls back to the text "Entidade".
                if (string.IsNullOrEmpty(TagEntidade.Etiqueta))
                    tbTexto.Text = "Entidade";

                // With exibeIcone, the entity's own icon from IconeHelper replaces the generic
                // blue one, and the same label fallback applies.
                if (exibeIcone)
                {
                    tbTexto.Text = TagEntidade.Etiqueta;
                    imgImagem.Source = IconeHelper.GetIcone(TagEntidade.Icone);

                    if (string.IsNullOrEmpty(TagEntidade.Etiqueta))
                        tbTexto.Text = "Entidade";
                }
            }
            else
            {
                Ligacao TagLigacao = objeto as Ligacao;

                imgImagem.Source = System.Windows.Application.Current.Resources["LigacaoAzul"] as ImageSource;
                tbTexto.Text = TagLigacao.LigacaoModelo.NomeExibicao;

                if (string.IsNullOrEmpty(TagLigacao.LigacaoModelo.NomeExibicao))
                    tbTexto.Text = "Ligação";
            }
        }

        /// <summary>
        /// objeto must be an Entidade. The count is read once here; for a model named X with 3
        /// child items the text is "X (3)", and it does not change when items are added later.
        /// </summary>
        public UCTreeViewItemEntidadeLigacao(object objeto, TreeViewItem tvItem)
        {
            InitializeComponent();

            Objeto = objeto;

            Entidade TagEntidade = objeto as Entidade;

            imgImagem.Source = System.Windows.Application.Current.Resources["EntidadeAmarelo"] as ImageSource;
            tbTexto.Text = TagEntidade.EntidadeModelo.NomeExibicao + " (" + tvItem.Items.Count.ToString() + ")";
        }
    }


}
