using Syncfusion.Windows.Shared;

using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Lang = _solrezo.Languages.Lang;

namespace _solrezo.Caseboard.UI.Analise {
	/// <summary>
	/// Interaction logic for DashBoardWorkFlow.xaml
	/// </summary>
	public partial class DashBoardWorkFlow : ChromelessWindow {

		/// <summary>
		/// Método para carregar a DataGrid
		/// </summary>
		/// <param name="tarefasUsuarios"></param>
		private void CarregarDadosDosUsuarios(DataTable tarefasUsuarios) {
			// Throws if no entity is named "Caso" or it has no "Nome" attribute, since the results
			// are dereferenced without a null check.
			var entidadeWorkFlow = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
			var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadeWorkFlow.NomeNoCaseboard);
			// Atributo Nome do ItemPadrao.
			var atrPadraoNome = entidadeWorkFlow.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
			// Atributo Nome do Modelo.
			var atrmodNome = ModeloHelper.GetAtributoModelo(entidadeModelo, atrPadraoNome.NomeNoCaseboard);
			// Lista de informações que será utilizada para setar no grid.
			var DadosEmUsuarioDataGrid = new List<DadosUsuarioDataGrid>();

			// Enquanto não percorrer todos os dados no tarefasUsuarios
			foreach (var usuario in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["usuarioid"]))) {
				// One history list per user. It comes from the rows grouped by usuarioid.
				var tarefasUsuario = new List<HistoricoTarefasUsuario>();

				// Every row of this user becomes one task lookup by case id and task id, and each
				// kept task costs one database call for the case name.
				foreach (var dr in usuario) {
					// Recupera a tarefa conforme o id do Tarefa no data row e o id do caso
					var tarefaCaso = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status != StatusTarefa.EmEspera && x.Status != StatusTarefa.EmEsperaGateway).FirstOrDefault(t => t.IdCaso == Convert.ToInt32(dr["id_caso"]) && t.IdTarefa == Convert.ToInt32(dr["id_tarefa"]));

					// Rows whose task is Aguardando, Iniciando, not a task node, or absent from
					// ListaTarefas add no history entry. They still count towards Casos.
					if (tarefaCaso != null)
						tarefasUsuario.Add(new HistoricoTarefasUsuario() {
							Tarefa = tarefaCaso.Nome,
							DataInicio = tarefaCaso.DataInicio.Value,
							DataFim = tarefaCaso.DataFim ?? null,
							TempoDeExecucao = (tarefaCaso.DataFim == null) ? Lang.Label("Em_Execucao") : CalcularConclusaoDaTarefa(tarefaCaso),
							TempoConclusao = (tarefaCaso.DataFim == null) ?"":CalcularTempoDeExecucao(tarefaCaso),
							Atrasada = tarefaCaso.Status == StatusTarefa.FinalizadaComAtraso,
							Caso = WorkFlowBO.GetNomeDoCaso(tarefaCaso.IdCaso, atrmodNome.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao)
						});
				}

				// Casos counts distinct case ids among this user's rows. For example, three rows
				// in cases 5, 5 and 8 give 2.
				DadosEmUsuarioDataGrid.Add(new DadosUsuarioDataGrid {
					Nome = ListaDeUsuarios.FirstOrDefault(x => x.UsuarioID == usuario.Key)?.NomeCompleto,
					Casos = usuario.GroupBy(x => x["id_caso"]).Count(),
					TarefasEmAndamento = ListaTarefas
						.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmEspera)
						.Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x == true).Count(),
					TarefasVencendo = ListaTarefas
						.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.Vencendo)
						.Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x == true).Count(),
					TarefasVencidas = ListaTarefas
						.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmDia)
						.Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x == true).Count(),
					TotalTarefas = ListaTarefas
						.Where(x => x.Tipo == TipoNode.Tarefa)
						.Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x == true).Count(),
					TarefasAgendadas = ListaTarefas
						.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmDia)
						.Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x == true).Count(),
					TarefasUsuario = tarefasUsuario,
					TarefasConcluidas = CalcularTarefasTerminadasNoPrazo(tarefasUsuario)
				});
			}
			// Carregar lista de itens para mostrar no datagrid
			grdDashboardUsuarios.dtDadosUsuarios.ItemsSource = DadosEmUsuarioDataGrid;
		}

		/// <summary>
		/// Método que carrega as Tarefas dos usuarios em forma de gantt para dashboard
		/// </summary>
		/// <param name="tarefasUsuarios"></param>
		private void CarregarGanttDeUsuarios(DataTable tarefasUsuarios) {

			var entidadeWorkFlow = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
			var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadeWorkFlow.NomeNoCaseboard);
			var atrPadraoNome = entidadeWorkFlow.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
			var atrmodNome = ModeloHelper.GetAtributoModelo(entidadeModelo, atrPadraoNome.NomeNoCaseboard);
			var Geral = new ObservableCollection<ObjetoGantt>();
			foreach (var item in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["usuarioid"]))) {
				// The user becomes the parent bar, and each task becomes a sub-item. The name
				// stays null if the id is absent from ListaDeUsuarios.
				ObjetoGantt usuarioSelecionado = new ObjetoGantt() {
					Nome = ListaDeUsuarios.FirstOrDefault(x => x.UsuarioID == item.Key)?.NomeCompleto,
				};
				foreach (var dr in item) {
					// Unlike the grid, the Gantt keeps tasks of every status, including Aguardando
					// and Iniciando, as long as they have a start date.
					var tarefaSelecionada = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
							.FirstOrDefault(t => t.IdCaso == Convert.ToInt32(dr["id_caso"]) && t.IdTarefa == Convert.ToInt32(dr["id_tarefa"]));

					// A task with no DataFim is drawn up to DataFimPrevisto. A waiting task the
					// date walk never reached has no DataInicio, and so no DataFimPrevisto either:
					// it has no bar to draw and is left out.
					if (tarefaSelecionada != null && tarefaSelecionada.DataInicio.HasValue)
						usuarioSelecionado.SubItems.Add(new ObjetoGantt {
							Nome = tarefaSelecionada.Nome,
							Caso = WorkFlowBO.GetNomeDoCaso(tarefaSelecionada.IdCaso, atrmodNome.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao),
							Descricao = tarefaSelecionada.Descricao,
							DataInicio = tarefaSelecionada.DataInicio.Value,
							Status = tarefaSelecionada.Status,
							DataFim = (tarefaSelecionada.DataFim != null) ? tarefaSelecionada.DataFim.Value : tarefaSelecionada.DataFimPrevisto.Value
						});
				}
				// A user is added even when none of their rows matched a task, leaving a parent
				// with no sub-items.
				Geral.Add(usuarioSelecionado);
			}
			var viewModel = new ObjetoViewModel(Geral);

			// The view model is set as DataContext before ItemsSource so that bindings in the
			// control resolve against it.
			grdDashboardUsuarios.gantControl.DataContext = viewModel;
			grdDashboardUsuarios.gantControl.ItemsSource = viewModel.TaskCollection;

		}

		/// <summary>
		/// Método que carrega os dados dos Usuarios e Equipes
		/// </summary>
		/// <param name="tarefasUsuarios"></param>
		private void CarregarResumoDeUsuarios(DataTable tarefasUsuarios) {
			// Lista de usuarios que tem designação, para contadores de sem designação e com designação
			var usuariosComDesignacao = new List<int>();
			// Distinct user ids across all rows. A user with tasks in many cases still counts
			// once.
			foreach (DataRow dr in tarefasUsuarios.Rows) {
				if (!usuariosComDesignacao.Contains(Convert.ToInt32(dr["usuarioid"]))) {
					usuariosComDesignacao.Add(Convert.ToInt32(dr["usuarioid"]));
				}
			}

			grdDashboardUsuarios.tbTotalDeUsuarios.Text = ListaDeUsuarios.Count().ToString();
			grdDashboardUsuarios.tbGruposDeTrabalho.Text = ListaDeEquipes.Count().ToString();
			// Only ids present in ListaDeUsuarios are counted, so rows for users missing from that
			// list affect neither counter.
			grdDashboardUsuarios.tbUsuariosComDesignacao.Text = ListaDeUsuarios.Select(x => x.UsuarioID).Where(x => usuariosComDesignacao.Contains(x)).Count().ToString();
			// Users without assignments are the total minus the users with assignments. For
			// example, 10 users with 4 assigned gives 6.
			grdDashboardUsuarios.tbUsuariosSemDesignacao.Text = (ListaDeUsuarios.Count - ListaDeUsuarios.Select(x => x.UsuarioID).Where(x => usuariosComDesignacao.Contains(x)).Count()).ToString();
			// This count is overwritten further down by the count of users holding a Vencendo
			// task. Here a row matches when its task id and its case id each occur on some
			// Vencendo task, not necessarily the same one.
			grdDashboardUsuarios.tbUsuariosComTarefasVencidas.Text = tarefasUsuarios.AsEnumerable().Where(dr => ListaTarefas.Where(x => x.Status == StatusTarefa.Vencendo).Select(x => x.IdTarefa).Any(x => x == Convert.ToInt32(dr["id_tarefa"])) &&
																												   ListaTarefas.Where(x => x.Status == StatusTarefa.Vencendo).Select(x => x.IdCaso).Any(x => x == Convert.ToInt32(dr["id_caso"]))).GroupBy(x => Convert.ToInt32(x["usuarioid"])).Count().ToString();

			// Lista de usuarios com tarefas vencidas
			var listaDeUsuariosComTarefasVencidas = new List<int>();
			// A user is added once, on the first row that matches a Vencendo task. Rows of users
			// already in the list are skipped without querying ListaTarefas again.
			foreach (DataRow dr in tarefasUsuarios.Rows) {
				if (!listaDeUsuariosComTarefasVencidas.Contains(Convert.ToInt32(dr["usuarioid"]))) {
					// Varrer as tarefas que o usuario possui
					var contador = ListaTarefas.Where(x => x.Status == StatusTarefa.Vencendo).Where(x => x.IdCaso == Convert.ToInt32(dr["id_caso"]) &&
																							 x.IdTarefa == Convert.ToInt32(dr["id_tarefa"])).Count();
					// Only non-zero matters, so a single matching task marks the user.
					if (contador != 0) {
						// Dar um add no usuario na lista
						listaDeUsuariosComTarefasVencidas.Add(Convert.ToInt32(dr["usuarioid"]));
					}
				}
			}
			// Usuarios com tarefas atrasadas
			var listaDeUsuariosComTarefasAtrasadas = new List<int>();
			foreach (DataRow dr in tarefasUsuarios.Rows) {
				if (!listaDeUsuariosComTarefasAtrasadas.Contains(Convert.ToInt32(dr["usuarioid"]))) {
					// Users with late tasks are those holding an EmAndamento task. TarefasVencidas
					// and TarefasAgendadas in the grid count this same status.
					var contador = ListaTarefas.Where(x => x.Status == StatusTarefa.EmDia).Where(x =>
							x.IdCaso == Convert.ToInt32(dr["id_caso"]) && x.IdTarefa == Convert.ToInt32(dr["id_tarefa"])).Count();
					if (contador != 0) {
						listaDeUsuariosComTarefasAtrasadas.Add(Convert.ToInt32(dr["usuarioid"]));
					}
				}
			}

			// Carregar os valores nos contadores.
			grdDashboardUsuarios.tbUsuariosComTarefasVencidas.Text = listaDeUsuariosComTarefasVencidas.Count.ToString();
			grdDashboardUsuarios.tbUsuariosComTarefasAtrasadas.Text = listaDeUsuariosComTarefasAtrasadas.Count.ToString();
		}

		/// <summary>
		/// carrega os dados de equipes e usuarios de workflow.
		/// </summary>
		private void CarregarDadosUsuariosEEquipes() {
		}
	}
}
