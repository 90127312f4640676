/*
 * Handles the link-analysis window's menu commands that change link direction, opens a corner's
 * context menu, and reshapes the board's selection. Every selection routine here works on the
 * shared selection held by Board. The routines that pick links by direction read the selected
 * entities, clear the selected links touching them, and then select links again by rule. Direction
 * is judged from a reference entity: "->" runs from the A end to the B end, so it is an exit of A
 * and an entry of B; "<-" is the reverse; "-" and "<->" are matched by their own flags. Optional
 * lists filter by link model name and by the name and type of the entity at the far end. The
 * neighbour routines also add the entities they reach, either one shared neighbour path per
 * selected entity or the neighbours linked to every selected entity.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ListViewItem = System.Windows.Controls.ListViewItem;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBox = System.Windows.MessageBox;
using CheckBox = System.Windows.Controls.CheckBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using Control = System.Windows.Controls.Control;
using Grid = System.Windows.Controls.Grid;
using ListBox = System.Windows.Controls.ListBox;
using Model = _solrezo.Caseboard.Entities.Objeto;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using ComboBox = System.Windows.Controls.ComboBox;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using MessageBoxButton = System.Windows.MessageBoxButton;
using System.Windows.Interop;
using MathNet.Numerics;
using System.Drawing.Drawing2D;
using System.Windows.Ink;
using Brushes = System.Windows.Media.Brushes;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {    
        #region Ligacao Direcao

        /// <summary>
        /// Sets every selected link to run from its A end to its B end. Like the two handlers
        /// below, it passes the board's selected visual links to AlterarDirecao and shows any
        /// exception's message in an error box, so the exception does not leave the event.
        /// </summary>
        private void MiLigacaoOrigemParaDestino_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(), "->");
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as the handler above but passes "&lt;-", so the selected links point from their B
        /// end to their A end.
        /// </summary>
        private void MiLigacaoDestinoParaOrigem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(), "<-");
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Marks the selected links as two-way with "&lt;-&gt;". These three handlers never set the
        /// undirected value "-" that the selection routines below also test for.
        /// </summary>
        private void MiLigacaoBidirecional_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(), "<->");
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Carrega menu de contexto de um canto
        /// </summary>
        private void CarregarMenuDecontextoCanto(CantoVisual cantoVisualSelecionado)
        {
            // The menu is built in code and styled from application resources. The as casts give a
            // null style, not an exception, when a resource is not a Style.
            ContextMenu cm = new ContextMenu
            {
                Style = Application.Current.Resources["MaterialDesignMenu"] as Style
            };

            // The menu has a single item with the localized "Remover" label and an icon from the
            // application resources. Its header is built by CriarHeaderMenuDeContexto.
            MenuItem mi = new MenuItem
            {
                Header = CriarHeaderMenuDeContexto(Lang.Label("Remover")),
                Icon = new System.Windows.Controls.Image()
                {
                    Source = Application.Current.Resources["Remover_SelecaoLigacoes"] as System.Windows.Media.ImageSource,
                    Stretch = System.Windows.Media.Stretch.Uniform
                },
                Height = 27,
                Style = (Application.Current.Resources["MDContextMenuItemCustom"] as Style),
            };

            // The click goes to the shared MiRemover_Click handler. Nothing about the corner is
            // stored on the menu or the item here.
            mi.Click += MiRemover_Click;
            cm.Items.Add(mi);
            // Setting IsOpen shows the menu at once, without attaching it to any control's
            // ContextMenu property.
            cm.IsOpen = true;
        }
        #endregion

        #region DtoModal

        /// <summary>
        /// Atributo escolhido pelo usuário para ser utilizado na multiplicidade
        /// </summary>
        public AtributoModelo AtributoModeloMultiplicidadeComsoma { get; set; } = null;

        #endregion

        #region Selecionar e Remover



        /// <summary>
        /// inverte a selecao de todas das entidades e ligacoes, selecionadas com deseleciondas
        /// </summary>
        private void InverterSelecao()
        {

            // Both lists are captured before clearing. After RetirarSelecaoTodos every item would
            // read as unselected, and the inversion would select everything. Example: with entity
            // E1 selected, entity E2 unselected and link L1 unselected, only E2 and L1 end up
            // selected.
            var entidadesDeselecionadas = Board.GetEntidadesVisuais().Where(ent => !ent.Selecionado).ToList();
            var ligacoesdeselecionadas = Board.GetLigacoesVisuais().Where(lig => !lig.Selecionado).ToList();
            Board.RetirarSelecaoTodos();
            // Entities and links are re-added in separate calls. Anything that was selected stays
            // out, because it was in neither list.
            Board.AdicionarASelecao(entidadesDeselecionadas);
            Board.AdicionarASelecao(ligacoesdeselecionadas);
        }


        /// <summary>
        /// Replaces the selection of links touching the selected entities with the links whose
        /// direction matches the flags, as seen from the entity being visited. A null
        /// filtroNomesLigacoes accepts every link; otherwise the link model's NomeExibicao must be
        /// in the list. Only links change here; the entity selection is left as it is.
        /// </summary>
        private void SelecionarLigacoesDasEntidades(bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional
                                                   , List<string> filtroNomesLigacoes = null)
        {
            // The first pass clears these links. A previously selected link that no longer matches
            // then ends up deselected, and the !Selecionado guards below do not skip it.
            foreach (var entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas())
            {
                foreach (LigacaoVisual ligacaoVisual in entidadeVisualSelecionada.LigacoesVisuais)
                {
                    if (ligacaoVisual.Selecionado)
                    {
                        Board.RemoverDaSelecao(ligacaoVisual);
                    }
                }
            }

            // A link between two selected entities is visited once from each end. The !Selecionado
            // guards keep it from being added twice, and a link rejected from one end can still be
            // accepted from the other. Example: X->Y with only selecionarSaidas: from X it is an
            // exit and gets selected; from Y it would be an entry, but it is already selected.
            foreach (var entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas())
            {
                foreach (LigacaoVisual ligacaoVisual in entidadeVisualSelecionada.LigacoesVisuais)
                {
                    if (filtroNomesLigacoes == null || filtroNomesLigacoes.Contains(ligacaoVisual.Ligacao.LigacaoModelo.NomeExibicao))
                    {
                        // Only the first branch whose test holds runs. The end tests decide which
                        // flag applies: when the entity is the B end of "<-", the link leaves it,
                        // so it counts under selecionarSaidas.
                        if (ligacaoVisual.Ligacao.Direcao == "-" && !ligacaoVisual.Selecionado && selecionarSemDirecao)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && selecionarSaidas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && selecionarSaidas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && selecionarEntradas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && selecionarEntradas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.Ligacao.Direcao == "<->" && !ligacaoVisual.Selecionado && selecionarBidirecional)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }

                    }

                }
            }
        }
        /// <summary>
        /// Applies the same direction rules as SelecionarLigacoesDasEntidades, plus two filters on
        /// the entity at the far end of each link. Each accepted link also brings its two ends into
        /// the selection. When filtroNomeEntidades is not null, it must contain the far end's model
        /// NomeExibicao. Each type flag set to false rejects links whose far end has that
        /// TipoEntidade. Example: with selecionarIcones false, a link from a selected entity to an
        /// Icone entity is skipped even if its direction matches.
        /// </summary>
        private void SelecionarLigacoesETerminacoesDasEntidades(bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional, bool selecionarIcones = true, bool selecionarLinhaDeTema = true, bool selecionarCaixaDeEvento = true, bool selecionarFormaGeometrica = true, List<string> filtroNomeEntidades = null, List<string> filtroNomesLigacoes = null)
        {
            // Copied with ToList because the second loop adds entities to the selection, and
            // that must not change the set being iterated.
            foreach (var entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas().ToList())
            {
                foreach (LigacaoVisual ligacaoVisual in entidadeVisualSelecionada.LigacoesVisuais)
                {
                    if (ligacaoVisual.Selecionado)
                    {
                        Board.RemoverDaSelecao(ligacaoVisual);
                    }
                }
            }

            // This pass walks a fresh snapshot, so entities it adds to the selection are not
            // expanded themselves. The routine therefore reaches only direct neighbours.
            foreach (var entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas().ToList())
            {
                foreach (LigacaoVisual ligacaoVisual in entidadeVisualSelecionada.LigacoesVisuais)
                {
                    if (filtroNomesLigacoes == null || filtroNomesLigacoes.Contains(ligacaoVisual.Ligacao.LigacaoModelo.NomeExibicao))
                    {
                        // The far end is B when the visited entity is A, and A otherwise. Each
                        // continue skips only this link and moves on to the entity's next one.
                        if (filtroNomeEntidades != null)
                        {
                            if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada)
                            {
                                if (!filtroNomeEntidades.Contains(ligacaoVisual.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (!filtroNomeEntidades.Contains(ligacaoVisual.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao))
                                {
                                    continue;
                                }
                            }
                        }

                        // The type filters use the same far end. Entity types other than these
                        // four are never excluded here.
                        if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada)
                        {
                            if (!selecionarIcones && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone)
                            {
                                continue;
                            }
                            else if (!selecionarLinhaDeTema && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                            {
                                continue;
                            }
                            else if (!selecionarCaixaDeEvento && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                            {
                                continue;
                            }
                            else if (!selecionarFormaGeometrica && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (!selecionarIcones && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone)
                            {
                                continue;
                            }
                            else if (!selecionarLinhaDeTema && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                            {
                                continue;
                            }
                            else if (!selecionarCaixaDeEvento && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                            {
                                continue;
                            }
                            else if (!selecionarFormaGeometrica && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                            {
                                continue;
                            }
                        }

                        // The direction tests match SelecionarLigacoesDasEntidades and run only
                        // for links that passed both filters.
                        if (ligacaoVisual.Ligacao.Direcao == "-" && !ligacaoVisual.Selecionado && selecionarSemDirecao)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && selecionarSaidas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && selecionarSaidas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && selecionarEntradas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && selecionarEntradas)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }
                        else if (ligacaoVisual.Ligacao.Direcao == "<->" && !ligacaoVisual.Selecionado && selecionarBidirecional)
                        {
                            Board.AdicionarASelecao(ligacaoVisual, true);
                        }

                        // Selecionado is true here when this pass has just selected the link, or
                        // when an earlier iteration selected it from its other end. Either way
                        // both ends join the selection, which is how neighbours become selected.
                        if (ligacaoVisual.Selecionado)
                        {
                            if (!ligacaoVisual.EntidadeVisualA.Selecionado)
                            {
                                Board.AdicionarASelecao(ligacaoVisual.EntidadeVisualA);
                            }

                            if (!ligacaoVisual.EntidadeVisualB.Selecionado)
                            {
                                Board.AdicionarASelecao(ligacaoVisual.EntidadeVisualB);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects only links whose two ends are both selected entities, using the same name
        /// filter. Such a link is an exit of one end and an entry of the other, so any "-&gt;" or
        /// "&lt;-" link is accepted when either selecionarEntradas or selecionarSaidas is set. "-"
        /// and "&lt;-&gt;" need their own flags.
        /// </summary>
        private void SelecionarLigacoesEntreSelecionados(bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional
                                                        , List<string> filtroNomesLigacoes = null)
        {

            // This list is used both to iterate and to test whether each link's two ends are
            // selected.
            List<EntidadeVisual> selecionados = Board.GetEntidadesVisuaisSelecionadas();

            foreach (var entidadeVisual in selecionados)
            {
                // Clearing happens per entity, not in a separate pass. A link between X and Y that
                // was selected while visiting X is cleared again when Y is visited, then tested
                // again. The test does not depend on which end is visited, so the link is selected
                // again with the same outcome.
                foreach (LigacaoVisual ligacaoVisual in entidadeVisual.LigacoesVisuais)
                {
                    if (ligacaoVisual.Selecionado)
                    {
                        Board.RemoverDaSelecao(ligacaoVisual);
                    }
                }

                // The Where is evaluated lazily, after this entity's links were cleared, so every
                // link of the entity is a candidate.
                foreach (LigacaoVisual ligacaoVisual in entidadeVisual.LigacoesVisuais.Where(lig => !lig.Selecionado))
                {
                    if (filtroNomesLigacoes == null || filtroNomesLigacoes.Contains(ligacaoVisual.Ligacao.LigacaoModelo.NomeExibicao))
                    {
                        // Both ends must be in the selected list. A link that reaches an
                        // unselected entity stays unselected.
                        if (selecionados.Contains(ligacaoVisual.EntidadeVisualA) && selecionados.Contains(ligacaoVisual.EntidadeVisualB))
                        {
                            if (ligacaoVisual.Ligacao.Direcao == "-" && !ligacaoVisual.Selecionado && selecionarSemDirecao)
                            {
                                Board.AdicionarASelecao(ligacaoVisual, true);
                            }
                            else if ((ligacaoVisual.Ligacao.Direcao == "->" || ligacaoVisual.Ligacao.Direcao == "<-")
                                     && !ligacaoVisual.Selecionado && (selecionarEntradas | selecionarSaidas))
                            {
                                Board.AdicionarASelecao(ligacaoVisual, true);
                            }
                            else if (ligacaoVisual.Ligacao.Direcao == "<->" && !ligacaoVisual.Selecionado && selecionarBidirecional)
                            {
                                Board.AdicionarASelecao(ligacaoVisual, true);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// For each selected entity, looks for an unselected neighbour that also links to another
        /// selected entity, and selects both links and the neighbour. Name and type filters apply
        /// to the first link and its far end, as in SelecionarLigacoesETerminacoesDasEntidades; the
        /// second link is judged on direction only. Example: X and Y are selected, and unselected N
        /// has X-N ("-") and N-&gt;Y ("-&gt;"). Visiting X finds N-&gt;Y. The first link passes on
        /// selecionarSemDirecao, the second is an entry of Y and passes on selecionarEntradas, so
        /// both links and N are selected.
        /// </summary>
        private void SelecionarVizinhosEmComum(bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional
                                                        , bool selecionarIcones = true, bool selecionarLinhaDeTema = true, bool selecionarCaixaDeEvento = true, bool selecionarFormaGeometrica = true,
                                                        List<string> filtroNomeEntidades = null, List<string> filtroNomesLigacoes = null)
        {

            // This is a snapshot of the selection at the start. Entities added later are not
            // visited, and they do not count as selected in the Contains tests below.
            List<EntidadeVisual> selecionados = Board.GetEntidadesVisuaisSelecionadas().ToList();

            foreach (var entidade in selecionados)
            {
                // Links are cleared first so the !Selecionado tests in the direction checks do not
                // reject links left over from an earlier selection.
                foreach (LigacaoVisual ligacaoVisual in entidade.LigacoesVisuais)
                {
                    if (ligacaoVisual.Selecionado)
                    {
                        Board.RemoverDaSelecao(ligacaoVisual);
                    }
                }
            }


            foreach (var entidade in selecionados)
            {
                foreach (LigacaoVisual ligacao in entidade.LigacoesVisuais)
                {

                    // Reset for each link. They record whether the neighbour reached through this
                    // link has a second link to some selected entity, and which link that is.
                    bool entidadesLigadasComEntidadeSelecionada = false;
                    LigacaoVisual ligacaoEntreEntidadesLigadasComEntidadeSelecionada = null;



                    if (filtroNomesLigacoes == null || filtroNomesLigacoes.Contains(ligacao.Ligacao.LigacaoModelo.NomeExibicao))
                    {
                        if (filtroNomeEntidades != null)
                        {
                            if (ligacao.EntidadeVisualA == entidade)
                            {
                                if (!filtroNomeEntidades.Contains(ligacao.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (!filtroNomeEntidades.Contains(ligacao.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao))
                                {
                                    continue;
                                }
                            }
                        }

                        if (ligacao.EntidadeVisualA == entidade)
                        {
                            if ((!selecionarIcones && ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone) ||
                                (!selecionarLinhaDeTema && ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema) ||
                                (!selecionarCaixaDeEvento && ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento) ||
                                (!selecionarFormaGeometrica && ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.FormaGeometrica))
                            {
                                continue;
                            }

                            // A neighbour with a single link has only this one, so it cannot lead
                            // to another selected entity. A neighbour that is itself selected is
                            // skipped as well.
                            if (ligacao.EntidadeVisualB.LigacoesVisuais.Count == 1 || selecionados.Contains(ligacao.EntidadeVisualB))
                            {
                                continue;
                            }

                            // Looks for a link of the neighbour that does not touch the current
                            // entity. The neighbour is unselected, so the selected end this finds
                            // is another selected entity. Only the first such link is kept; the
                            // loop stops there even if that link later fails its direction test.
                            foreach (LigacaoVisual lig in ligacao.EntidadeVisualB.LigacoesVisuais)
                            {
                                if (lig.EntidadeVisualA != entidade && lig.EntidadeVisualB != entidade)
                                {
                                    if (selecionados.Contains(lig.EntidadeVisualB))
                                    {
                                        entidadesLigadasComEntidadeSelecionada = true;
                                        ligacaoEntreEntidadesLigadasComEntidadeSelecionada = lig;
                                        break;
                                    }
                                    else if (selecionados.Contains(lig.EntidadeVisualA))
                                    {
                                        entidadesLigadasComEntidadeSelecionada = true;
                                        ligacaoEntreEntidadesLigadasComEntidadeSelecionada = lig;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Mirror of the branch above, with the neighbour at the A end of the
                            // first link.
                            if ((!selecionarIcones && ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone) ||
                                (!selecionarLinhaDeTema && ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema) ||
                                (!selecionarCaixaDeEvento && ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento) ||
                                (!selecionarFormaGeometrica && ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.FormaGeometrica))
                            {
                                continue;
                            }

                            if (ligacao.EntidadeVisualA.LigacoesVisuais.Count == 1 || selecionados.Contains(ligacao.EntidadeVisualA))
                            {
                                continue;
                            }

                            foreach (LigacaoVisual lig in ligacao.EntidadeVisualA.LigacoesVisuais)
                            {
                                if (lig.EntidadeVisualA != entidade && lig.EntidadeVisualB != entidade)
                                {
                                    if (selecionados.Contains(lig.EntidadeVisualB))
                                    {
                                        entidadesLigadasComEntidadeSelecionada = true;
                                        ligacaoEntreEntidadesLigadasComEntidadeSelecionada = lig;
                                        break;
                                    }
                                    else if (selecionados.Contains(lig.EntidadeVisualA))
                                    {
                                        entidadesLigadasComEntidadeSelecionada = true;
                                        ligacaoEntreEntidadesLigadasComEntidadeSelecionada = lig;
                                        break;
                                    }
                                }
                            }
                        }


                        // Both variables are set together, so this holds whenever a second link
                        // was found.
                        if (entidadesLigadasComEntidadeSelecionada && ligacaoEntreEntidadesLigadasComEntidadeSelecionada != null)
                        {
                            bool ligacaoPodeSerSelecionada = false;
                            bool ligacaoEntreEntidadesLigadasPodeSerSelecionada = false;

                            // The first link's direction is judged from the current entity by the
                            // usual rules. An already selected link fails every branch, for
                            // example when the same path was taken while visiting the other
                            // selected entity, and then nothing more is added.
                            if (ligacao.Ligacao.Direcao == "-" && !ligacao.Selecionado && selecionarSemDirecao)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }
                            else if (ligacao.EntidadeVisualA == entidade && !ligacao.Selecionado && ligacao.Ligacao.Direcao == "->" && selecionarSaidas)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }
                            else if (ligacao.EntidadeVisualB == entidade && !ligacao.Selecionado && ligacao.Ligacao.Direcao == "<-" && selecionarSaidas)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }
                            else if (ligacao.EntidadeVisualA == entidade && !ligacao.Selecionado && ligacao.Ligacao.Direcao == "<-" && selecionarEntradas)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }
                            else if (ligacao.EntidadeVisualB == entidade && !ligacao.Selecionado && ligacao.Ligacao.Direcao == "->" && selecionarEntradas)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }
                            else if (ligacao.Ligacao.Direcao == "<->" && !ligacao.Selecionado && selecionarBidirecional)
                            {
                                ligacaoPodeSerSelecionada = true;
                            }

                            // The second link is judged from the side of the other selected
                            // entity it reaches, the end that is not the neighbour.
                            EntidadeVisual outraEntidadeSelecionada = selecionados.Contains(ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualA) ? ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualA : ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualB;
                            // The second link's direction uses the same rules, with
                            // outraEntidadeSelecionada as the reference end.
                            if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "-" && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && selecionarSemDirecao)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }
                            else if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualA == outraEntidadeSelecionada && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "->" && selecionarSaidas)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }
                            else if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualB == outraEntidadeSelecionada && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "<-" && selecionarSaidas)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }
                            else if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualA == outraEntidadeSelecionada && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "<-" && selecionarEntradas)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }
                            else if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.EntidadeVisualB == outraEntidadeSelecionada && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "->" && selecionarEntradas)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }
                            else if (ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Ligacao.Direcao == "<->" && !ligacaoEntreEntidadesLigadasComEntidadeSelecionada.Selecionado && selecionarBidirecional)
                            {
                                ligacaoEntreEntidadesLigadasPodeSerSelecionada = true;
                            }

                            // Both links must pass, otherwise neither is selected, so a path is
                            // never selected halfway.
                            if (ligacaoPodeSerSelecionada & ligacaoEntreEntidadesLigadasPodeSerSelecionada)
                            {
                                Board.AdicionarASelecao(ligacao, true); ;
                                Board.AdicionarASelecao(ligacaoEntreEntidadesLigadasComEntidadeSelecionada, true);

                                // Adds the neighbour to the selection, and the current entity if
                                // needed. The second link's ends are the neighbour and an already
                                // selected entity, so it needs no separate step.
                                if (ligacao.Selecionado)
                                {
                                    if (!ligacao.EntidadeVisualA.Selecionado)
                                    {
                                        Board.AdicionarASelecao(ligacao.EntidadeVisualA);
                                    }

                                    if (!ligacao.EntidadeVisualB.Selecionado)
                                    {
                                        Board.AdicionarASelecao(ligacao.EntidadeVisualB);
                                    }
                                }
                            }
                        }
                    }


                }


            }
        }

        /// <summary>
        /// Returns false as soon as a rule rejects the link, and true otherwise, with
        /// entidadeVisualSelecionada as the reference end. The checks run in order: link name
        /// filter, then the far end's name and type, then the direction flags read as in
        /// SelecionarLigacoesDasEntidades. Direction rejects only links that are not already
        /// selected, so a selected link passes whatever its direction. A Direcao value other than
        /// the four handled strings also passes.
        /// </summary>
        private bool ValidarLigacaoEEntidadeLigada(LigacaoVisual ligacaoVisual, EntidadeVisual entidadeVisualSelecionada, bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional
                                                        , bool selecionarIcones = true, bool selecionarLinhaDeTema = true, bool selecionarCaixaDeEvento = true, bool selecionarFormaGeometrica = true,
                                                        List<string> filtroNomeEntidades = null, List<string> filtroNomesLigacoes = null)
        {
            if (filtroNomesLigacoes != null && !filtroNomesLigacoes.Contains(ligacaoVisual.Ligacao.LigacaoModelo.NomeExibicao))
            {
                return false;
            }

            if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada)
            {
                if (filtroNomeEntidades != null && !filtroNomeEntidades.Contains(ligacaoVisual.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao))
                {
                    return false;
                }
                if (!selecionarIcones && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone)
                {
                    return false;
                }
                else if (!selecionarLinhaDeTema && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    return false;
                }
                else if (!selecionarCaixaDeEvento && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    return false;
                }
                else if (!selecionarFormaGeometrica && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                {
                    return false;
                }
            }
            else
            {
                if (filtroNomeEntidades != null && !filtroNomeEntidades.Contains(ligacaoVisual.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao))
                {
                    return false;
                }
                if (!selecionarIcones && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone)
                {
                    return false;
                }
                else if (!selecionarLinhaDeTema && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    return false;
                }
                else if (!selecionarCaixaDeEvento && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    return false;
                }
                else if (!selecionarFormaGeometrica && ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                {
                    return false;
                }
            }

            // This is the selection chain inverted: a flag set to false rejects the matching case.
            // Example: if the reference entity is the B end of "->" and selecionarEntradas is
            // false, the result is false. Seen from its A end, the same link is tested against
            // selecionarSaidas instead.
            if (ligacaoVisual.Ligacao.Direcao == "-" && !ligacaoVisual.Selecionado && !selecionarSemDirecao)
            {
                return false;
            }
            else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && !selecionarSaidas)
            {
                return false;
            }
            else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && !selecionarSaidas)
            {
                return false;
            }
            else if (ligacaoVisual.EntidadeVisualA == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "<-" && !selecionarEntradas)
            {
                return false;
            }
            else if (ligacaoVisual.EntidadeVisualB == entidadeVisualSelecionada && !ligacaoVisual.Selecionado && ligacaoVisual.Ligacao.Direcao == "->" && !selecionarEntradas)
            {
                return false;
            }
            else if (ligacaoVisual.Ligacao.Direcao == "<->" && !ligacaoVisual.Selecionado && !selecionarBidirecional)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects the neighbours that are linked to all selected entities at once, together with
        /// one link from each such neighbour to each selected entity. Each candidate link and each
        /// link of the neighbour must pass ValidarLigacaoEEntidadeLigada with the same flags and
        /// filters. Results are collected in entidadesASelecionar and ligacoesASelecionar and added
        /// only at the end. During the scan the cleared links stay unselected, so
        /// ValidarLigacaoEEntidadeLigada keeps applying the direction rules to them.
        /// </summary>
        private void SelecionarVizinhosEmComumCompleto(bool selecionarSemDirecao, bool selecionarEntradas, bool selecionarSaidas, bool selecionarBidirecional
                                                        , bool selecionarIcones = true, bool selecionarLinhaDeTema = true, bool selecionarCaixaDeEvento = true, bool selecionarFormaGeometrica = true,
                                                        List<string> filtroNomeEntidades = null, List<string> filtroNomesLigacoes = null)
        {

            // Snapshot of the selection. Its size is the least number of links a neighbour must
            // have.
            List<EntidadeVisual> selecionados = Board.GetEntidadesVisuaisSelecionadas().ToList();
            List<EntidadeVisual> entidadesASelecionar = new List<EntidadeVisual>();
            List<LigacaoVisual> ligacoesASelecionar = new List<LigacaoVisual>();
            // Links of selected entities are cleared first. Otherwise a previously selected link
            // would pass ValidarLigacaoEEntidadeLigada regardless of direction.
            foreach (var entidade in selecionados)
            {
                foreach (LigacaoVisual ligacaoVisual in entidade.LigacoesVisuais)
                {
                    if (ligacaoVisual.Selecionado)
                    {
                        Board.RemoverDaSelecao(ligacaoVisual);
                    }
                }
            }

            foreach (var entidadeSelecionada in selecionados)
            {
                foreach (LigacaoVisual ligacao in entidadeSelecionada.LigacoesVisuais)
                {

                    if (ValidarLigacaoEEntidadeLigada(ligacao, entidadeSelecionada, selecionarSemDirecao, selecionarEntradas, selecionarSaidas, selecionarBidirecional, selecionarIcones, selecionarLinhaDeTema, selecionarCaixaDeEvento, selecionarFormaGeometrica, filtroNomeEntidades, filtroNomesLigacoes))
                    {
                        if (ligacao.EntidadeVisualA == entidadeSelecionada)
                        {
                            // A quick bound on all of the neighbour's links, valid or not: with
                            // fewer links than selected entities, it cannot reach them all.
                            // Example: with three selected entities, a neighbour with two links is
                            // skipped without a scan.
                            if (ligacao.EntidadeVisualB.LigacoesVisuais.Count >= selecionados.Count)
                            {
                                // A fresh GUID list is built for each candidate. Each valid link
                                // of the neighbour removes the GUID at its far end and keeps the
                                // link. A second link to the same selected entity finds that GUID
                                // already gone, so only one link per selected entity is kept.
                                List<string> guidEntidadesSelecionadas = selecionados.Select(ent => ent.Entidade.Guid).ToList();
                                List<LigacaoVisual> ligacoesTemporarias = new List<LigacaoVisual>();

                                foreach (LigacaoVisual lig in ligacao.EntidadeVisualB.LigacoesVisuais)
                                {
                                    // Each link of the neighbour is checked with its other end as
                                    // the reference, so "entrada" and "saída" here are seen from
                                    // that end, as for the first link, not from the neighbour.
                                    if (ValidarLigacaoEEntidadeLigada(lig, lig.EntidadeVisualA == ligacao.EntidadeVisualB ? lig.EntidadeVisualB : lig.EntidadeVisualA, selecionarSemDirecao, selecionarEntradas, selecionarSaidas, selecionarBidirecional, selecionarIcones, selecionarLinhaDeTema, selecionarCaixaDeEvento, selecionarFormaGeometrica, filtroNomeEntidades, filtroNomesLigacoes))
                                    {
                                        // The far end is B when the neighbour is the A end. A
                                        // neighbour that is itself selected keeps its own GUID in
                                        // the list unless one of its links has both ends on it.
                                        if (lig.EntidadeVisualA == ligacao.EntidadeVisualB)
                                        {
                                            if (guidEntidadesSelecionadas.Contains(lig.EntidadeVisualB.Entidade.Guid))
                                            {
                                                guidEntidadesSelecionadas.Remove(lig.EntidadeVisualB.Entidade.Guid);
                                                ligacoesTemporarias.Add(lig);
                                            }
                                        }
                                        else
                                        {
                                            if (guidEntidadesSelecionadas.Contains(lig.EntidadeVisualA.Entidade.Guid))
                                            {
                                                guidEntidadesSelecionadas.Remove(lig.EntidadeVisualA.Entidade.Guid);
                                                ligacoesTemporarias.Add(lig);
                                            }
                                        }
                                    }

                                }

                                // An empty list means every selected entity was reached through a
                                // valid link. Example: X, Y and Z are selected and N links to X,
                                // Y, W and Z. X, Y and Z are removed and W is ignored, so N and
                                // its three links are queued. The Contains check stops N being
                                // queued again when it is reached from Y or Z.
                                if (guidEntidadesSelecionadas.Count == 0 && !entidadesASelecionar.Contains(ligacao.EntidadeVisualB))
                                {
                                    entidadesASelecionar.Add(ligacao.EntidadeVisualB);

                                    // Links already queued are skipped, so the pending list holds
                                    // each link once.
                                    foreach (var lig in ligacoesTemporarias)
                                    {
                                        if (!ligacoesASelecionar.Contains(lig))
                                        {
                                            ligacoesASelecionar.Add(lig);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Mirror of the branch above, with the neighbour at the A end of the
                            // first link.
                            if (ligacao.EntidadeVisualA.LigacoesVisuais.Count >= selecionados.Count)
                            {
                                List<string> guidEntidadesSelecionadas = selecionados.Select(ent => ent.Entidade.Guid).ToList();
                                List<LigacaoVisual> ligacoesTemporarias = new List<LigacaoVisual>();

                                foreach (LigacaoVisual lig in ligacao.EntidadeVisualA.LigacoesVisuais)
                                {
                                    if (ValidarLigacaoEEntidadeLigada(lig, lig.EntidadeVisualA == ligacao.EntidadeVisualA ? lig.EntidadeVisualB : lig.EntidadeVisualA, selecionarSemDirecao, selecionarEntradas, selecionarSaidas, selecionarBidirecional, selecionarIcones, selecionarLinhaDeTema, selecionarCaixaDeEvento, selecionarFormaGeometrica, filtroNomeEntidades, filtroNomesLigacoes))
                                    {
                                        if (lig.EntidadeVisualA == ligacao.EntidadeVisualA)
                                        {
                                            if (guidEntidadesSelecionadas.Contains(lig.EntidadeVisualB.Entidade.Guid))
                                            {
                                                guidEntidadesSelecionadas.Remove(lig.EntidadeVisualB.Entidade.Guid);
                                                ligacoesTemporarias.Add(lig);
                                            }
                                        }
                                        else
                                        {
                                            if (guidEntidadesSelecionadas.Contains(lig.EntidadeVisualA.Entidade.Guid))
                                            {
                                                guidEntidadesSelecionadas.Remove(lig.EntidadeVisualA.Entidade.Guid);
                                                ligacoesTemporarias.Add(lig);
                                            }
                                        }
                                    }

                                }

                                if (guidEntidadesSelecionadas.Count == 0 && !entidadesASelecionar.Contains(ligacao.EntidadeVisualA))
                                {
                                    entidadesASelecionar.Add(ligacao.EntidadeVisualA);

                                    foreach (var lig in ligacoesTemporarias)
                                    {
                                        if (!ligacoesASelecionar.Contains(lig))
                                        {
                                            ligacoesASelecionar.Add(lig);
                                        }
                                    }
                                }
                            }
                        }

                    }

                }


            }

            // Entities are added before links, with one call each. Both pending lists hold no
            // duplicates.
            Board.AdicionarASelecao(entidadesASelecionar);
            Board.AdicionarASelecao(ligacoesASelecionar);
        }
        #endregion
    }
}
