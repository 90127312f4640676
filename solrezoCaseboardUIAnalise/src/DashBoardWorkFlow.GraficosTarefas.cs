/*
 * Builds the task charts of the workflow dashboard from the window's ListaTarefas: a monthly
 * history by start date, current and historical counts per model, and a per-model pie of open
 * tasks. Each method tallies statuses into a fresh list of Tarefas rows. It then switches between
 * the chart and its "no data" grid and binds that list to one or more series through XBindingPath
 * and YBindingPath. The per-model methods take a map from case id to model name and group cases by
 * model, so a task reaches a model through its IdCaso. ListaTarefas must be filled before any
 * method runs, and each call replaces its charts' ItemsSource.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Lógica interna para DashBoardWorkFlow.xaml
/// </summary>
public partial class DashBoardWorkFlow : Syncfusion.Windows.Shared.ChromelessWindow
{
    private void CarregarGraficoTarefas()
    {
        var tarefas = new List<Tarefas>();

        // Only TipoNode.Tarefa entries are grouped, keyed by the year and month of DataInicio;
        // DataInicio.Value is read, so each such task needs a start date. A month with no started
        // task gets no row, so it shows as a gap rather than a zero point.
        foreach (var tarefa in ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).GroupBy(
                     x => new {x.DataInicio.Value.Year, x.DataInicio.Value.Month}))
        {
            // Mes is set to day 1, so a task started on the 17th and one started on the 3rd of the
            // same month share a row. EmAndamento counts every status other than Finalizada and
            // Cancelada, so a FinalizadaComAtraso task is counted both in EmAndamento and in
            // Atrasadas.
            var tarefasDoMes = new Tarefas()
            {
                Mes = new DateTime(tarefa.Key.Year, tarefa.Key.Month, 1),
                EmAndamento = tarefa.ToList().Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(x => (x.Status != StatusTarefa.Finalizada) & (x.Status != StatusTarefa.Cancelada)).Count(),
                Finalizadas = tarefa.ToList().Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(x => x.Status == StatusTarefa.Finalizada).Count(),
                Atrasadas = tarefa.ToList().Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(x => x.Status == StatusTarefa.FinalizadaComAtraso).Count()
            };

            tarefas.Add(tarefasDoMes);
        }

        // The date axis always spans the six months up to the current moment, whatever months hold
        // data; rows outside that window stay in the bound list.
        grdDashboardTarefas.dtaEixoDataTarefas.Minimum = DateTime.Now.AddMonths(-6);
        grdDashboardTarefas.dtaEixoDataTarefas.Maximum = DateTime.Now;

        // The list is empty only when ListaTarefas has no Tarefa-type entries, and then the
        // placeholder grid takes the chart's place.
        if (tarefas.Count == 0)
        {
            grdDashboardTarefas.grdSemDadosTarefasIniciadas.Visibility = Visibility.Visible;
            grdDashboardTarefas.grfTarefas.Visibility = Visibility.Collapsed;
        }
        else
        {
            grdDashboardTarefas.grdSemDadosTarefasIniciadas.Visibility = Visibility.Collapsed;
            grdDashboardTarefas.grfTarefas.Visibility = Visibility.Visible;
        }

        // Each series gets its own query over the same rows, sorted by month ascending, so the
        // three series line up on the same x positions.
        grdDashboardTarefas.grfTarefasIniciadas.ItemsSource = tarefas.OrderBy(x => x.Mes);
        grdDashboardTarefas.grfTarefasIniciadas.XBindingPath = "Mes";
        grdDashboardTarefas.grfTarefasIniciadas.YBindingPath = "EmAndamento";

        grdDashboardTarefas.grfTarefasFinalizadas.ItemsSource = tarefas.OrderBy(x => x.Mes);
        grdDashboardTarefas.grfTarefasFinalizadas.XBindingPath = "Mes";
        grdDashboardTarefas.grfTarefasFinalizadas.YBindingPath = "Finalizadas";

        grdDashboardTarefas.grfTarefasAtrasadas.ItemsSource = tarefas.OrderBy(x => x.Mes);
        grdDashboardTarefas.grfTarefasAtrasadas.XBindingPath = "Mes";
        grdDashboardTarefas.grfTarefasAtrasadas.YBindingPath = "Atrasadas";
    }

    private void CarregarGraficoTarefasNoPrazoAtual(Dictionary<int, string> modelosPorCaso)
    {
        var tarefas = new List<Tarefas>();

        // GroupBy on the dictionary values gives one group per distinct model name holding that
        // model's case ids; for example {1:"A", 2:"A", 3:"B"} gives A with cases 1 and 2 and B
        // with case 3, and a Vencendo task in case 2 adds one to A.Vencendo.
        foreach (var modelo in modelosPorCaso.GroupBy(x => x.Value))
        {
            // Each count rescans ListaTarefas and, for every task, the group's case ids, so the
            // work grows with models times tasks times cases. A model whose cases have no tasks
            // still gets a row of zeros.
            var tarefa = new Tarefas()
            {
                Modelo = modelo.Key,
                EmAndamento = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.EmDia).Count(),
                Vencendo = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.Vencendo).Count(),
                Atrasadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.Atrasada).Count()
            };
            tarefas.Add(tarefa);
        }

        // The list is empty only when modelosPorCaso is empty, not when there are no tasks.
        if (tarefas.Count == 0)
        {
            grdDashboardTarefas.grdSemDadosTarefasPorModelo.Visibility = Visibility.Visible;
            grdDashboardTarefas.grfTarefasPorModeloAtual.Visibility = Visibility.Collapsed;
        }
        else
        {
            grdDashboardTarefas.grdSemDadosTarefasPorModelo.Visibility = Visibility.Collapsed;
            grdDashboardTarefas.grfTarefasPorModeloAtual.Visibility = Visibility.Visible;
        }

        // All three series bind the same list; the series named
        // grfTarefasPorModeloAtualFinalizadas shows the Vencendo count under the "Vencendo" label.
        grdDashboardTarefas.grfTarefasPorModeloAtualIniciadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloAtualIniciadas.Label = Lang.Label("Em_Andamento");
        grdDashboardTarefas.grfTarefasPorModeloAtualIniciadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloAtualIniciadas.YBindingPath = "EmAndamento";

        grdDashboardTarefas.grfTarefasPorModeloAtualFinalizadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloAtualFinalizadas.Label = Lang.Label("Vencendo");
        grdDashboardTarefas.grfTarefasPorModeloAtualFinalizadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloAtualFinalizadas.YBindingPath = "Vencendo";

        grdDashboardTarefas.grfTarefasPorModeloAtualAtrasadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloAtualAtrasadas.Label = Lang.Label("Atrasadas");
        grdDashboardTarefas.grfTarefasPorModeloAtualAtrasadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloAtualAtrasadas.YBindingPath = "Atrasadas";
    }

    /// <summary>
    /// Unlike the other charts, this one does not filter on TipoNode.Tarefa, so tasks of every node
    /// type count toward a model's slice.
    /// </summary>
    private void CarregarGraficoPizzaTarefasAtuaisPorModelo(Dictionary<int, string> modelosPorCaso)
    {
        var tarefas = new List<Tarefas>();

        foreach (var modelo in modelosPorCaso.GroupBy(x => x.Value))
        {
            // The slice value adds the three current states EmDia, Vencendo and Atrasada in one
            // count; Finalizada, FinalizadaComAtraso and Cancelada tasks are left out.
            var tarefa = new Tarefas()
            {
                Modelo = modelo.Key,
                EmAndamento = ListaTarefas
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.EmDia || t.Status == StatusTarefa.Vencendo ||
                                t.Status == StatusTarefa.Atrasada).Count()
            };
            tarefas.Add(tarefa);
        }

        // As in the bar chart, this is empty only when no models are given.
        if (tarefas.Count == 0)
        {
            grdDashboardTarefas.grdSemDadosTarefasAtuais.Visibility = Visibility.Visible;
            grdDashboardTarefas.grfTarefasAtual.Visibility = Visibility.Collapsed;
        }
        else
        {
            grdDashboardTarefas.grdSemDadosTarefasAtuais.Visibility = Visibility.Collapsed;
            grdDashboardTarefas.grfTarefasAtual.Visibility = Visibility.Visible;
        }

        // Only EmAndamento is bound, so the pie has one slice per distinct model name.
        grdDashboardTarefas.grfTarefasAtuais.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasAtuais.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasAtuais.YBindingPath = "EmAndamento";
    }

    private void CarregarGraficoHistoricoTarefas(Dictionary<int, string> modelosPorCaso)
    {
        var tarefas = new List<Tarefas>();

        foreach (var modelo in modelosPorCaso.GroupBy(x => x.Value))
        {
            // Per-model counterpart of the monthly chart: the same status rules as
            // CarregarGraficoTarefas, but over all start dates, so a FinalizadaComAtraso task
            // again counts in both EmAndamento and Atrasadas.
            var tarefa = new Tarefas()
            {
                Modelo = modelo.Key,
                EmAndamento = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => (t.Status != StatusTarefa.Finalizada) & (t.Status != StatusTarefa.Cancelada)).Count(),
                Finalizadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.Finalizada).Count(),
                Atrasadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa)
                    .Where(t => modelo.Any(i => i.Key == t.IdCaso))
                    .Where(t => t.Status == StatusTarefa.FinalizadaComAtraso).Count()
            };
            tarefas.Add(tarefa);
        }

        // Empty only when modelosPorCaso is empty; models without tasks still appear as zero rows.
        if (tarefas.Count == 0)
        {
            grdDashboardTarefas.grdSemDadosTarefasHistorico.Visibility = Visibility.Visible;
            grdDashboardTarefas.grfTarefasPorModeloHistorico.Visibility = Visibility.Collapsed;
        }
        else
        {
            grdDashboardTarefas.grdSemDadosTarefasHistorico.Visibility = Visibility.Collapsed;
            grdDashboardTarefas.grfTarefasPorModeloHistorico.Visibility = Visibility.Visible;
        }

        // The label texts come from Lang.Label keys: the EmAndamento count is shown as
        // "Iniciadas", Finalizadas as finished on time and Atrasadas as finished late.
        grdDashboardTarefas.grfTarefasPorModeloHistoricoIniciadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloHistoricoIniciadas.Label = Lang.Label("Iniciadas");
        grdDashboardTarefas.grfTarefasPorModeloHistoricoIniciadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloHistoricoIniciadas.YBindingPath = "EmAndamento";

        grdDashboardTarefas.grfTarefasPorModeloHistoricoFinalizadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloHistoricoFinalizadas.Label = Lang.Label("Finalizadas_no_Prazo");
        grdDashboardTarefas.grfTarefasPorModeloHistoricoFinalizadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloHistoricoFinalizadas.YBindingPath = "Finalizadas";

        grdDashboardTarefas.grfTarefasPorModeloHistoricoAtrasadas.ItemsSource = tarefas;
        grdDashboardTarefas.grfTarefasPorModeloHistoricoAtrasadas.Label = Lang.Label("Finalizadas_com_Atraso");
        grdDashboardTarefas.grfTarefasPorModeloHistoricoAtrasadas.XBindingPath = "Modelo";
        grdDashboardTarefas.grfTarefasPorModeloHistoricoAtrasadas.YBindingPath = "Atrasadas";
    }
}
