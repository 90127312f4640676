/*
 * Shows the application model's entities in a list sorted by display name and lets the user pick
 * one. Each list item stores its entity in Tag. Confirming copies the selected entity to
 * EntidadeModelo and sets Continuar before closing, while cancelling closes with Continuar left
 * false, so callers read both after the dialog closes.
 */
using _solrezo.Languages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para EntidadeModeloSelecionar.xaml
    /// </summary>
    public partial class EntidadeModeloSelecionar
    {
        /// <summary>
        /// Only set to true by a successful confirm, which tells callers a selection was made.
        /// </summary>
        public bool Continuar;

        public Entities.EntidadeModelo EntidadeModelo { get; set; }

        public EntidadeModeloSelecionar()
        {
            InitializeComponent();
            // This runs after InitializeComponent because the list box must exist before items are
            // added.
            CarregarEntidadesModelo();
        }

        private void CarregarEntidadesModelo()
        {
            foreach (var em in App.Modelo.Entidades.OrderBy(x => x.NomeExibicao))
            {
                // Tag holds the entity itself, so confirming reads it back from the item without a
                // name lookup.
                var lbi = new ListBoxItem
                {
                    Content = new UCTreeViewItem(em.NomeExibicao, "EntidadeAzul"),
                    Tag = em
                };
                lbEntidadeModelo.Items.Add(lbi);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected, the dialog shows a message and stays open.
                if (lbEntidadeModelo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_Entidade_Modelo_para_continuar"));
                    return;
                }

                EntidadeModelo = (lbEntidadeModelo.SelectedItem as ListBoxItem).Tag as Entities.EntidadeModelo;
                Continuar = true;

                Close();
            }
            catch (Exception ex)
            {
                // Any error is shown as an error box, and the dialog stays open.
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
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
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
