using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The first step of ReconhecimentoFacial: the functions the wizard offers (search, cluster, link diagram);
    /// choosing one hands it to the window.
    /// </summary>
    public partial class UCAcoesReconhecimentoFacial : UserControl
    {
        public List<FuncaoReconhecimentoFacial> Acoes { get; } = new[] { FuncaoFaces.Pesquisar, FuncaoFaces.Cluster, FuncaoFaces.AnaliseDeVinculos }
            .Select(tipo => new FuncaoReconhecimentoFacial { Tipo = tipo }).ToList();

        public UCAcoesReconhecimentoFacial()
        {
            InitializeComponent();
            lstAcoes.ItemsSource = Acoes;
        }

        internal void SelecionarAcao(ReconhecimentoFacial janela, FuncaoFaces tipo)
        {
            var acao = Acoes.First(a => a.Tipo == tipo);
            foreach (var item in Acoes)
            {
                item.Selecionado = item == acao;
            }
            lstAcoes.SelectedItem = acao;
            janela.AlterarControleFuncaoSelecionada(acao);
        }

        private void lstAcoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A choice made through SelecionarAcao is already marked and handed on.
            if (lstAcoes.SelectedItem is FuncaoReconhecimentoFacial acao && !acao.Selecionado && Window.GetWindow(this) is ReconhecimentoFacial janela)
            {
                SelecionarAcao(janela, acao.Tipo);
            }
        }
    }
}
