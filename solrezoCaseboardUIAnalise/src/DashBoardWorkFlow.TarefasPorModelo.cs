/*
 * Builds the task and case grids of a workflow dashboard window from the window's ListaTarefas and
 * from data fetched through WorkFlowBO. CarregarDadosTarefasPorModelo groups tasks by the workflow
 * model of their case and fills two grids. The first holds started or finished executions with
 * timing statistics, and the second holds tasks still waiting. The Calcular* helpers turn start
 * dates, end dates and deadlines into display strings and on-time percentages. CarregarDadosCasos
 * fills the case grids and counters first, then draws the case charts. Both paths need a "Caso"
 * entity in ItemPadrao.Entidades, because its lookup result is dereferenced without a check.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        /// <summary>
        /// modelosPorCaso maps a case id to its model name. The case name shown in each row is read
        /// from the column of the entity's "Nome" attribute, in the entity's table.
        /// </summary>
        private void CarregarDadosTarefasPorModelo( Dictionary<int, string> modelosPorCaso )
        {
            EntidadePadrao entidade = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidade.NomeNoCaseboard);
            AtributoPadrao atributo = entidade.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributo.NomeNoCaseboard);

            List<ModeloWorkFlowDataGrid> modelosWorkFlowDtGrid = new List<ModeloWorkFlowDataGrid>();
            List<ModeloWorkFlow> listaWorkFlow = WorkFlowBO.GetModelosWorkFlow(App.ConfiguracaoCaseboard.Conexao);

            // Grouping by value gives one group per model, keyed by model name, whose members are
            // that model's case ids; for example {1:"A", 2:"B", 3:"A"} yields A:{1,3} and B:{2}.
            // This deferred query is enumerated again by the second loop.
            var modelos = modelosPorCaso.GroupBy(x => x.Value);
            var registroServidorLicenca = new RegistroServidorLicencaHelper();

            foreach (var item in modelos)
            {
                // Keeps task nodes of this model's cases that are not waiting (EmEspera or
                // EmEsperaGateway). Grouping by IdTarefa makes each group hold every execution of
                // one task across all of the model's cases.
                var Tarefas = this.ListaTarefas.Where(t => t.Tipo == TipoNode.Tarefa)
                    .Where(t => t.Status != StatusTarefa.EmEspera)
                    .Where(t => t.Status != StatusTarefa.EmEsperaGateway)
                    .Where(t => item.Any(x => x.Key == t.IdCaso))
                    .GroupBy(t => t.IdTarefa);

                var listaTarefaGrid = new List<TarefaDataGrid>();

                foreach (var t in Tarefas)
                {
                    var casos = new List<HistoricoExecucaoTarefaDataGrid>();

                    foreach (var c in t)
                    {
                        // An execution with no DataFim is still running: it shows the
                        // "Em_Execucao" label and an empty conclusion. A null DataInicio becomes
                        // DateTime's default value. GetNomeDoCaso runs once per execution with the
                        // configured connection.
                        var CasoDataGrid = new HistoricoExecucaoTarefaDataGrid
                        {
                            TarefaCaso = c,
                            DataInicio = c.DataInicio ?? default,
                            DataFim = c.DataFim,
                            TempoExecucao = !c.DataFim.HasValue ? Lang.Label("Em_Execucao") : CalcularTempoDeExecucao(c),
                            Conclusao = !c.DataFim.HasValue ? "" : CalcularConclusaoDaTarefa(c),
                            Caso = WorkFlowBO.GetNomeDoCaso(c.IdCaso, atributoModelo.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao)
                        };

                        casos.Add(CasoDataGrid);
                    }

                    // Name and current deadline are taken from the group's first execution. The
                    // count is the number of executions of this task in the model's cases.
                    var TarefaDataGrid = new TarefaDataGrid
                    {
                        Nome = t.FirstOrDefault().Nome,
                        PrazoAtual = t.FirstOrDefault().Prazo.ToString(),
                        TempoMedioExecucao = CalcularTempoMedioDeExecucao(casos),
                        Casos = casos,
                        Execucao = CalcularTarefasTerminadasNoPrazo(casos),
                        Execucoes = t.Count()
                    };
                    listaTarefaGrid.Add(TarefaDataGrid);
                }

                // First throws if no workflow model has this name, so every model name in
                // modelosPorCaso must exist in listaWorkFlow.
                ModeloWorkFlow modeloWf = listaWorkFlow.First(m => item.Key == m.Nome);

                // The administrator is the full name of the user who created the model, resolved
                // through the license server helper.
                var modelosWorkFlowDtGridItem = new ModeloWorkFlowDataGrid
                {
                    Nome = item.Key,
                    Tarefas = listaTarefaGrid,
                    Administrador = registroServidorLicenca.GetUsuario(modeloWf.UsuarioIdCriacao).NomeCompleto,
                    DataCriacao = modeloWf.DataCriacao,
                    DataAlteracao = modeloWf.DataAlteracao
                };

                modelosWorkFlowDtGrid.Add(modelosWorkFlowDtGridItem);
            }

            grdDashboardTarefas.dtDadosModelos.ItemsSource = modelosWorkFlowDtGrid;


            List<ModeloWorkFlowDataGrid> modelosWorkFlowFuturoDtGrid = new List<ModeloWorkFlowDataGrid>();

            foreach (var item in modelos)
            {
                // The second pass keeps only EmEspera tasks, so EmEsperaGateway tasks appear in
                // neither grid.
                var Tarefas = this.ListaTarefas.Where(t => t.Tipo == TipoNode.Tarefa)
                    .Where(t => t.Status == StatusTarefa.EmEspera)
                    .Where(t => item.Any(x => x.Key == t.IdCaso))
                    .GroupBy(t => t.IdTarefa);

                var listaTarefaGridFuturo = new List<TarefaDataGrid>();

                foreach (var t in Tarefas)
                {
                    var casos = new List<HistoricoExecucaoTarefaDataGrid>();

                    foreach (var c in t)
                    {
                        // For a waiting task there is no real run time, so this column shows the
                        // deadline and its period instead, for example "3 Dias".
                        var CasoDataGrid = new HistoricoExecucaoTarefaDataGrid
                        {
                            TarefaCaso = c,
                            DataInicio = c.DataInicio ?? default,
                            TempoExecucao = $"{c.Prazo} {c.Periodo}",
                            Caso = WorkFlowBO.GetNomeDoCaso(c.IdCaso, atributoModelo.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao)
                        };

                        casos.Add(CasoDataGrid);
                    }

                    // Future rows carry no average time or on-time chart, because none of these
                    // executions has run.
                    var TarefaDataGridFuturo = new TarefaDataGrid
                    {
                        Nome = t.FirstOrDefault().Nome,
                        PrazoAtual = t.FirstOrDefault().Prazo.ToString(),
                        Casos = casos,
                        Execucoes = t.Count()
                    };
                    listaTarefaGridFuturo.Add(TarefaDataGridFuturo);
                }

                var modelosWorkFlowFuturoDtGridItem = new ModeloWorkFlowDataGrid
                {
                    Nome = item.Key,
                    Tarefas = listaTarefaGridFuturo
                };

                modelosWorkFlowFuturoDtGrid.Add(modelosWorkFlowFuturoDtGridItem);
            }

            grdDashboardTarefas.dtDadosModelosFuturos.ItemsSource = modelosWorkFlowFuturoDtGrid;
        }

        /// <summary>
        /// Returns a one-item list with the percentage of finished executions that are not
        /// FinalizadaComAtraso, plus its complement. For example, 4 finished with 1 late gives
        /// 3/4*100 = 75 on time and 25 late. When nothing has finished, the double division 0/0
        /// makes both values NaN.
        /// </summary>
        private List<ExecucaoTarefaDataGrid> CalcularTarefasTerminadasNoPrazo( List<HistoricoExecucaoTarefaDataGrid> historicoExecucao )
        {
            var ExecucaoTarefa = new List<ExecucaoTarefaDataGrid>();
            double TarefasTerminadasNoPrazo = ( ( double )historicoExecucao.Where(t => t.TarefaCaso.DataFim.HasValue)
                .Where(t => t.TarefaCaso.Status != StatusTarefa.FinalizadaComAtraso)
                .Count()
                / ( double )historicoExecucao.Where(t => t.TarefaCaso.DataFim.HasValue).Count() * 100);

            ExecucaoTarefa.Add(new ExecucaoTarefaDataGrid
            {
                Item = 1,
                DentroDoPrazo = TarefasTerminadasNoPrazo,
                Atrasos = 100 - TarefasTerminadasNoPrazo
            });

            return ExecucaoTarefa;
        }

        /// <summary>
        /// This overload does the same for user history: DataFim after DateTime.MinValue counts as
        /// finished, and the Atrasada flag marks a late task. The same NaN result follows when no
        /// entry is finished.
        /// </summary>
        private List<ExecucaoTarefaDataGrid> CalcularTarefasTerminadasNoPrazo(List<HistoricoTarefasUsuario> historicoExecucao)
        {
            var ExecucaoTarefa = new List<ExecucaoTarefaDataGrid>();
            double TarefasTerminadasNoPrazo = ((double)historicoExecucao.Where(t => t.DataFim > DateTime.MinValue)
                .Where(t => t.Atrasada == false)
                .Count()
                / (double)historicoExecucao.Where(t => t.DataFim > DateTime.MinValue).Count() * 100);

            ExecucaoTarefa.Add(new ExecucaoTarefaDataGrid
            {
                Item = 1,
                DentroDoPrazo = TarefasTerminadasNoPrazo,
                Atrasos = 100 - TarefasTerminadasNoPrazo
            });

            return ExecucaoTarefa;
        }

        /// <summary>
        /// Averages DataFim minus DataInicio in ticks over finished executions only, with integer
        /// division. Whole days and leftover hours are shown and minutes are dropped: runs of 1 and
        /// 3 days average to "2 Dias 0 Horas". With no finished execution the result is an empty
        /// string.
        /// </summary>
        private string CalcularTempoMedioDeExecucao( List<HistoricoExecucaoTarefaDataGrid> historicoExecucao )
        {
            string executionTime = string.Empty;
            var executions = new List<long>();
            foreach (var execution in historicoExecucao.Where(x => x.DataFim != null))
            {
                var executionTimeTarefa = execution.DataFim.Value.Ticks - execution.DataInicio.Ticks;
                executions.Add(executionTimeTarefa);
            }

            if (executions.Count > 0)
            {
                var tempoDeExecucao = executions.Sum() / executions.Count;

                TimeSpan ts = new TimeSpan(tempoDeExecucao);

                return $"{ts.Days.ToString()} {Lang.Label("Dias")} {ts.Hours.ToString()} {Lang.Label("Horas")}";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Needs DataInicio and DataFim. The scheduled end is DataInicio plus Prazo in the task's
        /// period: weeks become Prazo*7 days, and months use Prazo converted to a whole number.
        /// </summary>
        private string CalcularConclusaoDaTarefa(TarefaCaso tarefa)
        {
            string result = string.Empty;

            var dataFinalProgramada = new DateTime();

            switch (tarefa.Periodo)
            {
                case TipoPeriodo.Horas:
                    dataFinalProgramada = tarefa.DataInicio.Value.AddHours(tarefa.Prazo);
                    break;
                case TipoPeriodo.Dias:
                    dataFinalProgramada = tarefa.DataInicio.Value.AddDays(tarefa.Prazo);
                    break;
                case TipoPeriodo.Semanas:
                    dataFinalProgramada = tarefa.DataInicio.Value.AddDays(tarefa.Prazo * 7);
                    break;
                case TipoPeriodo.Meses:
                    dataFinalProgramada = tarefa.DataInicio.Value.AddMonths(Convert.ToInt32(tarefa.Prazo));
                    break;
            }

            var timePrediction = dataFinalProgramada.Ticks - tarefa.DataInicio.Value.Ticks;
            var executionTimeTarefa = tarefa.DataFim.Value.Ticks - tarefa.DataInicio.Value.Ticks;
            // executionDif is planned duration minus actual duration. A positive value means the
            // task finished early and gets "- ", while zero or a negative value gets "+ ". For
            // example, with a 2-day deadline and a 1 day 5 h run, the difference is 19 h and the
            // result is "- 19 Horas".
            var executionDif = timePrediction - executionTimeTarefa;

            if (executionDif > 0)
            {
                result += "- ";
            }
            else
            {
                result += "+ ";
            }

            // For a negative span, TimeSpan's Days and Hours are negative, so the sign is carried
            // by the prefix and the components are flipped to absolute values below.
            TimeSpan sp = new TimeSpan(executionDif);
            // Differences under a day show hours only, and minutes are dropped in both branches; a
            // task 1 day 3 h late reads "+ 1 Dias 3 Horas".
            if (sp.Days == 0)
            {
                result += (sp.Hours < 0 ? sp.Hours * -1 : sp.Hours).ToString();

                result = $"{result} {Lang.Label("Horas")}";
            }
            else
            {
                result += (sp.Days < 0 ? sp.Days * -1 : sp.Days).ToString();

                result = $"{result} {Lang.Label("Dias")} ";

                result += (sp.Hours < 0 ? sp.Hours * -1 : sp.Hours).ToString();

                result = $"{result} {Lang.Label("Horas")}";
            }

            return result;
        }

        /// <summary>
        /// Needs both dates. The duration is formatted as whole days and the remaining hours, so
        /// 26.5 hours becomes "1 Dias 2 Horas".
        /// </summary>
        private string CalcularTempoDeExecucao( TarefaCaso tarefa )
        {
            string executionTime = string.Empty;
            var executionTimeTarefa = tarefa.DataFim.Value.Ticks - tarefa.DataInicio.Value.Ticks;
            TimeSpan ts = new TimeSpan(executionTimeTarefa);
            executionTime = $"{ts.Days.ToString()} {Lang.Label("Dias")} {ts.Hours.ToString()} {Lang.Label("Horas")}";

            return executionTime;
        }


        #region Dashboard - Casos
        private void CarregarDashboardDeCasos()
        {
            CarregarDadosCasos();
        }
        /// <summary>
        /// Resolves the case entity's "Data Hora Início" attribute column to query case status per
        /// period. The grids and counters are loaded first, then the line chart and the three
        /// per-model charts.
        /// </summary>
        public void CarregarDadosCasos()
        {
            EntidadePadrao entidade = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidade.NomeNoCaseboard);
            AtributoPadrao atributo = entidade.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Início");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributo.NomeNoCaseboard);

            DataTable data = WorkFlowBO.GetCasosStatusPorPeriodo(entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

            CarregarCasos();

            CarregarGraficoLinhasCasos(data);

            CarregarGraficoCasosPorModeloAtuais(entidade, entidadeModelo);

            CarregarGraficoPizzaCasosPorModelo(entidade, entidadeModelo);

            CarregarGraficoHistoricoCasosPorModelo(entidade, entidadeModelo);
        }

        /// <summary>
        /// GetCasosWorkFlow builds every case from the entity model and ListaTarefas, and the
        /// active subset is filtered from it.
        /// </summary>
        private void CarregarCasos()
        {
            EntidadePadrao entidade = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");

            var todosOsCasos = WorkFlowBO.GetCasosWorkFlow(
                ModeloHelper.GetEntidade(App.Modelo, entidade.NomeNoCaseboard),
                entidade,
                ListaTarefas,
                App.ConfiguracaoCaseboard.Conexao);

            var casosAtivos = GestorHelper.FiltrarCasosAtivos(todosOsCasos);

            // Clearing ItemsSource before assigning makes the grid rebind even when the same
            // collection instance comes back.
            grdDashboardCasos.dtCasos.ItemsSource = null;
            grdDashboardCasos.dtCasos.ItemsSource = casosAtivos;

            // The bound collection is also kept on the grid's Tag.
            grdDashboardCasos.dtCasos.Tag = casosAtivos;


            grdDashboardCasos.dtTodosOsCasos.ItemsSource = null;
            grdDashboardCasos.dtTodosOsCasos.ItemsSource = todosOsCasos;

            grdDashboardCasos.dtTodosOsCasos.Tag = todosOsCasos;


            CarregarQuantidadeDeCasos(todosOsCasos);

            // The overdue counter counts only active cases whose conclusion is Atrasado.
            grdDashboard.txtProcessosAtrasados.Text = casosAtivos.Count(c => c.ConclusaoDoCaso == StatusCaso.Atrasado).ToString();
        }

        private void CarregarQuantidadeDeCasos(ObservableCollection<CasosDataGrid> source)
        {
            // The total counts distinct case ids in ListaTarefas, not entries of source, so it can
            // differ from the grid's row count.
            grdDashboardCasos.tbTotalDeCasos.Text = this.ListaTarefas.GroupBy( t => t.IdCaso ).Count().ToString();

            // The 7- and 30-day windows are measured back from the current local time, and the
            // bounds are inclusive (>=).
            DateTime data = new DateTime(DateTime.Now.Ticks);

            grdDashboardCasos.tbIniciadosUltimos7Dias.Text = source.Where(c => c.DataInicio >= data.AddDays(-7)).Count().ToString();
            grdDashboardCasos.tbIniciadosUltimos30Dias.Text = source.Where(c => c.DataInicio >= data.AddDays(-30)).Count().ToString();
            // Only cases with a DataFim count as finished; paused cases are counted from the whole
            // collection, not only active ones.
            grdDashboardCasos.tbFinalizadosUltimos7Dias.Text = source.Where(c => c.DataFim != null).Where(c => c.DataFim >= data.AddDays(-7)).Count().ToString();
            grdDashboardCasos.tbFinalizadosUltimos30Dias.Text = source.Where(c => c.DataFim != null).Where(c => c.DataFim >= data.AddDays(-30)).Count().ToString();
            grdDashboardCasos.tbCasosPausados.Text = source.Where(c => c.ConclusaoDoCaso == StatusCaso.Pausado).Count().ToString();

        }

        #endregion
    }
}
