using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.ProgressBar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Checkin : Syncfusion.Windows.Shared.ChromelessWindow
    {
        private readonly CheckinCallback _callback;

        #region Propriedades
        private CancellationTokenSource CancellationToken { get; set; }
        private int _index { get; set; }

        /// <summary>Guid do banco temporário. Foi criado pois a propriedade "idbanco" do banco não ficava igual no banco temporário e no código. Então para não haver algum problema foi criado esta propriedade.</summary>
        private string GuidBancoTemporario;

        public BancoTemporario BancoTemporarioSelecionado { get; set; }


        private int Contador;

        /// <summary>Contador para quando tem que ficar acessando o banco duas vezes (checkin, banco temporário)</summary>
        private int ContadorTotal;

        /// <summary>Verifica se não será feito no checkin, e sim no banco temporário</summary>
        private bool CheckinBancoTemporario { get; set; }

        /// <summary>Permite escolher os parametros de conjunto, sendo para permitir no checkin apenas (true) ou para permitir criar os conjuntos e segmentações na janela (false)</summary>
        private bool PermitirOpcoesConjuntos { get; set; }

        private DBHelper Helper;

        private bool PararProcessamento { get; set; }

        private ConexaoCaseboard Conexoes { get; set; }

        private Usuario UsuarioLogado { get; set; }

        private Entities.Ferramenta FerramentaChamadora { get; set; }

        private int TotalObjetos => TotalEntidades + TotalLigacoes;

        /// <summary>Quantidade de registros que apresentou erros no checkin</summary>
        private int Erros { get; set; }

        /// <summary>Parâmetros com todas as configurações necessárias para o checkin.</summary>
        public ParametrosCheckin Parametros { get; set; } = new ParametrosCheckin();
        public ObservableCollection<EntidadeCheckin> _entidadesCheckin = new ObservableCollection<EntidadeCheckin>();
        public ObservableCollection<LigacaoCheckin> _ligacaoCheckin = new ObservableCollection<LigacaoCheckin>();
        private static readonly DependencyProperty TotalEntidadesProperty = DependencyProperty.Register("TotalEntidades", typeof(int), typeof(Checkin));

        /// <summary>Total de entidades que serão checkadas.</summary>
        public int TotalEntidades
        {
            get => (int)GetValue(TotalEntidadesProperty);
            set => SetValue(TotalEntidadesProperty, value);
        }
        private static readonly DependencyProperty TotalLigacoesProperty = DependencyProperty.Register("TotalLigacoes", typeof(int), typeof(Checkin));

        /// <summary>Total de ligações que serão checkadas.</summary>
        public int TotalLigacoes
        {
            get => (int)GetValue(TotalLigacoesProperty);
            set => SetValue(TotalLigacoesProperty, value);
        }

        private DispatcherTimer Timer { get; set; }
        private TimeSpan Cronometro { get; set; }
        private TimeSpan TempoRestante { get; set; }
        private TimeSpan Passo => new TimeSpan(0, 0, 1);
        private bool ParaCronometro { get; set; }

        /// <summary>Define se a janela está ocupada, assim ela não será convidada a fechar</summary>
        private bool Ocupado { get; set; }

        /// <summary>Dicionário que guarda todos os Helpers de conexão</summary>
        private Dictionary<string, DBHelper> DictConexoes { get; set; } = new Dictionary<string, DBHelper>();

        /// <summary>Comandos utilizados pela janela.</summary>
        public static RoutedCommand btnExecutar = new RoutedCommand();
        public static RoutedCommand btnConfigurar = new RoutedCommand();
        public static RoutedCommand btnConjuntos = new RoutedCommand();
        public static RoutedCommand btnSegmentacao = new RoutedCommand();

        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        protected string scriptsBanco = string.Empty;
        #endregion

        #region Variaveis para resumo

        /// <summary>Objeto que exibe o resumo</summary>
        private ObservableCollection<ResumoCheckin> ListaResumo { get; set; } = new ObservableCollection<ResumoCheckin>();
        /// <summary>Dicionario com os indices do resumo</summary>
        private Dictionary<string, int> Indices { get; set; } = new Dictionary<string, int>();
        #endregion

        #region Variaveis para erros
        private ObservableCollection<ErroCheckin> ListaErros { get; set; } = new ObservableCollection<ErroCheckin>();
        #endregion
        private List<Aba> abas = new List<Aba>();

        #region Construtores
        /// <summary>Abre a janela de checkin com as entidades e ligações passadas como parâmetro e já dispara o checkin.</summary>
        /// <param name="entidades">Entidades a serem chekadas.</param>
        /// <param name="ligacoes">Ligações a serem checkadas.</param>
        /// <param name="ferramenta">Ferramenta chamadora, para acessar as configurações dos itens no checkin.</param>
        /// <param name="callback">Método para ser executado no final do checkin.</param>
        /// <param name="checkinNoBancoTemporario">Essa variável mostra se o checkin será no banco temporário.</param>
        public Checkin(IEnumerable<Entidade> entidades, IEnumerable<Ligacao> ligacoes, Entities.Ferramenta ferramenta, CheckinCallback callback = null, bool checkinNoBancoTemporario = false)
        {
            InitializeComponent();

            // The database is chosen before anything else. If none is available, this throws and
            // the window is not constructed.
            if (checkinNoBancoTemporario)
                EscolherBancoTemporario();

            _callback = callback;

            PermitirOpcoesConjuntos = true;

            CheckinBancoTemporario = checkinNoBancoTemporario;
            UsuarioLogado = App.UsuarioLogado;

            //Se o banco for temporario, não pode permitir criar conjuntos porque elas não são implementadas para ele
            if (CheckinBancoTemporario)
            {
                PermitirOpcoesConjuntos = false;
            }

            if (entidades != null)
            {
                foreach (Entidade entidade in entidades.OrderBy(ent => ent.EntidadeModelo.NomeExibicao))
                {
                    _entidadesCheckin.Add(new EntidadeCheckin { Entidade = entidade, EntidadeModelo = entidade.EntidadeModelo, Status = Lang.Label("Pronto_para_checkin") });
                }
            }

            if (ligacoes != null)
            {
                foreach (Ligacao ligacao in ligacoes.OrderBy(lig => lig.LigacaoModelo.NomeExibicao))
                {
                    _ligacaoCheckin.Add(new LigacaoCheckin { Ligacao = ligacao, LigacaoModelo = ligacao.LigacaoModelo, Status = Lang.Label("Pronto_para_checkin") });
                }
            }

            if (_entidadesCheckin != null)
                dgEntidades.ItemsSource = _entidadesCheckin;

            if (_ligacaoCheckin != null)
                dgLigacoes.ItemsSource = _ligacaoCheckin;

            FerramentaChamadora = ferramenta;

            TituloJanela = Lang.Label("Checkin");
            IconeJanela = "Checkin_Branco";
            Topo = "Topo_Checkin";
            CorJanela = Application.Current.Resources["CorCheckin"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>Abre a janela de checkin com as entidades e ligações passadas como parâmetro e já dispara o checkin.</summary>
        /// <param name="entidades">Entidades a serem chekadas.</param>
        /// <param name="ligacoes">Ligações a serem checkadas.</param>
        /// <param name="checkinNoBancoTemporario"></param>
        /// <param name="ferramenta">Ferramenta chamadora, para acessar as configurações dos itens no checkin.</param>
        /// <param name="permitirCheckinComOpcaoDeConjuntos">Se a ferramenta que chamou o checkin aceita apenas com opções de conjuntos, não abrir as opções para não mexer em nada na tela passada, só como True</param>
        public Checkin(IEnumerable<Entidade> entidades, IEnumerable<Ligacao> ligacoes, Entities.Ferramenta ferramenta, bool permitirCheckinComOpcaoDeConjuntos, bool checkinNoBancoTemporario = false)
        {
            InitializeComponent();

            if (checkinNoBancoTemporario)
                EscolherBancoTemporario();

            PermitirOpcoesConjuntos = permitirCheckinComOpcaoDeConjuntos;

            CheckinBancoTemporario = checkinNoBancoTemporario;
            UsuarioLogado = App.UsuarioLogado;

            if (entidades != null)
            {
                foreach (Entidade entidade in entidades.OrderBy(ent => ent.EntidadeModelo.NomeExibicao))
                {
                    _entidadesCheckin.Add(new EntidadeCheckin { Entidade = entidade, EntidadeModelo = entidade.EntidadeModelo, Status = Lang.Label("Pronto_para_checkin") });
                }
            }

            if (ligacoes != null)
            {
                foreach (Ligacao ligacao in ligacoes.OrderBy(lig => lig.LigacaoModelo.NomeExibicao))
                {
                    _ligacaoCheckin.Add(new LigacaoCheckin { Ligacao = ligacao, LigacaoModelo = ligacao.LigacaoModelo, Status = Lang.Label("Pronto_para_checkin") });
                }
            }

            if (_entidadesCheckin != null)
                dgEntidades.ItemsSource = _entidadesCheckin;

            if (_ligacaoCheckin != null)
                dgLigacoes.ItemsSource = _ligacaoCheckin;

            FerramentaChamadora = ferramenta;

            TituloJanela = Lang.Label("Checkin");
            IconeJanela = "Checkin_Branco";
            Topo = "Topo_Checkin";
            CorJanela = Application.Current.Resources["CorCheckin"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

        }
        #endregion

        #region Métodos

        public delegate void CheckinCallback(ObservableCollection<EntidadeCheckin> entidadesCheckin, ObservableCollection<LigacaoCheckin> ligacoesCheckin);

        public delegate void MethodInvoker();

        #region Controle de Tela
        /// <summary>Carregamento da Janela de Checkin.</summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CarregarMenuDeItensDaJanela();
            var ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };

            ucRibbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;
            ucRibbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
            ucRibbonAreaAbas.gridIcone.Height = 35;

            borderTopo.Child = ucRibbonAreaAbas;
            borderTopo.Visibility = Visibility.Visible;
            Conexoes = new ConexaoCaseboard();
            // The summary must be built before any run, because the summary updates look up rows
            // by name through Indices.
            PrepararItemDeResumo();
            CarregarHelpersDeConexao();

            TotalEntidades = _entidadesCheckin.Count;
            TotalLigacoes = _ligacaoCheckin.Count;

            dgErros.ItemsSource = ListaErros;

            RegistroServidorLicencaHelper registroHelper = new RegistroServidorLicencaHelper();

            // The segmentation control is filled with the license server's user groups once, when
            // the window loads.
            ucSegmentacao.CarregarListaDeSegmentacao(Parametros, SegmentacaoHelper.GetGruposDeSegmentacao(registroHelper.GetGruposDeUsuarios()));

            this.PreviewKeyDown += HandleEsc;
        }

        /// <summary>Método para selecionar o item na lista de itens que serão exibidos na tela, assim alterando os visibilities de seus grupos.</summary>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lbItens.SelectedItem == null)
                {
                    return;
                }

                if (_index != lbItens.SelectedIndex)
                {
                    //Foi utilizada uma variavel index para poder validar as opções que o usuário escolheu no index anterior.
                    ValidarItensDoIndexAnterior(_index);

                    _index = lbItens.SelectedIndex;

                    ValidarSelecaoDeItemNaLista(_index);

                    AlternarVisualizacaoNaTela(_index);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Checkin"));
            }
        }
        #endregion

        #region Execução do Controle
        private async void btnExecutar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (UsuarioLogado == null)
            {
                Window l = new Login
                {
                    Owner = this
                };
                if (l.ShowDialog() != true)
                    return;
            }
            try
            {
                new WaitCursor(TipoCursor.Checkin);

                ucProgressBar.Infinita = false;
                // The bar's maximum counts entities and links together.
                ucProgressBar.progressBar.Maximum = TotalObjetos;
                ucProgressBar.Visibility = Visibility.Visible;

                PararProcessamento = false;                    

                await Task.Run(() => // Executando a Atualização do Cache na outra Thread
                {
                    RealizarCheckin();
                });

                FinalizarCheckin();
                _callback?.Invoke(_entidadesCheckin, _ligacaoCheckin);

                if (Erros == 0)
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_sucesso"));
                else
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_erros"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PararProcessamento = true;

            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void btnConfigurar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ConfiguracoesCheckin i = new ConfiguracoesCheckin(Parametros)
            {
                Owner = this
            };
            i.ShowDialog();
            i.Dispose();
        }

        private void btnConjuntos_Executed(object sender, RoutedEventArgs e)
        {
            Window i = new CriarConjuntosNoCheckin(Parametros)
            {
                Owner = this
            };
            i.ShowDialog();
        }

        private void btnSegmentacao_Executed(object sender, RoutedEventArgs e)
        {
            RegistroServidorLicencaHelper registroHelper = new RegistroServidorLicencaHelper();
            var grupos = new ObservableCollection<Grupo>();
            grupos = new ObservableCollection<Grupo>(registroHelper.GetGruposDeUsuarios());

            if (grupos.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_grupos_de_usuarios_para_segmentacao"));
                return;
            }

            
            foreach (var grupo in grupos)
            {
                // A group without a parent is given parent 0, so it is treated as a top-level
                // group.
                if (grupo.IDGrupoPai == null)
                {
                    grupo.IDGrupoPai = 0;
                }
            }
            Window i = new CheckinSegmentacao(Parametros, grupos) 
            {
                Owner = this
            };
            i.ShowDialog();

        }
        #endregion

        #region Métodos para botões
        /// <summary>Trata o acionamento da tecla esc.</summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>Inicializa os Helpers de Conexão da ferramenta Checkin, para que todo o código intero do Checkin utilize o helper da outra conexão e nunca dê erro de inconsistência ou banco sendo utilizado.</summary>
        private void CarregarHelpersDeConexao()
        {
            if (CheckinBancoTemporario)
            {
                // For a temporary database, both the connection configuration and the helper point
                // at the chosen SQLite file. Only an "Analise" helper is registered, so there is
                // no history connection.
                Conexoes.ConexaoServidorAnalise = BancoDeDadosHelper.CriarConexaoSQLite(BancoTemporarioSelecionado.Path);

                Helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(BancoTemporarioSelecionado.Path));
                GuidBancoTemporario = BancoTemporarioSelecionado.GuidBanco;

                if (_entidadesCheckin.Count > 0)
                {
                    foreach (var item in _entidadesCheckin)
                    {
                        // Each item is matched to its record in the temporary database by the
                        // database guid before the run starts.
                        item.IdBancoTemporario = ObjetoHelper.GetIdBancoTemporario(item.Entidade, GuidBancoTemporario);
                    }
                }
                if (_ligacaoCheckin.Count > 0)
                {
                    foreach (var item in _ligacaoCheckin)
                    {
                        item.IdBancoTemporario = ObjetoHelper.GetIdBancoTemporario(item.Ligacao, GuidBancoTemporario);
                    }
                }

                DictConexoes["Analise"] = Helper;
            }
            else
            {
                // This replaces the connection object created in Loaded with the application's
                // configured connections.
                Conexoes = App.ConfiguracaoCaseboard.Conexao;
                Helper = new DBHelper(Conexoes.ConexaoServidorAnalise);
                DictConexoes["Analise"] = Helper;
                DictConexoes["Historico"] = new DBHelper(Conexoes.ConexaoServidorHistorico);
            }
        }
        /// <summary>Método que faz o preenchimento do index para manter a validação do botão voltar.</summary>
        private void ValidarItensDoIndexAnterior(int index)
        {
            //Foi utilizada essa estrutura if, pois caso o index anterior for o 4, não será precisado fazer a validção do index pois a tela de configurações será fechada.
            if (index == lbItens.Items.Count - 1)
            {
                // The last step has no settings to validate, so leaving it marks nothing.
                return;
            }
            (lbItens.Items.GetItemAt(index) as MenuItemEtapa).ValidarItem();
        }
        /// <summary>Método que faz a validação dos botões Voltar, Próximo, Confirmar e Cancelar na seleção do item da lista de itens.</summary>
        private void ValidarSelecaoDeItemNaLista(int index)
        {
            switch (index)
            {
                case 0:
                    btnVoltar.IsEnabled = false;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    btnCancelar.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    btnCancelar.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    btnCancelar.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    btnCancelar.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = false;
                    btnProximo.Visibility = Visibility.Collapsed;
                    // While a run is in progress, only cancel is offered on the last step.
                    btnConfirmar.Visibility = (Ocupado) ? Visibility.Collapsed : Visibility.Visible;
                    btnCancelar.Visibility = (Ocupado) ? Visibility.Visible : Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        /// <summary>Método que faz alteração da tela para exibir as configurações da tela selecionada.</summary>
        private void AlternarVisualizacaoNaTela(int index)
        {
            gbDados.Visibility = Visibility.Collapsed;
            gbRegistrosDuplicados.Visibility = Visibility.Collapsed;
            gbConjuntos.Visibility = Visibility.Collapsed;
            gbSegmentacao.Visibility = Visibility.Collapsed;
            gbExecutar.Visibility = Visibility.Collapsed;
            switch (index)
            {
                case 0:
                    gbDados.Visibility = Visibility.Visible;
                    gbItens.Style = Application.Current.Resources["MDGroupBoxDados"] as Style;
                    gsItens.Background = ImagemHelper.GetBrushFromHex("#896c41");
                    break;
                case 1:
                    gbRegistrosDuplicados.Visibility = Visibility.Visible;
                    gbItens.Style = Application.Current.Resources["MDGroupBoxRegistrosDuplicados"] as Style;
                    gsItens.Background = ImagemHelper.GetBrushFromHex("#e2c191");
                    break;
                case 2:
                    gbConjuntos.Visibility = Visibility.Visible;
                    gbItens.Style = Application.Current.Resources["MDGroupBoxConjuntos"] as Style;
                    gsItens.Background = ImagemHelper.GetBrushFromHex("#1e4c58");
                    break;
                case 3:
                    gbSegmentacao.Visibility = Visibility.Visible;
                    gbItens.Style = Application.Current.Resources["MDGroupBoxSegmentacao"] as Style;
                    gsItens.Background = ImagemHelper.GetBrushFromHex("#1b415c");
                    break;
                case 4:
                    gbExecutar.Visibility = Visibility.Visible;
                    gbItens.Style = Application.Current.Resources["MDGroupBoxExecutarCheckin"] as Style;
                    gsItens.Background = ImagemHelper.GetBrushFromHex("#3a4555");
                    break;
                default:
                    break;
            }
        }

        /// <summary>Método que prepara os itens do menu para serem exibidos na esquerda da janela e os itens para serem exibidos no meio da janela.</summary>
        private void CarregarMenuDeItensDaJanela()
        {
            ObservableCollection<MenuItemEtapa> ListaItens = new ObservableCollection<MenuItemEtapa>();
            CriarMenuItem(Lang.Label("Dados"), "Listar_Entidades_Ligacoes", 1, ListaItens);
            CriarMenuItem(Lang.Label("Registros_Duplicados"), "Buscar_Duplicados", 2, ListaItens);
            CriarMenuItem(Lang.Label("Conjuntos"), "Conjuntos_Cor", 3, ListaItens, PermitirOpcoesConjuntos);
            CriarMenuItem(Lang.Label("Segmentacao"), "Checkin_Segmentacao", 4, ListaItens, !CheckinBancoTemporario);
            CriarMenuItem(Lang.Label("Executar"), "Checkin", 5, ListaItens);

            lbItens.ItemsSource = ListaItens;
            lbItens.SelectedIndex = _index;
        }
        /// <summary>Cria os itens do lado esquerdo da janela.</summary>
        private void CriarMenuItem(string titulo, string icone, int numeroItem, ObservableCollection<MenuItemEtapa> listaItens, bool habilitado = true)
        {
            MenuItemEtapa menuItem = new MenuItemEtapa
            {
                Numero = numeroItem,
                Titulo = titulo,
                Habilitado = habilitado,
                Icone = Application.Current.Resources[icone] as ImageSource,
                IconKind = PackIconKind.AlertCircleOutline,
                Aviso = Lang.Label("Em_Espera")
            };
            listaItens.Add(menuItem);
        }

        #endregion

        #region Métodos de Execução do Checkin
        /// <summary>Realiza o checkin das entidades e ligações, verificando se as entidades e ligações de ligação possuem ID e realizando os checkins na ordem 1- Entidades, 2- Entidades de Ligações, 3- Ligações, assim mantendo a consistência dos dados.</summary>
        private void RealizarCheckin()
        {
            try
            {
                Ocupado = true;

                Dispatcher.Invoke(() => ListaErros.Clear());
                // ContadorTotal is reset for each run and counts entities and links together. The
                // estimate divides by it, so it must count the same items as TotalObjetos.
                ContadorTotal = 0;

                #region PROCESSO
                if (!CheckinBancoTemporario)//Caso não for banco temporario vai seguir a sequencia normalmente
                {
                    Contador = 0;
                    Dispatcher.Invoke(() =>
                    {
                        ucProgressStatus.PrepararProgressBar(TotalEntidades, Lang.Message("Gravando_as_Entidades_(p0_de_p1)", Contador, TotalEntidades), false);
                    });
                    foreach (EntidadeCheckin entidadeCheckin in _entidadesCheckin)
                    {
                        // Cancellation is checked once per item. Leaving here skips links
                        // entirely, and the finally block still closes the connection.
                        if (PararProcessamento)
                            return;

                        Dispatcher.Invoke(() =>
                        {
                            ucProgressStatus.AtualizarProgresso(Lang.Message("Gravando_as_Entidades_(p0_de_p1)", Contador, TotalEntidades));
                        });

                        //Verifica se a entidade está pronta para checkin pois ele pode ter confirmado os itens e fechado a janela antes de terminar algum dos checkins.
                        if (entidadeCheckin.Status == Lang.Label("Pronto_para_checkin"))
                        {
                            // The status is set to success in advance. The catch below, or a
                            // failure handled inside InserirEntidade, turns it into an error.
                            entidadeCheckin.CheckinStatus = CheckinStatus.OK;

                            try
                            {
                                //Guarda os atributos da entidade para inserir esses novos valores
                                JObject jAtributosEntidade = entidadeCheckin.Entidade.GetJAtributos();

                                if (entidadeCheckin.Entidade.IdBanco == 0)
                                {
                                    // Verifica se a entidade já existe usando o hash dos discriminadores.
                                    var entidadeBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(entidadeCheckin.Entidade, UsuarioLogado, Helper);

                                    if (entidadeBanco == null)
                                    {
                                        InserirEntidade(entidadeCheckin, FerramentaChamadora, jAtributosEntidade);
                                    }
                                    else
                                    {
                                        // The stored record found is this item's: its id goes with the item, which the merge saves under it.
                                        entidadeCheckin.Entidade.IdBanco = entidadeBanco.IdBanco;
                                        AlterarEntidade(entidadeCheckin, entidadeBanco, jAtributosEntidade);
                                    }
                                }
                                else
                                {
                                    // An id that is not zero means the entity already exists in
                                    // the analysis database. It is reloaded by id so that the
                                    // merge compares against the stored values.
                                    var entidadeBanco = EntidadeBO.RecuperarEntidadePeloID(entidadeCheckin.Entidade.EntidadeModelo, entidadeCheckin.Entidade.IdBanco, UsuarioLogado, Helper);

                                    AlterarEntidade(entidadeCheckin, entidadeBanco, jAtributosEntidade);
                                }
                            }
                            catch (Exception ex)
                            {
                                entidadeCheckin.Status = ex.Message;
                                entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;

                                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = entidadeCheckin.EntidadeModelo.NomeExibicao, Etiqueta = entidadeCheckin.Etiqueta, Erro = ex.Message }));
                                Erros++;
                            }

                            //Atualiza o resumo da entidade que está sendo alterada e adicioanda ao banco.
                            AtualizarResumoDeEntidadeCheckin(entidadeCheckin);
                            // Counters advance only for items that were processed. ContadorTotal
                            // feeds the remaining-time estimate.
                            Contador++;
                            ContadorTotal++;
                        }
                    }
                    Contador = 0;
                    Dispatcher.Invoke(() =>
                    {
                        ucProgressStatus.PrepararProgressBar(TotalLigacoes, Lang.Message("Gravando_as_Ligacoes_(p0_de_p1)", Contador, TotalLigacoes), false);
                    });
                    foreach (LigacaoCheckin ligacaoCheckin in _ligacaoCheckin)
                    {
                        if (PararProcessamento)
                            return;

                        Dispatcher.Invoke(() =>
                        {
                            ucProgressStatus.AtualizarProgresso(Lang.Message("Gravando_as_Ligacoes_(p0_de_p1)", Contador, TotalLigacoes));
                        });

                        //Verifica se a ligação está pronta para checkin pois ele pode ter confirmado os itens e fechado a janela antes de terminar algum dos checkins.
                        if (ligacaoCheckin.Status == Lang.Label("Pronto_para_checkin"))
                        {
                            ligacaoCheckin.CheckinStatus = CheckinStatus.OK;

                            try
                            {
                                // Endpoints of a link must have database ids before the link is
                                // saved. An endpoint is taken first from this batch, then from the
                                // database by discriminators, and only then treated as new.
                                if (ligacaoCheckin.Ligacao.EntidadeA.IdBanco == 0)
                                {
                                    var entidadeA = _entidadesCheckin.FirstOrDefault(ent => ent.Entidade.HashDiscriminadores == ligacaoCheckin.Ligacao.EntidadeA.HashDiscriminadores)?.Entidade;

                                    if (entidadeA == null)
                                    {
                                        entidadeA = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacaoCheckin.Ligacao.EntidadeA, UsuarioLogado, Helper);
                                        if (entidadeA == null)
                                        {
                                            entidadeA = ligacaoCheckin.Ligacao.EntidadeA;
                                        }
                                    }
                                    // The lookups above found no stored copy. The link's own
                                    // EntidadeA object is inserted so that it receives an id.
                                    if (entidadeA.IdBanco == 0)
                                    {
                                        EntidadeBO.Inserir(ligacaoCheckin.Ligacao.EntidadeA, ligacaoCheckin.Ligacao.EntidadeA.GetJAtributos(), UsuarioLogado, FerramentaChamadora, App.IPMaquina, Helper);
                                    }
                                    else
                                    {
                                        // The link now points at the stored or batch instance, so
                                        // it is saved with that entity's id.
                                        ligacaoCheckin.Ligacao.EntidadeA = entidadeA;
                                    }
                                }

                                if (ligacaoCheckin.Ligacao.EntidadeB.IdBanco == 0)
                                {
                                    var entidadeB = _entidadesCheckin.FirstOrDefault(ent => ent.Entidade.HashDiscriminadores == ligacaoCheckin.Ligacao.EntidadeB.HashDiscriminadores)?.Entidade;

                                    if (entidadeB == null)
                                    {
                                        entidadeB = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacaoCheckin.Ligacao.EntidadeB, UsuarioLogado, Helper);
                                        if (entidadeB == null)
                                        {
                                            entidadeB = ligacaoCheckin.Ligacao.EntidadeB;
                                        }
                                    }
                                    if (entidadeB.IdBanco == 0)
                                    {
                                        EntidadeBO.Inserir(ligacaoCheckin.Ligacao.EntidadeB, ligacaoCheckin.Ligacao.EntidadeB.GetJAtributos(), UsuarioLogado, FerramentaChamadora, App.IPMaquina, Helper);
                                    }
                                    else
                                    {
                                        ligacaoCheckin.Ligacao.EntidadeB = entidadeB;
                                    }
                                }

                                if (ligacaoCheckin.Ligacao.IdBanco == 0)
                                {
                                    Ligacao ligacaoBanco = null;
                                    // Generic links are never matched by discriminators, so each
                                    // one is inserted as a new link.
                                    if (ligacaoCheckin.Ligacao.LigacaoModelo.Nome != App.Modelo.LigacaoGenerica.Nome)
                                    { ligacaoBanco = LigacaoBO.RecuperaPelosDiscriminadores(ligacaoCheckin.Ligacao, App.Modelo, UsuarioLogado, Helper); }

                                    if (ligacaoBanco == null)
                                    {
                                        InserirLigacao(ligacaoCheckin);
                                    }
                                    else
                                    {
                                        // As for entities: the stored link found is this item's, so its id goes with the item.
                                        ligacaoCheckin.Ligacao.IdBanco = ligacaoBanco.IdBanco;
                                        AlterarLigacao(ligacaoCheckin, ligacaoBanco);
                                    }
                                }
                                else
                                {
                                    var ligacaoBanco = LigacaoBO.RecuperaLigacaoPeloID(ligacaoCheckin.Ligacao.LigacaoModelo, ligacaoCheckin.Ligacao.IdBanco, ligacaoCheckin.Ligacao.EntidadeA, ligacaoCheckin.Ligacao.EntidadeB, UsuarioLogado, Helper);

                                    AlterarLigacao(ligacaoCheckin, ligacaoBanco);
                                }
                            }
                            catch (Exception ex)
                            {
                                ligacaoCheckin.Status = ex.Message;
                                ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;

                                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = ligacaoCheckin.LigacaoModelo.NomeExibicao, Etiqueta = ligacaoCheckin.Etiqueta, Erro = ex.Message }));
                                Erros++;
                            }

                            //Atualiza o resumo da ligação que está sendo alterada e adicionada ao banco.
                            AtualizarResumoDeLigacaoCheckin(ligacaoCheckin);
                            Contador++;
                            ContadorTotal++;
                        }
                    }
                }
                #endregion


                #region CHECKIN PARA BANCO TEMPORARIO
                else//Caso o checkin seja em um banco temporario
                {
                    Contador = 0;
                    Dispatcher.Invoke(() =>
                    {
                        ucProgressStatus.PrepararProgressBar(TotalEntidades, Lang.Message("Gravando_as_Entidades_(p0_de_p1)", Contador, TotalEntidades), false);
                    });

                    foreach (EntidadeCheckin entidadeCheckin in _entidadesCheckin)
                    {
                        if (PararProcessamento)
                            return;
                        //Verifica se a entidade está pronta para checkin pois ele pode ter confirmado os itens e fechado a janela antes de terminar algum dos checkins.
                        if (entidadeCheckin.Status == Lang.Label("Pronto_para_checkin"))
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ucProgressStatus.AtualizarProgresso(Lang.Message("Gravando_as_Entidades_(p0_de_p1)", Contador, TotalEntidades));
                            });
                            entidadeCheckin.CheckinStatus = CheckinStatus.OK;

                            try
                            {
                                // The temporary database uses its own id, IdBancoTemporario, which
                                // was filled in while the connection helpers were loaded. Zero
                                // means the record is not there yet.
                                if (entidadeCheckin.IdBancoTemporario == 0)
                                {
                                    var entidadeBanco = BancoTemporarioBO.GetEntidadesPelosDiscriminadores(entidadeCheckin.Entidade, UsuarioLogado, BancoTemporarioSelecionado, Helper);

                                    if (entidadeBanco == null)
                                    {
                                        InserirEntidadeBancoTemporario(entidadeCheckin);
                                    }
                                    else
                                    {
                                        AlterarEntidadeBancoTemporario(entidadeCheckin, entidadeBanco);
                                    }
                                }
                                else
                                {
                                    var entidadeBanco = BancoTemporarioBO.GetEntidadePeloID(entidadeCheckin.IdBancoTemporario, entidadeCheckin.Entidade.EntidadeModelo, UsuarioLogado, BancoTemporarioSelecionado, Helper);
                                    AlterarEntidadeBancoTemporario(entidadeCheckin, entidadeBanco);
                                }
                            }
                            catch (Exception ex)
                            {
                                entidadeCheckin.Status = ex.Message;
                                entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;

                                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = entidadeCheckin.EntidadeModelo.NomeExibicao, Etiqueta = entidadeCheckin.Etiqueta, Erro = ex.Message }));
                                Erros++;
                            }

                            //Atualiza o resumo da entidade que está sendo alterada e adicioanda ao banco.
                            AtualizarResumoDeEntidadeCheckin(entidadeCheckin);
                            Contador++;
                            ContadorTotal++;
                        }
                    }

                    Contador = 0;
                    Dispatcher.Invoke(() =>
                    {
                        ucProgressStatus.PrepararProgressBar(TotalLigacoes, Lang.Message("Gravando_as_Ligacoes_(p0_de_p1)", Contador, TotalLigacoes), false);
                    });

                    foreach (LigacaoCheckin ligacaoCheckin in _ligacaoCheckin)
                    {
                        if (PararProcessamento)
                            return;
                        Dispatcher.Invoke(() =>
                        {
                            ucProgressStatus.AtualizarProgresso(Lang.Message("Gravando_as_Ligacoes_(p0_de_p1)", Contador, TotalLigacoes));
                        });

                        //Verifica se a ligação está pronta para checkin pois ele pode ter confirmado os itens e fechado a janela antes de terminar algum dos checkins.
                        if (ligacaoCheckin.Status == Lang.Label("Pronto_para_checkin"))
                        {
                            ligacaoCheckin.CheckinStatus = CheckinStatus.OK;

                            try
                            {
                                if (ligacaoCheckin.IdBancoTemporario == 0)
                                {
                                    var ligacaoBanco = BancoTemporarioBO.GetLigaoesPelosDiscriminadores(ligacaoCheckin.Ligacao, UsuarioLogado, BancoTemporarioSelecionado, Helper);

                                    if (ligacaoBanco == null)
                                    {
                                        InserirLigacaoBancoTemporario(ligacaoCheckin);
                                    }
                                    else
                                    {
                                        AlterarLigacaoBancoTemporario(ligacaoCheckin, ligacaoBanco);
                                    }
                                }
                                else
                                {
                                    var ligacaoBanco = BancoTemporarioBO.GetLigacaoPeloID(ligacaoCheckin.IdBancoTemporario, ligacaoCheckin.Ligacao.LigacaoModelo, ligacaoCheckin.Ligacao.EntidadeA, ligacaoCheckin.Ligacao.EntidadeB, UsuarioLogado, BancoTemporarioSelecionado, Helper);

                                    AlterarLigacaoBancoTemporario(ligacaoCheckin, ligacaoBanco);
                                }
                            }
                            catch (Exception ex)
                            {
                                ligacaoCheckin.Status = ex.Message;
                                ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;

                                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = ligacaoCheckin.LigacaoModelo.NomeExibicao, Etiqueta = ligacaoCheckin.Etiqueta, Erro = ex.Message }));
                                Erros++;
                            }

                            //Atualiza o resumo da ligação que está sendo alterada e adicionada ao banco.
                            AtualizarResumoDeLigacaoCheckin(ligacaoCheckin);
                            Contador++;
                            ContadorTotal++;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The exception is rethrown so that the awaiting handler shows it to the user.
                // FinalizarCheckin is then skipped.
                throw;
            }
            finally
            {
                // The shared helper connection is closed even after an exception or a
                // cancellation, so that the next run can reopen it.
                if (Helper.ConexaoStatus == System.Data.ConnectionState.Open)
                    Helper.ConexaoFechar();
            }

        }
        /// <summary>Metodo para atualizar o resumo da etidade que foi checkada ou ligação que foi checkada</summary>
        private void AtualizarResumoDeEntidadeCheckin(EntidadeCheckin entidadeCheckin)
        {
            //Pega o indice que graguei no dicionario pra atualizar no resumo.
            int indexAtualizacao = Indices[entidadeCheckin.EntidadeModelo.NomeExibicao];

            ListaResumo[indexAtualizacao].AtualizarSomaDeItens(entidadeCheckin.Status);
        }
        private void AtualizarResumoDeLigacaoCheckin(LigacaoCheckin ligacaoCheckin)
        {
            //Pega o indice que graguei no dicionario pra atualizar no resumo.
            int indexAtualizacao = Indices[ligacaoCheckin.LigacaoModelo.NomeExibicao];

            ListaResumo[indexAtualizacao].AtualizarSomaDeItens(ligacaoCheckin.Status);
        }

        /// <summary>Finaliza o Checkin, criando os conjuntos escolhidos e restaurando o estado da tela.</summary>
        private void FinalizarCheckin()
        {
            try
            {
                Ocupado = false;

                ucProgressStatus.FinalizarProgresso();

                ConcluirItemExecutarCheckin();

                //Para o cronometro de contagem do checkin.
                PararCronometro();

                #region Conjuntos
                // Sets are built after all writes finish because they select items by their final
                // status, such as Inserido or Atualizado.
                if (Parametros.Conjuntos.Count() > 0)
                {
                    // A cancelled run creates no sets, although the finally block still restores
                    // the buttons and the end time.
                    if (PararProcessamento)
                    {
                        return;
                    }

                    foreach (var conjunto in Parametros.Conjuntos)
                    {
                        var entidades = new List<Entidade>();
                        var ligacoes = new List<Ligacao>();
                        switch (conjunto.Tipo)
                        {
                            case ConjuntoTipo.Novos:
                                entidades = _entidadesCheckin.Where(x => x.Status == Lang.Label("Inserido")).Select(x => x.Entidade).ToList();

                                if (conjunto.IncluirLigacoes)
                                    ligacoes = _ligacaoCheckin.Where(x => x.Status == Lang.Label("Inserido")).Select(x => x.Ligacao).ToList();

                                break;
                            case ConjuntoTipo.Alterados:
                                entidades = _entidadesCheckin.Where(x => x.Status == Lang.Label("Atualizado")).Select(x => x.Entidade).ToList();

                                if (conjunto.IncluirLigacoes)
                                    ligacoes = _ligacaoCheckin.Where(x => x.Status == Lang.Label("Atualizado")).Select(x => x.Ligacao).ToList();

                                break;
                            case ConjuntoTipo.Ignorados:
                                // Pending means any status other than inserted or updated. This
                                // includes "no changes", errors and items never reached.
                                entidades = _entidadesCheckin.Where(x => x.Status != Lang.Label("Inserido") && x.Status != Lang.Label("Atualizado")).Select(x => x.Entidade).ToList();

                                if (conjunto.IncluirLigacoes)
                                    ligacoes = _ligacaoCheckin.Where(x => x.Status != Lang.Label("Inserido") && x.Status != Lang.Label("Atualizado")).Select(x => x.Ligacao).ToList();

                                break;
                            case ConjuntoTipo.Tudo:
                                entidades = _entidadesCheckin.Select(x => x.Entidade).ToList();

                                if (conjunto.IncluirLigacoes)
                                    ligacoes = _ligacaoCheckin.Select(x => x.Ligacao).ToList();

                                break;
                        }

                        // An empty selection creates no set.
                        if (entidades.Count > 0 || ligacoes.Count > 0)
                        {
                            ConjuntoBO.InserirCheckin(App.Modelo, conjunto, entidades, ligacoes, UsuarioLogado, FerramentaChamadora, App.IPMaquina, Conexoes);
                        }
                    }

                }
                #endregion
            }
            catch (Exception e)
            {
                // Any failure here is reported as an error while creating groups, whatever its
                // real source.
                throw new Exception(Lang.Message("Erro_ao_criar_os_grupos_P0", e.Message));
            }
            finally
            {
                //Seta as visibilidades de volta pros dois botões de confirmar e cancelar para suas configurações original.
                ucProgressBar.Visibility = Visibility.Collapsed;
                // Only a temporary-database run has a selected database. Its last check-in time is
                // saved to the configuration file.
                if (BancoTemporarioSelecionado != null)
                {

                    BancoTemporarioSelecionado.DataUltimoCheckin = DateTime.Now;
                    App.SalvarArquivoConfiguracao();
                }
                btnConfirmar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Collapsed;
                tbFim.Text = DateTime.Now.ToString("G");
                Mouse.OverrideCursor = Cursors.Arrow;

                // When the caller does not allow set options, the window closes itself with a
                // positive result once the run ends.
                if (!PermitirOpcoesConjuntos)
                {
                    DialogResult = true;
                }
            }
        }

        /// <summary>Método para validar o último item do Menu esquerdo, quando o checkin é iniciado.</summary>
        private void ConcluirItemExecutarCheckin()
        {
            (lbItens.Items.OfType<MenuItemEtapa>().Last()).ValidarItem();
        }
        #endregion

        #region Métodos de Execução de Checkin para o banco Analise
        /// <summary>Faz a montagem dos parametros de checkin em relação as telas que foram visitadas, faz a validção dos dados também antes de atribuir os dados aos parametros.</summary>
        private void SetParametrosDeCheckin()
        {
            // Primeiramente pegar as opções de prioridade de checkin.
            SetOpcoesDePrioridadeCheckin();

            // Depois pega as definições de segmentação.
            ucSegmentacao.SetSegmentacoesCheckin(Parametros);

            // Por último, os parâmetros de conjuntos.
            ucConjuntos.SetParametrosConjuntos(Parametros);
        }
        /// <summary>Método para comparar os itens dos radiobuttons com os enumeradores da classe CheckinParams.</summary>
        private void SetOpcoesDePrioridadeCheckin()
        {
            if (rbChekin.IsChecked == true)
            {
                if (rbCheckinMesclar.IsChecked == true) // Opção de Checkin com Mesclagem
                {
                    Parametros.OpcaoCheckin = Entities.OpcoesCheckin.checkinMesclar;
                    return;
                }
                if (rbCheckinAtualizar.IsChecked == true)
                {
                    Parametros.OpcaoCheckin = Entities.OpcoesCheckin.checkinAtualizar;
                    return;
                }
                Parametros.OpcaoCheckin = Entities.OpcoesCheckin.checkinSubstituir;
                return;
            }
            else
            {
                if (rbBancoMesclar.IsChecked == true) // Opção de Checkin do Banco
                {
                    Parametros.OpcaoCheckin = Entities.OpcoesCheckin.bancoMesclar;
                    return;
                }
                if (rbBancoAtualizar.IsChecked == true)
                {
                    Parametros.OpcaoCheckin = Entities.OpcoesCheckin.bancoAtualizar;
                    return;

                }
                Parametros.OpcaoCheckin = Entities.OpcoesCheckin.bancoSubstituir;
                return;
            }
        }

        /// <summary>Retorna se as opções que são obrigatórias foram escolhidas</summary>
        private bool ValidarInicioCheckin()
        {
            List<string> opcoesException = new List<string>();

            // Usar LINQ para selecionar apenas os itens presentes em Lista Itens.
            foreach (var item in lbItens.Items.OfType<MenuItemEtapa>())
            {
                if (item.Titulo != Lang.Label("Executar") && item.Habilitado && item.IconKind != PackIconKind.Check)
                {
                    opcoesException.Add(item.Titulo);
                }
            }
            // Se todas as opções foram escolhidas retorna true.
            if (!opcoesException.Any())
            {
                return true;
            }

            // Se não todas as opções foram selecionadas:
            // mensagem de acordo.
            if (CbMessageBox.Show(Lang.Message("Os_seguintes_itens_nao_foram_configurados_e_utilizaram_os_parametros_padrao_para_checkin_P0_Deseja_continuar_mesmo_assim", string.Join("\n", opcoesException)), Lang.Label("Checkin"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
            {
                return false;
            }

            return true;
        }

        /// <summary>Método que conclui os itens de configuração e marca o item "Executar" como em execução.</summary>
        private void ConcluirItensDeCheckin()
        {
            foreach (var item in lbItens.Items.OfType<MenuItemEtapa>())
            {
                if (item.Titulo == Lang.Label("Executar"))
                {
                    item.ExecutandoItem();
                }
                else
                {
                    item.ValidarItem();
                }
            }
        }

        /// <summary>Realiza o checkin de entidades no Banco Analise</summary>
        /// <param name="entidadeCheckin">Entidade a ser checkada.</param>
        /// <param name="ferramenta">Informa a ferramenta usada para realizar o checkin.</param>
        /// <param name="jAtributosEntidade">Informa quais Atributos da Entidade devem ser mesclados ( no caso de merge nas propriedades ).</param>
        private void InserirEntidade(EntidadeCheckin entidadeCheckin, Entities.Ferramenta ferramenta, JObject jAtributosEntidade)
        {
            try
            {
                EntidadeBO.Inserir(entidadeCheckin.Entidade, jAtributosEntidade, UsuarioLogado, ferramenta, App.IPMaquina, Helper);

                entidadeCheckin.Status = Lang.Label("Inserido");

                try
                {
                    // A segmentation failure does not undo the insert. The item reports that it
                    // was inserted with a segmentation error.
                    if (!CheckinBancoTemporario && Parametros.Segmentacoes.Any())
                        SegmentacaoBO.Inserir(Parametros.Segmentacoes, entidadeCheckin.Entidade, UsuarioLogado, Helper);
                }
                catch (Exception ex)
                {
                    entidadeCheckin.Status = Lang.Message("Inserido_Erro_na_segmentação_Erro_P0", ex.Message);
                    entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;
                    Erros++;
                }
                
            }
            catch (Exception ex)
            {
                // An insert error marks the item failed, lists it among the errors and is counted.
                entidadeCheckin.Status = Lang.Message("Erro:_P0", ex.Message);
                entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;
                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = entidadeCheckin.Tipo, Etiqueta = entidadeCheckin.Etiqueta, Erro = ex.Message }));
                Erros++;
            }
        }

        /// <summary>Altera uma entidade.</summary>
        /// <param name="entidadeCheckin">Entidade a ser checkada.</param>
        /// <param name="entidadeBanco">Entidade no banco a ser modificada.</param>
        /// <param name="jAtributosEntidade">Informa quais atibutos devem ser mesclados ( no caso de merge nas propriedades ).</param>
        private void AlterarEntidade(EntidadeCheckin entidadeCheckin, Entidade entidadeBanco, JObject jAtributosEntidade)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case Entities.OpcoesCheckin.checkinMesclar:
                case Entities.OpcoesCheckin.checkinAtualizar:
                case Entities.OpcoesCheckin.checkinSubstituir:
                    // In the check-in modes the incoming entity is the source and the stored one
                    // is the target. The stored object then replaces the item so that later steps
                    // see the complete record.
                    if (EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeCheckin.Entidade, entidadeBanco, UsuarioLogado, FerramentaChamadora, App.IPMaquina, DictConexoes))
                    {
                        entidadeCheckin.Status = Lang.Label("Atualizado");
                    }
                    else
                    {
                        entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                    }
                    //Tira a referencia que o seu modelo tinha com o original, para deixar o objeto completo.
                    entidadeCheckin.Entidade = entidadeBanco;
                    break;

                case Entities.OpcoesCheckin.bancoMesclar:
                case Entities.OpcoesCheckin.bancoAtualizar:
                case Entities.OpcoesCheckin.bancoSubstituir:
                    // In the database-priority modes the arguments are swapped, so the stored
                    // record takes precedence. The item keeps its own entity object.
                    if (EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeBanco, entidadeCheckin.Entidade, UsuarioLogado, FerramentaChamadora, App.IPMaquina, DictConexoes))
                    {
                        entidadeCheckin.Status = Lang.Label("Atualizado");
                    }
                    else
                    {
                        entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                    }
                    break;
                // An option outside both groups leaves the status unchanged, so the item stays
                // marked ready.
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>Insere uma ligação no banco Analise.</summary>
        /// <param name="ligacaoCheckin">A ligação a ser checkada.</param>
        private void InserirLigacao(LigacaoCheckin ligacaoCheckin)
        {
            try
            {
                #region Trata as entidades de ligação
                //Insere as entidades de ligação caso seja a primeira ligação com elas no grafo.
                if (ligacaoCheckin.Ligacao.EntidadeA.IdBanco == 0)
                {
                    // Guarda os atributos da Entidade A pra passar pra função caso seja necessário.
                    JObject jAtributosA = ligacaoCheckin.Ligacao.EntidadeA.GetJAtributos();

                    var entidadeCheckinA = new EntidadeCheckin
                    {
                        Entidade = ligacaoCheckin.Ligacao.EntidadeA,
                        Status = Lang.Label("Pronto_para_checkin")
                    };


                    var entidadeBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacaoCheckin.Ligacao.EntidadeA, UsuarioLogado, Helper);
                    if (entidadeBanco == null)
                    {
                        InserirEntidade(entidadeCheckinA, FerramentaChamadora, jAtributosA);
                    }
                    else
                    {
                        AlterarEntidade(entidadeCheckinA, entidadeBanco, jAtributosA);
                    }
                }
                if (ligacaoCheckin.Ligacao.EntidadeB.IdBanco == 0)
                {
                    // Guarda os atributos da Entidade B pra passar pra função caso seja necessário.
                    JObject jAtributosB = ligacaoCheckin.Ligacao.EntidadeB.GetJAtributos();

                    var entidadeCheckinB = new EntidadeCheckin
                    {
                        Entidade = ligacaoCheckin.Ligacao.EntidadeB,
                        Status = Lang.Label("Pronto_para_checkin")
                    };
                    var entidadeBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacaoCheckin.Ligacao.EntidadeB, UsuarioLogado, Helper);
                    if (entidadeBanco == null)
                    {
                        InserirEntidade(entidadeCheckinB, FerramentaChamadora, jAtributosB);
                    }
                    else
                    {
                        AlterarEntidade(entidadeCheckinB, entidadeBanco, jAtributosB);
                    }
                }
                #endregion

                // Both endpoints were resolved above, so the link is inserted only after its
                // entities have ids.
                LigacaoBO.Inserir(ligacaoCheckin.Ligacao, UsuarioLogado, FerramentaChamadora, App.IPMaquina, Helper);
                ligacaoCheckin.Status = Lang.Label("Inserido");

                try
                {
                    if(!CheckinBancoTemporario)
                        SegmentacaoBO.Inserir(Parametros.Segmentacoes, ligacaoCheckin.Ligacao, UsuarioLogado, Helper);
                }
                catch (Exception ex)
                {
                    ligacaoCheckin.Status = Lang.Message("Inserido_Erro_na_segmentação_Erro_P0", ex.Message);
                    ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;
                    Erros++;
                }
            }
            catch (Exception ex)
            {
                ligacaoCheckin.Status = Lang.Message("Erro:_P0", ex.Message);
                ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;
                Erros++;
            }
        }

        /// <summary>Método para alterar a ligação de acordo com as configurações que o usuário escolheu na tela de ajustes iniciais.</summary>
        private void AlterarLigacao(LigacaoCheckin ligacaoCheckin, Ligacao ligacaoBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case Entities.OpcoesCheckin.checkinMesclar:
                case Entities.OpcoesCheckin.checkinAtualizar:
                case Entities.OpcoesCheckin.checkinSubstituir:
                    {
                        // Unlike the entity path, this passes App.DBHelpers and not DictConexoes.
                        if (LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, ligacaoCheckin.Ligacao, ligacaoBanco, UsuarioLogado, FerramentaChamadora, App.IPMaquina, App.DBHelpers))
                        {
                            ligacaoCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                        }

                        // The stored link replaces the item so that the result shows the complete
                        // stored record.
                        ligacaoCheckin.Ligacao = ligacaoBanco;
                        break;
                    }
                case Entities.OpcoesCheckin.bancoMesclar:
                case Entities.OpcoesCheckin.bancoAtualizar:
                case Entities.OpcoesCheckin.bancoSubstituir:
                    {
                        if (LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, ligacaoBanco, ligacaoCheckin.Ligacao, UsuarioLogado, FerramentaChamadora, App.IPMaquina, App.DBHelpers))
                        {
                            ligacaoCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                        }
                        break;
                    }

            }
        }
        #endregion

        #region Métodos de Execução de Checkin para o banco temporario

        ///<summary>Método para escolher o banco temporario que o checkin será realizado.</summary>
        private void EscolherBancoTemporario()
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Entities.Ferramenta.BancoTemporario, true))
                return;
            else
            {
                // The list is copied before the loop so that entries whose file is missing can be
                // removed while iterating. Each removal saves the configuration.
                foreach (BancoTemporario banco in App.ConfiguracaoCaseboard.BancosTemporarios.ToList())
                {
                    if (!System.IO.File.Exists(banco.Path))
                    {
                        App.ConfiguracaoCaseboard.BancosTemporarios.Remove(banco);
                        App.SalvarArquivoConfiguracao();
                    }
                }
                // With no valid database the user may create one. With exactly one it is chosen
                // automatically. With more than one the user picks it in a dialog.
                switch (App.ConfiguracaoCaseboard.BancosTemporarios.Count(x => x.Valido))
                {
                    case 0:

                        if (CbMessageBox.Show(Lang.Message("Nao_ha_um_Banco_Temporario_disponivel_Deseja_criar_um_novo_banco_agora"), Lang.Label("Banco_Temporario"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Erro) == MessageBoxResult.No)
                        {
                            // The exception leaves the constructor, so the window is never created
                            // without a database.
                            throw new Exception(Lang.Message("Nenhum_banco_temporario_disponivel_para_o_checkin"));
                        }
                        else
                        {
                            new BancoTemporarioAdministrar().ShowDialog();
                            if (App.ConfiguracaoCaseboard.BancosTemporarios.Count(x => x.Valido) == 0)
                            {
                                throw new Exception(Lang.Message("Nenhum_banco_temporario_disponivel_para_o_checkin"));
                            }

                            // The first entry is taken here, not the first valid one. Invalid
                            // entries may still be in the list.
                            BancoTemporarioSelecionado = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault();

                        }
                        break;
                    case 1:
                        BancoTemporarioSelecionado = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(x => x.Valido);
                        break;
                    default:
                        var selecionarBanco = new BancoTemporarioSelecionar();
                        selecionarBanco.ShowDialog();

                        if (selecionarBanco.Banco == null)
                        {
                            throw new Exception(Lang.Message("Nenhum_banco_temporario_disponivel_para_o_checkin"));
                        }

                        BancoTemporarioSelecionado = selecionarBanco.Banco;
                        break;
                }
            }
            if (BancoTemporarioSelecionado == null)
                throw new Exception(Lang.Message("Nenhum_banco_temporario_disponivel_para_o_checkin"));
        }
        /// <summary>Realiza o chekin de entidades em um banco temporario</summary>
        /// <param name="entidadeCheckin">Objeto EntidadeCheckin a ser checkada.</param>
        private void InserirEntidadeBancoTemporario(EntidadeCheckin entidadeCheckin)
        {
            try
            {
                BancoTemporarioBO.InserirEntidade(entidadeCheckin.Entidade, BancoTemporarioSelecionado, Helper);
                entidadeCheckin.Status = Lang.Label("Inserido");
            }
            catch (Exception ex)
            {
                entidadeCheckin.Status = Lang.Message("Erro:_P0", ex.Message);
                entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;
                Dispatcher.Invoke(() => ListaErros.Add(new ErroCheckin { Objeto = entidadeCheckin.Tipo, Etiqueta = entidadeCheckin.Etiqueta, Erro = ex.Message }));
                Erros++;
            }
        }
        /// <summary>Realiza o chekin de Alteração de entidades em um banco temporario</summary>
        /// <param name="entidadeCheckin">Objeto EntidadeCheckin a ser checkada.</param>
        private void AlterarEntidadeBancoTemporario(EntidadeCheckin entidadeCheckin, Entidade entidadeBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case Entities.OpcoesCheckin.checkinMesclar:
                case Entities.OpcoesCheckin.checkinAtualizar:
                case Entities.OpcoesCheckin.checkinSubstituir:
                    {
                        if (BancoTemporarioBO.AlteraEntidadeComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeCheckin.Entidade, entidadeBanco, UsuarioLogado, BancoTemporarioSelecionado, Helper))
                        {
                            entidadeCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                        }
                        //Tira a referencia que o seu modelo tinha com o original, para deixar o objeto completo.
                        entidadeCheckin.Entidade = entidadeBanco;
                        break;
                    }
                case Entities.OpcoesCheckin.bancoMesclar:
                case Entities.OpcoesCheckin.bancoAtualizar:
                case Entities.OpcoesCheckin.bancoSubstituir:
                    {
                        if (BancoTemporarioBO.AlteraEntidadeComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeBanco, entidadeCheckin.Entidade, UsuarioLogado, BancoTemporarioSelecionado, Helper))
                        {
                            entidadeCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                        }
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>Realiza o chekin de ligações em um banco temporario</summary>
        /// <param name="ligacaoCheckin">Objeto LigacaoCheckin a ser checkada.</param>
        private void InserirLigacaoBancoTemporario(LigacaoCheckin ligacaoCheckin)
        {
            try
            {
                BancoTemporarioBO.InserirLigacao(ligacaoCheckin.Ligacao, GuidBancoTemporario, UsuarioLogado, BancoTemporarioSelecionado, Helper);

                ligacaoCheckin.Status = Lang.Label("Inserido");
            }
            catch (Exception ex)
            {
                ligacaoCheckin.Status = Lang.Message("Erro:_P0", ex.Message);
                ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;
                Erros++;
            }
        }

        /// <summary>Realiza o chekin de Alteração de Ligação em um banco temporario</summary>
        /// <param name="ligacaoCheckin">Objeto LigacaoCheckin a ser checkada.</param>
        private void AlterarLigacaoBancoTemporario(LigacaoCheckin ligacaoCheckin, Ligacao ligacaoBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case Entities.OpcoesCheckin.checkinMesclar:
                case Entities.OpcoesCheckin.checkinAtualizar:
                case Entities.OpcoesCheckin.checkinSubstituir:
                    {
                        if (BancoTemporarioBO.AlteraLigacaoComAcoesParaRegistrosDuplocados(Parametros.OpcaoCheckin, ligacaoCheckin.Ligacao, ligacaoBanco, UsuarioLogado, BancoTemporarioSelecionado, Helper))
                        {
                            ligacaoCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                        }

                        ligacaoCheckin.Ligacao = ligacaoBanco;
                        break;
                    }
                case Entities.OpcoesCheckin.bancoMesclar:
                case Entities.OpcoesCheckin.bancoAtualizar:
                case Entities.OpcoesCheckin.bancoSubstituir:
                    {
                        if (BancoTemporarioBO.AlteraLigacaoComAcoesParaRegistrosDuplocados(Parametros.OpcaoCheckin, ligacaoBanco, ligacaoCheckin.Ligacao, UsuarioLogado, BancoTemporarioSelecionado, Helper))
                        {
                            ligacaoCheckin.Status = Lang.Label("Atualizado");
                        }
                        else
                        {
                            ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                        }
                        break;
                    }

            }
        }


        #endregion

        #region Métodos Botões
        /// <summary>Indica qual é o próximo item importante que será selecionado, no caso de ser para checkin de banco temporário, o próximo item selecionado será o excutar o checkin.</summary>
        private void AtualizarIndiceSelecionadoAvancar()
        {
            if (!CheckinBancoTemporario)
            {
                // Outside the temporary mode, step 2 (sets) is skipped when set options are off.
                // For example, 1 goes to 3.
                _index = ((_index + 1) == 2 && !PermitirOpcoesConjuntos) ? 3 : _index + 1;
            }
            else
            {
                // In temporary mode, steps 2 and 3 are both skipped. For example, 1 goes straight
                // to 4, the run step.
                _index = ((_index + 1) == 2) ? 4 : _index + 1;
            }
        }
        /// <summary>Indica qual é o próximo item importante que será selecionado, no caso de ser para checkin de banco temporario, o próximo item selecionado ser o item de configuração do filtro de registros duplicados.</summary>
        private void AtualizarIndiceSelecionadoVoltar()
        {
            if (!CheckinBancoTemporario)
            {
                // This mirrors the forward skip over the disabled sets step. For example, 3 goes
                // back to 1.
                _index = ((_index - 1) == 2 && !PermitirOpcoesConjuntos) ? 1 : _index - 1;
            }
            else
            {
                // This mirrors the forward jump, so 4 goes back to 1 in temporary mode.
                _index = ((_index - 1) == 3) ? 1 : _index - 1;
            }
        }

        /// <summary>Faz com que o botão voltar mova o ponteiro para o item anterior, praticamente o item voltar da tela de configuração do checkin.</summary>
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_index == 0)
                {
                    return;
                }

                //Foi utilizada uma variavel index para poder validar as opções que o usuário escolheu no index anterior.
                ValidarItensDoIndexAnterior(_index);

                AtualizarIndiceSelecionadoVoltar();

                lbItens.SelectedIndex = _index;

                ValidarSelecaoDeItemNaLista(_index);

                AlternarVisualizacaoNaTela(_index);

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Checkin"));
            }
        }
        /// <summary>Faz com que o botão próximo mova o ponteiro para o próximo item, praticamente o item escolhido na tela de configuração.</summary>
        private void btnProximo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The last step has no next step. Running is started only by the confirm button.
                if (_index == lbItens.Items.Count - 1)//Caso o index seja o ultimo item da tela -1 então não pode passar para o proximo.
                {
                    return;
                }

                //Foi utilizada uma variavel index para poder validar as opções que o usuário escolheu no index anterior.
                ValidarItensDoIndexAnterior(_index);

                AtualizarIndiceSelecionadoAvancar();

                lbItens.SelectedIndex = _index;

                ValidarSelecaoDeItemNaLista(_index);

                AlternarVisualizacaoNaTela(_index);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Checkin"));
            }
        }

        private async void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //Faz a validação de todos os itens, se algum deles não foi configurao ele pergunta se o usuário deseja continuar o checkin.
                if (!ValidarInicioCheckin())
                {
                    return;
                }

                // Every configuration step is marked as done and the run step is marked as running
                // before the work starts.
                ConcluirItensDeCheckin();

                AlterarVisibilidadeBotoesConfirmarCancelar(true);

                InicializarTimer();

                // Parameters are read from the controls here, so choices made after confirming
                // have no effect.
                SetParametrosDeCheckin();

                tbInício.Text = DateTime.Now.ToString("G");

                CancellationToken = new CancellationTokenSource();

                var token = CancellationToken.Token;

                // Cancelling the token calls CancelarCheckin right away on the thread that
                // cancels, which is the UI thread. That sets the stop flag and runs
                // FinalizarCheckin while the background loop may still be running.
                token.Register(CancelarCheckin);

                await Task.Run(() =>  // Executando a Atualização do Cache na outra Thread
                {
                    RealizarCheckin();
                });

                // A cancelled run also reaches this line after the loop returns, so
                // FinalizarCheckin can run twice.
                FinalizarCheckin();
                _callback?.Invoke(_entidadesCheckin, _ligacaoCheckin);

                // Erros is never reset, so errors from an earlier run in the same window still
                // count here.
                if (Erros == 0)
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_sucesso"));
                else
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_erros"));

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Checkin"));
            }
        }

        private void AlterarVisibilidadeBotoesConfirmarCancelar(bool confirmar)
        {
            if (confirmar)
            {
                btnConfirmar.Visibility = Visibility.Collapsed;
                btnCancelar.Visibility = Visibility.Visible;
            }
            else
            {
                btnConfirmar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Collapsed;
            }
        }

        ///<summary>Cancela o processamento do checkin, faz a finalização dos processos em andamento e encerra o loop.</summary>
        private void CancelarCheckin()
        {
            PararProcessamento = true;
            AlterarVisibilidadeBotoesConfirmarCancelar(false);
            FinalizarCheckin();
            CbMessageBox.Show(Lang.Message("Checkin_cancelado"), Lang.Label("Checkin"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Lang.Message("Deseja_realmente_cancelar_o_checkin"), Lang.Label("Checkin"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    return;
                }
                // The token is created only in btnConfirmar_Click. Cancelling before that point
                // throws and is reported by the catch.
                CancellationToken.Cancel();

                DialogResult = false;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Checkin"));
            }
        }
        #endregion

        private void InicializarTimer()
        {
            Timer = new DispatcherTimer();
            Timer.Tick += Timer_Tick;
            Timer.Interval = new TimeSpan(0, 0, 1);
            Cronometro = new TimeSpan(0, 0, 0);
            tbTempoTotal.Text = Cronometro.ToString(@"hh\:mm\:ss");
            TempoRestante = new TimeSpan();

            Timer.Start();
        }

        /// <summary>Para a execução do cronometro, os labels irão parar de contabilizar o tempo.</summary>
        private void PararCronometro()
        {
            Timer.Stop();
            ParaCronometro = true;
        }

        /// <summary>Calcula o tempo estimado para a execução do checkin.</summary>
        private void CalcularTempoEstimado()
        {
            // With no completed items the rate is unknown, so the estimate is left as it is.
            if (ContadorTotal == 0)
                return;

            var tempoDecorrido = (double)Cronometro.TotalSeconds;
            var totalSegundosDeTarefas = (double)TotalObjetos - ContadorTotal;

            // The estimate is the average seconds per item times the items left. For example, 20 s
            // for 40 of 100 items gives 0.5 × 60 = 30 s.
            var segundosEstimados = (tempoDecorrido / (double)ContadorTotal) * totalSegundosDeTarefas;

            TempoRestante = TimeSpan.FromSeconds(segundosEstimados);
            tbTempoEstimado.Text = TempoRestante.ToString(@"hh\:mm\:ss");
        }

        /// <summary>Método padrão para disparar quando o cronometro começar a contar. Ele é responsável por atribuir o valor que o Cronometro está executando.</summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Ticks already queued after a stop are ignored, so the elapsed time stays frozen.
                if (ParaCronometro)
                    return;
                Cronometro = Cronometro.Add(Passo);
                tbTempoTotal.Text = Cronometro.ToString(@"hh\:mm\:ss");
                CalcularTempoEstimado();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Checkin"));
            }
        }

        #region Preencher resumo
        /// <summary>Método para setar os dados no resumo, de acordo com os itens utilizados no checkin.</summary>
        private void PrepararItemDeResumo()
        {
            if (_entidadesCheckin != null && _entidadesCheckin.Count > 0)
            {
                foreach (var grupoEntidadeCheckin in _entidadesCheckin.GroupBy(ent => ent.EntidadeModelo.NomeExibicao))
                {
                    //Seta as propriedades da entidade que será adicionada no resumo.
                    var resumoEntidadeCheckin = new ResumoCheckin
                    {
                        Objeto = grupoEntidadeCheckin.Key,
                        Total = grupoEntidadeCheckin.Count(),
                        Icone = ModeloHelper.GetIconeEntidade(App.Modelo, grupoEntidadeCheckin.Key),

                    };
                    ListaResumo.Add(resumoEntidadeCheckin);
                }
            }


            if (_ligacaoCheckin != null && _ligacaoCheckin.Count > 0)
            {
                foreach (var grupoLigacaoCheckin in _ligacaoCheckin.GroupBy(lig => lig.LigacaoModelo.NomeExibicao))
                {
                    //Seta as propriedades da ligação que será adicionada no resumo
                    var resumoLigacaoCheckin = new ResumoCheckin
                    {
                        Objeto = grupoLigacaoCheckin.Key,
                        Total = grupoLigacaoCheckin.Count(),
                        Icone = "LigacaoAzul",
                    };
                    ListaResumo.Add(resumoLigacaoCheckin);
                }
            }
            dgResumo.ItemsSource = ListaResumo;
            PreencherIndices();
        }
        /// <summary>Método para preenher os indices no dicionario = Utilizado para carregar e atualizar os itens no resumo.</summary>
        private void PreencherIndices()
        {
            // Only the first row of each name is indexed. An entity model and a link model with
            // the same display name share one summary row.
            for (int index = 0; index < ListaResumo.Count; index++)
            {
                if (!Indices.ContainsKey(ListaResumo[index].Objeto))
                {
                    Indices.Add(ListaResumo[index].Objeto, index);
                }
            }
        }
        #endregion

        private void rbOpcao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked fires during InitializeComponent, before stkBanco exists, because
                // rbChekin starts checked.
                if (stkBanco == null) return;
                if (rbChekin.IsChecked == true)
                {
                    stkCheckin.IsEnabled = true;
                    stkBanco.IsEnabled = false;
                    // Switching the source resets the choice to that group's merge option and
                    // clears the other group.
                    rbCheckinMesclar.IsChecked = true;
                    rbCheckinAtualizar.IsChecked = false;
                    rbCheckinSubstituir.IsChecked = false;
                    rbBancoMesclar.IsChecked = false;
                    rbBancoAtualizar.IsChecked = false;
                    rbBancoSubstituir.IsChecked = false;
                }
                else
                {
                    stkCheckin.IsEnabled = false;
                    stkBanco.IsEnabled = true;
                    rbCheckinMesclar.IsChecked = false;
                    rbCheckinAtualizar.IsChecked = false;
                    rbCheckinSubstituir.IsChecked = false;
                    rbBancoMesclar.IsChecked = true;
                    rbBancoAtualizar.IsChecked = false;
                    rbBancoSubstituir.IsChecked = false;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Conjuntos"));
            }
        }
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Closing during a run asks for confirmation and then cancels through the token,
                // which finishes the run the same way as the cancel button.
                if (Ocupado)
                {
                    if (CbMessageBox.Show(Lang.Message("Deseja_realmente_sair_e_cancelar_o_checkin"), Lang.Label("Checkin"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Cancel runs CancelarCheckin synchronously before the window closes.
                    CancellationToken.Cancel();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Checkin"));
            }
        }

        #endregion
    }
}
