/*
 * A WPF dialog that creates or edits a sub-flow definition: its name, its description and whether
 * its model is fixed here or chosen per case. An existing sub-flow can be passed to the
 * constructor. On load, the window fills the model combo box with sub-flow models sorted by name
 * and then copies the existing values into the fields. The two radio buttons switch between modes
 * and enable or disable model selection. Confirming validates the fields, writes them back to
 * SubFluxoWorkFlow and sets DialogResult. Every handler shows any exception in an error message
 * box instead of letting it propagate.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EditarSubtarefa
    {
        /// <summary>
        /// The dialog's result: when one was passed in, confirming edits that same instance in
        /// place; otherwise confirming creates it.
        /// </summary>
        public SubFluxoWorkFlow SubFluxoWorkFlow { get; set; }

        /// <summary>
        /// Passing null, the default, opens the dialog in create mode.
        /// </summary>
        public EditarSubtarefa(SubFluxoWorkFlow subFluxoWorkFlow = null)
        {
            InitializeComponent();

            if (subFluxoWorkFlow != null)
            {
                SubFluxoWorkFlow = subFluxoWorkFlow;
            }
        }

        #region Metodos

        private void CarregarListaDeModelos()
        {
            // Clearing first keeps a second load from adding the models twice.
            cbModeloSubfluxo.Items.Clear();
            var modelos = WorkFlowBO.GetModelosWorkFlow(App.ConfiguracaoCaseboard.Conexao);
            // Every fetched model, including ones that are not sub-flows, is passed to
            // GestorHelper.GetByteArrayModelo before filtering.
            foreach (var m in modelos)
                GestorHelper.GetByteArrayModelo(m);
            var modelosOrdenados = modelos.Where(m => m.Tipo == TipoWorkflow.Subfluxo).OrderBy(m => m.Nome);
            foreach (var modelo in modelosOrdenados)
            {
                // The Tag holds the model's database id, which GetModeloSelecionado,
                // btnVisualizar_Click and btnConfirmar_Click read back with Convert.ToInt32.
                var comboboxNovoModelo = new ComboBoxItem { Content = modelo.Nome, Tag = modelo.IdBanco };
                cbModeloSubfluxo.Items.Add(comboboxNovoModelo);
            }
        }

        private object GetModeloSelecionado(int? idModelo)
        {
            // A null idModelo converts to 0, so a sub-flow without a model searches for Tag 0;
            // when no item matches, FirstOrDefault returns null and the combo ends up with no
            // selection.
            int id = Convert.ToInt32(idModelo);
            return cbModeloSubfluxo.Items.OfType<ComboBoxItem>().FirstOrDefault(cbi => Convert.ToInt32(cbi.Tag) == id);
        }

        /// <summary>
        /// Puts the sub-flow being edited into the fields, the reverse of btnConfirmar_Click.
        /// </summary>
        private void CarregarDadosDoSubfluxo()
        {
            this.txtNome.Text = SubFluxoWorkFlow.Nome;
            this.txtDescricao.Text = SubFluxoWorkFlow.Descricao;
            // Both radio buttons are set from the stored value, so a value that is neither Modelo
            // nor Caso leaves both unchecked.
            this.rbDeterminarNoModelo.IsChecked = SubFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo;
            this.rbDeterminarNoCaso.IsChecked = SubFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso;
            // This depends on CarregarListaDeModelos having already filled the combo; on an empty
            // list no item can match.
            this.cbModeloSubfluxo.SelectedItem = GetModeloSelecionado(SubFluxoWorkFlow.IdModelo);
        }

        #endregion Metodos

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.txtNome.Focus();
                // The list must be loaded before the sub-flow's data, because the selected model
                // is looked up among these items.
                this.CarregarListaDeModelos();
                if (this.SubFluxoWorkFlow != null)
                    this.CarregarDadosDoSubfluxo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rbDeterminarNoCaso_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The other radio button field can still be null while the window is being built,
                // so the handler does nothing until then.
                if (this.rbDeterminarNoModelo == null) return;

                this.cbModeloSubfluxo.IsEnabled = false;
                this.btnVisualizar.IsEnabled = false;
                // The model option is unchecked explicitly so that only one mode stays selected.
                this.rbDeterminarNoModelo.IsChecked = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rbDeterminarNoModelo_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.rbDeterminarNoCaso == null) return;

                this.cbModeloSubfluxo.IsEnabled = true;
                this.btnVisualizar.IsEnabled = true;
                this.rbDeterminarNoCaso.IsChecked = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnVisualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When no model is selected, the button does nothing.
                if (this.cbModeloSubfluxo.SelectedItem == null) return;

                // Loads the full model by the id in the Tag so that DetalhesModelo can show it as
                // a modal window.
                ModeloWorkFlow modelo = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32((this.cbModeloSubfluxo.SelectedItem as ComboBoxItem).Tag), App.ConfiguracaoCaseboard.Conexao);
                var janelaDetalhes = new DetalhesModelo(modelo);
                janelaDetalhes.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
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
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>Enter in the name confirms, as the Confirmar button does.</summary>
        private void txtNome_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
                btnConfirmar_Click(sender, e);
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A name made only of spaces is rejected, but the text is saved as typed, without
                // trimming.
                if (string.IsNullOrEmpty(this.txtNome.Text.TrimEnd()))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_nome_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // In model mode a model is required; in case mode the combo box is ignored.
                if (this.rbDeterminarNoModelo.IsChecked == true && this.cbModeloSubfluxo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_modelo_para_ser_representado_no_subfluxo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                DefinicaoSubfluxo definicaoSubfluxo = this.rbDeterminarNoModelo.IsChecked == true ? DefinicaoSubfluxo.Modelo : DefinicaoSubfluxo.Caso;
                // The previous check ensures a selected item exists in model mode. Example: an
                // item with Tag 42 gives IdModelo 42, while case mode gives null.
                int? modeloId = this.rbDeterminarNoModelo.IsChecked != false ? Convert.ToInt32((this.cbModeloSubfluxo.SelectedItem as ComboBoxItem).Tag) : null;

                if (this.SubFluxoWorkFlow == null)
                {
                    this.SubFluxoWorkFlow = new SubFluxoWorkFlow { Nome = this.txtNome.Text, Descricao = this.txtDescricao.Text, DefinicaoSubfluxo = definicaoSubfluxo, IdModelo = modeloId };
                }
                else
                {
                    // Editing assigns to the existing instance, so the caller's reference sees the
                    // changes without receiving a new object.
                    this.SubFluxoWorkFlow.Nome = this.txtNome.Text;
                    this.SubFluxoWorkFlow.Descricao = this.txtDescricao.Text;
                    this.SubFluxoWorkFlow.DefinicaoSubfluxo = definicaoSubfluxo;
                    this.SubFluxoWorkFlow.IdModelo = modeloId;
                }

                // Only this path sets DialogResult to true; Cancel closes the window without
                // setting it, which ShowDialog reports as false.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbModeloSubfluxo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion Eventos
    }
}
