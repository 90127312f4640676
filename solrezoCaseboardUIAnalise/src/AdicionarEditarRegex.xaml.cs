/*
 * A dialog that creates or edits a regex search set (name, description and a list of patterns), or
 * edits one pattern on its own. The constructor used picks the mode, which controls are shown and
 * the window height. Patterns are added or edited in memory by AdicionarEditarPadraoRegex, removed
 * by DeletarRegex and loaded for editing by a click on the list, and the list box is rebound by
 * hand after each change. ConfirmarOperacao checks the required fields, writes the results into
 * Regex or ItemDoRegex, stamps each pattern with the set's Guid and name and closes with
 * DialogResult true, while CancelarOperacao closes with false. Each button and key handler shows
 * any exception's message in an error box.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AdicionarEditarRegex.xaml
    /// </summary>
    public partial class AdicionarEditarRegex : ChromelessWindow
    {
        /// <summary>
        /// True when opened from a tree item through one of the editing constructors; it turns off
        /// the set-level field checks in ConfirmarOperacao when a single pattern is edited.
        /// </summary>
        private bool VemDaTreeViewItem { get; set; }

        /// <summary>
        /// Patterns of the set being built. It starts empty for a new set, and the editing
        /// constructors replace it with the list returned by the set's PadroesRegex; it is also
        /// what the list box is bound to.
        /// </summary>
        public List<ItemDaPesquisaRegex> ListaDeItensRegex { get; set; } = new List<ItemDaPesquisaRegex>();
        /// <summary>
        /// Null only after the parameterless constructor, and that null is what makes
        /// ConfirmarOperacao build a new PesquisaRegex instead of updating one.
        /// </summary>
        public PesquisaRegex Regex { get; set; }
        /// <summary>
        /// Pattern under edit, given by a constructor or set by a click on a list item;
        /// ConfirmarOperacao writes into it only on the single-pattern path.
        /// </summary>
        public ItemDaPesquisaRegex ItemDoRegex { get; set; }

        /// <summary>
        /// New set: Regex stays null, VemDaTreeViewItem stays false and every field starts empty,
        /// so confirming checks the set fields and builds the set from them.
        /// </summary>
        public AdicionarEditarRegex()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edits only the set's name and description; ItemDoRegex stays null, so ConfirmarOperacao
        /// still checks the set fields and then re-stamps the existing patterns with the set's Guid
        /// and name.
        /// </summary>
        public AdicionarEditarRegex(PesquisaRegex regex)
        {
            InitializeComponent();

            Regex = regex;
            VemDaTreeViewItem = true;

            ListaDeItensRegex = Regex.PadroesRegex;

            tbAdicionarEditarRegex.Text = Lang.Label("Editar_Conjunto_Regex");
            tbNomeConjuntoRegex.Text = Regex.Nome;
            tbDescricaoConjuntoRegex.Text = Regex.Descricao;

            tbNomeDoPadrao.Visibility = Visibility.Collapsed;
            tbPadraoRegex.Visibility = Visibility.Collapsed;
            tbDescricaoPadraoRegex.Visibility = Visibility.Collapsed;
            ucSplashRegex.Visibility = Visibility.Collapsed;
            // This class never sets the list's ItemsSource in this mode, so the list shows no
            // items and CancelarOperacao closes without asking.
            lbPadroesRegex.Visibility = Visibility.Collapsed;
            tbAdicionarEditarPadrao.Visibility = Visibility.Collapsed;
            btnCancelarEdicao.Visibility = Visibility.Collapsed;
            btnAdicionarEditarPadraoRegex.Visibility = Visibility.Collapsed;
            Border1.Visibility = Visibility.Collapsed;
            Border2.Visibility = Visibility.Collapsed;

            wJanelaPrincipal.Height = 245;
        }

        /// <summary>
        /// Edits one pattern alone: the set fields are hidden and the list gets no items source.
        /// Regex is a placeholder with an empty name, and with the set name box left unfilled here,
        /// ConfirmarOperacao takes its single-pattern branch.
        /// </summary>
        public AdicionarEditarRegex(ItemDaPesquisaRegex itemRegex)
        {
            InitializeComponent();

            Regex = new PesquisaRegex("", "");
            ItemDoRegex = itemRegex;
            VemDaTreeViewItem = true;

            tbAdicionarEditarRegex.Text = Lang.Label("Editar_Padrao_Regex");
            tbNomeConjuntoRegex.Visibility = Visibility.Collapsed;
            tbDescricaoConjuntoRegex.Visibility = Visibility.Collapsed;
            tbNomeDoPadrao.Text = ItemDoRegex.Nome;
            tbPadraoRegex.Text = ItemDoRegex.Padrao;
            tbDescricaoPadraoRegex.Text = ItemDoRegex.Descricao;
            ucSplashRegex.Visibility = Visibility.Collapsed;
            lbPadroesRegex.Visibility = Visibility.Collapsed;

            tbAdicionarEditarPadrao.Text = Lang.Label("Editar");
            tbAdicionarEditarPadrao.FontSize = 16;
            lbPadroesRegex.SelectedItem = ItemDoRegex;
            Border1.Visibility = Visibility.Collapsed;
            Border2.Visibility = Visibility.Collapsed;
            btnCancelarEdicao.Visibility = Visibility.Collapsed;
            btnAdicionarEditarPadraoRegex.Visibility = Visibility.Collapsed;

            wJanelaPrincipal.Height = 285;
        }

        /// <summary>
        /// Edits a whole set with one pattern preselected in the bound list. VemDaTreeViewItem
        /// stays false, so confirming checks the set fields and saves the whole list, not only this
        /// pattern.
        /// </summary>
        public AdicionarEditarRegex(PesquisaRegex regex, ItemDaPesquisaRegex itemRegex)
        {
            InitializeComponent();

            Regex = regex;
            ItemDoRegex = itemRegex;
            ListaDeItensRegex = Regex.PadroesRegex;

            tbAdicionarEditarRegex.Text = Lang.Label("Editar_Regex");
            tbNomeConjuntoRegex.Text = Regex.Nome;
            tbDescricaoConjuntoRegex.Text = Regex.Descricao;
            tbNomeDoPadrao.Text = ItemDoRegex.Nome;
            tbPadraoRegex.Text = ItemDoRegex.Padrao;
            tbDescricaoPadraoRegex.Text = ItemDoRegex.Descricao;

            // Binding here gives the list its items, so in this mode CancelarOperacao asks for
            // confirmation when the set has patterns.
            lbPadroesRegex.ItemsSource = ListaDeItensRegex;
            ucSplashRegex.Visibility = Visibility.Collapsed;
            lbPadroesRegex.Visibility = Visibility.Visible;

            tbAdicionarEditarPadrao.Text = Lang.Label("Editar");
            tbAdicionarEditarPadrao.FontSize = 16;
            // While this selection holds, Enter in ConfirmarCancelarRegex_KeyUp saves the pattern
            // instead of confirming the dialog.
            lbPadroesRegex.SelectedItem = ItemDoRegex;
        }

        /// <summary>
        /// Adds the pattern from the three pattern fields to ListaDeItensRegex, or, when a list
        /// item is selected, overwrites that item's name, pattern and description, then resets the
        /// form to add mode. No Guid is stamped here; ConfirmarOperacao does that for every item on
        /// confirm.
        /// </summary>
        private void AdicionarEditarPadraoRegex()
        {
            string listaDeCampos = "";
            // Compilação das informações para o aviso
            if (tbNomeDoPadrao.Text.IsNullOrWhiteSpace() || tbPadraoRegex.Text.IsNullOrWhiteSpace() || tbDescricaoPadraoRegex.Text.IsNullOrWhiteSpace())
            {
                // Missing-field labels are joined with ", ", and the separator is added only once
                // something precedes it; an empty name and description with the pattern filled
                // give the name label, ", " and the description label.
                if (tbNomeDoPadrao.Text.IsNullOrWhiteSpace())
                {
                    listaDeCampos += Lang.Label("Nome_do_Regex");
                }
                if (tbPadraoRegex.Text.IsNullOrWhiteSpace())
                {
                    if (listaDeCampos.Length > 0)
                        listaDeCampos += ", ";

                    listaDeCampos += Lang.Label("Padrao_do_Regex");
                }
                if (tbDescricaoPadraoRegex.Text.IsNullOrWhiteSpace())
                {
                    if (listaDeCampos.Length > 0)
                        listaDeCampos += ", ";

                    listaDeCampos += Lang.Label("Descricao_do_padrao_do_Regex");
                }

                // Tira os campos da seleção para poder aparecer o aviso
                Keyboard.ClearFocus();
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbNomeConjuntoRegex), null);
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbDescricaoConjuntoRegex), null);
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbNomeConjuntoRegex), null);
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbPadraoRegex), null);
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbDescricaoPadraoRegex), null);

                CbMessageBox.Show(Lang.Message("Os_seguintes_campos_precisam_ser_preenchidos:_P0", listaDeCampos), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // Blank pattern from five empty strings; only name, pattern and description are filled
            // here, while GuidPesquisa and NomePesquisa are set later by ConfirmarOperacao.
            var itemRegex = new ItemDaPesquisaRegex("", "", "", "", "");

            itemRegex.Nome = tbNomeDoPadrao.Text;
            itemRegex.Padrao = tbPadraoRegex.Text;
            itemRegex.Descricao = tbDescricaoPadraoRegex.Text;
            // The header returns to add mode before the branch, so both adding and saving leave
            // the form ready for the next new pattern.
            tbAdicionarEditarPadrao.Text = Lang.Label("Adicionar_Padrao");
            tbAdicionarEditarPadrao.FontSize = 12;

            // No selection means add mode; a selection comes from a list click or from the
            // full-edit constructor.
            if (lbPadroesRegex.SelectedItem == null)
                ListaDeItensRegex.Add(itemRegex);
            else
            {
                // The item found in the list with == is changed in place, and the itemRegex built
                // above is not added in this case.
                var itemSelecionado = ListaDeItensRegex.FirstOrDefault(item => item == (ItemDaPesquisaRegex)lbPadroesRegex.SelectedItem);

                itemSelecionado.Nome = tbNomeDoPadrao.Text;
                itemSelecionado.Padrao = tbPadraoRegex.Text;
                itemSelecionado.Descricao = tbDescricaoPadraoRegex.Text;
            }

            tbNomeDoPadrao.Clear();
            tbPadraoRegex.Clear();
            tbDescricaoPadraoRegex.Clear();
            // Dropping the selection returns the form to add mode, so the next Enter or button
            // press adds a new pattern.
            lbPadroesRegex.SelectedItem = null;
            // Setting ItemsSource to null first forces the ListBox to rebuild; a plain List raises
            // no change notifications.
            lbPadroesRegex.ItemsSource = null;
            lbPadroesRegex.ItemsSource = ListaDeItensRegex;

            // The add or edit has just left at least one pattern in the list, so the splash gives
            // way to it.
            ucSplashRegex.Visibility = Visibility.Collapsed;
            lbPadroesRegex.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaves edit mode without saving: the add header and font size come back, the pattern
        /// fields empty, focus goes to the name field, the selection is dropped and this button
        /// hides. The item keeps its old values, since only AdicionarEditarPadraoRegex writes to
        /// it.
        /// </summary>
        private void CancelarEdicao()
        {
            tbAdicionarEditarPadrao.Text = Lang.Label("Adicionar_Padrao");
            tbAdicionarEditarPadrao.FontSize = 12;

            tbNomeDoPadrao.Clear();
            tbPadraoRegex.Clear();
            tbDescricaoPadraoRegex.Clear();

            tbNomeDoPadrao.Focus();
            lbPadroesRegex.SelectedItem = null;
            btnCancelarEdicao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Asks for confirmation, then removes the selected pattern and rebinds the list; when that
        /// leaves it empty the splash takes its place. Any answer other than Yes changes nothing.
        /// </summary>
        private void DeletarRegex()
        {
            MessageBoxResult resultado = CbMessageBox.Show(Lang.Message("Gostaria_de_remover_este_padrao_de_regex"), Lang.Label("Regex"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (resultado == MessageBoxResult.Yes)
            {
                // With nothing selected the cast gives null and List.Remove finds nothing to
                // remove, so only the field clearing below takes effect.
                var itemRegex = lbPadroesRegex.SelectedItem as ItemDaPesquisaRegex;

                ListaDeItensRegex.Remove(itemRegex);
                lbPadroesRegex.ItemsSource = null;

                lbPadroesRegex.ItemsSource = ListaDeItensRegex;

                tbNomeDoPadrao.Clear();
                tbPadraoRegex.Clear();
                tbDescricaoPadraoRegex.Clear();
                tbNomeDoPadrao.Focus();

                if (!lbPadroesRegex.HasItems)
                {
                    ucSplashRegex.Visibility = Visibility.Visible;
                    lbPadroesRegex.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Checks the set fields when they apply, then builds a new PesquisaRegex, updates the
        /// existing one, or on the single-pattern path copies the pattern fields into ItemDoRegex.
        /// Each success ends with DialogResult true and Close; a failed check lists the missing
        /// fields and returns with the dialog open.
        /// </summary>
        private void ConfirmarOperacao()
        {
            string listaDeCampos = "";

            // The set name and description are required unless the dialog was opened to edit a
            // single pattern on its own.
            if (!VemDaTreeViewItem || ItemDoRegex == null)
            {
                // Compilação das informações para o aviso
                if (tbNomeConjuntoRegex.Text.IsNullOrWhiteSpace() || tbDescricaoConjuntoRegex.Text.IsNullOrWhiteSpace())
                {
                    // Same joining as for the pattern fields: both boxes blank give the set-name
                    // label, ", " and the description label.
                    if (tbNomeConjuntoRegex.Text.IsNullOrWhiteSpace())
                    {
                        listaDeCampos += Lang.Label("Nome_do_conjunto_de_Regex");
                    }
                    if (tbDescricaoConjuntoRegex.Text.IsNullOrWhiteSpace())
                    {
                        if (listaDeCampos.Length > 0)
                            listaDeCampos += ", ";

                        listaDeCampos += Lang.Label("Descricao_do_conjunto_Regex");
                    }

                    // Tira os campos da seleção para poder aparecer o aviso
                    Keyboard.ClearFocus();
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbNomeConjuntoRegex), null);
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbDescricaoConjuntoRegex), null);
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbNomeConjuntoRegex), null);
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbPadraoRegex), null);
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(tbDescricaoPadraoRegex), null);

                    CbMessageBox.Show(Lang.Message("Os_seguintes_campos_precisam_ser_preenchidos:_P0", listaDeCampos), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
            }

            // The new set takes its name and description from the boxes, and every pending pattern
            // is stamped with its Guid and name before the list is attached to it.
            if (Regex == null)
            {
                Regex = new PesquisaRegex(tbNomeConjuntoRegex.Text, tbDescricaoConjuntoRegex.Text);

                foreach (var item in ListaDeItensRegex)
                {
                    item.GuidPesquisa = Regex.Guid;
                    item.NomePesquisa = Regex.Nome;
                }

                Regex.PadroesRegex = ListaDeItensRegex;
            }
            else
            {
                // The set fields are copied before the single-pattern test because that test reads
                // the copied name.
                Regex.Nome = tbNomeConjuntoRegex.Text;
                Regex.Descricao = tbDescricaoConjuntoRegex.Text;

                // Of the modes, only the single-pattern one skips the set-name check above, so it
                // is the one that can reach here with an empty name.
                if (VemDaTreeViewItem && Regex.Nome == "")
                {
                    // Compilação das informações para o aviso
                    if (tbNomeDoPadrao.Text.IsNullOrWhiteSpace() || tbPadraoRegex.Text.IsNullOrWhiteSpace() || tbDescricaoPadraoRegex.Text.IsNullOrWhiteSpace())
                    {
                        if (tbNomeDoPadrao.Text.IsNullOrWhiteSpace())
                        {
                            listaDeCampos += Lang.Label("Nome_do_Regex");
                        }
                        if (tbPadraoRegex.Text.IsNullOrWhiteSpace())
                        {
                            if (listaDeCampos.Length > 0)
                                listaDeCampos += ", ";

                            listaDeCampos += Lang.Label("Padrao_do_Regex");
                        }
                        if (tbDescricaoPadraoRegex.Text.IsNullOrWhiteSpace())
                        {
                            if (listaDeCampos.Length > 0)
                                listaDeCampos += ", ";

                            listaDeCampos += Lang.Label("Descricao_do_padrao_do_Regex");
                        }

                        CbMessageBox.Show(Lang.Message("Os_seguintes_campos_precisam_ser_preenchidos:_P0", listaDeCampos), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }
                    // The pattern is written into the item passed to the constructor; the
                    // placeholder Regex is left as it is and nothing is stamped.
                    ItemDoRegex.Nome = tbNomeDoPadrao.Text;
                    ItemDoRegex.Padrao = tbPadraoRegex.Text;
                    ItemDoRegex.Descricao = tbDescricaoPadraoRegex.Text;

                    DialogResult = true;
                    this.Close();

                    return;
                }
                // Every pattern, old or newly added, is re-stamped with the set's current Guid and
                // name, so a renamed set carries its new name to its patterns.
                foreach (var item in ListaDeItensRegex)
                {
                    item.GuidPesquisa = Regex.Guid;
                    item.NomePesquisa = Regex.Nome;
                }

                Regex.PadroesRegex = ListaDeItensRegex;
            }

            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closes with DialogResult false, asking first only when the list box holds at least one
        /// item. Any answer other than Yes keeps the dialog open.
        /// </summary>
        private void CancelarOperacao()
        {
            if (lbPadroesRegex.Items.Count > 0)
            {
                if (CbMessageBox.Show(Lang.Message("Ao_sair_todo_progresso_sera_perdido_deseja_realmente_sair"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    DialogResult = false;
                    this.Close();
                }
                return;
            }

            DialogResult = false;
            this.Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each handler below runs its work inside try and shows any exception's message in an
        /// error box, so the dialog stays open after a failure.
        /// </summary>
        private void btnAdicionarEditarPadraoRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarEditarPadraoRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConfirmarOperacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CancelarOperacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnDeletarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked button's DataContext is taken as the pattern to delete, and
                // selecting it first makes DeletarRegex act on it rather than on whatever was
                // selected before.
                var itemRegex = (sender as Button).DataContext as ItemDaPesquisaRegex;
                lbPadroesRegex.SelectedItem = itemRegex;

                DeletarRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lbPadroesRegex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The Delete key released on the list with a pattern selected brings up the
                // delete confirmation.
                if (e.Key == Key.Delete && lbPadroesRegex.SelectedItem != null)
                    DeletarRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A click on a pattern loads it into the pattern fields and switches to edit mode, so the
        /// next save goes to that list item; with no selection it returns at once.
        /// </summary>
        private void lbPadroesRegex_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var itemRegex = lbPadroesRegex.SelectedItem as ItemDaPesquisaRegex;

                if (itemRegex == null)
                    return;

                tbAdicionarEditarPadrao.Text = Lang.Label("Editar");
                tbAdicionarEditarPadrao.FontSize = 16;
                tbNomeDoPadrao.Text = itemRegex.Nome;
                tbPadraoRegex.Text = itemRegex.Padrao;
                tbDescricaoPadraoRegex.Text = itemRegex.Descricao;
                btnCancelarEdicao.Visibility = Visibility.Visible;
                // CancelarEdicao and saving do not clear ItemDoRegex, so ConfirmarPadrao_KeyUp's
                // single-pattern test also relies on VemDaTreeViewItem.
                ItemDoRegex = itemRegex;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelarEdicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CancelarEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The list selection picks the level: Enter confirms the dialog or saves the pattern, and
        /// Escape cancels the dialog or only the pattern edit.
        /// </summary>
        private void ConfirmarCancelarRegex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Every released key is marked handled, not only Enter and Escape, which stops
                // each KeyUp from bubbling further.
                e.Handled = true;
                switch (e.Key)
                {
                    case Key.Enter:
                        
                        if (lbPadroesRegex.SelectedItem == null)
                        {
                            ConfirmarOperacao();
                        }
                        else
                        {
                            AdicionarEditarPadraoRegex();
                        }

                        break;
                    case Key.Escape:
                        
                        if (lbPadroesRegex.SelectedItem == null)
                        {
                            CancelarOperacao();
                        }
                        else
                        {
                            CancelarEdicao();
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Counterpart of ConfirmarCancelarRegex_KeyUp for the pattern fields: Escape works the
        /// same, while Enter follows the mode rather than the selection.
        /// </summary>
        private void ConfirmarPadrao_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                e.Handled = true;
                switch (e.Key)
                {
                    case Key.Enter:
                        // Enter in a pattern field adds or saves the pattern; when a single
                        // pattern is edited on its own it confirms the dialog.
                        if (VemDaTreeViewItem && ItemDoRegex != null)
                            ConfirmarOperacao();
                        else
                            AdicionarEditarPadraoRegex();
                        break;
                    case Key.Escape:
                        // With a pattern selected Escape only leaves edit mode; without one it
                        // goes to CancelarOperacao, which may ask for confirmation.
                        if (lbPadroesRegex.SelectedItem == null)
                        {
                            CancelarOperacao();
                        }
                        else
                        {
                            CancelarEdicao();
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
