/*
 * Code-behind for a window that manages the users of the Colab server. On Loaded it builds a
 * ribbon tab with two commands. It also fills a list with users read through
 * RegistroServidorLicencaHelper and binds a grid to the Colab users read through ColabHelper.
 * Users reach the grid by right-click or by dragging from the list. Either way, a key is created
 * for that user and the grid reloads. Removing keys, toggling the administrator flag and opening a
 * request file all go through ColabHelper too. Every handler catches its exceptions and shows the
 * message in a box titled with the Colab label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Linq;
using System.Drawing;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.UTILS;
using _solrezo.Languages;
using Microsoft.Win32;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para GerenciarUsuariosColab.xaml
    /// </summary>
    public partial class GerenciarUsuariosColab
    {
        /// <summary>
        /// Wraps the window's Title, so setting it changes the caption at once.
        /// </summary>
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        /// <summary>
        /// Application resource key for the ribbon icon, read in ChromelessWindow_Loaded; set in
        /// the constructor before Loaded runs.
        /// </summary>
        public string IconeJanela
        {
            get;
            set;
        }

        /// <summary>
        /// Application resource key for the ribbon's background image, resolved in
        /// ChromelessWindow_Loaded.
        /// </summary>
        public string Topo
        {
            get;
            set;
        }

        /// <summary>
        /// Theme brush shared by the window background, the status bar and the ribbon area.
        /// </summary>
        public System.Windows.Media.Brush CorJanela
        {
            get;
            set;
        }

        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Replaced wholesale by CarregarListaDeUsuariosColab rather than edited in place. The
        /// property raises no change notification, so the grid only sees a new list because
        /// ItemsSource is assigned again there.
        /// </summary>
        public ObservableCollection<UsuarioColab> UsuariosColab { get; set; } = new ObservableCollection<UsuarioColab>();

        /// <summary>
        /// Commands bound in CarregarEventosRoteados and attached to the ribbon buttons in
        /// PreencherAbasERibbons; both steps are needed for a click to reach the handlers.
        /// </summary>
        private RoutedCommand btnAbrirSolicitacao = new RoutedCommand();
        private RoutedCommand btnRemoverUsuario = new RoutedCommand();
        /// <summary>
        /// Tab list handed to UCRibbonAreaAbas on Loaded; it must be filled before that control is
        /// built.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Bindings are registered right after InitializeComponent so the commands work as soon as
        /// the ribbon exists. CorJanela comes from the resource through "as", so a missing or
        /// non-SolidColorBrush resource leaves it null for the background, status bar and ribbon.
        /// </summary>
        public GerenciarUsuariosColab()
        {
            InitializeComponent();
            CarregarEventosRoteados();
            this.TituloJanela = Lang.Label("Gerenciar_Usuarios_Colab");
            this.IconeJanela = "BaseDeInteligenciaCompartilhada";
            this.Topo = "Topo_Base_Inteligencia_Compartilhada";
            this.CorJanela = System.Windows.Application.Current.Resources["CorInteligenciaCompartilhada"] as SolidColorBrush;
            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;
        }

        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(this.btnAbrirSolicitacao, this.btnAbrirSolicitacao_Executed));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(this.btnRemoverUsuario, this.btnRemoverUsuario_Executed));
        }

        /// <summary>
        /// Builds one tab: an open button for requests and a remove button for users, split by a
        /// separator. Each button fires one of the routed commands above.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, true, "");
            BotaoRibbonHelper.CriarBotao(aba, "Abrir", $"{Lang.Label("Solicitacoes")}", $"{Lang.Label("Abrir")}", btnAbrirSolicitacao);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Remover", $"{Lang.Label("Usuarios")}", $"{Lang.Label("Remover")}", btnRemoverUsuario);

            abas.Add(aba);
        }

        /// <summary>
        /// Fills lvUsuarios with one item per user from the licence server. Each item keeps its
        /// Usuario in Tag, which the drag and context-menu handlers read back. Items are appended,
        /// not cleared first.
        /// </summary>
        private void CarregarTreeViewUsuariosServidorDeLicencas()
        {
            RegistroServidorLicencaHelper colabHelper = new RegistroServidorLicencaHelper();
            List<Usuario> usuarios = colabHelper.GetUsuarios().ToList();

            foreach (var i in usuarios)
            {
                ListViewItem lviUsuario = new ListViewItem()
                {
                    Content = new UCTreeviewItemHeader(i.NomeCompleto, "Usuarios_Azul"),
                    Tag = i
                };
                lviUsuario.MouseMove += LviUsuario_MouseMove;
                lviUsuario.MouseRightButtonUp += LviUsuario_MouseRightButtonUp;

                this.lvUsuarios.Items.Add(lviUsuario);
            }
        }

        /// <summary>
        /// The file's creation time on disk is passed to the viewer as the request date. The viewer
        /// is modal and owned by this window, so this call returns only after it closes.
        /// </summary>
        private void AbrirSolicitacaoDeAcessoColab(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            DateTime dtCriacaoDaSolicitacao = fileInfo.CreationTime;

            Window window = new SolicitacaoVisualizar(ColabHelper.GetSolicitacaoColab(fileName), dtCriacaoDaSolicitacao);
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// Fetches the users again through the connection in the app configuration and rebinds the
        /// grid. Every change in this window calls it afterwards, so the grid shows the server's
        /// state, not local edits.
        /// </summary>
        private void CarregarListaDeUsuariosColab()
        {
            this.UsuariosColab = ColabHelper.GetUsuariosColab(App.ConfiguracaoCaseboard.ConexaoColab);
            this.dtUsuariosColab.ItemsSource = this.UsuariosColab;
        }

        #region Eventos

        /// <summary>
        /// The ribbon is built first, then the two lists. An exception in any step skips the later
        /// steps; the window stays open and the message is shown.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(this.abas)
                {
                    CorJanela = this.CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[this.IconeJanela] as System.Windows.Media.ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[this.Topo] as System.Windows.Media.ImageSource
                };
                this.borderTopo.Child = ucRibbonAreaAbas;

                CarregarTreeViewUsuariosServidorDeLicencas();
                CarregarListaDeUsuariosColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a request file chosen by the user. The filter text comes from a localized label
        /// and must keep OpenFileDialog's "description|pattern" format. A malformed value throws on
        /// assignment, and that exception is shown by the catch.
        /// </summary>
        private void btnAbrirSolicitacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog()
                {
                    AddExtension = true,
                    Filter = $"{Lang.Label("Arquivo_de_Solicitacao_de_Acesso_Colab")}",
                    Title = $"{Lang.Label("Abrir_Arquivo_de_Solicitacao")}",
                };

                var resultado = openFileDialog.ShowDialog();

                // ShowDialog returns bool?, so this test treats both false and null as a cancel.
                if (resultado != true)
                    return;

                AbrirSolicitacaoDeAcessoColab(openFileDialog.FileName);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the keys of every selected grid row. An empty selection only shows a warning.
        /// Confirmation is needed, and only a No answer stops the removal.
        /// </summary>
        private void btnRemoverUsuario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.dtUsuariosColab.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show($"{Lang.Message("Selecione_pelo_menos_um_usuario_Colab_para_continuar")}", $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (MessageBoxResult.No == CbMessageBox.Show($"{Lang.Message("Essa_acao_e_irreversivel_Deseja_realmente_prosseguir")}", $"{Lang.Label("Colab")}", MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta, System.Windows.Application.Current.Resources["Vermelho4Sec"] as System.Windows.Media.SolidColorBrush))
                    return;

                List<int> usuariosSelecionados = new List<int>();
                // OfType drops any selected item that is not a UsuarioColab, so only those IDs are
                // sent.
                foreach (var i in this.dtUsuariosColab.SelectedItems.OfType<UsuarioColab>().Select(x => x.ID))
                    usuariosSelecionados.Add(i);

                ColabHelper.RemoverChavesColab(usuariosSelecionados, App.ConfiguracaoCaseboard.ConexaoColab);

                CbMessageBox.Show($"{Lang.Message("Chaves_de_acesso_removidas_com_sucesso")}", $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Happy);

                // Reloads from the server so removed rows vanish.
                CarregarListaDeUsuariosColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a two-item menu only when a row is selected; otherwise a right-click does nothing.
        /// </summary>
        private void dtUsuariosColab_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (this.dtUsuariosColab.SelectedItem != null)
                {
                    ContextMenu menuContexto = ContextMenuHelper.CriarMenuDeContexto();
                    ContextMenuHelper.CriarItem(Lang.Label("Remover_usuario"), menuContexto, $"Excluir", MenuItemRemoverUsuario_Click);
                    ContextMenuHelper.CriarItem(Lang.Label("Alterar_Privilegio"), menuContexto, $"Config_AdministracaoUsuarios_Hover", MenuItemAlterarPrivilegio_Click);

                    menuContexto.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Flips the administrator flag of the selected row and writes the user's key again with
        /// the licence record. Then the grid is reloaded. Example: a row with Administrador true is
        /// saved as false. The flag is changed on the bound object before the save call.
        /// </summary>
        private void MenuItemAlterarPrivilegio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtUsuariosColab.SelectedItem != null)
                {

                    if (MessageBoxResult.No == CbMessageBox.Show($"{Lang.Message("Deseja_alterar_privilegio_para_o_usuario_selecionado")}",
                        $"{Lang.Label("Colab")}", MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        return;

                    UsuarioColab selecionado = this.dtUsuariosColab.SelectedItem as UsuarioColab;
                    selecionado.Administrador = !selecionado.Administrador;

                    ColabHelper.CriarChaveDoUsuarioColab(
                        new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas(), selecionado, App.ConfiguracaoCaseboard.ConexaoColab);

                    CarregarListaDeUsuariosColab();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow as btnRemoverUsuario_Executed, but the guard checks SelectedItem, while the
        /// IDs sent still come from every item in SelectedItems.
        /// </summary>
        private void MenuItemRemoverUsuario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtUsuariosColab.SelectedItem != null)
                {

                    if (MessageBoxResult.No == CbMessageBox.Show($"{Lang.Message("Essa_acao_e_irreversivel_Deseja_realmente_prosseguir")}",
                        $"{Lang.Label("Colab")}", MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta, System.Windows.Application.Current.Resources["Vermelho4Sec"] as System.Windows.Media.SolidColorBrush))
                        return;

                    List<int> usuariosSelecionados = new List<int>();
                    foreach (var i in this.dtUsuariosColab.SelectedItems.OfType<UsuarioColab>().Select(x => x.ID))
                        usuariosSelecionados.Add(i);

                    ColabHelper.RemoverChavesColab(usuariosSelecionados, App.ConfiguracaoCaseboard.ConexaoColab);

                    CbMessageBox.Show($"{Lang.Message("Chaves_de_acesso_removidas_com_sucesso")}", $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Happy);

                    CarregarListaDeUsuariosColab();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Menu for a list item. The Usuario taken from the item's Tag goes as the last argument,
        /// and MenuItemAdicionarUsuario_Click reads it back from the clicked MenuItem's Tag.
        /// </summary>
        private void LviUsuario_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ListViewItem lviSelecionado = sender as ListViewItem;

                ContextMenu menuContexto = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Usuario"), menuContexto, "Adicionar_Usuario", MenuItemAdicionarUsuario_Click, lviSelecionado.Tag as Usuario);

                menuContexto.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Creates a Colab key for the chosen user after confirmation. The new UsuarioColab takes
        /// its Instituicao from the logged-in user's active Colab record, so the added user joins
        /// the current user's institution. If no such record is found, reading Instituicao throws
        /// and the catch shows it.
        /// </summary>
        private void MenuItemAdicionarUsuario_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Usuario usuarioSelecionado = ((sender as MenuItem).Tag as Usuario);

                if (System.Windows.MessageBoxResult.No == CbMessageBox.Show($"{Lang.Message("Uma_chave_de_acesso_sera_cadastrada_no_servidor_Colab_para_o_usuario_P0_Deseja_prosseguir", new object[] { usuarioSelecionado.NomeCompleto })}",
                        $"{Lang.Label("Colab")}", MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                    return;

                RegistroServidorLicencaHelper helperServidor = new RegistroServidorLicencaHelper();
                LicencaBancoDeLicencas licencaBancoDeLicencas = helperServidor.GetLicencaBancoDeLicencas();
                UsuarioColab usuarioLogadoNoColab = ColabHelper.GetUsuarioColabAtivo(
                    licencaBancoDeLicencas.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

                ColabHelper.CriarChaveDoUsuarioColab(
                    licencaBancoDeLicencas, new UsuarioColab(licencaBancoDeLicencas, usuarioSelecionado, usuarioLogadoNoColab.Instituicao), App.ConfiguracaoCaseboard.ConexaoColab);

                CarregarListaDeUsuariosColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a drag with the item's Usuario as payload whenever the left button is held during
        /// a move. DoDragDrop blocks until the drop ends; items whose Tag is not a Usuario start no
        /// drag.
        /// </summary>
        private void LviUsuario_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ListViewItem lviSelecionado = sender as ListViewItem;
                    Usuario user = lviSelecionado.Tag as Usuario;
                    if (user != null)
                        DragDrop.DoDragDrop(lviSelecionado, user, DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Accepts only a Usuario payload, as dropped from lvUsuarios, and then follows the same
        /// confirm, create-key and reload steps as MenuItemAdicionarUsuario_Click. Other payloads
        /// are ignored silently.
        /// </summary>
        private void dtUsuariosColab_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(Usuario)))
                {
                    Usuario user = e.Data.GetData(typeof(Usuario)) as Usuario;

                    if (MessageBoxResult.No == CbMessageBox.Show($"{Lang.Message("Uma_chave_de_acesso_sera_cadastrada_no_servidor_Colab_para_o_usuario_P0_Deseja_prosseguir", new object[] { user.NomeCompleto })}",
                        $"{Lang.Label("Colab")}", MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        return;

                    RegistroServidorLicencaHelper helperServidor = new RegistroServidorLicencaHelper();
                    LicencaBancoDeLicencas licencaBancoDeLicencas = helperServidor.GetLicencaBancoDeLicencas();
                    UsuarioColab usuarioLogadoNoColab = ColabHelper.GetUsuarioColabAtivo(
                        licencaBancoDeLicencas.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

                    ColabHelper.CriarChaveDoUsuarioColab(
                        licencaBancoDeLicencas, new UsuarioColab(licencaBancoDeLicencas, user, usuarioLogadoNoColab.Instituicao), App.ConfiguracaoCaseboard.ConexaoColab);

                    CarregarListaDeUsuariosColab();
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Applies the styleToolTip style, looked up from grdMaster's resources, to each cell
        /// tooltip the grid opens. FindResource throws when the key is missing; the catch shows
        /// that error.
        /// </summary>
        private void dtUsuariosColab_CellToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
        {
            try
            {
                if (e.ToolTip != null)
                {
                    e.ToolTip.Style = this.grdMaster.FindResource("styleToolTip") as System.Windows.Style;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }

    /// <summary>
    /// One-way converter from the administrator flag to visibility: true gives Visible and false
    /// gives Collapsed.
    /// </summary>
    public class ConverterAdministradorColab : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A value that is not a bool makes this cast throw. The catch then shows the error
                // and returns Collapsed, so the bound element stays hidden.
                if ((bool)value)
                {
                    return Visibility.Visible;
                }
                else
                    return Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, $"{Lang.Label("Colab")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Always throws, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
