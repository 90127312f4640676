/*
 * Dialog that asks for a connection name. Confirm and Enter both go through ValidaEFechaTela. An
 * empty name shows a message and keeps the dialog open; otherwise the name is stored in
 * NomeConexao and DialogResult true closes the dialog so the caller can read it. Cancel closes
 * with false.
 */
using System.Windows;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class NomeNovaConexao : ChromelessWindow
    {
        public string NomeConexao { get; set; }

        public NomeNovaConexao()
        {
            InitializeComponent();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            ValidaEFechaTela();            
        }

        private void txtNomeConexao_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ValidaEFechaTela();
            }
        }

        /// <summary>
        /// IsNullOrEmpty lets a name made only of spaces through.
        /// </summary>
        private void ValidaEFechaTela()
        {
            if (string.IsNullOrEmpty(txtNomeConexao.Text))
            {
                CbMessageBox.Show(Lang.Message("Informe_um_nome_para_a_conexao."));
            }
            else
            {
                NomeConexao = txtNomeConexao.Text;
                DialogResult = true;
            }
        }
    }
}
