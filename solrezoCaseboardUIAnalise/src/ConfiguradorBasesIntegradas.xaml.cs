/*
 * Lets a user map the entities and links on the board to tables and views of an external database,
 * and stores that mapping. A connection chosen in ManterConexao fills the tree with tables, views
 * and their columns, and the same rows go into ListaTabelaseViews. Dropping or editing an entity
 * or link opens a dialog that fills a BindProxyItem, and each confirmed item joins
 * ConfiguracaoBaseIntegrada.binds. Salvar, SalvarComo and ExportarConfiguracao serialize the board
 * plus the configuration to JSON and cipher it with Crypto4sec; ImportarConfiguracao reverses the
 * export. ArquivoCaseboardBaseIntegrada decides whether a save inserts a new stored file (null) or
 * updates the current one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using System.Data.Odbc;
using System.IO;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Lógica interna para ConfiguradorBasesIntegradas.xaml
	/// </summary>
	public partial class ConfiguradorBasesIntegradas : ChromelessWindow
	{
		#region Variaveis
		/// <summary>
		/// Key given to Crypto4sec for every Cifrar and Decifrar call here. ImportarConfiguracao
		/// can only read .cbbi files that ExportarConfiguracao ciphered with this same value.
		/// </summary>
		private const string ChaveCriptografiaBasesIntegradas = "CHAVE_CRIPTOGRAFIA_PLACEHOLDER";
		/// <summary>
		/// The commands are static, so one command object and its gestures serve every instance of
		/// the window. Each instance binds them to its own handlers in CarregarEventosRoteados.
		/// </summary>
		public static RoutedCommand btnNova = new RoutedCommand();
		public static RoutedCommand btnAbrir = new RoutedCommand();
		public static RoutedCommand btnSalvar = new RoutedCommand();
		public static RoutedCommand btnSalvarComo = new RoutedCommand();
        public static RoutedCommand btnAlterarConexao = new RoutedCommand();
        public static RoutedCommand btnExcluirSelecionados = new RoutedCommand();
        public static RoutedCommand btnImportar = new RoutedCommand();
        public static RoutedCommand btnExportar = new RoutedCommand();
        /// <summary>
        /// Ribbon tabs built by PreencherAbasERibbons during Loaded and handed to UCRibbonAreaAbas.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
		/// <summary>
		/// One row per column of each table or view of the current connection, rebuilt by
		/// CarregaTreeviewTabelaseViews. It is passed to the entity and link editors. While no
		/// connection is loaded it is empty, so the table chooser offers only the blank entry.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> ListaTabelaseViews { get; set; } = new List<BasesIntegradasDadosTabelasView>();
		public string TituloJanela { get { return Title; } set { Title = value; } }
		public string IconeJanela { get; set; }
		public string Topo { get; set; }
		public Brush CorJanela { get; set; }
		/// <summary>
		/// Derived from CorJanela each time it is read, so it follows any later change to
		/// CorJanela.
		/// </summary>
		public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
		public ConfiguracaoBaseIntegrada ConfiguracaoBaseIntegrada { get; set; }
		/// <summary>
		/// Stored file being edited. Null means the configuration has not been stored yet, so
		/// Salvar asks for a name and inserts a new file. Otherwise Salvar updates this one.
		/// </summary>
		public ArquivoCaseboard ArquivoCaseboardBaseIntegrada { get; set; }
        /// <summary>
        /// Name of the table or view last right-clicked in the tree. cmItemVisualizar_Click reads
        /// it to choose what to preview.
        /// </summary>
        public string TabelaSelecionada { get; set; }
        #endregion
        #region Construtor
        /// <summary>
        /// Passing an ArquivoCaseboard opens it straight away. Board events are wired only after
        /// InitializeComponent has created Board, and the window colours are applied before any
        /// content is loaded.
        /// </summary>
        public ConfiguradorBasesIntegradas(ArquivoCaseboard arquivo = null)
		{
			InitializeComponent();
            this.CarregarEventosRoteados();

            // The starting configuration has no Conexao, so entity drops are refused until Nova,
            // Abrir or an import supplies one.
            ConfiguracaoBaseIntegrada = new ConfiguracaoBaseIntegrada();

            // Board events funnel into this window so each drop, double-click and right-click can
            // keep ConfiguracaoBaseIntegrada.binds in step with what the board shows.
            Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
            Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
            Board.EntidadeVisualMouseDoubleClick += BoardVirtual_OnEntidadeVisualMouseDoubleClick;
            Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
            Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualouseDoubleClick;
            Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
            Board.ZoomChange += BoardVirtual_ZoomChange;

            TituloJanela = Lang.Label("Configurar_Bases_Integradas");
            IconeJanela = "Config_BasesIntegradas";
            Topo = "Topo_Configuracao_Bases_Integradas";
            // If the resource is missing or is not a SolidColorBrush, the cast yields null and
            // Background and the status bar get no colour.
            CorJanela = Application.Current.Resources["CorConfigurarBasesIntegradas"] as SolidColorBrush;
			Background = CorJanela;
			sbStatusBar.Background = CorJanela;

            ArquivoCaseboardBaseIntegrada = arquivo;
            // Abrir deserializes the stored content and then queries the database for the table
            // tree, so opening with a file needs a reachable database.
            if (ArquivoCaseboardBaseIntegrada != null)
            {
                Abrir();
            }
        }
        #endregion

        #region Eventos Roteados
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnNova, btnNova_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvarComo, btnSalvarComo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAlterarConexao, btnAlterarConexao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluirSelecionados, btnExcluirSelecionados_Executed));
            this.CommandBindings.Add(new CommandBinding(btnImportar, btnImportar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportar, btnExportar_Executed));

            btnNova.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            btnAbrir.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            btnSalvar.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            btnExcluirSelecionados.InputGestures.Add(new KeyGesture(Key.Delete));
            btnImportar.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));
            btnExportar.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift));
        }

        /// <summary>
        /// Builds a single ribbon tab with three groups (configuration, import/export, connection),
        /// divided by separators. Every button fires one of the static routed commands bound above.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, true, "");

            BotaoRibbonHelper.CriarBotao(aba, "Novo", Lang.Label("Configuracao"), Lang.Label("Novo"), btnNova, false);
            BotaoRibbonHelper.CriarBotao(aba, "Abrir", Lang.Label("Configuracao"), Lang.Label("Abrir"), btnAbrir, false);
            BotaoRibbonHelper.CriarBotao(aba, "Salvar_Banco", Lang.Label("Configuracao"), Lang.Label("Salvar"), btnSalvar, false);
            BotaoRibbonHelper.CriarBotao(aba, "Salvar_Banco_como", Lang.Label("Configuracao"), Lang.Label("Salvar_como"), btnSalvarComo, false);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Importar_Conexao", Lang.Label("Importar_Exportar"), Lang.Label("Importar"), btnImportar, false);
            BotaoRibbonHelper.CriarBotao(aba, "Exportar_Conexao", Lang.Label("Importar_Exportar"), Lang.Label("Exportar"), btnExportar, false);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Editar", Lang.Label("Conexao"), Lang.Label("Alterar"), btnAlterarConexao, false);

            abas.Add(aba);
        }
        #endregion
        #region Eventos

        /// <summary>
        /// The ribbon and the entity tree are built on Loaded, after the visual tree exists. Any
        /// failure is shown in a message box and the window stays open with whatever parts were
        /// already built.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				this.PreencherAbasERibbons();

				var uc = new UCRibbonAreaAbas(abas)
				{
					CorJanela = CorJanela,
					ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
					ImagemBackground = Application.Current.Resources[Topo] as ImageSource
				};
				borderTopo.Child = uc;

                // Fills tvEntidades with the entity models the user can drag onto the board.
                TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);
            }
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
			}
        }
        /// <summary>
        /// Runs when an entity is dropped on the board. Without a connection the drop is refused.
        /// Otherwise the user picks a table, and only a non-empty choice confirmed with
        /// DialogResult true opens EntidadeEditarBasesIntegradas with a new BindProxyItem. If the
        /// editor is cancelled, Prosseguir is false. If the chooser is cancelled or left blank,
        /// Prosseguir is not set here.
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualDrop(object sender, EntidadeVisualEventArgs e)
        {
			if (ConfiguracaoBaseIntegrada.Conexao == null)
			{
				CbMessageBox.Show(Lang.Message("Nenhuma_conexao_com_banco_de_dados_ativa"));
				e.Prosseguir = false;
				return;
			}

			List<string> tabelass = new List<string>();
			// The blank first entry lets the combo start with no table chosen; picking it leaves
			// selecionado empty and skips the binding.
			tabelass.Insert(0, "");

			// ListaTabelaseViews has one row per column, so the names repeat. For example, rows
			// (CLIENTE, ID), (CLIENTE, NOME) and (PEDIDO, ID) give CLIENTE and PEDIDO once each.
			tabelass.AddRange(ListaTabelaseViews.Select(x => x.NomeTabela).Distinct().ToList());

			SelecaoTabelaView seleciona = new SelecaoTabelaView
			{
				Owner = this
			};
			// A second Distinct merges a name that appears both as a table and as a view.
			seleciona.cbTabelasViews.ItemsSource = tabelass.Distinct().ToList();
			seleciona.ShowDialog();
			// The combo text is read after the dialog closes; this value decides whether a binding
			// is created.
			string selecionado = seleciona.cbTabelasViews.Text;

			if (!string.IsNullOrEmpty(selecionado))
			{
				if (seleciona.DialogResult == true)
				{
					BindProxyItem bp = new BindProxyItem();
					bp.TabelaProxy = selecionado;
					bp.ObjetoBoard = e.Entidade;
					Window janela = new EntidadeEditarBasesIntegradas(e.EntidadeVisual, bp, ListaTabelaseViews)
					{
						Owner = this
					};
					janela.ShowDialog();
					if (janela.DialogResult == false)
					{
						e.Prosseguir = false;
						return;
					}
					// The bind is added only after the editor has been confirmed, so binds holds
					// no entity whose editor was cancelled.
					this.ConfiguracaoBaseIntegrada.binds.Add(bp);
					// The entity label shows the bound table name. InserirEtiqueta, IniciarVisual
					// and Desenhar(-1, -1) then rebuild and redraw the visual so the new label
					// appears.
					e.EntidadeVisual.Entidade.EtiquetaPersonalizada = bp.TabelaProxy;
					e.EntidadeVisual.InserirEtiqueta();
					e.EntidadeVisual.IniciarVisual();
					e.EntidadeVisual.Desenhar(-1, -1);
					e.Prosseguir = true;
				}
			}
        }

        private void BoardVirtual_OnEntidadeVisualMouseDoubleClick(object sender, EntidadeVisualEventArgs e)
        {
            EntidadeEditar(e);
		}

        private void BoardVirtual_OnEntidadeVisualMouseRightButtonDown(object sender, EntidadeVisualEventArgs e)
        {
            ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
            ContextMenuHelper.CriarItem(Lang.Label("Editar"), menu, "Editar_Entidade", (s, x) => MiEditar_Click(s, x, e), e.EntidadeVisual);
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menu, "Entidade_Excluir_Selecionados", (s, x) => MiExcluir_Click(s, x, e), e.EntidadeVisual);

            menu.IsOpen = true;
        }

		/// <summary>
		/// Runs when a link is dropped between two entities. The chooser also shows a button for
		/// not using a table, and its UsarTabela flag goes to the link editor. Both end entities
		/// must already have binds, because First throws InvalidOperationException otherwise; that
		/// exception is caught below and shown. A cancelled editor removes the new link visual.
		/// </summary>
		private void BoardVirtual_OnLigacaoVisualDrop(object sender, LigacaoVisualEventArgs e)
		{
			try
			{
				List<string> tabelass = new List<string>();
				tabelass.Insert(0, "");

				tabelass.AddRange(ListaTabelaseViews.Select(x => x.NomeTabela).Distinct().ToList());

				SelecaoTabelaView seleciona = new SelecaoTabelaView
				{
					Owner = this
				};
				seleciona.cbTabelasViews.ItemsSource = tabelass.Distinct().ToList();

				// Lets a link be created without a table of its own, with only the two entity
				// binds behind it.
				seleciona.btnNaoUsarTabela.Visibility = Visibility.Visible;

				seleciona.ShowDialog();

				if (seleciona.DialogResult == true)
				{
					BindProxyItem bp = new BindProxyItem();
					// The table name comes from the dialog's NomeTabela, not from the combo text
					// as in the entity drop.
					bp.TabelaProxy = seleciona.NomeTabela;
					bp.ObjetoBoard = e.Ligacao;
					// Finds the bind of the source entity by matching Guid. It is passed to the
					// editor together with the target's bind so the editor can relate the two
					// tables.
					BindProxyItem bEntidadeA = this.ConfiguracaoBaseIntegrada.binds.Where(xa => xa.ObjetoBoard is Entidade).Where(a => (((Entidade)a.ObjetoBoard).Guid == e.LigacaoVisual.Ligacao.EntidadeA.Guid)).First();
					BindProxyItem bEntidadeB = this.ConfiguracaoBaseIntegrada.binds.Where(xb => xb.ObjetoBoard is Entidade).Where(b => (((Entidade)b.ObjetoBoard).Guid == e.LigacaoVisual.Ligacao.EntidadeB.Guid)).First();
					Window janela = new LigacaoEditarBasesIntegradas(e.LigacaoVisual, bp, ListaTabelaseViews, seleciona.UsarTabela, bEntidadeA, bEntidadeB)
					{
						Owner = this
					};
					janela.ShowDialog();
					if (janela.DialogResult == false)
					{
						// Removes the link just drawn so the board does not keep a link that has
						// no bind.
						e.LigacaoVisual.DesfazerNovaLigacaoVisual();
						e.Prosseguir = false;
					}
					else
					{
						this.ConfiguracaoBaseIntegrada.binds.Add(bp);
						// The custom label is set only when a table is used. InserirEtiqueta(null)
						// still runs so the link gets its default label.
						if (seleciona.UsarTabela)
						{
							e.LigacaoVisual.Ligacao.EtiquetaPersonalizada = bp.TabelaProxy;
						}
						e.LigacaoVisual.InserirEtiqueta(null);
						e.LigacaoVisual.Desenhar();
						e.Prosseguir = true;
					}
				}
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
			}
        }

		/// <summary>
		/// Double-clicking a link opens its editor. Errors, such as a link or end entity with no
		/// bind, are shown instead of being thrown.
		/// </summary>
		private void BoardVirtual_OnLigacaoVisualouseDoubleClick(object sender, LigacaoVisualEventArgs e)
		{
			try
			{
				this.LigacaoEditar(e);
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
			}
        }
        
        /// <summary>
        /// Builds the link menu with Edit, a Direction submenu and Delete. The four direction items
        /// pass "-", "-&gt;", "&lt;-" and "&lt;-&gt;" to AlterarDirecao.
        /// </summary>
        private void BoardVirtual_LigacaoVisualMouseRightButtonDown(object sender, LigacaoVisualEventArgs e)
        {
            ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
			ContextMenuHelper.CriarItem(Lang.Label("Editar"), menu, "Editar_Ligacao", (s, x) => miEditarLigacao_Click(s, x, e), e.LigacaoVisual);
			// Parent item for the direction choices; it has no click handler of its own.
			System.Windows.Controls.MenuItem direcao = ContextMenuHelper.CriarItem(Lang.Label("Direcao"), menu, "Ligacao_Todas_Circular");
			ContextMenuHelper.CriarItem(Lang.Label("Sem_direcao_"), direcao, "Ligacao_SemDirecao_Circular", (s, x) => MiLigacaoSemDirecao_Click(s, x, e), e.LigacaoVisual);
			ContextMenuHelper.CriarItem(Lang.Label("Origem_para_destino_"), direcao, "Ligacao_Saida_Circular", (s, x) => MiLigacaoOrigemParaDestino_Click(s, x, e), e.LigacaoVisual);
			ContextMenuHelper.CriarItem(Lang.Label("Destino_para_origem_"), direcao, "Ligacao_Entrada_Circular", (s, x) => MiLigacaoDestinoParaOrigem_Click(s, x, e), e.LigacaoVisual);
			ContextMenuHelper.CriarItem(Lang.Label("Bidirecional_"), direcao, "Ligacao_Bidirecional_Circular", (s, x) => MiLigacaoBidirecional_Click(s, x, e), e.LigacaoVisual);
			ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menu, "Remover_SelecaoLigacoes", (s, x) => MiExcluirLigacao_Click(s, x, e), e.LigacaoVisual);

            menu.IsOpen = true;
        }
        
        private void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Forwards the wheel to the window's base handling. While either Ctrl key is down, Handled
		/// is set to false so the event keeps routing and can reach the board's zoom handling.
		/// </summary>
		private void SvBoard_OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			base.OnMouseWheel(e);
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				e.Handled = false;
			}
		}

		/// <summary>
		/// Context-menu handlers ignore their own sender and route args; they use the board event
		/// args captured when the menu was built.
		/// </summary>
		private void MiEditar_Click(object sender, RoutedEventArgs x, EntidadeVisualEventArgs e)
        {
            try
            {
                EntidadeEditar(e);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes every selected item, not only the entity that was right-clicked.
        /// </summary>
        private void MiExcluir_Click(object sender, RoutedEventArgs x, EntidadeVisualEventArgs e)
        {
            try
            {
                ExcluirSelecionados();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void miEditarLigacao_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                this.LigacaoEditar(e);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoSemDirecao_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                // The direction is applied to all selected links, not only the link whose menu was
                // opened.
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "-");
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoOrigemParaDestino_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "->");
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoDestinoParaOrigem_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "<-");
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoBidirecional_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "<->");
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

		/// <summary>
		/// For each link, updates the direction stored in its bind when one is found by Guid. It
		/// always sets Ligacao.Direcao and redraws the link. Board.Editado becomes true even if the
		/// list is empty.
		/// </summary>
		private void AlterarDirecao(List<LigacaoVisual> ligacoesVisuais, string direcao)
		{
			foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
			{
				BindProxyItem bindselecionado = ConfiguracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.ObjetoID == ligacaoVisual.Ligacao.Guid);
				if (bindselecionado != null)
				{
					bindselecionado.DirecaoLigacao = direcao;
				}
				ligacaoVisual.Ligacao.Direcao = direcao;
				ligacaoVisual.Desenhar();
			}
			Board.Editado = true;
		}

		private void MiExcluirLigacao_Click(object sender, RoutedEventArgs x, LigacaoVisualEventArgs e)
        {
            try
            {
                ExcluirSelecionados();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

		/// <summary>
		/// Remembers the right-clicked node's header text as the table to preview and opens the
		/// cmVisualizar menu defined in grdPrincipal's resources.
		/// </summary>
		private void CarregaMenuContextoTVI_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
            TabelaSelecionada = ((UCTreeViewItemTabelasViews)((TreeViewItem)sender).Header).tbTexto.Text;

			ContextMenu contexto = grdPrincipal.FindResource("cmVisualizar") as ContextMenu;
			contexto.PlacementTarget = sender as TextBlock;
			contexto.IsOpen = true;
        }

        /// <summary>
        /// Preview of the first rows of TabelaSelecionada. The switch picks a loader by database
        /// type; each loader fills dgDados and returns the SQL text it used, or an empty string
        /// after showing its own error. Types missing from the switch, such as Generico, leave sql
        /// empty. The audit entry is written in every case that reaches it.
        /// </summary>
        private void cmItemVisualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sql = string.Empty;

                DBHelper helper = new DBHelper(ConfiguracaoBaseIntegrada.Conexao);

                using (new WaitCursor(TipoCursor.BancoDeDados))
                {
                    switch (ConfiguracaoBaseIntegrada.Conexao.Tipo)
                    {
                        case BancoDeDados.Oracle:
                            sql = CarregaDadosTabelasOracle(TabelaSelecionada);
                            break;
                        case BancoDeDados.SqlServer:
                        case BancoDeDados.MSSQLServerAW:
                            // SQL Server and PostgreSQL previews are delegated to
                            // BasesIntegradasBO, which receives the grid and fills it itself.
                            sql = BasesIntegradasBO.CarregaDadosTabelasSQLServer(helper, TabelaSelecionada,dgDados);
                            break;
                        case BancoDeDados.MySQL:
                        case BancoDeDados.MariaDB:
                            sql = CarregaDadosTabelasMySQL(TabelaSelecionada);
                            break;
                        case BancoDeDados.Postgre:
                            sql = BasesIntegradasBO.CarregaDadosTabelasPostgreSQL(helper,TabelaSelecionada, dgDados);
                            break;
                        case BancoDeDados.SQLite:
                            sql = CarregaDadosTabelasSQLite(TabelaSelecionada);
                            break;
                        case BancoDeDados.DB2:
                            sql = CarregaDadosTabelasDB2(TabelaSelecionada);
                            break;
                        case BancoDeDados.Sybase:
                        case BancoDeDados.SybaseIQ:
                            sql = CarregaDadosTabelasSybase(TabelaSelecionada);
                            break;
                        case BancoDeDados.Teradata:
                            sql = CarregaDadosTabelasTeradata(TabelaSelecionada);
                            break;
                        case BancoDeDados.Access:
                        case BancoDeDados.AccessLocal:
                            sql = CarregaDadosTabelasAccess(TabelaSelecionada);
                            break;
                        case BancoDeDados.Impala:
                            sql = CarregaDadosTabelasImpala(TabelaSelecionada);
                            break;
                        case BancoDeDados.Spark:
                        case BancoDeDados.Athena:
                            sql = CarregaDadosTabelasSpark(TabelaSelecionada);
                            break;
                    }
                    

                    // The audit status is derived from sql: empty gives Erro, otherwise Sucesso.
                    // The SQL text is stored in the log.
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, Lang.Label("Dados"), Lang.Label("Visualizar"), Lang.Message("Visualizando_dados_de_tabelas_e_views"), Convert.ToInt32(Ferramenta.BasesIntegradas), string.IsNullOrEmpty(sql) ? Lang.Label("Erro") : Lang.Label("Sucesso"), App.IPMaquina, sql, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                }
                
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Spark and Athena preview. GetSchema's result is joined straight to the table name, so it
        /// must carry its own separator. LIMIT 50 caps the rows, and Tables[0] is the first result
        /// set of the adapter.
        /// </summary>
        private string CarregaDadosTabelasSpark(string tabelaSelecionada)
        {
            string sql = $@"SELECT * FROM {ConfiguracaoBaseIntegrada.Conexao.GetSchema()}{tabelaSelecionada} LIMIT 50;";
            DBHelper helper = new DBHelper(ConfiguracaoBaseIntegrada.Conexao);
            dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

            return sql;
        }

        #region Nova
        /// <summary>
        /// New configuration. A save prompt appears only when a stored file is open and the board
        /// has entities: Yes saves first, Cancel aborts, and any other answer discards. The board,
        /// configuration, file reference and trees are then cleared before ManterConexao asks for a
        /// connection. If that dialog is cancelled, the window stays empty with no connection.
        /// </summary>
        private void btnNova_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                if (ArquivoCaseboardBaseIntegrada != null && this.Board.GetEntidadesVisuais().Count > 0)
				{
					MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_as_configuracoes_antes_de_continuar"), Lang.Label("Bases_Integradas"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

					if (result == MessageBoxResult.Yes)
					{
						Salvar();
					}
					else if (result == MessageBoxResult.Cancel)
					{
						return;
					}
				}

				// Clears the board before the configuration is replaced, so no visual keeps
				// pointing at a bind that no longer exists.
				Board.ZerarBoard();
			
				this.ConfiguracaoBaseIntegrada = null;
				ConfiguracaoBaseIntegrada = new ConfiguracaoBaseIntegrada();

				// Dropping the file reference makes the next Salvar create a new stored file
				// instead of overwriting the old one.
				ArquivoCaseboardBaseIntegrada = null;

				tviTabelas.Items.Clear();
				tviViews.Items.Clear();

				var conexao = new ManterConexao
				{
					Owner = this
				};
				conexao.ShowDialog();
				if (conexao.DialogResult == true)
				{
					// The configuration returned by ManterConexao carries the chosen connection.
					// Old preview data is cleared and the tree is reloaded from that connection.
					this.ConfiguracaoBaseIntegrada = conexao.Configuracao;
					dgDados.DataContext = null;

					CarregaTreeviewTabelaseViews();
				}
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
			}
        }
        #endregion

        #region Abrir
		/// <summary>
		/// Open stored configuration. It requires a logged-in user. The board is cleared before
		/// Abrir deserializes the chosen file into it, and a cancelled explorer leaves everything
		/// unchanged.
		/// </summary>
		private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (!App.VerificaSeUsuarioEstaLogado()) return;

                ExploradorCaseboard exp = new ExploradorCaseboard(Ferramenta.BasesIntegradas)
				{
					TituloJanela = Lang.Label("Abrir"),
					Owner = this
				};

                exp.Owner = this;
                if (exp.ShowDialog() == true)
				{
					Board.ZerarBoard();

					ArquivoCaseboardBaseIntegrada = exp.ArquivoSelecionado;

					Abrir();
				}
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
        }
        #endregion
        #region Alterar Conexão
        /// <summary>
        /// Changing the connection is offered only when one already exists. The current
        /// configuration goes to ManterConexao, and on confirmation the returned one replaces it
        /// and the tree is reloaded. The binds present on the board are not checked against the new
        /// tables here.
        /// </summary>
        private void btnAlterarConexao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ConfiguracaoBaseIntegrada != null && ConfiguracaoBaseIntegrada.Conexao != null)
            {
                ManterConexao conexao = new ManterConexao(this.ConfiguracaoBaseIntegrada)
                {
                    Owner = this
                };
                conexao.ShowDialog();
                if (conexao.DialogResult == true)
                {
                    this.ConfiguracaoBaseIntegrada = conexao.Configuracao;
                    dgDados.DataContext = null;

                    CarregaTreeviewTabelaseViews();
                }
            }
        }
        #endregion
        #region Salvar
        private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Salvar();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Salvar Como
        /// <summary>
        /// With no stored file yet, Save As behaves like Save, whose first save already asks for a
        /// name. Otherwise SalvarComo stores a copy under a new name.
        /// </summary>
        private void btnSalvarComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.ArquivoCaseboardBaseIntegrada == null)
                {
                    this.Salvar();
                }
                else
                {
                    this.SalvarComo();
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Excluir Selecionados
        private void btnExcluirSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.ExcluirSelecionados();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Importar Exportar Clicks
        /// <summary>
        /// The parameter is typed RoutedEventArgs; delegate contravariance still lets this method
        /// bind as an ExecutedRoutedEventHandler.
        /// </summary>
        private void btnImportar_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ImportarConfiguracao();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        private void btnExportar_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ExportarConfiguracao();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        #endregion
        #endregion

        #region Métodos
        /// <summary>
        /// Needs ArquivoCaseboardBaseIntegrada set. Serializador rebuilds the board visuals from
        /// the stored bytes and returns the configuration with its binds and connection. The grid
        /// is emptied and the tree reloaded against that connection.
        /// </summary>
        private void Abrir()
        {
            ConfiguracaoBaseIntegrada = Serializador.DesserializarConfiguracaoBaseIntegrada(this.Board, this.ArquivoCaseboardBaseIntegrada.ArquivoBinario);
            dgDados.DataContext = null;
            CarregaTreeviewTabelaseViews();
        }

        /// <summary>
        /// Preconditions: a logged-in user, a configuration, and at least one bind; the last two
        /// throw the same message to the caller. Without a stored file, the explorer supplies name,
        /// folder and visibility, and the content is inserted. If the explorer is cancelled or the
        /// name is empty, nothing is stored and the file reference stays null. With a stored file,
        /// only the change fields and content are updated through Alterar.
        /// </summary>
        private void Salvar()
		{
			if (!App.VerificaSeUsuarioEstaLogado()) return;

			if (ConfiguracaoBaseIntegrada == null)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			if (ConfiguracaoBaseIntegrada.binds.Count == 0)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			if (ArquivoCaseboardBaseIntegrada == null)
			{
				ExploradorCaseboard exp = new ExploradorCaseboard(Ferramenta.BasesIntegradas, false, false)
				{
					TituloJanela = Lang.Label("Salvar"),
					Owner = this
				};

				exp.Owner = this;
                if (exp.ShowDialog() == true && !string.IsNullOrEmpty(exp.NomeArquivo))
                {
                    this.ConfiguracaoBaseIntegrada.Nome = exp.NomeArquivo;

                    ArquivoCaseboardBaseIntegrada = new ArquivoCaseboard();
                    ArquivoCaseboardBaseIntegrada.NomeArquivo = exp.NomeArquivo;
                    ArquivoCaseboardBaseIntegrada.NomeUsuarioCriacao = App.UsuarioLogado.Login;
                    ArquivoCaseboardBaseIntegrada.IDUsuarioCriacao = App.UsuarioLogado.UsuarioID;
                    ArquivoCaseboardBaseIntegrada.DataCriacao = DateTime.Now;
                    ArquivoCaseboardBaseIntegrada.IDPasta = exp.IDPastaSelecionada;
                    ArquivoCaseboardBaseIntegrada.Publico = exp.Publico;
                    ArquivoCaseboardBaseIntegrada.Editavel = exp.Editavel;
                    ArquivoCaseboardBaseIntegrada.PesquisaPublica = exp.PesquisaPublica;
                    ArquivoCaseboardBaseIntegrada.SegementacoesArquivo = exp.SegmentacoesArquivo;

                    // The content is the serializer's JSON text, ciphered with the fixed key and
                    // kept as UTF-8 bytes.
                    string arquivoJson = Serializador.SerializarConfiguracaoBasesIntegradas(this.Board, this.ConfiguracaoBaseIntegrada).ToString();

                    ArquivoCaseboardBaseIntegrada.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(arquivoJson, ChaveCriptografiaBasesIntegradas));

                    // Inserir returns the new ID, which must be on the file object before its
                    // segmentation rows are inserted.
                    ArquivoCaseboardBaseIntegrada.ID = BasesIntegradasBO.Inserir(ArquivoCaseboardBaseIntegrada, App.UsuarioLogado, Ferramenta.BasesIntegradas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardBaseIntegrada, Ferramenta.BasesIntegradas, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                    return;
                }
            }
            else
            {
                // Creation fields are left as they were; only the last-change user and time are
                // refreshed before the content is rewritten.
                ArquivoCaseboardBaseIntegrada.DataUltimaAlteracao = DateTime.Now;
                ArquivoCaseboardBaseIntegrada.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                ArquivoCaseboardBaseIntegrada.NomeUsuarioAlteracao = App.UsuarioLogado.Login;

                string json = Serializador.SerializarConfiguracaoBasesIntegradas(this.Board, this.ConfiguracaoBaseIntegrada).ToString();

                ArquivoCaseboardBaseIntegrada.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, ChaveCriptografiaBasesIntegradas));

                BasesIntegradasBO.Alterar(ArquivoCaseboardBaseIntegrada, App.UsuarioLogado, Ferramenta.BasesIntegradas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
            }
        }

		/// <summary>
		/// Stores the current configuration as a new file. It reuses the
		/// ArquivoCaseboardBaseIntegrada object, overwriting name, creation data and visibility,
		/// and Inserir replaces its ID. Later saves in this window therefore update the copy, not
		/// the file opened before. It reads NomeArquivo, so it needs a stored file, which
		/// btnSalvarComo_Executed ensures.
		/// </summary>
		private void SalvarComo()
		{
			if (!App.VerificaSeUsuarioEstaLogado()) return;

			if (ConfiguracaoBaseIntegrada == null)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			if (ConfiguracaoBaseIntegrada.binds.Count == 0)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			ExploradorCaseboard exp = new ExploradorCaseboard(Ferramenta.BasesIntegradas, false, false)
			{
				TituloJanela = Lang.Label("Salvar"),
				Owner = this
			};
			// The explorer starts with the current name so the user only has to change it.
			exp.txtNomeArquivo.Text = ArquivoCaseboardBaseIntegrada.NomeArquivo;

			exp.Owner = this;
			if (exp.ShowDialog() == true && !string.IsNullOrEmpty(exp.NomeArquivo))
			{
				this.ConfiguracaoBaseIntegrada.Nome = exp.NomeArquivo;

				ArquivoCaseboardBaseIntegrada.NomeArquivo = exp.NomeArquivo;
				ArquivoCaseboardBaseIntegrada.NomeUsuarioCriacao = App.UsuarioLogado.Login;
				ArquivoCaseboardBaseIntegrada.IDUsuarioCriacao = App.UsuarioLogado.UsuarioID;
				ArquivoCaseboardBaseIntegrada.DataCriacao = DateTime.Now;
				ArquivoCaseboardBaseIntegrada.IDPasta = exp.IDPastaSelecionada;
				ArquivoCaseboardBaseIntegrada.Publico = exp.Publico;
				ArquivoCaseboardBaseIntegrada.Editavel = exp.Editavel;
				ArquivoCaseboardBaseIntegrada.PesquisaPublica = exp.PesquisaPublica;
				ArquivoCaseboardBaseIntegrada.SegementacoesArquivo = exp.SegmentacoesArquivo;

                string json = Serializador.SerializarConfiguracaoBasesIntegradas(this.Board, this.ConfiguracaoBaseIntegrada).ToString();

                ArquivoCaseboardBaseIntegrada.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, ChaveCriptografiaBasesIntegradas));

                ArquivoCaseboardBaseIntegrada.ID = BasesIntegradasBO.Inserir(ArquivoCaseboardBaseIntegrada, App.UsuarioLogado, Ferramenta.BasesIntegradas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

				ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardBaseIntegrada, Ferramenta.BasesIntegradas, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
            }
		}

		/// <summary>
		/// Reads a .cbbi file as text, deciphers it with the same key as the export and parses it
		/// as JSON. Parsing happens before ZerarBoard, so a file that fails to decipher or parse
		/// throws to the caller and leaves the board unchanged. A null dialog result returns
		/// without doing anything.
		/// </summary>
		private void ImportarConfiguracao()
		{
			OpenFileDialog d = new OpenFileDialog
			{
				Filter = Lang.Label("Arquivo_de_Grafico_Caseboard") + "|*.cbbi;",
				AddExtension = true,
				DefaultExt = ".cbbi"
			};
			var fileDialogResult = d.ShowDialog();
			if (fileDialogResult == null) return;
			if ((bool)fileDialogResult)
			{
				new WaitCursor(TipoCursor.BancoDeDados);
				
                var conteudoJson = JObject.Parse(Crypto4sec.Decifrar(File.ReadAllText(d.FileName), ChaveCriptografiaBasesIntegradas));
				this.Board.ZerarBoard();
                // The board is rebuilt from the file and the returned configuration brings the
                // connection used to reload the tree.
                this.ConfiguracaoBaseIntegrada = Serializador.DesserializarConfiguracaoBaseIntegrada(this.Board, conteudoJson);

				// An imported configuration is not tied to any stored file, so the next Salvar
				// inserts a new one.
				ArquivoCaseboardBaseIntegrada = null;

				dgDados.DataContext = null;
				CarregaTreeviewTabelaseViews();
				
			}
		}

		/// <summary>
		/// Exports to a .cbbi file under the same preconditions as Salvar. The suggested file name
		/// is the configuration's Nome. The ciphered text is written with File.WriteAllText, which
		/// matches the File.ReadAllText used by ImportarConfiguracao.
		/// </summary>
		private void ExportarConfiguracao()
		{
			if (!App.VerificaSeUsuarioEstaLogado()) return;

			if (ConfiguracaoBaseIntegrada == null)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			if (ConfiguracaoBaseIntegrada.binds.Count == 0)
				throw new Exception(Lang.Message("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia"));

			SaveFileDialog arquivo = new SaveFileDialog
			{
				Filter = Lang.Label("Arquivo_de_Base_Integrada_Caseboard") + "|*.cbbi;",
				AddExtension = true,
				DefaultExt = ".cbbi",
				FileName = this.ConfiguracaoBaseIntegrada.Nome
			};
			var fileDialogResult = arquivo.ShowDialog();
			if (fileDialogResult == null) return;
			if ((bool)fileDialogResult)
			{
				var fileInfo = new FileInfo(arquivo.FileName);

				var jsonbinario = 
                    Serializador.SerializarConfiguracaoBasesIntegradas(this.Board, this.ConfiguracaoBaseIntegrada)
                                .ToString();

                Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jsonbinario, ChaveCriptografiaBasesIntegradas));

                File.WriteAllText(fileInfo.FullName, Crypto4sec.Cifrar(jsonbinario, ChaveCriptografiaBasesIntegradas));
                
                CbMessageBox.Show(Lang.Message("Arquivo_exportado_com_sucesso"), MessageBoxImagem.Informacao);
			}
		}

		/// <summary>
		/// Finds the bind whose ObjetoBoard equals the event's Entidade by ==. First throws
		/// InvalidOperationException when none matches, for example an entity with no bind. Only a
		/// confirmed editor sets Prosseguir to true.
		/// </summary>
		private void EntidadeEditar(EntidadeVisualEventArgs e)
		{
			BindProxyItem buscaBind = ConfiguracaoBaseIntegrada.binds.Where(ent => ent.ObjetoBoard is Entidade).Where(ent => (Entidade)ent.ObjetoBoard == e.Entidade).First();

            Window janela = new EntidadeEditarBasesIntegradas(e.EntidadeVisual, buscaBind, this.ListaTabelaseViews)
            {
                Owner = this
            };

            janela.ShowDialog();

			if (janela.DialogResult == true)
			{
				e.Prosseguir = true;
			}
		}

		/// <summary>
		/// Finds the link's bind and the binds of both end entities by ObjetoID against each Guid;
		/// First throws when any of them is missing. possuiligacoes reopens the editor in table
		/// mode when the bind already has connection keys.
		/// </summary>
		private void LigacaoEditar(LigacaoVisualEventArgs e)
		{
			BindProxyItem buscaBind = this.ConfiguracaoBaseIntegrada.binds.Where(lig => lig.ObjetoID == e.Ligacao.Guid).First();
			BindProxyItem bEntidadeA = this.ConfiguracaoBaseIntegrada.binds.Where(a => a.ObjetoID == e.LigacaoVisual.Ligacao.EntidadeA.Guid).First();
			BindProxyItem bEntidadeB = this.ConfiguracaoBaseIntegrada.binds.Where(b => b.ObjetoID == e.LigacaoVisual.Ligacao.EntidadeB.Guid).First();
			bool possuiligacoes = false;
			// For example, a bind with two BindConnectionKeys gives possuiligacoes true; a bind
			// with none gives false.
			if (buscaBind.BindConnectionKeys.Count() > 0)
				possuiligacoes = true;

			Window janela = new LigacaoEditarBasesIntegradas(e.LigacaoVisual, buscaBind, this.ListaTabelaseViews, possuiligacoes, bEntidadeA, bEntidadeB) { Owner = this };
            janela.ShowDialog();

			if (janela.DialogResult == true)
			{
                e.Prosseguir = true;
			}
		}

		/// <summary>
		/// Binds are removed while the selection can still be read from the Board;
		/// Board.ExcluirSelecionados then deletes the visuals. Only the first bind matching each
		/// Guid is removed, and an item with no bind is skipped.
		/// </summary>
		private void ExcluirSelecionados()
		{
			foreach (EntidadeVisual entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas())
			{
				BindProxyItem bindsdeletar = ConfiguracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.ObjetoID == entidadeVisualSelecionada.Entidade.Guid);
				if (bindsdeletar != null)
					this.ConfiguracaoBaseIntegrada.binds.Remove(bindsdeletar);
			}

			// The true argument is also passed by the direction handlers; the same link selection
			// is used for deleting and for changing direction.
			foreach (LigacaoVisual ligacaoVisualSelecionada in Board.GetLigacoesVisuaisSelecionadas(true))
            {
                BindProxyItem bindsdeletar = ConfiguracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.ObjetoID == ligacaoVisualSelecionada.Ligacao.Guid);
				if (bindsdeletar != null)
					this.ConfiguracaoBaseIntegrada.binds.Remove(bindsdeletar);
			}

			Board.ExcluirSelecionados();
		}

		/// <summary>
		/// Reloads the table and view tree from the current connection. Each table or view becomes
		/// a node with one child per column, and the column type goes in the child's Tag.
		/// ListaTabelaseViews ends up holding the table rows followed by the view rows. On any
		/// failure the message is shown, and finally the connection is closed if open and the
		/// cursor is reset.
		/// </summary>
		private void CarregaTreeviewTabelaseViews()
		{
			var helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);

			try
			{
				using (new WaitCursor(TipoCursor.BancoDeDados))
				{
					tviTabelas.Items.Clear();
					tviViews.Items.Clear();

					// The Access loader returns null after its own message when it fails; the
					// GroupBy below then throws and lands in this method's catch.
					var tabelas = CarregaListaTabelas(helper);

					ListaTabelaseViews = null;
                    // ListaTabelaseViews becomes the same list object as tabelas, so the later
                    // AddRange of views extends that one list.
                    ListaTabelaseViews = tabelas;

					// Groups column rows by table. For example, (CLIENTE, ID), (CLIENTE, NOME) and
					// (PEDIDO, ID) give a CLIENTE node with two children and a PEDIDO node with
					// one.
					foreach (var item in tabelas.GroupBy(i => i.NomeTabela))
					{
						TreeViewItem tv = new TreeViewItem();
						UCTreeViewItemTabelasViews uctv = new UCTreeViewItemTabelasViews(item.Key, Application.Current.Resources["TabelasAmarelo"] as ImageSource);
						tv.Header = uctv;
						// Only the table and view nodes get the handler that opens the preview
						// menu.
						tv.MouseRightButtonUp += CarregaMenuContextoTVI_MouseRightButtonUp;

						foreach (var tabsecampos in tabelas.Where(x => x.NomeTabela == item.Key))
						{
							TreeViewItem tvsub = new TreeViewItem();
							UCTreeViewItemTabelasViews ucsub = new UCTreeViewItemTabelasViews(tabsecampos.NomeColuna, Application.Current.Resources["AtributoTabela"] as ImageSource);
							tvsub.Header = ucsub;
							tvsub.Tag = tabsecampos.TipoColuna;

							tv.Items.Add(tvsub);
						}
						tviTabelas.Items.Add(tv);
					}

					var views = CarregaListaViews(helper);

					// CarregaListaViews returns null for Generico, Spark and any type it does not
					// list, such as Impala, so no view nodes are built for them.
					if (views != null)
					{
						ListaTabelaseViews.AddRange(views);
						foreach (var item in views.GroupBy(i => i.NomeTabela))
						{
							TreeViewItem tv = new TreeViewItem();
							UCTreeViewItemTabelasViews uctv = new UCTreeViewItemTabelasViews(item.Key, Application.Current.Resources["ViewsAmarelo"] as ImageSource);
							tv.Header = uctv;
							tv.MouseRightButtonUp += CarregaMenuContextoTVI_MouseRightButtonUp;

							foreach (var viewscampos in views.Where(x => x.NomeTabela == item.Key))
							{
								TreeViewItem tvsub = new TreeViewItem();
								UCTreeViewItemTabelasViews ucsub = new UCTreeViewItemTabelasViews(viewscampos.NomeColuna, Application.Current.Resources["AtributoView"] as ImageSource);
								tvsub.Header = ucsub;
								tvsub.Tag = viewscampos.TipoColuna;

								tv.Items.Add(tvsub);
							}
							tviViews.Items.Add(tv);
						}
					}

                    // Expands both root nodes so the loaded tables and views are visible at once.
                    tviTabelas.IsExpanded = true;
                    tviViews.IsExpanded = true;
                }
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
				return;
			}
			finally
			{
				// The helper's connection is closed only if it was left open, whether the load
				// succeeded or failed.
				if (helper.ConexaoStatus == ConnectionState.Open)
					helper.ConexaoFechar();

				// Resets the cursor explicitly after the WaitCursor block has ended.
				Mouse.OverrideCursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Chooses the table-column loader by database type. SqlServer, Postgre and MSSQLServerAW
		/// all use GetTabelasPostgreSQL. Generico and unlisted types give an empty list. A loader
		/// exception is shown with MessageBox and an empty list is returned instead.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaTabelas(DBHelper helper)
		{
			try
			{
				switch (ConfiguracaoBaseIntegrada.Conexao.Tipo)
				{
					case BancoDeDados.Oracle:
						return BasesIntegradasBO.GetTabelasOracle(helper);

					case BancoDeDados.SqlServer:
					case BancoDeDados.Postgre:
					case BancoDeDados.MSSQLServerAW:
						return BasesIntegradasBO.GetTabelasPostgreSQL(helper);

					case BancoDeDados.MySQL:
					case BancoDeDados.MariaDB:
						return BasesIntegradasBO.GetTabelasMariaDB(helper);

					case BancoDeDados.SQLite:
						return BasesIntegradasBO.GetTabelasSQLite(helper);

					case BancoDeDados.DB2:
						return BasesIntegradasBO.GetTabelasDB2(helper);

					case BancoDeDados.Generico:
						return new List<BasesIntegradasDadosTabelasView>();

					case BancoDeDados.Sybase:
						return BasesIntegradasBO.GetTabelasSybase(helper);

					case BancoDeDados.Teradata:
						return BasesIntegradasBO.GetTabelasTeradata(helper);

					case BancoDeDados.Spark:
						return BasesIntegradasBO.GetTabelasSpark(helper);

					case BancoDeDados.Access:
					case BancoDeDados.AccessLocal:
						return CarregaListaTabelasBancosdeDadosAccess();
					case BancoDeDados.Impala:
						return BasesIntegradasBO.GetTabelasImpala(helper);
					case BancoDeDados.SybaseIQ:
						return BasesIntegradasBO.GetTabelasSybaseIQ(helper);

					case BancoDeDados.Athena:
						return BasesIntegradasBO.GetTabelasAthena(helper);
                    default:
						return new List<BasesIntegradasDadosTabelasView>();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return new List<BasesIntegradasDadosTabelasView>();
		}

		/// <summary>
		/// Chooses the view-column loader by database type. Generico, Spark and unlisted types give
		/// null, which the caller treats as having no views. It has no catch, so loader exceptions
		/// reach the catch in CarregaTreeviewTabelaseViews.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaViews(DBHelper helper)
		{
			switch (ConfiguracaoBaseIntegrada.Conexao.Tipo)
			{
				case BancoDeDados.Oracle:
					return BasesIntegradasBO.GetViewsOracle(helper);

				case BancoDeDados.SqlServer:
				case BancoDeDados.Postgre:
				case BancoDeDados.MSSQLServerAW:
					return BasesIntegradasBO.GetViewsPostgreSQL(helper);

				case BancoDeDados.MySQL:
				case BancoDeDados.MariaDB:
					return BasesIntegradasBO.GetViewsMariaDB(helper);

				case BancoDeDados.SQLite:
					return BasesIntegradasBO.GetViewsSQLite(helper);

				case BancoDeDados.DB2:
					return BasesIntegradasBO.GetViewsDB2(helper);

				case BancoDeDados.Generico:
					return null;

				case BancoDeDados.Sybase:
					return BasesIntegradasBO.GetViewsSybase(helper);

				case BancoDeDados.Teradata:
					return BasesIntegradasBO.GetViewsTeradata(helper);

				case BancoDeDados.Spark:
					return null;

				case BancoDeDados.Access:
				case BancoDeDados.AccessLocal:
					return CarregaListaViewsBancosdeDadosAccess();

				case BancoDeDados.SybaseIQ:
					return BasesIntegradasBO.GetViewsSybaseIQ(helper);

				case BancoDeDados.Athena:
					return BasesIntegradasBO.GetViewsAthena(helper);

				default:
					return null;
			}
		}
				
		/// <summary>
		/// The SQL string is built only for the audit log. The rows come from
		/// BasesIntegradasBO.GetDadosMariaMariaDB using the table name and connection. On error the
		/// message is shown and the empty return marks the audit entry as Erro.
		/// </summary>
		private string CarregaDadosTabelasMySQL(string tabela)
		{
			try
			{
				string sql = $"SELECT * FROM {ConfiguracaoBaseIntegrada.Conexao.BancoDeDados}.{ tabela } LIMIT 50";

				dgDados.DataContext = BasesIntegradasBO.GetDadosMariaMariaDB(tabela, ConfiguracaoBaseIntegrada.Conexao);

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// As with MySQL, the returned text records the query for the audit log while
		/// BasesIntegradasBO fetches the rows.
		/// </summary>
		private string CarregaDadosTabelasSQLite(string tabela)
		{
			try
			{
				string sql = "SELECT * FROM " + tabela + " LIMIT 50";

				dgDados.DataContext = BasesIntegradasBO.GetDadosSQLite(tabela, ConfiguracaoBaseIntegrada.Conexao);

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// The logged text qualifies the table with Conexao.Schema; the rows come from
		/// BasesIntegradasBO.GetDadosDB2.
		/// </summary>
		private string CarregaDadosTabelasDB2(string tabela)
		{
			try
			{
				string sql = "SELECT * FROM " + ConfiguracaoBaseIntegrada.Conexao.Schema + "." + tabela + " LIMIT 50";

				dgDados.DataContext = BasesIntegradasBO.GetDadosDB2(tabela, ConfiguracaoBaseIntegrada.Conexao);

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// Oracle limits rows with ROWNUM. Since ROWNUM &lt; 50 admits rows numbered 1 through 49,
		/// at most 49 rows are shown. The table is qualified with Conexao.Schema.
		/// </summary>
		private string CarregaDadosTabelasOracle(string tabela)
		{
			try
			{
				string sql = "SELECT * FROM " + ConfiguracaoBaseIntegrada.Conexao.Schema + "." + tabela + " WHERE ROWNUM < 50";
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// Sybase and Sybase IQ use TOP 50, prefixing the table with GetSchema's result as in the
		/// Spark query.
		/// </summary>
		private string CarregaDadosTabelasSybase(string tabela)
		{
			try
			{
				string sql = "SELECT TOP 50 * FROM " + ConfiguracaoBaseIntegrada.Conexao.GetSchema() + tabela;
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// Lists Access table columns through ODBC metadata. Table rows whose TABLE_TYPE is exactly
		/// "TABLE" are kept, and each one scans every column row for a TABLE_NAME match, so the
		/// work is tables times columns. On error it shows the message and returns null; finally
		/// closes the connection if open.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaTabelasBancosdeDadosAccess()
		{
			OdbcConnection con = new OdbcConnection(ConfiguracaoBaseIntegrada.Conexao.ConnectionString);
			List<BasesIntegradasDadosTabelasView> tabelas = new List<BasesIntegradasDadosTabelasView>();

			try
			{
				if (con.State != System.Data.ConnectionState.Open)
					con.Open();

				DataTable tables = con.GetSchema(OdbcMetaDataCollectionNames.Tables);
				DataTable columns = con.GetSchema(OdbcMetaDataCollectionNames.Columns);

				foreach (DataRow drtables in tables.Rows)
				{
					// Rows with any other TABLE_TYPE are skipped, so they contribute no columns to
					// the tree.
					if (drtables["TABLE_TYPE"].ToString() == "TABLE")
					{
						var table_name = drtables["TABLE_NAME"].ToString();

						foreach (DataRow drcolumns in columns.Rows)
						{
							if (drcolumns["TABLE_NAME"].ToString() == table_name)
							{
								BasesIntegradasDadosTabelasView tabela = new BasesIntegradasDadosTabelasView();

								tabela.NomeTabela = table_name;
								tabela.NomeColuna = drcolumns["COLUMN_NAME"].ToString();
								tabela.TipoColuna = drcolumns["TYPE_NAME"].ToString();
								tabela.Nullable = drcolumns["IS_NULLABLE"].ToString();

								tabelas.Add(tabela);
							}
						}
					}
				}

				return tabelas;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
				return null;
			}
			finally
			{
				if (con.State == System.Data.ConnectionState.Open)
					con.Close();
			}
		}

		/// <summary>
		/// Lists Access view columns. The view and column metadata rows are read by position rather
		/// than by name, so they depend on the column order the ODBC driver returns. The column
		/// schema is fetched again for every view. On error it shows the message and returns null;
		/// finally closes the connection.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaViewsBancosdeDadosAccess()
		{
			OdbcConnection con = new OdbcConnection(ConfiguracaoBaseIntegrada.Conexao.ConnectionString);
			List<BasesIntegradasDadosTabelasView> tabelas = new List<BasesIntegradasDadosTabelasView>();

			try
			{
				if (con.State != System.Data.ConnectionState.Open)
					con.Open();

				DataTable views = con.GetSchema(OdbcMetaDataCollectionNames.Views);

				foreach (DataRow dr in views.Rows)
				{
					if (dr[3].ToString() == "VIEW")
					{
						string table_name = dr[2].ToString();

						DataTable columns = con.GetSchema(OdbcMetaDataCollectionNames.Columns);

						foreach (DataRow drcolumns in columns.Rows)
						{
							// Column rows belonging to other tables or views are skipped.
							if (drcolumns[2].ToString() != table_name)
								continue;

							BasesIntegradasDadosTabelasView tabela = new BasesIntegradasDadosTabelasView();
							tabela.NomeTabela = table_name;
							tabela.NomeColuna = (drcolumns[3]).ToString();
							tabela.TipoColuna = (drcolumns[5]).ToString();
							tabela.Nullable = (drcolumns[17]).ToString();

							tabelas.Add(tabela);
						}
					}
				}
				return tabelas;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
				return null;
			}
			finally
			{
				if (con.State == System.Data.ConnectionState.Open)
					con.Close();
			}
		}

		/// <summary>
		/// Access quotes the name in brackets and doubles any closing bracket so it stays inside
		/// the identifier. For example, A]B becomes [A]]B].
		/// </summary>
		private string CarregaDadosTabelasAccess(string tabela)
		{
			try
			{
				string sql = "SELECT TOP 50 * FROM [" + tabela.Replace("]", "]]") + "]";
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// Impala uses LIMIT 50 and the same GetSchema prefix as Spark.
		/// </summary>
		private string CarregaDadosTabelasImpala(string tabela)
		{
			try
			{
				string sql = "SELECT * FROM " + ConfiguracaoBaseIntegrada.Conexao.GetSchema() + tabela + " LIMIT 50";
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}

		/// <summary>
		/// Teradata table columns in two queries. The first collects names with tablekind 'T' into
		/// a quoted list, for example A and B give 'A', 'B'. The second reads those tables' columns
		/// ordered by table and column. With no tables it returns the empty list; on error it shows
		/// the message and returns null.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaTabelasBancosdeDadosTeradata()
		{
			List<BasesIntegradasDadosTabelasView> gruposDeTabelas = new List<BasesIntegradasDadosTabelasView>();

			try
			{
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				// Single quotes are doubled so a database name like O'X goes into the literal as
				// 'O''X'.
				string bancoDeDados = Convert.ToString(ConfiguracaoBaseIntegrada.Conexao.BancoDeDados).Replace("'", "''");

				string sqlDatabases = "SELECT tablename FROM tables WHERE databasename = '" + bancoDeDados + "' and tablekind = 'T'";
				using (var dr = helper.ExecuteReader(sqlDatabases))
				{
					if (!dr.HasRows) return gruposDeTabelas;
					var tabelas = string.Empty;
					var first = true;
					while (dr.Read())
					{
						if (first)
						{
							first = false;
						}
						else
						{
							tabelas += ", ";
						}

						tabelas += "'" + dr["TABLENAME"].ToString().Replace("'", "''") + "'";
					}

					string sqlColuna = "SELECT tablename as table_name, columnName as column_name, columntype, nullable " +
							"FROM columns " +
							"WHERE databasename = '" + bancoDeDados + "' " +
							"AND tablename in (" + tabelas + ") " +
							"ORDER BY tablename, columnname";
					// The column query runs on a second DBHelper while the first reader is still
					// open inside its using block.
					DBHelper dhTabelas = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
					using (var dra = dhTabelas.ExecuteReader(sqlColuna))
					{
						if (dra.HasRows)
						{
							while (dra.Read())
							{
								BasesIntegradasDadosTabelasView tabela = new BasesIntegradasDadosTabelasView();

								tabela.NomeTabela = Convert.ToString(dra["table_name"]);
								tabela.NomeColuna = Convert.ToString(dra["column_name"]);
								tabela.TipoColuna = Convert.ToString(dra["columntype"]);
								tabela.Nullable = Convert.ToString(dra["NULLABLE"]);

								gruposDeTabelas.Add(tabela);
							}
						}
					}
				}

				return gruposDeTabelas;
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
				return null;
			}
		}

		/// <summary>
		/// Same two-query scheme as the table version, but the first query selects tablekind 'V' so
		/// only view names go into the IN list.
		/// </summary>
		private List<BasesIntegradasDadosTabelasView> CarregaListaViewsBancosdeDadosTeradata()
		{
			List<BasesIntegradasDadosTabelasView> gruposDeTabelas = new List<BasesIntegradasDadosTabelasView>();

			try
			{
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				string bancoDeDados = Convert.ToString(this.ConfiguracaoBaseIntegrada.Conexao.BancoDeDados).Replace("'", "''");

				string sqlDatabases = "SELECT tablename FROM tables WHERE databasename = '" + bancoDeDados + "' and tablekind = 'V'";
				using (var dr = helper.ExecuteReader(sqlDatabases))
				{
					if (!dr.HasRows) return gruposDeTabelas;
					var views = string.Empty;
					var first = true;
					while (dr.Read())
					{
						if (first)
						{
							first = false;
						}
						else
						{
							views += ", ";
						}

						// Each view name has its single quotes doubled and is wrapped in quotes
						// before being appended to the comma-separated list.
						views += "'" + dr["tablename"].ToString().Replace("'", "''") + "'";
					}

					string sqlColuna = "SELECT tablename as table_name, columnName as column_name, columntype, nullable " +
					                   "FROM columns " +
					                   "WHERE databasename = '" + bancoDeDados + "' " +
					                   "AND tablename in (" + views + ") " +
					                   "ORDER BY tablename, columnname";
					var dhViews = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
					using (var dra = dhViews.ExecuteReader(sqlColuna))
					{
						if (dra.HasRows)
						{
							while (dra.Read())
							{
								BasesIntegradasDadosTabelasView tabela = new BasesIntegradasDadosTabelasView();

								tabela.NomeTabela = Convert.ToString(dra["table_name"]);
								tabela.NomeColuna = Convert.ToString(dra["column_name"]);
								tabela.TipoColuna = Convert.ToString(dra["columntype"]);
								tabela.Nullable = Convert.ToString(dra["NULLABLE"]);

								gruposDeTabelas.Add(tabela);
							}
						}
					}
				}
				return gruposDeTabelas;
			}
			catch (Exception exc)
			{
				CbMessageBox.Show(exc.Message);
				return null;
			}
		}
		
		/// <summary>
		/// Teradata preview with TOP 50, the table qualified by the connection's database name.
		/// </summary>
		private string CarregaDadosTabelasTeradata(string tabela)
		{
			try
			{
				string sql = "SELECT TOP 50 * FROM " + this.ConfiguracaoBaseIntegrada.Conexao.BancoDeDados + "." + tabela;
				DBHelper helper = new DBHelper(this.ConfiguracaoBaseIntegrada.Conexao);
				dgDados.DataContext = helper.DataAdapter(sql).Tables[0];

				return sql;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
				return "";
			}
		}
        #endregion
    }
}
