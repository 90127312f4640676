/*
 * WPF window that stores login credentials for social networks. It builds one tree item per
 * TipoRedesSociais value, tags each item that already has a saved credential and bolds its header,
 * and shows the tagged user and password when that item is selected. Saving validates the fields
 * and checks the login live for Facebook and Instagram. It then edits the tagged credential or
 * adds a new one to App.ConfiguracaoCaseboard.CredenciaisRedesSociais and writes the configuration
 * file. Each tree item's Tag links the UI to that list, so it must hold the same object the list
 * holds.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using InstagramApiSharp.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Credenciais.xaml
    /// </summary>
    public partial class Credenciais : ChromelessWindow
    {
        #region PROPRIEDADES

        /// <summary>
        /// Passes straight through to the window's Title.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }

        public string IconeJanela { get; set; }
        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed on every read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

        /// <summary>
        /// Handed, empty, to the ribbon area built in ChromelessWindow_Loaded.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Last tree item the user selected; stays null until one is picked, and save and remove
        /// refuse to act while it is null.
        /// </summary>
        private TreeViewItem tvItemSelecionado;
        private List<CredencialRedeSocial> credenciaisRedesSociais = new List<CredencialRedeSocial>();

        #endregion

        #region MÉTODOS

        public Credenciais()
        {
            this.InitializeComponent();

            // Assigning shares the configuration's list object rather than copying it.
            credenciaisRedesSociais = App.ConfiguracaoCaseboard.CredenciaisRedesSociais; 
            // Must run after InitializeComponent, which creates tvFerramentas.
            PreencherFontesDeDados();
            TituloJanela = Lang.Label("Redes_Sociais");
            IconeJanela = "RedesSociais";
            Topo = "Topo_Redes_Sociais";
            // The "as" cast leaves CorJanela null if the resource is missing or is not a
            // SolidColorBrush.
            CorJanela =
                Application.Current.Resources["CorRedesSociais"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;            
        }

        /// <summary>
        /// Finds the first saved credential for the tool and stores it in the item's Tag, returning
        /// false and leaving Tag unset when there is none. An empty list is created first when the
        /// configuration has none, so CriarNovaCredencial later has a list to add to.
        /// </summary>
        private bool ValidarCredencialFerramenta(TipoRedesSociais ferramenta, TreeViewItem tvItem)
        {
            //Validando Credenciais
            if (App.ConfiguracaoCaseboard.CredenciaisRedesSociais == null)
            {
                App.ConfiguracaoCaseboard.CredenciaisRedesSociais = new List<CredencialRedeSocial>();
            }

            // If several credentials share one tool, only the first is shown and edited.
            CredencialRedeSocial credencial = App.ConfiguracaoCaseboard.CredenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == ferramenta);

            if (credencial == null)
            {
                return false;
            }

            tvItem.Tag = credencial;

            return true;
        }

        /// <summary>
        /// Clears the tree and adds one item per enum value, in the order Enum.GetValues returns
        /// them; any error is shown in a message box instead of being thrown.
        /// </summary>
        private void PreencherFontesDeDados()
        {
            try
            {
                tvFerramentas.Items.Clear();
                // Declared outside the loop, so an enum value with no case keeps the previous
                // tool's icon, or "" if it comes first.
                string icone = "";
                
                foreach (TipoRedesSociais ferramenta in Enum.GetValues(typeof(TipoRedesSociais)))
                {
                    switch (ferramenta)
                    {
                        case TipoRedesSociais.Facebook:
                            icone = "Ico_Facebook";
                            break;
                        case TipoRedesSociais.Instagram:
                            icone = "Ico_Instagram";
                            break;
                        case TipoRedesSociais.Twitter:
                            icone = "Ico_Twitter";
                            break;
                    }
                    
                    TreeViewItem tvi = new TreeViewItem();
                    tvi.Header = new UCTreeviewItemHeader(ferramenta.ToString(), icone);

                    if (ValidarCredencialFerramenta(ferramenta, tvi))
                    {
                        ((UCTreeviewItemHeader)tvi.Header).txtHeader.FontWeight = FontWeights.DemiBold;
                    }

                    // This name, for example "tviFacebook", is what CriarNovaCredencial and
                    // ValidarUsuarioESenha switch on, so the enum names and those cases have to
                    // match.
                    tvi.Name = "tvi" + ferramenta.ToString();
                    tvi.Selected += TviServico_Selected;
                    tvFerramentas.Items.Add(tvi);
                    tvi.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills the fields from the item's tagged credential, or clears them when the item has
        /// none, then remembers the item for save and remove.
        /// </summary>
        private void TviServico_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem selectedTVI = sender as TreeViewItem;
                if (selectedTVI != null)
                {
                    if (selectedTVI.Tag != null)
                    {
                        tbUsuario.Text = ((CredencialRedeSocial) selectedTVI.Tag).Usuario;
                        tbSenha.Password = ((CredencialRedeSocial)selectedTVI.Tag).Senha;
                    }
                    else
                    {
                        tbUsuario.Text = "";
                        tbSenha.Password = "";
                    }

                    tvItemSelecionado = selectedTVI;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the header after load and hides its ribbon and tab grids, so only the icon and
        /// the background image show, at fixed sizes.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ribbonArea = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource,

            };
            this.borderTopo.Child = ribbonArea;
            ribbonArea.gridRibbon.Visibility = Visibility.Hidden;
            ribbonArea.gridAbas.Visibility = Visibility.Hidden;
            ribbonArea.gridIcone.Height = 40;
            ribbonArea.ImgBackground.Width = 400;
        }

        /// <summary>
        /// Steps run in order: a tool must be selected, both fields must be filled, and the login
        /// must pass an online check under a wait cursor. Nothing is changed until all three pass.
        /// An existing tagged credential is edited in place, which also changes the configuration
        /// list because it is the same object; otherwise a new credential is created and added.
        /// </summary>
        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvItemSelecionado == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_ferramenta"), MessageBoxImagem.Aviso);
                    return;
                }

                if (!ValidarCamposPreenchidos())
                {
                    return;
                }

                

                using (new WaitCursor())
                {
                    if (!ValidarUsuarioESenha())
                    {
                        CbMessageBox.Show(Lang.Message("Credenciais_invalidas"));
                        return;
                    }

                    if (tvItemSelecionado.Tag != null)
                    {
                        ((CredencialRedeSocial) tvItemSelecionado.Tag).Usuario = tbUsuario.Text;
                        ((CredencialRedeSocial)tvItemSelecionado.Tag).Senha = tbSenha.Password;

                        CbMessageBox.Show(Lang.Message("Credencial_alterada_com_sucesso"), Lang.Label("Redes_Sociais"),
                            MessageBoxBotao.OK, MessageBoxImagem.Happy);

                    }
                    else
                    {
                        CriarNovaCredencial();
                        CbMessageBox.Show(Lang.Message("Conexao_estabelecida_com_sucesso"), Lang.Label("Redes_Sociais"),
                            MessageBoxBotao.OK, MessageBoxImagem.Happy);
                    }

                    
                }

                // Reached only when none of the checks above returned early.
                App.SalvarArquivoConfiguracao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds a credential from the fields and sets Ferramenta from the selected item's name.
        /// It then tags the item, bolds it and adds the credential to the configuration list,
        /// leaving the file save to the caller. An unmatched name leaves Ferramenta at its default
        /// value.
        /// </summary>
        private void CriarNovaCredencial()
        {
            CredencialRedeSocial credencial = new CredencialRedeSocial();

            credencial.Usuario = tbUsuario.Text;
            credencial.Senha = tbSenha.Password;

            switch (tvItemSelecionado.Name)
            {
                case "tviFacebook":
                    credencial.Ferramenta = TipoRedesSociais.Facebook;
                    break;
                case "tviInstagram":
                    credencial.Ferramenta = TipoRedesSociais.Instagram;
                    break;
                case "tviTwitter":
                    credencial.Ferramenta = TipoRedesSociais.Twitter;
                    break;
                default:
                    break;
            }

            tvItemSelecionado.Tag = credencial;
            ((UCTreeviewItemHeader)tvItemSelecionado.Header).txtHeader.FontWeight = FontWeights.DemiBold;

            //Salvando Credenciais
            App.ConfiguracaoCaseboard.CredenciaisRedesSociais.Add(credencial);
        }

        /// <summary>
        /// Only empty or null values fail, so whitespace alone passes.
        /// </summary>
        private bool ValidarCamposPreenchidos()
        {
            if (String.IsNullOrEmpty(tbUsuario.Text) || String.IsNullOrEmpty(tbSenha.Password))
            {
                CbMessageBox.Show(Lang.Message("Preencha_todos_os_campos"), MessageBoxImagem.Erro);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Facebook is checked by a synchronous login, and Instagram by ValidarLoginInstagram run
        /// on a pool thread whose result's IsUserAuthenticated decides the outcome. Twitter and
        /// unmatched names are accepted without any check.
        /// </summary>
        private bool ValidarUsuarioESenha()
        {
            CredencialRedeSocial novaCredencial = new CredencialRedeSocial();
            novaCredencial.Usuario = tbUsuario.Text;
            novaCredencial.Senha = tbSenha.Password;
            
            switch (tvItemSelecionado.Name)
            {
                case "tviFacebook":
                    novaCredencial.Ferramenta = TipoRedesSociais.Facebook;
                    if (!RedesSociaisHelper.ValidarLoginFacebook(novaCredencial))
                    {
                        return false;
                    }
                    break;
                case "tviInstagram":
                    novaCredencial.Ferramenta = TipoRedesSociais.Instagram;
                    var tarefaInstagram = Task.Run(() =>
                        RedesSociaisHelper.ValidarLoginInstagram(novaCredencial));
                    // Blocks the calling thread until the task finishes; an exception inside the
                    // task surfaces here as an AggregateException, which btnSalvar_Click's handler
                    // shows.
                    Task.WaitAll(tarefaInstagram);
                    if (!tarefaInstagram.Result.IsUserAuthenticated)
                    {
                        return false;
                    }
                    break;
                    case "tviTwitter":
                        novaCredencial.Ferramenta = TipoRedesSociais.Twitter;
                    break;
                default:
                    break;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Needs a selected item that holds a credential; with no Tag it returns silently. After
        /// the user confirms, the credential is removed from the configuration list by reference.
        /// The item is then untagged and its header reset, and the file is saved before the fields
        /// are cleared.
        /// </summary>
        private void btnRemoverCredencial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvItemSelecionado == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_ferramenta"), MessageBoxImagem.Aviso);
                    return;
                }

                if (tvItemSelecionado.Tag == null)
                {
                    return;
                }



                if (CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_credencial_selecionada"),
                        Lang.Label("Redes_Sociais"),
                        MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {

                    //Removendo e salvando o arquivo de configuração caso exista;
                    App.ConfiguracaoCaseboard.CredenciaisRedesSociais.Remove((CredencialRedeSocial)tvItemSelecionado.Tag);

                    //Ajustando os campos da interface
                    tvItemSelecionado.Tag = null;
                    ((UCTreeviewItemHeader)tvItemSelecionado.Header).txtHeader.Foreground = Brushes.Black;
                    ((UCTreeviewItemHeader)tvItemSelecionado.Header).txtHeader.FontWeight = FontWeights.Normal;

                    App.SalvarArquivoConfiguracao();
                    CbMessageBox.Show(Lang.Message("Credencial_removida_com_sucesso"), MessageBoxImagem.Informacao);

                    tbUsuario.Text = "";
                    tbSenha.Password = "";
                    tbChave.Text = "";
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }

}
