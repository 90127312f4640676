/*
 * Dialog that collects a comment and hands it back through public members: the caller shows the
 * window and, once it closes, reads Continuar and Comentario, which a successful confirm replaces
 * with a new comment stamped with the current time and the logged-in user.
 */
using _solrezo.Caseboard.Entities;
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AdicionarComentario.xaml
    /// </summary>
    public partial class AdicionarComentario
    {
        /// <summary>
        /// Only a successful confirm sets this to true, so it stays false when the window is closed
        /// by cancel or any other way.
        /// </summary>
        public bool Continuar;
        public ComentarioTarefa Comentario { get; set; }
        public AdicionarComentario()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Prefills the text box from an existing comment, but confirming builds a new object, so
        /// other values on the one passed in are not carried over.
        /// </summary>
        public AdicionarComentario(ComentarioTarefa comentario)
        {
            InitializeComponent();
            this.Comentario = comentario;
            txtComentario.Text = Comentario.Comentario;
        }

        private void btnConfirmar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Text made only of spaces passes this check.
                if (string.IsNullOrEmpty(txtComentario.Text))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_um_comentario_para_continuar"), Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }
                ComentarioTarefa comentario = new ComentarioTarefa
                {
                    Comentario = txtComentario.Text,
                    DataCriacao = DateTime.Now,
                    UsuarioIdCriacao = App.UsuarioLogado.UsuarioID
                };
                this.Comentario = comentario;
                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
