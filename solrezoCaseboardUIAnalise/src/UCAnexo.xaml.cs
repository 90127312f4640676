using System.IO;
using System.Windows.Controls;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A file chosen to go with a Colab request or answer (NovaRequisicao, RequisicaoResponder): its name and the
    /// remove button, whose Click the window wires.
    /// </summary>
    public partial class UCAnexo : UserControl
    {
        public FileInfo Arquivo { get; set; }

        public UCAnexo(FileInfo arquivo)
        {
            InitializeComponent();
            Arquivo = arquivo;
            tbNome.Text = arquivo.Name;
            btnRemoverAnexo.Content = Lang.Label("Remover");
        }
    }
}
