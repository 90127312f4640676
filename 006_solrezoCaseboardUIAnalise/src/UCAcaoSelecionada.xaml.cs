using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Shows the face-recognition action chosen in ReconhecimentoFacial: its icon and its name.
    /// </summary>
    public partial class UCAcaoSelecionada : UserControl
    {
        public UCAcaoSelecionada()
        {
            InitializeComponent();
        }

        internal void SetFuncaoSelecionada(FuncaoReconhecimentoFacial funcao)
        {
            imgAcao.Source = funcao.Icone;
            tbAcao.Text = funcao.Item;
        }
    }
}
