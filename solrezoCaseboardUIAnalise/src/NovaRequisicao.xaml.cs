/*
 * Builds a new collaboration request in a dialog. On load the grid is filled with every Colab user
 * except the requester, the checkbox handler keeps UsuariosSelecionados in step with the ticked
 * rows, the explorer button stores the chosen visual-search file in txtPesquisaVisual.Tag, and
 * attachment rows are added to and removed from lvAnexos. On insert the name, the stored file and
 * at least one selected user are required; the file's encrypted content is rewritten into request
 * form, and the request, users and attachment files go to ColabHelper before the window closes
 * with DialogResult true. UsuarioRequisicao must be set by the constructor before Loaded runs,
 * since both the user list and the request read its ID.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class NovaRequisicao
    {
        /// <summary>
        /// Set only when insertion passes validation, so it can be read after the dialog returns
        /// true.
        /// </summary>
        public RequisicaoColab Requisicao { get; set; }

        /// <summary>
        /// The requesting user; its ID keeps it out of the grid and becomes the request's
        /// UsuarioColabID.
        /// </summary>
        public UsuarioColab UsuarioRequisicao { get; set; }

        /// <summary>
        /// Users ticked in the grid, kept in step by ckSelecionar_Checked; it must hold at least
        /// one entry for insertion to proceed.
        /// </summary>
        public List<UsuarioColab> UsuariosSelecionados { get; set; } = new List<UsuarioColab>();

        public NovaRequisicao(UsuarioColab usuarioRequisicao)
        {
            InitializeComponent();
            UsuarioRequisicao = usuarioRequisicao;
        }

        #region [ MÉTODOS ] 

        private void CarregarListaDeUsuariosColab()
        {
            // Loads all Colab users from the configured connection, then removes the requester by
            // ID. If no user matches, FirstOrDefault yields null and removing null changes
            // nothing, so the grid shows the full list.
            ObservableCollection<UsuarioColab> usuariosColab = ColabHelper.GetUsuariosColab(App.ConfiguracaoCaseboard.ConexaoColab);

            usuariosColab.Remove(usuariosColab.FirstOrDefault(x => x.ID == UsuarioRequisicao.ID));

            dtUsuariosColab.ItemsSource = usuariosColab;
        }

        /// <summary>
        /// Rewrites the stored visual search into request form. The bytes are read as UTF-8 text,
        /// decrypted, parsed as JSON, loaded into a fresh Board and condition list, reserialized
        /// with SerializarPesquisaRequisicao, then encrypted with the same key literal and stored
        /// back as UTF-8 bytes. The passed object is changed in place and returned, so it is the
        /// same instance held in txtPesquisaVisual.Tag. Content that cannot be decrypted or parsed
        /// throws, and the insert handler reports it.
        /// </summary>
        private ArquivoCaseboard GravarTipoSemanticosNaPesquisa(ArquivoCaseboard arquivoCaseboard)
        {
            Board board = new Board();
            ObservableCollection<PesquisaVisualCondicao> listaPesquisaVisual = new ObservableCollection<PesquisaVisualCondicao>();

            JObject jo = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(arquivoCaseboard.ArquivoBinario), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));

            // Fills board and listaPesquisaVisual from the parsed JSON; both start empty, so the
            // output reflects only this file.
            Serializador.DesserializarPesquisaVisual(board, listaPesquisaVisual, jo);

            string json = Serializador.SerializarPesquisaRequisicao(board, listaPesquisaVisual).ToString();

            arquivoCaseboard.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));

            return arquivoCaseboard;
        }

        #endregion

        #region [ EVENTOS ]

        /// <summary>
        /// A load error leaves the grid empty and is shown as a message, while the window stays
        /// open.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarListaDeUsuariosColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnInserirNovaRequisicao(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks run in order and stop at the first failure: an empty name, then no
                // visual-search file in Tag, then no selected user. A name made only of spaces
                // passes, since only null or empty is rejected.
                if (string.IsNullOrEmpty(txtNome.Text))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_o_nome_da_requisicao_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    txtNome.Focus();
                    return;
                }
                else if (txtPesquisaVisual.Tag == null)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_um_arquivo_de_pesquisa_visual_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                else if (UsuariosSelecionados.Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_pelo_menos_um_usuario_para_enviar_a_requisicao"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }


                // The search file is converted here, inside the try, so a conversion failure skips
                // the insertion and shows the error message.
                Requisicao = new RequisicaoColab()
                {
                    UsuarioColabID = UsuarioRequisicao.ID,
                    Nome = txtNome.Text,
                    Descricao = txtDescricao.Text,
                    PesquisaVisual = GravarTipoSemanticosNaPesquisa(txtPesquisaVisual.Tag as ArquivoCaseboard),
                    DataCriacao = DateTime.Now
                };

                // Collects each attachment row's file in list order; an empty list is sent when
                // nothing was attached.
                List<FileInfo> anexos = new List<FileInfo>();
                foreach (UCAnexo anexo in lvAnexos.Items.OfType<ListViewItem>().Select(item => item.Content as UCAnexo))
                {
                    anexos.Add(anexo.Arquivo);
                }

                ColabHelper.InserirRequisicaoColab(Requisicao, UsuariosSelecionados, anexos, App.ConfiguracaoCaseboard.ConexaoColab);

                // DialogResult true marks the save for the code that opened the dialog; the
                // success message is shown only after the window has closed.
                DialogResult = true;
                Close();

                CbMessageBox.Show(Languages.Lang.Message("Requisicao_cadastrada_com_sucesso"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Languages.Lang.Message("Ocorreu_um_erro_ao_cadastrar_a_requisicao_P0", ex.Message), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds the row's user when ticked and removes it when unticked, taking the user from the
        /// row's DataContext. The Contains checks keep duplicates out of the list, and an
        /// indeterminate (null) state changes nothing.
        /// </summary>
        private void ckSelecionar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ckBox = sender as CheckBox;
                UsuarioColab usuarioColab = ckBox.DataContext as UsuarioColab;

                if (ckBox.IsChecked == true)
                {
                    if (!UsuariosSelecionados.Contains(usuarioColab))
                    {
                        UsuariosSelecionados.Add(usuarioColab);
                    }
                }
                else if (ckBox.IsChecked == false)
                {
                    if (UsuariosSelecionados.Contains(usuarioColab))
                    {
                        UsuariosSelecionados.Remove(usuarioColab);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtUsuariosColab_CellToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
        {
            try
            {
                if (e.ToolTip != null)
                {
                    // FindResource throws if styleToolTip is not found, and the catch shows that
                    // as a message.
                    e.ToolTip.Style = grdMaster.FindResource("styleToolTip") as Style;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirPesquisaVisual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the visual-search tool modelessly; this does not change the file chosen
                // for this request.
                new PesquisaVisual(null, null).Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirExploradorCaseboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Lists only visual-search files, with the recycle bin off and basic files shown;
                // cancelling leaves any earlier choice untouched.
                ExploradorCaseboard explorador = new ExploradorCaseboard(Ferramenta.PesquisaVisual, ativarLixeira: false, mostrarArquivosBasicos: true);

                if (explorador.ShowDialog() != true)
                {
                    return;
                }

                txtPesquisaVisual.Text = explorador.ArquivoSelecionado.NomeArquivo;
                // Tag holds the chosen file object used for validation and conversion, while Text
                // only shows its name.
                txtPesquisaVisual.Tag = explorador.ArquivoSelecionado;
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

                // Each attachment gets its own UCAnexo, and its remove button is wired here so
                // that removal works for every row this handler creates.
                UCAnexo ucAnexo = new UCAnexo(new FileInfo(dialog.FileName));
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
                // Climbs from the button to its Grid, then to the UCAnexo, then to the
                // ListViewItem added in btnAdicionarAnexo_Click. This depends on the button
                // sitting directly in the control's root Grid; with another layout a cast yields
                // null, and the resulting exception is shown as a message.
                var listViewItem = (((sender as Button).Parent as Grid).Parent as UCAnexo).Parent as ListViewItem;
                lvAnexos.Items.Remove(listViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
