/*
 * Lets the user pick one regex pattern from named groups of patterns, and add, edit or remove
 * groups and patterns along the way. Selecting a group in the first combo fills the second combo
 * with that group's patterns. Selecting a pattern enables the search button, which stores the
 * pattern's Padrao in PadraoRegex and closes the window with DialogResult true. Changes to groups
 * write straight into the list passed to the constructor. The combos are rebound by setting
 * ItemsSource to null and back, because a plain List raises no change notifications.
 */
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ProcessarTextoPorRegex_EA.xaml
    /// </summary>
    public partial class ProcessarTextoPorRegex_EA : ChromelessWindow
    {
        /// <summary>
        /// Set only by BuscarPeloRegex, just before the window closes with DialogResult true;
        /// cancelling leaves it unset.
        /// </summary>
        public string PadraoRegex { get; set; }
        private List<ArquivoEvidencia> Arquivos { get; set; } = new List<ArquivoEvidencia>();
        private List<PesquisaRegex> ListaRegex { get; set; } = new List<PesquisaRegex>();
        private Dictionary<string, string> IndexDeArquivos { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// The list and dictionary are stored as given, not copied, so groups added or removed here
        /// also change the caller's ListaRegex.
        /// </summary>
        public ProcessarTextoPorRegex_EA(List<ArquivoEvidencia> arquivosDoambiente, List<PesquisaRegex> listaRegex, Dictionary<string, string> arquivosIndexados)
        {
            InitializeComponent();
            Arquivos = arquivosDoambiente;
            ListaRegex = listaRegex;
            IndexDeArquivos = arquivosIndexados;
        }

        /// <summary>
        /// Mostra a tela modal de Regex para ser usada para pesquisa
        /// </summary>
        public void BuscarPeloRegex()
        {
            // The check is on the combo's text, not its selection; blank text leaves the window
            // open and PadraoRegex unchanged.
            if (cbPadroesRegex.Text.IsNullOrWhiteSpace())
            {
                return;
            }
            else
            {
                var itemSelecionado = (ItemDaPesquisaRegex)cbPadroesRegex.SelectedItem;
                PadraoRegex = itemSelecionado.Padrao;
                // On a window shown with ShowDialog, setting DialogResult is what hands the true
                // result back to the caller.
                DialogResult = true;
                Close();
            }
        }
        #region EVENTOS
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the groups are bound at load; the pattern combo stays empty until a group
                // is selected.
                cbConjuntosDeRegex.ItemsSource = ListaRegex;
                cbConjuntosDeRegex.DisplayMemberPath = "Nome";
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnAdicionarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new AdicionarEditarRegex();
                var resultado = win.ShowDialog();
                // ShowDialog returns a nullable bool, so only an explicit true adds the group;
                // false or null leaves everything as it was.
                if (resultado == true)
                {
                    ListaRegex.Add(win.Regex);
                    cbConjuntosDeRegex.Text = null;
                    // Clearing and resetting ItemsSource makes the combo re-read the list, since a
                    // List does not announce the added group.
                    cbConjuntosDeRegex.ItemsSource = null;
                    cbConjuntosDeRegex.ItemsSource = ListaRegex;
                    cbPadroesRegex.Text = null;
                    cbPadroesRegex.ItemsSource = null;
                    // The pattern combo and the search button are disabled, so the user must pick
                    // a group and a pattern again before searching.
                    cbPadroesRegex.IsEnabled = false;
                    btnBuscarRegex.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEditarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbPadroesRegex.SelectedItem == null)
                {
                    return;
                }
                else
                {
                    // Editing picks the group that holds the selected pattern item itself.
                    var regex = ListaRegex.FirstOrDefault(rx => rx.PadroesRegex.Any(prx => ReferenceEquals(prx, cbPadroesRegex.SelectedItem)));
                    if (regex != null)
                    {
                        // Within that group, the pattern to edit is found by name, so with two
                        // same-named patterns the first one is the one edited.
                        var itemparaEdicao = regex.PadroesRegex.FirstOrDefault(prx => prx.Nome == cbPadroesRegex.Text);
                        var win = new AdicionarEditarRegex(regex, itemparaEdicao);
                        var resultado = win.ShowDialog();
                        if (resultado == true)
                        {
                            cbConjuntosDeRegex.Text = null;
                            cbConjuntosDeRegex.ItemsSource = null;
                            cbConjuntosDeRegex.ItemsSource = ListaRegex;
                            cbPadroesRegex.Text = null;
                            cbPadroesRegex.ItemsSource = null;
                            cbPadroesRegex.IsEnabled = false;
                            btnBuscarRegex.IsEnabled = false;
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbCombinacoesConjuntoDeRegex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbConjuntosDeRegex.SelectedItem != null)
                {
                    // A rebind that clears the group combo arrives here with SelectedItem null and
                    // changes nothing; the handlers that rebind disable the pattern combo
                    // themselves.
                    cbPadroesRegex.ItemsSource = ((PesquisaRegex)cbConjuntosDeRegex.SelectedItem).PadroesRegex;
                    cbPadroesRegex.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbPadroesRegex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbPadroesRegex.SelectedItem != null)
                {
                    // The button is only ever enabled here; the add, edit and remove-group
                    // handlers disable it again.
                    btnBuscarRegex.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Touch runs the same search as a click, firing as soon as a finger enters the button.
        /// </summary>
        private void btnBuscarRegex_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            try
            {
                BuscarPeloRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BuscarPeloRegex();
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
                // Reports false to the ShowDialog caller and leaves PadraoRegex unset.
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnRemoverConjunto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no group selected, the as cast yields null and List.Remove just returns
                // false, so the list is unchanged but the combos are still reset.
                ListaRegex.Remove(cbConjuntosDeRegex.SelectedItem as PesquisaRegex);
                cbConjuntosDeRegex.ItemsSource = null;
                cbPadroesRegex.ItemsSource = null;
                cbPadroesRegex.IsEnabled = false;
                btnBuscarRegex.IsEnabled = false;

                cbConjuntosDeRegex.ItemsSource = ListaRegex;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnRemoverRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //itern a lista de regex para remover o item selecionado
                var itemSelecionado = (cbPadroesRegex.SelectedItem as ItemDaPesquisaRegex) ?? ListaRegex.SelectMany(rx => rx.PadroesRegex).FirstOrDefault(pr => pr.Nome == cbPadroesRegex.Text);
                if (itemSelecionado == null)
                {
                    return;
                }
                foreach (var rxbusca in ListaRegex)
                {
                    // Removal is of the selected item itself, so patterns in other groups that
                    // only share its name are kept.
                    rxbusca.PadroesRegex.RemoveAll(pr => ReferenceEquals(pr, itemSelecionado));
                    
                }
                cbPadroesRegex.ItemsSource = null;
                // Rebinding to the selected group's list shows the pattern gone; the search button
                // keeps its current state.
                cbPadroesRegex.ItemsSource = ((PesquisaRegex)cbConjuntosDeRegex.SelectedItem).PadroesRegex;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
