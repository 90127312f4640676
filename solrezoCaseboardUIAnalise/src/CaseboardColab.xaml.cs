/*
 * Runs the Colab collaboration window. It connects this installation to a Colab server through an
 * encrypted authentication file, writes encrypted access-request files, and lists, shows and
 * manages requests exchanged with other Colab users. The constructor binds each RoutedCommand to
 * its handler. The Loaded handler builds the ribbon from the tabs that PreencherAbasERibbons
 * fills, tests the saved connection and resolves UsuarioColabAtivo from the license and the
 * logged-in user. Most handlers read that active user: its ID splits requests into sent and
 * received, decides who may finalize, answer or delete, and is passed to the dialogs they open.
 * The tree view's selection chooses which request list fills lvRequisicoes, and selecting an entry
 * in that list renders its details into the rich text pane.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CaseboardColab : ChromelessWindow
    {
        #region Atributos.

        /// <summary>
        /// Passes straight through to the window's Title, so the value set in the constructor
        /// becomes the caption of the chromeless window.
        /// </summary>
        public String TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        /// <summary>
        /// Holds a resource key, not an image. ChromelessWindow_Loaded looks it up in
        /// Application.Current.Resources for the ribbon icon, so it must match an existing resource
        /// name.
        /// </summary>
        public String IconeJanela { get; set; }

        /// <summary>
        /// Resource key for the ribbon's background image, resolved in ChromelessWindow_Loaded the
        /// same way as IconeJanela.
        /// </summary>
        public String Topo { get; set; }

        /// <summary>
        /// Accent brush read from the application resources in the constructor, and used to paint
        /// the window, the status bar and the ribbon.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed on every read by passing CorJanela to ImagemHelper.EscurecerCor. Nothing is
        /// cached, so a new CorJanela changes the next value returned.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Colab identity of the logged-in user on the configured server. Loaded reports a null
        /// value as not authenticated. It is set in ChromelessWindow_Loaded and
        /// CarregarConexaoColab, and many handlers read its ID and Administrador flag directly.
        /// </summary>
        public UsuarioColab UsuarioColabAtivo { get; set; }

        /// <summary>
        /// Each command is a private instance owned by this window. CarregarEventosRoteados binds
        /// it to its Executed handler, and PreencherAbasERibbons hands the same instance to a
        /// ribbon button. A click reaches the handler only because both use the same field.
        /// </summary>
        private RoutedCommand btnConectarColab = new RoutedCommand();
        private RoutedCommand btnSolicitar = new RoutedCommand();
        private RoutedCommand btnGerenciarUsuarios = new RoutedCommand();
        private RoutedCommand btnCompararModelos = new RoutedCommand();
        private RoutedCommand btnInserirRequisicao = new RoutedCommand();
        private RoutedCommand btnResponderRequisicao = new RoutedCommand();
        private RoutedCommand btnFinalizarRequisicao = new RoutedCommand();
        private RoutedCommand btnExcluirRequisicao = new RoutedCommand();
        private RoutedCommand btnVisualizarRespostas = new RoutedCommand();
        private RoutedCommand btnExcluirRespostas = new RoutedCommand();
        /// <summary>
        /// Ribbon tabs collected by PreencherAbasERibbons and handed to UCRibbonAreaAbas on load.
        /// The list is only appended to, so tabs appear in the order they are added.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        #endregion Atributos.

        #region Construtores.

        /// <summary>
        /// The command bindings are registered right after InitializeComponent, so they exist
        /// before any ribbon button can raise a command. The ribbon itself is built later, in the
        /// Loaded handler.
        /// </summary>
        public CaseboardColab()
        {
            InitializeComponent();
            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Colab");
            IconeJanela = "BaseDeInteligenciaCompartilhada";
            Topo = "Topo_Base_Inteligencia_Compartilhada";
            // The "as SolidColorBrush" cast yields null when the resource is missing or is another
            // brush type, and the window and status bar then get a null background.
            CorJanela = Application.Current.Resources["CorInteligenciaCompartilhada"] as SolidColorBrush;

            this.Background = CorJanela;

            sbStatusBar.Background = CorJanela;
        }

        #endregion Construtores.

        #region Metodos.

        /// <summary>
        /// Builds two tabs: a home tab with connection and management buttons, and a requests tab
        /// with request and answer buttons. Every button is created with Ativo false, Opacidade 0
        /// and no menu; what those values do is up to BotaoRibbonHelper. Group and header texts go
        /// through Lang.Label, so they follow the current language. Both tabs are built with
        /// Selecionada true. abas is never cleared, so a second call would add both tabs again; in
        /// this class the only caller is ChromelessWindow_Loaded.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba tabPaginaInicial = new Aba
            (
                #region Nome
                   Lang.Label("Pagina_Inicial"),
                #endregion
                #region Visibilidade
                   true,
                #endregion
                #region Selecionada
                   true
                #endregion
              , ""
            );

            // Connect button, wired to btnConectarColab, which runs the authentication-file flow.
            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabPaginaInicial,
                #endregion
                #region Nome
                    "Configurar_Conexao_Colab",
                #endregion
                #region Agrupador
                    Lang.Label("Servidor_Colab"),
                #endregion
                #region Header
                    Lang.Label("Conectar"),
                #endregion
                #region RoteadorComando
                    btnConectarColab,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            // Access-request button, wired to btnSolicitar, which writes the encrypted request
            // file.
            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabPaginaInicial,
                #endregion
                #region Nome
                    "Solicitar_Acesso_Colab",
                #endregion
                #region Agrupador
                    Lang.Label("Servidor_Colab"),
                #endregion
                #region Header
                    Lang.Label("Solicitar_Acesso_ML"),
                #endregion
                #region RoteadorComando
                    btnSolicitar,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            // Separates the "Servidor_Colab" group (connect, request access) from the
            // "Gerenciamento" group.
            BotaoRibbonHelper.CriarSeparador(tabPaginaInicial);

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabPaginaInicial,
                #endregion
                #region Nome
                    "Config_AdministracaoUsuarios_Hover",
                #endregion
                #region Agrupador
                    Lang.Label("Gerenciamento"),
                #endregion
                #region Header
                    Lang.Label("Usuarios_Colab_ML"),
                #endregion
                #region RoteadorComando
                    btnGerenciarUsuarios,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabPaginaInicial,
                #endregion
                #region Nome
                    "Comparar_Modelos",
                #endregion
                #region Agrupador
                    Lang.Label("Gerenciamento"),
                #endregion
                #region Header
                    Lang.Label("Comparar_Modelos_ML"),
                #endregion
                #region RoteadorComando
                    btnCompararModelos,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            // The tab is added only after its buttons are created, so the ribbon receives it
            // complete.
            abas.Add(tabPaginaInicial);

            Aba tabRequisicoesRespostas = new Aba
            (
                #region Nome
                   Lang.Label("Requisicoes_Respostas"),
                #endregion
                #region Visibilidade
                   true,
                #endregion
                #region Selecionada
                   true
                #endregion
              , ""
            );

            // Request buttons: insert, answer, finalize and delete. Each handler checks its own
            // ownership and selection rules.
            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabRequisicoesRespostas,
                #endregion
                #region Nome
                    "Requisicao_Inserir",
                #endregion
                #region Agrupador
                    Lang.Label("Requisicoes"),
                #endregion
                #region Header
                    Lang.Label("Inserir"),
                #endregion
                #region RoteadorComando
                    btnInserirRequisicao,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabRequisicoesRespostas,
                #endregion
                #region Nome
                    "Requisicao_Responder",
                #endregion
                #region Agrupador
                    Lang.Label("Requisicoes"),
                #endregion
                #region Header
                    Lang.Label("Responder"),
                #endregion
                #region RoteadorComando
                    btnResponderRequisicao,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabRequisicoesRespostas,
                #endregion
                #region Nome
                    "Requisicao_Finalizar",
                #endregion
                #region Agrupador
                    Lang.Label("Requisicoes"),
                #endregion
                #region Header
                    Lang.Label("Finalizar"),
                #endregion
                #region RoteadorComando
                    btnFinalizarRequisicao,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabRequisicoesRespostas,
                #endregion
                #region Nome
                    "Requisicoes_Excluir",
                #endregion
                #region Agrupador
                    Lang.Label("Requisicoes"),
                #endregion
                #region Header
                    Lang.Label("Excluir"),
                #endregion
                #region RoteadorComando
                    btnExcluirRequisicao,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            // Separates the request actions from the answer actions.
            BotaoRibbonHelper.CriarSeparador(tabRequisicoesRespostas);

            BotaoRibbonHelper.CriarBotao
            (
                #region Aba
                    tabRequisicoesRespostas,
                #endregion
                #region Nome
                    "Visualizar_Respostas",
                #endregion
                #region Agrupador
                    Lang.Label("Respostas"),
                #endregion
                #region Header
                    Lang.Label("Visualizar"),
                #endregion
                #region RoteadorComando
                    btnVisualizarRespostas,
                #endregion
                #region Ativo
                    false,
                #endregion
                #region Opacidade
                    0,
                #endregion
                #region Menu
                null
                #endregion
            );

            // abas now holds the home tab first and the requests tab second, the order
            // UCRibbonAreaAbas receives.
            abas.Add(tabRequisicoesRespostas);
        }

        /// <summary>
        /// Binds ten commands to ten handlers, giving only an Executed method. A binding that has
        /// an Executed handler but no CanExecute handler reports the command as executable, so each
        /// handler has to check its own preconditions.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnConectarColab, btnConectarColab_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitar, btnSolicitar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnGerenciarUsuarios, btnGerenciarUsuarios_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCompararModelos, btnCompararModelos_Executed));
            this.CommandBindings.Add(new CommandBinding(btnInserirRequisicao, btnInserirRequisicao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnResponderRequisicao, btnResponderRequisicao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnFinalizarRequisicao, btnFinalizarRequisicao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluirRequisicao, btnExcluirRequisicao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnVisualizarRespostas, btnVisualizarRespostas_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluirRespostas, btnExcluirRespostas_Executed));
        }

        /// <summary>
        /// Adopts the connection carried by an authentication file. It stores the connection in
        /// App.ConfiguracaoCaseboard, persists the configuration file, then looks up the Colab user
        /// for this license and the logged-in user. A null connection throws with a localized
        /// message, which the calling command handler shows in its catch.
        /// </summary>
        private void CarregarConexaoColab(AutenticacaoColab autenticacaoColab)
        {
            if (autenticacaoColab.ConexaoColab != null)
            {
                // The assignment has to come before the lookup below, which reads the connection
                // back from App.ConfiguracaoCaseboard.
                App.ConfiguracaoCaseboard.ConexaoColab = autenticacaoColab.ConexaoColab;

                App.SalvarArquivoConfiguracao();

                RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
                LicencaBancoDeLicencas licenca = registro.GetLicencaBancoDeLicencas();

                // Loaded reports a null result from this same call as "Nao_Autenticado". Here the
                // success message follows whatever the result, and the saved connection stays in
                // place.
                UsuarioColabAtivo = ColabHelper.GetUsuarioColabAtivo(licenca.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

                CbMessageBox.Show(Lang.Message("Conexao_estabelecida_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            else
                throw new Exception(Lang.Message("Conexao_nao_pode_ser_nula"));
        }

        /// <summary>
        /// Lets the user pick a .cbac authentication file, decrypts and parses it, and checks that
        /// it belongs to this license and login before adopting its connection. Cancelling the
        /// dialog does nothing. A file for another license, client or login shows a warning and
        /// leaves the current configuration untouched.
        /// </summary>
        private void AutenticarConexaoColab()
        {
            OpenFileDialog dlg = new OpenFileDialog()
            {
                AddExtension = true,
                DefaultExt = "cbac",
                Filter = Lang.Label("Autenticacao_Colab"),
                Title = Lang.Label("Abrir_arquivo_de_autenticacao")
            };

            // ShowDialog returns a nullable bool, which is cast here to decide whether a file was
            // chosen.
            if ((bool)dlg.ShowDialog())
            {
                // Text that is not valid JSON makes JObject.Parse throw. The exception reaches the
                // command handler that started this flow, and its catch shows it as an error.
                AutenticacaoColab chaveDeAutenticacao = GetChaveDeAutenticacaoColab(dlg.FileName);

                if (!ValidarChaveColabDoUsuario(chaveDeAutenticacao))
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_estabelecer_conexao_com_uma_base_Colab_Chave_de_autenticacao_invalida"), MessageBoxImagem.Aviso);
                    return;
                }

                CarregarConexaoColab(chaveDeAutenticacao);
            }
        }

        /// <summary>
        /// Gate used by user management. The saved connection must pass ConexaoBO.TestarConexao and
        /// a Colab user must be resolved. Each failure shows its own warning and returns false, and
        /// the connection test runs first.
        /// </summary>
        private bool ValidarConexaoEUsuarioColab()
        {
            if (!ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoColab))
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_estabelecer_conexao_com_o_servidor_Colab"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            if (UsuarioColabAtivo == null)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_autenticar_o_acesso_ao_servidor_Colab_Solicite_acesso_a_um_administrador_da_rede_Colab"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the text with the localized "Conectado" label. Only that exact text gets the
        /// green check icon; any other status (not connected, failed, not authenticated) gets the
        /// red close icon. The text itself is shown unchanged in the status bar.
        /// </summary>
        private void AlterarStatusConexaoColab(String status)
        {
            if (status == Lang.Label("Conectado"))
            {
                pckIcone.Kind = PackIconKind.CheckCircle;
                pckIcone.Foreground = Brushes.Green;
            }
            else
            {
                pckIcone.Kind = PackIconKind.CloseCircle;
                pckIcone.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
            }

            tbStatusConexao.Text = status;
        }

        /// <summary>
        /// Reads the whole file as text, decrypts it with Crypto4sec and the same key literal that
        /// GerarArquivoDeSolicitacaoDeAcessoColab encrypts with, parses the result as JSON and maps
        /// it to AutenticacaoColab through Serializador.
        /// </summary>
        private AutenticacaoColab GetChaveDeAutenticacaoColab(string fileName)
        {
            string textoCriptografado = File.ReadAllText(fileName);
            string textoDescriptografado = Crypto4sec.Decifrar(textoCriptografado, "CHAVE_DE_CRIPTOGRAFIA_PLACEHOLDER");

            JObject jObjectAutenticacao = JObject.Parse(textoDescriptografado);
            AutenticacaoColab autenticacaoColab = Serializador.DesserializarAutenticacalColab(jObjectAutenticacao);

            return autenticacaoColab;
        }

        /// <summary>
        /// Accepts a key only when all three checks pass, in this order: the registered license ID
        /// against ChaveColab.LicencaID, SiglaCliente against ChaveColab.Sigla, and the logged-in
        /// Login against UsuarioSolicitante. For example, a file issued for the same license but
        /// for another login passes the first two checks and returns false at the third.
        /// </summary>
        private bool ValidarChaveColabDoUsuario(AutenticacaoColab autenticacaoColab)
        {
            RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
            LicencaBancoDeLicencas licenca = registro.GetLicencaBancoDeLicencas();

            if (licenca.ID != autenticacaoColab.ChaveColab.LicencaID)
                return false;

            if (licenca.SiglaCliente != autenticacaoColab.ChaveColab.Sigla)
                return false;

            if (App.UsuarioLogado.Login != autenticacaoColab.UsuarioSolicitante)
                return false;

            return true;
        }

        /// <summary>
        /// Outgoing counterpart of GetChaveDeAutenticacaoColab. The request is serialized to JSON
        /// text, encrypted with the same key literal and written with File.WriteAllText, which
        /// replaces any existing file at that path. The success message appears only when the write
        /// did not throw.
        /// </summary>
        private void GerarArquivoDeSolicitacaoDeAcessoColab(String fileName, SolicitacaoColab solicitacaoColab)
        {
            string textoOriginal = Serializador.SerializarSolicitacaoColab(solicitacaoColab).ToString();
            string textoCriptografado = Crypto4sec.Cifrar(textoOriginal, "CHAVE_DE_CRIPTOGRAFIA_PLACEHOLDER");

            File.WriteAllText(fileName, textoCriptografado);
            CbMessageBox.Show(Lang.Message("Arquivo_de_solicitacao_gerado_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }

        /// <summary>
        /// Shows the partner list read through the Colab connection and returns the chosen
        /// institution name. A cancelled dialog returns an empty string, which
        /// btnSolicitar_Executed's IsNullOrEmpty check treats as a cancel.
        /// </summary>
        private String SelecionarInstituicao()
        {
            SelecionarInstituicao selecionarInstituicao = new SelecionarInstituicao(ColabHelper.GetListaParceiros(App.ConfiguracaoCaseboard.ConexaoColab));
            selecionarInstituicao.Owner = this;

            if ((bool)selecionarInstituicao.ShowDialog())
                return selecionarInstituicao.NomeInstituicao;

            return "";
        }

        /// <summary>
        /// Opens the request viewer without blocking, owned by this window so it stays above it. It
        /// receives the active user's ID, so UsuarioColabAtivo must already be set.
        /// </summary>
        private void AbrirRequisicao(UCRequisicaoColab ucRequisicaoColab)
        {
            Window requisicaoVisualizar = new RequisicaoVisualizar(ucRequisicaoColab.Requisicao, UsuarioColabAtivo.ID, ucRequisicaoColab.UsuariosRequisicao, ucRequisicaoColab.ListaAnexos);
            requisicaoVisualizar.Owner = this;
            requisicaoVisualizar.Show();
        }

        /// <summary>
        /// Rebuilds the details pane from scratch. It clears the document, then appends name,
        /// description, creation date, status, the people involved and the attachments, in that
        /// order, each as paragraphs at the end of the document.
        /// </summary>
        private void MostarDetalhesDaRequisicao(RequisicaoColab requisicao, ObservableCollection<UsuarioColab> usuariosRequisicao, List<Arquivo> listaAnexos)
        {
            // Selecting everything and replacing it with empty text removes the previous content.
            // Without this step the new request's details would be appended below the old ones.
            rchDetalhesDosObjetos.SelectAll();
            rchDetalhesDosObjetos.Selection.Text = "";

            // Nome
            InserirParagrafo(Lang.Label("Nome"), requisicao.Nome);

            // Descrição
            InserirParagrafo(Lang.Label("Descricao"), requisicao.Descricao);

            // Data de criação
            InserirParagrafo(Lang.Label("Data_de_Criacao"), requisicao.DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture));

            // Status
            String status = ColabHelper.FormatarStatusRequisicaoAberta(requisicao.ID, requisicao.Status);
            // The status text comes from the two-argument FormatarStatusRequisicaoAberta with the
            // request's ID and status; AlterarStatusDaRequisicaoNaTela uses the one-argument form.
            InserirParagrafo(Lang.Label("Status"), status);

            // The sender block is added only when someone else created the request; the recipients
            // list follows in every case.
            MostrarUsuariosDaRequisicao(requisicao.UsuarioColabID, usuariosRequisicao);
            MostrarArquivosAnexosDaRequisicao(listaAnexos);
        }

        /// <summary>
        /// An empty list adds nothing, not even the heading. Otherwise a bold heading with an empty
        /// value comes first, followed by one paragraph per attachment.
        /// </summary>
        private void MostrarArquivosAnexosDaRequisicao(List<Arquivo> listaAnexos)
        {
            if (listaAnexos.Count > 0)
            {
                // Título Arquivos Anexados
                InserirParagrafo(Lang.Label("Arquivos_Anexados"), "");

                foreach (Arquivo arquivo in listaAnexos)
                {
                    InserirParagrafoArquivo(arquivo);
                }
            }
        }

        /// <summary>
        /// Attaches the right-click menu and the open-button handler to every control in the
        /// fetched list, before any filtering. ToList copies only references, so the handlers land
        /// on the same controls the list view shows.
        /// </summary>
        private void AdicionarEventosNasRequisicoesColab(ObservableCollection<UCRequisicaoColab> listaRequisicoes)
        {
            listaRequisicoes.ToList().ForEach(x => x.MouseRightButtonUp += UCRequisicaoColab_MouseRightButtonUp);
            listaRequisicoes.ToList().ForEach(x => x.btnAbrirRequisicao.Click += btnAbrirRequisicao_Click);
        }

        /// <summary>
        /// Hides both the connection panel and the main Colab panel so the request list takes their
        /// place.
        /// </summary>
        private void MostrarListaDeRequisicoesNaTela()
        {
            ucCaseboardColab.Visibility = Visibility.Collapsed;
            ucConectarColab.Visibility = Visibility.Collapsed;
            lvRequisicoes.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the tree: a "Minhas_Requisicoes" root, expanded, with "Enviadas" and "Recebidas"
        /// children. The Name values are the strings AtualizarTelaRequisicoes switches on, so
        /// renaming one means changing both places. ChromelessWindow_Loaded calls it only when a
        /// Colab user was resolved.
        /// </summary>
        private void CarregarItensDeMenuColab()
        {
            TreeViewItem tviPrincipal = new TreeViewItem()
            {
                Header = new UCTreeviewItemHeader(Lang.Label("Minhas_Requisicoes"), "Requisicao"),
                Name = "tviMinhasRequisicoes",
                IsExpanded = true,
            };

            // TreeViewItem.Selected is a bubbling routed event, so this handler also fires when
            // either child is selected. TviMinhasRequisicoes_Selected ignores those calls through
            // its IsSelected check.
            tviPrincipal.Selected += TviMinhasRequisicoes_Selected;

            TreeViewItem tviEnviadas = new TreeViewItem()
            {
                Header = new UCTreeviewItemHeader(Lang.Label("Enviadas"), "Requisicao_Enviada"),
                Name = "tviEnviadas",
            };

            tviEnviadas.Selected += TviEnviadas_Selected;

            tviPrincipal.Items.Add(tviEnviadas);

            TreeViewItem tviRecebidas = new TreeViewItem()
            {
                Header = new UCTreeviewItemHeader(Lang.Label("Recebidas"), "Requisicao_Recebida"),
                Name = "tviRecebidas",
            };

            tviRecebidas.Selected += TviRecebidas_Selected;

            tviPrincipal.Items.Add(tviRecebidas);

            tvRequisicoes.Items.Add(tviPrincipal);
        }

        /// <summary>
        /// Refills the list with every request of the active user, sent and received. The list view
        /// is cleared first. When the server returns none it stays empty, and the visible panels
        /// are left as they were.
        /// </summary>
        private void CarregarMinhasRequisicoes()
        {
            lvRequisicoes.ItemsSource = null;

            ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

            if (listaRequisicoes.Count > 0)
            {
                AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                lvRequisicoes.ItemsSource = listaRequisicoes;
                MostrarListaDeRequisicoesNaTela();
            }
        }

        /// <summary>
        /// Same fetch as CarregarMinhasRequisicoes, keeping only requests created by someone else.
        /// Example: with active user ID 5 and requests created by 5, 8 and 9, the list shows the
        /// last two. If all were created by 5, the view gets an empty collection but is still made
        /// visible.
        /// </summary>
        private void CarregarRequisicoesRecebidas()
        {
            lvRequisicoes.ItemsSource = null;

            ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

            if (listaRequisicoes.Count > 0)
            {
                AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                ObservableCollection<UCRequisicaoColab> listaRequisicoesRecebidas = new ObservableCollection<UCRequisicaoColab>(listaRequisicoes.Where(x => x.Requisicao.UsuarioColabID != UsuarioColabAtivo.ID));
                lvRequisicoes.ItemsSource = listaRequisicoesRecebidas;
                MostrarListaDeRequisicoesNaTela();
            }
        }

        /// <summary>
        /// Complement of CarregarRequisicoesRecebidas that keeps only requests the active user
        /// created. With the same example, only the request created by 5 remains.
        /// </summary>
        private void CarregarRequisicoesEnviadas()
        {
            lvRequisicoes.ItemsSource = null;

            ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

            if (listaRequisicoes.Count > 0)
            {
                AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                ObservableCollection<UCRequisicaoColab> listaRequisicoesEnviadas = new ObservableCollection<UCRequisicaoColab>(listaRequisicoes.Where(x => x.Requisicao.UsuarioColabID == UsuarioColabAtivo.ID));
                lvRequisicoes.ItemsSource = listaRequisicoesEnviadas;
                MostrarListaDeRequisicoesNaTela();
            }
        }

        /// <summary>
        /// Reloads the list for the selected tree item, chosen by its Name. With no selection or an
        /// unknown name, nothing happens. MenuItemRemover_Click calls it after changing a request's
        /// visibility on the server.
        /// </summary>
        public void AtualizarTelaRequisicoes()
        {
            if (tvRequisicoes.SelectedItem != null)
            {
                // The cast expects the tree to hold TreeViewItem objects, which is what
                // CarregarItensDeMenuColab adds.
                String name = (tvRequisicoes.SelectedItem as TreeViewItem).Name;

                switch (name)
                {
                    case "tviMinhasRequisicoes":
                        CarregarMinhasRequisicoes();
                        break;
                    case "tviRecebidas":
                        CarregarRequisicoesRecebidas();
                        break;
                    case "tviEnviadas":
                        CarregarRequisicoesEnviadas();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the answer notice on one request without reloading the list. It needs
        /// lvRequisicoes.ItemsSource to be the ObservableCollection set by the loading methods. A
        /// request that is not currently listed is ignored.
        /// </summary>
        public void AtualizarRequisicaoNaTela(int requisicaoID)
        {
            ObservableCollection<UCRequisicaoColab> items = lvRequisicoes.ItemsSource as ObservableCollection<UCRequisicaoColab>;
            UCRequisicaoColab ucRequisicaoColab = items.FirstOrDefault(x => x.Requisicao.ID == requisicaoID);

            if (ucRequisicaoColab != null)
            {
                ucRequisicaoColab.tbRespostas.Text = ColabHelper.GetNotificacaoRespostasColab(UsuarioColabAtivo.ID, requisicaoID);

                // The notice is shown when ColabHelper returns text and collapsed when it returns
                // null or an empty string.
                if (!String.IsNullOrEmpty(ucRequisicaoColab.tbRespostas.Text))
                {
                    ucRequisicaoColab.tbRespostas.Visibility = Visibility.Visible;
                }
                else
                {
                    ucRequisicaoColab.tbRespostas.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Appends one paragraph to the details document: the label in bold followed by ": ", then
        /// the value as plain text. Example: label "Nome" and value "Relatorio" give a bold "Nome:
        /// " followed by plain "Relatorio". An empty value, as used for section headings, leaves
        /// just the bold label and colon.
        /// </summary>
        private void InserirParagrafo(String nomeAtributo, String valorAtributo)
        {
            // Every paragraph helper in this class uses LineHeight 7, so lines in the pane are
            // evenly spaced whichever helper wrote them.
            Paragraph paragraph = new Paragraph { LineHeight = 7 };
            paragraph.Inlines.Add(new Bold(new Run(nomeAtributo + ": ")));
            paragraph.Inlines.Add(valorAtributo);
            rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
        }

        /// <summary>
        /// The recipients heading and one line per recipient are written for every request. Each
        /// recipient appears as "Nome (Instituicao)": for example, a user X from institution Y
        /// shows as "X (Y)".
        /// </summary>
        private void MostrarUsuariosDaRequisicao(int usuarioRemetenteID, ObservableCollection<UsuarioColab> usuariosRequisicao)
        {
            if (usuarioRemetenteID != UsuarioColabAtivo.ID)
            {
                MostrarDetalhesDoUsuarioRemetenteDaRequisicao(usuarioRemetenteID);
            }

            // Título Para
            InserirParagrafo(Lang.Label("Enviada_para"), "");

            foreach (UsuarioColab usuario in usuariosRequisicao)
            {
                String info = usuario.Nome + " (" + usuario.Instituicao + ")";
                Paragraph paragraph = new Paragraph { LineHeight = 7 };
                paragraph.Inlines.Add(info);
                rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
            }
        }

        /// <summary>
        /// Same layout as InserirParagrafo but without bold. It writes the sender's individual
        /// fields under their bold heading.
        /// </summary>
        private void InserirParagrafoSemNegrito(String nomeAtributo, String valorAtributo)
        {
            Paragraph paragraph = new Paragraph { LineHeight = 7 };
            paragraph.Inlines.Add(nomeAtributo + ": ");
            paragraph.Inlines.Add(valorAtributo);
            rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Attachments are embedded as UCAnexoDescricao controls inside the paragraph. Adding a
        /// UIElement to Inlines wraps it in an InlineUIContainer, so the control stays interactive
        /// inside the document.
        /// </summary>
        private void InserirParagrafoArquivo(Arquivo arquivo)
        {
            Paragraph paragraph = new Paragraph { LineHeight = 7 };
            paragraph.Inlines.Add(new UCAnexoDescricao(arquivo));
            rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Looks the sender up by ID, without passing a connection, then writes a bold heading and
        /// four plain lines: name, phone, email and institution.
        /// </summary>
        private void MostrarDetalhesDoUsuarioRemetenteDaRequisicao(int usuarioRemetenteID)
        {
            UsuarioColab usuarioRemetente = ColabHelper.GetUsuarioColab(usuarioRemetenteID);

            // Título Enviado por
            InserirParagrafo(Lang.Label("Enviado_por"), "");

            InserirParagrafoSemNegrito(Lang.Label("Nome"), usuarioRemetente.Nome);
            InserirParagrafoSemNegrito(Lang.Label("Telefone"), usuarioRemetente.Telefone);
            InserirParagrafoSemNegrito(Lang.Label("Email"), usuarioRemetente.Email);
            InserirParagrafoSemNegrito(Lang.Label("Instituicao"), usuarioRemetente.Instituicao);
        }

        #endregion Metodos.

        #region Eventos

        /// <summary>
        /// Startup sequence: builds the ribbon, reads the license, then picks one of four states.
        /// With no saved connection, the status is "Nao_Conectado" and the panels are left
        /// unchanged. A connection that fails the test shows the connect panel with
        /// "Falha_na_Conexao". A working connection shows the main Colab panel, then either builds
        /// the tree with "Conectado", or shows "Nao_Autenticado" when no Colab user matches. Any
        /// exception is shown as an error, and the remaining steps are skipped.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                // The ribbon needs the filled abas list, so PreencherAbasERibbons must run first.
                // Icon and background are looked up with the resource keys held in IconeJanela and
                // Topo.
                UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
                };
                borderTopo.Child = ribbon;

                RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
                LicencaBancoDeLicencas licenca = registro.GetLicencaBancoDeLicencas();

                if (App.ConfiguracaoCaseboard.ConexaoColab != null)
                {
                    if (ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoColab))
                    {
                        // The Colab user is looked up by license ID and the logged-in user. The
                        // null check below decides between the request tree and the
                        // "Nao_Autenticado" status.
                        UsuarioColabAtivo = ColabHelper.GetUsuarioColabAtivo(licenca.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

                        ucConectarColab.Visibility = Visibility.Collapsed;
                        ucCaseboardColab.Visibility = Visibility.Visible;

                        if (UsuarioColabAtivo != null)
                        {
                            CarregarItensDeMenuColab();
                            AlterarStatusConexaoColab(Lang.Label("Conectado"));
                        }
                        else
                        {
                            AlterarStatusConexaoColab(Lang.Label("Nao_Autenticado"));
                        }
                    }
                    else
                    {
                        ucConectarColab.Visibility = Visibility.Visible;
                        ucCaseboardColab.Visibility = Visibility.Collapsed;
                        AlterarStatusConexaoColab(Lang.Label("Falha_na_Conexao"));
                    }
                }
                else
                {
                    AlterarStatusConexaoColab(Lang.Label("Nao_Conectado"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// When a connection is already configured, the user must confirm replacing it, and
        /// answering No keeps it. Otherwise, or after Yes, the authentication-file flow runs.
        /// </summary>
        private void btnConectarColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.ConfiguracaoCaseboard.ConexaoColab != null)
                {
                    if (CbMessageBox.Show(Lang.Message("Voce_ja_possui_uma_conexao_Colab_configurada_em_sua_maquina_Deseja_alterar_sua_conexao"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                AutenticarConexaoColab();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Creates an encrypted access-request file. By default the request covers only the
        /// logged-in user. An administrator instead picks users and institution in
        /// SolicitarUsuariosColab, and any other user picks an institution from the partner list.
        /// Cancelling either dialog, or ending with no institution name, stops before the save
        /// dialog.
        /// </summary>
        private void btnSolicitar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
                LicencaBancoDeLicencas licenca = registro.GetLicencaBancoDeLicencas();

                List<UsuarioColab> usuariosParaAtivarColab = new List<UsuarioColab>();
                // Default request entry: the logged-in user under this license with an empty
                // institution, which is filled in just before the file is written.
                usuariosParaAtivarColab.Add(new UsuarioColab(licenca, App.UsuarioLogado, ""));

                bool continuar = true;
                String nomeInstituicao = String.Empty;

                // App.UsuarioLogado.Administrador is the local application's flag, not the Colab
                // administrator flag that btnGerenciarUsuarios_Executed checks.
                if (App.UsuarioLogado.Administrador)
                {
                    if (UsuarioColabAtivo != null)
                    {
                        nomeInstituicao = UsuarioColabAtivo.Instituicao;
                    }

                    SolicitarUsuariosColab solicitarUsuariosColab = new SolicitarUsuariosColab(registro.GetUsuarios());

                    solicitarUsuariosColab.ShowDialog();

                    // A true DialogResult replaces both the institution and the whole user list,
                    // so the default single entry is dropped.
                    if (solicitarUsuariosColab.DialogResult == true)
                    {
                        nomeInstituicao = solicitarUsuariosColab.NomeInstituicao;
                        usuariosParaAtivarColab = solicitarUsuariosColab.UsuariosSelecionados.ToList();
                    }
                    else
                    {
                        continuar = false;
                    }
                }
                else
                {
                    nomeInstituicao = SelecionarInstituicao();
                }

                // Reached with continuar false only when the administrator cancelled; an empty
                // name covers a cancelled partner selection.
                if (!continuar || String.IsNullOrEmpty(nomeInstituicao))
                    return;

                SaveFileDialog dlg = new SaveFileDialog()
                {
                    AddExtension = true,
                    Filter = Lang.Label("Arquivo_de_Solicitacao_de_Acesso_Colab"),
                    Title = Lang.Label("Gerar_Arquivo_de_Solicitacao_de_Acesso")
                };

                if ((bool)dlg.ShowDialog())
                {
                    // Every user in the request gets the chosen institution. Example: an
                    // administrator selects three users and institution "Y"; all three are written
                    // with Instituicao "Y", and the request header also carries "Y".
                    usuariosParaAtivarColab.ForEach(x => x.Instituicao = nomeInstituicao);

                    SolicitacaoColab solicitacaoColab = new SolicitacaoColab(licenca, App.UsuarioLogado, nomeInstituicao);
                    solicitacaoColab.Usuarios = usuariosParaAtivarColab;

                    GerarArquivoDeSolicitacaoDeAcessoColab(dlg.FileName, solicitacaoColab);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens user management only for a Colab administrator. It requires, in this order: a
        /// configured connection, a passing connection test, a resolved Colab user, and that user's
        /// Administrador flag. The management window opens without blocking.
        /// </summary>
        private void btnGerenciarUsuarios_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.ConfiguracaoCaseboard.ConexaoColab != null)
                {
                    if (!ValidarConexaoEUsuarioColab())
                    {
                        return;
                    }

                    if (!UsuarioColabAtivo.Administrador)
                    {
                        CbMessageBox.Show(Lang.Message("E_necessario_ser_um_administrador_da_rede_Colab_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }

                    GerenciarUsuariosColab gerenciarUsuariosColab = new GerenciarUsuariosColab();
                    gerenciarUsuariosColab.Owner = this;
                    gerenciarUsuariosColab.Show();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_configuracao_de_acesso_a_uma_rede_Colab_encontrada_Conecte_se_a_um_servidor_Colab_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens model comparison for App.Modelo against the Colab connection. Without a saved
        /// connection, it first asks the user and then runs the authentication-file flow before
        /// opening the window.
        /// </summary>
        private void btnCompararModelos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.ConfiguracaoCaseboard.ConexaoColab == null)
                {
                    if (CbMessageBox.Show(Lang.Message(""), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        return;
                    }

                    AutenticarConexaoColab();
                }

                Window compararModelos = new CompararModelos(App.Modelo, App.ConfiguracaoCaseboard.ConexaoColab);
                compararModelos.Owner = this;
                compararModelos.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// With a configured connection, validates through ColabHelper.ValidarConexaoEUsuarioColab
        /// and opens NovaRequisicao as a modal dialog for the active user. Without a connection, it
        /// shows the same warning as user management.
        /// </summary>
        private void btnInserirRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.ConfiguracaoCaseboard.ConexaoColab != null)
                {
                    if (!ColabHelper.ValidarConexaoEUsuarioColab(null))
                    {
                        return;
                    }

                    Window novaRequisicao = new NovaRequisicao(UsuarioColabAtivo);
                    novaRequisicao.Owner = this;

                    if ((bool)!novaRequisicao.ShowDialog())
                    {
                        return;
                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_configuracao_de_acesso_a_uma_rede_Colab_encontrada_Conecte_se_a_um_servidor_Colab_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only received requests can be answered: a request must be selected, and its creator must
        /// not be the active user. The answer window opens without blocking, owned by this window.
        /// </summary>
        private void btnResponderRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_requisicao_da_lista_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                UCRequisicaoColab ucRequisicaoColab = lvRequisicoes.SelectedItem as UCRequisicaoColab;

                if (ucRequisicaoColab.Requisicao.UsuarioColabID == UsuarioColabAtivo.ID)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_responder_a_uma_requisicao_criada_pelo_usuario"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                Window requisicaoResponder = new RequisicaoResponder(ucRequisicaoColab.Requisicao, UsuarioColabAtivo.ID);
                requisicaoResponder.Owner = this;
                requisicaoResponder.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only the creator may finalize a request, and only after confirming that users will no
        /// longer be able to send answers. The status change goes through
        /// ColabHelper.AlterarStatusDaRequisicao.
        /// </summary>
        private void btnFinalizarRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_requisicao_da_lista_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                RequisicaoColab requisicao = (lvRequisicoes.SelectedItem as UCRequisicaoColab).Requisicao;

                if (requisicao.UsuarioColabID != UsuarioColabAtivo.ID)
                {
                    CbMessageBox.Show(Lang.Message("Acao_nao_permitida_ao_usuario_que_recebe_a_requisicao"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (CbMessageBox.Show(Lang.Message("Ao_finalizar_os_usuarios_nao_poderao_mais_enviar_respostas_para_esta_requisicao_Deseja_continuar"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    return;
                }

                ColabHelper.AlterarStatusDaRequisicao(requisicao.ID, StatusRequisicaoColab.Finalizada);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Updates one listed request after a status change, setting both the cached
        /// RequisicaoColab.Status and the status text on its control. It does nothing while the
        /// list is hidden or when the request is not in it.
        /// </summary>
        public void AlterarStatusDaRequisicaoNaTela(int requisicaoID, StatusRequisicaoColab status)
        {
            if (lvRequisicoes.IsVisible)
            {
                ObservableCollection<UCRequisicaoColab> items = lvRequisicoes.ItemsSource as ObservableCollection<UCRequisicaoColab>;
                UCRequisicaoColab ucRequisicaoColab = items.FirstOrDefault(x => x.Requisicao.ID == requisicaoID);

                if (ucRequisicaoColab != null)
                {
                    ucRequisicaoColab.Requisicao.Status = status;

                    // Aberta text comes from ColabHelper and Finalizada uses the localized label.
                    // Any other status changes the cached value but leaves the text as it was.
                    switch (status)
                    {
                        case StatusRequisicaoColab.Aberta:
                            ucRequisicaoColab.tbStatus.Text = ColabHelper.FormatarStatusRequisicaoAberta(requisicaoID);
                            break;

                        case StatusRequisicaoColab.Finalizada:
                            ucRequisicaoColab.tbStatus.Text = Lang.Label("Finalizada");
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected request on the server after confirmation, but only when the active
        /// user created it. For a request from someone else, the handler ends without deleting or
        /// showing anything.
        /// </summary>
        private void btnExcluirRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_requisicao_da_lista_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                RequisicaoColab requisicao = (lvRequisicoes.SelectedItem as UCRequisicaoColab).Requisicao;

                if (requisicao.UsuarioColabID == UsuarioColabAtivo.ID)
                {
                    if (CbMessageBox.Show(Lang.Message("Deseja_excluir_permanentemente_a_requisicao_selecionada_Esta_acao_nao_pode_ser_revertida"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        return;
                    }

                    ColabHelper.ExcluirRequisicaoColab(requisicao.ID, App.ConfiguracaoCaseboard.ConexaoColab);
                    CbMessageBox.Show(Lang.Message("Requisicao_excluida_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExcluirRespostas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_requisicao_da_lista_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnVisualizarRespostas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_requisicao_da_lista_para_continuar"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reloads all requests of the active user. The IsSelected check matters because Selected
        /// bubbles: selecting "Enviadas" or "Recebidas" runs the child's handler first and then
        /// reaches this one with the root as sender. Without the check, the full list would
        /// overwrite the filtered one.
        /// </summary>
        private void TviMinhasRequisicoes_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).IsSelected == false)
                    return;

                lvRequisicoes.ItemsSource = null;

                ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

                if (listaRequisicoes.Count > 0)
                {
                    AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                    lvRequisicoes.ItemsSource = listaRequisicoes;
                    MostrarListaDeRequisicoesNaTela();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Received-requests view with the same logic as CarregarRequisicoesRecebidas, inside its
        /// own error handling. The filter keeps requests whose creator differs from the active
        /// user.
        /// </summary>
        private void TviRecebidas_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                lvRequisicoes.ItemsSource = null;

                ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

                if (listaRequisicoes.Count > 0)
                {
                    AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                    ObservableCollection<UCRequisicaoColab> listaRequisicoesRecebidas = new ObservableCollection<UCRequisicaoColab>(listaRequisicoes.Where(x => x.Requisicao.UsuarioColabID != UsuarioColabAtivo.ID));
                    lvRequisicoes.ItemsSource = listaRequisicoesRecebidas;
                    MostrarListaDeRequisicoesNaTela();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sent-requests view, matching CarregarRequisicoesEnviadas inside its own error handling.
        /// </summary>
        private void TviEnviadas_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                lvRequisicoes.ItemsSource = null;

                ObservableCollection<UCRequisicaoColab> listaRequisicoes = ColabHelper.GetListaDeRequisicoesDoUsuario(UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab);

                if (listaRequisicoes.Count > 0)
                {
                    AdicionarEventosNasRequisicoesColab(listaRequisicoes);
                    ObservableCollection<UCRequisicaoColab> listaRequisicoesEnviadas = new ObservableCollection<UCRequisicaoColab>(listaRequisicoes.Where(x => x.Requisicao.UsuarioColabID == UsuarioColabAtivo.ID));
                    lvRequisicoes.ItemsSource = listaRequisicoesEnviadas;
                    MostrarListaDeRequisicoesNaTela();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Clears the details pane on every selection change, so a change that leaves nothing
        /// selected also leaves the pane empty. A new selection renders that request's details.
        /// </summary>
        private void lvRequisicoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                rchDetalhesDosObjetos.SelectAll();
                rchDetalhesDosObjetos.Selection.Text = "";

                if (lvRequisicoes.SelectedItem != null)
                {
                    UCRequisicaoColab ucRequisicaoColab = lvRequisicoes.SelectedItem as UCRequisicaoColab;

                    MostarDetalhesDaRequisicao(ucRequisicaoColab.Requisicao, ucRequisicaoColab.UsuariosRequisicao, ucRequisicaoColab.ListaAnexos);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds a new context menu on each right-click of a request control. "Alterar_Status" is
        /// enabled only for requests the active user created, and "Responder" only for requests
        /// created by others. The menu items act on lvRequisicoes.SelectedItem, not on the control
        /// that was clicked.
        /// </summary>
        private void UCRequisicaoColab_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Abrir", MenuItemAbrir_Click);

                ContextMenuHelper.CriarItem(Lang.Label("Alterar_Status"), contextMenu, "Editar", MenuItemAlterarStatus_Click).IsEnabled = (sender as UCRequisicaoColab).Requisicao.UsuarioColabID == UsuarioColabAtivo.ID;
                ContextMenuHelper.CriarItem(Lang.Label("Responder"), contextMenu, "Requisicao_Responder", MenuItemResponder_Click).IsEnabled = (sender as UCRequisicaoColab).Requisicao.UsuarioColabID != UsuarioColabAtivo.ID;
                ContextMenuHelper.CriarSeparador(contextMenu);
                ContextMenuHelper.CriarItem(Lang.Label("Remover"), contextMenu, "Excluir", MenuItemRemover_Click);

                contextMenu.IsOpen = true;
            }

            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Toggles the selected request's status after a confirmation: an open request becomes
        /// Finalizada, and a finalized one becomes Aberta again. A status other than these two is
        /// written as Aberta without a prompt, since that is the variable's starting value.
        /// </summary>
        private void MenuItemAlterarStatus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem != null)
                {
                    RequisicaoColab requisicao = (lvRequisicoes.SelectedItem as UCRequisicaoColab).Requisicao;
                    StatusRequisicaoColab status = StatusRequisicaoColab.Aberta;

                    switch (requisicao.Status)
                    {
                        case StatusRequisicaoColab.Aberta:
                            if (CbMessageBox.Show(Lang.Message("Ao_finalizar_os_usuarios_nao_poderao_mais_enviar_respostas_para_esta_requisicao_Deseja_continuar"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                return;
                            }
                            status = StatusRequisicaoColab.Finalizada;
                            break;

                        case StatusRequisicaoColab.Finalizada:
                            if (CbMessageBox.Show(Lang.Message("Esta_requisicao_esta_finalizada_Deseja_abrir_novamente_para_voltar_a_receber_respostas"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                return;
                            }

                            status = StatusRequisicaoColab.Aberta;
                            break;

                        default:
                            break;
                    }

                    ColabHelper.AlterarStatusDaRequisicao(requisicao.ID, status);
                    CbMessageBox.Show(Lang.Message("Status_alterado_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the viewer for the selected request; with no selection, the click does nothing.
        /// </summary>
        private void MenuItemAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem != null)
                {
                    UCRequisicaoColab ucRequisicaoColab = lvRequisicoes.SelectedItem as UCRequisicaoColab;

                    AbrirRequisicao(ucRequisicaoColab);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Context-menu answer path. Beyond being enabled only for others' requests, it refuses a
        /// Finalizada request with a warning before opening the answer window.
        /// </summary>
        private void MenuItemResponder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem != null)
                {
                    UCRequisicaoColab ucRequisicaoColab = lvRequisicoes.SelectedItem as UCRequisicaoColab;

                    if (ucRequisicaoColab.Requisicao.Status == StatusRequisicaoColab.Finalizada)
                    {
                        CbMessageBox.Show(Lang.Message("A_requisicao_foi_finalizada"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }

                    Window requisicaoResponder = new RequisicaoResponder(ucRequisicaoColab.Requisicao, UsuarioColabAtivo.ID);
                    requisicaoResponder.Owner = this;
                    requisicaoResponder.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Remove depends on who created the request. The creator, after confirming, deletes it
        /// permanently through ColabHelper.ExcluirRequisicaoColab. A recipient instead calls
        /// AlterarVisualizacaoDaRequisicao with their own ID and false, and the current tree view
        /// is then reloaded.
        /// </summary>
        private void MenuItemRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvRequisicoes.SelectedItem != null)
                {
                    RequisicaoColab requisicao = (lvRequisicoes.SelectedItem as UCRequisicaoColab).Requisicao;

                    if (requisicao.UsuarioColabID == UsuarioColabAtivo.ID)
                    {
                        if (CbMessageBox.Show(Lang.Message("Deseja_excluir_permanentemente_a_requisicao_selecionada_Esta_acao_nao_pode_ser_revertida"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        {
                            return;
                        }

                        ColabHelper.ExcluirRequisicaoColab(requisicao.ID, App.ConfiguracaoCaseboard.ConexaoColab);
                        CbMessageBox.Show(Lang.Message("Requisicao_excluida_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                    }
                    else
                    {
                        ColabHelper.AlterarVisualizacaoDaRequisicao(UsuarioColabAtivo.ID, requisicao.ID, false);
                        AtualizarTelaRequisicoes();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Finds the request control by walking up the logical parents from the button: Grid, then
        /// Card, then UCRequisicaoColab. This depends on that exact nesting inside the control.
        /// With any other layout an "as" cast yields null, the next access throws, and the catch
        /// reports it.
        /// </summary>
        private void btnAbrirRequisicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRequisicaoColab ucRequisicaoColab = (((sender as Button).Parent as Grid).Parent as Card).Parent as UCRequisicaoColab;
                AbrirRequisicao(ucRequisicaoColab);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion Eventos
    }
}
