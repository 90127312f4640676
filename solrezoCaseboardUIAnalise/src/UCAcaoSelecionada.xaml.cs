using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Shows, beside the steps of ReconhecimentoFacial, the function the user chose.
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
