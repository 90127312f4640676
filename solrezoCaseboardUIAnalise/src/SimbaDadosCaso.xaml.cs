/*
 * Shows one or more Simba cases in a window that builds summaries, filtered views and transaction
 * analyses of their bank data. On load it builds the ribbon, creates one filter entry per
 * TipoFiltroSimba value other than Nenhum, and fills the summary items and the first case's
 * details. Running a filter goes through ExecutarFiltragem on a background task. That path first
 * loads banks, service records, ownerships, accounts and people once into shared lists, then the
 * bank statement table once if a transaction filter needs it. It then hands these lists to the
 * user control for that filter. A filter's panel is shown, and its data can be sent to another
 * tool, only after it has been executed.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class SimbaDadosCaso : ChromelessWindow
	{
		#region Variaveis de Classe..

		/// <summary>
		/// Each routed command is bound to its handler in CarregarEventosRoteados and attached to a
		/// ribbon button in PreencherAbasERibbons.
		/// </summary>
		RoutedCommand btnExecutar = new RoutedCommand();
		RoutedCommand btnExecutarTodos = new RoutedCommand();
		RoutedCommand btnAnaliseDeVinculos = new RoutedCommand();
		RoutedCommand btnMapa = new RoutedCommand();
		RoutedCommand btnGrafico = new RoutedCommand();
		RoutedCommand btnPadroesTemporais = new RoutedCommand();
		RoutedCommand btnConjuntos = new RoutedCommand();

		/// <summary>
		/// The lists below are shared by every filter and act as a cache: each is queried only
		/// while it is empty, so later filter runs reuse what the first run loaded.
		/// </summary>
		List<CasoSimba> ListaCasos { get; set; } = new List<CasoSimba>();
		List<BancoSimba> ListaBancos { get; set; } = new List<BancoSimba>();
		List<AtendimentoSimba> ListaAtendimentos { get; set; } = new List<AtendimentoSimba>();

		List<ContaSimba> ListaContas { get; set; } = new List<ContaSimba>();
		List<PessoaSimba> ListaPessoas { get; set; } = new List<PessoaSimba>();
		List<Titularidade> ListaTitularidades { get; set; } = new List<Titularidade>();
		List<TransacaoSimba> ListaTransacoes { get; set; } = new List<TransacaoSimba>();

		/// <summary>
		/// Null until the first transaction filter runs; it is then fetched once and reused by all
		/// five transaction filters.
		/// </summary>
		DataTable dtExtrato { get; set; }

		/// <summary>
		/// Passed to UCRibbonAreaAbas when the window loads; PreencherAbasERibbons adds its single
		/// tab here.
		/// </summary>
		List<Aba> abas = new List<Aba>();
		#endregion

		public string TituloJanela { get { return Title; } set { Title = value; } }
		public string IconeJanela { get; set; }
		public string Topo { get; set; }
		public Brush CorJanela { get; set; }
		/// <summary>
		/// Computed again on every read from CorJanela, so it follows any later change to the
		/// window colour.
		/// </summary>
		public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

		public ObservableCollection<FiltroCasosSimba> ListaFiltros
		{
			get { return (ObservableCollection<FiltroCasosSimba>)GetValue(ListaFiltrosProperty); }
			set { SetValue(ListaFiltrosProperty, value); }
		}
		/// <summary>
		/// The default collection in the metadata is one instance shared by every window of this
		/// type, so the constructor assigns a new collection per window.
		/// </summary>
		private static readonly DependencyProperty ListaFiltrosProperty = DependencyProperty.Register("ListaFiltros", typeof(ObservableCollection<FiltroCasosSimba>), typeof(SimbaDadosCaso), new PropertyMetadata(new ObservableCollection<FiltroCasosSimba>()));


		public ObservableCollection<ItemResumoCasosSimba> ItensResumo
		{
			get { return (ObservableCollection<ItemResumoCasosSimba>)GetValue(ItensResumoProperty); }
			set { SetValue(ItensResumoProperty, value); }
		}
		private static readonly DependencyProperty ItensResumoProperty = DependencyProperty.Register("ItensResumo", typeof(ObservableCollection<ItemResumoCasosSimba>), typeof(SimbaDadosCaso), new PropertyMetadata(new ObservableCollection<ItemResumoCasosSimba>()));



		public TipoFiltroSimba FiltroSelecionado
		{
			get { return (TipoFiltroSimba)GetValue(FiltroSelecionadoProperty); }
			set
			{
				SetValue(FiltroSelecionadoProperty, value);
			}
		}
		/// <summary>
		/// Registered without metadata, so it starts as default(TipoFiltroSimba) until
		/// ExecutarOperacaoDeSelecaoDeFiltros sets it.
		/// </summary>
		private static readonly DependencyProperty FiltroSelecionadoProperty = DependencyProperty.Register("FiltroSelecionado", typeof(TipoFiltroSimba), typeof(SimbaDadosCaso));

		/// <summary>
		/// The filter and summary collections are replaced before InitializeComponent so the XAML
		/// bindings attach to this window's own collections. listaCasos must hold at least one
		/// case, because the title reads listaCasos[0] when the count is not above one.
		/// </summary>
		public SimbaDadosCaso(List<CasoSimba> listaCasos)
		{
			ListaFiltros = new ObservableCollection<FiltroCasosSimba>();
			ItensResumo = new ObservableCollection<ItemResumoCasosSimba>();
			InitializeComponent();

			CarregarEventosRoteados();

			ListaCasos = listaCasos;
			// With three cases the title is the localized "P0_casos_selecionados" label formatted
			// with 3; with one case it is that case's NomeCaso.
			TituloJanela = listaCasos.Count > 1 ? Lang.Label("P0_casos_selecionados", listaCasos.Count) : listaCasos[0].NomeCaso;
			IconeJanela = "Simba";
			Topo = "Topo_Simba";
			CorJanela = Application.Current.Resources["CorSimba"] as SolidColorBrush;

			Background = CorJanela;
			sbStatusBar.Background = CorJanela;
		}

		/// <summary>
		/// Without these bindings the ribbon buttons created with these commands would not reach
		/// their handlers.
		/// </summary>
		private void CarregarEventosRoteados()
		{
			CommandBindings.Add(new CommandBinding(btnExecutar, btnExecutar_Executed));
			CommandBindings.Add(new CommandBinding(btnExecutarTodos, btnExecutarTodos_Executed));
			CommandBindings.Add(new CommandBinding(btnAnaliseDeVinculos, btnAnaliseDeVinculos_Executed));
			CommandBindings.Add(new CommandBinding(btnGrafico, btnGrafico_Executed));
			CommandBindings.Add(new CommandBinding(btnMapa, btnMapa_Executed));
			CommandBindings.Add(new CommandBinding(btnPadroesTemporais, btnPadroesTemporais_Executed));
			CommandBindings.Add(new CommandBinding(btnConjuntos, btnConjuntos_Executed));

		}

		private void PreencherAbasERibbons()
		{
			// A single tab holds every button: two that run filters, a separator, then five that
			// send the selected filter's data to other tools.
			Aba aba = new Aba("", false, false, "");

			BotaoRibbonHelper.CriarBotao(aba, "Iniciar_WorkFlow", Lang.Label("Filtros"), Lang.Label("Executar"), btnExecutar);
			BotaoRibbonHelper.CriarBotao(aba, "Simba_Cor", Lang.Label("Filtros"), Lang.Label("Executar_Todos_ML"), btnExecutarTodos);

			BotaoRibbonHelper.CriarSeparador(aba);

			BotaoRibbonHelper.CriarBotao(aba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnAnaliseDeVinculos);
			BotaoRibbonHelper.CriarBotao(aba, "Mapa_Cor", Lang.Label("Enviar_para"), Lang.Label("Mapa"), btnMapa);
			BotaoRibbonHelper.CriarBotao(aba, "Grafico_Cor", Lang.Label("Enviar_para"), Lang.Label("Grafico"), btnGrafico);
			BotaoRibbonHelper.CriarBotao(aba, "PadroesTemporais_Cor", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnPadroesTemporais);
			BotaoRibbonHelper.CriarBotao(aba, "Conjuntos_Cor", Lang.Label("Enviar_para"), Lang.Label("Conjuntos"), btnConjuntos);

			abas.Add(aba);
		}
		/// <summary>
		/// Builds one filter per enum value except Nenhum, in enum order, so
		/// ListaFiltros[0] is the first real filter.
		/// </summary>
		private void CarregarListaDeFiltrosDoCaso()
		{
			// Cleared first, so calling this again leaves one entry per filter type and no
			// duplicates.
			ListaFiltros.Clear();

			foreach (TipoFiltroSimba filtro in Enum.GetValues(typeof(TipoFiltroSimba)))
			{
				if (filtro != TipoFiltroSimba.Nenhum) ListaFiltros.Add(new FiltroCasosSimba(filtro));
			}
		}
		/// <summary>
		/// Marks one filter as selected and clears all the others. FiltroSelecionado drives the
		/// XAML triggers that show the matching panel. It stays Nenhum, which shows the
		/// splash, until that filter has been executed. The item returned is the ListaFiltros entry
		/// with the same Tipo, and First throws if no entry has that Tipo.
		/// </summary>
		private FiltroCasosSimba ExecutarOperacaoDeSelecaoDeFiltros(FiltroCasosSimba filtroSelecionado)
		{
			filtroSelecionado.Selecionado = true;
			foreach (FiltroCasosSimba filtro in ListaFiltros)
			{
				if (filtro.Tipo == filtroSelecionado.Tipo)
				{
					filtro.Selecionado = true;
					FiltroSelecionado = filtro.Executado ? filtro.Tipo : TipoFiltroSimba.Nenhum;
				}
				else
				{
					filtro.Selecionado = false;
				}
			}
			return ListaFiltros.First(x => { return x.Tipo == filtroSelecionado.Tipo; });
		}

		/// <summary>
		/// Runs on a thread-pool thread through Task.Run, so each progress update and each control
		/// load is marshalled with Dispatcher.Invoke, which waits until the UI thread has run it.
		/// The base data is refreshed on every call; the statement is fetched only when a
		/// transaction filter first needs it.
		/// </summary>
		private void ExecutarFiltragem(TipoFiltroSimba tipo)
		{
			CarregarDadosDosCasosSelecionados();
			switch (tipo)
			{
				// Nenhum (nothing selected) only loads the base data and prepares no view.
				case TipoFiltroSimba.Nenhum:
					break;
				case TipoFiltroSimba.ContasPorBanco:
					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Contas_Por_Banco")); }));

					Application.Current.Dispatcher.Invoke(new Action(() =>
					{
						ucContas.CarregarListaDeContasPorBanco(ListaBancos, ListaAtendimentos, ListaContas, ListaPessoas, ListaTitularidades);
					}));

					break;
				case TipoFiltroSimba.InvestigadosPorBanco:
					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Investigados_Por_Banco")); }));

					Application.Current.Dispatcher.Invoke(new Action(() =>
					{
						ucInvestigados.CarregarListaDeInvestigadosPorBanco(ListaBancos, ListaPessoas, ListaContas, ListaTitularidades);
					}));
					break;
				case TipoFiltroSimba.TransacoesPorBanco:
					if (dtExtrato == null)
					{
						Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Resgatando_extrato_dos_Atendimentos")); }));
						// The statement is fetched for all selected case IDs at once.
						// ListaTransacoes is filled from the same table, so the list and dtExtrato
						// always come from the same fetch.
						dtExtrato = SimbaBO.GetExtrato(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), App.ConfiguracaoCaseboard.ConexaoSimba);
						SimbaHelper.PreencherListaComDataTableExtrato(ListaTransacoes, dtExtrato);
					}

					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Transacoes_Por_Banco")); }));
					// Unlike the other transaction filters, this one also receives the raw
					// statement table as well as the transaction list.
					ucTransacoesPorBanco.CarregarTransacoesPorBanco(ListaBancos, ListaContas, ListaPessoas, ListaTitularidades, ListaTransacoes,dtExtrato, ucProgressBar);
					break;
				case TipoFiltroSimba.TransacoesPorInvestigado:
					if (dtExtrato == null)
					{
						Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Resgatando_extrato_dos_Atendimentos")); }));
						dtExtrato = SimbaBO.GetExtrato(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), App.ConfiguracaoCaseboard.ConexaoSimba);
						SimbaHelper.PreencherListaComDataTableExtrato(ListaTransacoes, dtExtrato);
					}

					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Transacoes_Por_Investigado")); }));
					ucTransacoesPorInvestigado.CarregarTransacoesPorInvestigado(ListaPessoas, ListaContas, ListaTitularidades, ListaTransacoes, ucProgressBar);
					break;
				case TipoFiltroSimba.TransacoesEntreInvestigados:
					if (dtExtrato == null)
					{
						Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Resgatando_extrato_dos_Atendimentos")); }));
						dtExtrato = SimbaBO.GetExtrato(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), App.ConfiguracaoCaseboard.ConexaoSimba);
						SimbaHelper.PreencherListaComDataTableExtrato(ListaTransacoes, dtExtrato);
					}

					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Transacoes_entre_Investigados")); }));
					ucTransacoesEntreInvestigados.CarregarTransacoesEntreInvestigado(ListaPessoas, ListaContas, ListaTitularidades, ListaTransacoes, ucProgressBar);
					break;
				case TipoFiltroSimba.TransacoesEntreEnvolvidos:
					if (dtExtrato == null)
					{
						Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Resgatando_extrato_dos_Atendimentos")); }));
						dtExtrato = SimbaBO.GetExtrato(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), App.ConfiguracaoCaseboard.ConexaoSimba);
						SimbaHelper.PreencherListaComDataTableExtrato(ListaTransacoes, dtExtrato);
					}

					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_de_Transacoes_entre_Envolvidos")); }));
					ucTransacoesEntreEnvolvidos.CarregarTransacoesEntreEnvolvidos(ListaPessoas, ListaContas, ListaTitularidades, ListaTransacoes, ucProgressBar);
					break;
				case TipoFiltroSimba.PadroesNasTransacoes:
					if (dtExtrato == null)
					{
						Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Resgatando_extrato_dos_Atendimentos")); }));
						dtExtrato = SimbaBO.GetExtrato(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), App.ConfiguracaoCaseboard.ConexaoSimba);
						SimbaHelper.PreencherListaComDataTableExtrato(ListaTransacoes, dtExtrato);
					}

					Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Preparando_dados_para_analise_de_Transacoes")); }));
					ucPadroesTransacoes.CarregarDadosParaFiltrarTransacoes(ListaBancos, ListaPessoas, ListaContas, ListaTitularidades, ListaTransacoes, ucProgressBar);
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// One connection is opened and shared by all four queries. The order matters: accounts are
		/// queried by service-record IDs, and people by case, service-record and account IDs, so
		/// banks and service records must be loaded first. A query that returns no rows leaves its
		/// list empty, so it is queried again on the next run.
		/// </summary>
		private void CarregarDadosDosCasosSelecionados()
		{
			DAL.DBHelper helper = new DAL.DBHelper(App.ConfiguracaoCaseboard.ConexaoSimba);
			helper.ConexaoAbrir();

			try
			{
				Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Carregando_dados_de_Bancos_e_Atendimentos")); }));
				// Banks and service records come from one call, so both are fetched again if
				// either list is empty.
				if (ListaBancos.Count == 0 || ListaAtendimentos.Count == 0)
				{
					(List<BancoSimba> bancos, List<AtendimentoSimba> atendimentos) = SimbaBO.GetBancosSimba(ListaCasos.Select(x => { return x.IdCaso; }), helper);

					ListaBancos = bancos;
					ListaAtendimentos = atendimentos;
				}

				Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Carregando_relacoes_de_Titularidade_de_Contas")); }));
				if (ListaTitularidades.Count == 0)
				{
					ListaTitularidades = SimbaBO.GetTitularidadesSimba(ListaCasos.Select(x => { return x.IdCaso; }), helper);
				}

				Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Carregando_dados_de_Contas")); }));
				if (ListaContas.Count == 0)
				{
					ListaContas = SimbaBO.GetContasSimba(ListaAtendimentos.Select(x => { return x.ID.ToString(); }).ToList(), helper);
				}

				Application.Current.Dispatcher.Invoke(new Action(() => { ucProgressBar.AtualizarProgresso(Lang.Label("Carregando_dados_de_Pessoas")); }));
				if (ListaPessoas.Count == 0)
				{
					ListaPessoas = SimbaBO.GetPessoasSimba(ListaCasos.Select(x => { return x.IdCaso; }).ToList(), ListaAtendimentos.Select(x => { return x.ID.ToString(); }).ToList(), ListaContas.Select(x => { return x.ID.ToString(); }).ToList(), helper);
				}
			}
			finally
			{
				// The connection is closed after the queries, also when one of them throws, so each
				// filter run leaves no connection open behind it.
				if (helper.ConexaoStatus == ConnectionState.Open)
					helper.ConexaoFechar();
			}

			// These two steps run on every call, after all lists are loaded, because they link
			// banks, accounts and people across the lists.
			CarregarAtendimentosDosBancos();
			CarregarContasInvestigadas();

			// The summary values are written on the UI thread because ItensResumo is bound to the
			// window. Items of type NaoSelecionado keep their value.
			Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				foreach (ItemResumoCasosSimba item in ItensResumo)
				{
					switch (item.Tipo)
					{
						case TipoItemResumoSimba.NaoSelecionado:
							break;
						case TipoItemResumoSimba.Bancos:
							item.Valor = ListaBancos.Count;
							break;
						case TipoItemResumoSimba.Contas:
							item.Valor = ListaContas.Count;
							break;
						case TipoItemResumoSimba.Pessoas:
							item.Valor = ListaPessoas.Count;
							break;
						case TipoItemResumoSimba.Investigados:
							// Counts the people flagged as investigated, for example 2 out of 7
							// people loaded.
							item.Valor = ListaPessoas.Count(x => { return x.Investigado == true; });
							break;
						default:
							break;
					}
				}

				// After the first load the grid with the summary counts replaces ucResumoCasos.
				grdResumoCasos.Visibility = Visibility.Visible;
				ucResumoCasos.Visibility = Visibility.Collapsed;
			}));
		}

		/// <summary>
		/// Links each bank to the IDs of the service records that share its CodigoBanco. For
		/// example, if records 10 and 11 carry bank code 1, that bank gets [10, 11].
		/// </summary>
		private void CarregarAtendimentosDosBancos()
		{
			foreach (BancoSimba banco in ListaBancos)
			{
				banco.IdsAtendimentos = ListaAtendimentos.Where(a => { return a.CodigoBanco == banco.CodigoBanco; }).Select(a => { return a.ID; }).ToList();
			}
		}
		/// <summary>
		/// For each account, its holders are found through the ownership list by ContaID, and each
		/// holder's PessoaID is matched against a person's Documento.
		/// </summary>
		private void CarregarContasInvestigadas()
		{
			foreach (ContaSimba conta in ListaContas)
			{
				IEnumerable<double> idsTitulares = ListaTitularidades.Where(t => { return t.ContaID == conta.ID; }).Select(t => { return t.PessoaID; });
				// If any holder is investigated the account is flagged. For example, an account
				// held by people 123 and 456, where only 456 is investigated, becomes Investigado.
				// The flag is only ever set here, never cleared.
				if (ListaPessoas.Where(p => { return idsTitulares.Contains(p.Documento); }).Any(x => { return x.Investigado == true; }))
				{
					conta.Investigado = true;
				}
				// Copies the bank name onto the account by matching CodigoBanco, so the views can
				// show it without looking up the bank.
				conta.NomeBanco = ListaBancos.FirstOrDefault(b => { return b.CodigoBanco == conta.CodigoBanco; }).Nome;
			}
		}


		/// <summary>
		/// Creates the four summary items in a fixed order. Their values are filled only when a
		/// filter first runs and CarregarDadosDosCasosSelecionados counts the loaded lists.
		/// </summary>
		private void CarregarItensResumoSimba()
		{
			ItensResumo.Clear();

			ItensResumo.Add(new ItemResumoCasosSimba(TipoItemResumoSimba.Bancos));
			ItensResumo.Add(new ItemResumoCasosSimba(TipoItemResumoSimba.Contas));
			ItensResumo.Add(new ItemResumoCasosSimba(TipoItemResumoSimba.Pessoas));
			ItensResumo.Add(new ItemResumoCasosSimba(TipoItemResumoSimba.Investigados));

			PreencherDetalhesDosCasos();
		}

		private void PreencherDetalhesDosCasos()
		{
			// The panel is cleared first, so each call rebuilds the case details from scratch.
			RichTextBoxHelper.LimparTexto(rtbDetalhes);

			// Only the first case's details are shown, even when several cases were selected.
			CasoSimba casoSimba = ListaCasos[0];

			StackPanel stkTitulo = new StackPanel() { Orientation = Orientation.Horizontal };
			Image imgLogo = new Image() { Height = 20, Width = 20, Margin = new Thickness(5, 0, 5, 0), Source = Application.Current.Resources["Simba_Caso_Amarelo"] as ImageSource, VerticalAlignment = VerticalAlignment.Center };
			stkTitulo.Children.Add(imgLogo);

			TextBlock lblNome = new TextBlock()
			{
				VerticalAlignment = VerticalAlignment.Center,
				Text = casoSimba.NomeCaso,
				FontSize = 12,
				TextWrapping = TextWrapping.Wrap,
				Width = 150
			};
			stkTitulo.Children.Add(lblNome);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, stkTitulo, 20);


			// The "G" format gives the short date plus the long time in the user's current
			// culture.
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Data_de_Cadastro"), casoSimba.DataCadastro.ToString("G", CultureInfo.CurrentCulture));
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Data_de_Inicio_do_Afastamento"), casoSimba.DataInicio_Afastamento.ToString("G", CultureInfo.CurrentCulture));
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Data_de_Fim_do_Afastamento"), casoSimba.DataFim_Afastamento.ToString("G", CultureInfo.CurrentCulture));
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Situacao"), casoSimba.Situacao);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Juiz_Relator"), casoSimba.JuizRelator);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Vara_Tribunal"), casoSimba.VaraTribunal);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Telefone_de_Contato"), casoSimba.TelefoneContato);
		}

		/// <summary>
		/// Two checks come first: some filter must be selected, and that filter must already have
		/// been executed, because the user controls hold data only after a run. The call is then
		/// routed to the user control of the selected filter's type.
		/// </summary>
		private void EnviarDadosParaFerramentas(Ferramenta ferramenta)
		{
			if (!ListaFiltros.Any(x => { return x.Selecionado; }))
			{
				CbMessageBox.Show(Lang.Message("Selecione_um_filtro_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}

			FiltroCasosSimba filtroSelecionado = ListaFiltros.FirstOrDefault(x => { return x.Selecionado; });
			if (!filtroSelecionado.Executado)
			{
				CbMessageBox.Show(Lang.Message("Execute_a_filtragem_selecionada_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			switch (filtroSelecionado.Tipo)
			{
				case TipoFiltroSimba.Nenhum:
					break;
				case TipoFiltroSimba.ContasPorBanco:
					ucContas.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.InvestigadosPorBanco:
					ucInvestigados.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.TransacoesPorBanco:
					ucTransacoesPorBanco.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.TransacoesPorInvestigado:
					ucTransacoesPorInvestigado.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.TransacoesEntreInvestigados:
					ucTransacoesEntreInvestigados.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.TransacoesEntreEnvolvidos:
					ucTransacoesEntreEnvolvidos.EnviarDadosParaFerramentas(ferramenta);
					break;
				case TipoFiltroSimba.PadroesNasTransacoes:
					ucPadroesTransacoes.EnviarDadosParaFerramentas(ferramenta);
					break;
				default:
					break;
			}
		}


		#region Eventos..

		/// <summary>
		/// The ribbon is built before the filters and summary items. Any exception during loading
		/// is shown in a message box and the window stays open.
		/// </summary>
		private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				PreencherAbasERibbons();
				UCRibbonAreaAbas areaAbas = new UCRibbonAreaAbas(abas)
				{
					CorJanela = CorJanela,
					ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
					ImagemBackground = Application.Current.Resources[Topo] as ImageSource
				};

				borderTopo.Child = areaAbas;

				CarregarListaDeFiltrosDoCaso();
				CarregarItensResumoSimba();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}


		/// <summary>
		/// The filter runs off the UI thread so the window stays responsive. Executado is set
		/// before the selection is applied again, so that FiltroSelecionado becomes the filter's
		/// type and its panel is shown instead of the splash.
		/// </summary>
		private async void btnExecutar_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (!ListaFiltros.Any(x => { return x.Selecionado; }))
				{
					CbMessageBox.Show(Lang.Message("Selecione_um_filtro_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
					return;
				}

				ucProgressBar.InicializarProgressBar(Lang.Label("Preparando_dados_TP"), 0);
				// Any() passed just above, so FirstOrDefault here finds a selected filter.
				FiltroCasosSimba filtroSelecionado = ListaFiltros.FirstOrDefault(x => { return x.Selecionado; });
				await Task.Run(() => ExecutarFiltragem(filtroSelecionado.Tipo));
				ucProgressBar.FinalizarProgresso();

				filtroSelecionado.Executado = true;
				ExecutarOperacaoDeSelecaoDeFiltros(filtroSelecionado);

			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		/// <summary>
		/// Filters run one after another, each awaited. Only the first run queries the base lists
		/// and only the first transaction filter fetches the statement; later runs reuse the cached
		/// data.
		/// </summary>
		private async void btnExecutarTodos_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				ucProgressBar.InicializarProgressBar(Lang.Label("Preparando_dados_TP"), 0);
				foreach (FiltroCasosSimba filtro in ListaFiltros)
				{
					await Task.Run(() => ExecutarFiltragem(filtro.Tipo));
					filtro.Executado = true;

				}
				ucProgressBar.FinalizarProgresso();

				// After all filters have run, the first filter in the list is selected and its
				// panel shown.
				ExecutarOperacaoDeSelecaoDeFiltros(ListaFiltros[0]);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		private void btnAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				EnviarDadosParaFerramentas(Ferramenta.AnaliseDeVinculos);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				EnviarDadosParaFerramentas(Ferramenta.Grafico);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		private void btnMapa_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				EnviarDadosParaFerramentas(Ferramenta.Mapa);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				EnviarDadosParaFerramentas(Ferramenta.PadroesTemporais);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				EnviarDadosParaFerramentas(Ferramenta.Conjuntos);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Raised by the run button inside a filter's list item; the button's DataContext is that
		/// filter. It runs that filter whether or not it was selected, then selects it.
		/// </summary>
		private async void btnExecutar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				FiltroCasosSimba filtroSelecionado = (sender as Button).DataContext as FiltroCasosSimba;

				ucProgressBar.InicializarProgressBar(Lang.Label("Preparando_dados_TP"), 0);
				await Task.Run(() => ExecutarFiltragem(filtroSelecionado.Tipo));
				ucProgressBar.FinalizarProgresso();

				filtroSelecionado.Executado = true;
				ExecutarOperacaoDeSelecaoDeFiltros(filtroSelecionado);

			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		/// <summary>
		/// Clicking a filter's item only selects it and does not run it; its panel is shown only if
		/// it has already been executed.
		/// </summary>
		private void border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				FiltroCasosSimba filtroSelecionado = (sender as Border).DataContext as FiltroCasosSimba;
				filtroSelecionado = ExecutarOperacaoDeSelecaoDeFiltros(filtroSelecionado);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Acts only on the transaction-patterns control.
		/// </summary>
		private void btnLimparFiltros_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ucPadroesTransacoes.LimparFiltros();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		private void btnAplicarFiltros_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Passes the state of the checkbox together with the filter criteria to the
				// transaction-patterns control.
				ucPadroesTransacoes.AplicarFiltros(ckSomenteOrigemDestino.IsChecked.Value);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
		#endregion
	}
}
