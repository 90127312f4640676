/*
 * Lets the user enter, check, store and remove access credentials for the data services listed in
 * the ServicosED enum. The constructor fills a combo box with one item per enum value, then copies
 * any stored credentials from App.ConfiguracaoCaseboard.CredenciaisED into the input boxes.
 * Picking a service shows only the StackPanel named stk plus that service's name, and records the
 * choice in servicoSelecionado; the shared save button uses that choice to decide which boxes to
 * read. Saving checks the fields, asks the service's web-service class to accept the credential,
 * replaces any earlier credential for that service and writes the configuration file. Each remove
 * button does the reverse after a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GerarChave.xaml
    /// </summary>
    public partial class GerarChave : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Service chosen in cbServico. Only cbServico_SelectionChanged writes it, and
        /// btnSalvarChaveConexao reads it to pick which input boxes form the new credential. Until
        /// a selection event runs, it holds the enum's default value.
        /// </summary>
        private ServicosED servicoSelecionado { get; set; }

        public GerarChave()
        {
            // Must come first, because it creates cbServico, stkServicos and every input box that
            // the rest of the constructor and CarregarConfiguracoes touch.
            InitializeComponent();
            // Adds one ComboBoxItem per enum value, in declaration order. Content shows the enum
            // name, and Tag keeps the enum value itself, which cbServico_SelectionChanged casts
            // back instead of parsing the text.
            foreach (ServicosED srv in Enum.GetValues(typeof(ServicosED)))
            {
                this.cbServico.Items.Add(new ComboBoxItem { Content = srv.ToString(), Tag = srv });
            }
            // Selects the first enum value, so the window opens with one service chosen. Panel
            // switching and servicoSelecionado rely on the SelectionChanged handler running for
            // this selection.
            this.cbServico.SelectedIndex = 0;
            // Fills the boxes from credentials already in the configuration, so stored values
            // appear for each service.
            CarregarConfiguracoes();
        }
        /// <summary>
        /// Shows the panel for the chosen service and hides all others. Panels are matched by name,
        /// so each service's StackPanel inside stkServicos must be named stk followed by the exact
        /// enum name; for ServicosED.Escavador the visible panel is stkEscavador. Any failure here
        /// ends in an error message instead of an unhandled exception.
        /// </summary>
        private void cbServico_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.cbServico.Items == null) return;
                // The cast to ComboBoxItem holds because the constructor added only ComboBoxItems.
                // If the selection is cleared, this is null, and the next line throws into the
                // catch block.
                var selecionado = (sender as ComboBox).SelectedItem as ComboBoxItem;
                this.servicoSelecionado = (ServicosED)selecionado.Tag;
                var nomeStack = "stk" + this.servicoSelecionado.ToString();
                // When stkServicos is null, the panel pass is skipped, but servicoSelecionado has
                // already been recorded.
                if (this.stkServicos != null)
                {
                    // Only direct StackPanel children are considered; other element types inside
                    // stkServicos keep their visibility.
                    foreach (var panel in this.stkServicos.Children.OfType<StackPanel>())
                    {
                        if (panel.Name != nomeStack)
                            panel.Visibility = System.Windows.Visibility.Collapsed;
                        else
                            panel.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the exception text with the error image; the window stays open.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Save handler for every service except Diretrix, which has
        /// btnGravarConexaoDiretrix_Click. It reads the boxes of the panel matching
        /// servicoSelecionado into a new CredencialED and throws a localized message when a
        /// required box is empty. It then hands the credential to SalvarChave, which validates it
        /// remotely and stores it. Any exception from either step, including a rejected key, is
        /// shown in a message box, and nothing is stored.
        /// </summary>
        private void btnSalvarChaveConexao(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh object on each click, so values from an earlier save never carry over.
                var credencialNova = new CredencialED();
                // Marks the credential as selected for the session; SalvarChave stores the object
                // exactly as built here.
                credencialNova.SelecionadoSessaoCaseboard = true;
                switch (this.servicoSelecionado)
                {
                    case ServicosED.Assertiva:
                        // Only the user name is required for Assertiva; the password is copied as
                        // typed, even when empty.
                        if (string.IsNullOrEmpty(tbUsuarioAssertiva.Text)) throw new Exception(Lang.Message("Digite_o_nome_do_usuario"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Usuario = this.tbUsuarioAssertiva.Text;
                        credencialNova.Senha = tbSenhaAssertiva.Password;
                        break;

                    case ServicosED.Credilink:
                        // Credilink needs user, password and tbSigla, and tbSigla is stored in
                        // Chave.
                        if (string.IsNullOrEmpty(this.tbUsuarioCredlink.Text) || string.IsNullOrEmpty(tbSenhaCredilink.Password) || string.IsNullOrEmpty(tbSigla.Text)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Usuario = this.tbUsuarioCredlink.Text;
                        credencialNova.Senha = tbSenhaCredilink.Password;
                        credencialNova.Chave = tbSigla.Text;
                        break;
                    case ServicosED.DMDataminer:
                        // DMDataminer requires both user and password and stores no Chave.
                        if (string.IsNullOrEmpty(tbUsuarioDMDataminer.Text) || string.IsNullOrEmpty(tbSenhaDMDataminer.Password))
                            throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Usuario = tbUsuarioDMDataminer.Text;
                        credencialNova.Senha = tbSenhaDMDataminer.Password;
                        break;
                    case ServicosED.Escavador:
                        // Token-only services (Escavador, Natt, OAB, PH3A, Pipl) fill just Servico
                        // and Chave, leaving Usuario and Senha unset.
                        if (string.IsNullOrEmpty(tbEscavadorToken.Text)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbEscavadorToken.Text;
                        break;
                    case ServicosED.Natt:
                        if (string.IsNullOrEmpty(tbChaveNatt.Password)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbChaveNatt.Password;
                        break;
                    case ServicosED.OAB:
                        if (string.IsNullOrEmpty(tbChaveOAB.Password)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbChaveOAB.Password;
                        break;
                    case ServicosED.PGMais:
                        // PGMais stores the company box in Chave, next to user and password.
                        // CarregarConfiguracoes reads Chave back into tbEmpresaPGMais, so the two
                        // mappings must stay in step.
                        if (string.IsNullOrEmpty(tbEmpresaPGMais.Text) || string.IsNullOrEmpty(tbUsuarioPGMais.Text) || string.IsNullOrEmpty(tbSenhaPGMais.Password))
                            throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbEmpresaPGMais.Text;
                        credencialNova.Usuario = tbUsuarioPGMais.Text;
                        credencialNova.Senha = tbSenhaPGMais.Password;
                        break;
                    case ServicosED.PH3A:
                        if (string.IsNullOrEmpty(tbChavePH3A.Password)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbChavePH3A.Password;
                        break;
                    case ServicosED.Pipl:
                        if (string.IsNullOrEmpty(tbPiplToken.Password)) throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Chave = tbPiplToken.Password;
                        break;
                    case ServicosED.UnitFour:
                        // UnitFour requires all three boxes; tbChaveUF goes to Chave.
                        if (string.IsNullOrEmpty(tbUsuarioUF.Text) || string.IsNullOrEmpty(tbSenhaUF.Password) || string.IsNullOrEmpty(tbChaveUF.Text))
                            throw new Exception(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"));

                        credencialNova.Servico = this.servicoSelecionado;
                        credencialNova.Usuario = tbUsuarioUF.Text;
                        credencialNova.Senha = tbSenhaUF.Password;
                        credencialNova.Chave = tbChaveUF.Text;
                        break;
                }
                // Reached only after the selected service's required boxes passed the checks
                // above.
                SalvarChave(credencialNova);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Diretrix save path, kept apart from SalvarChave. It requires the user, password and
        /// client boxes and builds the credential with the client box as Chave. It stores the
        /// credential only when WebServiceDiretrix reports TokenValido.
        /// </summary>
        private void btnGravarConexaoDiretrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.tbUsuarioDTX.Text == "" || this.tbSenhaDTX.Password == "" || this.tbClienteDTX.Text == "")
                {
                    // Empty fields show a message and return early, so no web-service object is
                    // created for them.
                    CbMessageBox.Show(Lang.Message("Os_campos_usuario_senha_e_empresa_precisam_ser_preenchidos"), Lang.Label("Enriquecimento_de_Dados"));
                    return;
                }
                var credencialNova = new CredencialED();
                credencialNova.Servico = ServicosED.Diretrix;
                credencialNova.Usuario = this.tbUsuarioDTX.Text;
                credencialNova.Senha = this.tbSenhaDTX.Password;
                credencialNova.Chave = this.tbClienteDTX.Text;
                credencialNova.SelecionadoSessaoCaseboard = true;
                // TokenValido is read straight after constructing with the new credential; no
                // separate validation call is made in this handler.
                WebServiceDiretrix ws = new WebServiceDiretrix(credencialNova);
                if (ws.TokenValido)
                {
                    // Removes the first Diretrix entry before adding, so a list that held at most
                    // one Diretrix credential still holds exactly one afterwards.
                    var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Diretrix);
                    if (credencial != null)
                        App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.ConfiguracaoCaseboard.CredenciaisED.Add(credencialNova);
                    // Writes the configuration only after the in-memory list has been updated.
                    App.SalvarArquivoConfiguracao();
                    CbMessageBox.Show(Lang.Message("Chave_gerada_com_sucesso"), Lang.Label("Enriquecimento_de_Dados"));
                }
                else
                {
                    // With TokenValido false, the stored credentials and the file stay unchanged.
                    CbMessageBox.Show(Lang.Message("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente"), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Finds the first stored Assertiva credential and asks for confirmation only if one
        /// exists; &amp;&amp; short-circuits, so no dialog appears when nothing is stored. On Yes
        /// it drops the entry, saves the configuration file and clears the boxes. The remove
        /// handlers below follow the same steps for their own service and boxes.
        /// </summary>
        private void btnRemoverChaveAssertiva_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Assertiva);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Assertiva" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // Saves the file right after removal so the file matches the in-memory
                    // configuration; the boxes are cleared last, once both succeeded.
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbUsuarioAssertiva.Text = string.Empty;
                    this.tbSenhaAssertiva.Password = string.Empty;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same flow for Credilink; it clears user, password and tbSigla, the box that feeds Chave.
        /// </summary>
        private void btnRemoverChaveCredilink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Credilink);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Credilink" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbUsuarioCredlink.Text = null;
                    this.tbSenhaCredilink.Password = null;
                    this.tbSigla.Text = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Removes only the stored Diretrix credential; no web service is contacted on removal.
        /// </summary>
        private void btnRemoverChaveDiretrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Diretrix);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Diretrix" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbUsuarioDTX.Text = null;
                    this.tbSenhaDTX.Password = null;
                    this.tbClienteDTX.Text = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same confirm, remove, save and clear steps for DMDataminer's user and password boxes.
        /// </summary>
        private void btnRemoverDMDataminer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.DMDataminer);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "DMDataminer" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbUsuarioDMDataminer.Text = null;
                    this.tbSenhaDMDataminer.Password = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Escavador keeps its token in a TextBox, so Text is cleared rather than Password.
        /// </summary>
        private void btnRemoverChaveEscavador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Escavador);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Escavador" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbEscavadorToken.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Natt's key sits in a PasswordBox, which is the only box cleared.
        /// </summary>
        private void btnRemoverNatt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Natt);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Natt" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbChaveNatt.Password = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Pipl's token sits in a PasswordBox, which is the only box cleared after removal.
        /// </summary>
        private void btnRemoverChavePipl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Pipl);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "Pipl" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbPiplToken.Password = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// PH3A's key sits in a PasswordBox, which is the only box cleared after removal.
        /// </summary>
        private void btnRemoverPH3A_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.PH3A);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "PH3A" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbChavePH3A.Password = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Clears company, user and password, matching the three fields the PGMais save path fills.
        /// </summary>
        private void btnRemoverPGMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.PGMais);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "PGMais" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbEmpresaPGMais.Text = null;
                    this.tbUsuarioPGMais.Text = null;
                    this.tbSenhaPGMais.Password = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Clears user, password and key, matching the three fields the UnitFour save path fills.
        /// </summary>
        private void btnRemoverUnitFour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.UnitFour);
                //excluir chave carregada da sessao
                if (credencial != null && CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_chave_do_servico_p0", new string[] { "UnitFour" }), Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
                    App.SalvarArquivoConfiguracao();
                    this.tbUsuarioUF.Text = null;
                    this.tbSenhaUF.Password = null;
                    this.tbChaveUF.Text = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Copies each stored credential back into its service's boxes, using the same field
        /// mapping as the save handlers; for example, PGMais Chave goes into tbEmpresaPGMais and
        /// Credilink Chave into tbSigla. Each block counts matching entries first, so
        /// FirstOrDefault does not return null inside it. With duplicate entries, the first one
        /// wins. Services with nothing stored leave their boxes untouched.
        /// </summary>
        private void CarregarConfiguracoes()
        {
            // Reused by every block; each block assigns it before reading, so no value passes from
            // one service to the next.
            CredencialED credencial = null;

            //credencial assertiva
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.Assertiva) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Assertiva);
                this.tbUsuarioAssertiva.Text = credencial.Usuario;
                this.tbSenhaAssertiva.Password = credencial.Senha;
            }
            //fim credencial assertiva

            //credencial Credilink
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.Credilink) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Credilink);

                this.tbUsuarioCredlink.Text = credencial.Usuario;
                this.tbSenhaCredilink.Password = credencial.Senha;
                this.tbSigla.Text = credencial.Chave;
            }
            //fim credencial Credilink

            //credencial diretrix                                
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.Diretrix) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Diretrix);

                // The Diretrix client box is filled from Chave, matching the mapping in
                // btnGravarConexaoDiretrix_Click.
                this.tbUsuarioDTX.Text = credencial.Usuario;
                this.tbSenhaDTX.Password = credencial.Senha;
                this.tbClienteDTX.Text = credencial.Chave;
            }
            //fim credencial diretrix

            //credencial Escavador
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.Escavador) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Escavador);
                this.tbEscavadorToken.Text = credencial.Chave;
            }
            //fim credencial Escavador

            //credencial DMDataminer
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.DMDataminer) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.DMDataminer);
                this.tbUsuarioDMDataminer.Text = credencial.Usuario;
                this.tbSenhaDMDataminer.Password = credencial.Senha;
            }
            //fim credencial DMDataminer

            //credencial Natt
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.Natt) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Natt);
                // Natt and OAB keys are loaded into PasswordBoxes, so they stay masked on screen.
                this.tbChaveNatt.Password = credencial.Chave;
            }
            //fim Natt

            //credenciais OAB WEB
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.OAB) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.OAB);
                this.tbChaveOAB.Password = credencial.Chave;
            }
            //fim credenciais OAB WEB

            //credencial PGMais
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.PGMais) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.PGMais);
                // PGMais company comes from Chave; this must match btnSalvarChaveConexao, which
                // writes tbEmpresaPGMais into Chave.
                this.tbEmpresaPGMais.Text = credencial.Chave;
                this.tbUsuarioPGMais.Text = credencial.Usuario;
                this.tbSenhaPGMais.Password = credencial.Senha;
            }
            //fim credencial PGMais

            //credencial UnitFour
            if (App.ConfiguracaoCaseboard.CredenciaisED.Count(crd => crd.Servico == ServicosED.UnitFour) > 0)
            {
                credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.UnitFour);
                this.tbUsuarioUF.Text = credencial.Usuario;
                this.tbSenhaUF.Password = credencial.Senha;
                this.tbChaveUF.Text = credencial.Chave;
            }
            //fim credencial UnitFour
        }

        /// <summary>
        /// Validates the credential with the matching web-service class, then stores it. Each check
        /// returns a bool, and false throws a localized invalid-key exception that the caller's
        /// catch shows, so the list and file change only after a successful check. Pipl uses
        /// ValidarChave and UnitFour uses GerarToken instead of ValidaChave. Services with no case
        /// here, such as PH3A, go straight to storage.
        /// </summary>
        private void SalvarChave(CredencialED credencialNova)
        {
            switch (credencialNova.Servico)
            {
                case ServicosED.Assertiva:
                    WebServiceAssertiva wsass = new WebServiceAssertiva(credencialNova);
                    if (!wsass.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    // Disables the Assertiva generate button once the key is accepted, before the
                    // credential is stored below.
                    this.btnGerarChaveAssertiva.IsEnabled = false;
                    break;
                case ServicosED.Credilink:
                    WebServiceCredilink wscl = new WebServiceCredilink(credencialNova);
                    if (!wscl.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.DMDataminer:
                    WebServiceDMDataminer wsdmd = new WebServiceDMDataminer(credencialNova);
                    if (!wsdmd.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.Escavador:
                    WebServiceEscavador wsesc = new WebServiceEscavador(credencialNova);
                    if (!wsesc.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.Natt:
                    WebServiceNatt wsnatt = new WebServiceNatt(credencialNova);
                    if (!wsnatt.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.OAB:
                    WebServiceOAB wsoab = new WebServiceOAB(credencialNova);
                    if (!wsoab.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.PGMais:
                    WebServicePGMais wspgm = new WebServicePGMais(credencialNova);
                    if (!wspgm.ValidaChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.Pipl:
                    WebServicePipl wspipl = new WebServicePipl(credencialNova);
                    if (!wspipl.ValidarChave()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
                case ServicosED.UnitFour:
                    WebServiceUnitFour wsuf = new WebServiceUnitFour(credencialNova);
                    if (!wsuf.GerarToken()) throw new Exception(Lang.Message("Chave_de_acesso_invalida"));
                    break;
            }
            // Replaces by service: an earlier entry for the same service, such as an old Natt key,
            // is removed and the new one appended, so the list keeps one Natt entry. The new entry
            // goes to the end of the list, not the old position.
            var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == credencialNova.Servico);
            if (credencial != null) App.ConfiguracaoCaseboard.CredenciaisED.Remove(credencial);
            App.ConfiguracaoCaseboard.CredenciaisED.Add(credencialNova);
            // Writes the configuration after the list update; the success message appears only if
            // this call returns without throwing.
            App.SalvarArquivoConfiguracao();

            CbMessageBox.Show(Lang.Message("Chave_gerada_com_sucesso"), Lang.Label("Enriquecimento_de_Dados"));
        }
    }
}
