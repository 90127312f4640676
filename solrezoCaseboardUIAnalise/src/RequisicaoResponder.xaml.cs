/*
 * Shows a received collaboration request and records a reply to it. On load the window displays
 * the request's name, description and sender; the user then types a reply and may attach files
 * through lvAnexos. Confirming requires reply text and asks before sending with no attachments. It
 * then builds a RespostaColab tied to the request and the active user, and hands it to
 * ColabHelper.InserirResposta together with the attachment files and the requester's ID before
 * closing.
 */
using _solrezo.Caseboard.Entities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class RequisicaoResponder
    {
        /// <summary>
        /// The request being answered; its ID links the reply, and its UsuarioColabID identifies
        /// the sender.
        /// </summary>
        private RequisicaoColab Requisicao { get; set; }

        /// <summary>
        /// ID of the user writing the reply, stored as UsuarioRespostaID.
        /// </summary>
        private int UsuarioColabAtivoID { get; set; }

        public RequisicaoResponder(RequisicaoColab requisicaoColab, int usuarioID)
        {
            InitializeComponent();

            Requisicao = requisicaoColab;
            UsuarioColabAtivoID = usuarioID;
        }

        #region [ MÉTODOS ]

        private void CarregarCamposDaRequisicaoColab()
        {
            tbNomeRequisicao.Text = Requisicao.Nome;
            tbDescricao.Text = Requisicao.Descricao;

            // The sender is looked up by the request's UsuarioColabID and bound through
            // DataContext, so the element's bindings choose which fields are shown.
            tbUsuarioRemetente.DataContext = ColabHelper.GetUsuarioColab(Requisicao.UsuarioColabID);
        }

        #endregion

        #region [ EVENTOS ]

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarCamposDaRequisicaoColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarAnexo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog() { AddExtension = true, Title = Languages.Lang.Label("Abrir_Arquivo") };
                if (dialog.ShowDialog() != true)
                {
                    return;
                }

                UCAnexo ucAnexo = new UCAnexo(new FileInfo(dialog.FileName));
                // Same attachment pattern as the request dialog: each row is a ListViewItem whose
                // Content is the UCAnexo, and BtnRemoverAnexo_Click relies on that.
                ucAnexo.btnRemoverAnexo.Click += BtnRemoverAnexo_Click;

                lvAnexos.Items.Add(new ListViewItem
                {
                    Content = ucAnexo,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch
                }
                );
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void BtnRemoverAnexo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Walks from the button to the Grid, the UCAnexo and then the ListViewItem. A
                // control whose button is not directly in its root Grid breaks this chain, and the
                // exception is shown as a message.
                var listViewItem = (((sender as Button).Parent as Grid).Parent as UCAnexo).Parent as ListViewItem;
                lvAnexos.Items.Remove(listViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Text made only of whitespace passes, since only null or empty is rejected.
                if (string.IsNullOrEmpty(txtResposta.Text))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_uma_resposta_para_a_requisicao_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    txtResposta.Focus();
                    return;
                }
                else if (lvAnexos.Items.Count == 0)
                {
                    // Only an explicit No cancels; Yes, or any other result, goes on to send
                    // without attachments.
                    if (CbMessageBox.Show(Languages.Lang.Message("Nao_existem_arquivos_anexados_a_resposta_Deseja_prosseguir"), Languages.Lang.Label("Colab"),
                        MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // DataCriacao takes the local time at the moment of confirming.
                RespostaColab respostaColab = new RespostaColab
                {
                    RequisicaoID = Requisicao.ID,
                    UsuarioRespostaID = UsuarioColabAtivoID,
                    Resposta = txtResposta.Text,
                    DataCriacao = DateTime.Now
                };

                List<FileInfo> anexos = new List<FileInfo>();
                foreach (UCAnexo anexo in lvAnexos.Items.OfType<ListViewItem>().Select(item => item.Content as UCAnexo))
                {
                    anexos.Add(anexo.Arquivo);
                }

                // Besides the reply and its files, the request author's ID and the connection from
                // the app configuration are passed.
                ColabHelper.InserirResposta(respostaColab, anexos, Requisicao.UsuarioColabID, App.ConfiguracaoCaseboard.ConexaoColab);

                // Unlike the request dialog, the success message appears before closing, and no
                // DialogResult is set on either path.
                CbMessageBox.Show(Languages.Lang.Message("Resposta_cadastrada_com_sucesso"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);

                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without saving, so typed text and attachments are discarded.
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
