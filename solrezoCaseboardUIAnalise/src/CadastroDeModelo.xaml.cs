/*
 * Edits a workflow model in a dialog window: the constructor keeps an optional existing
 * ModeloWorkFlow, the Loaded handler fills the fields from it, and Confirm validates the fields,
 * copies them back into that model (or a new one) and closes with DialogResult true. The caller
 * reads the result from the ModeloWorkFlow property after the dialog closes. The model must be
 * passed or assigned before the window loads, because the fields are filled only in the Loaded
 * event. When "standardise names" is checked, the name pattern must hold a {0...} numbering
 * placeholder and may hold {d}, {m} and {y} date parts, each checked for its allowed characters
 * and length.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CadastroDeModelo : ChromelessWindow
    {
        public bool Continuar = false;
        /// <summary>
        /// Reads and writes the window's own Title, so setting it changes the caption directly.
        /// </summary>
        public string TituloJanela { get => Title; set => Title = value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }

        /// <summary>
        /// Holds the model being edited, and after a confirmed close the filled-in model; it stays
        /// null if the dialog is cancelled on a new model.
        /// </summary>
        public ModeloWorkFlow ModeloWorkFlow { get; set; }

        List<Aba> abas = new List<Aba>();

        public CadastroDeModelo(ModeloWorkFlow modeloWorkFlow = null)
        {
            InitializeComponent();
            if(modeloWorkFlow != null)
            {
                ModeloWorkFlow = modeloWorkFlow;
            }
        }
        /// <summary>
        /// Fills the combo with every TipoWorkflow value and, for an existing model, copies its
        /// values into the controls. The name box is locked when editing, so an existing model
        /// keeps its name.
        /// </summary>
        private void CriarCamposModeloWorkFlow(ModeloWorkFlow modelo)
        {
            MaterialDesignThemes.Wpf.HintAssist.SetHint(tbNome, CriarIndicadorDeObrigatorio(Lang.Label("Nome")));
            MaterialDesignThemes.Wpf.HintAssist.SetHint(tbDescricao, Lang.Label("Descricao"));

            // Enum.GetValues returns values sorted by their underlying number, so each combo
            // position matches the enum's integer value when the values run 0, 1, 2...
            foreach (var tipoWorkflow in Enum.GetValues<TipoWorkflow>())
            {
                cbTipoModelo.Items.Add(tipoWorkflow);
            }

            if (modelo == null)
            {
                return;
            }

            tbNome.Text = modelo.Nome;
            tbNome.IsEnabled = false;
            tbDescricao.Text = modelo.Descricao;
            // Selects by position using the enum's integer value, which depends on the item order
            // set up above.
            cbTipoModelo.SelectedIndex = Convert.ToInt32(modelo.Tipo);

            ckPadronizarNomes.IsChecked = modelo.AplicarPadrao;
            tbPadrao.Text = modelo.Padrao;
           
        }

        /// <summary>
        /// Builds a hint made of the label text followed by a 10x10 "Obrigatorio" image from the
        /// application resources, marking the field as required.
        /// </summary>
        private StackPanel CriarIndicadorDeObrigatorio(string label)
        {
            var obrigatorio = new StackPanel();
            obrigatorio.Orientation = Orientation.Horizontal;

            var txt = new TextBlock() { Text = label };
            obrigatorio.Children.Add(txt);

            var img = new System.Windows.Controls.Image();
            img.Source = System.Windows.Application.Current.Resources["Obrigatorio"] as System.Windows.Media.ImageSource;
            img.Width = 10;
            img.Height = 10;
            img.Margin = new Thickness(8, 0, 0, 0);
            obrigatorio.Children.Add(img);

            return obrigatorio;
        }
        /// <summary>
        /// Copies the control values into the given model and returns that same instance. The casts
        /// on SelectedItem and IsChecked expect a selected type and a set checkbox, so call
        /// ValidarControles first.
        /// </summary>
        private ModeloWorkFlow AplicarValoresNoModelo(ModeloWorkFlow modelo)
        {
            modelo.Nome = tbNome.Text;
            modelo.Descricao = tbDescricao.Text;
            modelo.Tipo = (TipoWorkflow)cbTipoModelo.SelectedItem;
            modelo.Padrao = tbPadrao.Text;
            modelo.AplicarPadrao = (bool)ckPadronizarNomes.IsChecked;
            return modelo;
        }
        /// <summary>
        /// Stops at the first failing rule, shows a warning for it and returns false. It needs a
        /// name and a model type; the pattern is checked only when standardisation is on.
        /// </summary>
        private bool ValidarControles()
        {
            if (string.IsNullOrEmpty(tbNome.Text))
            {
                CbMessageBox.Show(Lang.Message("Digite_um_nome_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            if(cbTipoModelo.SelectedItem == null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_o_tipo_de_modelo_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            if (ckPadronizarNomes.IsChecked == true)
            {
                Regex regex = new Regex("[0]");
                // inicio is the index just after the last "{0" (past the brace) and fim is the
                // index of the brace in the last "0}". For "Caso {000}" they are 6 and 9, giving
                // the inner text "000".
                int inicio = tbPadrao.Text.LastIndexOf("{0") + 1;
                int fim = tbPadrao.Text.LastIndexOf("0}") + 1;
                if (string.IsNullOrEmpty(tbPadrao.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_padrao_para_nomes_dos_casos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (tbPadrao.Text.LastIndexOf("{0") < 0 || tbPadrao.Text.LastIndexOf("0}") < 0)
                {
                    CbMessageBox.Show(Lang.Message("Insira_a_formatacao_para_numeracao_dos_casos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (inicio > 0 && fim > 0)
                {
                    var texto = tbPadrao.Text.Substring(inicio, fim - inicio);

                    // The regex only requires at least one '0' somewhere in the text between the
                    // braces.
                    if (!regex.Match(texto).Success)
                    {
                        CbMessageBox.Show(Lang.Message("Digite_a_numeracao_entre_as_chaves_somente_com_o_numero_0"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }

                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Digite_a_numeracao_entre_as_chaves_somente_com_o_numero_0"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }


                // The date-part checks run only after the numbering placeholder has passed.
                if(!ValidarPadraoComData(tbPadrao.Text)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Reads tbPadrao.Text directly. Each date part is checked only when both its opening and
        /// closing markers exist, since a missing marker gives -1 + 1 = 0 and skips the block.
        /// </summary>
        private bool ValidarPadraoComData(string texto)
        {
            Regex regexD = new Regex("[d]");
            Regex regexM = new Regex("[m]");
            Regex regexY = new Regex("[y]");

            
            // As with the numbering, the start is just after the brace and the end is the index of
            // the closing brace; for "{dd}" at index 0, inicioD is 1 and fimD is 3, giving "dd".
            int inicioD = tbPadrao.Text.LastIndexOf("{d") + 1;
            int fimD = tbPadrao.Text.LastIndexOf("d}") + 1;

            int inicioM = tbPadrao.Text.LastIndexOf("{m") + 1;
            int fimM = tbPadrao.Text.LastIndexOf("m}") + 1;

            int inicioY = tbPadrao.Text.LastIndexOf("{y") + 1;
            int fimY = tbPadrao.Text.LastIndexOf("y}") + 1;

            if (inicioD > 0 && fimD > 0)
            {
                var textoD = tbPadrao.Text.Substring(inicioD, fimD - inicioD);

                if (!regexD.Match(textoD).Success)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_dia_deve_conter_apenas_o_caractere_d"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if(textoD.Length > 2 || textoD.Length < 1)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_dia_deve_conter_no_maximo_2_digitos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            if(inicioM > 0 && fimM > 0)
            {
                var textoM = tbPadrao.Text.Substring(inicioM, fimM - inicioM);

                if(!regexM.Match(textoM).Success)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_mes_deve_conter_apenas_o_caractere_m"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (textoM.Length > 2 || textoM.Length < 1)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_mes_deve_conter_no_maximo_2_digitos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            if(inicioY > 0 && fimY > 0)
            {
                var textoY = tbPadrao.Text.Substring(inicioY, fimY - inicioY);
                
                if(!regexY.Match(textoY).Success)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_ano_deve_conter_apenas_o_caractere_y"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if(textoY.Length < 2 || textoY.Length > 4)
                {
                    CbMessageBox.Show(Lang.Message("O_padrao_de_ano_deve_conter_2_ou_4_digitos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }
            return true;
        }

        #region Eventos
        /// <summary>
        /// Any exception while filling the fields is shown as an error message, and the window
        /// stays open.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CriarCamposModeloWorkFlow(ModeloWorkFlow);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        /// <summary>
        /// Pressing Space on a tree item removes it from its parent TreeView. Any failure, for
        /// example when the parent is not a TreeView, ends in the error message.
        /// </summary>
        private void TviIntegrante_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Space)
                {
                    (((TreeViewItem)sender).Parent as TreeView).Items.Remove((TreeViewItem)sender);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Enables the pattern box to match the checkbox's current state.
        /// </summary>
        private void ckPadronizarNomes_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkado = (bool)ckPadronizarNomes.IsChecked;
                tbPadrao.IsEnabled = checkado;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {                
                // Validation failures have already shown their own warning, so the handler just
                // returns and the dialog stays open.
                if (!ValidarControles()) return;

                // With no model passed in, a new one is created so the caller gets a filled
                // instance.
                if(ModeloWorkFlow == null)
                {
                    ModeloWorkFlow = new ModeloWorkFlow();
                }

                AplicarValoresNoModelo(ModeloWorkFlow);

                // Checks the name again on the model after copying; on failure the focus returns
                // to the name box.
                if (string.IsNullOrEmpty(ModeloWorkFlow.Nome))
                {
                    CbMessageBox.Show(Lang.Message("O_campo_nome_do_modelo_deve_ser_preenchido_antes_de_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    tbNome.Focus();
                    return;
                }

                // Setting DialogResult to true tells the caller that the model was confirmed.
                DialogResult = true;
                Close();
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
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
