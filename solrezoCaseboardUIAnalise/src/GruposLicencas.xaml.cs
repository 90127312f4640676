/*
 * Lets the user divide a contracted pool of licenses among named license groups, holding every
 * change in a RegistroServidorLicencaHelper until the user applies it. The constructor binds the
 * ribbon commands and loads active users, groups and the contract license from that helper. The
 * Loaded handler then builds the ribbon, fills the user list and one GrupoUC per group, and writes
 * the contracted, used and available counts into three text boxes. Adding, renaming and deleting
 * groups, and each group's +/- buttons, update the helper, those counters and an in-memory change
 * log. Applying checks the staged state, writes the log as audit entries, commits through the
 * helper and closes the window.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise.AdministradorDeLicencas.Controls;
using _solrezo.Caseboard.UI.Analise.Controls;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Interaction logic for GruposLicencas.xaml
	/// </summary>
	public partial class GruposLicencas : ChromelessWindow
	{
		/// <summary>
		/// Static routed commands carried by the ribbon buttons that PreencherAbasERibbons creates;
		/// CarregarEventosRoteados binds handlers for them on this window's CommandBindings.
		/// </summary>
		public static RoutedCommand btnEnviarParaBoard = new RoutedCommand();
		public static RoutedCommand btnAplicar = new RoutedCommand();
		public static RoutedCommand btnCancelar = new RoutedCommand();
		public static RoutedCommand btnNovoGrupo = new RoutedCommand();
		public static RoutedCommand btnRenomearGrupo = new RoutedCommand();
		public static RoutedCommand btnExcluirGrupo = new RoutedCommand();

		public string TituloJanela
		{
			get { return Title; }
			set { Title = value; }
		}

		public string IconeJanela { get; set; }
		public string Topo { get; set; }
		public Brush CorJanela { get; set; }

		/// <summary>
		/// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read; nothing is
		/// cached.
		/// </summary>
		public Brush _corJanelaEscura
		{
			get
			{
				return ImagemHelper.EscurecerCor(CorJanela);
			}
		}

		/// <summary>
		/// Staging store shared with every GrupoUC, which AlimentaListBoxGrupos hands it to. Edits
		/// are recorded here and committed only when btnAplicar_Executed calls EfetivarAlteracoes.
		/// </summary>
		private RegistroServidorLicencaHelper Registro { get; set; }

		/// <summary>
		/// Filled by PreencherAbasERibbons during Loaded. Each call appends another tab, so the
		/// ribbon is built only once.
		/// </summary>
		private List<Aba> abas = new List<Aba>();

		private List<Usuario> Usuarios { get; set; }

		/// <summary>
		/// Snapshot of the groups that btnExcluirGrupo searches by name and removes from;
		/// btnNovoGrupo reloads it from Registro after each insert.
		/// </summary>
		private List<GrupoDeLicencas> GruposLic { get; set; }

		/// <summary>
		/// Supplies the contracted total that Loaded writes into LicContratoTxt.
		/// </summary>
		private LicencaBancoDeLicencas Licenca { get; set; }


		/// <summary>
		/// Commands are bound first, then users, groups and the contract are read from a new
		/// helper. The window colour comes from an application resource, and the `as` cast leaves
		/// CorJanela null if that resource is missing or is not a SolidColorBrush.
		/// </summary>
		public GruposLicencas()
		{
			InitializeComponent();

			//Carregar Eventos do Ribbon
			this.CarregarEventosRoteados();

			this.Registro = new RegistroServidorLicencaHelper();
			this.Usuarios = this.Registro.GetUsuariosAtivos().ToList();
			GruposLic = this.Registro.GetGruposDeLicencas().ToList();
			Licenca = this.Registro.GetLicencaBancoDeLicencas();

			TituloJanela = Lang.Label("Administracao_de_Grupos_de_Licencas");
			IconeJanela = "Config_AdmLicencas";
			Topo = "Topo_Administrador_Licencas";
			CorJanela = App.Current.Resources["CorGerenciaradorDeLicencas"] as SolidColorBrush;
			this.Background = CorJanela;
			sbStatusBar.Background = CorJanela;
		}


		private void CarregarEventosRoteados()
		{
			//Ribbon > Pagina Inicial
			this.CommandBindings.Add(new CommandBinding(btnAplicar, this.btnAplicar_Executed));
			this.CommandBindings.Add(new CommandBinding(btnCancelar, this.btnCancelar_Executed));
			this.CommandBindings.Add(new CommandBinding(btnNovoGrupo, this.btnNovoGrupo_Executed));
			this.CommandBindings.Add(new CommandBinding(btnRenomearGrupo, this.btnRenomearGrupo_Executed));
			this.CommandBindings.Add(new CommandBinding(btnExcluirGrupo, this.btnExcluirGrupo_Executed));
		}

		/// <summary>
		/// Builds a single tab containing Apply and Cancel, a separator, Add/Rename/Delete group,
		/// and a trailing separator. For each button the first argument is the image resource key
		/// and the second is the ribbon group label.
		/// </summary>
		private void PreencherAbasERibbons()
		{
			Aba ab0 = new Aba();
			ab0.NomeAba = Lang.Label("Pagina_Inicial");

			UCRibbonButton btnAplicar = CriaBotaoRibbon("Salvar", Lang.Label("Alteracoes"), Lang.Label("Aplicar"), GruposLicencas.btnAplicar);
			ab0.ItemMenu.Add(btnAplicar);

			UCRibbonButton btnCancelar = CriaBotaoRibbon("Cancelar", Lang.Label("Alteracoes"), Lang.Label("Cancelar"), GruposLicencas.btnCancelar);
			ab0.ItemMenu.Add(btnCancelar);

			UCRibbonSeparador s1 = new UCRibbonSeparador();
			ab0.ItemMenu.Add(s1);

			UCRibbonButton btnAdicionarGrupo = CriaBotaoRibbon("Adicionar_Grupo", Lang.Label("Grupo"), Lang.Label("Adicionar"), GruposLicencas.btnNovoGrupo);
			ab0.ItemMenu.Add(btnAdicionarGrupo);

			UCRibbonButton btnRenomearGrupo = CriaBotaoRibbon("Renomear", Lang.Label("Grupo"), Lang.Label("Renomear"), GruposLicencas.btnRenomearGrupo);
			ab0.ItemMenu.Add(btnRenomearGrupo);

			UCRibbonButton btnExcluirGrupo = CriaBotaoRibbon("Excluir_Grupo", Lang.Label("Grupo"), Lang.Label("Excluir"), GruposLicencas.btnExcluirGrupo);
			ab0.ItemMenu.Add(btnExcluirGrupo);

			UCRibbonSeparador sp = new UCRibbonSeparador();
			ab0.ItemMenu.Add(sp);
			abas.Add(ab0);
		}

		/// <summary>
		/// Maps the arguments in this order: image key, group label, button label, command. Note
		/// that the group label comes before the button label.
		/// </summary>
		private UCRibbonButton CriaBotaoRibbon(string imageResource, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao)
		{
			UCRibbonButton ucrb = new UCRibbonButton()
			{
				ImageResource = imageResource,
				NomeButton = codigoNomeBotao,
				CommandButton = commandoBotao,
				NomeGrupoButton = codigoNomeGrupoBotao
			};
			return ucrb;
		}

		/// <summary>
		/// Uses the same property mapping as CriaBotaoRibbon, but produces the compact button type.
		/// </summary>
		private UCRibbonButtonMini CriaBotaoMiniRibbon(string imageResource, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao, bool resolverChave = true)
		{
			UCRibbonButtonMini ucrb_mini = new UCRibbonButtonMini()
			{
				ImageResource = imageResource,
				NomeButton = codigoNomeBotao,
				CommandButton = commandoBotao,
				NomeGrupoButton = codigoNomeGrupoBotao
			};
			return ucrb_mini;
		}

		/// <summary>
		/// The ribbon area can only be built here because PreencherAbasERibbons must fill abas
		/// first. Available is derived by parsing the two other text boxes back. For example, a
		/// contract of 10 and groups holding 3 and 4 gives used 7 and available 3.
		/// </summary>
		private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
		{
			PreencherAbasERibbons();
			var uca = new UCRibbonAreaAbas(abas);
			uca.CorJanela = this.CorJanela;

			uca.ImagemIcone = App.Current.Resources[this.IconeJanela] as ImageSource;
			uca.ImagemBackground = App.Current.Resources[this.Topo] as ImageSource;
			this.borderTopo.Child = uca;

			PreencheListBoxUsuarios(Usuarios);


			// Groups are read again from Registro and sorted by Nome, so the list is alphabetical
			// whatever order GruposLic has.
			foreach (var grupoLicenca in Registro.GetGruposDeLicencas().OrderBy(grp => grp.Nome))
			{
				AlimentaListBoxGrupos(grupoLicenca);
			}


			LicContratoTxt.Text = Licenca.QuantidadeLicencas.ToString();
			LicUtilizadasTxt.Text = GruposLic.Sum(g => g.QuantidadeLicencas).ToString();
			LicDisponiveisTxt.Text = (Convert.ToInt32(LicContratoTxt.Text) - Convert.ToInt32(LicUtilizadasTxt.Text)).ToString();

		}



		/// <summary>
		/// Selects the ListBoxItem that raised the event. The cast throws if the sender is anything
		/// other than a ListBoxItem.
		/// </summary>
		private void listUsuarios_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			((ListBoxItem)sender).IsSelected = true;
		}

		/// <summary>
		/// With nothing pending, the window closes without asking. Otherwise, No closes and leaves
		/// the staged changes uncommitted, while Cancel keeps the window open.
		/// </summary>
		private void btnAplicar_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!Registro.PossuiAlteracoesPendentes())
				{
					Close();
					return;
				}

				var resultado = CbMessageBox.Show(Lang.Message("Confirma_a_efetivacao_de_todas_as_alteracoes"), Lang.Label("Grupos_de_Licencas"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
				if (resultado == MessageBoxResult.No)
				{
					Close();
					return;
				}

				if (resultado == MessageBoxResult.Cancel)
				{
					return;
				}

				// The checks run in this order, and the first failure shows its message and keeps
				// everything staged. Here only a positive available count blocks, because the +
				// button never lets it go below zero; for example, 2 unassigned licenses stop the
				// commit.
				if (int.Parse(LicDisponiveisTxt.Text) > 0)
				{
					CbMessageBox.Show(Lang.Message("Todas_as_licencas_devem_estar_vinculadas_a_grupos_para_prosseguir"));
					return;
				}

				// Every group needs at least one user ID.
				if (Registro.GetGruposDeLicencas().Where(grp => grp.IDUsuarios.Count == 0).Count() > 0)
				{
					CbMessageBox.Show(Lang.Message("Necessarios_que_todos_os_grupos_possuam_ao_menos_um_usuario"), MessageBoxImagem.Aviso);
					return;
				}

				// Every active user must belong to at least one group.
				foreach (var usuario in Registro.GetUsuariosAtivos().ToList())
				{
					if (Registro.GetGrupoDeLicencasDoUsuario(usuario.UsuarioID).Count() == 0)
					{
						CbMessageBox.Show(Lang.Message("Necessarios_que_todos_os_usuarios_pertencam_a_ao_menos_um_grupo"), MessageBoxImagem.Aviso);
						return;
					}
				}

				// Every group needs at least one license, so a group created with zero licenses
				// must be given at least one first.
				if (Registro.GetGruposDeLicencas().Where(grp => grp.QuantidadeLicencas == 0).Count() > 0)
				{
					CbMessageBox.Show(Lang.Message("Necessarios_que_todos_os_grupos_possuam_ao_menos_uma_licenca"), MessageBoxImagem.Aviso);
					return;
				}

				// Audit entries are written before the commit. An exception from either call lands
				// in the catch below, and the window stays open.
				InserirRegistrosLog();
				Registro.EfetivarAlteracoes();
				Close();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
			}
		}

		private void btnCancelar_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Keyed by the translated action label that AdicionarAlteracaoDeLog chooses. Each list
		/// keeps insertion order and lives as long as the window.
		/// </summary>
		private Dictionary<string, List<ItemAlteracao>> _alteracoes { get; set; } = new Dictionary<string, List<ItemAlteracao>>();


		private void btnNovoGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var (resultado, novoGrupo) = CbInserirParametro.Show("", Lang.Label("Nome_do_grupo"), Lang.Label("Novo_Grupo"));

			if (resultado == MessageBoxResult.OK && !string.IsNullOrEmpty(novoGrupo))
			{
				try
				{
					// Normalizes the new name with
					// StringHelper.TiraAcentosEspacoesCaracteresIndesejados and compares it
					// against each GrupoUC.Name, which AlimentaListBoxGrupos sets with the same
					// helper. Two names that normalize alike therefore count as duplicates.
					if (lstGrupos.Items.Cast<GrupoUC>().ToList().Select(c => c.Name).ToList().Contains(StringHelper.TiraAcentosEspacoesCaracteresIndesejados(novoGrupo)))
					{
						CbMessageBox.Show(Lang.Message("Nome_do_grupo_ja_existe"));
						return;
					}

					// The ID comes from GetNovoID. The new group starts with zero licenses and an
					// empty user list, so it needs both before Apply's checks pass.
					var grupo = new GrupoDeLicencas
					{
						GrupoID = this.Registro.GetNovoID(),
						DataCriacao = DateTime.Now,
						Nome = novoGrupo,
						QuantidadeLicencas = 0,
						UsuarioIDCriacao = 0,
						IDUsuarios = new List<int>()
					};



					Registro.Add(new RegistroServidorLicenca() { Objeto = grupo, Tipo = TipoRegistroBDLic.gl, AcaoBanco = AcaoNoBanco.Inserir });
					AdicionarAlteracaoDeLog(AcaoNoBanco.Inserir, grupo.GrupoID, Lang.Label("Grupo_de_licenca"), Lang.Message("Inserindo_Grupo_de_Licenca"));
					// Reloading GruposLic here lets a later delete find the new group by name.
					GruposLic = Registro.GetGruposDeLicencas().ToList();
					// Passing novo as true skips loading members, because a new group has none.
					AlimentaListBoxGrupos(grupo, true);
				}
				catch (Exception ex)
				{
					// Failures here are only written to the console; no message box is shown.
					Console.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// Unlike the add check, this duplicate check asks Registro for the exact new name without
		/// normalizing it. Renaming a group to its current name returns silently.
		/// </summary>
		private void btnRenomearGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (lstGrupos.SelectedItem != null)
				{
					var (resultado, novoNome) = CbInserirParametro.Show("", Lang.Message("Novo_nome_para_o_grupo"), Lang.Label("Renomear_grupo"));

					if (resultado == MessageBoxResult.OK && !string.IsNullOrEmpty(novoNome))
					{
						var grupoUC = (GrupoUC)lstGrupos.SelectedItem;
						var grupo = this.Registro.GetGrupoDeLicencas(grupoUC.NomeGrupo);

						if (grupoUC.NomeGrupo == novoNome)
						{
							return;
						}

						if (this.Registro.GetGrupoDeLicencas(novoNome) != null)
						{
							CbMessageBox.Show(Lang.Message("Nome_do_grupo_ja_existe"));
							return;
						}

						// Updates the helper's group object, the card's label and the card's
						// normalized Name together, so later name lookups and the add-time
						// duplicate check see the new name.
						grupo.Nome = novoNome;
						grupoUC.NomeGrupo = novoNome;
						grupoUC.Name = StringHelper.TiraAcentosEspacoesCaracteresIndesejados(novoNome);

						Registro.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
						AdicionarAlteracaoDeLog(AcaoNoBanco.Atualizar, grupo.GrupoID, Lang.Label("Grupo_de_licenca"), Lang.Message("Alterando_Grupo_de_Licenca"));
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

			}
		}

		/// <summary>
		/// Looks the group up in GruposLic by name; First throws if no group matches, and the catch
		/// reports it. The group's licenses return to the pool: with used 10, available 0 and a
		/// group of 3, the counters become used 7 and available 3.
		/// </summary>
		private void btnExcluirGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (lstGrupos.SelectedItem != null)
				{
					if (CbMessageBox.Show(Lang.Message("Confirma_a_exclusao_do_grupo"), Lang.Label("Grupos_de_Licencas"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
					{
						var grupoUC = ((GrupoUC)lstGrupos.SelectedItem);
						var grupoFiltrado = this.GruposLic.Where(g => g.Nome == grupoUC.NomeGrupo).First();
						var qtdLicenca = grupoFiltrado.QuantidadeLicencas;
						LicDisponiveisTxt.Text = (int.Parse(LicDisponiveisTxt.Text) + qtdLicenca).ToString();
						LicUtilizadasTxt.Text = (int.Parse(LicUtilizadasTxt.Text) - qtdLicenca).ToString();
						lstGrupos.Items.Remove(lstGrupos.SelectedItem);
						GruposLic.Remove(grupoFiltrado);
						Registro.AlterarAcaoNoBanco(grupoFiltrado, AcaoNoBanco.Deletar);
						AdicionarAlteracaoDeLog(AcaoNoBanco.Deletar, grupoFiltrado.GrupoID, Lang.Label("Grupo_de_licenca"), Lang.Message("Excluindo_Grupo_de_Licenca"));
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

			}
		}

		/// <summary>
		/// Finds the GrupoUC that contains the clicked button and takes one license from the pool.
		/// Available 1 becomes 0, while available 0 is refused with a message.
		/// </summary>
		private void BtnAdicinar_Click(object sender, RoutedEventArgs e)
		{
			var btn = (sender as Button);
			var grupoUc = ObjetoVisualHelper.LocalizarParent<GrupoUC>(btn);
			int lic_utilizadas = int.Parse(LicUtilizadasTxt.Text);
			int licDisponiveis = int.Parse(LicDisponiveisTxt.Text);
			int.Parse(grupoUc.txtQuantidadeLicencasOffline.Text);
			if (licDisponiveis - 1 < 0)
			{
				CbMessageBox.Show(Lang.Message("Nao_ha_licenca_disponivel_Voce_pode_diminuir_o_numero_de_licencas_de_outros_grupos"));
				return;
			}

			lic_utilizadas += 1;
			licDisponiveis -= 1;

			LicUtilizadasTxt.Text = lic_utilizadas.ToString();
			LicDisponiveisTxt.Text = licDisponiveis.ToString();

			if (grupoUc != null)
			{
				grupoUc.QtdLicencas = grupoUc.QtdLicencas + 1;

				// Adiciona na tabela dos grupos
				var grupo = this.Registro.GetGruposDeLicencas().Where(g => g.Nome == grupoUc.NomeGrupo).First();
				// The group is found in Registro by display name, which relies on group names
				// staying unique.
				grupo.QuantidadeLicencas += 1;
				Registro.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
				AdicionarAlteracaoDeLog(AcaoNoBanco.Atualizar, grupo.GrupoID, Lang.Label("Grupo_de_licenca"), Lang.Message("Alterando_quantidade_de_licencas_disponiveis_para_o_grupo"));
			}
		}

		/// <summary>
		/// Three guards apply: used must stay at zero or above, the group count must stay at zero
		/// or above, and the group count cannot fall below the group's offline licenses. For
		/// example, a group with 3 licenses and 3 offline is blocked because 2 &lt; 3.
		/// </summary>
		private void BtnRemover_Click(object sender, RoutedEventArgs e)
		{
			var btn = (sender as Button);
			var grupoUc = ObjetoVisualHelper.LocalizarParent<GrupoUC>(btn);
			if (grupoUc != null)
			{
				int lic_utilizadas = int.Parse(LicUtilizadasTxt.Text);
				int licDisponiveis = int.Parse(LicDisponiveisTxt.Text);

				if (lic_utilizadas - 1 < 0) //nao pode ser menor que 0
				{
					return;
				}

				if (grupoUc.QtdLicencas - 1 < 0) //nao pode ser menor que 0
				{
					return;
				}

				if ((grupoUc.QtdLicencas - 1) < grupoUc.QtdLicencasOffline)
				{
					CbMessageBox.Show(Lang.Message("A_quantidade_de_licencas_do_grupo_nao_pode_ser_menor_que_a_quantidade_de_licencas_offline"));
					return;
				}

				// Each removal moves one license from used back to available.
				lic_utilizadas -= 1;
				licDisponiveis += 1;

				LicUtilizadasTxt.Text = lic_utilizadas.ToString();
				LicDisponiveisTxt.Text = licDisponiveis.ToString();

				grupoUc.QtdLicencas = grupoUc.QtdLicencas - 1;
				var grupo = this.Registro.GetGruposDeLicencas().Where(g => g.Nome == grupoUc.NomeGrupo).First();
				grupo.QuantidadeLicencas -= 1;
				Registro.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
				AdicionarAlteracaoDeLog(AcaoNoBanco.Atualizar, grupo.GrupoID, Lang.Label("Grupo_de_licenca"), Lang.Message("Alterando_quantidade_de_licencas_disponiveis_para_o_grupo"));
			}
		}

		#region ListBox Usuarios Drag And Drop

		/// <summary>
		/// While the left button is held, starts a Move drag whose payload is the TextBlock text,
		/// which is the user's NomeCompleto set in PreencheListBoxUsuarios.
		/// </summary>
		private void UsuarioLista_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					TextBlock cb = sender as TextBlock;
					DragDrop.DoDragDrop(this, cb.Text, DragDropEffects.Move);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Releases the capture only when this TextBlock holds it, which UsuarioLista_MouseDown
		/// arranges.
		/// </summary>
		private void UsuarioLista_MouseUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if ((sender as TextBlock)?.IsMouseCaptured == true)
				{
					Mouse.Capture(null);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// IsMouseCaptured here is the window's property, not the TextBlock's. The TextBlock takes
		/// the capture whenever the window does not hold it.
		/// </summary>
		private void UsuarioLista_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				TextBlock tb = sender as TextBlock;
				if (!IsMouseCaptured)
				{
					tb.CaptureMouse();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		#endregion

		#region ListBox Auxiliar

		/// <summary>
		/// Rebuilds the list from Registro's active users, sorted by full name. Each user is a
		/// fixed-size TextBlock inside a StackPanel, with the three drag handlers attached.
		/// </summary>
		private void PreencheListBoxUsuarios(List<Usuario> Usuarios)
		{
			lstUsuarios.Items.Clear();
			foreach (var usuario in Registro.GetUsuariosAtivos().OrderBy(usr => usr.NomeCompleto))
			{
				TextBlock tbContainer = new TextBlock();

				tbContainer.Text = usuario.NomeCompleto;
				tbContainer.Style = this.Resources["MaterialDesignBody1TextBlock"] as Style;
				tbContainer.Height = 25;
				tbContainer.Width = 170;
				tbContainer.FontSize = 12;
				tbContainer.TextAlignment = TextAlignment.Left;
				tbContainer.VerticalAlignment = VerticalAlignment.Center;
				tbContainer.HorizontalAlignment = HorizontalAlignment.Center;

				tbContainer.MouseDown += UsuarioLista_MouseDown;
				tbContainer.MouseUp += UsuarioLista_MouseUp;
				tbContainer.MouseMove += UsuarioLista_MouseMove;

				StackPanel stkBorda = new StackPanel();
				stkBorda.Width = 180;
				stkBorda.Height = 20;
				stkBorda.Margin = new Thickness(2);
				stkBorda.Children.Add(tbContainer);

				lstUsuarios.Items.Add(stkBorda);
			}

			Usuarios = Registro.GetUsuariosAtivos().ToList();
		}

		/// <summary>
		/// The card's Name is the normalized group name that btnNovoGrupo checks for duplicates.
		/// QtdLicencasOffline counts the offline licenses whose GrupoDeLicencaID equals this
		/// group's ID, and BtnRemover uses it as the group's floor.
		/// </summary>
		private void AlimentaListBoxGrupos(GrupoDeLicencas grupoLicenca, bool novo = false)
		{
			GrupoUC uc = new GrupoUC();
			uc.Name = StringHelper.TiraAcentosEspacoesCaracteresIndesejados(grupoLicenca.Nome);
			uc.NomeGrupo = grupoLicenca.Nome;
			uc.Registro = this.Registro;
			uc.QtdLicencas = grupoLicenca.QuantidadeLicencas;
			uc.QtdLicencasOffline = this.Registro.GetLicencasOffline().Where(lic => lic.GrupoDeLicencaID == grupoLicenca.GrupoID).Count();
			this.Registro.GetLicencasOffline();


			if (!novo)
			{
				uc.Usuarios = this.Registro.GetUsuariosDoGrupoDeLicenca(grupoLicenca.GrupoID).Select(c => c.NomeCompleto).ToList();
			}


			// Every card shares the same +/- handlers, which find their card again through the
			// visual parent chain.
			uc.btnAdicinar.Click += BtnAdicinar_Click;
			uc.btnRemover.Click += BtnRemover_Click;

			lstGrupos.Items.Add(uc);
		}
		#endregion

		#region Tratamento de Log

		/// <summary>
		/// Maps the action to its translated label and appends one timestamped item under that
		/// label, creating the list on first use.
		/// </summary>
		private void AdicionarAlteracaoDeLog(AcaoNoBanco acaoNoBanco, int objetoID, string objeto, string descricao)
		{
			var tipo = string.Empty;
			switch (acaoNoBanco)
			{
				case AcaoNoBanco.Inserir:
					tipo = Lang.Label("Inserir");
					break;
				case AcaoNoBanco.Deletar:
					tipo = Lang.Label("Excluir");
					break;
				case AcaoNoBanco.Atualizar:
					tipo = Lang.Label("Alterar");
					break;
				case AcaoNoBanco.None:
					break;
			}

			if (!_alteracoes.ContainsKey(tipo))
			{
				_alteracoes.Add(tipo, new List<ItemAlteracao>() { new ItemAlteracao() { ObjetoID = objetoID, Objeto = objeto, DataHora = DateTime.Now, Descricao = descricao } });
				return;
			}

			_alteracoes[tipo].Add(new ItemAlteracao() { ObjetoID = objetoID, Objeto = objeto, DataHora = DateTime.Now, Descricao = descricao });
		}

		/// <summary>
		/// Writes one audit entry per recorded item, with the logged-in user, the machine IP and
		/// the license server connection. Labels are visited in dictionary order, and items within
		/// each label by timestamp.
		/// </summary>
		private void InserirRegistrosLog()
		{
			foreach (KeyValuePair<string, List<ItemAlteracao>> kvp in _alteracoes)
			{
				foreach (var alteracao in kvp.Value.OrderBy(x => x.DataHora))
				{
					LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, alteracao.ObjetoID, alteracao.Objeto, kvp.Key, alteracao.Descricao, Convert.ToInt32(Ferramenta.AdministradorDeLicencas),
						Lang.Label("Sucesso"), App.IPMaquina, string.Empty, App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
				}
			}
		}

		#endregion

	}
}
