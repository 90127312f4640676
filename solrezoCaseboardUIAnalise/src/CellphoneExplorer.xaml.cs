/*
 * Launcher window whose tile buttons each open one tool window, after optional licence, login and
 * administrator checks, and whose handlers show any failure in a CbMessageBox. Session state lives
 * on App: the logged-in user, the dynamic licence and the machine code. The login/logout handler
 * and the dynamic-licence claim change that state, and closing the window releases the licence. On
 * load the window applies the saved theme, opens any file passed at start-up, refreshes the
 * notification badges and offers one-time migrations. Face reprocessing runs on a BackgroundWorker
 * that reports into ucProgressBar. The theme combo box recolours the background, tiles and labels
 * and then saves the configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CellphoneExplorer
    {
        /// <summary>
        /// Brush parsed from a hex colour in the constructor and exposed as a settable property.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get; set; }
        public System.Windows.Input.RoutedCommand comandoIcones = new System.Windows.Input.RoutedCommand();
        /// <summary>
        /// Routed command given the Ctrl+Shift+G gesture in the constructor; its handler runs the
        /// case-manager table correction.
        /// </summary>
        public System.Windows.Input.RoutedCommand comandoGestorDeCasos = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Runs face reprocessing off the UI thread. Its handlers are attached in the constructor,
        /// and only GetParametroDeMigracaoDeFaces starts it.
        /// </summary>
        private readonly BackgroundWorker workerFaces = new BackgroundWorker();

        public CellphoneExplorer()
        {
            InitializeComponent();

            // Shortcut CTRL + SHIFT + I
            comandoIcones.InputGestures.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.I, System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift));

            // Adding the binding to this window's CommandBindings is what routes the command, and
            // with it the gesture, to the handler while input is inside this window.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(comandoIcones, comandoIcones_Executed));

            // Shortcut CTRL + SHIFT + G
            comandoGestorDeCasos.InputGestures.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.G, System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift));

            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(comandoGestorDeCasos, comandoGestorDeCasos_Executed));

            _corJanelaEscura = ImagemHelper.GetBrushFromHex("#041533");

            // DoWork runs on a pool thread. ProgressChanged and RunWorkerCompleted are raised on
            // the thread that called RunWorkerAsync, here the UI thread. ReportProgress throws
            // unless WorkerReportsProgress is true, so that flag below is required by
            // Worker_DoWork.
            workerFaces.DoWork += Worker_DoWork;
            workerFaces.RunWorkerCompleted += Worker_RunWorkerCompleted;
            workerFaces.ProgressChanged += Worker_ProgressChanged;
            workerFaces.WorkerReportsProgress = true;
            workerFaces.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Shows an information message, asks WorkFlowBO to correct the case-manager database
        /// structure on the main connection, then shows success. If the correction throws, the
        /// success message is skipped and the exception text is shown instead.
        /// </summary>
        private void comandoGestorDeCasos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CbMessageBox.Show(Lang.Message("Foi_verificada_a_estrutura_de_tabelas_do_Gestor_de_Casos_e_uma_correcao_sera_aplicada_A_integridade_de_seus_dados_nao_sera_afetada"), MessageBoxImagem.Informacao);
                WorkFlowBO.CorrigirEstruturaDoBancoDeDados(App.ConfiguracaoCaseboard.Conexao);
                CbMessageBox.Show(Lang.Message("Correcao_aplicada_com_sucesso"), MessageBoxImagem.Happy);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region Reprocessamento Faces

        /// <summary>
        /// Advances the bar by exactly one per report and ignores e.ProgressPercentage. Because
        /// GetParametroDeMigracaoDeFaces sets Maximum to the face count, each processed image moves
        /// the bar one step. A non-null UserState carries the localised progress label built in
        /// Worker_DoWork.
        /// </summary>
        void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null)
                {
                    ucProgressBar.SetLabel(e.UserState.ToString());
                }

                ucProgressBar.progressBar.Progress += 1;
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }

        /// <summary>
        /// Clears the faces-reprocessing flag on the analysis server, then hides the progress bar.
        /// Worker_DoWork catches its own exceptions, so e.Error stays null and this removal runs
        /// after both success and failure.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ModeloBO.RemoverParametroFaces(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                ucProgressBar.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }

        /// <summary>
        /// Runs on the worker thread. It loads the images to reprocess, detects faces in each and
        /// keeps the first face found. It then writes all collected faces to the face records and
        /// to their entities in two batch calls. UI work from here goes through the dispatcher, and
        /// progress goes through ReportProgress.
        /// </summary>
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Counter fed into ReportProgress and the label text; it is incremented before
                // each report. Trace for three images: the reports carry 2, 3 and 4, with the
                // total 3.
                var progresso = 1;

                // Both dictionaries are keyed by the image key. The first feeds the face-record
                // update and the second feeds the entity update.
                Dictionary<int, FotoFace> faces = new Dictionary<int, FotoFace>();
                Dictionary<int, FotoFace> facesEntidades = new Dictionary<int, FotoFace>();
                // For each entry, Item1 of the value becomes the entity object ID, Item2 is the
                // image given to face detection, and Key is the dictionary key used below.
                var imagens = FotoFaceBO.GetImagensParaReprocessar(App.ConfiguracaoCaseboard.Conexao);

                foreach (var imagem in imagens)
                {
                    List<FotoFace> lstFaces;
                    // The third argument is 800 / (1d * 100000) = 0.008. The 1d factor forces
                    // double arithmetic; plain integer division would give 0.
                    ReconhecimentoFacialHelper.GetFacesDaImagem(imagem.Value.Item2, out lstFaces, 800 / (1d * 100000));
                    // Images with no detected face are skipped, so their key appears in neither
                    // dictionary. When several faces are found, only index 0 is kept.
                    if (lstFaces.Count > 0)
                    {
                        faces.Add(imagem.Key, lstFaces[0]);

                        // The same FotoFace instance is stored in both dictionaries. Setting
                        // ObjetoID here, after the Add into faces, therefore also changes the
                        // entry already held in faces.
                        lstFaces[0].ObjetoID = imagem.Value.Item1;
                        facesEntidades.Add(imagem.Key, lstFaces[0]);
                    }

                    progresso++;

                    // ReportProgress is safe from this thread because the worker marshals
                    // ProgressChanged back to the UI thread.
                    workerFaces.ReportProgress(progresso, Lang.Label("Processando_faces_P0_de_P1", progresso, imagens.Count));
                }

                // Both writes run only after the loop finishes. An exception on any image ends the
                // loop, skips both writes and falls into the catch below.
                FotoFaceBO.AlterarFaces(faces, App.ConfiguracaoCaseboard.Conexao);
                EntidadeBO.AlterarFotoFaceDasEntidades(facesEntidades, App.Modelo, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                // This method runs off the UI thread, so the message box is raised through the
                // application dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(Lang.Message("Faces_reprocessadas_com_sucesso"), MessageBoxImagem.Happy);
                });
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }
        #endregion

        /// <summary>
        /// Sums the user's workflow notifications and, for administrators only, the unread new-case
        /// requests, then updates the case-manager tile badge. Example: 3 notifications plus 2
        /// unread requests for an administrator shows a visible badge reading 5. A total of 0 hides
        /// the badge. With no logged-in user nothing changes.
        /// </summary>
        private void CarregarQuantidadeDeNotificacoesWorkFlow()
        {
            if (App.UsuarioLogado != null)
            {
                //Carrega as Notificações
                var notificacoes = Caseboard.BLL.WorkFlowBO.GetTotalDeNotificacoesDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

                if (App.UsuarioLogado.Administrador)
                {
                    var notificacoesSolicitacaoNovoCaso = Caseboard.BLL.WorkFlowBO.GetSolicitacoesNaoLidasWorkFlow(App.ConfiguracaoCaseboard.Conexao);
                    notificacoes += notificacoesSolicitacaoNovoCaso;
                }

                if (notificacoes != 0)
                {
                    btnGestorDeCasos.brdNotificacao.Visibility = Visibility.Visible;
                    btnGestorDeCasos.tbQuantidade.Text = notificacoes.ToString();
                }
                else
                {
                    btnGestorDeCasos.brdNotificacao.Visibility = Visibility.Collapsed;
                    btnGestorDeCasos.tbQuantidade.Text = "0";
                }
            }
        }

        /// <summary>
        /// Updates the shared-intelligence tile badge with the colab notification count. It follows
        /// the same visible/collapsed rule as the workflow badge.
        /// </summary>
        public void CarregarQuantidadeDeNotificacoesColab(UsuarioColab usuarioColab = null)
        {
            if (App.UsuarioLogado != null)
            {
                // An unreachable colab server ends the method silently and leaves the badge as it
                // was.
                if (!Caseboard.BLL.ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoColab))
                {
                    return;
                }

                // A caller may pass the active colab user. Otherwise that user is looked up from
                // the licence-bank licence ID and the logged-in user.
                if (usuarioColab == null)
                {
                    var colaborativo = new RegistroServidorLicencaHelper();
                    var licenca = colaborativo.GetLicencaBancoDeLicencas();
                    usuarioColab = ColabHelper.GetUsuarioColabAtivo(licenca.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);
                }

                // If no active colab user exists even after the lookup, the badge is left
                // untouched.
                if (usuarioColab != null)
                {
                    var notificacoes = ColabBO.GetQuantidadeDeNotificacoesColab(usuarioColab.ID, App.ConfiguracaoCaseboard.ConexaoColab);

                    if (notificacoes != 0)
                    {
                        btnBaseDeInteligenciaCompartilhada.brdNotificacao.Visibility = Visibility.Visible;
                        btnBaseDeInteligenciaCompartilhada.tbQuantidade.Text = notificacoes.ToString();
                    }
                    else
                    {
                        btnBaseDeInteligenciaCompartilhada.brdNotificacao.Visibility = Visibility.Collapsed;
                        btnBaseDeInteligenciaCompartilhada.tbQuantidade.Text = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Returns true unconditionally, so ChromelessWindow_Loaded always takes its start-up path
        /// and never reaches its Shutdown branch.
        /// </summary>
        public bool ValidarRegraDeAbertura()
        {
            return true;
        }

        /// <summary>
        /// Returns false only when the licence server is configured and reachable and it reports
        /// the offline licence as no longer valid; the user is told before the false is returned. A
        /// missing licence-server or main connection, or an unreachable server, all return true.
        /// </summary>
        private bool VerificaSeLicencaOfflineEhValida()
        {
            if (App.ConfiguracaoCaseboard.ConexaoServidorLicencas == null)
            {
                return true;
            }

            if (App.ConfiguracaoCaseboard.Conexao == null)
            {
                return true;
            }

            if (ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoServidorLicencas))
            {
                var servidorLicenca = new RegistroServidorLicencaHelper();

                if (!servidorLicenca.ValidaLicencaOffLine(App.ConfiguracaoCaseboard.LicencaOffline))
                {
                    CbMessageBox.Show(Lang.Message("Sua_licenca_offline_foi_excluida"), MessageBoxImagem.Informacao);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True while the licence-bank licence's DataValidade is not earlier than the current local
        /// time; an exactly equal time still counts as valid.
        /// </summary>
        private bool VerificarValidadeDaLicenca()
        {
            var servidorLicenca = new RegistroServidorLicencaHelper();
            var licenca = servidorLicenca.GetLicencaBancoDeLicencas();
            if (licenca.DataValidade < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Claims or reuses a dynamic licence for the logged-in user. Every failing path shows a
        /// message and calls Application.Current.Shutdown before returning false. Callers shown
        /// here ignore the return value, so the shutdown is what actually ends the session. On
        /// success App.CodigoMaquina ends up matching the licence in use.
        /// </summary>
        private bool IniciarProcessoDeResgateDeLicencaDinamica()
        {
            // An offline licence with nobody logged in needs no dynamic licence. This check also
            // lets btnLogin_Click continue when the login dialog is dismissed under an offline
            // licence.
            if ((App.ConfiguracaoCaseboard.LicencaOffline != null && App.UsuarioLogado == null))
            {
                return true;
            }

            // All open dynamic-licence records are read once and reused below for the
            // duplicate-user check and for the per-group usage counts.
            var licenca = new LicencaDinamicaHelper();
            var licencasdinamicas = licenca.GetRegistros();

            // A non-null result means this machine already holds a record. The code adopts its
            // machine code, stamps the current login on it, saves it, stores it in
            // App.LicencaDinamica and returns without claiming a new one.
            var idLicenca = licenca.GetLicencaDinamica();
            if (idLicenca != null)
            {
                App.CodigoMaquina = idLicenca.CodigoMaquina;

                //Verifica se alguma licença aberta já possui o mesmo usuário
                var licencadinamica = licencasdinamicas.Where(x => x.Usuario == App.UsuarioLogado.Login && x.CodigoMaquina != App.CodigoMaquina).FirstOrDefault();
                // A record with the same login but a different machine code means this user is
                // active elsewhere. The user is cleared and the application shuts down.
                if (licencadinamica != null)
                {
                    CbMessageBox.Show(Lang.Message("O_usuario_ja_possui_uma_licenca_em_uso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    App.UsuarioLogado = null;
                    Application.Current.Shutdown();
                    return false;
                }

                // Saving the login on the record is what lets the duplicate-user check above find
                // this session from other machines.
                idLicenca.Usuario = App.UsuarioLogado.Login;
                licenca.AtualizarLicenca(idLicenca);

                App.LicencaDinamica = idLicenca;
                return true;
            }
            
            // No record for this machine, so a new licence must be claimed from the user's licence
            // group.
            var servidorLicenca = new RegistroServidorLicencaHelper();

            var lc = servidorLicenca.GetLicencaBancoDeLicencas();
            // Bank-wide totals used later: licences in the bank and active offline licences across
            // all groups.
            int totalLicencasBancoDeLicencas = lc.QuantidadeLicencas;
            int totalLicencasOffline = servidorLicenca.GetLicencasOfflineAtivas().Count();

           var grupoDeLicencas = servidorLicenca.GetGrupoDeLicencasDoUsuario(App.UsuarioLogado.UsuarioID);

            int licencasDisponiveisNoGrupo = 0;
            // Free licences in a group = group size − active offline licences in that group − open
            // dynamic licences in that group. Example: a group of 5 with 1 offline and 2 dynamic
            // in use leaves 2.
            if (grupoDeLicencas.Count() == 1)
            {
                licencasDisponiveisNoGrupo = grupoDeLicencas.FirstOrDefault().QuantidadeLicencas - (servidorLicenca.GetLicencasOfflineAtivas().Where(x => x.GrupoDeLicencaID == grupoDeLicencas.FirstOrDefault().GrupoID).Count()) - (licencasdinamicas.Where(x => x.GrupoDeLicencaID == grupoDeLicencas.FirstOrDefault().GrupoID).Count());
            }
            else
            {
                // With more than one group, only the group with the largest QuantidadeLicencas is
                // counted.
                var grupoDeLicenca = grupoDeLicencas.OrderByDescending(x => x.QuantidadeLicencas).FirstOrDefault();
                licencasDisponiveisNoGrupo = grupoDeLicenca.QuantidadeLicencas - (servidorLicenca.GetLicencasOfflineAtivas().Where(x => x.GrupoDeLicencaID == grupoDeLicenca.GrupoID).Count()) - (licencasdinamicas.Where(x => x.GrupoDeLicencaID == grupoDeLicenca.GrupoID).Count());
            }

            int totalLicencasDisponiveis = licencasDisponiveisNoGrupo;

            // Only a count of exactly zero takes this branch. A negative count falls through to
            // the bank-wide check in the else branch.
            if (totalLicencasDisponiveis == 0)
            {
                // A non-administrator cannot free a licence, so the application closes after the
                // message.
                if (!App.UsuarioLogado.Administrador)
                {
                    CbMessageBox.Show(Lang.Message("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Entre_em_contato_com_o_administrador_para_recuperar_uma_licenca"), MessageBoxImagem.Sorry);
                    Application.Current.Shutdown();
                    return false;
                }

                // An administrator may open the licence administrator modally. Even after freeing
                // a licence there, the application closes and must be reopened to claim it.
                if(MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Deseja_abrir_o_administrador_de_licencas_para_liberar_uma_licenca"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Sorry))
                {
                    new AdministradorLicencas().ShowDialog();
                    CbMessageBox.Show(Lang.Message("O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca"), MessageBoxImagem.Informacao);
                    App.UsuarioLogado = null;
                    Application.Current.Shutdown();
                    return false;
                }

                // Declining the offer also closes the application.
                Application.Current.Shutdown();
                return false;
            }
            else
            {
                // Bank-wide check: licences left after offline use must exceed the open dynamic
                // ones. Example: 10 in the bank with 3 offline leaves 7, so 7 open dynamic records
                // already exhaust the bank.
                if (totalLicencasBancoDeLicencas - totalLicencasOffline <= licencasdinamicas.Count())
                {
                    if (!App.UsuarioLogado.Administrador)
                    {
                        CbMessageBox.Show(Lang.Message("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Entre_em_contato_com_um_administrador_do_Caseboard_para_verificar_a_possibilidade_de_liberar_uma_licenca"), MessageBoxImagem.Sorry);
                        App.UsuarioLogado = null;
                        Application.Current.Shutdown();
                        return false;
                    }

                    if (CbMessageBox.Show(Lang.Message("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Deseja_abrir_o_Administrador_de_Licencas_para_liberar_uma_licenca"), Lang.Label("Caseboard"),  MessageBoxBotao.Confirmacao, MessageBoxImagem.Sorry) == MessageBoxResult.No)
                    {
                        Application.Current.Shutdown();
                        return false;
                    }

                    // Administrators who accept get the licence administrator with an explicit
                    // title and icon, and the application still closes afterwards.
                    var administradorLicencas = new AdministradorLicencas
                    {
                        TituloJanela = Lang.Label("Administrador_de_Licencas"),
                        IconeJanela = @"pack://application:,,,/Caseboard8;component/Images/IconesConfiguracoes/AdministrarLicencas.png"
                    };
                    administradorLicencas.ShowDialog();

                    CbMessageBox.Show(Lang.Message("O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca"), MessageBoxImagem.Informacao);
                    App.UsuarioLogado = null;
                    Application.Current.Shutdown();
                    return false;
                }


                // The bank is read again so that its tool list can be passed to
                // UsarLicencaDisponivel along with the user's groups.
                var bancolicencas = servidorLicenca.GetLicencaBancoDeLicencas();

                licenca.UsarLicencaDisponivel(grupoDeLicencas, bancolicencas.Ferramentas);
            }

            // This line reads App.LicencaDinamica, so the licence just claimed must be there by
            // now. The reuse branch returned earlier and never reaches this line.
            App.CodigoMaquina = App.LicencaDinamica.CodigoMaquina;

            return true;
        }

        /// <summary>
        /// Returns false when no licence-bank licence is found or when its ID is in the
        /// BlackListLicencas blocked keys; otherwise returns true.
        /// </summary>
        private bool ValidarServidorDeLicencas()
        {
            var blackList = new BlackListLicencas();
            var servidorLicenca = new RegistroServidorLicencaHelper();
            var idLicenca = servidorLicenca.GetLicencaBancoDeLicencas();

            if (idLicenca == null)
            {
                return false;
            }

            if (blackList.ChavesBloqueadas.Contains(idLicenca.ID))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the login dialog only when no user is logged in. After a successful login it
        /// claims a dynamic licence.
        /// </summary>
        private void VerificaSeUsuarioEstaLogado()
        {
            if (App.UsuarioLogado == null)
            {
                var login = new Login
                {
                    Owner = this
                };
                bool? result = login.ShowDialog();

                // Only an explicit false stops here. The exception's message is shown by the
                // calling tile handler's catch, which also skips opening the tool.
                if (result == false)
                {
                    throw new Exception(Lang.Message("Login_necessario_para_acessar_a_ferramenta"));
                }

                // The return value is ignored. If no licence can be had, the called method shuts
                // the application down itself.
                IniciarProcessoDeResgateDeLicencaDinamica();
            }
        }

        /// <summary>
        /// Throws with a localised message for non-administrators, and the caller's catch displays
        /// it. App.UsuarioLogado is read without a null test, so the call sites run
        /// VerificaSeUsuarioEstaLogado first.
        /// </summary>
        private void VerificaSeUsuarioLogadoEAdministrador()
        {
            if (App.UsuarioLogado.Administrador == false)
            {
                throw new Exception(Lang.Message("Desculpe_você_precisa_ter_perfil_de_administrador_para_acessar_essa_ferramenta"));
            }
        }

        /// <summary>
        /// Non-throwing form of the administrator test; it also assumes App.UsuarioLogado is set.
        /// </summary>
        private bool VerificaSeUsuarioEAdministrador()
        {
            if (App.UsuarioLogado.Administrador == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reconciles a social-networks capture file found at the default path with the
        /// configuration. If the file is missing, nothing happens.
        /// </summary>
        private void VerificaConfiguracaoRedesSociais()
        {
            if (!System.IO.File.Exists(App.CaminhoDefaultArquivoRedesSociais))
            {
                return;
            }

            // When a path is already configured, it is only realigned to the default path and the
            // user is never prompted.
            if (!String.IsNullOrEmpty(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path))
            {
                if (App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path != App.CaminhoDefaultArquivoRedesSociais)
                {
                    App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path = App.CaminhoDefaultArquivoRedesSociais;
                }

                return;
            }

            // Nothing is configured yet. The user can link the file, or else confirm discarding
            // it. Answering No to both prompts leaves the file on disk and unlinked.
            if (CbMessageBox.Show(Lang.Message("Foi_encontrado_um_arquivo_com_capturas_de_Redes_Sociais_porem_nao_esta_vinculado_a_suas_configuracoes_Caseboard_Deseja_vincular_o_arquivo"), Lang.Label("Redes_Sociais"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
            {
                if (CbMessageBox.Show(Lang.Message("O_arquivo_encontrado_sera_descartado_Deseja_prosseguir"), Lang.Label("Redes_Sociais"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso) == MessageBoxResult.No)
                {
                    return;
                }

                // The second confirmation was accepted, so the capture file is deleted from disk.
                System.IO.File.Delete(App.CaminhoDefaultArquivoRedesSociais);

                return;
            }

            // Linking replaces the whole BancoTemporarioRedesSociais object with a new one
            // pointing at the default path.
            var bancoTemporario = new BancoTemporario();
            bancoTemporario.Path = App.CaminhoDefaultArquivoRedesSociais;

            App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais = bancoTemporario;

            return;
        }

        /// <summary>
        /// Opens link analysis with no licence or login check. Its owner is the application's main
        /// window, not this window.
        /// </summary>
        private void btnAnaliseVinculo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var analise = new AnaliseDeVinculos
                {
                    Owner = Application.Current.MainWindow
                };
                analise.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Typical tile handler: a false licence check returns with no message from this code, and
        /// any exception while building or showing the window is reported in a message box. The map
        /// opens with null data arguments and an empty file path.
        /// </summary>
        private void btnMapa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa))
                {
                    return;
                }

                var mapa = new MapaMain(null, null, null, "")
                {
                    Owner = this
                };
                mapa.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnGraficos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico))
                {
                    return;
                }

                // Charts start from empty entity and link lists.
                var graficoMain = new GraficoMain(new List<Entidade>(), new List<Ligacao>())
                {
                    Owner = this
                };
                graficoMain.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnExploradorCelular_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ExploradorCelular))
                {
                    return;
                }

                var exploradorCelular = new ExploradorCelular
                {
                    Owner = this
                };
                exploradorCelular.Show();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnPadroesTemporais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The licence check runs before the login check, so an unlicensed tool never
                // prompts for login.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                var padroesTemporais = new PadroesTemporais
                {
                    Owner = this
                };
                padroesTemporais.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnRedesSociais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.RedesSociais))
                {
                    return;
                }

                // Login comes before the social-networks file check, so the link/discard prompts
                // appear only once a user is logged in.
                VerificaSeUsuarioEstaLogado();
                VerificaConfiguracaoRedesSociais();

                var redesSociais = new RedesSociaisExplorador
                {
                    Owner = this
                };
                redesSociais.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Reconhecimento Facial
        /// </summary>
        private void btnReconhecimentoFacial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();

                // Face recognition receives its title, colour resource, icon and header key
                // explicitly. If the colour resource is missing or is not a SolidColorBrush,
                // CorJanela is set to null.
                var ucExploradorFace = new ReconhecimentoFacialMain(null)
                {
                    TituloJanela = "Reconhecimento Facial",
                    CorJanela = Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush,
                    IconeJanela = @"pack://application:,,,/Caseboard8;component/Images/IconesFerramentas/ReconhecimentoFacial.png",
                    Topo = "Topo_Reconhecimento_Facial",
                    Owner = this
                };

                ucExploradorFace.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnReconhecimentoDeDigital_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoDigitais))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                // Same pattern as face recognition: licence, then login, then a null argument to
                // the constructor.
                var ucExploradorDigitais = new ReconhecimentoDigitaisMain(null)
                {
                    Owner = this
                };
                ucExploradorDigitais.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnConjuntos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos))
                {
                    return;
                }


                // Sets are licensed but need no login; -1 and null go to the constructor as they
                // stand.
                var conjuntos = new Conjuntos(-1, null)
                {
                    Owner = this
                };
                conjuntos.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSimba_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Simba))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                // Two guards before opening: a SIMBA server must be configured, and a test
                // connection to it must succeed. Each failure shows its own message and returns.
                if (string.IsNullOrEmpty(App.ConfiguracaoCaseboard.ConexaoSimba.Servidor))
                {
                    CbMessageBox.Show(Lang.Message("Nao_ha_uma_conexao_SIMBA_configurada_Configure_uma_conexao_com_um_servidor_SIMBA_para_usar_a_ferramenta_ML"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                if (!ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoSimba))
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_estabelecer_uma_conexao_com_uma_base_SIMBA_Verifique_suas_configuracoes_de_conexao_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                var simba = new Simba()
                {
                    Owner = this
                };

                simba.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only shows a localised "in development" message; it opens no window.
        /// </summary>
        private void btnSittel_Click(object sender, RoutedEventArgs e)
        {
            CbMessageBox.Show(Lang.Message("Em_desenvolvimento"), MessageBoxImagem.Sorry);
        }

        private void btnPesquisaVisual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The visual searches and the quick database search need a login but have no
                // licence check.
                VerificaSeUsuarioEstaLogado();
                var correlacoes = new PesquisaVisual(null, null)
                {
                    Owner = this
                };
                correlacoes.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnPesquisaVisualPontuada_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                var correlacoes = new PesquisaVisualPontuada(null, null)
                {
                    Owner = this
                };
                correlacoes.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnPesquisaRapidaBanco_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                var pesquisaRapida = new PesquisaRapida(null)
                {
                    Owner = this
                };
                pesquisaRapida.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnPesquisaIntegradaWebService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The web-service search and data enrichment open with no licence or login check.
                var pesquisaWebService = new PesquisaWebServicesMain
                {
                    Owner = this
                };
                pesquisaWebService.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEnriquecimentoDeDados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var enriquecimentoDeDados = new EnriquecimentoDeDados(null)
                {
                    Owner = this
                };
                enriquecimentoDeDados.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnPesquisaEmArquivos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaEmArquivos))
                {
                    return;
                }

                // File search is licence-checked but needs no login.
                var correlacoes = new PesquisaEmArquivos(null)
                {
                    Owner = this
                };
                correlacoes.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnPesquisaWeb_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaWeb))
                {
                    return;
                }

                var pesquisaWeb = new PesquisaWeb(null)
                {
                    Owner = this
                };
                pesquisaWeb.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnImportarDados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Importador))
                {
                    return;
                }

                // The importer is shown without an owner, so it is not tied to this window.
                var importadorComCompleter = new Importador(null, null);
                importadorComCompleter.Show();

                // Forces a full blocking collection, waits for pending finalizers, then collects
                // again so that objects released by those finalizers are reclaimed as well.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCadastroRapido_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.CadastroRapido))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                var cadastroRapido = new CadastroRapido()
                {
                    Owner = this
                };
                cadastroRapido.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the case manager. Administrators get the dashboard and other users get their own
        /// workflow view.
        /// </summary>
        private void btnGestorDeCasos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Workflow))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();

                // The data model must contain a default item whose Provedor is exactly "Gestor de
                // Caso"; otherwise the user is warned and nothing opens.
                if ((App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso")) == null)
                {
                    CbMessageBox.Show(Lang.Message("Seu_modelo_de_dados_atual_nao_possui_o_item_padrao_de_Gestor_de_Caso_configurado_Configure_este_item_padrao_no_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), MessageBoxImagem.Aviso);
                    return;
                }

                if (VerificaSeUsuarioEAdministrador())
                {
                    var dashboard = new DashBoardWorkFlow
                    {
                        Owner = this
                    };
                    dashboard.Show();
                }
                else
                {
                    var usuarioWorkFlow = new UsuarioWorkFlow
                    {
                        Owner = this
                    };
                    usuarioWorkFlow.Show();
                }

                // The windows above are non-modal, so the badge is refreshed as soon as the tool
                // opens, not when it closes.
                CarregarQuantidadeDeNotificacoesWorkFlow();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnBaseDeInteligenciaCompartilhada_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Colab))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();

                // Shared intelligence opens with an empty initialiser and no owner.
                var colab = new CaseboardColab
                {

                };

                colab.Show();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnExploradorCaseboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();

                // The Caseboard explorer is modal: ShowDialog blocks this handler until the
                // explorer closes. It needs a login but no licence check.
                var bancoTemporario = new ExploradorCaseboard(Ferramenta.ExploradorCaseboard, true, true)
                {
                    TituloJanela = Lang.Label("Explorador_Caseboard"),
                    Owner = this
                };
                bancoTemporario.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnBancoTemporario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Temporary-database administration is gated on the PadroesTemporais licence flag,
                // the same flag as the temporal-patterns tile.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                var bancoTemporario = new BancoTemporarioAdministrar
                {
                    Owner = this
                };
                bancoTemporario.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSumario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                var sumario = new SumarioEntidadesLigacoes
                {
                    Owner = this
                };
                sumario.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        private void btnLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                // The administrator check follows the login check because it reads
                // App.UsuarioLogado without testing for null.
                VerificaSeUsuarioLogadoEAdministrador();
                var log = new LogAdministrar
                {
                    Owner = this
                };
                log.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Toggles the session. With nobody logged in it shows the login dialog and claims a
        /// licence. Otherwise it confirms, closes the tools, releases the licence and logs out.
        /// Both paths then refresh the notification badges.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.UsuarioLogado == null)
                {
                    var login = new Login
                    {
                        Owner = this
                    };
                    login.ShowDialog();

                    //Se a janela for fechada sem o login e não possuir licença offline o programa será fechado
                    if ((login.DialogResult == false) && (App.ConfiguracaoCaseboard.LicencaOffline == null))
                    {
                        Application.Current.Shutdown();
                        return;
                    }

                    // Reached after a successful login, or after a dismissed dialog under an
                    // offline licence. In the second case the licence method's first check returns
                    // at once because no user is set.
                    IniciarProcessoDeResgateDeLicencaDinamica();
                }
                else
                {
                    if (CbMessageBox.Show(Lang.Message("Deseja_desconectar"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso) == MessageBoxResult.No)
                    {
                        return;
                    }

                    // Order on logout: close every tool window, release the dynamic licence, then
                    // clear the user.
                    App.FecharTodasAsFerramentasCaseboard();

                    //Finalizar o uso da licença
                    var licencaHelper = new LicencaDinamicaHelper();
                    licencaHelper.FinalizarUsoLicenca();

                    App.UsuarioLogado = null;

                    if (App.ConfiguracaoCaseboard.LicencaOffline == null)
                    {
                        // Without an offline licence the handler calls itself to force a new
                        // login. App.UsuarioLogado is now null, so the nested call takes the login
                        // branch and cannot reach this line again.
                        btnLogin_Click(new object(), new RoutedEventArgs());        
                    }
                }

                // Badges are refreshed after either branch. The colab badge is refreshed only when
                // a colab server name is configured.
                CarregarQuantidadeDeNotificacoesWorkFlow();

                if(App.ConfiguracaoCaseboard.ConexaoColab != null && !String.IsNullOrEmpty(App.ConfiguracaoCaseboard.ConexaoColab.Servidor))
                {
                    CarregarQuantidadeDeNotificacoesColab();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnGruposEUsuarios_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                VerificaSeUsuarioLogadoEAdministrador();
                var usuarioEGrupos = new AdministrarUsuariosEGrupos
                {
                    Owner = this
                };
                // User and group administration is modal and requires an administrator.
                usuarioEGrupos.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfigurarBasesCaseboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();

                var configuracaoBase = new ConfigurarBancosDeDados("");
                configuracaoBase.Owner = Application.Current.MainWindow;
                // Owner is assigned twice; the second assignment wins, so this window owns the
                // database configuration. The empty string goes to the constructor, where opening
                // a .cbc file instead passes that file's path.
                configuracaoBase.Owner = this;
                configuracaoBase.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnIntegrarBasesDeDados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ConfiguracaoBasesIntegradas))
                {
                    return;
                }

                VerificaSeUsuarioEstaLogado();
                var integracao = new ConfiguradorBasesIntegradas(null)
                {
                    Owner = this
                };

                // The inner catch handles failures from Show, and the outer catch handles failures
                // in the checks and the constructor; both display the same way.
                try
                {
                    integracao.Show();
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfigurarWebServices_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Web-service and web-proxy configuration open with no licence or login check.
                var integracaoWebApi = new WebServicesMain(null)
                {
                    Owner = this
                };
                integracaoWebApi.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfigurarWebProxy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var webProxy = new ConfigurarWebProxy
                {
                    Owner = this
                };
                webProxy.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnAdministrarLicencas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VerificaSeUsuarioEstaLogado();
                VerificaSeUsuarioLogadoEAdministrador();

                // The licence administrator opens maximised and non-modal, owned by the
                // application's main window.
                var administradorLicencas = new AdministradorLicencas
                {
                    Owner = Application.Current.MainWindow,
                    WindowState = WindowState.Maximized
                };
                administradorLicencas.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Maps the selected item's Name to a theme; tema1 to tema6 are recognised, and any other
        /// name falls back to ColorBlue. It then repaints the background and tiles and saves the
        /// configuration, so the choice persists.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((ComboBoxItem)cbTemas.SelectedItem).Name)
            {
                case "tema1":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.ColorBlue;
                    break;

                case "tema2":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.AllBlue;
                    break;

                case "tema3":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.LightColor;
                    break;

                case "tema4":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.LightBlue;
                    break;

                case "tema5":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.LightGray;
                    break;

                case "tema6":
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.WindowColors;
                    break;

                default:
                    App.ConfiguracaoCaseboard.TemaCaseboardSelecionado = TemaCaseboard.ColorBlue;
                    break;
            }

            AplicarTemaBackground();
            AplicarTemaBackgroundBotoes();

            App.SalvarArquivoConfiguracao();
        }

        /// <summary>
        /// ColorBlue and AllBlue use dark backgrounds with the negative logo. Every other theme
        /// uses the third background with the standard logo. Themes are compared by their Value.
        /// </summary>
        private void AplicarTemaBackground()
        {
            if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.ColorBlue.Value)
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Imagens/MainBackground/Background1.jpg"));

                imgLogo.Source = Application.Current.Resources["LogoCaseboard8_Negativa"] as ImageSource;
            }
            else if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.AllBlue.Value)
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Imagens/MainBackground/Background2.jpg"));

                imgLogo.Source = Application.Current.Resources["LogoCaseboard8_Negativa"] as ImageSource;
            }
            else
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Imagens/MainBackground/Background3.jpg"));

                imgLogo.Source = Application.Current.Resources["LogoCaseboard8"] as ImageSource;
            }
        }

        /// <summary>
        /// Repaints every tile and the three section labels for the current theme. ColorBlue and
        /// LightColor share one multi-shade palette, AllBlue and LightBlue use one or two shades,
        /// WindowColors uses per-tool resources, and every other theme, LightGray included, is
        /// grey.
        /// </summary>
        private void AplicarTemaBackgroundBotoes()
        {
            if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.ColorBlue.Value ||
                App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.LightColor.Value)
            {
                var bc = new System.Windows.Media.BrushConverter();
                btnAnaliseVinculo.Background = (Brush)bc.ConvertFrom("#07345d");
                btnMapa.Background = (Brush)bc.ConvertFrom("#07345d");
                btnGraficos.Background = (Brush)bc.ConvertFrom("#07345d");

                btnExploradorCelular.Background = (Brush)bc.ConvertFrom("#076184");
                btnPadroesTemporais.Background = (Brush)bc.ConvertFrom("#076184");
                btnRedesSociais.Background = (Brush)bc.ConvertFrom("#076184");

                btnReconhecimentoFacial.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnReconhecimentoDeDigital.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnConjuntos.Background = (Brush)bc.ConvertFrom("#0992b2");

                btnSimba.Background = (Brush)bc.ConvertFrom("#0c9eda");
                btnSittel.Background = (Brush)bc.ConvertFrom("#0c9eda");

                btnPesquisaVisual.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnPesquisaVisualPontuada.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnPesquisaRapidaBanco.Background = (Brush)bc.ConvertFrom("#0992b2");

                btnPesquisaIntegradaWebService.Background = (Brush)bc.ConvertFrom("#076184");
                btnEnriquecimentoDeDados.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaEmArquivos.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaWeb.Background = (Brush)bc.ConvertFrom("#07345d");

                btnImportarDados.Background = (Brush)bc.ConvertFrom("#07345d");
                btnCadastroRapido.Background = (Brush)bc.ConvertFrom("#07345d");

                btnGestorDeCasos.Background = (Brush)bc.ConvertFrom("#076184");
                btnBaseDeInteligenciaCompartilhada.Background = (Brush)bc.ConvertFrom("#076184");

                btnBancoTemporario.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnExploradorCaseboard.Background = (Brush)bc.ConvertFrom("#0992b2");
                btnSumario.Background = (Brush)bc.ConvertFrom("#0c9eda");
                btnLog.Background = (Brush)bc.ConvertFrom("#0c9eda");

                // Within the shared palette, only ColorBlue gets white section labels; LightColor
                // gets dark labels.
                if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.ColorBlue.Value)
                {
                    lbFerramentasAnalise.Foreground = Brushes.White;
                    lbPesquisas.Foreground = Brushes.White;
                    lbFerramentas.Foreground = Brushes.White;
                }
                else
                {
                    lbFerramentasAnalise.Foreground = (Brush)bc.ConvertFrom("#394e63");
                    lbPesquisas.Foreground = (Brush)bc.ConvertFrom("#394e63");
                    lbFerramentas.Foreground = (Brush)bc.ConvertFrom("#394e63");
                }
            }
            else if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.AllBlue.Value)
            {
                var bc = new System.Windows.Media.BrushConverter();
                btnAnaliseVinculo.Background = (Brush)bc.ConvertFrom("#076184");
                btnMapa.Background = (Brush)bc.ConvertFrom("#076184");
                btnGraficos.Background = (Brush)bc.ConvertFrom("#076184");
                btnRedesSociais.Background = (Brush)bc.ConvertFrom("#076184");

                btnReconhecimentoFacial.Background = (Brush)bc.ConvertFrom("#076184");
                btnReconhecimentoDeDigital.Background = (Brush)bc.ConvertFrom("#076184");
                btnPadroesTemporais.Background = (Brush)bc.ConvertFrom("#076184");
                btnConjuntos.Background = (Brush)bc.ConvertFrom("#076184");

                btnSimba.Background = (Brush)bc.ConvertFrom("#076184");
                btnSittel.Background = (Brush)bc.ConvertFrom("#076184");
                btnExploradorCelular.Background = (Brush)bc.ConvertFrom("#076184");

                btnPesquisaVisual.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaVisualPontuada.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaRapidaBanco.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaIntegradaWebService.Background = (Brush)bc.ConvertFrom("#076184");
                btnEnriquecimentoDeDados.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaEmArquivos.Background = (Brush)bc.ConvertFrom("#076184");
                btnPesquisaWeb.Background = (Brush)bc.ConvertFrom("#076184");

                btnImportarDados.Background = (Brush)bc.ConvertFrom("#076184");
                btnCadastroRapido.Background = (Brush)bc.ConvertFrom("#076184");

                btnGestorDeCasos.Background = (Brush)bc.ConvertFrom("#076184");
                btnBaseDeInteligenciaCompartilhada.Background = (Brush)bc.ConvertFrom("#076184");

                btnBancoTemporario.Background = (Brush)bc.ConvertFrom("#076184");
                btnExploradorCaseboard.Background = (Brush)bc.ConvertFrom("#076184");
                btnSumario.Background = (Brush)bc.ConvertFrom("#076184");
                btnLog.Background = (Brush)bc.ConvertFrom("#076184");

                lbFerramentasAnalise.Foreground = Brushes.White;
                lbPesquisas.Foreground = Brushes.White;
                lbFerramentas.Foreground = Brushes.White;
            }
            else if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.LightBlue.Value)
            {
                var bc = new System.Windows.Media.BrushConverter();
                btnAnaliseVinculo.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnMapa.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnGraficos.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnRedesSociais.Background = (Brush)bc.ConvertFrom("#2471a3");


                btnReconhecimentoFacial.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnReconhecimentoDeDigital.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnPadroesTemporais.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnConjuntos.Background = (Brush)bc.ConvertFrom("#2471a3");

                btnSimba.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnSittel.Background = (Brush)bc.ConvertFrom("#2471a3");
                btnExploradorCelular.Background = (Brush)bc.ConvertFrom("#2471a3");

                btnPesquisaVisual.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnPesquisaVisualPontuada.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnPesquisaRapidaBanco.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnPesquisaIntegradaWebService.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnEnriquecimentoDeDados.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnPesquisaEmArquivos.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnPesquisaWeb.Background = (Brush)bc.ConvertFrom("#1f618d");

                btnImportarDados.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnCadastroRapido.Background = (Brush)bc.ConvertFrom("#1f618d");

                btnGestorDeCasos.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnBaseDeInteligenciaCompartilhada.Background = (Brush)bc.ConvertFrom("#1f618d");

                btnBancoTemporario.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnExploradorCaseboard.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnSumario.Background = (Brush)bc.ConvertFrom("#1f618d");
                btnLog.Background = (Brush)bc.ConvertFrom("#1f618d");

                lbFerramentasAnalise.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbPesquisas.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbFerramentas.Foreground = (Brush)bc.ConvertFrom("#394e63");
            }
            else if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.WindowColors.Value)
            {
                var bc = new System.Windows.Media.BrushConverter();

                // Each brush is taken from application resources. "as SolidColorBrush" gives null
                // for a missing key or another brush type, which leaves that tile with no
                // background.
                btnAnaliseVinculo.Background = Application.Current.Resources["CorAnaliseVinculos"] as SolidColorBrush;
                btnMapa.Background = Application.Current.Resources["CorMapa"] as SolidColorBrush;
                btnGraficos.Background = Application.Current.Resources["CorGrafico"] as SolidColorBrush;

                btnExploradorCelular.Background = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
                btnPadroesTemporais.Background = Application.Current.Resources["CorPadroesTemporais"] as SolidColorBrush;
                btnRedesSociais.Background = Application.Current.Resources["CorRedesSociais"] as SolidColorBrush;

                btnReconhecimentoFacial.Background = Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;
                btnReconhecimentoDeDigital.Background = Application.Current.Resources["CorReconhecimentoDigital"] as SolidColorBrush;
                btnConjuntos.Background = Application.Current.Resources["CorConjuntos"] as SolidColorBrush;

                btnSimba.Background = Application.Current.Resources["CorSimba"] as SolidColorBrush;
                btnSittel.Background = Application.Current.Resources["CorSittel"] as SolidColorBrush;
                btnPesquisaVisual.Background = Application.Current.Resources["CorPesquisaVisual"] as SolidColorBrush;
                btnPesquisaVisualPontuada.Background = Application.Current.Resources["CorPesquisaVisualPontuada"] as SolidColorBrush;
                btnPesquisaRapidaBanco.Background = Application.Current.Resources["CorPesquisaRapida"] as SolidColorBrush;

                btnPesquisaIntegradaWebService.Background = Application.Current.Resources["CorPesquisaWebServices"] as SolidColorBrush;
                btnEnriquecimentoDeDados.Background = Application.Current.Resources["CorPesquisaEnriquecimentoDeDados"] as SolidColorBrush;
                btnPesquisaEmArquivos.Background = Application.Current.Resources["CorPesquisasEmArquivos"] as SolidColorBrush;
                btnPesquisaWeb.Background = Application.Current.Resources["CorPesquisaWeb"] as SolidColorBrush;

                btnImportarDados.Background = Application.Current.Resources["CorImportador"] as SolidColorBrush;
                btnCadastroRapido.Background = Application.Current.Resources["CorCadastroRapido"] as SolidColorBrush;

                btnGestorDeCasos.Background = Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
                btnBaseDeInteligenciaCompartilhada.Background = Application.Current.Resources["CorInteligenciaCompartilhada"] as SolidColorBrush;

                btnBancoTemporario.Background = Application.Current.Resources["CorBancoTemporario"] as SolidColorBrush;
                btnExploradorCaseboard.Background = Application.Current.Resources["CorExploradorCaseboard"] as SolidColorBrush;
                btnSumario.Background = Application.Current.Resources["CorSumario"] as SolidColorBrush;
                btnLog.Background = Application.Current.Resources["CorLog"] as SolidColorBrush;

                lbFerramentasAnalise.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbPesquisas.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbFerramentas.Foreground = (Brush)bc.ConvertFrom("#394e63");
            }
            else
            {
                // Fallback branch for any theme not matched above, including LightGray.
                var bc = new System.Windows.Media.BrushConverter();
                btnAnaliseVinculo.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnMapa.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnGraficos.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnRedesSociais.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnReconhecimentoFacial.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnReconhecimentoDeDigital.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPadroesTemporais.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnConjuntos.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnSimba.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnSittel.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnExploradorCelular.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPesquisaVisual.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPesquisaVisualPontuada.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPesquisaRapidaBanco.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnPesquisaIntegradaWebService.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnEnriquecimentoDeDados.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPesquisaEmArquivos.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnPesquisaWeb.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnImportarDados.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnCadastroRapido.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnGestorDeCasos.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnBaseDeInteligenciaCompartilhada.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                btnBancoTemporario.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnExploradorCaseboard.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnSumario.Background = (Brush)bc.ConvertFrom("#5d6d7e");
                btnLog.Background = (Brush)bc.ConvertFrom("#5d6d7e");

                lbFerramentasAnalise.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbPesquisas.Foreground = (Brush)bc.ConvertFrom("#394e63");
                lbFerramentas.Foreground = (Brush)bc.ConvertFrom("#394e63");
            }
        }

        /// <summary>
        /// Swaps the theme combo's icon for its hover image; the icon is located by
        /// RetornaImagemComboBox.
        /// </summary>
        private void CbTemas_MouseEnter(object sender, MouseEventArgs e)
        {
            RetornaImagemComboBox().Source = Application.Current.Resources["Config_Temas_Hover"] as ImageSource;
        }

        private void CbTemas_MouseLeave(object sender, MouseEventArgs e)
        {
            RetornaImagemComboBox().Source = Application.Current.Resources["Config_Temas"] as ImageSource;
        }

        /// <summary>
        /// Walks exactly four levels of cbTemas' visual tree and returns the last Image found at
        /// the fourth level. If none is found, it returns a new Image that is not in the tree, so
        /// setting its Source has no visible effect.
        /// </summary>
        private Image RetornaImagemComboBox()
        {
            var image = new Image();

            DependencyObject popup, comboBoxItem, contentPresenter;
            var countPopup = VisualTreeHelper.GetChildrenCount(cbTemas);
            for (int i = 0; i < countPopup; i++)
            {
                popup = VisualTreeHelper.GetChild(cbTemas, i);
                var count2 = VisualTreeHelper.GetChildrenCount(popup);
                for (int j = 0; j < count2; j++)
                {
                    comboBoxItem = VisualTreeHelper.GetChild(popup, j);
                    var count3 = VisualTreeHelper.GetChildrenCount(comboBoxItem);
                    for (int k = 0; k < count3; k++)
                    {
                        contentPresenter = VisualTreeHelper.GetChild(comboBoxItem, k);
                        var count4 = VisualTreeHelper.GetChildrenCount(contentPresenter);
                        for (int l = 0; l < count4; l++)
                        {
                            var text = VisualTreeHelper.GetChild(contentPresenter, l);
                            // The exact full type name is compared, so subclasses of Image do not
                            // match.
                            if (text.GetType().ToString() == "System.Windows.Controls.Image")
                            {
                                image = (Image)text;
                            }
                        }
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Opens the file given at start-up with the tool chosen by its extension.
        /// </summary>
        private void CarregarDadosDoArquivoAberto()
        {
            var arquivoInfo = new System.IO.FileInfo(App.CaminhoArquivoAbertura);

            // FileInfo.Extension includes the dot, and a string switch is case-sensitive. For
            // example, "caso.CBB" reaches the default branch.
            switch (arquivoInfo.Extension)
            {
                case ".cbb":
                    // A .cbb file's bytes are decoded as UTF-8, decrypted, parsed as JSON and
                    // handed to link analysis together with the file info.
                    var jsonArquivo = Newtonsoft.Json.Linq.JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(arquivoInfo.FullName)), "CHAVE_ARQUIVO_CBB"));
                    var analise = new AnaliseDeVinculos(jsonArquivo, arquivoInfo);
                    analise.Show();
                    break;

                case ".cbc":
                    // A .cbc file is shown in the database configuration window only after the
                    // user agrees.
                    var result = CbMessageBox.Show(Lang.Message("Voce_esta_abrindo_um_arquivo_de_configuracao_de_conexao_com_banco_de_dados_Caseboard_Deseja_visualizar_as_configuracoes_do_arquivo"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (result == MessageBoxResult.No)
                    {
                        return;
                    }

                    var configuracaoBase = new ConfigurarBancosDeDados(arquivoInfo.FullName);
                    configuracaoBase.Show();
                    break;

                case ".cbe":
                    // A .cbe file is read as text, decrypted, parsed as JSON and opened in the
                    // cellphone explorer with its path.
                    var jsonDecifradoCbe = Newtonsoft.Json.Linq.JObject.Parse(Crypto4sec.Decifrar(System.IO.File.ReadAllText(arquivoInfo.FullName), "<file-encryption-key>"));
                    var exploradorCelular = new ExploradorCelular(jsonDecifradoCbe, arquivoInfo.FullName);
                    exploradorCelular.Show();
                    break;

                case ".cbg":
                    var grafico = new GraficoMain(arquivoInfo.FullName);
                    grafico.Show();
                    break;

                case ".cbi":
                // Both .cbi and .cbli open the importer with the file path.
                case ".cbli":
                    var importadorComCompleter = new Importador(null, arquivoInfo.FullName);
                    importadorComCompleter.Show();
                    break;

                case ".cbm":
                    var mapa = new MapaMain(null, new List<Entidade>(), new List<Ligacao>(), arquivoInfo.FullName);
                    mapa.Show();
                    break;

                // A .cbbt extension is accepted but opens nothing.
                case ".cbbt":
                    break;

                default:
                    CbMessageBox.Show(Lang.Message("O_Caseboard_nao_reconhece_a_extensao_do_arquivo_P0_para_ser_aberto_pela_ferramenta", App.CaminhoArquivoAbertura), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    break;
            }
        }

        /// <summary>
        /// Start-up sequence. The theme is applied first, then any file passed at start-up is
        /// opened and the launcher minimised, then the badges, migrations and offline-licence check
        /// run. An exception in any step skips the remaining steps and shows one message.
        /// </summary>
        internal async void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                AplicarTemaBackground();
                AplicarTemaBackgroundBotoes();

                if (ValidarRegraDeAbertura())
                {
                    if (!String.IsNullOrEmpty(App.CaminhoArquivoAbertura))
                    {
                        CarregarDadosDoArquivoAberto();
                        WindowState = WindowState.Minimized;
                    }

                    CarregarQuantidadeDeNotificacoesWorkFlow();
                    GetParametroDeMigracaoDeArquivos();
                    GetParametroDeMigracaoDeFaces();
                    // The return value is not used; a failed validation only shows its message.
                    VerificaSeLicencaOfflineEhValida();
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #region Migracao Arquivos e Faces
        /// <summary>
        /// When the analysis server flags a file migration, the user is asked first. The migration
        /// runs synchronously on the UI thread, and the flag is cleared only after it finishes.
        /// </summary>
        private void GetParametroDeMigracaoDeArquivos()
        {
            if (ModeloBO.GetParametrosMigrarArquivos(App.ConfiguracaoCaseboard.ConexaoServidorAnalise))
            {
                var result = CbMessageBox.Show(Lang.Message("O_modelo_de_dados_atual_foi_migrado_de_uma_versao_anterior_do_Caseboard_e_precisa_migrar_os_arquivos_na_base_de_analise_Deseja_executar_a_migracao_dos_arquivos"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (result == MessageBoxResult.No)
                {
                    return;
                }

                EntidadeBO.MigrarArquivoParaEntidade(ArquivoBO.GetArquivos(App.ConfiguracaoCaseboard.ConexaoServidorAnalise), App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                ModeloBO.RemoverParametroArquivos(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                CbMessageBox.Show(Lang.Message("Arquivos_migrados_com_sucesso"), MessageBoxImagem.Happy);
            }
        }

        /// <summary>
        /// When the analysis server flags face reprocessing and the user agrees, this method shows
        /// and resets the progress bar, then starts the worker.
        /// </summary>
        private void GetParametroDeMigracaoDeFaces()
        {
            if (ModeloBO.GetParametroProcessarFaces(App.ConfiguracaoCaseboard.ConexaoServidorAnalise))
            {
                var result = CbMessageBox.Show(Lang.Message("O_modelo_de_dados_atual_foi_migrado_de_uma_versao_anterior_do_Caseboard_e_precisa_reprocessar_as_faces_gravadas_no_banco_Deseja_executar_o_processamento_de_faces"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (result == MessageBoxResult.No)
                {
                    return;
                }

                ucProgressBar.Visibility = Visibility.Visible;

                // Maximum is the face count on the analysis server, and Worker_ProgressChanged
                // adds one per processed image.
                ucProgressBar.progressBar.Maximum = FotoFaceBO.GetContagemDeFaces(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                ucProgressBar.progressBar.Progress = 0;
                ucProgressBar.progressBar.IsIndeterminate = false;

                // RunWorkerAsync returns at once, so Loaded continues with the offline-licence
                // check while faces are processed. It would throw InvalidOperationException if the
                // worker were already busy.
                workerFaces.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Synchronous form of the face reprocessing. On the calling thread and with no progress
        /// reporting, it stores the first detected face per image and updates only the face
        /// records, not the entities.
        /// </summary>
        private void IniciarReprocessamentoDeFaces()
        {
            Dictionary<int, FotoFace> faces = new Dictionary<int, FotoFace>();
            var imagens = FotoFaceBO.GetImagensParaReprocessar(App.ConfiguracaoCaseboard.Conexao);

            foreach (var imagem in imagens)
            {
                List<FotoFace> lstFaces;
                ReconhecimentoFacialHelper.GetFacesDaImagem(imagem.Value.Item2, out lstFaces, 800 / (1d * 100000));
                faces.Add(imagem.Key, lstFaces[0]);
            }

            FotoFaceBO.AlterarFaces(faces, App.ConfiguracaoCaseboard.Conexao);
        }
        #endregion

        /// <summary>
        /// On close, the dynamic licence is released if a user is still logged in. Any error is
        /// shown rather than thrown.
        /// </summary>
        private void ChromelessWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                if (App.UsuarioLogado != null)
                {
                    //Finalizar o uso da licença
                    var licencaHelper = new LicencaDinamicaHelper();
                    licencaHelper.FinalizarUsoLicenca();
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void comandoIcones_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var teste = new TesteResources();
            teste.Show();
        }

        /// <summary>
        /// Clamps the new horizontal offset to the range [0, ScrollableWidth]. Examples: an offset
        /// of 100 with distance −200 gives 0; with ScrollableWidth 500, an offset of 400 plus 200
        /// gives 500.
        /// </summary>
        private static double CalculateOffsetToScrollViewer(double distance, ScrollViewer scrollviewer)
        {
            double offset = scrollviewer.HorizontalOffset + distance;

            if (offset < 0)
            {
                offset = 0;
            }

            if (offset > scrollviewer.ScrollableWidth)
            {
                offset = scrollviewer.ScrollableWidth;
            }

            return offset;
        }

        /// <summary>
        /// With exactly Control held (Ctrl+Shift does not match), the wheel scrolls horizontally by
        /// 200 units: wheel up (positive Delta) goes left and wheel down goes right. Marking the
        /// event handled stops the normal vertical scroll.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    var sv = sender as ScrollViewer;

                    if (sv != null)
                    {
                        sv.ScrollToHorizontalOffset(e.Delta > 0 ? CalculateOffsetToScrollViewer(-200, sv) : CalculateOffsetToScrollViewer(200, sv));
                    }

                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
