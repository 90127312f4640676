/*
 * Handles the events of a visual search window: board events for entity and link visuals, the
 * connection-tree checkboxes, and the ribbon commands. Dropping an item onto the board marks it as
 * search output and labels it. Double-clicking an item opens a parameters dialog that edits the
 * shared Condicoes collection, and the conditions grid is then rebound. Context menus send output
 * and delete actions to handlers that act on every selected item, not only the one clicked.
 * Board.Editado is set after each successful change. Searches run ExecutarPesquisa on a worker
 * task between showing the progress UI and calling ConcluirPesquisa.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Button = System.Windows.Controls.Button;
using ListBox = System.Windows.Controls.ListBox;
using Point = System.Windows.Point;
using System.Windows.Controls.Primitives;
using Image = System.Drawing.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using CheckBox = System.Windows.Controls.CheckBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaVisual.xaml
    /// </summary>
    /// 
    public partial class PesquisaVisual
    {
        /// <summary>
        /// Finds the name of the attribute in modeloColab that matches the condition's semantic
        /// attribute type. It first looks up the model entity or link whose TipoSemantico equals
        /// that of the condition's object. Inside it, it matches an attribute by SemanticaAtributo.
        /// If none matches, it falls back to the default attribute list and matches by the name of
        /// condicao.Atributo. Example: if the model has no link of the object's semantic type, the
        /// result is "".
        /// </summary>
        private string GetNomeCampoSemanticoCondicao(PesquisaVisualCondicao condicao, Entities.Modelo modeloColab)
        {
            string nomeAtributo = "";
            AtributoModelo atributo = null;

            // Entity branch: the object's EntidadeModelo.TipoSemantico selects the model entity to
            // search.
            if (condicao.Objeto is Entidade)
            {
                EntidadeModelo entidadeModelo = modeloColab.Entidades.FirstOrDefault(ent =>
                    ent.TipoSemantico == ((Entidade)condicao.Objeto).EntidadeModelo.TipoSemantico);
                // Returns "" when the model lacks this semantic type. This is the same value as
                // the no-attribute case, so callers cannot tell the two cases apart.
                if (entidadeModelo == null)
                {
                    return "";
                }
                else
                {
                    atributo = entidadeModelo.Atributos.FirstOrDefault(atr =>
                        atr.TipoSemantico == condicao.SemanticaAtributo);

                    if (atributo != null)
                    {
                        nomeAtributo = atributo.Nome;
                    }
                    else
                    {
                        // The fallback compares names, not semantic types, against the default
                        // entity attributes from AtributoHelper. If this also finds nothing,
                        // nomeAtributo stays "".
                        atributo = AtributoHelper.GetAtributosPadraoEntidade(true, false).FirstOrDefault(atr =>
                             atr.Nome == condicao.Atributo.Nome);
                        if (atributo != null)
                        {
                            nomeAtributo = atributo.Nome;
                        }
                    }
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                LigacaoModelo ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig =>
                    lig.TipoSemantico == ((Ligacao)condicao.Objeto).LigacaoModelo.TipoSemantico);

                if (ligacaoModelo == null)
                {
                    return "";
                }
                else
                {
                    atributo = ligacaoModelo.Atributos.FirstOrDefault(atr =>
                        atr.TipoSemantico == condicao.SemanticaAtributo);

                    if (atributo != null)
                    {
                        nomeAtributo = atributo.Nome;
                    }
                    else
                    {
                        atributo = AtributoHelper.GetAtributosPadraoLigacao(true, false).FirstOrDefault(atr =>
                             atr.Nome == condicao.Atributo.Nome);

                        if (atributo != null)
                        {
                            nomeAtributo = atributo.Nome;
                        }
                    }
                }
            }
            // Also returns "" when Objeto is neither an Entidade nor a Ligacao.
            return nomeAtributo;
        }

        /// <summary>
        /// Sets each child checkbox under the tree node tagged Ferramenta.BasesIntegradas from the
        /// SelecionadoSessaoCaseboard flag of the matching App.ConexoesBasesIntegradas entry. This
        /// requires that node to exist in tvConexoes, that every child's Tag is an int ID, and that
        /// each ID is present in App.ConexoesBasesIntegradas; First throws otherwise.
        /// </summary>
        public void AtualizarBasesIntegradasConectadas()
        {
            foreach (UCTreeViewItemCheckBox tviBase in tvConexoes.Items.OfType<TreeViewItem>()
                .FirstOrDefault(tvi => (Ferramenta)tvi.Tag == Ferramenta.BasesIntegradas).Items.OfType<UCTreeViewItemCheckBox>())
            {
                // The child's Tag holds the ID that links the tree item to its connection entry.
                var idBaseIntegrada = (int)tviBase.Tag;
                if (App.ConexoesBasesIntegradas.First(bas => bas.ID == idBaseIntegrada).SelecionadoSessaoCaseboard)
                {
                    tviBase.ckSelecionar.IsChecked = true;
                }
                else
                {
                    tviBase.ckSelecionar.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Same sync as the integrated bases, applied to the BancoTemporario node and
        /// App.ConfiguracaoCaseboard.BancosTemporarios, with the same need for the node and
        /// matching IDs.
        /// </summary>
        public void AtualizarBancosTemporariosConectados()
        {
            foreach (UCTreeViewItemCheckBox tvi in tvConexoes.Items.OfType<TreeViewItem>()
                .FirstOrDefault(tvi => (Ferramenta)tvi.Tag == Ferramenta.BancoTemporario).Items.OfType<UCTreeViewItemCheckBox>())
            {
                var idBancoTemporario = (int)tvi.Tag;
                if (App.ConfiguracaoCaseboard.BancosTemporarios.First(bas => bas.ID == idBancoTemporario).SelecionadoSessaoCaseboard)
                {
                    tvi.ckSelecionar.IsChecked = true;
                }
                else
                {
                    tvi.ckSelecionar.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// BoardVirtual_OnEntidadeVisualDrop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualDrop(object sender, EntidadeVisualEventArgs e)
        {
            // Marks a dropped entity as search output and numbers it within its model. IDAux
            // becomes one more than the highest IDAux among board entities with the same model
            // name, or 1 if there are none. Example: if two entities of that model carry IDAux 1
            // and 3, the new one gets 4.
            try
            {
                e.EntidadeVisual.Entidade.IdBanco = (int)IdBancoTemporario.Saida;

                // The empty case is checked first because Max on an empty sequence throws
                // InvalidOperationException.
                if (Board.GetEntidadesVisuais().Where(ent => ent.Entidade.EntidadeModelo.Nome ==
                                                            e.Entidade.EntidadeModelo.Nome).Count() == 0)
                {
                    e.EntidadeVisual.Entidade.IDAux = 1;
                }
                else
                {
                    int idMaior = Board.GetEntidadesVisuais().Where(ent => ent.Entidade.EntidadeModelo.Nome ==
                                                                          e.Entidade.EntidadeModelo.Nome)
                                                             .Select(ent => ent.Entidade.IDAux).Max();
                    e.EntidadeVisual.Entidade.IDAux = idMaior + 1;
                }

                // Builds a two-line label: the display name plus IDAux (for example "Name 4"),
                // then the localized output marker set to yes.
                e.EntidadeVisual.Entidade.EtiquetaPersonalizada = $"{e.EntidadeVisual.Entidade.EntidadeModelo.NomeExibicao} {e.EntidadeVisual.Entidade.IDAux}\n" +
                                                                               $"{Lang.Label("Saida_da_Pesquisa")}: {Lang.Label("Sim")}";

                // Inserts the label, then initialises the visual, then draws it, in that order,
                // before the drop is accepted.
                e.EntidadeVisual.InserirEtiqueta();
                e.EntidadeVisual.IniciarVisual();
                e.EntidadeVisual.Desenhar(-1, -1);


                // Prosseguir is set only on the success path. An exception earlier in the method
                // leaves it untouched and shows the message instead.
                e.Prosseguir = true;
                Board.Editado = true;
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// BoardVirtual_OnEntidadeVisualMouseDoubleClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualMouseDoubleClick(object sender, EntidadeVisualEventArgs e)
        {
            // Opens the parameters dialog modally for this entity, with the shared Condicoes list.
            // Setting Owner keeps the dialog above this window. Board.Editado is set only when the
            // dialog returns true, but the label and grid are refreshed whatever the result.
            try
            {
                Window frmAux = new PesquisaVisualParametros(e.EntidadeVisual.Entidade, Condicoes);
                frmAux.Owner = this;
                var result = frmAux.ShowDialog();
                {
                    if (result == true)
                    {
                        Board.Editado = true;
                    }
                }

                AtualizarEtiquetaEntidade(e.EntidadeVisual);

                // Clears ItemsSource before reassigning it so the grid drops its old view. The new
                // source is a deferred query that hides count and set conditions, and it is
                // evaluated when the grid enumerates it.
                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoContagem &&
                                                                            con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto);
            }
            catch (Exception l)
            {
                CbMessageBox.Show(l.Message);
            }
        }

        /// <summary>
        /// Quando for clicado com o botão direito em alguma Entidade do board
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualMouseRightButtonDown(object sender, EntidadeVisualEventArgs e)
        {
            // Builds the entity context menu. An item in the Base bank offers "set as output" (tag
            // "Saida"); any other item offers "hide in output" (tag "NaoSaida"). Both options go
            // to MiDefinirSaida_Click.
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            if (e.Entidade.IdBanco == (int)IdBancoTemporario.Base)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Definir_como_saida_da_pesquisa"), contextMenu, "Definir_Saida_de_Pesquisa",
                    MiDefinirSaida_Click, "Saida");
            }
            else
            {
                ContextMenuHelper.CriarItem(Lang.Label("Ocultar_na_saida_da_pesquisa"), contextMenu, "Ocultar_Saida_de_Pesquisa",
                    MiDefinirSaida_Click, "NaoSaida");
            }
            ContextMenuHelper.CriarSeparador(contextMenu);

            // The visual is passed as the tag, but MiExcluirSelecionados_Click does not read it
            // and deletes the whole current selection.
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Excluir", MiExcluirSelecionados_Click, e.EntidadeVisual);
            contextMenu.IsOpen = true;
        }

        private void MiDefinirSaida_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the tag "Saida" maps to the Saida bank; every other tag, including
                // "NaoSaida", maps to Base.
                int banco = ((MenuItem)sender).Tag.ToString() == "Saida" ? (int)IdBancoTemporario.Saida : (int)IdBancoTemporario.Base;

                // Applies to all selected entities, not just the one that was right-clicked.
                foreach (EntidadeVisual entidadeVisual in Board.GetEntidadesVisuaisSelecionadas())
                {
                    entidadeVisual.Entidade.IdBanco = banco;
                    AtualizarEtiquetaEntidade(entidadeVisual);
                    entidadeVisual.AtualizarVisual();
                    // Opacity shows the bank: output items are fully opaque, base items are drawn
                    // at half opacity. It is set after AtualizarVisual.
                    if (banco == (int)IdBancoTemporario.Saida)
                    {
                        entidadeVisual.Opacity = 1;
                    }
                    else
                    {
                        entidadeVisual.Opacity = 0.5;
                    }
                }

                // Selected links get the same bank, label refresh and opacity as the entities
                // above.
                foreach (LigacaoVisual ligacaoVisual in Board.GetLigacoesVisuaisSelecionadas(true))
                {
                    ligacaoVisual.Ligacao.IdBanco = banco;
                    AtualizarEtiquetaLigacao(ligacaoVisual);
                    ligacaoVisual.AtualizarVisual();
                    if (banco == (int)IdBancoTemporario.Saida)
                    {
                        ligacaoVisual.Opacity = 1;
                    }
                    else
                    {
                        ligacaoVisual.Opacity = 0.5;
                    }
                }
                
                // A single Editado flag covers the whole batch, and it is set only if no item
                // threw.
                Board.Editado = true;
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Deletes the current board selection; any failure is shown as an error box.
        /// </summary>
        private void MiExcluirSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirSelecionados();
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// BoardVirtual_OnLigacaoVisualDrop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="l"></param>
        private void BoardVirtual_OnLigacaoVisualDrop(object sender, LigacaoVisualEventArgs l)
        {
            // Drops with a null LigacaoVisual are ignored, leaving Prosseguir unchanged. Unlike
            // entities, a dropped link gets no sequence number, only the output marker as its
            // label.
            try
            {
                if (l.LigacaoVisual != null)
                {
                    l.Prosseguir = true;
                    l.LigacaoVisual.Ligacao.IdBanco = (int)IdBancoTemporario.Saida;
                    l.LigacaoVisual.Ligacao.EtiquetaPersonalizada = $"{Lang.Label("Saida_da_Pesquisa")}: {Lang.Label("Sim")}";
                    l.LigacaoVisual.AtualizarVisual();
                    Board.Editado = true;
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// BoardVirtual_OnLigacaoVisualouseDoubleClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="l"></param>
        private void BoardVirtual_OnLigacaoVisualouseDoubleClick(object sender, LigacaoVisualEventArgs l)
        {
            // Link counterpart of the entity double-click: opens the same modal parameters dialog,
            // then refreshes the label and rebinds the filtered conditions grid, whatever the
            // dialog result.
            try
            {
                Window frmAux = new PesquisaVisualParametros(l.LigacaoVisual.Ligacao, Condicoes);
                frmAux.Owner = this;
                var result = frmAux.ShowDialog();
                {
                    if (result == true)
                    {
                        Board.Editado = true;
                    }
                }

                AtualizarEtiquetaLigacao(l.LigacaoVisual);

                // Nulling ItemsSource first makes the grid discard its previous view before it
                // takes the new filtered query.
                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoContagem &&
                                                                           con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto);
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// BoardVirtual_LigacaoVisualMouseRightButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_LigacaoVisualMouseRightButtonDown(object sender, LigacaoVisualEventArgs e)
        {
            // Link counterpart of the entity context menu; the toggle item is chosen from the
            // link's current bank.
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            if (e.Ligacao.IdBanco == (int)IdBancoTemporario.Base)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Definir_como_saida_da_pesquisa"), contextMenu, "Definir_Saida_de_Pesquisa",
                    MiDefinirSaida_Click, "Saida");
            }
            else
            {
                ContextMenuHelper.CriarItem(Lang.Label("Ocultar_na_saida_da_pesquisa"), contextMenu, "Ocultar_Saida_de_Pesquisa",
                    MiDefinirSaida_Click, "NaoSaida");
            }
            ContextMenuHelper.CriarSeparador(contextMenu);


            // As with entities, the delete handler ignores this tag and deletes the whole
            // selection.
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Excluir", MiExcluirSelecionados_Click, e.LigacaoVisual);

            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// BoardVirtual_ZoomChange
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {
        }

        #region Eventos

        /// <summary>
        /// Forwards the wheel event to the window's own OnMouseWheel. When either Ctrl key is held,
        /// Handled is reset to false so handlers further along the route still receive the event.
        /// </summary>
        private void SvBoard_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                e.Handled = false;
            }
        }
        
        /// <summary>
        /// Mirrors the checkbox into App.PesquisarBaseCaseboard; an indeterminate (null) state
        /// counts as false.
        /// </summary>
        private void CkSelecionarConexaoCaseboard_Checked(object sender, RoutedEventArgs e)
        {
            try
            {       
                if (((CheckBox)sender).IsChecked == true)
                {
                    App.PesquisarBaseCaseboard = true;
                }
                else
                {
                    App.PesquisarBaseCaseboard = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Locates the tree item through the checkbox's Parent and matches its int Tag against
        /// App.ConexoesBasesIntegradas. It reads ckSelecionar on that item rather than the sender.
        /// After updating the flag, it asks App to refresh the integrated-base views, passing this
        /// window.
        /// </summary>
        private void CkSelecionarConexaoBaseIntegrada_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UCTreeViewItemCheckBox tviBaseIntegrada = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;
                ArquivoCaseboard arquivoConexaoBaseIntegrada = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == (int)tviBaseIntegrada.Tag);
                if (tviBaseIntegrada.ckSelecionar.IsChecked == true)
                {
                    arquivoConexaoBaseIntegrada.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    arquivoConexaoBaseIntegrada.SelecionadoSessaoCaseboard = false;
                }
                App.AtualizarVisualizacaoBasesIntegradasNasJanelas(this);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flag update for temporary banks, but without the cross-window refresh call used for
        /// integrated bases.
        /// </summary>
        private void CkSelecionarConexaoBancoTemporario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UCTreeViewItemCheckBox tviBancoTemporario = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;
                BancoTemporario bancoTemporario = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(ban =>
                    ban.ID == (int)tviBancoTemporario.Tag);
                if (tviBancoTemporario.ckSelecionar.IsChecked == true)
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirrors the checkbox into App.PesquisarBaseColab; a null state counts as false.
        /// </summary>
        private void CkSelecionarConexaoColab_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (((CheckBox)sender).IsChecked == true)
                {
                    App.PesquisarBaseColab = true;
                }
                else
                {
                    App.PesquisarBaseColab = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// btnNovaPesquisa_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNovaPesquisa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The prompt appears unless the search is both unsaved (no file) and has no entities
            // on the board; in that case nothing happens. Cancel aborts. Yes saves and then
            // resets. Any other answer resets without saving. If Salvar throws, the reset is
            // skipped and the error is shown.
            try
            {
                if (!(ArquivoPesquisaVisual == null && Board.GetEntidadesVisuais().Count() == 0))
                {
                    MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_a_pesquisa_atual_antes_de_continuar"), Lang.Label("Pesquisa_Visual"),
                        MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                    if (result == MessageBoxResult.Cancel) return;

                    if (result == MessageBoxResult.Yes) Salvar();

                    ZerarPesquisa();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// btnAbrir_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Uses the same save prompt as a new search, but the reset is deferred until a
                // file is actually chosen. Closing the explorer without a choice keeps the current
                // search even if it was just saved.
                if (!(ArquivoPesquisaVisual == null && Board.GetEntidadesVisuais().Count() == 0))
                {
                    MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_a_pesquisa_atual_antes_de_continuar"), Lang.Label("Pesquisa_Visual"),
                        MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                    if (result == MessageBoxResult.Cancel) return;

                    if (result == MessageBoxResult.Yes) Salvar();
                }

                // Opens the file explorer for visual search files as a modal dialog owned by this
                // window.
                ExploradorCaseboard janela = new ExploradorCaseboard(Ferramenta.PesquisaVisual, true, true);
                janela.TituloJanela = Lang.Label("Abrir");
                janela.Owner = this;
                if (janela.ShowDialog() == true)
                {
                    // Order matters: the board is reset first, then the chosen file is stored,
                    // then Abrir runs.
                    ZerarPesquisa();
                    ArquivoPesquisaVisual = janela.ArquivoSelecionado;
                    Abrir();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Salvar();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no file yet, Save As behaves like Save.
                if (ArquivoPesquisaVisual == null)
                {
                    Salvar();
                }
                else
                {
                    SalvarComo();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnPesquisarComoTabela_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// btnPesquisar_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnPesquisar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Stops silently when VerificarConformidadesDaPesquisa fails. Otherwise it shows the
            // progress bar and swaps the search button for the cancel button. ExecutarPesquisa
            // runs on a thread-pool task so the UI stays responsive. After the await, execution
            // resumes on the UI thread, where ConcluirPesquisa runs.
            try
            {
                if (!VerificarConformidadesDaPesquisa())
                {
                    return;
                }
                ucProgressBar.Visibility = Visibility.Visible;
                EsconderBotaoPesquisa();

                await Task.Run(() =>
                {
                    ExecutarPesquisa();
                });

                ConcluirPesquisa();
            }
            catch (Exception ex)
            {
                // On any failure the progress bar and its cancel button are hidden before deciding
                // whether to report the error.
                ucProgressBar.Visibility = Visibility.Collapsed;
                ucProgressBar.EsconderBotaoCancelar();
                // Awaiting a Task rethrows its first inner exception, so a cancellation usually
                // arrives as a direct OperationCanceledException. The AggregateException branch
                // covers one thrown as-is from the work. Both cancellation cases return with no
                // message.
                if (ex is AggregateException)
                {
                    if (((AggregateException)ex).InnerExceptions.Any(a => a is OperationCanceledException))
                    {
                        return;
                    }
                }
                else if (ex is OperationCanceledException)
                {
                    return;
                }
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Together with MostrarBotaoPesquisa, keeps exactly one of the search and cancel buttons
        /// visible.
        /// </summary>
        private void EsconderBotaoPesquisa()
        {
            ucBotaoPesquisar.Visibility = Visibility.Collapsed;
            ucBotaoCancelarPesquisa.Visibility = Visibility.Visible;
        }
        private void MostrarBotaoPesquisa()
        {
            ucBotaoPesquisar.Visibility = Visibility.Visible;
            ucBotaoCancelarPesquisa.Visibility = Visibility.Collapsed;
        }

        private void btnCancelarPesquisa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Asks App to cancel the running action. If the search then ends with an
                // OperationCanceledException, btnPesquisar_Executed returns without showing a
                // message.
                App.CancelarAcao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExcluirSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Ribbon entry for the same deletion used by the context menus.
                ExcluirSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon tabs are filled first because UCRibbonAreaAbas is built from abas.
                PreencherAbasERibbons();

                UCRibbonAreaAbas ucTopoJanela = new UCRibbonAreaAbas(abas);
                ucTopoJanela.CorJanela = CorJanela;
                // The icon and background are looked up by the resource keys in IconeJanela and
                // Topo. The "as" cast yields null if a key is missing or holds a non-image
                // resource.
                ucTopoJanela.ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource;
                ucTopoJanela.ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource;
                borderTopo.Child = ucTopoJanela;

                TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);
                CarregarTreeViewFontesDeDados();

                // The progress bar is set up once here as indeterminate with its label, and
                // btnPesquisar_Executed shows it when a search starts.
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;
                ucProgressBar.SetLabel(Lang.Label("Processando_TP"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
