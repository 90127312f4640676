/*
 * Searches the board for paths of links between two chosen entities, lists them shortest first,
 * and highlights the selected path in red. PesquisarCaminho asks the Board for the paths in the
 * direction picked in cbDirecao. It stores each path's list of LigacaoVisual in the Tag of a
 * ListViewItem, and the selection and button handlers read that Tag back. Highlighting changes the
 * shared Ligacao objects in place, so their original brushes and thickness are kept in
 * FormatosLigacoesAtuais and put back before another path is highlighted or when the highlight is
 * cleared. Each event handler catches any exception and shows its message in a CbMessageBox.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para SBIdentificarCaminho.xaml
    /// </summary>
    public partial class SBIdentificarCaminho : UserControl
    {
        /// <summary>
        /// The two endpoints of the search, set by the constructor: A is passed to the Board first
        /// and is the entity placed in the visited list, B is passed second.
        /// </summary>
        private EntidadeVisual EntidadeVisualA;
        private EntidadeVisual EntidadeVisualB;
        private Board Board;

        /// <summary>
        /// Only stores the arguments: the endpoint labels are built in UserControl_Loaded, and no
        /// search runs until PesquisarCaminho is called.
        /// </summary>
        public SBIdentificarCaminho(Board board, EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB)
        {
            InitializeComponent();
            this.Board = board;
            this.EntidadeVisualA = entidadeVisualA;
            this.EntidadeVisualB = entidadeVisualB;
        }

        /// <summary>
        /// Saved formatting of the links now shown in red; it is replaced with a new list each time
        /// the list selection changes.
        /// </summary>
        List<FormatoLigacao> FormatosLigacoesAtuais = new List<FormatoLigacao>();
        public void PesquisarCaminho()
        {
            // A is placed in the visited list before the search starts. The direction string is
            // the Tag of the selected combo item, so with no selection the cast yields null and
            // reading Tag throws; the calling handler then shows the error.
            List<EntidadeVisual> entidadesVisitadasAcimaDe0 = new List<EntidadeVisual>();
            List<List<LigacaoVisual>> retornoDeCaminhos = new List<List<LigacaoVisual>>();
            entidadesVisitadasAcimaDe0.Add(EntidadeVisualA);
            Board.GetCaminhosEntreDuasEntidades(EntidadeVisualA, EntidadeVisualB, ((ComboBoxItem)cbDirecao.SelectedItem).Tag.ToString(), entidadesVisitadasAcimaDe0, null, retornoDeCaminhos);
            // With no paths the list is still cleared before returning, so results from an earlier
            // search never remain after a search that finds nothing.
            if (!retornoDeCaminhos.Any())
            {
                lvResultados.Items.Clear();
                return;
            }

            lvResultados.Items.Clear();
            int numeroCaminho = 1;
            // Paths are numbered by link count, so "Caminho 1" is the shortest: paths of 3, 1 and
            // 2 links are listed as 1 - [1], 2 - [2] and 3 - [3]. The ordering is stable, so paths
            // of equal length keep the order the Board returned.
            foreach (var caminho in (from cam in retornoDeCaminhos
                                     orderby cam.Count ascending
                                     select cam))
            {
                // The Tag holds the path's own link list, which every handler below casts back to
                // List<LigacaoVisual>.
                ListViewItem nova = new ListViewItem
                {
                    Content = new UCTreeViewItem(Lang.Label("Caminho") + " " + numeroCaminho.ToString() + " - [" + caminho.Count().ToString() + " " + Lang.Label("passos") + "]", "Identificar_Caminho"),
                    Tag = caminho,
                    Height = 30
                };
                lvResultados.Items.Add(nova);
                numeroCaminho++;
            }

        }

        /// <summary>
        /// Adds one side label per endpoint, A first and then B.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCEntidadeEtiquetaLateral ucEntidadeEtiquetaA = new UCEntidadeEtiquetaLateral(EntidadeVisualA);
                UCEntidadeEtiquetaLateral ucEntidadeEtiquetaB = new UCEntidadeEtiquetaLateral(EntidadeVisualB);

                spEntidadesSelecionadas.Children.Add(ucEntidadeEtiquetaA);
                spEntidadesSelecionadas.Children.Add(ucEntidadeEtiquetaB);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnAtualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PesquisarCaminho();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs in two stages: it first restores every link of the previous highlight from its
        /// saved values, and then saves and highlights the links of the newly selected path.
        /// </summary>
        private void lvResultados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                foreach (FormatoLigacao item in FormatosLigacoesAtuais)
                {
                    item.LigacaoVisual.Ligacao.Cor = item.Cor;
                    // Arrow colours that were not set on the link fall back to the stored line
                    // colour.
                    item.LigacaoVisual.Ligacao.CorContornoSetas = item.CorContornoSetas != null ? item.CorContornoSetas : item.Cor;
                    item.LigacaoVisual.Ligacao.CorPreenchimentoSetas = item.CorPreenchimentoSetas != null ? item.CorPreenchimentoSetas : item.Cor;
                    item.LigacaoVisual.Ligacao.Espessura = item.Espessura;
                    item.LigacaoVisual.Desenhar(false);
                }

                // A fresh list replaces the old one, so links that were just restored are not
                // restored again on the next change.
                FormatosLigacoesAtuais = new List<FormatoLigacao>();

                // The selection is null after btnRemoverSelecaoDeCaminhos_Click sets SelectedIndex
                // to -1; in that case the method only restores.
                if (((ListView)sender).SelectedItem != null)
                {
                    foreach (LigacaoVisual item in ((ListViewItem)((ListView)sender).SelectedItem).Tag as List<LigacaoVisual>)
                    {
                        // The original values must be captured before the red brushes and the new
                        // thickness overwrite them; otherwise the saved formatting would already
                        // be red.
                        FormatosLigacoesAtuais.Add(new FormatoLigacao() { LigacaoVisual = item, Cor = item.Ligacao.Cor, CorContornoSetas = item.Ligacao.CorContornoSetas, CorPreenchimentoSetas = item.Ligacao.CorPreenchimentoSetas, Espessura = item.Ligacao.Espessura });
                        item.Ligacao.Cor = Brushes.Red;
                        item.Ligacao.CorContornoSetas = Brushes.Red;
                        item.Ligacao.CorPreenchimentoSetas = Brushes.Red;
                        // Thickness grows by one over its current value, so 2 becomes 3, and the
                        // saved 2 is written back on restore.
                        item.Ligacao.Espessura = item.Ligacao.Espessura + 1;
                        item.Desenhar(false);
                    }

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Collects each distinct entity at the ends of the path's links (a path A–X, X–B gives A,
        /// X and B once each) and asks the Board to zoom on those entities together with the path's
        /// links.
        /// </summary>
        private void btnMostrarNoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvResultados.SelectedIndex < 0)
                    return;

                if (((ListViewItem)lvResultados.SelectedItem).Tag is List<LigacaoVisual>)
                {
                    List<LigacaoVisual> caminho = ((ListViewItem)lvResultados.SelectedItem).Tag as List<LigacaoVisual>;
                    List<EntidadeVisual> entidadesDoCaminho = new List<EntidadeVisual>();
                    foreach (LigacaoVisual item in caminho)
                    {
                        if (!entidadesDoCaminho.Contains(item.EntidadeVisualA)) entidadesDoCaminho.Add(item.EntidadeVisualA);
                        if (!entidadesDoCaminho.Contains(item.EntidadeVisualB)) entidadesDoCaminho.Add(item.EntidadeVisualB);
                    }

                    Board.ZoomNosIndicados(entidadesDoCaminho, caminho);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvResultados.SelectedIndex < 0)
                    return;

                // Clearing the board selection first is the only difference from
                // btnAdicionarASelecao_Click, so this handler replaces the selection instead of
                // adding to it.
                Board.RetirarSelecaoTodos(true);
                if (((ListViewItem)lvResultados.SelectedItem).Tag is List<LigacaoVisual>)
                {

                    foreach (LigacaoVisual item in ((ListViewItem)lvResultados.SelectedItem).Tag as List<LigacaoVisual>)
                    {
                        Board.AdicionarASelecao(item);
                        Board.AdicionarASelecao(item.EntidadeVisualA);
                        Board.AdicionarASelecao(item.EntidadeVisualB);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Each link and both of its end entities are passed to the Board, so an entity shared by
        /// two consecutive links is passed twice.
        /// </summary>
        private void btnAdicionarASelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvResultados.SelectedIndex < 0)
                    return;

                if (((ListViewItem)lvResultados.SelectedItem).Tag is List<LigacaoVisual>)
                {
                    foreach (LigacaoVisual item in ((ListViewItem)lvResultados.SelectedItem).Tag as List<LigacaoVisual>)
                    {
                        Board.AdicionarASelecao(item);
                        Board.AdicionarASelecao(item.EntidadeVisualA);
                        Board.AdicionarASelecao(item.EntidadeVisualB);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirrors btnAdicionarASelecao_Click: each link of the selected path and both of its end
        /// entities are removed from the board selection.
        /// </summary>
        private void btnRemoverDaSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvResultados.SelectedIndex < 0)
                    return;

                if (((ListViewItem)lvResultados.SelectedItem).Tag is List<LigacaoVisual>)
                {
                    foreach (LigacaoVisual item in ((ListViewItem)lvResultados.SelectedItem).Tag as List<LigacaoVisual>)
                    {
                        Board.RemoverDaSelecao(item);
                        Board.RemoverDaSelecao(item.EntidadeVisualA);
                        Board.RemoverDaSelecao(item.EntidadeVisualB);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Restores the saved formatting, then clears the list selection. When an item was
        /// selected, this raises lvResultados_SelectionChanged, which restores the same links once
        /// more and then empties FormatosLigacoesAtuais.
        /// </summary>
        private void btnRemoverSelecaoDeCaminhos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (FormatoLigacao item in FormatosLigacoesAtuais)
                {
                    item.LigacaoVisual.Ligacao.Cor = item.Cor;
                    item.LigacaoVisual.Ligacao.CorContornoSetas = item.CorContornoSetas != null ? item.CorContornoSetas : item.Cor;
                    item.LigacaoVisual.Ligacao.CorPreenchimentoSetas = item.CorPreenchimentoSetas != null ? item.CorPreenchimentoSetas : item.Cor;
                    item.LigacaoVisual.Ligacao.Espessura = item.Espessura;
                    item.LigacaoVisual.Desenhar(false);
                }

                lvResultados.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }

    /// <summary>
    /// Guarda a formatação original de uma ligação destacada num caminho
    /// </summary>
    public class FormatoLigacao
    {
        /// <summary>
        /// The link whose formatting was captured; the other properties hold its values from before
        /// highlighting. Either arrow brush may be null, and then restoring uses Cor in its place.
        /// </summary>
        public LigacaoVisual LigacaoVisual { get; set; }
        public Brush Cor { get; set; }
        public Brush CorContornoSetas { get; set; }
        public Brush CorPreenchimentoSetas { get; set; }
        public int Espessura { get; set; }
    }
}
