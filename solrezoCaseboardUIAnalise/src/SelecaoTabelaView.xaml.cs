/*
 * Dialog that asks for a table or view name, or lets the user decline to use one. Confirming
 * requires text in cbTabelasViews and stores the selected item in NomeTabela. Declining sets
 * UsarTabela to false. Both paths set DialogResult to true, so callers distinguish them by
 * UsarTabela, and cancelling sets DialogResult to false.
 */
using System;
using System.Windows;
using _solrezo.Caseboard.Entities;
using System.Windows.Controls;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SelecaoTabelaView : ChromelessWindow
    {
        public bool UsarTabela { get; set; }
        public string NomeTabela { get; set; }
        public SelecaoTabelaView()
        {
            InitializeComponent(); 
            // Defaults to true, so a confirmed selection counts as using the table.
            this.UsarTabela = true;
        }
        void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window also closes it.
            this.DialogResult = false;
        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(cbTabelasViews.Text))
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_tabela_ou_view_selecinada"));
                return;
            }
            this.NomeTabela = cbTabelasViews.SelectedItem.ToString();
            DialogResult = true;
            this.Close();
        }

        private void btnNaoUsarTabela_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UsarTabela = false;
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
