/*
 * Handles user events from the board, the entity tree and the window itself. Dropping or
 * double-clicking an entity or link opens a modal editor, and the editor's result sets the event's
 * Prosseguir flag, which decides whether the action stands and the item is redrawn. Right clicks
 * open context menus. When the window loads, the ribbon area is built. After the first render, the
 * entity tree is filled and any pending input is placed on the board, followed by a layout
 * recalculation. On closing, unsaved changes can be saved to a file, to the database or through
 * save-as, or the close can be cancelled. The trailing properties expose ribbon and side-bar
 * controls.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Cria e devolve um cabecalho para o menu de contexto
        /// </summary>
        private TextBlock CriarHeaderMenuDeContexto(string texto)
        {
            // The negative left margin of 15 pulls the header leftwards so it is not indented like
            // ordinary menu items.
            TextBlock tb = new()
            {
                Text = texto,
                Margin = new Thickness(-15, 0, 0, 0)
            };
            return tb;
        }

        /// <summary>
        /// O usuario soltou uma entidade no board.
        /// Se cancelar a edicao, marca para cancelar esta acao.
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualDrop(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                // The editor is owned by this window and shown modally, so the handler waits here
                // until it closes.
                Window window = new EntidadeEditar(e.EntidadeVisual) { Owner = this };
                window.ShowDialog();
                // Only an explicit false cancels the drop. Any other result initialises and draws
                // the entity and reports the change to the board's item collection.
                if (window.DialogResult == false)
                {
                    e.Prosseguir = false;
                }
                else
                {
                    e.EntidadeVisual.IniciarVisual();
                    e.EntidadeVisual.Desenhar();
                    e.Prosseguir = true;
                    // Unlike the double-click path, a drop adds an item, so the collection-changed
                    // notification is raised here.
                    this.ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_OnEntidadeVisualMouseDoubleClick(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                // Double-clicking edits an entity that is already on the board. Cancelling leaves
                // it as it was and sets Prosseguir to false.
                Window window = new EntidadeEditar(e.EntidadeVisual) { Owner = this };
                window.ShowDialog();
                if (window.DialogResult == false)
                {
                    e.Prosseguir = false;
                }
                else
                {
                    // The label is rebuilt before the visual is re-initialised and drawn, so the
                    // drawing uses the edited data.
                    e.EntidadeVisual.InserirEtiqueta();
                    e.EntidadeVisual.IniciarVisual();
                    e.EntidadeVisual.Desenhar();
                    // Each link attached to the entity is redrawn too, so its lines follow the
                    // entity's updated appearance.
                    foreach (var l in e.EntidadeVisual.LigacoesVisuais)
                    {
                        l.Desenhar();
                    }

                    e.Prosseguir = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Exibe o menu de contexto de entidade
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualMouseRightButtonDown(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                // All errors while building the entity context menu are caught and shown in a
                // message box rather than propagated.
                CarregarMenuDecontextoEntidade(e.EntidadeVisual);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_OnLigacaoVisualDrop(object sender, LigacaoVisualEventArgs e)
        {
            try
            {
                // A dropped link is edited before it is accepted. On cancel it is removed from
                // both endpoint entities' link lists, so neither entity keeps a reference to the
                // discarded link.
                Window window = new LigacaoEditar(e.LigacaoVisual) { Owner = this };
                window.ShowDialog();
                if (window.DialogResult == false)
                {
                    e.LigacaoVisual.EntidadeVisualA.LigacoesVisuais.Remove(e.LigacaoVisual);
                    e.LigacaoVisual.EntidadeVisualB.LigacoesVisuais.Remove(e.LigacaoVisual);
                    e.Prosseguir = false;
                }
                else
                {
                    // On acceptance the label is inserted before drawing, and the
                    // collection-changed notification follows, as for a dropped entity.
                    e.LigacaoVisual.InserirEtiqueta();
                    e.LigacaoVisual.Desenhar();
                    e.Prosseguir = true;
                    this.ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_OnLigacaoVisualMouseDoubleClick(object sender, LigacaoVisualEventArgs e)
        {
            try
            {
                // Only a link with Multipla multiplicity opens the single-link editor. Any other
                // multiplicity opens the grouped-links viewer instead.
                if (e.LigacaoVisual.Multiplicidade == Multiplicidade.Multipla)
                {
                    Window window = new LigacaoEditar(e.LigacaoVisual) { Owner = this };
                    window.ShowDialog();
                    if (window.DialogResult == false)
                    {
                        e.Prosseguir = false;
                    }
                    else
                    {
                        e.LigacaoVisual.InserirEtiqueta();
                        e.LigacaoVisual.Desenhar();
                        e.Prosseguir = true;
                    }
                }
                else
                {
                    LigacoesAgrupadasVisualizar window = new LigacoesAgrupadasVisualizar(e.LigacaoVisual) { Owner = this };
                    window.ShowDialog();
                    // Pending changes from the grouped viewer trigger a multiplicity refresh using
                    // the link's current multiplicity and the window's Comsoma formatting settings
                    // (model attribute, prefix, suffix, decimal places and thousands separator).
                    if (window.AlteracoesPendentes)
                    {
                        AlterarMultiplicidade(e.LigacaoVisual.Multiplicidade, AtributoModeloMultiplicidadeComsoma, PrefixoMultiplicidadeComsoma,
                                              SufixoMultiplicidadeComsoma, CasasDecimaisMultiplicidadeComsoma, PontoDeMilharMultiplicidadeComsoma);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_LigacaoVisualMouseRightButtonDown(object sender, LigacaoVisualEventArgs e)
        {
            try
            {
                // The click position is stored on the link before the menu is built, so menu
                // actions can refer to the point where the user clicked.
                e.LigacaoVisual.PontoClicado = e.PontoClicado;
                CarregarMenuDecontextoLigacao(e.LigacaoVisual);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_CantoVisualMouseRightButtonDown(object sender, CantoVisualEventArgs e)
        {
            try
            {
                // Builds the context menu for the clicked corner visual. Any exception is reported
                // to the user instead of being thrown.
                CarregarMenuDecontextoCanto(e.CantoVisual);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {
        }

        private static void TreeViewItemEntidadeOnMouseLeave(TreeView panel)
        {
            // Restores the normal cursor when the pointer leaves a tree entity item.
            panel.Cursor = Cursors.Arrow;
        }

        private static void TreeViewItemEntidadeOnMouseEnter(TreeView panel)
        {
            // Shows a hand cursor over tree entity items.
            panel.Cursor = Cursors.Hand;
        }

        private void TreeViewItemEntidadeOnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag starts only while the left button is held during the move.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The first ImagemEntidade among the item's children is used. Items without
                    // one start no drag.
                    ImagemEntidade panel = (sender as TreeViewItem).Items.OfType<ImagemEntidade>().FirstOrDefault();
                    if (panel != null)
                    {
                        // The image is passed as both the drag source and the data, with a Move
                        // effect.
                        DragDrop.DoDragDrop(panel, panel, DragDropEffects.Move);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The tabs and ribbons must be filled first, because the tab collection is handed to
            // the ribbon area's constructor below.
            PreencherAbasERibbons();
            ucMainTopo = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };

            borderTopo.Child = ucMainTopo;
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            // Unedited boards close without any prompt.
            if (Board.Editado)
            {
                var reposta = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_neste_arquivo"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                // Cancel keeps the window open. Yes saves first. Any other answer closes without
                // saving.
                if (reposta == MessageBoxResult.Cancel)
                    e.Cancel = true;
                else if (reposta == MessageBoxResult.Yes)
                {
                    // The save target follows where the board came from. A path with no stored
                    // database record saves to the file, a stored record with no path saves to the
                    // database, and both or neither fall back to save-as. A save that returns
                    // false keeps the window open.
                    if (!string.IsNullOrEmpty(Board.Path) && ArquivoCaseboardBoard == null)
                    {
                        if (!SalvarArquivo())
                            e.Cancel = true;
                    }
                    else if (string.IsNullOrEmpty(Board.Path) && ArquivoCaseboardBoard != null)
                    {
                        if (!SalvarNoBanco())
                            e.Cancel = true;
                    }
                    else
                    {
                        if (!SalvarArquivoComo())
                            e.Cancel = true;
                    }
                }
                // The owner is cleared whenever the board was edited, whatever the answer.
                this.Owner = null;
            }
        }

        private void btnFecharPropriedades_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FecharSideBar();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            // The entity tree is filled before any input is processed, on every first render.
            TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);
            if (!string.IsNullOrEmpty(TipoEntrada))
            {
                // The wait cursor lasts for the whole import and the layout recalculation.
                using (new WaitCursor())
                {
                    switch (TipoEntrada)
                    {
                        case "entidade_ligacao":
                            // When the board already holds entities, the input is merged with
                            // InserirDados. An empty board takes the faster batch path,
                            // InserirLote. EntradaA and EntradaB must hold lists of the matching
                            // types, or the casts throw.
                            if (Board.GetEntidadesVisuais().Any())
                            {
                                Board.InserirDados((List<Entidade>)EntradaA, (List<Ligacao>)EntradaB);
                            }
                            else
                            {
                                Board.InserirLote((List<Entidade>)EntradaA, (List<Ligacao>)EntradaB);
                            }
                            break;
                        case "entidade_ligacao_visual":
                            if (Board.GetEntidadesVisuais().Any())
                            {
                                // Same merge-or-batch choice for already visual items, with the
                                // extra flag passed as false in both calls.
                                Board.InserirDados((List<EntidadeVisual>)EntradaA, (List<LigacaoVisual>)EntradaB, false);
                            }
                            else
                            {
                                Board.InserirLote((List<EntidadeVisual>)EntradaA, (List<LigacaoVisual>)EntradaB, false);
                            }
                            break;
                        case "arquivo_caseboard":
                            // The stored board is held as UTF-8 bytes of an encrypted string; it
                            // is decoded to text, decrypted with the key SalvarNoBanco ciphers it with, then parsed as
                            // JSON before being applied to the board. A bad key or corrupted bytes
                            // surface as an exception here, which this method does not catch.
                            var c = JObject.Parse(Crypto4sec.Decifrar(System.Text.Encoding.UTF8.GetString(ArquivoCaseboardBoard.ArquivoBinario), "<CHAVE_CRIPTOGRAFIA_BOARD>"));
                            // The parsed JSON rebuilds the board's content through the serializer.
                            Serializador.DesserializarBoard(Board, c);
                            break;
                        case "board_jobject":
                            // Here EntradaA is expected to hold an already parsed board JObject.
                            Serializador.DesserializarBoard(Board, (JObject)EntradaA);
                            break;
                    }

                    // Runs after every non-empty TipoEntrada, even when no case matches. It
                    // remeasures the visual, repositions objects, recomputes the scroll extent and
                    // then raises the collection-changed notification.
                    Board.BoardVisual.InvalidateMeasure();
                    Board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
                    Board.CalcularQuadradoImaginarioEInvalidaScroll();
                    ColecaoDeItensAlterada();
                }
            }
        }

        /// <summary>
        /// Ribbon and formatting controls are kept as settable properties so other handlers of the
        /// window can reach them after they are created.
        /// </summary>
        public UCRibbonButtonMini ucBtnCopiarFormatacao { get; set; }
        public UCFormatarFonte ucFormatarFonte { get; set; }
        public UCTipoEntidade ucTipoEntidade { get; set; }
        public UCFormatarDestaqueEntidade ucFormatarDestaqueEntidade { get; set; }
        public UCTamanhoIconeEntidade ucFormatarTamanhoIconeEntidade { get; set; }
        public UCFormatarFormaGeometrica ucFormatarFormaGeometrica { get; set; }
        public UCFormatarLinhaDeTema ucFormatarLinhaDeTema { get; set; }
        public UCFormatarCaixaDeEvento ucFormatarCaixaDeEvento { get; set; }

        /// <summary>
        /// Link-specific formatting controls: style and direction, general look, and distances.
        /// </summary>
        public UCFormatarLigacaoEstiloDirecao ucFormatarLigacaoEstiloDirecao { get; set; }
        public UCFormatarLigacao ucFormatarLigacao { get; set; }
        public UCFormatarLigacaoDistancias ucFormatarLigacaoDistancias { get; set; }


        /// <summary>
        /// Side-bar control for selecting entities by parameters.
        /// </summary>
        public SBSelecaoComParametrosDeEntidade ucSelecaoComParametrosDeEntidade { get; set; }

        /// <summary>
        /// Drop-down ribbon buttons for the selection commands: all entities or links, links of
        /// entities, links with their connected entities, links between entities, common
        /// neighbours, and clearing entity or link selection.
        /// </summary>
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarTodasEntidades { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarTodasLigacoes { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarLigacoesDasEntidades { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarVizinhosEmComum { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownRemoverSelecaoDasEntidades { get; set; }
        public UCRibbonButtonDropDown ucRibbonButtonDropDownRemoverSelecaoDasLigacoes { get; set; }
    }
}
