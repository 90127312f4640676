/*
 * Dialog window that collects the details of an external team member and hands them back to
 * whoever opened it. The caller shows the window, then reads Continuar and NovoIntegrante once it
 * closes. Only the confirm handler sets these two, and it does so right before closing. Cancelling
 * or closing the window any other way leaves them untouched.
 */
using System;
using System.Windows;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarIntegranteExterno
    {
        /// <summary>
        /// Becomes true only after a successful confirm, so it stays false whenever the window was
        /// dismissed without valid input.
        /// </summary>
        public bool Continuar;
        
        /// <summary>
        /// Assigned only by the confirm handler; a cancel leaves whatever value it had before.
        /// </summary>
        public Integrante NovoIntegrante { get; set; }
        
        public AdicionarIntegranteExterno()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the dialog pre-filled from an existing member, for viewing or editing.
        /// </summary>
        public AdicionarIntegranteExterno(Integrante integrante)
        {
            InitializeComponent();
            PreencherCampos(integrante);
        }


        private void PreencherCampos(Integrante integrante)
        {
            txtNome.Text = integrante.Nome;
            txtEmail.Text = integrante.Email;
            txtTelefone.Text = integrante.Telefone;
            txtFuncao.Text = integrante.Funcao;
            txtDescricao.Text = integrante.Descricao;


            txtTitulo.Text = Lang.Label("Configurar_Integrante");
            // A member of type UsuarioCaseboard can be viewed but not edited: all fields and the
            // confirm button are disabled, so the only way out is cancel or closing the window.
            if(integrante.Tipo == TipoIntegrante.UsuarioCaseboard)
            {
                DesabilitarCampos();
                btnConfirmar.IsEnabled = false;
            }
            
        }

        private void DesabilitarCampos()
        {
            txtNome.IsEnabled = false;
            txtEmail.IsEnabled = false;
            txtTelefone.IsEnabled = false;
            txtFuncao.IsEnabled = false;
            txtDescricao.IsEnabled = false;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception a)
            {
                CbMessageBox.Show(a.Message);
            }
        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an empty name is rejected; a name made only of spaces passes this check.
                if (string.IsNullOrEmpty(txtNome.Text))
                {
                    CbMessageBox.Show(Lang.Message("Insira_um_nome_ao_novo_integrante_para_continuar"));
                    return;
                }

                // A new object is built rather than updating the one passed to the constructor, so
                // the caller must use this instance. The type is always set to Externo.
                NovoIntegrante = new Integrante
                {
                    Nome = txtNome.Text,
                    Email = txtEmail.Text,
                    Telefone = txtTelefone.Text,
                    Funcao = txtFuncao.Text,
                    Descricao = txtDescricao.Text,
                    Tipo = TipoIntegrante.Externo,
                    UsuarioId = -1,
                };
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
