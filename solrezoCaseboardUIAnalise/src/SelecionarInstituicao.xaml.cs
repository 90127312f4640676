/*
 * Dialog that picks an institution name from a partner list, or takes one typed freely. The list
 * given to the constructor is sorted into the combo box on Loaded. Each keystroke in the text box
 * queues a search that moves the combo selection to the first matching entry. On confirm, the name
 * is exposed through NomeInstituicao with DialogResult true. Cancel sets DialogResult false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SelecionarInstituicao.xaml
    /// </summary>
    public partial class SelecionarInstituicao
    {
        public string NomeInstituicao { get; set; }
        /// <summary>
        /// The initializer is always replaced by the constructor argument.
        /// </summary>
        private List<string> Instituicoes { get; set; } = new List<string> { "" };

        public SelecionarInstituicao(List<string> listaParceiros)
        {
            InitializeComponent();
            Instituicoes = listaParceiros;
        }

        private void btnCancela_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog stays open only when both inputs are empty. A selected item alone, or
                // text alone, is enough to proceed.
                if (string.IsNullOrEmpty(txtNomeInstituicao.Text) && cbInstituicao.SelectedItem == null)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_o_nome_da_insituicao_ou_selecione_uma_da_lista_para_continuar"), MessageBoxImagem.Aviso);
                    return;
                }

                // The combo selection overrides the typed text. For example, typed "Ab" with
                // "Abcd" selected returns "Abcd".
                NomeInstituicao = txtNomeInstituicao.Text;

                if (cbInstituicao.SelectedItem != null)
                {
                    NomeInstituicao = cbInstituicao.SelectedItem.ToString();
                }

                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the displayed order is sorted. Instituicoes keeps the caller's order, which
                // the key-down search relies on.
                cbInstituicao.ItemsSource = Instituicoes.OrderBy(x => x.ToString());
                // A list with a single entry leaves IsEnabled unchanged.
                if (Instituicoes.Count() > 1)
                {
                    cbInstituicao.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void txtNomeInstituicao_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var texto = txtNomeInstituicao.Text;

                    // KeyDown fires before the key reaches Text, so the search is queued to run once
                    // this keystroke is in Text. Contains is case-sensitive, and a miss sets the selection
                    // to null.
                    if (cbInstituicao.Items.Count > 1)
                    {
                        // The search runs over the unsorted list. For ["Beta","Alfa"], typing "a"
                        // selects "Beta" even though "Alfa" is listed first. Empty text matches
                        // the first entry.
                        cbInstituicao.SelectedItem = Instituicoes.FirstOrDefault(x => x.Contains(texto));
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
