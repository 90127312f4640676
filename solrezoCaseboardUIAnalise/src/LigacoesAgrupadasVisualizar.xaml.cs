/*
 * Shows, in a dialog, the real connections grouped behind one visual link on the analysis board,
 * and lets the user inspect, edit or delete them. The constructor filters the connections of the
 * reference link's entity A into LigacoesVisuais and wraps each one in a UCLigacaoAB held in
 * Ligacoes, which the list view binds on Loaded. Picking a row renders its attributes into the
 * rich text box. Editing and deleting rebuild the bound list while the selection handler is
 * detached. Deleting also updates the owning AnaliseDeVinculos board and re-picks the reference
 * link from it.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.DAL;
using System.Data.Common;
using System.Windows.Controls;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.BLL;
using System.Windows.Documents;
using Microsoft.Win32;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class LigacoesAgrupadasVisualizar : ChromelessWindow
    {
        /// <summary>
        /// Static, so one command object is shared by every instance of this window; each
        /// constructor binds it to that instance's handler and adds the Delete key gesture to it.
        /// </summary>
        public static RoutedCommand btnRemover = new RoutedCommand();
        /// <summary>
        /// Set to true only after an edit is confirmed in the double-click handler; removing a
        /// connection leaves it unchanged.
        /// </summary>
        public bool AlteracoesPendentes;
        /// <summary>
        /// The grouped link the dialog was opened for; after a removal it is replaced by the first
        /// matching link selected on the board, which can be null when none matches.
        /// </summary>
        private LigacaoVisual LigacaoVisualReferencia;
        /// <summary>
        /// LigacoesVisuais holds the filtered connections; Ligacoes holds one UCLigacaoAB wrapper
        /// per entry and is what the list view displays.
        /// </summary>
        private List<LigacaoVisual> LigacoesVisuais = new List<LigacaoVisual>();
        private List<UCLigacaoAB> Ligacoes = new List<UCLigacaoAB>();

        public LigacoesAgrupadasVisualizar(LigacaoVisual ligacaoVisualReferencia)
        {
            InitializeComponent();

            this.LigacaoVisualReferencia = ligacaoVisualReferencia;

            // Only builds the lists; they are bound to the list view later, in the Loaded handler.
            CarregarLigacoesReais();

            CommandBindings.Add(new CommandBinding(btnRemover, btnRemover_Executed));
            btnRemover.InputGestures.Add(new KeyGesture(Key.Delete));
        }

        /// <summary>
        /// Collects the real connections grouped under the reference. Only connections with
        /// multiplicity Multipla (single links) are kept, always searched from entity A's connection list. Any
        /// other reference multiplicity leaves the list empty.
        /// </summary>
        private void CarregarLigacoesReais()
        {
            // Undirected grouping: keeps connections with either end equal to the reference's
            // entity B, whatever their direction.
            if(LigacaoVisualReferencia.Multiplicidade == Multiplicidade.Unica || LigacaoVisualReferencia.Multiplicidade == Multiplicidade.UnicaComSoma)
            {
                LigacoesVisuais = LigacaoVisualReferencia.EntidadeVisualA.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla && (lig.EntidadeVisualA == LigacaoVisualReferencia.EntidadeVisualB || lig.EntidadeVisualB == LigacaoVisualReferencia.EntidadeVisualB)).ToList();
            }
            else if(LigacaoVisualReferencia.Multiplicidade == Multiplicidade.Direcionada||LigacaoVisualReferencia.Multiplicidade == Multiplicidade.DirecionadaComSoma)
            {
                // Arrow directions are matched in both storage orientations.
                if(LigacaoVisualReferencia.Ligacao.Direcao == "->" || LigacaoVisualReferencia.Ligacao.Direcao== "<-")
                {
                    // A link stored with its ends swapped points the same real way when its arrow
                    // is reversed. For example, reference A–B with "->" also matches a link stored
                    // as B–A with "<-".
                    string ligacaoReversa = "";
                    if(LigacaoVisualReferencia.Ligacao.Direcao == "->")
                    {
                        ligacaoReversa = "<-";
                    }
                    else if( LigacaoVisualReferencia.Ligacao.Direcao == "<-")
                    {
                        ligacaoReversa = "->";
                    }
                    // && binds tighter than ||, so a link passes either with the same ends and the
                    // same arrow, or with swapped ends and the reversed arrow.
                    LigacoesVisuais = LigacaoVisualReferencia.EntidadeVisualA.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla && (lig.EntidadeVisualA == LigacaoVisualReferencia.EntidadeVisualA && lig.EntidadeVisualB == LigacaoVisualReferencia.EntidadeVisualB && lig.Ligacao.Direcao == LigacaoVisualReferencia.Ligacao.Direcao || lig.EntidadeVisualA == LigacaoVisualReferencia.EntidadeVisualB && lig.EntidadeVisualB == LigacaoVisualReferencia.EntidadeVisualA && lig.Ligacao.Direcao == ligacaoReversa)).ToList();
                }
                else
                {
                    // Any other direction string is compared exactly, with no reversal, after the
                    // same endpoint test as the undirected case.
                    LigacoesVisuais = LigacaoVisualReferencia.EntidadeVisualA.LigacoesVisuais.Where(lig => {
                        if (lig.Multiplicidade == Multiplicidade.Multipla && (lig.EntidadeVisualA == LigacaoVisualReferencia.EntidadeVisualB || lig.EntidadeVisualB == LigacaoVisualReferencia.EntidadeVisualB))
                        {
                            return lig.Ligacao.Direcao == LigacaoVisualReferencia.Ligacao.Direcao;
                        }
                        return false;
                    }).ToList();
                }
            }

            // Runs for every multiplicity, so an unmatched reference simply produces an empty list
            // view.
            CarregarLigacoes();

        }

        /// <summary>
        /// Appends without clearing, so any caller that reloads must empty Ligacoes first, as the
        /// double-click handler does.
        /// </summary>
        private void CarregarLigacoes()
        {
            foreach (LigacaoVisual uc in this.LigacoesVisuais)
            {
                Ligacoes.Add(new UCLigacaoAB(uc));
            }
        }

        /// <summary>
        /// Clears the rich text box, then writes one paragraph per visible attribute: the link
        /// model's own attributes first, then the default link attributes. Only a value of true for
        /// inserirDadosVazios shows attributes with no value; they appear as a gray label with no
        /// value, and null or false hides them.
        /// </summary>
        private void VisualizarDadosDaLigacao(LigacaoVisual ligacaoSelecionada, bool? inserirDadosVazios = false)
        {
            List<AtributoModelo> atributosBasicosEntidade = new List<AtributoModelo>();
            List<AtributoModelo> atributosPadraoEntidade = new List<AtributoModelo>();

            atributosBasicosEntidade = LigacaoModeloHelper.GetAtributos(App.Modelo, ligacaoSelecionada.Ligacao.LigacaoModelo.Nome);
            atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel == true).ToList();

            // Selecting everything and setting the selection's text to empty wipes the previous
            // connection's details.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
            // A single parameters object is reused, and its AtributoModelo is overwritten on each
            // iteration, so values come back masked and as strings.
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true
            };
            foreach (AtributoModelo atMd in atributosBasicosEntidade.Where(atr => atr.Visivel == true))
            {
                string valorAtributoString = string.Empty;
                parametros.AtributoModelo = atMd;
                valorAtributoString = LigacaoHelper.GetValorAtributo(ligacaoSelecionada.Ligacao, parametros)?.ToString();
                // File attributes show the localized "Preenchido" label rather than their stored
                // content whenever they have a value.
                if (atMd.Tipo == TipoDeDado.Arquivo && !string.IsNullOrEmpty(valorAtributoString))
                {
                    valorAtributoString = Lang.Label("Preenchido");
                }

                Paragraph paragraph = new Paragraph();
                paragraph.LineHeight = 7;
                paragraph.Inlines.Add(new Bold(new Run(atMd.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valorAtributoString))
                {
                    paragraph.Inlines.Add(new Run(valorAtributoString));
                    rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                }
                else
                {
                    if (inserirDadosVazios == true)
                    {
                        paragraph.Foreground = Brushes.DarkGray;
                        rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                    }
                }
            }
            // Same rendering as the loop above, but without the file-attribute substitution.
            foreach (AtributoModelo atMd in atributosPadraoEntidade.Where(atr => atr.Visivel == true))
            {
                string valorAtributoString = string.Empty;
                parametros.AtributoModelo = atMd;
                valorAtributoString = LigacaoHelper.GetValorAtributo(ligacaoSelecionada.Ligacao, parametros)?.ToString();

                Paragraph paragraph = new Paragraph();
                paragraph.LineHeight = 7;
                paragraph.Inlines.Add(new Bold(new Run(atMd.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valorAtributoString))
                {
                    paragraph.Inlines.Add(new Run(valorAtributoString));
                    rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                }
                else
                {
                    if (inserirDadosVazios == true)
                    {
                        paragraph.Foreground = Brushes.DarkGray;
                        rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                    }
                }
            }
        }

        /// <summary>
        /// When SelectedItem is null the dereference throws and the error is shown in a message
        /// box. The reload paths below detach this handler while they reset ItemsSource so that
        /// this does not happen.
        /// </summary>
        private void lvLigacoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var ligacaoSelecionada = (lvLigacoes.SelectedItem as UCLigacaoAB).LigacaoVisual;

                // Passes the checkbox state so that the empty-value toggle is kept when the
                // selection changes.
                VisualizarDadosDaLigacao(ligacaoSelecionada, cbMostrarVazios.IsChecked);

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Binds the list built in the constructor; the window shows nothing until this
                // runs.
                lvLigacoes.ItemsSource = Ligacoes;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-renders the selected connection with the checkbox's current state, and does nothing
        /// when no row is selected.
        /// </summary>
        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UCLigacaoAB itemSelecionado = lvLigacoes.SelectedItem as UCLigacaoAB;
                if (itemSelecionado == null)
                {
                    return;
                }

                var ligacaoSelecionada = itemSelecionado.LigacaoVisual;

                VisualizarDadosDaLigacao(ligacaoSelecionada, cbMostrarVazios.IsChecked);

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the editor as a modal dialog; a DialogResult of true or null (closed without a
        /// result) both count as a change.
        /// </summary>
        private void lvLigacoes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var ligacaoVisual = (lvLigacoes.SelectedItem as UCLigacaoAB).LigacaoVisual;
                var editorLigacao = new LigacaoEditar(ligacaoVisual);
                editorLigacao.Owner = this;
                editorLigacao.ShowDialog();
                if(editorLigacao.DialogResult != false)
                {
                    // Detached so that clearing ItemsSource and rebuilding the rows does not fire
                    // the selection handler with no item selected.
                    lvLigacoes.SelectionChanged -= lvLigacoes_SelectionChanged;
                    ligacaoVisual.InserirEtiqueta(null);
                    ligacaoVisual.Desenhar(false);
                    // Ligacoes is a plain List with no change notification, so the source is set
                    // to null and then reassigned to make the list view read the rebuilt contents.
                    lvLigacoes.ItemsSource = null;
                    Ligacoes.Clear();
                    // Creates new wrapper objects, which is why the row to reselect is found below
                    // by its LigacaoVisual rather than by the old wrapper.
                    CarregarLigacoes();
                    lvLigacoes.ItemsSource = Ligacoes;
                    lvLigacoes.SelectionChanged += lvLigacoes_SelectionChanged;
                    rtbVisualizadorDados.SelectAll();
                    rtbVisualizadorDados.Selection.Text = "";
                    // The handler is already reattached at this point, so selecting the edited row
                    // redraws its details in the just-cleared box.
                    lvLigacoes.SelectedItem = Ligacoes.FirstOrDefault(lig => lig.LigacaoVisual == ligacaoVisual);
                    AlteracoesPendentes = true;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata evento onde deseja remover uma Ligação
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemover_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UCLigacaoAB removerLigacao = lvLigacoes.SelectedItem as UCLigacaoAB;

                // With nothing selected the command has no effect.
                if (removerLigacao == null)
                {
                    return;
                }

                // Same detach, null and reassign pattern as the edit path. The connection is
                // removed from both lists so that a later CarregarLigacoes does not bring it back.
                lvLigacoes.SelectionChanged -= lvLigacoes_SelectionChanged;
                lvLigacoes.ItemsSource = null;
                Ligacoes.Remove(removerLigacao);
                LigacoesVisuais.Remove(removerLigacao.LigacaoVisual);
                lvLigacoes.ItemsSource = Ligacoes;
                lvLigacoes.SelectionChanged += lvLigacoes_SelectionChanged;
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";


                // Board updates depend on the owner being an AnaliseDeVinculos; the dialog's own
                // lists have already been changed before this point.
                AnaliseDeVinculos analiseVinculosGrafico = this.Owner as AnaliseDeVinculos;


                analiseVinculosGrafico.Board.ExcluirLigacaoVisual(removerLigacao.LigacaoVisual, true);

                // Reapplies the reference's multiplicity using the sum attribute, prefix, suffix,
                // decimal-place and thousands-separator settings currently stored on the owner.
                analiseVinculosGrafico.AlterarMultiplicidade(this.LigacaoVisualReferencia.Multiplicidade, analiseVinculosGrafico.AtributoModeloMultiplicidadeComsoma, analiseVinculosGrafico.PrefixoMultiplicidadeComsoma, analiseVinculosGrafico.SufixoMultiplicidadeComsoma, analiseVinculosGrafico.CasasDecimaisMultiplicidadeComsoma, analiseVinculosGrafico.PontoDeMilharMultiplicidadeComsoma);

                analiseVinculosGrafico.Board.RetirarSelecaoTodos(true, true);
                
                // Matches board links by the entity Guids, multiplicity and direction of the old
                // reference rather than by instance, and selects them.
                analiseVinculosGrafico.Board.AdicionarASelecao(analiseVinculosGrafico.Board.GetLigacoesVisuais().Where(lig => lig.EntidadeVisualA.Entidade.Guid == this.LigacaoVisualReferencia.EntidadeVisualA.Entidade.Guid && lig.EntidadeVisualB.Entidade.Guid == this.LigacaoVisualReferencia.EntidadeVisualB.Entidade.Guid && lig.Multiplicidade == this.LigacaoVisualReferencia.Multiplicidade && lig.Ligacao.Direcao == this.LigacaoVisualReferencia.Ligacao.Direcao).ToList());

                // The first selected match becomes the new reference; it is null when nothing
                // matched.
                this.LigacaoVisualReferencia = analiseVinculosGrafico.Board.GetLigacoesVisuaisSelecionadas(true).FirstOrDefault();

                analiseVinculosGrafico.ColecaoDeItensAlterada();

                // Selecting the first remaining row triggers the reattached handler, which fills
                // the details box again.
                if (lvLigacoes.Items.Count > 0)
                {
                    lvLigacoes.SelectedIndex = 0;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
