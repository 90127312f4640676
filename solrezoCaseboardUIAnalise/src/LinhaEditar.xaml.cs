/*
 * Runs a dialog for choosing one workflow team from a list. Teams are shown sorted by name, each
 * ComboBoxItem carrying its EquipeWorkFlow in Tag. One constructor can preselect an existing team.
 * Confirming with a selection stores the team in Equipe, sets Continuar and closes, so callers
 * read both after the window closes.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.Entities;
    using _solrezo.Languages;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LinhaEditar
    {
        /// <summary>
        /// Stays false when the window is cancelled or closed without confirming, so callers can
        /// tell a real choice from an abort.
        /// </summary>
        public bool Continuar;

        public EquipeWorkFlow Equipe { get; set; }

        public LinhaEditar(List<EquipeWorkFlow> listaEquipes)
        {
            InitializeComponent();
            CarregarEquipesWorkFlow(listaEquipes);
        }
        /// <summary>
        /// Preselection matches by IdBanco rather than by reference. If no item matches,
        /// FirstOrDefault returns null and nothing is selected.
        /// </summary>
        public LinhaEditar(List<EquipeWorkFlow> listaEquipes, EquipeWorkFlow equipe)
        {
            InitializeComponent();
            CarregarEquipesWorkFlow(listaEquipes);
            if (equipe != null)
            {
                cbListaDeEquipes.SelectedItem = cbListaDeEquipes.Items.OfType<ComboBoxItem>().Where(x => (( (EquipeWorkFlow)x.Tag).IdBanco == equipe.IdBanco)).FirstOrDefault();
            }
        }
        private void CarregarEquipesWorkFlow(List<EquipeWorkFlow> listaEquipes)
        {
            // Sorting happens only for display; the given list keeps its order.
            foreach (var equipeFluxo in listaEquipes.OrderBy(x => x.Nome))
            {
                var equipe = new ComboBoxItem
                {
                    Content = equipeFluxo.Nome,
                    Tag = equipeFluxo
                };
                cbListaDeEquipes.Items.Add(equipe);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selection the user is warned and the window stays open, leaving Equipe
                // and Continuar untouched.
                if (cbListaDeEquipes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_equipe_para_continuar"));
                    return;
                }
                // The Tag holds the EquipeWorkFlow set when the items were loaded.
                Equipe = ((ComboBoxItem)cbListaDeEquipes.SelectedItem).Tag as EquipeWorkFlow;
                // Set before Close so the flag is ready when the caller regains control.
                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
