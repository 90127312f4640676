/*
 * Dialog that creates a dictionary of terms, or edits one passed to the constructor. On load, the
 * existing terms are copied into a working list that backs the list box. Adding, renaming and
 * removing terms change only that list, and the list box is refreshed by hand after each change.
 * Confirming checks the name and the list, writes them into the dictionary object and sets
 * DialogResult to true, so the caller reads Dicionario once the dialog returns. Each event handler
 * catches exceptions and shows them in a message box instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using _solrezo.Caseboard.UI;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AdicionarEditarDicionario.xaml
    /// </summary>
    public partial class AdicionarEditarDicionario : ChromelessWindow
    {
        public string Nome { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Set to the term picked from the list and cleared on cancel; the shown code only stores
        /// it and never reads it.
        /// </summary>
        private string Item { get; set; }
        /// <summary>
        /// Working copy of the terms that serves as the list box's ItemsSource; a plain List raises
        /// no change notifications, so every edit is followed by Items.Refresh.
        /// </summary>
        public List<string> ItemsDoDicionario { get; set; } = new List<string>();
        /// <summary>
        /// Null means a new dictionary is being created; after confirmation it holds the result for
        /// the caller.
        /// </summary>
        public Dicionario_EA Dicionario { get; set; }

        public AdicionarEditarDicionario()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Edit mode: the given dictionary is shown on load and updated in place only on
        /// confirmation.
        /// </summary>
        public AdicionarEditarDicionario(Dicionario_EA dicionario)
        {
            InitializeComponent();
            Dicionario = dicionario;
        }

        /// <summary>
        /// Shared by the add button and the Enter key; with nothing selected the text is appended,
        /// otherwise it renames the selected term.
        /// </summary>
        private void AdicionarTermo()
        {
            if (tbItem.Text.IsNullOrWhiteSpace() == true)
            {
                CbMessageBox.Show(Lang.Message("O_nome_do_termo_nao_pode_ser_vazio"));
                return;
            }

            // The list box selection decides between renaming and adding.
            string Tag = lbDicionario.SelectedItem as string;

            if (Tag != null)
            {
                if (Tag != tbItem.Text)
                {
                    // IndexOf finds the first entry equal to the selection, e.g. ["a","b"] with
                    // "b" selected and "c" typed becomes ["a","c"]; identical text leaves the list
                    // unchanged.
                    ItemsDoDicionario[ItemsDoDicionario.IndexOf(Tag)] = tbItem.Text;
                }
            }
            else
            {
                // No duplicate check is made, so the same term can be added twice.
                ItemsDoDicionario.Add(tbItem.Text);
            }

            tbItem.Text = string.Empty;
            lbDicionario.Items.Refresh();
            // After any successful add or rename the list has at least one entry, so the
            // placeholder is swapped for the list.
            gridSplashDicionario.Visibility = Visibility.Collapsed;
            gbDicionario.Visibility = Visibility.Visible;
        }
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Dicionario != null)
                {
                    // Copies the terms rather than sharing the list, so cancelling leaves the
                    // original dictionary untouched.
                    ItemsDoDicionario.AddRange(Dicionario.Termos);
                    lbDicionario.ItemsSource = ItemsDoDicionario;
                }
                else
                {
                    lbDicionario.ItemsSource = ItemsDoDicionario;
                }

                // Only edit mode changes the title, fills the fields and may hide the placeholder.
                if (Dicionario != null)
                {
                    tblAdicionarEditarDicionario.Text = Lang.Label("Editar_Dicionario");
                    tbNomeDoDicionario.Text = Dicionario.Nome;
                    tbDescricaoDoDicionario.Text = Dicionario.Descricao;

                    lbDicionario.Items.Refresh();

                    if (lbDicionario.Items.Count > 0)
                    {
                        gridSplashDicionario.Visibility = Visibility.Collapsed;
                        gbDicionario.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Leaves edit mode: clears the selection and text, and resets the header, so the next
        /// submit adds a new term.
        /// </summary>
        private void btnCancelarEdicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                lbDicionario.SelectedItem = null;
                tbItem.Text = string.Empty;
                Item = string.Empty;
                tblAdicionarEditarItem.Text = Lang.Label("Adicionar_Item");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnAdicionarEditarItemDoDicionario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarTermo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Enter in the text box acts like the add/edit button.
        /// </summary>
        private void tbItem_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    AdicionarTermo();
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Clicking a term loads it into the text box and switches the header to edit, preparing
        /// AdicionarTermo to rename it.
        /// </summary>
        private void lbDicionario_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                string Tag = lbDicionario.SelectedItem as string;

                if (Tag != null)
                {
                    tblAdicionarEditarItem.Text = Lang.Label("Editar_Item");
                    Item = Tag;
                    tbItem.Text = Tag;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Asks for confirmation, then removes the term bound to the clicked row's button.
        /// </summary>
        private void btnDeletarItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Lang.Message("Gostaria_de_remover_o_termo_selecionado"), Lang.Label("Termo"),
                    MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // The button's DataContext is the string of its list row.
                    string Tag = (sender as Button).DataContext as string;

                    if (Dicionario != null)
                    {
                        // Remove deletes the first equal entry; both branches do the same.
                        ItemsDoDicionario.Remove(Tag);
                    }
                    else
                    {
                        ItemsDoDicionario.Remove(Tag);
                    }

                    lbDicionario.Items.Refresh();
                    tbItem.Focus();

                    // When the last term is removed, the placeholder is shown again instead of the
                    // empty list.
                    if (lbDicionario.HasItems == false)
                    {
                        gridSplashDicionario.Visibility = Visibility.Visible;
                        gbDicionario.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A false DialogResult tells the caller nothing was saved.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Commits the working list into Dicionario only when the name is filled and at least one
        /// term exists.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tbNomeDoDicionario.Text.IsNullOrWhiteSpace())
                {
                    CbMessageBox.Show(Lang.Message("O_nome_nao_pode_ser_vazio"));
                    return;
                }

                if (lbDicionario.Items.Count < 1)
                {
                    CbMessageBox.Show(Lang.Message("A_lista_de_items_nao_pode_ser_vazia"));
                    return;
                }

                // New dictionary: a fresh object takes the working list itself as its Termos.
                if (Dicionario == null)
                {
                    this.Dicionario = new Dicionario_EA()
                    {
                        Nome = tbNomeDoDicionario.Text,
                        Descricao = tbDescricaoDoDicionario.Text,
                        Termos = ItemsDoDicionario
                    };
                }
                else
                {
                    this.Dicionario.Nome = tbNomeDoDicionario.Text;
                    this.Dicionario.Descricao = tbDescricaoDoDicionario.Text;
                    // Clearing first makes the existing list end up equal to the working list
                    // instead of having the terms appended.
                    this.Dicionario.Termos.Clear();
                    this.Dicionario.Termos.AddRange(ItemsDoDicionario);
                }

                // Setting DialogResult on a dialog opened with ShowDialog closes it and returns
                // true to the caller.
                this.DialogResult = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbItem_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
