/*
 * Dialog that takes the text of a case annotation and, on confirm, either builds a new
 * AnotacaoCaso for the given case or updates the one passed in. Either way it stamps the
 * annotation with the logged-in user and the current time. The result is left in the public
 * AnotacaoCaso property and signalled through DialogResult, for the opener to read after the
 * dialog closes.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AdicionarAnotacao.xaml
    /// </summary>
    public partial class AdicionarAnotacao : ChromelessWindow
    {
        private int _idCaso { get; set; }
        public AnotacaoCaso AnotacaoCaso { get; set; }

        /// <summary>
        /// When anotacaoCaso is null the property stays null, which later makes confirm create a
        /// new annotation instead of editing an existing one.
        /// </summary>
        public AdicionarAnotacao(int idCaso, AnotacaoCaso anotacaoCaso = null)
        {
            InitializeComponent();
            _idCaso = idCaso;
            if (anotacaoCaso != null) AnotacaoCaso = anotacaoCaso;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only null or empty text is rejected, so whitespace-only text passes; on
                // rejection the dialog stays open so the user can type.
                if (string.IsNullOrEmpty(txtAnotacao.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_texto_na_anotacao_para_continuar"),
                        Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (AnotacaoCaso == null)
                {
                    AnotacaoCaso = new AnotacaoCaso()
                    {
                        IdCaso = _idCaso,
                        Anotacao = txtAnotacao.Text,
                        DataCriacao = DateTime.Now,
                        UsuarioIdCriacao = App.UsuarioLogado.UsuarioID,
                    };
                }
                else
                {
                    AnotacaoCaso.Anotacao = txtAnotacao.Text;
                    AnotacaoCaso.DataAlteracao = DateTime.Now;
                    AnotacaoCaso.UsuarioIdAlteracao = App.UsuarioLogado.UsuarioID;
                }

                // Setting DialogResult to true marks the edit as confirmed, while closing through
                // Cancel leaves it unset, so the opener can tell the two apart.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try { this.Close(); }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
