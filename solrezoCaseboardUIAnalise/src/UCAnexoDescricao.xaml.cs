using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>An attachment of a Colab request, as CaseboardColab lists it in the request's details.</summary>
    public partial class UCAnexoDescricao : UserControl
    {
        public UCAnexoDescricao(Arquivo arquivo)
        {
            InitializeComponent();
            tbNome.Text = arquivo.NomeArquivo;
        }
    }
}
