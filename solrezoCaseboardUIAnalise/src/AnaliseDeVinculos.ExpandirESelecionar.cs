/*
 * Expands the selected board items against the chosen data sources, and handles the ribbon
 * commands that add items to or remove them from the board selection. The expansion methods push
 * each progress-bar label and the final ColecaoDeItensAlterada call through Dispatcher.Invoke, so
 * they can run off the UI thread while the UI updates stay on it. The selection handlers read the
 * flags of a ribbon drop-down control, filter Board's visual entities or links by shape type,
 * direction or display name, and pass the resulting lists to Board.AdicionarASelecao or
 * Board.RemoverDaSelecao. Every command handler catches any exception and shows its message in a
 * CbMessageBox instead of letting it propagate.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Resources;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Expands without type filters, running each enabled source in a fixed order: intelligence
        /// base, integrated bases, temporary banks, then data enrichment. Dispatcher.Invoke is
        /// synchronous, so each label is already shown before its expansion call starts.
        /// </summary>
        private void ExecutarFuncaoExpandir(bool baseDeInteligencia, bool basesIntegradas, bool bancoTemporario, bool enriquecimentoDeDados)
        {

            if ((baseDeInteligencia))
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_na_base_de_inteligencia_TP"));


                });

                // Empty strings for the entity and link table filters, together with
                // Multiplicidade.Todas, request the expansion with no type restriction.
                ItensRelacionados.ExplodirSelecionados(Board, "", "", Multiplicidade.Todas);
            }

            if ((basesIntegradas))
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_nas_bases_integradas_TP"));


                });

                // The integrated-bases variant takes lists rather than table strings, so empty
                // lists play the role of the empty filters used by the other sources.
                ItensRelacionados.ExplodirSelecionadosBasesIntegradas(Board, new List<string>(), new List<string>(), Multiplicidade.Todas);

            }

            if ((bancoTemporario))
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_nos_bancos_temporarios_TP"));


                });

                ItensRelacionados.ExplodirSelecionadosBancoTemporario(Board, "", "", Multiplicidade.Todas);
            }

            if ((enriquecimentoDeDados))
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_em_Enriquecimento_de_Dados_TP"));

                });

                ItensRelacionados.ExplodirSelecionadosEnriquecimentoDeDados(Board, "", "");
            }

            // Runs once after all enabled sources have finished, and also when every flag is
            // false, so the window always refreshes its view of the item collection.
            App.Current.Dispatcher.Invoke(() =>
            {
                ColecaoDeItensAlterada();

            });

        }
        /// <summary>
        /// Filtered expansion. The table strings feed the intelligence base and the temporary
        /// banks, while the entity and link name lists feed the integrated bases and the
        /// completeness check that decides whether any filter is needed.
        /// </summary>
        private void ExecutarFuncaoExpandirComFiltro(string tabelasEntidadesFiltradas, string tabelasLigacoesFiltradas, bool pesquisarBaseCaseboard, bool pesquisarBasesIntegradas, bool pesquisarBaseTemporaria, bool pesquisarBaseColab, bool pesquisarEnriquecimentoDeDados, List<string> entidadesFiltradas, List<string> ligacoesFiltradas)
        {


            if (pesquisarBaseCaseboard)
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_na_base_de_inteligencia_TP"));


                });

                // The filter is skipped only when every entity type and every link type of
                // App.Modelo is chosen and no expansion condition is ticked. Example: with 10
                // entity types and 8 link types in the model, choosing all 10 and 8 with no
                // condition takes the unfiltered call, while choosing 9 entity types takes the
                // filtered call.
                if (entidadesFiltradas.Count == App.Modelo.Entidades.Count && ligacoesFiltradas.Count == App.Modelo.Ligacoes.Count)
                {
                    if (!App.CondicoesExplodir.Any(con => con.Selecionado == true))
                    {
                        ItensRelacionados.ExplodirSelecionados(Board, "", "", Multiplicidade.Todas);
                    }
                    else
                    {
                        // Even when every type is chosen, a ticked condition forces the filtered
                        // overload, whose trailing true is passed along with the table strings.
                        ItensRelacionados.ExplodirSelecionados(Board, tabelasEntidadesFiltradas, tabelasLigacoesFiltradas, Multiplicidade.Todas, true);
                    }
                }
                else
                {
                    ItensRelacionados.ExplodirSelecionados(Board, tabelasEntidadesFiltradas, tabelasLigacoesFiltradas, Multiplicidade.Todas, true);
                }

            }
            if (pesquisarBasesIntegradas)
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_nas_bases_integradas_TP"));


                });




                // Unlike the other two sources, the integrated bases always receive the lists.
                // Whether any condition is ticked is passed as the last argument instead of being
                // used to pick an overload here.
                ItensRelacionados.ExplodirSelecionadosBasesIntegradas(Board, entidadesFiltradas, ligacoesFiltradas, Multiplicidade.Todas, false, false, false, App.CondicoesExplodir.Any(con => con.Selecionado == true));

            }

            if (pesquisarBaseTemporaria)
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Expandindo_informacoes_nos_bancos_temporarios_TP"));


                });

                // Same rule as for the intelligence base: all types chosen and no condition ticked
                // means an unfiltered call, and any other case passes the table strings with true.
                if (entidadesFiltradas.Count == App.Modelo.Entidades.Count && ligacoesFiltradas.Count == App.Modelo.Ligacoes.Count)
                {
                    if (!App.CondicoesExplodir.Any(con => con.Selecionado == true))
                    {
                        ItensRelacionados.ExplodirSelecionadosBancoTemporario(Board, "", "", Multiplicidade.Todas);
                    }
                    else
                    {
                        ItensRelacionados.ExplodirSelecionadosBancoTemporario(Board, tabelasEntidadesFiltradas, tabelasLigacoesFiltradas, Multiplicidade.Todas, true);
                    }
                }
                else
                {
                    ItensRelacionados.ExplodirSelecionadosBancoTemporario(Board, tabelasEntidadesFiltradas, tabelasLigacoesFiltradas, Multiplicidade.Todas, true);
                }
            }

            // Refreshes the collection once, after all the filtered expansions have run.
            App.Current.Dispatcher.Invoke(() =>
            {
                ColecaoDeItensAlterada();

            });

        }
        #region [ Selecionar ]
        private void btnSelecionarTudo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Selects everything on the board, with no type or direction options applied.
                Board.SelecionarTodos();

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarTodasEntidades_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                // When all four shape flags are ticked, one call adds the whole entity list.
                // Otherwise each ticked type adds its own filtered list in a separate call, and if
                // no flag is ticked nothing is added.
                if (ucRibbonButtonDropDownSelecionarTodasEntidades.Icone && ucRibbonButtonDropDownSelecionarTodasEntidades.LinhaDeTema && ucRibbonButtonDropDownSelecionarTodasEntidades.CaixaDeEvento && ucRibbonButtonDropDownSelecionarTodasEntidades.FormeGeometrica)
                {
                    Board.AdicionarASelecao(Board.GetEntidadesVisuais());
                }
                else
                {
                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.Icone)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.LinhaDeTema)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.CaixaDeEvento)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento).ToList());

                    // The drop-down flag is spelled FormeGeometrica, but it maps to
                    // TipoEntidade.FormaGeometrica.
                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.FormeGeometrica)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.FormaGeometrica).ToList());
                }

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }

        }
        /// <summary>
        /// Handles the per-name buttons: the clicked button's label text picks which entity model's
        /// items are added to the selection, still limited by the shape flags of the same drop-down
        /// used for selecting all entities.
        /// </summary>
        private void btnSelecionarEntidadesPorTipo_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                // The button's content is expected to be a StackPanel. If the original source is
                // not a Button the cast throws, and the exception is shown by the catch below.
                StackPanel stackPanel = ((Button)e.OriginalSource).Content as StackPanel;

                if (stackPanel is null)
                    return;

                // First() throws when the panel holds no TextBlock, and that exception also ends
                // up in the message box.
                TextBlock tbNomeEntidade = stackPanel.Children.OfType<TextBlock>().First();

                if (tbNomeEntidade is null)
                    return;

                // Matching below is an exact, case-sensitive string comparison against
                // EntidadeModelo.NomeExibicao, so the label text must equal the model's display
                // name.
                var nomeEntidade = tbNomeEntidade.Text;

                if (ucRibbonButtonDropDownSelecionarTodasEntidades.Icone && ucRibbonButtonDropDownSelecionarTodasEntidades.LinhaDeTema && ucRibbonButtonDropDownSelecionarTodasEntidades.CaixaDeEvento && ucRibbonButtonDropDownSelecionarTodasEntidades.FormeGeometrica)
                {
                    Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(lig => lig.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                }
                else
                {
                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.Icone)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.LinhaDeTema)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.CaixaDeEvento)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasEntidades.FormeGeometrica)
                        Board.AdicionarASelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.FormaGeometrica && ent.Entidade.EntidadeModelo.NomeExibicao == nomeEntidade).ToList());
                }

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarTodasLigacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                // Directions are compared as literal strings: "-" for no direction, "<-" for
                // incoming, "->" for outgoing and "<->" for bidirectional. Links with any other
                // value are added only when all four flags are ticked.
                if (ucRibbonButtonDropDownSelecionarTodasLigacoes.SemDirecao && ucRibbonButtonDropDownSelecionarTodasLigacoes.Entrada && ucRibbonButtonDropDownSelecionarTodasLigacoes.Saida && ucRibbonButtonDropDownSelecionarTodasLigacoes.Bidirecional)
                {
                    Board.AdicionarASelecao(Board.GetLigacoesVisuais());
                }
                else
                {
                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.SemDirecao)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "-").ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Entrada)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<-").ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Saida)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "->").ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Bidirecional)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<->").ToList());
                }

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarLigacaosPorTipo_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                // Same lookup as for entities: the first TextBlock inside the button's StackPanel
                // supplies the link model's display name, and any failure is shown by the catch.
                StackPanel stackPanel = ((Button)e.OriginalSource).Content as StackPanel;

                if (stackPanel is null)
                    return;

                TextBlock tbNomeLigacao = stackPanel.Children.OfType<TextBlock>().First();

                if (tbNomeLigacao is null)
                    return;

                var nomeLigacao = tbNomeLigacao.Text;

                if (ucRibbonButtonDropDownSelecionarTodasLigacoes.SemDirecao && ucRibbonButtonDropDownSelecionarTodasLigacoes.Entrada && ucRibbonButtonDropDownSelecionarTodasLigacoes.Saida && ucRibbonButtonDropDownSelecionarTodasLigacoes.Bidirecional)
                {
                    // With every direction ticked, direction is ignored and only the display name
                    // filters the links.
                    Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                }
                else
                {
                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.SemDirecao)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "-" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Entrada)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<-" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Saida)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "->" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());

                    if (ucRibbonButtonDropDownSelecionarTodasLigacoes.Bidirecional)
                        Board.AdicionarASelecao(Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.Direcao == "<->" && lig.Ligacao.LigacaoModelo.NomeExibicao == nomeLigacao).ToList());
                }
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnInverterSelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The inversion logic is delegated to InverterSelecao, and any exception it throws
                // is shown as a message.
                InverterSelecao();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarEntidadesLigadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// The ribbon's "extend the selection" buttons: each runs its selection with the direction,
        /// shape and name options ticked in its drop-down (no name ticked: every name).
        /// </summary>
        private void ExecutarSelecao(UCRibbonButtonDropDown opcoes, Action<bool, bool, bool, bool, List<string>> selecionar)
        {
            try
            {
                // The direction flags and name list are read when the button runs, not when the
                // drop-down changes. The name list is passed as it is when non-empty.
                selecionar(opcoes.SemDirecao, opcoes.Entrada, opcoes.Saida, opcoes.Bidirecional, opcoes.objetosSelecioandos.Any() ? opcoes.objetosSelecioandos : null);
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Uses only the direction flags and names. The shape flags of this drop-down are not read
        /// here.
        /// </summary>
        private void btnSelecionarLigacoesDasEntidades_Executed(object sender, ExecutedRoutedEventArgs e) =>
            ExecutarSelecao(ucRibbonButtonDropDownSelecionarLigacoesDasEntidades, (semDirecao, entrada, saida, bidirecional, nomes) => SelecionarLigacoesDasEntidades(semDirecao, entrada, saida, bidirecional, nomes));

        private void btnSelecionarLigacoesEntreEntidades_Executed(object sender, ExecutedRoutedEventArgs e) =>
            ExecutarSelecao(ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades, (semDirecao, entrada, saida, bidirecional, nomes) => SelecionarLigacoesEntreSelecionados(semDirecao, entrada, saida, bidirecional, nomes));

        private void btnSelecionarLigacoesEEntidadesLigadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The drop-down is held in a local so the lambda can also read its four shape flags
            // when ExecutarSelecao invokes it immediately.
            var opcoes = ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas;
            ExecutarSelecao(opcoes, (semDirecao, entrada, saida, bidirecional, nomes) => SelecionarLigacoesETerminacoesDasEntidades(semDirecao, entrada, saida, bidirecional,
                opcoes.Icone, opcoes.LinhaDeTema, opcoes.CaixaDeEvento, opcoes.FormeGeometrica, null, nomes));
        }

        private void btnSelecionarVizinhosEmComum_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var opcoes = ucRibbonButtonDropDownSelecionarVizinhosEmComum;
            // Same argument layout as the linked-entities selection: four direction flags, four
            // shape flags, a null and then the names.
            ExecutarSelecao(opcoes, (semDirecao, entrada, saida, bidirecional, nomes) => SelecionarVizinhosEmComum(semDirecao, entrada, saida, bidirecional,
                opcoes.Icone, opcoes.LinhaDeTema, opcoes.CaixaDeEvento, opcoes.FormeGeometrica, null, nomes));
        }

        private void btnSelecionarVizinhosEmComumCompleto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var opcoes = ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto;
            // Shares the argument layout of the plain common-neighbours selection but calls the
            // complete variant with this button's own drop-down.
            ExecutarSelecao(opcoes, (semDirecao, entrada, saida, bidirecional, nomes) => SelecionarVizinhosEmComumCompleto(semDirecao, entrada, saida, bidirecional,
                opcoes.Icone, opcoes.LinhaDeTema, opcoes.CaixaDeEvento, opcoes.FormeGeometrica, null, nomes));
        }
        #endregion

        #region [ Selecionar ]

        /// <summary>
        /// Opens the side panel with the parameter-based selection control instead of changing the
        /// selection directly.
        /// </summary>
        private void btnSelecaoComParametros_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                // A width of 0 means the properties column is collapsed, so it is reopened at 320
                // pixels. Any other width is kept.
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(320);

                txtHeaderPropriedades.Text = Lang.Label("Expandir_selecao");


                // Clearing the content first detaches whatever panel was shown before the
                // selection control is put in its place.
                gbPropriedades.Content = null;

                // The control is created once with Board and then reused, so its state persists
                // between openings of the panel.
                if (ucSelecaoComParametrosDeEntidade == null)
                    ucSelecaoComParametrosDeEntidade = new SBSelecaoComParametrosDeEntidade(Board, null, null);

                gbPropriedades.Content = ucSelecaoComParametrosDeEntidade;
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region [ Remover Selecao ]

        private void btnRemoverSelecaoTudo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Clears the whole selection regardless of any drop-down options.
                Board.RetirarSelecaoTodos();

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }
        private void btnRemoverSelecaoTodasEntidades_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                // Mirrors the select-all-entities handler with the removal drop-down's flags. All
                // four ticked removes every entity in one call, otherwise one call is made per
                // ticked type, and none ticked removes nothing.
                if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.Icone && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.LinhaDeTema && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.CaixaDeEvento && ucRibbonButtonDropDownRemoverSelecaoDasEntidades.FormeGeometrica)
                {
                    Board.RemoverDaSelecao(Board.GetEntidadesVisuais());
                }
                else
                {
                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.Icone)
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone).ToList());

                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.LinhaDeTema)
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema).ToList());

                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.CaixaDeEvento)
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento).ToList());

                    if (ucRibbonButtonDropDownRemoverSelecaoDasEntidades.FormeGeometrica)
                        Board.RemoverDaSelecao(Board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.FormaGeometrica).ToList());
                }
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }

        }
        #endregion
    }
}
