/*
 * Edits or creates a workflow gateway from a dialog with a name, a description and one of three
 * gateway types. The type combo box is filled with Paralelo, Exclusivo and Inclusivo in that
 * order. Both the edit-mode loading and the preview rely on that order, because they work with the
 * item's position. A change of selection switches the preview diagram node to the matching
 * Syncfusion gateway type. Confirming checks the type and the name, writes the values into
 * Gateway, which is either a new instance or the caller's object, sets Continuar and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Diagram.Controls;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EditarGateway : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region _________________________________________________ PROPRIEDADES _____________________________________________________

        public GatewayWorkFlow Gateway { get; set; }

        /// <summary>
        /// Becomes true only after a successful confirm; the caller reads it once the dialog has
        /// closed to know whether Gateway holds accepted values.
        /// </summary>
        public bool Continuar = false;

        #endregion __________________________________________________________________________________________________________________

        #region _____________________________________________ CONSTRUTORES __________________________________________________________

        /// <summary>
        /// Construtor padrão para criação de Gateway
        /// </summary>
        public EditarGateway()
        {
            InitializeComponent();
            CarregarTiposDeGateway();
            // Gives a default type so the null-selection check on confirm does not trip; changing
            // the index also raises SelectionChanged, which sets the preview node.
            cbTipoGateway.SelectedIndex = 0;
        }

        /// <summary>
        /// Construtor para edição de Gateway
        /// </summary>
        /// <param name="gateway"></param>
        public EditarGateway(GatewayWorkFlow gateway)
        {
            InitializeComponent();
            CarregarTiposDeGateway();
            Gateway = gateway;

            // In edit mode this default is overwritten right after by PreencherCampos.
            cbTipoGateway.SelectedIndex = 0;

            PreencherCampos();
        }

        #endregion __________________________________________________________________________________________________________________

        #region _________________________________________________ MÉTODOS ____________________________________________________________

        private void PreencherCampos()
        {
            txtNome.Text = Gateway.Nome;
            txtDescricao.Text = (Gateway.Descricao);

            // Uses the enum's numeric value as the item position, so this depends on the enum
            // values matching the list order 0, 1, 2.
            cbTipoGateway.SelectedIndex = Convert.ToInt32(Gateway.Tipo);
        }

        private void CarregarTiposDeGateway()
        {
            // Positions 0, 1 and 2 in this list are the indexes that PreencherCampos and the
            // selection handler map to types.
            List<ComboBoxItem> listaTipos = new List<ComboBoxItem>();

            listaTipos.Add(new ComboBoxItem() { Content = Lang.Label("Paralelo"), Tag = TipoGateway.Paralelo });
            listaTipos.Add(new ComboBoxItem() { Content = Lang.Label("Exclusivo"), Tag = TipoGateway.Exclusivo });
            listaTipos.Add(new ComboBoxItem() { Content = Lang.Label("Inclusivo"), Tag = TipoGateway.Inclusivo });

            cbTipoGateway.ItemsSource = listaTipos;
        }

        #endregion __________________________________________________________________________________________________________________

        #region __________________________________________________ EVENTOS ____________________________________________________________

        /// <summary>Enter in the name confirms, as the Confirmar button does.</summary>
        private void txtNome_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The key event args go in as the RoutedEventArgs; the confirm handler reads neither
            // sender nor e.
            if (e.Key == System.Windows.Input.Key.Enter)
                btnConfirmar_Click(sender, e);
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbTipoGateway.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_tipo_de_Gateway_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // TrimEnd makes a name of only spaces count as empty, while an accepted name is
                // stored untrimmed.
                if (string.IsNullOrEmpty(txtNome.Text.TrimEnd()))
                {
                    CbMessageBox.Show(Lang.Message("Defina_um_nome_no_gateway_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // No gateway means create mode; otherwise the caller's object is updated in place.
                if (Gateway == null)
                {
                    Gateway = new GatewayWorkFlow
                    {
                        Nome = txtNome.Text,
                        Descricao = txtDescricao.Text,
                        Tipo = (TipoGateway)((ComboBoxItem)cbTipoGateway.SelectedItem).Tag,
                    };
                }
                else
                {
                    Gateway.Nome = txtNome.Text;
                    Gateway.Descricao = txtDescricao.Text;
                    Gateway.Tipo = (TipoGateway)((ComboBoxItem)cbTipoGateway.SelectedItem).Tag;
                }

                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void cbTipoGateway_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An index outside 0 to 2, such as -1 when nothing is selected, matches no case
                // and leaves the preview node unchanged.
                switch (cbTipoGateway.SelectedIndex)
                {
                    case 0:
                        nodeTarefa.GatewayType = GatewayType.Parallel;
                        break;

                    case 1:
                        nodeTarefa.GatewayType = GatewayType.Exclusive;
                        break;

                    case 2:
                        nodeTarefa.GatewayType = GatewayType.Inclusive;
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion __________________________________________________________________________________________________________________
    }
}
