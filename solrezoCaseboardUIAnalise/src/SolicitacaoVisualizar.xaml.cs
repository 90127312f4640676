/*
 * Shows a Colab access request: the requester's details plus a grid of the requested users. Every
 * requested user starts in UsuariosSelecionados, and the grid's row check boxes add or remove
 * entries. Accepting asks for confirmation and a folder. It then creates a key, builds
 * authenticator text and writes a file for each selected user, and closes with DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SolicitacaoVisualizar.xaml
    /// </summary>
    public partial class SolicitacaoVisualizar
    {
        /// <summary>
        /// Set in the constructor before the screen is filled, because CarregarTelaDeSolicitacao
        /// reads it.
        /// </summary>
        public SolicitacaoColab SolicitacaoColab { get; set; }
        public List<UsuarioColab> UsuariosSelecionados { get; set; } = new List<UsuarioColab>();

        public SolicitacaoVisualizar(SolicitacaoColab solicitacaoColab, DateTime dataCriacao)
        {
            InitializeComponent();
            SolicitacaoColab = solicitacaoColab;
            CarregarTelaDeSolicitacao(dataCriacao);
        }

        private void CarregarTelaDeSolicitacao(DateTime dataCriacao)
        {
            var usuario = SolicitacaoColab.ChaveColab.UsuarioColab;
            tbUsuarioSolicitante.Text = usuario.Nome;
            tbSigla.Text = usuario.Sigla;
            tbInstituicao.Text = usuario.Instituicao;
            tbTelefone.Text = usuario.Telefone;
            tbEmail.Text = usuario.Email;
            // The "G" format gives short date plus long time in the user's current culture.
            tbDataCriacao.Text = dataCriacao.ToString("G", CultureInfo.CurrentCulture);
            // The grid gets its own collection, so changes to the grid's rows do not alter
            // SolicitacaoColab.Usuarios.
            dtUsuariosColab.ItemsSource = new ObservableCollection<UsuarioColab>(SolicitacaoColab.Usuarios);
            // Every requested user is selected from the start. The same object references are
            // stored, so ckSelecionar_Checked can find rows with Contains.
            UsuariosSelecionados.AddRange(SolicitacaoColab.Usuarios);
        }

        private void btnAceitar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UsuariosSelecionados.Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_pelo_menos_um_usuario_da_lista_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // Only an explicit No stops here. Any other result goes on to the folder choice.
                if (CbMessageBox.Show(Languages.Lang.Message("Uma_chave_de_acesso_sera_criada_para_cada_um_dos_usuarios_selecionados_Deseja_prosseguir"), Languages.Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    return;

                var folderBrowser = new System.Windows.Forms.FolderBrowserDialog
                {
                    Description = Languages.Lang.Label("Selecionar_Pasta")
                };
                // Cancelling the folder dialog leaves the window open with nothing generated.
                if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var folderName = folderBrowser.SelectedPath;
                    // Users are processed in Login order. An exception for one user stops the
                    // loop, and any keys and files already produced for earlier users remain.
                    foreach (UsuarioColab item in UsuariosSelecionados.OrderBy(x => x.Login))
                    {
                        // The key is created first, because the authenticator text for the user is
                        // built right after it.
                        ColabHelper.CriarChaveDoUsuarioColab(item, App.ConfiguracaoCaseboard.ConexaoColab);
                        var text = ColabHelper.CriarAutenticadorDeAcessoColab(item, App.ConfiguracaoCaseboard.ConexaoColab);
                        ColabHelper.GravarArquivoAutenticadorColab(text, item, folderName);
                    }
                    CbMessageBox.Show(Languages.Lang.Message("Chaves_de_autenticacao_geradas_com_sucesso"), MessageBoxImagem.Informacao);
                    // DialogResult true tells the caller that keys were generated for all selected
                    // users.
                    this.DialogResult = true;
                    this.Close();
                }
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
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtUsuariosColab_CellToolTipOpening(object sender, Syncfusion.UI.Xaml.Grid.GridCellToolTipOpeningEventArgs e)
        {
            try
            {
                // FindResource throws when the style key is missing. That exception ends up in the
                // error message box.
                if (e.ToolTip != null)
                    e.ToolTip.Style = grdMaster.FindResource("styleToolTip") as Style;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        
        /// <summary>
        /// Serves both checking and unchecking. The row's UsuarioColab comes from the check box's
        /// DataContext. The Contains checks keep the list free of duplicates, and an indeterminate
        /// (null) state changes nothing.
        /// </summary>
        private void ckSelecionar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var ckSelecionarTodos = sender as CheckBox;
                var usuario = ckSelecionarTodos.DataContext as UsuarioColab;
                if (ckSelecionarTodos.IsChecked == true )
                {
                    if (!UsuariosSelecionados.Contains(usuario))
                        UsuariosSelecionados.Add(usuario);
                }
                else if (ckSelecionarTodos.IsChecked == false)
                {
                    if (UsuariosSelecionados.Contains(usuario))
                        UsuariosSelecionados.Remove(usuario);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        
    }
}
