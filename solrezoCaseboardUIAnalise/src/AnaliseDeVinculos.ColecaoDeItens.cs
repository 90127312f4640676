/*
 * Rebuilds the selection and filter lists of the link-analysis window from what is currently on
 * the board. It handles entities first and links second, each as a sorted list of distinct model
 * display names. When a list is non-empty it is handed to every ribbon dropdown and to the
 * parameter-based selection control that offers that kind of choice. When a list is empty, those
 * controls' panels and combo boxes are cleared directly. Several dropdowns take part in both
 * passes, holding entity names in their first list and link names in their second.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// The two passes are independent. A board with links but no entities clears only the
        /// entity lists and still fills the link lists.
        /// </summary>
        public void ColecaoDeItensAlterada()
        {
            // ENTIDADES
            List<string> todasEntidades = Board.GetEntidadesVisuais().GroupBy(ent => ent.Entidade.EntidadeModelo.NomeExibicao).Select(ent => ent.Key).OrderBy(ent => ent).ToList();

            // The list is built by grouping on the display name and keeping each key, so names
            // repeat at most once. For example, visuals named Pessoa, Veiculo, Pessoa give
            // [Pessoa, Veiculo].
            if (todasEntidades.Any())
            {
                ucRibbonButtonDropDownSelecionarTodasEntidades.AtualizarListaBotoes(TipoObjeto.Entidade, todasEntidades);

                // This dropdown gets entity names in its first checkbox list here. The link pass
                // below fills its second list through AtualizarListaCheckBox2.
                ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas.AtualizarListaCheckBox(todasEntidades);

                ucRibbonButtonDropDownSelecionarVizinhosEmComum.AtualizarListaCheckBox(todasEntidades);

                ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto.AtualizarListaCheckBox(todasEntidades);

                ucRibbonButtonDropDownRemoverSelecaoDasEntidades.AtualizarListaBotoes(TipoObjeto.Entidade, todasEntidades);

                ucSelecaoComParametrosDeEntidade.AtualizarListaCheckBoxesEntidades(todasEntidades);
            }
            else
            {
                // With no entities, the entries left from an earlier call are removed by clearing
                // each panel's children directly rather than through the update methods.
                ucRibbonButtonDropDownSelecionarTodasEntidades.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownSelecionarVizinhosEmComum.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownRemoverSelecaoDasEntidades.spListaDeBotoes.Children.Clear();

                // The update path fills entity options through one method, but the empty path
                // clears the origin and destination filters as two separate combo boxes.
                ucSelecaoComParametrosDeEntidade.cbFiltroDeEntidadesDeOrigem.Items.Clear();
                ucSelecaoComParametrosDeEntidade.cbFiltroDeEntidadesDeDestino.Items.Clear();
            }

            // LIGACOES
            List<string> todasLigacoes = Board.GetLigacoesVisuais().GroupBy(lig => lig.Ligacao.LigacaoModelo.NomeExibicao).Select(lig => lig.Key).OrderBy(lig => lig).ToList();

            // Same distinct, sorted grouping as above, keyed on the link model's display name.
            if (todasLigacoes.Any())
            {
                ucRibbonButtonDropDownSelecionarTodasLigacoes.AtualizarListaBotoes(TipoObjeto.Ligacao, todasLigacoes);

                ucRibbonButtonDropDownSelecionarLigacoesDasEntidades.AtualizarListaCheckBox(todasLigacoes);

                ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas.AtualizarListaCheckBox2(todasLigacoes);

                ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades.AtualizarListaCheckBox(todasLigacoes);

                ucRibbonButtonDropDownSelecionarVizinhosEmComum.AtualizarListaCheckBox2(todasLigacoes);

                ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto.AtualizarListaCheckBox2(todasLigacoes);

                ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.AtualizarListaBotoes(TipoObjeto.Ligacao, todasLigacoes);

                ucSelecaoComParametrosDeEntidade.AtualizarListaCheckBoxesLigacoes(todasLigacoes);
            }
            else
            {
                ucRibbonButtonDropDownSelecionarTodasLigacoes.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownSelecionarLigacoesDasEntidades.spListaDeBotoes.Children.Clear();
                // Only spListaDeBotoes2, the link panel, is cleared for the shared dropdowns. This
                // leaves their entity panel, set in the first pass, untouched.
                ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas.spListaDeBotoes2.Children.Clear();
                ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades.spListaDeBotoes.Children.Clear();
                ucRibbonButtonDropDownSelecionarVizinhosEmComum.spListaDeBotoes2.Children.Clear();
                ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto.spListaDeBotoes2.Children.Clear();
                ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.spListaDeBotoes.Children.Clear();

                // Only the link filter is cleared here. The origin and destination entity filters
                // belong to the entity pass.
                ucSelecaoComParametrosDeEntidade.cbFiltroDeLigacoes.Items.Clear();
            }
        }
    }
}
