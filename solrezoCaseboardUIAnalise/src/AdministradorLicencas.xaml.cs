/*
 * Shows a license-administration window with a ribbon of commands at the top and a dashboard of
 * totals, plus two grids: one of dynamic (in-use) licenses and one of active offline licenses.
 * Static routed commands are bound to handlers in the constructor, and the ribbon buttons built on
 * Loaded carry those same commands, so a click reaches this window's handlers. Most handlers open
 * a modal dialog, and the ones that change licenses or groups call AtualizarDashboard once it
 * closes. AtualizarDashboard also replaces the shared App.LicencaHelper that later dialogs
 * receive, and a menu item handler revokes the dynamic license selected in its grid.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdministradorLicencas : ChromelessWindow
    {
        /// <summary>
        /// Ribbon tabs filled by PreencherAbasERibbons and handed to the ribbon area on Loaded;
        /// each call to that method appends another tab to this list.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Static, so one command object per action is shared by every window instance;
        /// CarregarEventosRoteados maps each one to a handler on this window, and the ribbon
        /// buttons raise them.
        /// </summary>
        public static RoutedCommand btnNova = new RoutedCommand();
        public static RoutedCommand btnGerarChaveMaquina = new RoutedCommand();
        public static RoutedCommand btnGruposUsuarios = new RoutedCommand();
        public static RoutedCommand btnAtualizarLicencaServidor = new RoutedCommand();
        public static RoutedCommand bntGerarLicencaOffline = new RoutedCommand();
        public static RoutedCommand bntExcluirLicencaOffline = new RoutedCommand();
        public static RoutedCommand bntExcluirLicencaOfflineForcada = new RoutedCommand();
        public static RoutedCommand bntGerarChaveDeAtivacao = new RoutedCommand();
        public static RoutedCommand btnInformacoesDaLicenca = new RoutedCommand();

        /// <summary>
        /// Reads and writes the window's own Title, so assigning it in the constructor changes the
        /// header text directly.
        /// </summary>
        public string TituloJanela { get { return this.Title; } set { this.Title = value; } } //Titulo que ira aparecer no cabeçalho
        public string IconeJanela { get; set; }//Icone que ira aparecer no cabeçalho
        public string Topo { get; set; }//Imagem que ira carregar no corpo da janela
        public Brush CorJanela { get; set; }// Cor de fundo que ira aparecer no corpo da janela
        /// <summary>
        /// Derived from CorJanela on every read, so it follows any later change to that brush.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

        public AdministradorLicencas()
        {
            // InitializeComponent must run first, because the dashboard fill below writes to the
            // named text blocks and grids it creates.
            InitializeComponent();    
            CarregarEventosRoteados();
            // The dashboard is filled before the header values below are set; those values are
            // read later, by the Background assignments here and by Loaded when it builds the
            // ribbon.
            AtualizarDashboard();

            TituloJanela = Lang.Label("Administrador_de_Licencas");
            IconeJanela = "Config_AdmLicencas";
            Topo = "Topo_Administrador_Licencas";
            // The brush comes from the application resources; the as cast yields null if that key
            // holds anything other than a SolidColorBrush.
            CorJanela = Application.Current.Resources["CorGerenciaradorDeLicencas"] as SolidColorBrush;

            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Links each static command to its handler on this window; a button carrying a command
        /// with no binding here would run no handler.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnNova, btnNova_Executed));
            this.CommandBindings.Add(new CommandBinding(btnGerarChaveMaquina, GerarChaveMaquina_Executed));
            this.CommandBindings.Add(new CommandBinding(btnGruposUsuarios, btnGruposUsuarios_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAtualizarLicencaServidor, btnAtualizarLicencaServidor_Executed));
            this.CommandBindings.Add(new CommandBinding(bntGerarLicencaOffline, bntGerarLicencaOffline_Executed));
            this.CommandBindings.Add(new CommandBinding(bntExcluirLicencaOffline, bntExcluirLicencaOffline_Executed));
            this.CommandBindings.Add(new CommandBinding(bntExcluirLicencaOfflineForcada, bntExcluirLicencaOfflineForcada_Executed));
            this.CommandBindings.Add(new CommandBinding(bntGerarChaveDeAtivacao, bntGerarChaveDeAtivacao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnInformacoesDaLicenca, btnInformacoesDaLicenca_Executed));
        }

        //Monta faixa ribbon da janela
        private void PreencherAbasERibbons()
        {
            // One home tab holds every button below, and separators split it into the group
            // button, the three offline-license actions and the two Caseboard buttons.
            var aba1 = new Aba(Lang.Label("Pagina_Inicial"), true, true, "");

            #region Grupo De Licenças/Ação, Licença Offline 

            BotaoRibbonHelper.CriarBotao(aba1, "GrupoDeLicencas", Lang.Label("Grupo_de_licenca"), Lang.Label("Grupo_de_licenca"), btnGruposUsuarios);
            BotaoRibbonHelper.CriarSeparador(aba1);
            BotaoRibbonHelper.CriarBotao(aba1, "CriarLicencaOffline", Lang.Label("Licenca_Offline"), Lang.Label("Criar"), bntGerarLicencaOffline);
            BotaoRibbonHelper.CriarBotao(aba1, "ExcluirLicencaOffline", Lang.Label("Licenca_Offline"), Lang.Label("Excluir"), bntExcluirLicencaOffline);
            BotaoRibbonHelper.CriarBotao(aba1, "ExclusaoForcadaLicencaOffline", Lang.Label("Licenca_Offline"), Lang.Label("Exclusao_Forcada"), bntExcluirLicencaOfflineForcada);
            BotaoRibbonHelper.CriarSeparador(aba1);
            BotaoRibbonHelper.CriarBotao(aba1, "Logomarca_Caseboard", Lang.Label("Caseboard"), Lang.Label("Gerar_Chave_de_Ativacao_ML"), bntGerarChaveDeAtivacao);

            #endregion

            // Placed after the region but added to the same tab, next to the activation-key button
            // under the Caseboard group label.
            var informacoesLicenca = BotaoRibbonHelper.CriarBotao(aba1, "Chave", Lang.Label("Caseboard"), Lang.Label("Informacoes_da_Licenca_ML"), btnInformacoesDaLicenca);
            abas.Add(aba1);
        }

        /// <summary>
        /// Builds a large ribbon button from an icon resource name, a group label, a button label
        /// and a command; clicking it raises the command, which routes to the bindings made in
        /// CarregarEventosRoteados.
        /// </summary>
        private UCRibbonButton CriaBotaoRibbon(string pathIcone,
                                              string codigoNomeGrupoBotao,
                                              string codigoNomeBotao,
                                              ICommand commandoBotao)
        {
            return new UCRibbonButton()
            {
                ImageResource = pathIcone,
                NomeButton = codigoNomeBotao,
                CommandButton = commandoBotao,
                NomeGrupoButton = codigoNomeGrupoBotao,
            };
        }

        /// <summary>
        /// Unlike CriaBotaoRibbon, this version loads the icon itself by converting the path string
        /// to a bitmap through ImagemHelper.
        /// </summary>
        private UCRibbonButtonMini CriaBotaoMiniRibbon(string path,
                                  string codigoNomeGrupoBotao,
                                  string codigoNomeBotao,
                                  ICommand commandoBotao,
                                  bool resolverChave = true)
        {
            return new UCRibbonButtonMini()
            {
                ImagemIcone = ImagemHelper.imagemBitmapDeUriString(path),
                NomeButton = codigoNomeBotao,
                CommandButton = commandoBotao,
                NomeGrupoButton = codigoNomeGrupoBotao
            };
        }

        #region Eventos da Janela

        /// <summary>
        /// Builds the ribbon once the window has loaded, using IconeJanela and Topo as resource
        /// keys and CorJanela as set in the constructor. If anything fails, the error appears in a
        /// message box and the top border stays empty, because its child is assigned only at the
        /// end.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas areaAba = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                borderTopo.Child = areaAba;
            }
            catch (Exception ex)
            {


                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows a message first and only then opens the Ativacao dialog modally, without setting
        /// an owner.
        /// </summary>
        private void btnNova_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CbMessageBox.Show(Lang.Message("Você_esta_tentando_excluir_uma_conexao_padrao..."));

                new Ativacao().ShowDialog();


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Opens the machine activation-key dialog modally; this handler and
        /// bntGerarChaveDeAtivacao_Executed open the same window type.
        /// </summary>
        private void GerarChaveMaquina_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                GerarChaveAtivacaoMaquinas janela = new GerarChaveAtivacaoMaquinas();
                janela.ShowDialog();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnGruposUsuarios_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Owner is set before ShowDialog so the dialog stays over this window; the
                // dashboard refresh runs only after it closes, which picks up any group changes.
                ChromelessWindow janela = new GruposLicencas();
                janela.Owner = this;
                janela.ShowDialog();
                AtualizarDashboard();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnAtualizarLicencaServidor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Receives the current shared helper. AtualizarDashboard later replaces
                // App.LicencaHelper, so the dialog works with whichever instance existed when it
                // was opened.
                ChromelessWindow janela = new AtivacaoServidoDeLicencas(App.LicencaHelper);

                janela.Owner = this;
                janela.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        private void bntGerarLicencaOffline_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // After the dialog closes, the dashboard is refreshed, and that refresh also swaps
                // App.LicencaHelper for a new instance.
                ChromelessWindow janela = new CriarLicencaOffline(App.LicencaHelper) { Owner = this };
                janela.ShowDialog();
                AtualizarDashboard();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void bntExcluirLicencaOffline_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ChromelessWindow janela = new ExcluirLicencaOffline(App.LicencaHelper) { Owner = this };
                janela.ShowDialog();
                AtualizarDashboard();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void bntExcluirLicencaOfflineForcada_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern as the normal offline deletion: a modal dialog given the shared
                // helper, then a dashboard refresh.
                ChromelessWindow janela = new ExclusaoForcada(App.LicencaHelper) { Owner = this };
                janela.ShowDialog();
                AtualizarDashboard();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void bntGerarChaveDeAtivacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                GerarChaveAtivacaoMaquinas janela = new GerarChaveAtivacaoMaquinas();
                janela.ShowDialog();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnInformacoesDaLicenca_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opened with Show rather than ShowDialog, so this handler returns at once and the
                // administrator window stays usable while it is open.
                var janela = new InformacoesLicenca();
                janela.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds every dashboard value. A new shared App.LicencaHelper supplies the license pool
        /// size, the active offline licenses and the groups, while a separate LicencaDinamicaHelper
        /// supplies the dynamic records. It is public, and it runs in the constructor, after the
        /// dialogs that change data, and after a revocation.
        /// </summary>
        public void AtualizarDashboard()
        {
            App.LicencaHelper = new RegistroServidorLicencaHelper();

            LicencaDinamicaHelper licencaHelper = new LicencaDinamicaHelper();
            // Atualização das licenças Dinâmicas
            List<LicencaDinamica> licencasDinamicas = licencaHelper.GetRegistros();

            // Atualização das licenças Offline
            var licencasOffline = App.LicencaHelper.GetLicencasOfflineAtivas();

            // Totalizadores
            int totalLicencas = App.LicencaHelper.GetLicencaBancoDeLicencas().QuantidadeLicencas;
            int totalOffline = licencasOffline.Count();
            int totalDinamica = licencasDinamicas.Count;

            tbTotalLicenas.Text = totalLicencas.ToString();
            tbLicenasOffline.Text = totalOffline.ToString();
            tbTotalEmUso.Text = totalDinamica.ToString();
            // Available equals the pool size minus both kinds of license in use; for example, 50
            // total, 5 offline and 12 dynamic gives 33. Nothing clamps the result, so it shows a
            // negative number when the counts exceed the pool.
            tbLicencasDisponiveis.Text = (totalLicencas - totalOffline - totalDinamica).ToString();
            tbGruposLicencas.Text = App.LicencaHelper.GetGruposDeLicencas().Count().ToString();

            // Clearing ItemsSource first makes the grid drop its current view and rebind, even if
            // the same collection instance were assigned again.
            dgLicencasDinamicas.ItemsSource = null;
            dgLicencasDinamicas.ItemsSource = licencasDinamicas;

            dgLicencasOffline.ItemsSource = null;
            dgLicencasOffline.ItemsSource = licencasOffline;
        }

        /// <summary>
        /// Revokes the dynamic license selected in dgLicencasDinamicas; with no selection it does
        /// nothing.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgLicencasDinamicas.SelectedItem != null)
                {
                    var licenciasDinamicaHelper = new LicencaDinamicaHelper();
                    var licenca = dgLicencasDinamicas.SelectedItem as LicencaDinamica;
                    var usuarioDerrubado = licenca.Usuario;

                    // Users cannot revoke their own license while App.AmbienteDeTrabalho is 0;
                    // with any other value this check is skipped.
                    if (usuarioDerrubado == App.UsuarioLogado.Login && App.AmbienteDeTrabalho == 0)
                    {
                        CbMessageBox.Show(Lang.Message("Sua_licenca_em_uso_nao_pode_ser_derrubada"), Lang.Label("Administrador_de_Licencas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }

                    // The flag is set on the selected object, written to the audit log, and then
                    // persisted by AtualizarLicenca below.
                    licenca.revogada = true;

                    // The audit entry is recorded as a success before the update is saved, and it
                    // uses the license-server connection.
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, Lang.Label("Licenca_Dinamica"), Lang.Label("Derrubar"), Lang.Message("Derrubando_Licenca_do_usuario"), Convert.ToInt32(Ferramenta.AdministradorDeLicencas), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                    // If the revoked record belongs to the machine holding this app's own dynamic
                    // license, the in-memory copy is flagged too, so the two agree.
                    if (App.LicencaDinamica != null && licenca.CodigoMaquina == App.LicencaDinamica.CodigoMaquina)
                        App.LicencaDinamica.revogada = true;

                    licenciasDinamicaHelper.AtualizarLicenca(licenca);

                    // Blocks the UI thread for one second between saving the revocation and
                    // reading the records back with a fresh helper.
                    Thread.Sleep(1000);

                    licenciasDinamicaHelper = new LicencaDinamicaHelper();

                    // The record is looked up again by user name. FirstOrDefault gives null if no
                    // record for that user is found, and that result is what FinalizarUsoLicenca
                    // receives.
                    licenca = licenciasDinamicaHelper.GetRegistros().FirstOrDefault(d => d.Usuario == usuarioDerrubado);

                    licenciasDinamicaHelper.FinalizarUsoLicenca(licenca);

                    // Refreshes the totals and both grids after the license use has been ended.
                    AtualizarDashboard();

                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above ends the revocation at that point and shows the
                // exception message under the window's title.
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Licencas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
