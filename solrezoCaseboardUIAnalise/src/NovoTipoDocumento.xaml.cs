/*
 * A modal dialog that edits a document type's name, extension and icon. The parameterless
 * constructor opens it empty. The other constructor fills the fields from an existing
 * TipoDeDocumento. On confirmation both text boxes must be non-empty. A new TipoDeDocumento is
 * then built from the fields, Continuar is set and the window closes. The caller reads
 * TipoDeDocumento after ShowDialog returns, and only when Continuar is true.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.WindowsAPICodePack.Dialogs;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for NovoTipoDocumento.xaml
    /// </summary>
    public partial class NovoTipoDocumento : ChromelessWindow
    {
        /// <summary>
        /// Stays false on cancel, on a failed validation or on an exception, so the caller can tell
        /// a confirmed edit from a dismissed one.
        /// </summary>
        public bool Continuar;
        /// <summary>
        /// Always a new object built from the controls, never the instance passed to the
        /// constructor.
        /// </summary>
        public TipoDeDocumento TipoDeDocumento { get; set; }
        public NovoTipoDocumento()
        {
            InitializeComponent();
        }

        public NovoTipoDocumento(TipoDeDocumento tipoPreenchido)
        {
            InitializeComponent();
            // Must run after InitializeComponent because it writes to the named controls.
            PreencherCampos(tipoPreenchido);
        }

        private void BuscarIconePorExtensao()
        {
            if (String.IsNullOrEmpty(txtExtensao.Text))
            {
                CbMessageBox.Show(Lang.Message("Especifique_a_extensao_para_continuar"));
                txtExtensao.Focus();
                return;
            }

            // The extension is entered without its dot, so one is prepended: "pdf" becomes ".pdf"
            // before the icon lookup.
            string ext = "." + txtExtensao.Text;
            imgIcone.Source = ImagemHelper.FindIconForFilename(ext, true);
        }

        private void PreencherCampos(TipoDeDocumento tipoPreenchido)
        {
            // With a null argument the fields stay as the XAML defines them, but the title is
            // still set below.
            if(tipoPreenchido != null)
            {
                txtTipoDeDocumento.Text = tipoPreenchido.Tipo;
                txtExtensao.Text = tipoPreenchido.Extensao;
                // The existing icon is kept unless the user presses the search button, which
                // replaces it from the extension.
                imgIcone.Source = tipoPreenchido.Icone;
            }

            txtTitulo.Text = Lang.Label("Configurar_Tipo");
        }

       #region "Eventos"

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

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (String.IsNullOrEmpty(txtTipoDeDocumento.Text))
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_nome_do_tipo_de_documento_para_continuar"));
                    txtTipoDeDocumento.Focus();
                    return;
                }

                if (String.IsNullOrEmpty(txtExtensao.Text))
                {
                    CbMessageBox.Show(Lang.Message("Defina_a_extensao_do_documento_para_continuar"));
                    txtExtensao.Focus();
                    return;
                }

                // Icone takes whatever image the control currently shows, whether prefilled or
                // looked up.
                TipoDeDocumento = new TipoDeDocumento
                {
                    Tipo = txtTipoDeDocumento.Text,
                    Extensao = txtExtensao.Text,
                    Icone = imgIcone.Source
                };

                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnProcurarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BuscarIconePorExtensao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

    }
}
