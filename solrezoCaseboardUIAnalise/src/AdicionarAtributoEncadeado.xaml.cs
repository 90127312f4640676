/*
 * Dialog that lets the user pick one request of a given web service. The constructor fills the
 * combo box with one item per request and keeps the request object in each item's Tag. Confirming
 * copies the selected item's Tag into the public cbxRequisicaoSelecionada field, which the caller
 * reads after the dialog closes with DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarAtributoEncadeado
    {
        /// <summary>
        /// Left unassigned when nothing is selected at confirm, so a caller can get DialogResult
        /// true with this still null.
        /// </summary>
        public WsRequisicao cbxRequisicaoSelecionada;
        private WebService servico;

        public AdicionarAtributoEncadeado(WebService webServiceSelecionado)
        {
            InitializeComponent();
            servico = webServiceSelecionado;
            CarregarRequisicoesDoServico();
        }

        private void CarregarRequisicoesDoServico()
        {
            try
            {
                foreach (var req in servico.Requisicoes)
                {
                    var comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Content = req.Nome;
                    comboBoxItem.Tag = req;
                    cbxRequisicoes.Items.Add(comboBoxItem);
                }
                // Preselects the first request, so confirming without touching the list still
                // returns one.
                cbxRequisicoes.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region Valida se foi selecionada alguma requisicao

                if (cbxRequisicoes.SelectedItem != null)
                    cbxRequisicaoSelecionada = (cbxRequisicoes.SelectedItem as ComboBoxItem).Tag as WsRequisicao;

                DialogResult = true;

                #endregion

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                DialogResult = false;
            }
        }
    }
}
