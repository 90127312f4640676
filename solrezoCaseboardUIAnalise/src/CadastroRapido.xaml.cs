/*
 * Quick registration window: the user drops an entity model on the work area to open a primary
 * entity form, then either searches the database with it or inserts it. Next, further models are
 * dropped to add secondary entities, each joined to the primary by a link chosen in the link step.
 * Saved objects are mirrored in the tvEntidadesSalvas tree, four levels deep: root entity, one
 * group per model, secondary entity, link. The fields entidadePrincipal, entidadeSecundaria,
 * ligacaoComEntidadeSecundaria and Parametros carry the state between steps, and the panel made
 * visible by the Exibir methods is what the drop and button handlers test to know the current
 * step. Forms are built from the models and read back into attribute JSON by the Inserir methods,
 * while CheckinHelper and the BO classes do the database work; tree items can then be viewed,
 * edited, deleted, re-segmented or promoted to root, and the ribbon sends the whole tree to
 * SaidaDeDados.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.UTILS;
using CbMessageBox = _solrezo.Caseboard.UI.CbMessageBox;
using MessageBoxImagem = _solrezo.Caseboard.UI.MessageBoxImagem;
using System.Collections.ObjectModel;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for CadastroRapido.xaml
    /// </summary>
    public partial class CadastroRapido : ChromelessWindow, IDisposable
    {
        #region [ TOPO ]
        /// <summary>
        /// Static commands that the ribbon buttons built in PreencherAbasERibbons target;
        /// CarregarEventosRoteados binds each one to its _Executed handler on this window, so
        /// invoking a command from inside the window routes up to those bindings.
        /// </summary>
        public static RoutedCommand btnNova = new RoutedCommand();
        public static RoutedCommand btnExcluir = new RoutedCommand();
        public static RoutedCommand btnConfigurar = new RoutedCommand();
        public static RoutedCommand btnSegmentacao = new RoutedCommand();
        public static RoutedCommand btnEnviarParaAnalise = new RoutedCommand();

        /// <summary>
        /// Ribbon tabs handed to UCRibbonAreaAbas when the window loads; PreencherAbasERibbons
        /// appends to this list without clearing it first.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Registers one CommandBinding per static command so that executing it anywhere inside
        /// this window runs the matching handler; the constructor calls it right after
        /// InitializeComponent, once the named controls exist.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNova, btnNova_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluir, btnExcluir_Executed));
            CommandBindings.Add(new CommandBinding(btnConfigurar, btnConfigurar_Executed));
            CommandBindings.Add(new CommandBinding(btnSegmentacao, btnSegmentacao_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaAnalise, btnEnviarParaAnalise_Executed));
        }

        /// <summary>
        /// Builds the single home tab: new and delete entity, then checkin options and
        /// segmentation, then send to link analysis, with a separator between each of the three
        /// runs. Every label comes from Lang and every button is tied to one of the static
        /// commands.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba homeActionAba = new Aba("Página Inicial", true, true, "");

            BotaoRibbonHelper.CriarBotao(homeActionAba, "Adicionar_Usuario", Lang.Label("Entidade"), Lang.Label("Nova_Entidade_Principal_ML"), btnNova);
            BotaoRibbonHelper.CriarBotao(homeActionAba, "Entidade_Excluir", Lang.Label("Entidade"), Lang.Label("Excluir_Entidade_Selecionada_ML"), btnExcluir);
            BotaoRibbonHelper.CriarSeparador(homeActionAba);
            BotaoRibbonHelper.CriarBotao(homeActionAba, "Checkin_Configurar", Lang.Label("Configuracoes"), Lang.Label("Opcoes_de_checkin_ML"), btnConfigurar);
            BotaoRibbonHelper.CriarBotao(homeActionAba, "Checkin_Segmentacao", Lang.Label("Configuracoes"), Lang.Label("Segmentacao_dos_Dados_ML"), btnSegmentacao);
            BotaoRibbonHelper.CriarSeparador(homeActionAba);
            BotaoRibbonHelper.CriarBotao(homeActionAba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnalise);

            // The tab is added only after all of its buttons exist, and ChromelessWindow_Loaded
            // passes this list to the ribbon right after this call.
            abas.Add(homeActionAba);
        }
        #endregion

        #region [ VARIÁVEIS ]
        /// <summary>
        /// Tri-state result of the quick search dialog, read after PesquisaRapidaResultado closes:
        /// true means cancelled, false means a result was chosen, null means no decision. Both
        /// search handlers set it back to null once handled, and being static it is shared by every
        /// instance of this window.
        /// </summary>
        public static bool? CancelarPressionado = null;

        /// <summary>
        /// Entity shown at the root of the saved tree: created blank on a drop, replaced by a
        /// search result or by a database copy when another entity is promoted, and set to null by
        /// the new command or by cancel.
        /// </summary>
        private Entidade entidadePrincipal { get; set; }
        /// <summary>
        /// Entity being filled in the secondary form; it is paired with entidadePrincipal whenever
        /// a Ligacao is created, and is rebuilt blank by LimparAtributos and after an insert-more.
        /// </summary>
        private Entidade entidadeSecundaria { get; set; }
        /// <summary>
        /// Link between entidadePrincipal and entidadeSecundaria; built by AvancarParaLigacao or by
        /// cbLigacoes_SelectionChanged, filled by InserirAtributosNaLigacao and then stored
        /// together with the secondary entity.
        /// </summary>
        private Ligacao ligacaoComEntidadeSecundaria { get; set; }
        /// <summary>
        /// Checkin options kept for the window's lifetime: the same instance is given to
        /// ConfiguracoesCheckin and CheckinSegmentacao and later to CheckinHelper and
        /// AlterarEntidade, so whatever those dialogs leave in it governs later saves.
        /// </summary>
        private ParametrosCheckin Parametros { get; set; } = new ParametrosCheckin();
        /// <summary>
        /// Buffers for the send command: cleared and refilled from the tree by
        /// InserirEntidadeLigacaoNaLista just before SaidaDeDados opens.
        /// </summary>
        private List<Entidade> listaEntidade { get; set; } = new List<Entidade>();
        private List<Ligacao> listaLigacao { get; set; } = new List<Ligacao>();

        /// <summary>
        /// Queries the license server helper on every read and returns a new collection, so each
        /// dialog that asks for it gets the groups as they are at that moment.
        /// </summary>
        private ObservableCollection<Grupo> GruposDoUsuario
        {
            get
            {
                RegistroServidorLicencaHelper registroServidorLicencaHelper = new RegistroServidorLicencaHelper();
                ObservableCollection<Grupo> listaGrupos = new ObservableCollection<Grupo>(registroServidorLicencaHelper.GetGruposDeUsuarios());

                foreach (Grupo grupo in listaGrupos)
                {
                    // Groups without a parent get 0 instead of null, so a top-level group always
                    // carries a numeric parent id; the change is made on the Grupo objects inside
                    // the new collection.
                    if (grupo.IDGrupoPai == null)
                        grupo.IDGrupoPai = 0;
                }

                return listaGrupos;
            }
        }

        #endregion
        #region [ PROPRIEDADES ]
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>
        /// Application resource key of the window icon, looked up when the window loads.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Application resource key of the ribbon background image, also looked up on load.
        /// </summary>
        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read; nothing is cached.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

        #endregion
        #region [ CONSTRUTOR ]
        /// <summary>
        /// Controls exist only after InitializeComponent, so the command bindings and the color
        /// setup have to come after it.
        /// </summary>
        public CadastroRapido()
        {
            InitializeComponent();
            CarregarEventosRoteados();
            TituloJanela = Lang.Label("Cadastro_Rapido");
            IconeJanela = "CadastroRapido";
            Topo = "Topo_Cadastro_Rapido";
            // The theme brush comes from application resources; if that key held something other
            // than a SolidColorBrush the as cast would yield null and the window and status bar
            // would get no background brush.
            CorJanela = System.Windows.Application.Current.Resources["CorCadastroRapido"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }
        #endregion
        #region [ MÉTODOS COMUNS ]
        /// <summary>
        /// Settles a duplicate between a form entity and its stored copy according to
        /// Parametros.OpcaoCheckin: the checkin options pass the form entity first and the stored
        /// one second, the banco options swap the two, and any other option makes no call.
        /// </summary>
        private void AlterarEntidade(Entidade entidadeOrigem, Entidade entidadeBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeOrigem, entidadeBanco, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    entidadeOrigem = entidadeBanco;
                    break;

                case OpcoesCheckin.bancoMesclar:
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeBanco, entidadeOrigem, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    break;
            }
        }

        /// <summary>
        /// Same choice as AlterarEntidade, for links, with the final false passed through to
        /// LigacaoBO in both directions.
        /// </summary>
        private void AlterarLigacao(Ligacao ligacaoOrigem, Ligacao ligacaoBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                    LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, ligacaoOrigem, ligacaoBanco, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, false);
                    ligacaoOrigem = ligacaoBanco;
                    break;

                case OpcoesCheckin.bancoMesclar:
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                    LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, ligacaoBanco, ligacaoOrigem, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, false);
                    break;
            }
        }

        /// <summary>
        /// Saves an edit of the entity selected in the tree: checks segmentation permission, copies
        /// icon, display image and form fields into the tree's own object, swaps in a new header,
        /// then merges the object into its stored copy. Returns false when permission is refused or
        /// a mandatory field is empty.
        /// </summary>
        private bool AlterarEntidadeEdicao(bool exibeIcone)
        {
            // Requires a TreeViewItem to be selected; the object edited is the very one held in
            // its Tag, so the tree shows the change without a reload.
            Entidade entidadeEdicao = (tvEntidadesSalvas.SelectedItem as TreeViewItem).Tag as Entidade;

            // On refusal the form is rebuilt read-only from the unchanged entity, so the typed
            // values vanish and nothing reaches the database.
            if (!EntidadeBO.ValidarSegmentacaoAlteracao(new List<Entidade>() { entidadeEdicao }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
            {
                CbMessageBox.Show(Lang.Message("Sem_permissao_para_alterar_a_entidade"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                stkEntidadePrincipalAtributos.Children.Clear();
                VisualizarAtributosPreenchidos(entidadeEdicao);
                return false;
            }

            // These Tags hold an icon name and an Arquivo only when the user picked new ones
            // during this edit; null keeps the current values.
            if (imgEntidadeIcone.Tag != null)
                entidadeEdicao.Icone = (String)imgEntidadeIcone.Tag;

            if (imgImagemExibicao.Tag != null)
                entidadeEdicao.ImagemExibicao = (Arquivo)imgImagemExibicao.Tag;

            // Mandatory fields are enforced here (pesquisa is false); a failure leaves the tree
            // header and the database untouched.
            if (!InserirAtributosNaEntidade(entidadeEdicao, stkEntidadePrincipalAtributos, false))
                return false;

            // exibeIcone is true for secondary entities and false for the root, matching how their
            // headers were first built.
            UCTreeViewItemEntidadeLigacao UCTreeViewItemEntidade = new UCTreeViewItemEntidadeLigacao(entidadeEdicao, false);
            if (exibeIcone)
                UCTreeViewItemEntidade = new UCTreeViewItemEntidadeLigacao(entidadeEdicao, true);

            // A new header control has no handlers, so click, right-click and hover handlers are
            // attached again to keep the item usable.
            UCTreeViewItemEntidade.MouseLeftButtonUp += TviEntidade_MouseUp;
            UCTreeViewItemEntidade.MouseRightButtonUp += TviEntidade_MouseRightButtonUp;
            UCTreeViewItemEntidade.MouseEnter += (sender, mouseEventArgs) => { TviEntidade_MouseEnter(tvEntidadesSalvas); };
            UCTreeViewItemEntidade.MouseLeave += (sender, mouseEventArgs) => { TviEntidade_MouseLeave(tvEntidadesSalvas); };

            TreeViewItem tviEntidadeEdicao = tvEntidadesSalvas.SelectedItem as TreeViewItem;
            tviEntidadeEdicao.Header = UCTreeViewItemEntidade;
            tviEntidadeEdicao.Tag = entidadeEdicao;

            // The stored record is loaded by IdBanco and the edited entity merged into it with
            // checkinMesclar; this merge option is fixed rather than read from Parametros.
            Entidade entidadeBanco = EntidadeBO.RecuperarEntidadePeloID(entidadeEdicao.EntidadeModelo, entidadeEdicao.IdBanco, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin.checkinMesclar, entidadeEdicao, entidadeBanco, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

            // Redraws the form read-only and clears the icon and image picks so they are not
            // applied again to the next save.
            VisualizarAtributosAlterados(entidadeEdicao);

            return true;
        }

        /// <summary>
        /// Deletes the selected tree item after two dialogs, an informative one and a Yes/No
        /// confirmation. The root entity, a link and a secondary entity each have their own branch.
        /// Items with IdBanco 0 exist only in the tree and are just removed, while stored ones must
        /// pass the validation and segmentation checks and are deleted through the BO before
        /// leaving the tree; a refused check returns with the tree unchanged.
        /// </summary>
        private void ExcluirSelecao()
        {
            try
            {
                // The root item is located by its Name, which GravarEntidadePrincipalNaTreeView
                // sets when creating it.
                TreeViewItem tviEntidadePrincipal = ObjetoVisualHelper.FindChild(tvEntidadesSalvas, "tviEntidadePrincipal", typeof(TreeViewItem)) as TreeViewItem;
                TreeViewItem tviSelecionada = tvEntidadesSalvas.SelectedItem as TreeViewItem;

                // With nothing selected only a hint is shown.
                if (tvEntidadesSalvas.SelectedItem == null)
                    CbMessageBox.Show(Lang.Message("Selecione_uma_entidade_ou_ligacao_da_lista_Entidades_e_Ligacoes"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                else if (tviSelecionada == tviEntidadePrincipal)
                {
                    CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_excluir_a_Entidade_Principal"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                    MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Esta_acao_e_irreversivel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (confirmacaoOperacao == MessageBoxResult.Yes)
                    {
                        Entidade entidadeSelecionada = tviSelecionada.Tag as Entidade;
                        // An IdBanco of 0 marks an object never stored, so removing it from the
                        // tree is enough.
                        if (entidadeSelecionada.IdBanco == 0)
                            tvEntidadesSalvas.Items.Remove(tvEntidadesSalvas.SelectedItem);

                        else
                        {
                            // ValidarExclusaoDeEntidades runs before the segmentation check and
                            // can stop the deletion without any message from this method.
                            if (!AnaliseHelper.ValidarExclusaoDeEntidades(new List<Entidade>() { entidadeSelecionada }))
                                return;

                            if (!EntidadeBO.ValidarSegmentacaoExclusao(new List<Entidade>() { entidadeSelecionada }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                            {
                                CbMessageBox.Show(Lang.Message("Sem_permissao_para_excluir_uma_ou_mais_entidades"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                return;
                            }
                            EntidadeBO.Excluir(new List<Entidade>() { entidadeSelecionada }, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                            tvEntidadesSalvas.Items.Remove(tvEntidadesSalvas.SelectedItem);
                        }

                        // With the root gone the window returns to its first step: the drop area
                        // for a new primary entity and the search and insert buttons.
                        tvEntidadesSalvas.IsEnabled = true;
                        ExibirTelaArrasteEntidadePrincipal();
                        ExibirBotoesPesquisarInserir();
                    }
                    else
                        return;
                }
                else if ((tviSelecionada.Tag) is Ligacao)
                {
                    CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_excluir_a_ligacao_entre_as_duas_Entidades_do_banco_de_dados"),
                    Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                    MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Esta_acao_nao_e_reversivel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (confirmacaoOperacao == MessageBoxResult.Yes)
                    {
                        // The tree has four levels: root entity, one group item per model,
                        // secondary entity, link. From a link item, Parent gives the secondary
                        // entity item and its Parent gives the group item, whatever the variable
                        // names say.
                        TreeViewItem tviLigacaoSelecionada = tvEntidadesSalvas.SelectedItem as TreeViewItem;
                        TreeViewItem tviEntidadeSecundaria = tviLigacaoSelecionada.Parent as TreeViewItem;
                        TreeViewItem tviEntidadePrincipalDoBanco = tviEntidadeSecundaria.Parent as TreeViewItem;

                        Ligacao eLigacao = tviLigacaoSelecionada.Tag as Ligacao;
                        if (eLigacao.IdBanco == 0)
                            tviEntidadeSecundaria.Items.Remove(tviLigacaoSelecionada);
                        else
                        {
                            if (!LigacaoBO.ValidarSegmentacaoExclusao(new List<Ligacao>() { eLigacao }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                            {
                                CbMessageBox.Show(Lang.Message("Sem_permissao_para_excluir_uma_ou_mais_ligacoes"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                return;
                            }

                            LigacaoBO.Excluir(new List<Ligacao>() { eLigacao }, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                            tviEntidadeSecundaria.Items.Remove(tviLigacaoSelecionada);
                        }

                        // Counted before removal: 1 means the secondary entity holding this link
                        // is the only one in its group, so the whole group leaves the root;
                        // otherwise only that secondary entity item is removed and the group
                        // header rebuilt. Either way the secondary entity's node disappears with
                        // its link, though only the link is deleted from the database.
                        if (tviEntidadePrincipalDoBanco.Items.Count == 1)
                        {
                            tviEntidadePrincipal.Items.Remove(tviEntidadePrincipalDoBanco);

                            tvEntidadesSalvas.IsEnabled = true;
                            ExibirTelaArrasteEntidadeSecundaria();
                        }
                        else
                        {
                            tviEntidadePrincipalDoBanco.Items.Remove(tviEntidadeSecundaria);

                            Entidade entidadeSelecionada = tviEntidadePrincipalDoBanco.Tag as Entidade;
                            // The group header is rebuilt from the group's own Tag entity and the
                            // group item, after a child has left it.
                            tviEntidadePrincipalDoBanco.Header = new UCTreeViewItemEntidadeLigacao(entidadeSelecionada, tviEntidadePrincipalDoBanco);

                            tvEntidadesSalvas.IsEnabled = true;
                            ExibirTelaArrasteEntidadeSecundaria();
                        }
                    }
                    else
                        return;
                }
                else
                {
                    // Secondary-entity branch: an item whose parent is the root is a group item,
                    // and selecting one deletes nothing.
                    if (tviSelecionada.Parent == tviEntidadePrincipal)
                        return;

                    CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_excluir_a_Entidade_Secundaria_e_a_sua_ligacao_com_a_Entidade_Principal_do_banco_de_dados"),
                        Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                    MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Esta_acao_nao_e_reversivel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (confirmacaoOperacao == MessageBoxResult.Yes)
                    {
                        if (tvEntidadesSalvas.SelectedItem == null)
                        {
                            CbMessageBox.Show(Lang.Message("Selecione_uma_entidade_ou_ligacao_da_lista_Entidades_e_Ligacoes"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                            return;
                        }

                        // The selected item is a secondary entity here, so its parent is the group
                        // and the group's parent is the root.
                        TreeViewItem tviEntidadeSecundaria = tviSelecionada.Parent as TreeViewItem;
                        tviEntidadePrincipal = tviEntidadeSecundaria.Parent as TreeViewItem;

                        // Same rule as for links: when the group holds only this entity the group
                        // itself leaves the root; otherwise only the entity item is removed and
                        // the group header is rebuilt.
                        if ((tviEntidadeSecundaria.Items.Count) <= 1)
                        {
                            Entidade entidadeAExcluir = tviSelecionada.Tag as Entidade;
                            if (entidadeAExcluir.IdBanco == 0)
                                tviEntidadeSecundaria.Items.Remove(tviSelecionada);
                            else
                            {
                                if (!AnaliseHelper.ValidarExclusaoDeEntidades(new List<Entidade>() { entidadeAExcluir }))
                                    return;

                                if (!EntidadeBO.ValidarSegmentacaoExclusao(new List<Entidade>() { entidadeAExcluir }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                                {
                                    CbMessageBox.Show(Lang.Message("Sem_permissao_para_excluir_uma_ou_mais_entidades"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                    return;
                                }

                                EntidadeBO.Excluir(new List<Entidade>() { entidadeAExcluir }, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                                tviEntidadeSecundaria.Items.Remove(tviSelecionada);
                            }

                            tviEntidadePrincipal.Items.Remove(tviEntidadeSecundaria);

                            ExibirTelaArrasteEntidadeSecundaria();
                            tvEntidadesSalvas.IsEnabled = true;
                        }
                        else if (tviEntidadeSecundaria.Items.Count > 1)
                        {
                            // Second case of that rule: other secondary entities remain in the
                            // group.
                            Entidade entidadeAExcluir = tviSelecionada.Tag as Entidade;
                            if (entidadeAExcluir.IdBanco == 0)
                                tviEntidadeSecundaria.Items.Remove(tviSelecionada);
                            else
                            {
                                if (!AnaliseHelper.ValidarExclusaoDeEntidades(new List<Entidade>() { entidadeAExcluir }))
                                    return;

                                if (!EntidadeBO.ValidarSegmentacaoExclusao(new List<Entidade>() { entidadeAExcluir }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                                {
                                    CbMessageBox.Show(Lang.Message("Sem_permissao_para_excluir_uma_ou_mais_entidades"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                    return;
                                }

                                EntidadeBO.Excluir(new List<Entidade>() { entidadeAExcluir }, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                                tviEntidadeSecundaria.Items.Remove(tviSelecionada);
                            }

                            tviEntidadeSecundaria.Header = new UCTreeViewItemEntidadeLigacao(entidadeAExcluir, tviEntidadeSecundaria);

                            ExibirTelaArrasteEntidadeSecundaria();
                            tvEntidadesSalvas.IsEnabled = true;
                        }
                    }
                    else
                        return;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region [ CONTROLE DE ATRIBUTOS ]
        /// <summary>
        /// Empties only TextBox fields; ComboBox, CheckBox and attachment fields keep their values.
        /// </summary>
        public void ResetAtributos(StackPanel stack)
        {
            foreach (TextBox textBox in stack.Children.OfType<TextBox>())
            {
                textBox.Text = String.Empty;
            }
        }

        /// <summary>
        /// Builds the editable form for a model: clears the stack, adds one field per model
        /// attribute and then the standard entity attributes, sets margins and focuses the first
        /// field. InserirAtributosNaEntidade later reads each field's Tag as its AtributoModelo, in
        /// this same child order.
        /// </summary>
        private void PreencherAtributosNaEntidade(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            stack.Children.Clear();

            #region [ ATRIBUTOS ]
            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }
            #endregion

            #region [ ATRIBUTOS PADRÃO ]
            foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement);
            }
            #endregion

            #region [ PERSONALIZAÇÃO CHECKIN ]
            // Every child is treated as a FrameworkElement; the margin is 20 left, 0 top, 40 right
            // and 10 bottom.
            foreach (FrameworkElement campoAtributo in stack.Children)
            {
                campoAtributo.Margin = new Thickness(20, 0, 40, 10);
            }

            // A layout pass first brings the new fields into a measured, visible state so that the
            // focus call can take effect.
            stack.UpdateLayout();

            stack.Children.OfType<UIElement>().First().Focus();
            #endregion
        }

        /// <summary>
        /// Same form building for the link fields in stkLigacoesEntidadeSecundaria, using the
        /// standard link attributes; unlike the entity version it sets no margins.
        /// </summary>
        private void PreencherAtributosNaLigacao(LigacaoModelo ligacaoModelo)
        {
            stkLigacoesEntidadeSecundaria.Children.Clear();

            #region [ ATRIBUTOS ]
            foreach (AtributoModelo atributoModelo in ligacaoModelo.Atributos)
            {
                stkLigacoesEntidadeSecundaria.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Ligacao) as UIElement);
            }
            #endregion

            #region [ ATRIBUTOS PADRÃO ]
            foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, true))
            {
                stkLigacoesEntidadeSecundaria.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Ligacao) as UIElement);
            }
            #endregion

            #region [ PERSONALIZAÇÃO CHECKIN ]
            stkLigacoesEntidadeSecundaria.UpdateLayout();

            stkLigacoesEntidadeSecundaria.Children.OfType<UIElement>().First().Focus();
            #endregion
        }

        /// <summary>
        /// Read-only refresh after a save: disables the Alterar buttons, clears the icon image and
        /// the icon pick, shows the Editar button and redraws the fields. The entity branch also
        /// clears the display-image pick, the link branch leaves it.
        /// </summary>
        private void VisualizarAtributosAlterados(Objeto x)
        {
            try
            {
                if (x is Entidade)
                {
                    Entidade entidade = x as Entidade;
                    DesabilitarBotoes();

                    imgEntidadeIcone.Source = null;
                    imgEntidadeIcone.Tag = null;
                    imgImagemExibicao.Tag = null;

                    stkBotaoEditar.Visibility = Visibility.Visible;

                    stkEntidadePrincipalAtributos.Children.Clear();

                    VisualizarAtributosPreenchidos(entidade);

                    ExibirTelaEntidadePrincipal();
                }
                else
                {
                    Ligacao ligacao = x as Ligacao;

                    DesabilitarBotoes();

                    imgEntidadeIcone.Source = null;
                    imgEntidadeIcone.Tag = null;

                    stkBotaoEditar.Visibility = Visibility.Visible;

                    stkEntidadePrincipalAtributos.Children.Clear();

                    VisualizarAtributosPreenchidos(ligacao);

                    ExibirTelaEntidadePrincipal();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills stack with editable fields holding the values of an entity chosen by a search, and
        /// sets the primary group header and icon. Attachment fields are added without a value by
        /// this method.
        /// </summary>
        private void VisualizarAtributos(Entidade entidade, StackPanel stack)
        {
            try
            {
                stack.Children.Clear();

                grbEntidadePrincipal.Header = $"{entidade.EntidadeModelo.NomeExibicao} - {Lang.Label("Entidade_Principal")}";

                imgEntidadeIcone.Source = IconeHelper.GetIcone(entidade.Icone);

                // When the secondary panel is up the same icon is also shown there, since stack
                // may then be the secondary one.
                if (grbEntidadeSecundaria.IsVisible)
                    imgEntidadeSecundariaIcone.Source = IconeHelper.GetIcone(entidade.Icone);

                #region [ ATRIBUTOS ]
                JObject jAtributosEntidade = entidade.GetJAtributos();
                // One parameter object serves every attribute: AtributoModelo is swapped per
                // field, and values come back as plain strings without mask so they can go
                // straight into a text field.
                AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true };

                foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
                {
                    getParametros.AtributoModelo = atributoModelo;

                    UIElement atributoUI = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement;
                    // A result that is not a string becomes null through the as cast and leaves
                    // the field empty.
                    string valorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, getParametros) as string;

                    if (atributoUI is TextBox)
                        ((TextBox)atributoUI).Text = valorAtributo;

                    if (atributoUI is ComboBox)
                        ((ComboBox)atributoUI).Text = valorAtributo;

                    // Tri-state mapping: empty or null gives an indeterminate box, exactly "True"
                    // gives checked and anything else unchecked, so "False" and also a lower-case
                    // "true" both end unchecked.
                    if (atributoUI is CheckBox)
                    {
                        if (String.IsNullOrEmpty(valorAtributo))
                            ((CheckBox)atributoUI).IsChecked = null;

                        else if (valorAtributo == "True")
                            ((CheckBox)atributoUI).IsChecked = true;

                        else
                            ((CheckBox)atributoUI).IsChecked = false;
                    }

                    stack.Children.Add(atributoUI);
                }
                #endregion

                #region [ ATRIBUTOS PADRÃO ]
                // The standard entity attributes follow the model's own, in the same order
                // PreencherAtributosNaEntidade uses.
                foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                {
                    getParametros.AtributoModelo = atributoPadrao;

                    UIElement atributoPadraoUI = AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement;
                    string valorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, getParametros) as string;

                    if (atributoPadraoUI is TextBox)
                        ((TextBox)atributoPadraoUI).Text = valorAtributo;

                    if (atributoPadraoUI is ComboBox)
                        ((ComboBox)atributoPadraoUI).Text = valorAtributo;

                    if (atributoPadraoUI is CheckBox)
                    {
                        if (String.IsNullOrEmpty(valorAtributo))
                            ((CheckBox)atributoPadraoUI).IsChecked = null;

                        else if (valorAtributo == "True")
                            ((CheckBox)atributoPadraoUI).IsChecked = true;

                        else
                            ((CheckBox)atributoPadraoUI).IsChecked = false;
                    }

                    stack.Children.Add(atributoPadraoUI);
                }
                #endregion
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the form in stack into the entity's attribute JSON. Fields are read in child
        /// order, each with its AtributoModelo taken from Tag; unless pesquisa is true, an empty
        /// mandatory field stops the copy with a message and focus on it, returning false. Search
        /// callers pass true so that a partly filled form can still serve as criteria. Any
        /// exception is shown and returns false.
        /// </summary>
        private bool InserirAtributosNaEntidade(Entidade entidade, StackPanel stack, bool pesquisa)
        {
            try
            {
                JObject jAtributosEntidade = entidade.GetJAtributos();
                // GerarHash is false for the individual values; the discriminator hash is set
                // separately by SetHashDiscriminadores.
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros { MascaraCustomizada = string.Empty, GerarHash = false };

                foreach (Object atributo in stack.Children)
                {
                    #region [ TEXTBOX ]
                    if (atributo is TextBox)
                    {
                        setParametros.AtributoModelo = ((TextBox)atributo).Tag as AtributoModelo;
                        setParametros.ValorAtributo = ((TextBox)atributo).Text;

                        // Example: a mandatory text field left empty fails only when pesquisa is
                        // false; in a search the empty value is written like any other.
                        if (!pesquisa && (setParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(setParametros.ValorAtributo)))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            ((TextBox)atributo).Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(jAtributosEntidade, setParametros);
                    }
                    #endregion
                    #region [ COMBOBOX ]
                    else if (atributo is ComboBox)
                    {
                        setParametros.AtributoModelo = ((ComboBox)atributo).Tag as AtributoModelo;
                        setParametros.ValorAtributo = ((ComboBox)atributo).Text;

                        if (!pesquisa && (setParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(setParametros.ValorAtributo)))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            ((ComboBox)atributo).Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(jAtributosEntidade, setParametros);
                    }
                    #endregion
                    #region [ CHECKBOX ]
                    else if (atributo is CheckBox)
                    {
                        // An indeterminate box is skipped outright: no value is written and no
                        // mandatory check applies to it. A checked or cleared box is written as
                        // "True" or "False" through bool?.ToString.
                        if (((CheckBox)atributo).IsChecked != null)
                        {
                            setParametros.AtributoModelo = ((CheckBox)atributo).Tag as AtributoModelo;
                            setParametros.ValorAtributo = ((CheckBox)atributo).IsChecked == null ? null : ((CheckBox)atributo).IsChecked.ToString();

                            if (!pesquisa && setParametros.AtributoModelo.Obrigatorio && ((CheckBox)atributo).IsChecked == null)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                ((CheckBox)atributo).Focus();
                                return false;
                            }

                            AtributoHelper.SetValorAtributo(jAtributosEntidade, setParametros);
                        }
                    }
                    #endregion
                    #region [ GRID ]
                    else if (atributo is Grid)
                    {
                        // Attachment fields are Grids whose Tag holds the picked Arquivo, FotoFace
                        // or Digital, and null when nothing was picked.
                        Grid grdPrincipal = atributo as Grid;

                        if (grdPrincipal == null)
                            continue;

                        // The AtributoModelo is read from the first Button's Tag; a Grid without a
                        // Button is skipped entirely.
                        Button btnAtributo = grdPrincipal.Children.OfType<Button>().FirstOrDefault();

                        if (btnAtributo == null)
                            continue;

                        setParametros.AtributoModelo = btnAtributo.Tag as AtributoModelo;

                        // When the button carries no model, the first child with any Tag supplies
                        // it.
                        if (setParametros.AtributoModelo == null)
                        {
                            FrameworkElement fUIElement = grdPrincipal.Children.OfType<FrameworkElement>().FirstOrDefault(x => x.Tag != null);
                            setParametros.AtributoModelo = fUIElement.Tag as AtributoModelo;
                        }

                        if (!pesquisa && (setParametros.AtributoModelo.Obrigatorio && grdPrincipal.Tag == null))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            return false;
                        }

                        // A picked object is stored as its JSON text with TipoObjeto set to
                        // Entidade; with no pick an empty string is stored.
                        if (grdPrincipal.Tag != null)
                        {
                            if (grdPrincipal.Tag is Arquivo)
                            {
                                Arquivo arquivo = grdPrincipal.Tag as Arquivo;
                                arquivo.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                            }
                            else if (grdPrincipal.Tag is FotoFace)
                            {
                                FotoFace fotofaceSelecionada = grdPrincipal.Tag as FotoFace;
                                fotofaceSelecionada.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = fotofaceSelecionada.ToJObject(true).ToString();
                            }
                            else if (grdPrincipal.Tag is Digital)
                            {
                                Digital digitalSelecionada = grdPrincipal.Tag as Digital;
                                digitalSelecionada.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = digitalSelecionada.ToJObject().ToString();
                            }
                        }
                        else
                        {
                            setParametros.ValorAtributo = "";
                        }

                        AtributoHelper.SetValorAtributo(jAtributosEntidade, setParametros);
                    }
                    #endregion

                    // This block sits inside the loop, so after every child the discriminator hash
                    // is recomputed and the JSON stored back with SetJAtributos. When a later
                    // mandatory check fails, the values of earlier children have already been
                    // passed to the entity; with an empty stack nothing is stored at all.
                    AtributoHelperGetParametros getHashParametro = new AtributoHelperGetParametros
                    {
                        RetornarComoString = true,
                        NomeObjeto = entidade.EntidadeModelo.Nome,
                        AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                    };

                    // The discriminators come from EntidadeHelper for this entity; the tree
                    // methods later compare entities by HashDiscriminadores to spot duplicates.
                    AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, getHashParametro);
                    entidade.SetJAtributos(jAtributosEntidade, true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Link counterpart of InserirAtributosNaEntidade without a search mode: mandatory fields
        /// are always enforced, and the hash and SetJAtributos run once after the loop, only when
        /// every field passed.
        /// </summary>
        private bool InserirAtributosNaLigacao(Ligacao ligacao, StackPanel stack)
        {
            try
            {
                JObject jAtributosLigacao = ligacao.GetJAtributos();
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros { MascaraCustomizada = string.Empty, GerarHash = false };

                foreach (Object atributo in stack.Children)
                {
                    #region [ TEXTBOX ]
                    if (atributo is TextBox)
                    {
                        setParametros.AtributoModelo = ((TextBox)atributo).Tag as AtributoModelo;
                        setParametros.ValorAtributo = ((TextBox)atributo).Text;

                        // No pesquisa flag here: an empty mandatory field always stops the copy.
                        if (setParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(setParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            ((TextBox)atributo).Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(jAtributosLigacao, setParametros);
                    }
                    #endregion
                    #region [ COMBOBOX ]
                    else if (atributo is ComboBox)
                    {
                        setParametros.AtributoModelo = ((ComboBox)atributo).Tag as AtributoModelo;
                        setParametros.ValorAtributo = ((ComboBox)atributo).Text;

                        if (setParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(setParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            ((ComboBox)atributo).Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(jAtributosLigacao, setParametros);
                    }
                    #endregion
                    #region [ CHECKBOX ]
                    else if (atributo is CheckBox)
                    {
                        if (((CheckBox)atributo).IsChecked != null)
                        {
                            setParametros.AtributoModelo = ((CheckBox)atributo).Tag as AtributoModelo;
                            setParametros.ValorAtributo = ((CheckBox)atributo).IsChecked == null ? null : ((CheckBox)atributo).IsChecked.ToString();

                            if (setParametros.AtributoModelo.Obrigatorio && ((CheckBox)atributo).IsChecked == null)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                ((CheckBox)atributo).Focus();
                                return false;
                            }

                            AtributoHelper.SetValorAtributo(jAtributosLigacao, setParametros);
                        }
                    }
                    #endregion
                    #region [ GRID ]
                    else if (atributo is Grid)
                    {
                        Grid grdPrincipal = atributo as Grid;

                        if (grdPrincipal == null)
                            continue;

                        Button btnAtributo = grdPrincipal.Children.OfType<Button>().FirstOrDefault();

                        if (btnAtributo == null)
                            continue;

                        setParametros.AtributoModelo = btnAtributo.Tag as AtributoModelo;

                        if (setParametros.AtributoModelo.Obrigatorio && grdPrincipal.Tag == null)
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            return false;
                        }

                        if (grdPrincipal.Tag != null)
                        {
                            if (grdPrincipal.Tag is Arquivo)
                            {
                                Arquivo arquivo = grdPrincipal.Tag as Arquivo;
                                arquivo.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                            }
                            else if (grdPrincipal.Tag is FotoFace)
                            {
                                FotoFace fotofaceSelecionada = grdPrincipal.Tag as FotoFace;
                                fotofaceSelecionada.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = fotofaceSelecionada.ToJObject(true).ToString();
                            }
                            else if (grdPrincipal.Tag is Digital)
                            {
                                Digital digitalSelecionada = grdPrincipal.Tag as Digital;
                                digitalSelecionada.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = digitalSelecionada.ToJObject().ToString();
                            }
                        }
                        else
                        {
                            setParametros.ValorAtributo = "";
                        }

                        AtributoHelper.SetValorAtributo(jAtributosLigacao, setParametros);
                    }
                    #endregion
                }

                // Hash and store happen once, after the whole loop.
                AtributoHelperGetParametros getHashParametro = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacao.LigacaoModelo.Nome,
                    AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributosLigacao, getHashParametro);
                ligacao.SetJAtributos(jAtributosLigacao, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows an entity or a link read-only in stkEntidadePrincipalAtributos, which callers
        /// clear first since this method only appends. Entities get their icon, a 100 by 100
        /// display image and attachment previews; links get the LigacaoAzul icon and plain fields.
        /// It ends by switching to the view buttons and the primary panel.
        /// </summary>
        private void VisualizarAtributosPreenchidos(Objeto x)
        {
            try
            {
                if (x is Entidade)
                {
                    Entidade entidade = x as Entidade;

                    imgEntidadeIcone.Source = IconeHelper.GetIcone(entidade.Icone);
                    imgImagemExibicao.Source = null;

                    // The display image is cleared first so an entity without one does not keep
                    // the previous entity's picture.
                    if (entidade.ImagemExibicao != null)
                        imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(entidade.ImagemExibicao.Binario, 100, 100);

                    grbEntidadePrincipal.Header = $"{Lang.Label("Visualizando")} {entidade.EntidadeModelo.NomeExibicao}";

                    #region [ ATRIBUTOS ]
                    JObject jAtributos = entidade.GetJAtributos();
                    // Values come back unmasked as strings; RetornarComoString is turned off
                    // briefly for attachment fields and restored after each one.
                    AtributoHelperGetParametros getParametrosAtributos = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true };

                    foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
                    {
                        getParametrosAtributos.AtributoModelo = atributoModelo;

                        UIElement atributoUI = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement;
                        // Fields are created disabled for viewing; the Editar handlers enable them
                        // again.
                        atributoUI.IsEnabled = false;

                        string valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as string;

                        if (atributoUI is TextBox)
                            ((TextBox)atributoUI).Text = valorAtributo;

                        if (atributoUI is ComboBox)
                            ((ComboBox)atributoUI).Text = valorAtributo;

                        if (atributoUI is CheckBox)
                        {
                            if (String.IsNullOrEmpty(valorAtributo))
                                ((CheckBox)atributoUI).IsChecked = null;

                            else if (valorAtributo == "True")
                                ((CheckBox)atributoUI).IsChecked = true;

                            else
                                ((CheckBox)atributoUI).IsChecked = false;
                        }

                        // Attachment fields with a stored value get a preview icon, their file
                        // name and the typed object in the Grid's Tag, which
                        // InserirAtributosNaEntidade reads back on save.
                        if ((atributoUI is Grid) && !String.IsNullOrEmpty(valorAtributo))
                        {
                            Grid grdPrincipal = (Grid)atributoUI;
                            // Expects the attachment Grid to hold a Border around the preview
                            // Image as child 0 and the file name TextBox as child 1; any other
                            // layout makes these casts throw, and the catch reports it.
                            Image iconeAnexo = (Image)((Border)grdPrincipal.Children[0]).Child;
                            TextBox txbDirArquivo = (TextBox)grdPrincipal.Children[1];

                            // Reading the same attribute again with RetornarComoString false
                            // returns the typed Arquivo, FotoFace or Digital instead of its text.
                            getParametrosAtributos.RetornarComoString = false;

                            switch (atributoModelo.Tipo)
                            {
                                case TipoDeDado.Arquivo:
                                    Arquivo arquivoSelecionado = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as Arquivo;
                                    iconeAnexo.Source = ImagemHelper.FindIconForFilename(arquivoSelecionado.Extensao, true);
                                    grdPrincipal.Tag = arquivoSelecionado;
                                    txbDirArquivo.Text = arquivoSelecionado.NomeArquivo;
                                    break;

                                case TipoDeDado.FotoIdentificacao:
                                    getParametrosAtributos.RetornarComoString = false;
                                    FotoFace fotofaceSelecionada = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as FotoFace; ;
                                    iconeAnexo.Source = ReconhecimentoFacialHelper.GetFaceRecortada(fotofaceSelecionada);
                                    grdPrincipal.Tag = fotofaceSelecionada;
                                    txbDirArquivo.Text = fotofaceSelecionada.NomeArquivo;
                                    break;

                                case TipoDeDado.Digital:
                                    getParametrosAtributos.RetornarComoString = false;
                                    Digital digitalSelecionada = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as Digital; ;
                                    iconeAnexo.Source = DigitalHelper.GetImagemDigital(digitalSelecionada);

                                    grdPrincipal.Tag = digitalSelecionada;
                                    txbDirArquivo.Text = digitalSelecionada.NomeArquivo;
                                    break;
                            }

                            // Restored so the next attribute in the loop is read as a string
                            // again.
                            getParametrosAtributos.RetornarComoString = true;
                        }

                        stkEntidadePrincipalAtributos.Children.Add(atributoUI);
                    }
                    #endregion

                    #region [ ATRIBUTOS PADRÃO ]
                    // Standard entity attributes get the same treatment, attachment previews
                    // included.
                    foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        getParametrosAtributos.AtributoModelo = atributoPadrao;

                        UIElement atributoPadraoUI = AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement;
                        atributoPadraoUI.IsEnabled = false;

                        string valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as string;

                        if (atributoPadraoUI is TextBox)
                            ((TextBox)atributoPadraoUI).Text = valorAtributo;

                        if (atributoPadraoUI is ComboBox)
                            ((ComboBox)atributoPadraoUI).Text = valorAtributo;

                        if (atributoPadraoUI is CheckBox)
                        {
                            if (String.IsNullOrEmpty(valorAtributo))
                                ((CheckBox)atributoPadraoUI).IsChecked = null;

                            else if (valorAtributo == "True")
                                ((CheckBox)atributoPadraoUI).IsChecked = true;

                            else
                                ((CheckBox)atributoPadraoUI).IsChecked = false;
                        }

                        if ((atributoPadraoUI is Grid) && !String.IsNullOrEmpty(valorAtributo))
                        {
                            Grid grdPrincipal = (Grid)atributoPadraoUI;
                            Image iconeAnexo = (Image)((Border)grdPrincipal.Children[0]).Child;
                            TextBox txbDirArquivo = (TextBox)grdPrincipal.Children[1];

                            getParametrosAtributos.RetornarComoString = false;

                            switch (atributoPadrao.Tipo)
                            {
                                case TipoDeDado.Arquivo:
                                    Arquivo arquivoSelecionado = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as Arquivo;
                                    iconeAnexo.Source = ImagemHelper.FindIconForFilename(arquivoSelecionado.Extensao, true);
                                    grdPrincipal.Tag = arquivoSelecionado;
                                    txbDirArquivo.Text = arquivoSelecionado.NomeArquivo;
                                    break;

                                case TipoDeDado.FotoIdentificacao:
                                    getParametrosAtributos.RetornarComoString = false;
                                    FotoFace fotofaceSelecionada = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as FotoFace; ;
                                    iconeAnexo.Source = ReconhecimentoFacialHelper.GetFaceRecortada(fotofaceSelecionada);
                                    grdPrincipal.Tag = fotofaceSelecionada;
                                    txbDirArquivo.Text = fotofaceSelecionada.NomeArquivo;
                                    break;

                                case TipoDeDado.Digital:
                                    getParametrosAtributos.RetornarComoString = false;
                                    Digital digitalSelecionada = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as Digital; ;
                                    iconeAnexo.Source = DigitalHelper.GetImagemDigital(digitalSelecionada);
                                    grdPrincipal.Tag = digitalSelecionada;
                                    txbDirArquivo.Text = digitalSelecionada.NomeArquivo;
                                    break;
                            }

                            getParametrosAtributos.RetornarComoString = true;
                        }

                        stkEntidadePrincipalAtributos.Children.Add(atributoPadraoUI);
                    }
                    #endregion
                }
                else
                {
                    Ligacao ligacao = x as Ligacao;

                    // Links get the LigacaoAzul resource as icon, and any display image is
                    // cleared.
                    imgEntidadeIcone.Source = (ImageSource)FindResource("LigacaoAzul");
                    imgImagemExibicao.Source = null;

                    grbEntidadePrincipal.Header = $"{Lang.Label("Visualizando")} {ligacao.LigacaoModelo.NomeExibicao}";
                    // Fallback header when the link model has no display name.
                    if (ligacao.LigacaoModelo.NomeExibicao == null)
                        grbEntidadePrincipal.Header = $"{Lang.Label("Visualizando")} {Lang.Label("Informacoes_da_Ligacao")}";

                    #region [ ATRIBUTOS ]
                    JObject jAtributos = ligacao.GetJAtributos();
                    AtributoHelperGetParametros getParametrosAtributos = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true };

                    foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
                    {
                        getParametrosAtributos.AtributoModelo = atributoModelo;

                        UIElement atributoUI = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Ligacao) as UIElement;
                        atributoUI.IsEnabled = false;

                        string valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as string;

                        if (atributoUI is TextBox)
                            ((TextBox)atributoUI).Text = valorAtributo;

                        if (atributoUI is ComboBox)
                            ((ComboBox)atributoUI).Text = valorAtributo;

                        if (atributoUI is CheckBox)
                        {
                            if (String.IsNullOrEmpty(valorAtributo))
                                ((CheckBox)atributoUI).IsChecked = null;

                            else if (valorAtributo == "True")
                                ((CheckBox)atributoUI).IsChecked = true;

                            else
                                ((CheckBox)atributoUI).IsChecked = false;
                        }

                        stkEntidadePrincipalAtributos.Children.Add(atributoUI);
                    }
                    #endregion

                    #region [ ATRIBUTOS PADRÃO ]
                    // The standard attributes are added to links through the link list of
                    // standard attributes.
                    foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, true))
                    {
                        getParametrosAtributos.AtributoModelo = atributoPadrao;

                        UIElement atributoPadraoUI = AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Ligacao) as UIElement;
                        atributoPadraoUI.IsEnabled = false;

                        string valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, getParametrosAtributos) as string;

                        if (atributoPadraoUI is TextBox)
                            ((TextBox)atributoPadraoUI).Text = valorAtributo;

                        if (atributoPadraoUI is ComboBox)
                            ((ComboBox)atributoPadraoUI).Text = valorAtributo;

                        if (atributoPadraoUI is CheckBox)
                        {
                            if (String.IsNullOrEmpty(valorAtributo))
                                ((CheckBox)atributoPadraoUI).IsChecked = null;

                            else if (valorAtributo == "True")
                                ((CheckBox)atributoPadraoUI).IsChecked = true;

                            else
                                ((CheckBox)atributoPadraoUI).IsChecked = false;
                        }

                        stkEntidadePrincipalAtributos.Children.Add(atributoPadraoUI);
                    }
                    #endregion

                }

                #region [ PERSONALIZAÇÃO CHECKIN ]
                // Same margins as the editable forms.
                foreach (FrameworkElement atributo in stkEntidadePrincipalAtributos.Children)
                {
                    atributo.Margin = new Thickness(20, 0, 40, 10);
                }

                // Entities and links both end up in the primary panel with the view buttons; the
                // Editar handlers take it from there.
                ExibirBotoesEditarAlterar();
                ExibirTelaEntidadePrincipal();
                #endregion
            }
            
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Blanks the text, combo and check fields of stack, leaving attachment Grids as they are.
        /// Inside the loop entidadeSecundaria is also replaced, once per child and whichever stack
        /// is passed, by a blank entity of the same model and icon.
        /// </summary>
        private void LimparAtributos(StackPanel stack)
        {
            foreach (UIElement item in stack.Children.OfType<UIElement>())
            {
                if (item is TextBox)
                    (item as TextBox).Text = "";

                else if (item is ComboBox)
                    (item as ComboBox).SelectedIndex = -1;

                else if (item is CheckBox)
                    (item as CheckBox).IsChecked = null;

                entidadeSecundaria = new Entidade(entidadeSecundaria.EntidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeSecundaria.Icone);
            }
        }
        #endregion
        #region [ CONTROLE DE TELA ]
        /// <summary>
        /// Starts a new primary entity from a dropped ImagemEntidade: resets icon and image picks,
        /// enables their buttons, clears the form and the whole saved tree, shows the model's icon
        /// and header and builds its fields. The tree stays disabled until an insert, search or
        /// cancel enables it again.
        /// </summary>
        private void PreencherTelaEntidadePrincipal(DragEventArgs e)
        {
            imgEntidadeIcone.Tag = null;
            imgImagemExibicao.Tag = null;

            btnAlterarIcone.IsEnabled = true;
            btnAlterarImagemExibicao.IsEnabled = true;

            stkEntidadePrincipalAtributos.Children.Clear();

            tvEntidadesSalvas.Items.Clear();
            tvEntidadesSalvas.IsEnabled = false;

            // Callers check GetDataPresent(typeof(ImagemEntidade)) before calling, so the drop
            // data holds this type.
            ImagemEntidade imagemIcone = e.Data.GetData(typeof(ImagemEntidade)) as ImagemEntidade;
            EntidadeModelo eModelo = imagemIcone.EntidadeModelo;

            imgEntidadeIcone.Source = imagemIcone.Imagem;
            grbEntidadePrincipal.Header = $"{eModelo.NomeExibicao} - {Lang.Label("Entidade_Principal")}";

            ExibirBotoesPesquisarInserir();
            ExibirTelaEntidadePrincipal();

            PreencherAtributosNaEntidade(eModelo, stkEntidadePrincipalAtributos);
            // The entity is created after the fields exist; it takes the model, the logged user's
            // id (null when there is no user) and the dropped icon name.
            entidadePrincipal = new Entidade(eModelo, App.UsuarioLogado?.UsuarioID, imagemIcone.NomeIcone);
        }

        /// <summary>
        /// Secondary counterpart: fills the secondary form from the dropped model, keeps the saved
        /// tree but disables it, and creates a blank entidadeSecundaria.
        /// </summary>
        private void PreencherTelaEntidadeSecundaria(DragEventArgs e)
        {
            tvEntidadesSalvas.IsEnabled = false;

            imgEntidadeSecundariaIcone.Tag = null;
            imgImagemExibicaoSecundaria.Tag = null;

            ImagemEntidade imagemIconeSecundaria = e.Data.GetData(typeof(ImagemEntidade)) as ImagemEntidade;
            EntidadeModelo eModelo = imagemIconeSecundaria.EntidadeModelo;

            imgEntidadeSecundariaIcone.Source = imagemIconeSecundaria.Imagem;
            grbEntidadeSecundaria.Header = $"{eModelo.NomeExibicao} {Lang.Label("Ligado_a_Entidade_Principal")}";

            ExibirTelaEntidadeSecundaria();

            PreencherAtributosNaEntidade(eModelo, stkEntidadeSecundariaAtributos);
            entidadeSecundaria = new Entidade(eModelo, App.UsuarioLogado?.UsuarioID, imagemIconeSecundaria.NomeIcone);
        }

        /// <summary>
        /// Overload used by the insert-more button of the primary form: the secondary form opens
        /// for the primary's own model, with that model's first icon.
        /// </summary>
        private void PreencherTelaEntidadeSecundaria(EntidadeModelo entidadeModelo)
        {
            imgEntidadeSecundariaIcone.Source = IconeHelper.GetIcone(entidadeModelo.Icones[0]);
            grbEntidadeSecundaria.Header = $"{entidadeModelo.NomeExibicao} {Lang.Label("Ligado_a_Entidade_Principal")}";

            ExibirTelaEntidadeSecundaria();

            PreencherAtributosNaEntidade(entidadeModelo, stkEntidadeSecundariaAtributos);
            entidadeSecundaria = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
        }

        /// <summary>
        /// Each of these screen methods sets all five panels and leaves exactly one visible;
        /// grdPrincipal_Drop and the buttons read that visibility to know the current step. This
        /// one shows the primary form.
        /// </summary>
        private void ExibirTelaEntidadePrincipal()
        {
            grbEntidadeSecundaria.Visibility = Visibility.Collapsed;
            ucArrasteAqui.Visibility = Visibility.Collapsed;
            grbEntidadePrincipal.Visibility = Visibility.Visible;
            ucArrasteEntidadeSecundaria.Visibility = Visibility.Collapsed;
            grbLigacao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the secondary entity form.
        /// </summary>
        private void ExibirTelaEntidadeSecundaria()
        {
            grbEntidadeSecundaria.Visibility = Visibility.Visible;
            ucArrasteAqui.Visibility = Visibility.Collapsed;
            grbEntidadePrincipal.Visibility = Visibility.Collapsed;
            ucArrasteEntidadeSecundaria.Visibility = Visibility.Collapsed;
            grbLigacao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the link form, opened by AvancarParaLigacao.
        /// </summary>
        private void ExibirTelaLigacao()
        {
            grbEntidadeSecundaria.Visibility = Visibility.Collapsed;
            ucArrasteAqui.Visibility = Visibility.Collapsed;
            grbEntidadePrincipal.Visibility = Visibility.Collapsed;
            ucArrasteEntidadeSecundaria.Visibility = Visibility.Collapsed;
            grbLigacao.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the link step: LigacaoHelper lists the link models that fit the two entities and
        /// cbLigacoes is set up from that. No model: a disabled combo with one label and a link on
        /// a plain LigacaoModelo. One model: a disabled combo with it selected and the link built
        /// on it. Several: an enabled combo with no selection, and the link is built only when the
        /// user picks one.
        /// </summary>
        private void AvancarParaLigacao()
        {
            stkLigacoesEntidadeSecundaria.Children.Clear();

            List<LigacaoModelo> ligacoesPossiveis = LigacaoHelper.GetLigacoesPossiveisEntreDuasEntidades(App.Modelo.Ligacoes, entidadePrincipal, entidadeSecundaria);
            
            // Items can only be changed directly while ItemsSource is null, so the source is
            // detached before Items.Clear.
            cbLigacoes.ItemsSource = null;

            if (ligacoesPossiveis.Count == 0)
            {
                // Example: with no model the combo holds one string; setting SelectedIndex to 0
                // raises SelectionChanged, but that handler returns because ItemsSource is null,
                // so the link created below is the one kept.
                cbLigacoes.Items.Clear();
                cbLigacoes.IsEnabled = false;
                cbLigacoes.Items.Add(Lang.Label("Ligacao"));
                cbLigacoes.SelectedIndex = 0;

                //GRAVAR LIGAÇÃO GENÉRICA

                LigacaoModelo ligacaoGenerica = new LigacaoModelo();
                // With no link model defined between these two entities, the link is built on a
                // new, plain LigacaoModelo.
                ligacaoComEntidadeSecundaria = new Ligacao(ligacaoGenerica, entidadePrincipal, entidadeSecundaria, App.UsuarioLogado?.UsuarioID);

                PreencherAtributosNaLigacao(ligacaoGenerica);
            }
            else if (ligacoesPossiveis.Count == 1)
            {
                cbLigacoes.Items.Clear();
                cbLigacoes.IsEnabled = false;
                cbLigacoes.ItemsSource = ligacoesPossiveis;
                cbLigacoes.DisplayMemberPath = "NomeExibicao";
                // This selection runs cbLigacoes_SelectionChanged, which builds a link and its
                // fields; the next two lines build them again for the same model.
                cbLigacoes.SelectedIndex = 0;

                ligacaoComEntidadeSecundaria = new Ligacao(ligacoesPossiveis.First(), entidadePrincipal, entidadeSecundaria, App.UsuarioLogado?.UsuarioID);

                PreencherAtributosNaLigacao(ligacoesPossiveis.First());
            }
            else
            {
                // With several models ligacaoComEntidadeSecundaria keeps its previous value until
                // a pick; the insert handlers refuse to go on while SelectedItem is null.
                cbLigacoes.Items.Clear();
                cbLigacoes.IsEnabled = true;
                cbLigacoes.SelectedIndex = -1;
                cbLigacoes.ItemsSource = ligacoesPossiveis;
                cbLigacoes.DisplayMemberPath = "NomeExibicao";
            }

            grbLigacao.Header = Lang.Label("Propriedades_da_ligacao");

            ExibirTelaLigacao();
        }

        /// <summary>
        /// Drop area for a new primary entity; grdPrincipal_Drop opens a primary form when this is
        /// visible.
        /// </summary>
        private void ExibirTelaArrasteEntidadePrincipal()
        {
            grbEntidadeSecundaria.Visibility = Visibility.Collapsed;
            ucArrasteAqui.Visibility = Visibility.Visible;
            grbEntidadePrincipal.Visibility = Visibility.Collapsed;
            ucArrasteEntidadeSecundaria.Visibility = Visibility.Collapsed;
            grbLigacao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Drop area for a secondary entity linked to the current primary.
        /// </summary>
        private void ExibirTelaArrasteEntidadeSecundaria()
        {
            grbEntidadeSecundaria.Visibility = Visibility.Collapsed;
            ucArrasteAqui.Visibility = Visibility.Collapsed;
            grbEntidadePrincipal.Visibility = Visibility.Collapsed;
            ucArrasteEntidadeSecundaria.Visibility = Visibility.Visible;
            grbLigacao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Insert mode: search and insert buttons shown, view and edit hidden.
        /// </summary>
        private void ExibirBotoesPesquisarInserir()
        {
            stkBotaoEditar.Visibility = Visibility.Collapsed;
            stkBotoesVisualizacao.Visibility = Visibility.Collapsed;
            stkBotaoPesquisar.Visibility = Visibility.Visible;
            stkBotoesInserir.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// View mode: edit and view buttons shown, search and insert hidden.
        /// </summary>
        private void ExibirBotoesEditarAlterar()
        {
            stkBotaoEditar.Visibility = Visibility.Visible;
            stkBotoesVisualizacao.Visibility = Visibility.Visible;
            stkBotaoPesquisar.Visibility = Visibility.Collapsed;
            stkBotoesInserir.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only one Alterar button is visible at a time, chosen by the kind of item shown: root
        /// entity, secondary entity or link.
        /// </summary>
        private void ExibirBotaoAlterarEntidadePrincipal()
        {
            btnAlterarEntidadePrincipal.Visibility = Visibility.Visible;
            btnAlterarEntidadeSecundaria.Visibility = Visibility.Collapsed;
            btnAlterarLigacao.Visibility = Visibility.Collapsed;
        }

        private void ExibirBotaoAlterarEntidadeSecundaria()
        {
            btnAlterarEntidadePrincipal.Visibility = Visibility.Collapsed;
            btnAlterarEntidadeSecundaria.Visibility = Visibility.Visible;
            btnAlterarLigacao.Visibility = Visibility.Collapsed;
        }

        private void ExibirBotaoAlterarLigacao()
        {
            btnAlterarEntidadePrincipal.Visibility = Visibility.Collapsed;
            btnAlterarEntidadeSecundaria.Visibility = Visibility.Collapsed;
            btnAlterarLigacao.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Enables or disables all three Alterar buttons together; the visibility, set separately,
        /// decides which one the user sees.
        /// </summary>
        private void HabilitarBotoes()
        {
            btnAlterarEntidadePrincipal.IsEnabled = true;
            btnAlterarEntidadeSecundaria.IsEnabled = true;
            btnAlterarLigacao.IsEnabled = true;
        }

        private void DesabilitarBotoes()
        {
            btnAlterarEntidadePrincipal.IsEnabled = false;
            btnAlterarEntidadeSecundaria.IsEnabled = false;
            btnAlterarLigacao.IsEnabled = false;
        }
        #endregion
        #region [ INSERIR ]
        /// <summary>
        /// Reads the primary form into entidadePrincipal, enforcing mandatory fields, and adds it
        /// as the root item named tviEntidadePrincipal, the name every lookup of the root relies
        /// on. A top-level item with the same HashDiscriminadores counts as a duplicate: a warning
        /// is shown, the primary form stays up and false is returned.
        /// </summary>
        private bool GravarEntidadePrincipalNaTreeView()
        {
            try
            {
                if (InserirAtributosNaEntidade(entidadePrincipal, stkEntidadePrincipalAtributos, false))
                {
                    UCTreeViewItemEntidadeLigacao UCTreeViewItemEntidade = new UCTreeViewItemEntidadeLigacao(entidadePrincipal, false);
                    UCTreeViewItemEntidade.MouseLeftButtonUp += TviEntidade_MouseUp;
                    UCTreeViewItemEntidade.MouseEnter += (sender, mouseEventArgs) => { TviEntidade_MouseEnter(tvEntidadesSalvas); };
                    UCTreeViewItemEntidade.MouseLeave += (sender, mouseEventArgs) => { TviEntidade_MouseLeave(tvEntidadesSalvas); };

                    // Right-click is handled on the item itself, left-click and hover on its
                    // header control.
                    TreeViewItem tviPrincipal = new TreeViewItem()
                    {
                        Header = UCTreeViewItemEntidade,
                        Name = "tviEntidadePrincipal",
                        Tag = entidadePrincipal,
                        IsExpanded = true
                    };
                    tviPrincipal.MouseRightButtonUp += TviEntidade_MouseRightButtonUp;

                    // Every top-level item this window adds carries an Entidade in Tag, so the
                    // cast holds for them.
                    TreeViewItem tviEntidadeExistente = (from item in tvEntidadesSalvas.Items.OfType<TreeViewItem>()
                                                         where ((Entidade)item.Tag).HashDiscriminadores == entidadePrincipal.HashDiscriminadores
                                                         select item).FirstOrDefault();

                    if (tviEntidadeExistente != null)
                    {
                        CbMessageBox.Show(Lang.Message("A_entidade_a_ser_adicionada_ja_existe_na_arvore_de_Entidades_e_Ligacoes"),
                            Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                        ExibirTelaEntidadePrincipal();
                        return false;
                    }
                    else
                    {
                        tvEntidadesSalvas.Items.Add(tviPrincipal);
                        return true;
                    }
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds the tree for a primary entity found by search or promoted, plus the entities and
        /// links the expansion returned. The root goes in first, reading the form again; then one
        /// group item per model name of entidades, sorted by name, and each link puts its other-end
        /// entity into the group whose name contains that entity's model name, skipping one whose
        /// hash is already there. Each group is added under the root, even when no link matched it.
        /// </summary>
        private void GravarEntidadePesquisadaNaTreeView(List<Entidade> entidades, List<Ligacao> ligacoes, Entidade eEntidadePrincipal)
        {
            try
            {
                if (!GravarEntidadePrincipalNaTreeView())
                    return;

                // Without links only the root is shown.
                if (ligacoes.Count == 0)
                    return;

                List<TreeViewItem> listaTvis = new List<TreeViewItem>();
                // Example: entidades of models Veiculo, Pessoa and Pessoa give the keys Pessoa and
                // Veiculo, hence two groups named tviPessoa and tviVeiculo.
                var tvisExibir = entidades.GroupBy(x => x.EntidadeModelo.Nome).OrderBy(x => x.Key).Select(x => x.Key).ToList();

                foreach (var entidade in tvisExibir)
                {
                    listaTvis.Add(new TreeViewItem() { Name = "tvi" + entidade, IsExpanded = true });
                }

                foreach (TreeViewItem tviEntidade in listaTvis)
                {
                    foreach (Ligacao ligacao in ligacoes)
                    {
                        // When the link's EntidadeB is the primary entity (compared with ==), the
                        // entity placed is EntidadeA; in every other case EntidadeB is used.
                        if (ligacao.EntidadeB == eEntidadePrincipal)
                        {
                            // This local and its twin in the else branch hide the fields of the
                            // same names; the fields themselves are not changed here.
                            Entidade entidadeSecundaria = ligacao.EntidadeA;
                            // The match is a substring test on the group's name, not an equality
                            // test.
                            if (tviEntidade.Name.Contains(entidadeSecundaria.EntidadeModelo.Nome))
                            {
                                tviEntidade.Tag = entidadeSecundaria;
                                tviEntidade.MouseRightButtonUp -= TviEntidade_MouseRightButtonUp;

                                TreeViewItem tviEntidadeATvi = CriarEntidadesLigadasDaTreeView(entidadeSecundaria, ligacao);

                                // Duplicate guard by discriminator hash within the group; the
                                // header is rebuilt only when an entity is actually added, while
                                // the group's Tag, set above, ends up holding the last matched
                                // entity.
                                if ((from item in tviEntidade.Items.OfType<TreeViewItem>()
                                     where ((Entidade)item.Tag).HashDiscriminadores == entidadeSecundaria.HashDiscriminadores
                                     select item).FirstOrDefault() == null)
                                {
                                    tviEntidade.Items.Add(tviEntidadeATvi);
                                    tviEntidade.Header = new UCTreeViewItemEntidadeLigacao(entidadeSecundaria, tviEntidade);
                                }
                            }
                        }
                        else
                        {
                            Entidade entidadePrincipal = ligacao.EntidadeB;
                            if (tviEntidade.Name.Contains(entidadePrincipal.EntidadeModelo.Nome))
                            {
                                tviEntidade.Tag = entidadePrincipal;
                                tviEntidade.MouseRightButtonUp -= TviEntidade_MouseRightButtonUp;

                                TreeViewItem tviEntidadeATvi = CriarEntidadesLigadasDaTreeView(entidadePrincipal, ligacao);

                                if ((from item in tviEntidade.Items.OfType<TreeViewItem>()
                                     where ((Entidade)item.Tag).HashDiscriminadores == entidadePrincipal.HashDiscriminadores
                                     select item).FirstOrDefault() == null)
                                {
                                    tviEntidade.Items.Add(tviEntidadeATvi);
                                    tviEntidade.Header = new UCTreeViewItemEntidadeLigacao(entidadePrincipal, tviEntidade);
                                }
                            }
                        }
                    }

                    (ObjetoVisualHelper.FindChild(tvEntidadesSalvas, "tviEntidadePrincipal", typeof(TreeViewItem)) as TreeViewItem).Items.Add(tviEntidade);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds a secondary entity and its link under the group item of the entity's model,
        /// creating the group when needed. An entity whose hash equals the root's, or that of an
        /// entity already in its group, is refused with a warning and false.
        /// </summary>
        private bool GravarEntidadeNaTreeView(Entidade entidade, Ligacao ligacao)
        {
            try
            {
                TreeViewItem tviPrincipal = ObjetoVisualHelper.FindChild(tvEntidadesSalvas, "tviEntidadePrincipal", typeof(TreeViewItem)) as TreeViewItem;

                // Root without children: the group is created and added before the duplicate test
                // against the root.
                if (tviPrincipal.Items.Count == 0)
                {
                    TreeViewItem tviEntidade = new TreeViewItem()
                    {
                        Name = "tvi" + entidade.EntidadeModelo.Nome,
                        Tag = entidade,
                        IsExpanded = true
                    };
                    tviEntidade.MouseRightButtonUp -= TviEntidade_MouseRightButtonUp;
                    tviPrincipal.Items.Add(tviEntidade);

                    TreeViewItem tviEntidadeSecundaria = CriarEntidadesLigadasDaTreeView(entidade, ligacao);

                    // Only the root needs checking here, since the new group is still empty.
                    if ((tviPrincipal.Tag as Entidade).HashDiscriminadores == entidade.HashDiscriminadores)
                    {
                        CbMessageBox.Show(Lang.Message("A_entidade_a_ser_adicionada_ja_existe_na_arvore_de_Entidades_e_Ligacoes"),
                            Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        ExibirTelaEntidadePrincipal();
                        return false;
                    }

                    tviEntidade.Items.Add(tviEntidadeSecundaria);
                    tviEntidade.Header = new UCTreeViewItemEntidadeLigacao(entidade, tviEntidade);

                    return true;
                }
                else
                {
                    // The group is found by the name tvi plus the model name, the same name it was
                    // created with.
                    TreeViewItem tviEntidade = ObjetoVisualHelper.FindChild(tviPrincipal, "tvi" + entidade.EntidadeModelo.Nome, typeof(TreeViewItem)) as TreeViewItem;

                    if (tviEntidade == null)
                    {
                        tviEntidade = new TreeViewItem()
                        {
                            Name = "tvi" + entidade.EntidadeModelo.Nome,
                            Tag = entidade,
                            IsExpanded = true
                        };
                        tviEntidade.MouseRightButtonUp -= TviEntidade_MouseRightButtonUp;
                        tviPrincipal.Items.Add(tviEntidade);
                    }

                    TreeViewItem tviEntidadeSecundaria = CriarEntidadesLigadasDaTreeView(entidade, ligacao);

                    if ((from item in tviEntidade.Items.OfType<TreeViewItem>()
                         where ((Entidade)item.Tag).HashDiscriminadores == entidade.HashDiscriminadores
                         select item).FirstOrDefault() != null || (tviPrincipal.Tag as Entidade).HashDiscriminadores == entidade.HashDiscriminadores)
                    {
                        CbMessageBox.Show(Lang.Message("A_entidade_a_ser_adicionada_ja_existe_na_arvore_de_Entidades_e_Ligacoes"),
                            Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        ExibirTelaEntidadeSecundaria();
                        return false;
                    }

                    tviEntidade.Items.Add(tviEntidadeSecundaria);
                    tviEntidade.Header = new UCTreeViewItemEntidadeLigacao(entidade, tviEntidade);

                    return true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a secondary entity item whose only child is the link item. Both header controls
        /// get left-click, right-click and hover handlers, and both items also get right-click
        /// handlers directly; a left-click on the link runs TviLigacao_MouseUp, on the entity
        /// TviEntidade_MouseUp.
        /// </summary>
        private TreeViewItem CriarEntidadesLigadasDaTreeView(Entidade entidade, Ligacao ligacao)
        {
            UCTreeViewItemEntidadeLigacao UCTreeViewItemEntidade = new UCTreeViewItemEntidadeLigacao(entidade, true);
            UCTreeViewItemEntidade.MouseLeftButtonUp += TviEntidade_MouseUp;
            UCTreeViewItemEntidade.MouseRightButtonUp += TviEntidadeSecundaria_RightMouseUp;
            UCTreeViewItemEntidade.MouseEnter += (sender, mouseEventArgs) => { TviEntidade_MouseEnter(tvEntidadesSalvas); };
            UCTreeViewItemEntidade.MouseLeave += (sender, mouseEventArgs) => { TviEntidade_MouseLeave(tvEntidadesSalvas); };

            TreeViewItem tviEntidade = new TreeViewItem()
            {
                Header = UCTreeViewItemEntidade,
                Tag = entidade,
                IsExpanded = true
            };
            tviEntidade.MouseRightButtonUp += TviEntidadeSecundaria_RightMouseUp;

            UCTreeViewItemEntidadeLigacao UCTreeViewItemLigacao = new UCTreeViewItemEntidadeLigacao(ligacao, true);
            UCTreeViewItemLigacao.MouseLeftButtonUp += TviLigacao_MouseUp;
            UCTreeViewItemLigacao.MouseRightButtonUp += TviLigacao_RightMouseUp;
            UCTreeViewItemLigacao.MouseEnter += (sender, mouseEventArgs) => { TviEntidade_MouseEnter(tvEntidadesSalvas); };
            UCTreeViewItemLigacao.MouseLeave += (sender, mouseEventArgs) => { TviEntidade_MouseLeave(tvEntidadesSalvas); };

            TreeViewItem tviLigacao = new TreeViewItem()
            {
                Header = UCTreeViewItemLigacao,
                Tag = ligacao,
                IsExpanded = true
            };
            tviLigacao.MouseRightButtonUp += TviLigacao_RightMouseUp;

            tviEntidade.Items.Add(tviLigacao);

            return tviEntidade;
        }

        /// <summary>
        /// Flattens the tree into listaEntidade and listaLigacao: each top-level entity, then,
        /// through each group item (whose own Tag is not read), each secondary entity and each link
        /// under it. Entries are appended, so callers clear the lists first.
        /// </summary>
        private void InserirEntidadeLigacaoNaLista()
        {
            foreach (TreeViewItem tviEntidadePrincipal in tvEntidadesSalvas.Items)
            {
                Entidade eEntidadePrincipal = tviEntidadePrincipal.Tag as Entidade;
                listaEntidade.Add(eEntidadePrincipal);

                foreach (TreeViewItem tviEntidadeGenerica in tviEntidadePrincipal.Items)
                {
                    foreach (TreeViewItem tviEntidadeSecundaria in tviEntidadeGenerica.Items)
                    {
                        Entidade eEntidadeSecundaria = tviEntidadeSecundaria.Tag as Entidade;
                        listaEntidade.Add(eEntidadeSecundaria);

                        foreach (TreeViewItem tviLigacao in tviEntidadeSecundaria.Items)
                        {
                            Ligacao eLigacao = tviLigacao.Tag as Ligacao;
                            listaLigacao.Add(eLigacao);
                        }
                    }
                }
            }
        }
        #endregion
        #region [ TOPO ]
        /// <summary>
        /// Resets the window for a new primary entity after a Yes. Both branches reset the same
        /// state; the condition only picks the message: a plain question when a drop area or view
        /// mode is showing, a lost-data warning otherwise. An empty tree only shows a hint.
        /// </summary>
        private void btnNova_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEntidadesSalvas.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_definiu_uma_Entidade_Principal"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                // Example: after inserting the root the secondary drop area is visible, so the
                // plain question is asked; while a secondary form is open none of the three tests
                // holds and the warning is used.
                if (ucArrasteAqui.IsVisible || ucArrasteEntidadeSecundaria.IsVisible || (grbEntidadePrincipal.IsVisible && stkBotaoEditar.IsVisible))
                {
                    MessageBoxResult confirmacao = CbMessageBox.Show(Lang.Message("Deseja_criar_uma_nova_Entidade_principal"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (confirmacao == MessageBoxResult.Yes)
                    {
                        imgEntidadeIcone.AllowDrop = true;
                        imgEntidadeIcone.Tag = null;
                        imgEntidadeSecundariaIcone.Tag = null;

                        entidadePrincipal = null;
                        entidadeSecundaria = null;
                        ligacaoComEntidadeSecundaria = null;

                        tvEntidadesSalvas.Items.Clear();
                        tvEntidadesSalvas.IsEnabled = true;
                        ExibirTelaArrasteEntidadePrincipal();
                        ExibirBotoesPesquisarInserir();
                    }
                    else
                        return;
                }
                else
                {
                    MessageBoxResult confirmacao = CbMessageBox.Show(Lang.Message("Deseja_criar_uma_nova_Entidade_Principal_Voce_perdera_todos_os_dados_nao_salvos_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                    if (confirmacao == MessageBoxResult.Yes)
                    {
                        imgEntidadeIcone.AllowDrop = true;
                        imgEntidadeIcone.Tag = null;
                        imgEntidadeSecundariaIcone.Tag = null;

                        entidadePrincipal = null;
                        entidadeSecundaria = null;
                        ligacaoComEntidadeSecundaria = null;

                        tvEntidadesSalvas.Items.Clear();
                        tvEntidadesSalvas.IsEnabled = true;
                        ExibirTelaArrasteEntidadePrincipal();
                        ExibirBotoesPesquisarInserir();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Delete command from the ribbon; ExcluirSelecao reports its own errors, and anything
        /// escaping it is shown and rethrown.
        /// </summary>
        private void btnExcluir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExcluirSelecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Segmentation is not offered in the offline version. The dialog edits the window's shared
        /// Parametros and gets a fresh group list.
        /// </summary>
        private void btnSegmentacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.VerificaVersaoOfflineCaseboard())
                {
                    CbMessageBox.Show(Lang.Message("Segmentacao_de_objetos_nao_disponivel"), MessageBoxImagem.Aviso);
                    return;
                }

                // Modal with this window as owner; the result is not read here, any change lives
                // in Parametros.
                Window janelaConfirmacao = new CheckinSegmentacao(Parametros, GruposDoUsuario)
                {
                    Owner = this
                };

                janelaConfirmacao.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checkin options dialog over the same Parametros instance that later saves use.
        /// </summary>
        private void btnConfigurar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Window janelaConfirmacao = new ConfiguracoesCheckin(Parametros)
                {
                    Owner = this
                };

                janelaConfirmacao.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends every entity and link in the tree to the SaidaDeDados window as CadastroRapido; an
        /// empty tree shows an error instead.
        /// </summary>
        private void btnEnviarParaAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEntidadesSalvas.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Insira_entidades_na_lista_de_Entidades_e_Ligacoes_para_enviar_a_uma_ferramenta"),
                        Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }
                else
                {
                    listaEntidade.Clear();
                    listaLigacao.Clear();
                    InserirEntidadeLigacaoNaLista();

                    Window janelaConfirmacao = new SaidaDeDados(listaEntidade, listaLigacao, Ferramenta.CadastroRapido)
                    {
                        Owner = this
                    };
                    janelaConfirmacao.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the ribbon once the window has loaded, from the tab list, the window color and
        /// the icon and background images found under IconeJanela and Topo in application
        /// resources, then fills tvEntidades with the entity models.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();

            UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = System.Windows.Application.Current.Resources[this.IconeJanela] as ImageSource,
                ImagemBackground = System.Windows.Application.Current.Resources[this.Topo] as ImageSource
            };
            borderTopo.Child = ribbon;

            TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);
        }

        /// <summary>
        /// Suppresses finalization and forces a full garbage collection; no field is released here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion
        #region [ PRINCIPAL ]
        /// <summary>
        /// Drop handler that decides by what is visible. A drop onto an Image while a form is open
        /// only changes that form's icon. Otherwise the first matching case wins: the primary drop
        /// area opens a primary form; a primary form in insert mode asks before replacing it; the
        /// secondary drop area opens a secondary form; view mode asks before adding a linked
        /// entity; a secondary form, edit mode or the link form asks before discarding changes.
        /// </summary>
        private void grdPrincipal_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Icon swap: the icon name goes into the image's Tag and is applied when the
                // entity is inserted or saved.
                if (e.Source is Image)
                {
                    if (grbEntidadePrincipal.IsVisible || grbEntidadeSecundaria.IsVisible)
                    {
                        if (e.Data.GetDataPresent(typeof(ImagemEntidade)))
                        {
                            ImagemEntidade imagemIcone = e.Data.GetData(typeof(ImagemEntidade)) as ImagemEntidade;
                            if (grbEntidadePrincipal.IsVisible)
                            {
                                imgEntidadeIcone.Source = imagemIcone.Imagem;
                                imgEntidadeIcone.Tag = imagemIcone.NomeIcone;
                            }
                            else
                            {
                                imgEntidadeSecundariaIcone.Source = imagemIcone.Imagem;
                                imgEntidadeSecundariaIcone.Tag = imagemIcone.NomeIcone;
                            }
                        }
                        // Returns even when the data is not an ImagemEntidade, so such a drop onto
                        // an open form does nothing.
                        return;
                    }
                }

                if (ucArrasteAqui.IsVisible)
                {
                    if (e.Data.GetDataPresent(typeof(ImagemEntidade)))
                    {
                        PreencherTelaEntidadePrincipal(e);
                    }
                }
                else if (grbEntidadePrincipal.IsVisible && stkBotoesInserir.IsVisible)
                {
                    // A Yes with no ImagemEntidade in the drop data does nothing either.
                    MessageBoxResult confirmacao = CbMessageBox.Show(Lang.Message("Deseja_mudar_a_Entidade_principal_Voce_perdera_todas_as_informacoes_inseridas_nos_campos_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso);
                    if (confirmacao == MessageBoxResult.Yes)
                    {
                        if (e.Data.GetDataPresent(typeof(ImagemEntidade)))
                        {
                            PreencherTelaEntidadePrincipal(e);
                        }
                    }
                    else
                        return;
                }
                else if (ucArrasteEntidadeSecundaria.IsVisible)
                {
                    if (e.Data.GetDataPresent(typeof(ImagemEntidade)))
                    {
                        PreencherTelaEntidadeSecundaria(e);
                    }
                }
                else if (btnEditarEntidadePrincipal.IsVisible)
                {
                    // View mode is recognised by the Editar button being visible.
                    MessageBoxResult confirmacao = CbMessageBox.Show(Lang.Message("Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso);
                    if ((confirmacao == MessageBoxResult.Yes) && (e.Data.GetDataPresent(typeof(ImagemEntidade))))
                    {
                        PreencherTelaEntidadeSecundaria(e);
                    }
                }
                else if (grbEntidadeSecundaria.IsVisible || stkBotaoEditar.Visibility == Visibility.Hidden || grbLigacao.IsVisible)
                {
                    // Edit mode hides stkBotaoEditar with Hidden rather than Collapsed, which is
                    // what this test looks for.
                    MessageBoxResult confirmacao = CbMessageBox.Show(Lang.Message("Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal_Voce_perdera_as_alteracoes_feitas_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso);
                    if ((confirmacao == MessageBoxResult.Yes) && (e.Data.GetDataPresent(typeof(ImagemEntidade))))
                    {
                        PreencherTelaEntidadeSecundaria(e);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Inserts the primary entity: reads the form, applies icon and image picks, adds the root
        /// to the tree, then stores it through CheckinHelper with Parametros. The tree check runs
        /// before the database call, so a duplicate of the root never reaches it; on a duplicate
        /// the fields are blanked.
        /// </summary>
        private void btnInserirEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!InserirAtributosNaEntidade(entidadePrincipal, stkEntidadePrincipalAtributos, false))
                    return;

                if (imgEntidadeIcone.Tag != null)
                    entidadePrincipal.Icone = (String)imgEntidadeIcone.Tag;

                if (imgImagemExibicao.Tag != null)
                    entidadePrincipal.ImagemExibicao = (Arquivo)imgImagemExibicao.Tag;

                // GravarEntidadePrincipalNaTreeView reads the form again and, on failure, has
                // already shown the reason.
                if (!GravarEntidadePrincipalNaTreeView())
                {
                    LimparAtributos(stkEntidadePrincipalAtributos);
                    return;
                }

                // Stored only after the tree accepted it; the window then moves to the secondary
                // drop area with the tree enabled.
                CheckinHelper.GravarEntidadeNoBanco(entidadePrincipal, Parametros);

                ExibirTelaArrasteEntidadeSecundaria();
                imgEntidadeIcone.Tag = null;

                tvEntidadesSalvas.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same insert as above, but instead of the drop area it opens a secondary form for the
        /// primary's own model, to link another entity of that kind straight away; a duplicate
        /// leaves the form as it is.
        /// </summary>
        private void btnInserirMaisEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!InserirAtributosNaEntidade(entidadePrincipal, stkEntidadePrincipalAtributos, false))
                    return;

                if (imgEntidadeIcone.Tag != null)
                    entidadePrincipal.Icone = (String)imgEntidadeIcone.Tag;

                if (imgImagemExibicao.Tag != null)
                    entidadePrincipal.ImagemExibicao = (Arquivo)imgImagemExibicao.Tag;

                if (!GravarEntidadePrincipalNaTreeView())
                    return;

                CheckinHelper.GravarEntidadeNoBanco(entidadePrincipal, Parametros);

                PreencherTelaEntidadeSecundaria(entidadePrincipal.EntidadeModelo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Leaves the primary form. The tree was emptied when the form opened, so it stays empty,
        /// now enabled.
        /// </summary>
        private void btnCancelarEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                entidadePrincipal = null;
                stkEntidadePrincipalAtributos.Children.Clear();

                ExibirTelaArrasteEntidadePrincipal();
                tvEntidadesSalvas.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Searches the database with the primary form as criteria, mandatory fields not enforced,
        /// and lets the user pick in PesquisaRapidaResultado. Cancel keeps the form and starts a
        /// blank entity; a pick shows that entity, expands its links on a worker thread and fills
        /// the tree.
        /// </summary>
        private async void btnPesquisarEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!InserirAtributosNaEntidade(entidadePrincipal, stkEntidadePrincipalAtributos, true))
                    return;

                // With no match a message is shown and the form stays.
                List<Entidade> entidades = EntidadeBO.BuscaEntidadesPelosAtributos(entidadePrincipal, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.CadastroRapido, App.ConfiguracaoCaseboard.Conexao);
                List<Ligacao> ligacoes;

                if (entidades.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_os_parametros_informados"), Lang.Label("Cadastro_Rapido"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                // Modal; the choice comes back through the static CancelarPressionado and
                // EntidadeResultado.
                PesquisaRapidaResultado pesquisaResultado = new PesquisaRapidaResultado(entidades, new List<Ligacao>(), entidadePrincipal, null) { Owner = this };
                pesquisaResultado.ShowDialog();

                if (CancelarPressionado == true)
                {
                    stkEntidadePrincipalAtributos.Children.OfType<UIElement>().First().Focus();

                    CancelarPressionado = null;

                    // Values read for the search are dropped by starting a blank entity of the
                    // same model and icon; the fields keep what was typed.
                    entidadePrincipal = new Entidade(entidadePrincipal.EntidadeModelo, App.UsuarioLogado?.UsuarioID, entidadePrincipal.Icone);
                }
                else if (CancelarPressionado == false)
                {
                    // The chosen entity replaces the form entity, and the search results are
                    // replaced by a new list seeded with it.
                    entidadePrincipal = pesquisaResultado.EntidadeResultado;

                    entidades = new List<Entidade>();
                    ligacoes = new List<Ligacao>();

                    VisualizarAtributos(entidadePrincipal, stkEntidadePrincipalAtributos);

                    entidades.Insert(0, entidadePrincipal);

                    // Registers ExibirTelaArrasteEntidadePrincipal with the app's cancellation
                    // token before the expansion starts.
                    App.InicializarTokenDeCancelamento(ExibirTelaArrasteEntidadePrincipal);
                    // Expandir runs off the UI thread and fills entidades and ligacoes; await
                    // resumes on the UI thread, so the tree can be built afterwards.
                    await Task.Run(() => EntidadeBO.Expandir(entidades, ligacoes, App.Modelo, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao));

                    // Example: if entidades holds only the chosen entity, nothing is linked and
                    // only the root is added; with [P, A, B], RemoveAt(0) leaves [A, B] to be
                    // grouped under P.
                    if (entidades.Count == 1)
                    {
                        GravarEntidadePrincipalNaTreeView();

                        ExibirTelaArrasteEntidadeSecundaria();
                    }
                    else
                    {
                        entidades.RemoveAt(0);
                        GravarEntidadePesquisadaNaTreeView(entidades, ligacoes, entidadePrincipal);

                        ExibirTelaArrasteEntidadeSecundaria();
                    }

                    tvEntidadesSalvas.IsEnabled = true;
                    CancelarPressionado = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Leaves the secondary form; entities already in the tree stay.
        /// </summary>
        private void btnCancelarEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                entidadeSecundaria = null;
                stkEntidadeSecundariaAtributos.Children.Clear();

                ExibirTelaArrasteEntidadeSecundaria();
                tvEntidadesSalvas.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Next step from the secondary form; AvancarParaLigacao does the work.
        /// </summary>
        private void btnAvancarParaLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AvancarParaLigacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Searches for the secondary entity using its form as criteria. A pick fills the secondary
        /// form with the found entity and goes on to the link step; cancel keeps the form and its
        /// entity as they are.
        /// </summary>
        private void btnPesquisarEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // On a failed read the secondary form is shown again.
                if (!InserirAtributosNaEntidade(entidadeSecundaria, stkEntidadeSecundariaAtributos, true))
                {
                    ExibirTelaEntidadeSecundaria();
                    return;
                }

                List<Entidade> entidades = EntidadeBO.BuscaEntidadesPelosAtributos(entidadeSecundaria, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.CadastroRapido, App.ConfiguracaoCaseboard.Conexao);

                if (entidades.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_os_parametros_informados"), Lang.Label("Cadastro_Rapido"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                PesquisaRapidaResultado pesquisaResultado = new PesquisaRapidaResultado(entidades, new List<Ligacao>(), entidadeSecundaria, null) { Owner = this };
                pesquisaResultado.ShowDialog();

                if (CancelarPressionado == true)
                {
                    stkEntidadeSecundariaAtributos.Children.OfType<UIElement>().First().Focus();

                    CancelarPressionado = null;
                    return;
                }
                else if (CancelarPressionado == false)
                {
                    entidadeSecundaria = pesquisaResultado.EntidadeResultado;
                    VisualizarAtributos(entidadeSecundaria, stkEntidadeSecundariaAtributos);

                    CancelarPressionado = null;

                    // The link step now uses the found entity as the secondary end.
                    AvancarParaLigacao();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Back from the link step: the link fields are dropped and rebuilt on the next advance,
        /// the entity fields are kept.
        /// </summary>
        private void btnVoltarParaEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            stkLigacoesEntidadeSecundaria.Children.Clear();
            ExibirTelaEntidadeSecundaria();
        }

        /// <summary>
        /// Inserts the secondary entity and its link: a link type must be chosen, both forms must
        /// pass mandatory checks, icon and image picks are applied and the tree must accept the
        /// entity; then the entity and the link are stored in that order through CheckinHelper and
        /// the secondary drop area comes back.
        /// </summary>
        private void btnInserirEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no fitting link model the label string is selected, so this test passes and
                // the plain link from AvancarParaLigacao is used.
                if (cbLigacoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_tipo_de_ligacao_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                if (!InserirAtributosNaEntidade(entidadeSecundaria, stkEntidadeSecundariaAtributos, false))
                {
                    ExibirTelaEntidadeSecundaria();
                    return;
                }

                if (!InserirAtributosNaLigacao(ligacaoComEntidadeSecundaria, stkLigacoesEntidadeSecundaria))
                {
                    stkLigacoesEntidadeSecundaria.Children.OfType<UIElement>().First().Focus();
                    return;
                }

                if (imgEntidadeSecundariaIcone.Tag != null)
                    entidadeSecundaria.Icone = (String)imgEntidadeSecundariaIcone.Tag;

                if (imgImagemExibicaoSecundaria.Tag != null)
                    entidadeSecundaria.ImagemExibicao = (Arquivo)imgImagemExibicaoSecundaria.Tag;

                // A refusal leaves the tree as it was and blanks the secondary form's fields,
                // which also renews entidadeSecundaria.
                if (!GravarEntidadeNaTreeView(entidadeSecundaria, ligacaoComEntidadeSecundaria))
                {
                    ExibirTelaEntidadeSecundaria();
                    LimparAtributos(stkEntidadeSecundariaAtributos);
                    return;
                }

                ExibirTelaArrasteEntidadeSecundaria();

                // Entity first, then the link between the two entities, with the extra flag true.
                CheckinHelper.GravarEntidadeNoBanco(entidadeSecundaria, Parametros);

                CheckinHelper.GravarLigacaoNoBanco(ligacaoComEntidadeSecundaria, Parametros, true);

                cbLigacoes.ItemsSource = null;
                imgEntidadeSecundariaIcone.Source = null;
                tvEntidadesSalvas.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Insert that stays on the secondary form: after storing entity and link it starts a blank
        /// entity of the same model and rebuilds the fields for the next one. Failures return
        /// quietly, the called methods having shown their messages.
        /// </summary>
        private void btnInserirMaisEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbLigacoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_tipo_de_ligacao_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                if (!InserirAtributosNaEntidade(entidadeSecundaria, stkEntidadeSecundariaAtributos, false))
                    return;

                if (!InserirAtributosNaLigacao(ligacaoComEntidadeSecundaria, stkLigacoesEntidadeSecundaria))
                    return;

                if (imgEntidadeSecundariaIcone.Tag != null)
                    entidadeSecundaria.Icone = (String)imgEntidadeSecundariaIcone.Tag;

                if (imgImagemExibicaoSecundaria.Tag != null)
                    entidadeSecundaria.ImagemExibicao = (Arquivo)imgImagemExibicaoSecundaria.Tag;

                if (!GravarEntidadeNaTreeView(entidadeSecundaria, ligacaoComEntidadeSecundaria))
                    return;

                CheckinHelper.GravarEntidadeNoBanco(entidadeSecundaria, Parametros);

                CheckinHelper.GravarLigacaoNoBanco(ligacaoComEntidadeSecundaria, Parametros, true);

                entidadeSecundaria = new Entidade(entidadeSecundaria.EntidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeSecundaria.Icone);
                ExibirTelaEntidadeSecundaria();

                // PreencherAtributosNaEntidade clears and rebuilds the stack anyway and focuses
                // the first field.
                ResetAtributos(stkEntidadeSecundariaAtributos);
                PreencherAtributosNaEntidade(entidadeSecundaria.EntidadeModelo, stkEntidadeSecundariaAtributos);
                // Dropping the combo source lets the next AvancarParaLigacao start from an empty
                // combo.
                cbLigacoes.ItemsSource = null;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a new link on the picked model between the current primary and secondary entities
        /// and rebuilds the link fields, so anything typed for the previous model is lost. Ignored
        /// when the combo has no source or no selection, which covers the single-label case and the
        /// resets that set ItemsSource to null.
        /// </summary>
        private void cbLigacoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbLigacoes.ItemsSource == null || cbLigacoes.SelectedIndex == -1)
                    return;

                LigacaoModelo ligacaoSelecionada = (sender as ComboBox).SelectedItem as LigacaoModelo;

                ligacaoComEntidadeSecundaria = new Ligacao(ligacaoSelecionada, entidadePrincipal, entidadeSecundaria, App.UsuarioLogado?.UsuarioID);

                PreencherAtributosNaLigacao(ligacaoSelecionada);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region [ VISUALIZAÇÃO ]
        /// <summary>
        /// Saves an edit of the root entity after a three-way question. Yes saves through
        /// AlterarEntidadeEdicao and locks the form again; No discards and returns to the secondary
        /// drop area; Cancel stays in edit mode.
        /// </summary>
        private void btnAlterarEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Essas_alteracoes_serao_aplicadas_no_banco_de_dados_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                if (confirmacaoOperacao == MessageBoxResult.Yes)
                {
                    imgEntidadeIcone.AllowDrop = false;
                    tvEntidadesSalvas.IsEnabled = true;
                    btnAlterarIcone.IsEnabled = false;
                    btnAlterarImagemExibicao.IsEnabled = false;

                    bool retorno = AlterarEntidadeEdicao(false);

                    foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                    {
                        campoAtributo.IsEnabled = false;
                    }

                    if (retorno)
                        CbMessageBox.Show(Lang.Message("Alteracoes_aplicadas_com_sucesso"));
                    return;
                }
                else if (confirmacaoOperacao == MessageBoxResult.No)
                {
                    // On No nothing is written; the tree is usable again and this Alterar button
                    // is turned off.
                    tvEntidadesSalvas.IsEnabled = true;
                    btnAlterarEntidadePrincipal.IsEnabled = false;
                    btnAlterarIcone.IsEnabled = false;
                    btnAlterarImagemExibicao.IsEnabled = false;
                    ExibirTelaArrasteEntidadeSecundaria();
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switches the shown entity or link from view to edit: locks the tree, enables the icon
        /// and image buttons and every field, focuses the first one, enables the Alterar buttons
        /// and hides the Editar stack. Hidden, not Collapsed, is what grdPrincipal_Drop reads as
        /// edit mode.
        /// </summary>
        private void btnEditarEntidadeLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tvEntidadesSalvas.IsEnabled = false;

                imgEntidadeIcone.AllowDrop = true;
                btnAlterarIcone.IsEnabled = true;
                btnAlterarImagemExibicao.IsEnabled = true;

                foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                {
                    campoAtributo.IsEnabled = true;
                }

                //setando o foco para o primeiro elemento da página de edição
                stkEntidadePrincipalAtributos.Children.OfType<UIElement>().First().Focus();

                HabilitarBotoes();
                stkBotaoEditar.Visibility = Visibility.Hidden;

                // The object comes from the selected tree item; the header names the one being
                // edited.
                Objeto objeto = (tvEntidadesSalvas.SelectedItem as TreeViewItem)?.Tag as Objeto;

                if (objeto is Entidade)
                {
                    Entidade x = objeto as Entidade;
                    grbEntidadePrincipal.Header = $"{Lang.Label("Editando")} {x.EntidadeModelo.NomeExibicao}";
                }
                else
                {
                    // Links keep the fixed link icon, so icon drops are turned off.
                    imgEntidadeIcone.AllowDrop = false;
                    Ligacao x = objeto as Ligacao;
                    grbEntidadePrincipal.Header = $"{Lang.Label("Editando")} {x.LigacaoModelo.NomeExibicao}";
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Cancel in the view panel. In view mode (Editar still visible) it only returns to the
        /// secondary drop area and the insert buttons. In edit mode it locks everything and redraws
        /// the selected item read-only from its Tag, dropping what was typed.
        /// </summary>
        private void btnCancelarVisualizacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (stkBotaoEditar.IsVisible)
                {
                    ExibirTelaArrasteEntidadeSecundaria();
                    ExibirBotoesPesquisarInserir();
                    return;
                }

                tvEntidadesSalvas.IsEnabled = true;
                imgEntidadeIcone.AllowDrop = false;

                imgEntidadeIcone.Tag = null;
                btnAlterarIcone.IsEnabled = false;
                btnAlterarImagemExibicao.IsEnabled = false;

                foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                {
                    campoAtributo.IsEnabled = false;
                }

                TreeViewItem treeViewItem = tvEntidadesSalvas.SelectedItem as TreeViewItem;

                // A leaf is either the root with no secondaries or a link item; a secondary entity
                // item always holds its link and a root with children holds groups, so both fall
                // to the else branch and are shown as entities.
                if (treeViewItem.Items.Count == 0)
                {
                    if (treeViewItem.Name == "tviEntidadePrincipal")
                    {
                        stkEntidadePrincipalAtributos.Children.Clear();
                        Entidade eEntidade = treeViewItem.Tag as Entidade;
                        VisualizarAtributosPreenchidos(eEntidade);
                    }
                    else if ((treeViewItem.Tag) is Ligacao)
                    {
                        stkEntidadePrincipalAtributos.Children.Clear();
                        Ligacao eLigacao = treeViewItem.Tag as Ligacao;
                        VisualizarAtributosPreenchidos(eLigacao);
                    }
                }
                else
                {
                    stkEntidadePrincipalAtributos.Children.Clear();
                    Entidade eEntidade = treeViewItem.Tag as Entidade;
                    VisualizarAtributosPreenchidos(eEntidade);
                }

                DesabilitarBotoes();
                ExibirTelaEntidadePrincipal();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as btnAlterarEntidadePrincipal_Click for a secondary entity, saving with
        /// exibeIcone true so its header keeps the icon.
        /// </summary>
        private void btnAlterarEntidadeSecundaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Essas_alteracoes_serao_aplicadas_no_banco_de_dados_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                if (confirmacaoOperacao == MessageBoxResult.Yes)
                {
                    imgEntidadeIcone.AllowDrop = false;
                    tvEntidadesSalvas.IsEnabled = true;
                    // The secondary icon pick is cleared before the save; AlterarEntidadeEdicao
                    // reads the Tag of imgEntidadeIcone, the image of the shared view panel.
                    imgEntidadeSecundariaIcone.Tag = null;

                    bool retorno = AlterarEntidadeEdicao(true);

                    foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                    {
                        campoAtributo.IsEnabled = false;
                    }

                    if (retorno)
                        CbMessageBox.Show(Lang.Message("Alteracoes_aplicadas_com_sucesso"));
                    return;

                }
                else if (confirmacaoOperacao == MessageBoxResult.No)
                {
                    tvEntidadesSalvas.IsEnabled = true;
                    btnAlterarEntidadeSecundaria.IsEnabled = false;
                    ExibirTelaArrasteEntidadeSecundaria();
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves an edit of the selected link: reads the fields of the shared view panel into the
        /// link held by the tree, rebuilds its header, loads the stored link by IdBanco and its two
        /// entities, merges with checkinMesclar and shows it read-only again.
        /// </summary>
        private void btnAlterarLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult confirmacaoOperacao = CbMessageBox.Show(Lang.Message("Essas_alteracoes_serao_aplicadas_no_banco_de_dados_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                if (confirmacaoOperacao == MessageBoxResult.Yes)
                {
                    imgEntidadeIcone.AllowDrop = false;
                    tvEntidadesSalvas.IsEnabled = true;
                    Ligacao ligacaoEdicao = (tvEntidadesSalvas.SelectedItem as TreeViewItem).Tag as Ligacao;

                    // An empty mandatory value stops here, still in edit mode but with the tree
                    // already enabled.
                    if (!InserirAtributosNaLigacao(ligacaoEdicao, stkEntidadePrincipalAtributos))
                        return;

                    UCTreeViewItemEntidadeLigacao UCTreeViewItemLigacao = new UCTreeViewItemEntidadeLigacao(ligacaoEdicao, false);
                    UCTreeViewItemLigacao.MouseLeftButtonUp += TviLigacao_MouseUp;
                    UCTreeViewItemLigacao.MouseEnter += (sender, mouseEventArgs) => { TviEntidade_MouseEnter(tvEntidadesSalvas); };
                    UCTreeViewItemLigacao.MouseLeave += (sender, mouseEventArgs) => { TviEntidade_MouseLeave(tvEntidadesSalvas); };

                    TreeViewItem tviLigacao = tvEntidadesSalvas.SelectedItem as TreeViewItem;
                    tviLigacao.Header = UCTreeViewItemLigacao;
                    tviLigacao.Tag = ligacaoEdicao;

                    // The stored copy is looked up with the link model, the id and both endpoint
                    // entities.
                    Ligacao ligacaoBanco = LigacaoBO.RecuperaLigacaoPeloID(ligacaoEdicao.LigacaoModelo, ligacaoEdicao.IdBanco, ligacaoEdicao.EntidadeA, ligacaoEdicao.EntidadeB, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin.checkinMesclar, ligacaoEdicao, ligacaoBanco, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, false);

                    VisualizarAtributosAlterados(ligacaoEdicao);

                    CbMessageBox.Show(Lang.Message("Alteracoes_aplicadas_com_sucesso"));
                    return;
                }
                else if (confirmacaoOperacao == MessageBoxResult.No)
                {
                    tvEntidadesSalvas.IsEnabled = true;
                    btnAlterarLigacao.IsEnabled = false;
                    ExibirTelaArrasteEntidadeSecundaria();
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region [ TREEVIEW ]
        /// <summary>
        /// A cada clique na TreeView, limpa a tela e preenche os campos com os dados da Entidade ou Ligacao
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviEntidade_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click shows the item read-only, so icon and image changes are turned off and the
            // form is cleared first.
            try
            {
                imgEntidadeIcone.AllowDrop = false;
                btnAlterarIcone.IsEnabled = false;
                btnAlterarImagemExibicao.IsEnabled = false;
                stkEntidadePrincipalAtributos.Children.Clear();

                // The tree selects an item on mouse down, so SelectedItem is already the clicked
                // one here; its name tells the root from a secondary entity and picks the matching
                // Alterar button.
                if ((tvEntidadesSalvas.SelectedItem as TreeViewItem).Name == "tviEntidadePrincipal")
                {
                    ExibirBotaoAlterarEntidadePrincipal();
                }
                else
                {
                    ExibirBotaoAlterarEntidadeSecundaria();
                }

                DesabilitarBotoes();

                // The entity shown is the one carried by the clicked header control.
                Entidade x = (Entidade)((UCTreeViewItemEntidadeLigacao)sender).Objeto;
                VisualizarAtributosPreenchidos(x);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A cada clique na TreeView, selecionar o item que estava marcado com o cursor e abrir menu correspondente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviEntidade_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The event may come from the item or from its header control; in the second case the
            // item is the header's parent.
            TreeViewItem treeViewItem = e.Source as TreeViewItem;

            if (e.Source is UCTreeViewItemEntidadeLigacao ucTVI)
            {
                treeViewItem = ucTVI.Parent as TreeViewItem;
            }

            // Only the root item opens this menu; for any other item the handler returns without
            // marking the event handled.
            if (treeViewItem?.Name != "tviEntidadePrincipal")
                return;

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                e.Handled = true;
            }

            // The menu is a resource of the saved tree and opens under the sender.
            ContextMenu cmMenu = tvEntidadesSalvas.FindResource("ItemContextMenuEntidadePrimaria") as ContextMenu;
            
            // ReSharper disable once PossibleInvalidCastException
            cmMenu.PlacementTarget = (sender as TreeViewItem);

            cmMenu.IsOpen = true;
        }

        /// <summary>
        /// Right-click on a secondary entity: selects its item and opens the secondary-entity menu.
        /// Group items get no such handler.
        /// </summary>
        private void TviEntidadeSecundaria_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = e.Source as TreeViewItem;

            if(e.Source is UCTreeViewItemEntidadeLigacao ucTVI)
            {
                treeViewItem = ucTVI.Parent as TreeViewItem;
            }

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                e.Handled = true;
            }

            ContextMenu cmMenu = tvEntidadesSalvas.FindResource("ItemContextMenuEntidadeSecundaria") as ContextMenu;
            
            // ReSharper disable once PossibleInvalidCastException
            cmMenu.PlacementTarget = (sender as TreeViewItem);

            cmMenu.IsOpen = true;
        }

        /// <summary>
        /// Static hover helpers: a hand cursor on the saved tree while over a header control, the
        /// arrow again on leaving.
        /// </summary>
        private static void TviEntidade_MouseEnter(TreeView panel)
        {
            panel.Cursor = Cursors.Hand;
        }

        private static void TviEntidade_MouseLeave(TreeView panel)
        {
            panel.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// A cada clique na TreeView, limpa a tela e preenche os campos com os dados da Entidade ou Ligacao
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviLigacao_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                imgEntidadeIcone.AllowDrop = false;
                stkEntidadePrincipalAtributos.Children.Clear();
                
                ExibirBotaoAlterarLigacao();
                DesabilitarBotoes();

                // The link comes from the clicked header control; its fields stay disabled until
                // Editar.
                Ligacao x = (Ligacao)((UCTreeViewItemEntidadeLigacao)sender).Objeto;
                VisualizarAtributosPreenchidos(x);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A cada clique na TreeView, selecionar o item que estava marcado com o cursor e abrir menu correspondente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviLigacao_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = e.Source as TreeViewItem;

                if (e.Source is UCTreeViewItemEntidadeLigacao ucTVI)
                {
                    treeViewItem = ucTVI.Parent as TreeViewItem;
                }

                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                    e.Handled = true;
                }

                // Link menu taken from the tree's resources and placed under the sender.
                ContextMenu cmMenu = tvEntidadesSalvas.FindResource("ItemContextMenuLigacao") as ContextMenu;
                
                // ReSharper disable once PossibleInvalidCastException
                cmMenu.PlacementTarget = (sender as TreeViewItem);

                cmMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Context-menu delete; same path as the ribbon delete.
        /// </summary>
        private void ItemListaExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirSelecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the selected entity straight in edit mode: shows it, then enables its fields, the
        /// icon and image buttons and the Alterar buttons, with the tree locked until a save or
        /// cancel.
        /// </summary>
        private void ItemListaEditarEntidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvEntidadesSalvas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_entidade_da_lista_Entidades_e_Ligacoes"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                imgEntidadeIcone.AllowDrop = true;
                btnAlterarIcone.IsEnabled = true;
                btnAlterarImagemExibicao.IsEnabled = true;

                tvEntidadesSalvas.IsEnabled = false;

                stkEntidadePrincipalAtributos.Children.Clear();

                DesabilitarBotoes();

                TreeViewItem treeViewItem = tvEntidadesSalvas.SelectedItem as TreeViewItem;

                // The root's name picks the primary Alterar button; every other entity uses the
                // secondary one.
                if (treeViewItem.Name == "tviEntidadePrincipal")
                {
                    ExibirBotaoAlterarEntidadePrincipal();
                }
                else
                {
                    ExibirBotaoAlterarEntidadeSecundaria();
                }

                Entidade x = treeViewItem.Tag as Entidade;
                VisualizarAtributosPreenchidos(x);

                // Fields are enabled after VisualizarAtributosPreenchidos, which creates them
                // disabled.
                foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                {
                    campoAtributo.IsEnabled = true;
                }

                stkEntidadePrincipalAtributos.UpdateLayout();

                stkEntidadePrincipalAtributos.Children.OfType<UIElement>().First().Focus();

                HabilitarBotoes();
                stkBotaoEditar.Visibility = Visibility.Hidden;
                grbEntidadePrincipal.Header = $"{Lang.Label("Editando")} {x.EntidadeModelo.NomeExibicao}";
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same as entity editing, for the selected link, with the link Alterar button and a
        /// generic header when the model has no display name.
        /// </summary>
        private void ItemListaEditarLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tvEntidadesSalvas.IsEnabled = false;
                stkEntidadePrincipalAtributos.Children.Clear();
                
                ExibirBotaoAlterarLigacao();
                DesabilitarBotoes();

                Ligacao x = (tvEntidadesSalvas.SelectedItem as TreeViewItem).Tag as Ligacao;
                VisualizarAtributosPreenchidos(x);

                foreach (UIElement campoAtributo in stkEntidadePrincipalAtributos.Children)
                {
                    campoAtributo.IsEnabled = true;
                }

                stkEntidadePrincipalAtributos.UpdateLayout();

                stkEntidadePrincipalAtributos.Children.OfType<UIElement>().First().Focus();

                HabilitarBotoes();
                stkBotaoEditar.Visibility = Visibility.Hidden;
                grbEntidadePrincipal.Header = $"{Lang.Label("Editando")} {x.LigacaoModelo.NomeExibicao}";
                if (x.LigacaoModelo.NomeExibicao == null)
                    grbEntidadePrincipal.Header = Lang.Label("Editando_Ligacao");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Makes the selected entity the new root: reloads it from the database by IdBanco, shows
        /// it editable, expands its links on a worker thread, then clears the tree and rebuilds it
        /// around this entity.
        /// </summary>
        private async void ItemListaDefinirComoEntidadePrincipal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = tvEntidadesSalvas.SelectedItem as TreeViewItem;

                entidadePrincipal = null;
                entidadePrincipal = treeViewItem.Tag as Entidade;

                // The stored version replaces the tree's copy, so edits held only in the tree
                // object are not carried over.
                Entidade eEntidadePrincipalBanco = EntidadeBO.RecuperarEntidadePeloID(entidadePrincipal.EntidadeModelo, entidadePrincipal.IdBanco, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                entidadePrincipal = eEntidadePrincipalBanco;

                var eEntidades = new List<Entidade>();

                VisualizarAtributos(entidadePrincipal, stkEntidadePrincipalAtributos);

                eEntidades.Insert(0, entidadePrincipal);
                List<Ligacao> eLigacoes = new List<Ligacao>();

                App.InicializarTokenDeCancelamento(ExibirTelaArrasteEntidadePrincipal);
                await Task.Run(() => EntidadeBO.Expandir(eEntidades, eLigacoes, App.Modelo, App.UsuarioLogado, Ferramenta.CadastroRapido, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao));

                // Expandir's list starts with the entity itself; removing index 0 leaves only the
                // linked entities. Example: [P, A] becomes [A].
                eEntidades.RemoveAt(0);

                // The whole tree is replaced; GravarEntidadePesquisadaNaTreeView first reads the
                // form just filled by VisualizarAtributos into entidadePrincipal before adding the
                // root.
                tvEntidadesSalvas.Items.Clear();
                GravarEntidadePesquisadaNaTreeView(eEntidades, eLigacoes, entidadePrincipal);

                ExibirTelaArrasteEntidadeSecundaria();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows and edits the segmentation of the selected stored entity. Its current
        /// segmentations are loaded by IdBanco and handed to CheckinSegmentacao in a new
        /// ParametrosCheckin, not the window's; on OK and with permission they are inserted when
        /// the entity had none and altered otherwise.
        /// </summary>
        private void ItemListaVisualizarSegmentacaoEntidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.VerificaVersaoOfflineCaseboard())
                {
                    CbMessageBox.Show(Lang.Message("Segmentacao_de_objetos_nao_disponivel"), MessageBoxImagem.Aviso);
                    return;
                }

                TreeViewItem treeViewItem = tvEntidadesSalvas.SelectedItem as TreeViewItem;
                Entidade eSelecionada = treeViewItem.Tag as Entidade;
                List<Segmentacao> segmentacoes = SegmentacaoBO.GetPermissoesEntidade(new List<int> { eSelecionada.IdBanco }, App.ConfiguracaoCaseboard.Conexao);
                // Counted before the dialog can change the list, so the insert-or-alter choice
                // reflects what was stored. Example: 0 stored leads to Inserir.
                int numeroSegmentacoes = segmentacoes.Count;

                CheckinSegmentacao janelaConfirmacao = new CheckinSegmentacao(new ParametrosCheckin() { Segmentacoes = segmentacoes }, GruposDoUsuario)
                {
                    Owner = this
                };
                ((TextBlock)janelaConfirmacao.btnConfirmar.Content).Text = Lang.Label("Aplicar");

                // Only an OK result (true) writes anything.
                if (janelaConfirmacao.ShowDialog() == true)
                {
                    if (!EntidadeBO.ValidarSegmentacaoAlteracao(new List<Entidade>() { eSelecionada }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                    {
                        CbMessageBox.Show(Lang.Message("Sem_permissao_para_alterar_a_entidade"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }

                    if (numeroSegmentacoes == 0)
                        SegmentacaoBO.Inserir(janelaConfirmacao.Parametros.Segmentacoes, eSelecionada, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    else
                        SegmentacaoBO.Alterar(janelaConfirmacao.Parametros.Segmentacoes, eSelecionada, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Picks an icon for whichever form is visible through IconesAdicionar; the chosen name is
        /// kept in that form's icon image Tag and applied on insert or save.
        /// </summary>
        private void btnAlterarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (grdEntidadePrincipal.IsVisible)
                {
                    IconesAdicionar IconesAdicionar = new IconesAdicionar() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner, EntidadeSelecionada = entidadePrincipal.EntidadeModelo };
                    IconesAdicionar.ShowDialog();

                    if (IconesAdicionar.DialogResult == true)
                    {
                        imgEntidadeIcone.Source = null;
                        imgEntidadeIcone.Source = IconeHelper.GetIcone(IconesAdicionar.IconeSelecionado);
                        imgEntidadeIcone.Tag = IconesAdicionar.IconeSelecionado;
                    }
                }
                else if (grdEntidadeSecundaria.IsVisible)
                {
                    IconesAdicionar IconesAdicionar = new IconesAdicionar() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner, EntidadeSelecionada = entidadePrincipal.EntidadeModelo };
                    IconesAdicionar.ShowDialog();

                    if (IconesAdicionar.DialogResult == true)
                    {
                        imgEntidadeSecundariaIcone.Source = null;
                        imgEntidadeSecundariaIcone.Source = IconeHelper.GetIcone(IconesAdicionar.IconeSelecionado);
                        imgEntidadeSecundariaIcone.Tag = IconesAdicionar.IconeSelecionado;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads a picture file as the display image of the visible form: its bytes and names go
        /// into a new Arquivo kept in the image's Tag, applied on insert or save, with a 100 by 100
        /// preview.
        /// </summary>
        private void btnAlterarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog
                {
                    Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tiff; *.png; *.bmp",
                    DefaultExt = ".jpg",
                    Multiselect = false
                };

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();

                // Get the selected files info.

                if (result == true)
                {
                    Arquivo arquivo = new Arquivo();

                    FileInfo f;

                    // Multiselect is false, so this runs once, for the chosen file.
                    foreach (String file in dlg.FileNames)
                    {
                        f = new FileInfo(file);

                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            // The buffer is sized from the file length, narrowed to int for Read.
                            Byte[] binario = new Byte[f.Length];
                            fs.Read(binario, 0, (int)f.Length);

                            arquivo.Binario = binario;
                            arquivo.NomeArquivoCompleto = f.FullName;
                            arquivo.NomeArquivo = f.Name;
                            arquivo.Extensao = f.Extension;
                        }
                    }

                    // The primary form takes the picture when visible; otherwise it goes to the
                    // secondary form.
                    if (grdEntidadePrincipal.IsVisible)
                    {
                        imgImagemExibicao.Source = null;
                        imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(arquivo.Binario, 100, 100);
                        imgImagemExibicao.Tag = arquivo;

                    }
                    else
                    {
                        imgImagemExibicaoSecundaria.Source = null;
                        imgImagemExibicaoSecundaria.Source = ImagemHelper.ByteArrayToBitmapImage(arquivo.Binario, 100, 100);
                        imgImagemExibicaoSecundaria.Tag = arquivo;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
