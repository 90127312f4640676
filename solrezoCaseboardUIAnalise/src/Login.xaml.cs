/*
 * Login dialog that checks the license and analysis databases, authenticates a user looked up
 * through the license helper and closes with DialogResult true on success. The constructor only
 * records whether a license server connection exists, and the Loaded handler acts on that record.
 * The Loaded handler also fills the environment combo and restores a remembered user. A login
 * click runs database checks, applies the chosen environment, validates the user and then saves
 * configuration and writes an audit log. Wrong passwords are counted in tentativas, and once the
 * lockout check reports a block, a one-minute DispatcherTimer countdown is shown; when it ends,
 * the count is reset. Escape cancels and Enter triggers login; an offline license key can also
 * close the dialog as success.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using _solrezo.Caseboard.SEC;
using Syncfusion.Windows.Shared;
using Application = System.Windows.Application;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Login : ChromelessWindow
    {
        /// <summary>
        /// Taken from App.LicencaHelper; btnLogin_Click uses it to fetch the user by the typed
        /// login.
        /// </summary>
        private RegistroServidorLicencaHelper registros;
        /// <summary>
        /// Set to false in the constructor when no license server connection is configured; the
        /// Loaded handler then sets DialogResult false to close the dialog.
        /// </summary>
        private bool continuarAbertura = true;

        /// <summary>
        /// Wrong-password count for this window; it is passed to the lockout check on each attempt
        /// and reset to 0 when the countdown finishes.
        /// </summary>
        private int tentativas { get; set; }

        private int limite { get; set; }

        /// <summary>
        /// Remaining lockout time shown in tbTempoRestante; it starts at one minute and loses one
        /// second per tick.
        /// </summary>
        TimeSpan counter { get; set; }

        /// <summary>
        /// Null while no countdown is running; MostrarAvisoDeTentativasExcedidas relies on this to
        /// avoid starting a second timer.
        /// </summary>
        DispatcherTimer Timer { get; set; }

        public Login()
        {
            InitializeComponent();
            // PreviewKeyDown lets the window see Escape and Enter before the focused text box
            // handles them.
            PreviewKeyDown += new KeyEventHandler(HandleEsc);
            
            // The dialog is not closed here because WPF only allows DialogResult to be set once
            // the window is shown as a dialog, so closing is left to the Loaded handler.
            if (App.ConfiguracaoCaseboard.ConexaoServidorLicencas == null)
            {
                UI.CbMessageBox.Show(Lang.Message("A_conexao_com_o_servidor_de_licencas_nao_esta_configurada"), Lang.Label("Servidor_de_Licencas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                continuarAbertura = false;
            }

            // Inicializa o helper da licênça
            registros = App.LicencaHelper;
        }

        /// <summary>
        /// Runs the checks in a fixed order, and each failure shows its own message and returns
        /// false. Only a password mismatch increments tentativas. Because the lockout check runs
        /// before the password comparison, a user who is blocked gets the lockout notice even when
        /// typing the correct password.
        /// </summary>
        private bool ValidarDadosDoUsuario(Usuario usuario)
        {
            if (usuario == null)
            {
                CbMessageBox.Show(Lang.Message("Usuario_invalido"), MessageBoxImagem.Erro);
                return false;
            }

            if (!AuthenticatorHelper.VerificarAutenticacaoMultifator(usuario.Login))
            {
                CbMessageBox.Show(Lang.Message("Usuario_nao_autenticado"), MessageBoxImagem.Erro);
                return false;
            }

            // A true result is treated as the block being in force: the countdown and warning are
            // shown and login stops.
            bool temTentativasValidas = SenhaHelper.VerificarSeUsuarioEstaBloqueado(tentativas, usuario.UsuarioID);
            
            if (temTentativasValidas)
            {
                MostrarAvisoDeTentativasExcedidas();
                return false;
            }

            // Direct string comparison; after three mismatches tentativas is 3, and that value
            // goes to the lockout check on the next click.
            if (usuario.Senha != txtSenha.Password)
            {
                CbMessageBox.Show(Lang.Message("Senha_invalida"), MessageBoxImagem.Erro);
                tentativas++;
                return false;
            }

            if (usuario.Inativo)
            {
                CbMessageBox.Show(Lang.Message("Este_usuario_esta_bloqueado"), MessageBoxImagem.Erro);
                return false;
            }

            // This branch shows no message of its own.
            if (!SenhaHelper.ValidarParametrosDeSenhaDoUsuario(usuario))
            {            
                return false;
            }

            return true; 
        }

        /// <summary>
        /// Only starts a timer when none is running, so blocked attempts during a countdown do not
        /// restart it; the panel and the message are shown every time.
        /// </summary>
        private void MostrarAvisoDeTentativasExcedidas()
        {
            if (Timer == null)
            {
                SetTimer();
            }
            stkTempoRestante.Visibility = Visibility.Visible;

            CbMessageBox.Show(Lang.Message("Usuario_bloqueado_temporariamente_Limite_de_tentativas_de_login_excedidas"),
                                            Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
        }

        /// <summary>
        /// The timer ticks once per second from 01:00; in the format string the backslash escapes
        /// the colon, giving text such as 00:59.
        /// </summary>
        private void SetTimer()
        {
            Timer = new DispatcherTimer();
            Timer.Tick += Timer_Tick;
            Timer.Interval = new TimeSpan(0, 0, 1);
            counter = new TimeSpan(0, 1, 0);
            tbTempoRestante.Text = counter.ToString(@"mm\:ss");
            
            //Aumenta o tamanho da tela para exibir o contador
            Height = 390;

            // The window grows to 390 here and Timer_Tick restores it to 370.
            Timer.Start();
        }

        /// <summary>
        /// From 01:00, 60 ticks bring the display to 00:00, and the next tick tears the countdown
        /// down. Stopping the timer and unsubscribing prevents further ticks. Setting Timer to null
        /// lets a later block create a fresh timer.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (counter.Minutes == 0 && counter.Seconds == 0)
            {
                Timer.Stop();
                Timer.Tick -= Timer_Tick;
                // Diminui o tamanho da tela novamente após contador acabar
                Height = 370;
                // Clears the failed-attempt count so the user gets a new set of tries after the
                // wait.
                tentativas = 0;
                Timer = null;
                stkTempoRestante.Visibility = Visibility.Collapsed;
            }
            else
            {
                counter = counter.Subtract(TimeSpan.FromSeconds(1));
                tbTempoRestante.Text = counter.ToString(@"mm\:ss");
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {    
            try
            {
                // The license base must contain the cblog table, and the analysis base must pass
                // the CB table check; otherwise login stops with a warning.
                if (!ConexaoBO.VerificaSeTabelaExiste("cblog", App.ConfiguracaoCaseboard.ConexaoServidorLicencas))
                {
                    CbMessageBox.Show(Lang.Message("A_base_de_licencas_conectada_atualmente_nao_e_compativel_com_o_Caseboard_81_Por_favor_corriga_a_estrutura_da_base_com_o_Caseboard_Designer_ou_entre_em_contato_com_seu_administrador_Caseboard"), MessageBoxImagem.Aviso);
                    return;
                }

                if (!ConexaoBO.VerificaSeTabelasCBExistem(App.ConfiguracaoCaseboard.ConexaoServidorAnalise))
                {
                    CbMessageBox.Show(Lang.Message("A_base_de_inteligencia_conectada_possui_uma_estrutura_de_versao_anterior_da_aplicacao_ou_invalida_para_o_Caseboard_81_Por_favor_corriga_a_estrutura_da_base_pelo_Caseboard_Designer_ou_conecte_em_uma_base_de_inteligencia_valida_para_o_Caseboard_81"), MessageBoxImagem.Aviso);
                    return;
                }

                // Tag holds the Ambiente value stored in Loaded. Only Producao turns on dynamic
                // license validation. If no item is selected the cast throws, and the catch below
                // reports the exception.
                switch ((Ambiente)(cbAmbienteDeTrabalho.SelectedItem as ComboBoxItem).Tag)
                {
                    case Ambiente.Producao:
                        App.AmbienteDeTrabalho = Ambiente.Producao;
                        App.ValidarUsoDeLicencaDinamica = true;
                        break;
                    case Ambiente.Homologacao:
                        App.AmbienteDeTrabalho = Ambiente.Homologacao;
                        App.ValidarUsoDeLicencaDinamica = false;
                        break;
                    case Ambiente.Desenvolvimento:
                        App.AmbienteDeTrabalho = Ambiente.Desenvolvimento;
                        App.ValidarUsoDeLicencaDinamica = false;
                        break;
                    case Ambiente.Treinamento:
                        App.AmbienteDeTrabalho = Ambiente.Treinamento;
                        App.ValidarUsoDeLicencaDinamica = false;
                        break;
                }
                                        
                // Offers the connection setup dialog, but returns whatever the user chooses, so
                // login needs another click afterwards.
                if (App.ConfiguracaoCaseboard.Conexao == null || App.ConfiguracaoCaseboard.ConexaoServidorLicencas == null)
                {
                    if (CbMessageBox.Show(Lang.Message("Nao_ha_uma_conexao_valida_com_o_servidor_de_licencas"), Lang.Label("Conexao_Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso) == MessageBoxResult.OK)
                    {
                        Window tela = new ConfigurarBancosDeDados("");
                        tela.Owner = Application.Current.MainWindow;
                        tela.ShowDialog();
                    }
                    return;
                }

                // Empty fields stop the flow before any user lookup.
                if (string.IsNullOrEmpty(txtUsuario.Text) || string.IsNullOrEmpty(txtSenha.Password))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_os_campos_de_autenticacao"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                // A null result is handled by ValidarDadosDoUsuario as an invalid user.
                Usuario usuario = registros.GetUsuario(txtUsuario.Text);

                if (!ValidarDadosDoUsuario(usuario))
                    return;

                // UsuarioLogado is assigned only after every validation passed.
                App.UsuarioLogado = usuario;
                // Caso o usuário tiver selecionado a opção para lembrar dados do último usuário logado, salva o mesmo no xml
                if (App.ConfiguracaoCaseboard.LembrarUsuario)
                {
                    App.ConfiguracaoCaseboard.UsuarioLembrado = usuario.Login;
                }
                else
                {
                    App.ConfiguracaoCaseboard.UsuarioLembrado = string.Empty;
                }
                
                // Saved on each successful login, so unchecking the option clears the stored name
                // in the file.
                App.SalvarArquivoConfiguracao();
                
                // The audit entry is written to the license server connection.
                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login,
                    App.UsuarioLogado.UsuarioID, Lang.Label("Usuario"), Lang.Label("Login"),
                    Lang.Message("Login_de_usuario"), Convert.ToInt32(Ferramenta.Logar), Lang.Label("Sucesso"),
                    App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                // DialogResult true tells the code that opened the dialog that login succeeded.
                DialogResult = true;

                Close();
            }
            catch (Exception ex)
            {
                // Any failure is shown and the password box is cleared, so the password must be
                // typed again.
                CbMessageBox.Show(ex.Message, "Caseboard", MessageBoxBotao.OK, MessageBoxImagem.Erro);
                txtSenha.Password = "";
            }
        }

        /// <summary>
        /// Login succeeds without credentials if, after the activation dialog closes, the
        /// configuration holds an offline license.
        /// </summary>
        private void hlInserirChaveOffline_Click(object sender, RoutedEventArgs e)
        {
            try
            {            
                Window telaAtivacao = new AtivarLicencaOffline();
                telaAtivacao.Owner = Application.Current.MainWindow;
                telaAtivacao.ShowDialog();

                if (App.ConfiguracaoCaseboard.LicencaOffline != null)
                {
                    DialogResult = true;

                    Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, "Caseboard", MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Enter reuses the login click handler and is marked handled so the focused control does
        /// not process it further.
        /// </summary>
        private void HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                Close();
            }
            else if (e.Key == Key.Enter)
            {
                this.btnLogin_Click(sender, e);
                e.Handled = true;
            }

        }
        /// <summary>
        /// When continuarAbertura is false, DialogResult false closes the dialog, though the rest
        /// of this handler still runs.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!continuarAbertura)
                    DialogResult = false;

                txtUsuario.Focus();

                // Each Ambiente value becomes an item whose Tag is the enum value and whose text
                // is the localized label; btnLogin_Click reads the Tag back.
                foreach (Ambiente amb in Enum.GetValues(typeof(Ambiente)))
                {
                    ComboBoxItem itemCombo = new ComboBoxItem();
                    itemCombo.Tag = amb;
                    itemCombo.Content = Lang.Label(amb.ToString());
                    cbAmbienteDeTrabalho.Items.Add(itemCombo);
                }

                // The first enum value is the default environment.
                cbAmbienteDeTrabalho.SelectedIndex = 0; 

                // The remembered name is restored only when it is non-empty and the remember
                // option is on.
                if (!string.IsNullOrEmpty(App.ConfiguracaoCaseboard.UsuarioLembrado) && App.ConfiguracaoCaseboard.LembrarUsuario)
                {
                    ckLembrarUsuario.IsChecked = App.ConfiguracaoCaseboard.LembrarUsuario;
                    txtUsuario.Text = App.ConfiguracaoCaseboard.UsuarioLembrado;
                }
            }
            catch (Exception ex)
            {
                UI.CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }   
        }

        private void btnConfigurarServidorCaseboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the dialog opened from btnLogin_Click, this one is shown without an
                // Owner.
                Window tela = new ConfigurarBancosDeDados("");

                tela.ShowDialog();
            }
            catch (Exception ex)
            {
                UI.CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only updates the in-memory configuration; the file is written on the next successful
        /// login.
        /// </summary>
        private void ckLembrarUsuario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                bool cbMarcado = ckLembrarUsuario.IsChecked.Value;

                App.ConfiguracaoCaseboard.LembrarUsuario = cbMarcado;
                
            }
            catch (Exception ex)
            {
                UI.CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks the remember box when the typed name equals the remembered one, and never
        /// unchecks it.
        /// </summary>
        private void txtUsuario_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(App.ConfiguracaoCaseboard.UsuarioLembrado))
                    return;

                if (txtUsuario.Text == App.ConfiguracaoCaseboard.UsuarioLembrado)
                {
                    ckLembrarUsuario.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                UI.CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
