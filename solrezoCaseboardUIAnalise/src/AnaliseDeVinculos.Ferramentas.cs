/*
 * Ribbon command handlers for the link-analysis window, all acting on the shared Board. They
 * remove entities or links from the selection by type, direction and display name. They open tool
 * panels (path search, similar-item search, metrics, centralities) in the properties column. They
 * merge same-type entities on the board and optionally in the database, and send the board's
 * content to other tools. Each handler wraps its work in a try/catch that shows the exception
 * message in an error box. The panel handlers share one sequence: reopen the properties column if
 * its width is 0, set the header text, clear gbPropriedades, then place the new control in it.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Shell;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Removes from the board selection the entities whose model display name equals the text
        /// of the clicked button's first TextBlock, limited by the drop-down's entity-type toggles.
        /// Example: with only Icone and CaixaDeEvento checked and the button text "X", two separate
        /// removals run, one for icons named "X" and one for event boxes named "X".
        /// </summary>
        private void btnRemoverSelecaoEntidadesPorTipo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var teste = (Button)e.OriginalSource;
                var stackPanel = teste.Content as StackPanel;
                if (stackPanel == null) return;
                // The name comes from the button's visual content, so each drop-down button must
                // keep a StackPanel as Content with the name as its first TextBlock child.
                var textBlockNomeEntidade = stackPanel.Children.OfType<TextBlock>().First();
                if (textBlockNomeEntidade == null) return;
                var nomeEntidade = textBlockNomeEntidade.Text;

                // When all four type toggles are on, a single query with no type filter is used,
                // so any entity with the matching display name is removed, whatever its
                // TipoEntidade.
                if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.Icone && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.LinhaDeTema && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.CaixaDeEvento && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.FormeGeometrica)
                {
                    Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                }
                else
                {
                    // Otherwise each checked toggle runs its own removal as an independent if, so
                    // several can run in one call, and none runs when no toggle is checked.
                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.Icone)
                    {
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.LinhaDeTema)
                    {
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.CaixaDeEvento)
                    {
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.FormeGeometrica)
                    {
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.FormaGeometrica && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes links from the selection by direction, matching Ligacao.Direcao against the
        /// strings "-", "&lt;-", "-&gt;" and "&lt;-&gt;", according to the drop-down's direction
        /// toggles.
        /// </summary>
        private void btnRemoverSelecaoTodasLigacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With all four toggles on, every visual link is removed from the selection
                // whatever its Direcao value, including values outside the four strings.
                if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.SemDirecao && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Entrada && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Saida && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Bidirecional)
                {
                    Board.RemoverDaSelecao(Board.GetLigacoesVisuais());
                }
                else
                {
                    // Each checked toggle issues its own filtered removal, so checking two
                    // directions removes the links of both; with none checked nothing changes.
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.SemDirecao)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "-").ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Entrada)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<-").ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Saida)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "->").ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Bidirecional)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<->").ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Works like btnRemoverSelecaoTodasLigacoes, but also requires LigacaoModelo.NomeExibicao
        /// to equal the text of the clicked button's first TextBlock. The name lookup here has the
        /// same content layout requirement as the entity version.
        /// </summary>
        private void btnRemoverSelecaoLigacoesPorTipo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var teste = (Button)e.OriginalSource;
                var stackPanel = teste.Content as StackPanel;
                if (stackPanel == null) return;
                var textBlockNomeEntidade = stackPanel.Children.OfType<TextBlock>().First();
                if (textBlockNomeEntidade == null) return;
                var nomeLigacao = textBlockNomeEntidade.Text;

                // With all direction toggles on, only the name is matched, so links with any
                // Direcao value and that name are removed from the selection.
                if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.SemDirecao && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Entrada && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Saida && ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Bidirecional)
                {
                    Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                }
                else
                {
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.SemDirecao)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "-" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Entrada)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<-" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Saida)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "->" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                    }
                    if (ucRibbonButtonDropDownRemoverSelecaoDasLigacoes.Bidirecional)
                    {
                        Board.RemoverDaSelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<->" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the entity-and-link listing for the current Board as a modeless window owned by
        /// this one, so it stays in front of this window and closes with it.
        /// </summary>
        private void btnListarEntidadeseLigacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Window telaListarEntidadesELigacoes = new ListarEntidadesELigacoes(Board);
                telaListarEntidadesELigacoes.Owner = this;

                telaListarEntidadesELigacoes.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only shows a localized notice with the Sorry icon; no other action is taken.
        /// </summary>
        private void btnHistorico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CbMessageBox.Show(Lang.Message("Em_desenvolvimento"), MessageBoxImagem.Sorry);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Requires exactly two selected entities. Fewer and more each get their own warning, and
        /// the path panel is opened only for a count of exactly two.
        /// </summary>
        private void btnIdentificarCaminho_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Board.GetEntidadesVisuaisSelecionadas().Count < 2)
                {
                    CbMessageBox.Show(Lang.Message("Para_identificar_caminho_selecione_duas_entidades"), MessageBoxImagem.Aviso);

                    return;
                }

                if (Board.GetEntidadesVisuaisSelecionadas().Count > 2)
                {
                    CbMessageBox.Show(Lang.Message("Para_identificar_caminho_selecione_apenas_duas_entidades"), MessageBoxImagem.Aviso);

                    return;
                }

                // A width of 0 means the properties column is collapsed, so it is reopened at 320;
                // a width already set is kept as is.
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(320);
                txtHeaderPropriedades.Text = Lang.Label("Identificar_Caminho");
                // Content is cleared before the new control is built, so if the constructor or
                // PesquisarCaminho throws, the catch shows the error and the panel is left empty
                // rather than showing the previous tool.
                gbPropriedades.Content = null;

                // The selection order decides which entity is passed as the first and which as the
                // second argument to the path control.
                SBIdentificarCaminho ctrlIdentificarCaminho = new SBIdentificarCaminho(Board, Board.GetEntidadesVisuaisSelecionadas()[0], Board.GetEntidadesVisuaisSelecionadas()[1]);
                // The path search runs before the control is placed in the panel, so the panel
                // shows the result as soon as it appears.
                ctrlIdentificarCaminho.PesquisarCaminho();
                gbPropriedades.Content = ctrlIdentificarCaminho;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Board-only merge: MesclarEntidades is called with its default of false, so only the
        /// diagram and its in-memory entities change.
        /// </summary>
        private void btnMesclarNoBoard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MesclarEntidades();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The database merge needs a logged-in user; if VerificaSeUsuarioEstaLogado returns false
        /// the handler returns without merging anything.
        /// </summary>
        private void btnMesclarNoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                MesclarEntidades(true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks the selection, lets the user choose the principal entity in the MesclarEntidades
        /// dialog and asks for confirmation. It then merges every other selected entity into the
        /// principal and deletes the others from the board. Example: with persons A, B and C
        /// selected and B chosen, A and C are merged into B, then A and C are selected and deleted,
        /// and B remains unselected.
        /// </summary>
        public void MesclarEntidades(bool mesclarTambemNoBanco = false)
        {
            // ToList takes a snapshot, so the later selection changes made by RetirarSelecaoTodos
            // and AdicionarASelecao do not alter the list used for merging and deletion.
            var entidadesVisuaisSelecionadas = Board.GetEntidadesVisuaisSelecionadas().ToList();
            if (entidadesVisuaisSelecionadas.Count < 2)
            {
                CbMessageBox.Show(Lang.Message("Selecione_ao_menos_duas_entidades_para_mesclar"), MessageBoxImagem.Aviso);

                return;
            }
            // More than one group by EntidadeModelo.Nome means at least two different entity types
            // are selected, and the merge is refused.
            if (entidadesVisuaisSelecionadas.GroupBy(ent => ent.Entidade.EntidadeModelo.Nome).Count() > 1)
            {
                CbMessageBox.Show(Lang.Message("Todas_as_entidades_selecionadas_precisam_ser_do_mesmo_tipo_para_poderem_ser_mescladas"), MessageBoxImagem.Aviso);

                return;
            }

            var ctrlMesclarEntidades = new MesclarEntidades(entidadesVisuaisSelecionadas) { Owner = this };
            // A false or null dialog result (cancel or close) ends the method with no change;
            // answering No to the confirmation also returns before anything is touched.
            if (ctrlMesclarEntidades.ShowDialog() == true)
            {
                if (CbMessageBox.Show(Lang.Message("Esta_acao_nao_posera_ser_desfeita_Deseja_continuar"), Lang.Label("Mesclar"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    return;
                }

                for (int i = 0; i < entidadesVisuaisSelecionadas.Count; i++)
                {
                    // Entities are compared by Guid, so the principal is skipped and never merged
                    // into itself.
                    if (ctrlMesclarEntidades.EntidadeVisualSelecionada.Entidade.Guid != entidadesVisuaisSelecionadas[i].Entidade.Guid)
                        MesclarEntidades(ctrlMesclarEntidades.EntidadeVisualSelecionada, entidadesVisuaisSelecionadas[i], mesclarTambemNoBanco);
                }

                // The selection is cleared first, so that only the secondary entities are selected
                // when ExcluirSelecionados runs.
                Board.RetirarSelecaoTodos(true, true);

                // Taking the principal out of the snapshot keeps it out of the selection, so it
                // survives the deletion.
                entidadesVisuaisSelecionadas.Remove(ctrlMesclarEntidades.EntidadeVisualSelecionada);
                Board.AdicionarASelecao(entidadesVisuaisSelecionadas);
                // The deleted entities no longer hold the moved links, because the pairwise merge
                // already reattached those links to the principal and cleared their link lists.
                Board.ExcluirSelecionados();

                //retira o comando de excluir as entidades do desfazer e refazer
                //pois o que deve ser desfeito é o comando dos campos mesclados que está sendo executado a seguir
                Board.DesfazerRefazer.AcoesParaDesfazer.Pop();

                // Marks the board as changed after the merge, deletion and undo-stack adjustment.
                Board.Editado = true;
            }
        }

        /// <summary>
        /// Moves every link of the secondary entity to the principal, then merges the entity
        /// fields, and also merges in the database when asked. Links that already join the two
        /// entities are not moved; they leave the secondary's list only through the Clear after the
        /// loop.
        /// </summary>
        public void MesclarEntidades(EntidadeVisual entidadeVisualPrincipal, EntidadeVisual entidadeVisualSecundaria, bool mesclarTambemNoBanco = false)
        {
            // ToList iterates over a copy, because the loop body removes links from this same
            // LigacoesVisuais collection.
            foreach (LigacaoVisual ligacaoVisual in entidadeVisualSecundaria.LigacoesVisuais.ToList())
            {
                if (ligacaoVisual.EntidadeVisualA.Entidade.Guid != entidadeVisualPrincipal.Entidade.Guid && ligacaoVisual.EntidadeVisualB.Entidade.Guid != entidadeVisualPrincipal.Entidade.Guid)
                {
                    // Checks which end of the link is the secondary entity. The A end is
                    // reattached and refreshed with true; otherwise the B end is reattached with
                    // false.
                    if (ligacaoVisual.EntidadeVisualA.Entidade.Guid == entidadeVisualSecundaria.Entidade.Guid)
                    {
                        // The link is removed from the secondary's list through the old endpoint
                        // before that endpoint is replaced by the principal.
                        ligacaoVisual.EntidadeVisualA.LigacoesVisuais.Remove(ligacaoVisual);
                        ligacaoVisual.EntidadeVisualA = entidadeVisualPrincipal;
                        ligacaoVisual.AtualizarPosicaoVisualDaLigacao(true);
                    }
                    else
                    {
                        ligacaoVisual.EntidadeVisualB.LigacoesVisuais.Remove(ligacaoVisual);
                        ligacaoVisual.EntidadeVisualB = entidadeVisualPrincipal;
                        ligacaoVisual.AtualizarPosicaoVisualDaLigacao(false);
                    }

                    // The principal takes ownership of the moved link, and the link is redrawn at
                    // its new endpoint.
                    entidadeVisualPrincipal.LigacoesVisuais.Add(ligacaoVisual);
                    ligacaoVisual.Desenhar(false);
                }
            }
            // After the loop the secondary holds no links, including any that joined it to the
            // principal.
            entidadeVisualSecundaria.LigacoesVisuais.Clear();
            // Fields are merged in memory after the links are moved, with the principal's entity
            // as the target argument and the secondary's as the source.
            EntidadeHelper.MesclarCamposEntidade(entidadeVisualPrincipal.Entidade, entidadeVisualSecundaria.Entidade);

            // The database merge gets the configured connection, the logged-in user, the tool
            // identifier and the machine IP, in addition to the two entities.
            if (mesclarTambemNoBanco)
                EntidadeBO.MesclarEntidades(entidadeVisualPrincipal.Entidade, entidadeVisualSecundaria.Entidade, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina);
        }

        /// <summary>
        /// Opens the similar-item search over the current Board in the properties panel, using the
        /// shared column, header and content sequence.
        /// </summary>
        private void btnBuscarSemelhantesBoard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(320);
                txtHeaderPropriedades.Text = Lang.Label("Buscar_Semelhantes");
                gbPropriedades.Content = null;
                SBBuscarSemelhantes ctrlBuscarSemelhantes = new SBBuscarSemelhantes(Board);
                gbPropriedades.Content = ctrlBuscarSemelhantes;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Searching the integrated databases needs a login and, unlike the board search, passes
        /// this window to the control as well as the Board.
        /// </summary>
        private void btnBuscarSemelhantesBasesIntegradas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(320);
                txtHeaderPropriedades.Text = Lang.Label("Buscar_Semelhantes_nas_Bases_Integradas");
                gbPropriedades.Content = null;
                SBBuscarSemelhantesBasesIntegradas ctrlBuscarSemelhantes = new SBBuscarSemelhantesBasesIntegradas(Board, this);

                gbPropriedades.Content = ctrlBuscarSemelhantes;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a new analysis window with every visual entity and link of the board, not only the
        /// selected ones. It is owned by the application's main window, so it is tied to that
        /// window's lifetime and not to this one.
        /// </summary>
        private void btnEnviarParaNovoDiagrama_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                new AnaliseDeVinculos(Board.GetEntidadesVisuais().ToList(), Board.GetLigacoesVisuais().ToList()) { Owner = App.Current.MainWindow }.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The licence check runs first, with true as its second argument; if the licence
                // does not allow the map tool, the handler returns without opening anything.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa, true))
                    return;

                // Only links with Multiplicidade.Multipla are sent. Grouped links are left out, and
                // the map receives the underlying entities and links rather than their visual
                // objects.
                Window telaMapa = new MapaMain(null, Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList(), Board.GetLigacoesVisuais().Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList(), "");
                telaMapa.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico, true))
                    return;

                // The chart gets the same data as the map: the underlying entities and only the
                // links whose Multiplicidade is Multipla.
                Window telaGrafico = new GraficoMain(Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList(), Board.GetLigacoesVisuais().Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList());
                telaGrafico.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais, true))
                    return;

                // Temporal patterns get the same entity and link filtering as the chart, plus this
                // window as a third argument.
                Window telaPadroesTemporais = new PadroesTemporais(Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList(), Board.GetLigacoesVisuais().Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList(), this);
                telaPadroesTemporais.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaReconhecimentoFacial_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Passes the full visual entity and link collections, not only the selection, and
                // this handler runs no licence check before the call.
                EnviarParaReconhecimentoFacial(Board.GetEntidadesVisuais(), Board.GetLigacoesVisuais());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaReconhecimentoDeDigitais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Fingerprint recognition is licence-checked before the full visual entity and
                // link collections are sent.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoDigitais, true))
                    return;

                EnviarParaReconhecimentoDeDigitais(Board.GetEntidadesVisuais(), Board.GetLigacoesVisuais());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        private void btnAdicionarAoConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Sending to sets requires the Conjuntos licence before EnviarDadosParaConjuntos
                // is called with false.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, true))
                    return;

                EnviarDadosParaConjuntos(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnMetricas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // An empty diagram gets a Sorry message instead of a metrics panel. When the
                // metrics panel opens, it reopens a collapsed column at 300 instead of 320.
                if (!Board.GetEntidadesVisuais().Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_metricas_para_um_diagrama_vazio"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);
                txtHeaderPropriedades.Text = Lang.Label("Metricas");
                gbPropriedades.Content = null;

                SBMetricas ctrlMetricas = new SBMetricas(Board);
                gbPropriedades.Content = ctrlMetricas;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCentralidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The centralities panel also refuses an empty diagram, reusing the Metricas
                // caption for its message. Its control is built from this window rather than from
                // the Board.
                if (!Board.GetEntidadesVisuais().Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);
                txtHeaderPropriedades.Text = Lang.Label("Centralidades");
                gbPropriedades.Content = null;

                SBCentralidades ctrlCentralidades = new SBCentralidades(this);
                gbPropriedades.Content = ctrlCentralidades;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
