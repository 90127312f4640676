/*
 * Fills the case and task panels of the workflow dashboard. Each chart loader gets its rows,
 * either from a DataTable passed in or from a WorkFlowBO query keyed by the model entity's table
 * name and the column behind its "Modelo" attribute. It then shows either the chart or its no-data
 * panel, depending on whether any rows came back, and binds each series to the row list through X
 * and Y property paths. CarregarDashboardGeral runs the general dashboard loaders in a fixed
 * order. CarregarDadosTarefasAtivas writes task counts from the shared ListaTarefas list into text
 * blocks.
 */
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        /// <summary>
        /// Builds one Casos per distinct date_trunc value for the monthly line chart. The source
        /// rows must carry date_trunc, count and status columns convertible to DateTime and Int32,
        /// or the Convert calls throw.
        /// </summary>
        private void CarregarGraficoLinhasCasos(DataTable source)
        {
            // Grouping only supplies the distinct dates. The per-date totals below re-query the
            // whole source rather than reading the group's rows.
            var result = source.AsEnumerable().GroupBy(dr => Convert.ToDateTime(dr["date_trunc"]));

            List<Casos> grafico = new List<Casos>();
            foreach (var item in result)
            {
                // Worked example: rows (Jan, status 3, count 4), (Jan, status 6, count 2) and
                // (Jan, status 1, count 5) give EmAndamento 11 (the sum over every status),
                // Vencendo 4 and Atrasadas 2. If no status-3 or status-6 row exists for that date,
                // FirstOrDefault yields 0. If several rows share a date and status, only the first
                // row's count is taken.
                Casos caso = new Casos()
                {
                    Mes = item.Key,
                    EmAndamento = (
                                   from dr in source.AsEnumerable()
                                   where Convert.ToDateTime(dr["date_trunc"]) == item.Key
                                   select Convert.ToInt32(dr["count"])
                                  ).Sum(),
                    Atrasadas= (
                                   from dr in source.AsEnumerable()
                                   where Convert.ToDateTime(dr["date_trunc"]) == item.Key &&  Convert.ToInt32(dr["status"]) == 6
                                   select Convert.ToInt32(dr["count"])
                                  ).FirstOrDefault(),
                    Vencendo= (
                                   from dr in source.AsEnumerable()
                                   where Convert.ToDateTime(dr["date_trunc"]) == item.Key && Convert.ToInt32(dr["status"]) == 3
                                   select Convert.ToInt32(dr["count"])
                                  ).FirstOrDefault()
                };
                grafico.Add(caso);
            }
            // The date axis always spans the six months up to now, whatever dates the data holds.
            // Points outside that window fall off the visible range.
            grdDashboardCasos.dtaEixoDatasCasos.Minimum = DateTime.Now.AddMonths(-6);
            grdDashboardCasos.dtaEixoDatasCasos.Maximum = DateTime.Now;
            // An empty source, or one with no rows, yields an empty list. In that case the no-data
            // panel replaces the line chart.
            if (grafico.Count == 0)
            {
                grdDashboardCasos.grdSemDadosCasosIniciados.Visibility = Visibility.Visible;
                grdDashboardCasos.grfCasosLinhas.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdDashboardCasos.grdSemDadosCasosIniciados.Visibility = Visibility.Collapsed;
                grdDashboardCasos.grfCasosLinhas.Visibility = Visibility.Visible;
            }

            // Each series gets its own OrderBy over the same list, so all three are plotted in
            // ascending month order on the shared date axis.
            grdDashboardCasos.grfCasosIniciados.ItemsSource = grafico.OrderBy(x => x.Mes);
            grdDashboardCasos.grfCasosIniciados.Label = Lang.Label("Iniciados");
            grdDashboardCasos.grfCasosIniciados.XBindingPath = "Mes";
            grdDashboardCasos.grfCasosIniciados.YBindingPath = "EmAndamento";

            grdDashboardCasos.grfCasosFinalizados.ItemsSource = grafico.OrderBy(x => x.Mes);
            grdDashboardCasos.grfCasosFinalizados.Label = Lang.Label("Finalizados");
            grdDashboardCasos.grfCasosFinalizados.XBindingPath = "Mes";
            // This series, labelled Finalizados, reads the Vencendo property, which holds the
            // status-3 count computed above.
            grdDashboardCasos.grfCasosFinalizados.YBindingPath = "Vencendo";

            grdDashboardCasos.grfCasosAtrasados.ItemsSource = grafico.OrderBy(x => x.Mes);
            grdDashboardCasos.grfCasosAtrasados.Label = Lang.Label("Finalizados_com_Atraso");
            grdDashboardCasos.grfCasosAtrasados.XBindingPath = "Mes";
            grdDashboardCasos.grfCasosAtrasados.YBindingPath = "Atrasadas";
        }

        /// <summary>
        /// Fills the bar chart of current cases per model with three series, one for each status
        /// count of the same Casos rows.
        /// </summary>
        private void CarregarGraficoCasosPorModeloAtuais(EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            // The entity must have an attribute whose interface name is "Modelo". Otherwise
            // FirstOrDefault returns null and the next line throws when reading NomeNoCaseboard.
            AtributoPadrao atributoPadraoModelo = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            // Maps the standard attribute onto the model entity to get the real column name used
            // in the query.
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoModelo.NomeNoCaseboard);

            // The query runs against the model's database table, grouped by that column, over the
            // app-wide configured connection.
            List<Casos> resultado = WorkFlowBO.GetCasosStatusPorModelo(entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

            // The no-data panel and the chart are toggled as a pair, so exactly one of them is
            // visible after each load.
            if (resultado.Count == 0)
            {
                grdDashboardCasos.grdSemDadosCasosPorModeloAtual.Visibility = Visibility.Visible;
                grdDashboardCasos.grfCasosPorModeloAtual.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdDashboardCasos.grdSemDadosCasosPorModeloAtual.Visibility = Visibility.Collapsed;
                grdDashboardCasos.grfCasosPorModeloAtual.Visibility = Visibility.Visible;
            }

            // All three series share one list and the Modelo X path, so each model's three bars
            // line up on the same category.
            grdDashboardCasos.grfCasosPorModeloAtualIniciadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloAtualIniciadas.Label = Lang.Label("Em_Dia");
            grdDashboardCasos.grfCasosPorModeloAtualIniciadas.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosPorModeloAtualIniciadas.YBindingPath = "EmAndamento";

            grdDashboardCasos.grfCasosPorModeloAtualFinalizadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloAtualFinalizadas.Label = Lang.Label("Vencendo");
            grdDashboardCasos.grfCasosPorModeloAtualFinalizadas.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosPorModeloAtualFinalizadas.YBindingPath = "Vencendo";

            grdDashboardCasos.grfCasosPorModeloAtualAtrasadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloAtualAtrasadas.Label = Lang.Label("Atrasados");
            grdDashboardCasos.grfCasosPorModeloAtualAtrasadas.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosPorModeloAtualAtrasadas.YBindingPath = "Atrasadas";
        }

        /// <summary>
        /// Feeds the pie chart of current cases per model. It resolves the model column the same
        /// way as the other per-model loaders, but calls GetCasosPorModelo.
        /// </summary>
        private void CarregarGraficoPizzaCasosPorModelo(EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            AtributoPadrao atributoPadraoModelo = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoModelo.NomeNoCaseboard);

            // Each returned Casos is one pie slice, named by Modelo and sized by EmAndamento.
            List<Casos> resultado = WorkFlowBO.GetCasosPorModelo(entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

            if (resultado.Count == 0)
            {
                grdDashboardCasos.grdSemDadosCasosAtuais.Visibility = Visibility.Visible;
                grdDashboardCasos.grfCasosAtuais.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdDashboardCasos.grdSemDadosCasosAtuais.Visibility = Visibility.Collapsed;
                grdDashboardCasos.grfCasosAtuais.Visibility = Visibility.Visible;
            }

            // Unlike the series charts, the pie gets no Label, only its binding paths.
            grdDashboardCasos.grfCasosAtuais.ItemsSource = resultado;
            grdDashboardCasos.grfCasosAtuais.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosAtuais.YBindingPath = "EmAndamento";
        }

        /// <summary>
        /// Loads the historical per-model chart with started, finished and finished-late series. It
        /// follows the same resolve, query, toggle and bind sequence as the current per-model
        /// chart, but calls GetCasosHistoricoPorModelo.
        /// </summary>
        private void CarregarGraficoHistoricoCasosPorModelo(EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            AtributoPadrao atributoPadraoModelo = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoModelo.NomeNoCaseboard);

            // An empty result shows grdSemDadosCasos instead of the history chart.
            List<Casos> resultado = WorkFlowBO.GetCasosHistoricoPorModelo(entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

            if (resultado.Count == 0)
            {
                grdDashboardCasos.grdSemDadosCasos.Visibility = Visibility.Visible;
                grdDashboardCasos.grfCasosPorModeloHistorico.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdDashboardCasos.grdSemDadosCasos.Visibility = Visibility.Collapsed;
                grdDashboardCasos.grfCasosPorModeloHistorico.Visibility = Visibility.Visible;
            }

            grdDashboardCasos.grfCasosPorModeloHistoricoIniciadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloHistoricoIniciadas.Label = Lang.Label("Iniciados");
            grdDashboardCasos.grfCasosPorModeloHistoricoIniciadas.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosPorModeloHistoricoIniciadas.YBindingPath = "EmAndamento";

            grdDashboardCasos.grfCasosPorModeloHistoricoFinalizadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloHistoricoFinalizadas.Label = Lang.Label("Finalizados");
            grdDashboardCasos.grfCasosPorModeloHistoricoFinalizadas.XBindingPath = "Modelo";
            // The historical chart's finished series reads the Finalizados property, whereas the
            // current-cases chart uses Vencendo in this position.
            grdDashboardCasos.grfCasosPorModeloHistoricoFinalizadas.YBindingPath = "Finalizados";

            grdDashboardCasos.grfCasosPorModeloHistoricoAtrasadas.ItemsSource = resultado;
            grdDashboardCasos.grfCasosPorModeloHistoricoAtrasadas.Label = Lang.Label("Finalizados_com_Atraso");
            grdDashboardCasos.grfCasosPorModeloHistoricoAtrasadas.XBindingPath = "Modelo";
            grdDashboardCasos.grfCasosPorModeloHistoricoAtrasadas.YBindingPath = "Atrasadas";
        }


        /// <summary>
        /// Runs the general dashboard loaders one after another on the calling thread. A failure in
        /// one of them stops the ones after it.
        /// </summary>
        private void CarregarDashboardGeral()
        {
            CarregarDataTableTarefas();
            // CarregarDadosTarefasAtivas only reads ListaTarefas and never loads it, so the list
            // must already be filled when this call runs.
            CarregarDadosTarefasAtivas();
            CarregarTabelaTarefasPorUsuario();
            CarregarGraficoLinhasCasosPorPeriodo();
            CarregarResumoDeCasos();
        }

        /// <summary>
        /// Counts open tasks, meaning those whose status is EmDia, Vencendo or Atrasada, overall,
        /// per team type and per status within each team type. The overall count has no TipoEquipe
        /// filter, so it includes tasks of any team type. The per-team, per-status counts for one
        /// team add up to that team's open total, since the three statuses do not overlap. An empty
        /// list shows "0" in every text block.
        /// </summary>
        private void CarregarDadosTarefasAtivas()
        {
            //Consultando dados de tarefas em Aberto
            grdDashboard.txtTarefasAtivas.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.EmDia || x.Status == StatusTarefa.Atrasada || x.Status == StatusTarefa.Vencendo).Count().ToString();
            //Consultando dados de tarefas em Aberto Internas
            grdDashboard.txtTarefasInternas.Text = ListaTarefas.Where(x => x.TipoEquipe == TipoAtor.Interno && (x.Status == StatusTarefa.EmDia || x.Status == StatusTarefa.Vencendo || x.Status == StatusTarefa.Atrasada)).Count().ToString();
            //Consultando dados de tarefas em Aberto Externas
            grdDashboard.txtTarefasExternas.Text = ListaTarefas.Where(x => x.TipoEquipe == TipoAtor.Externo && (x.Status == StatusTarefa.EmDia || x.Status == StatusTarefa.Vencendo || x.Status == StatusTarefa.Atrasada)).Count().ToString();

            //Carregando dados cliente  interno
            //em andamento
            grdDashboard.tbInternaEmAndamento.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.EmDia && x.TipoEquipe == TipoAtor.Interno).Count().ToString();
            //Atrasadas
            grdDashboard.tbInternaAtrasada.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.Atrasada && x.TipoEquipe == TipoAtor.Interno).Count().ToString();
            //Vencendo
            grdDashboard.tbInternaVencendo.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.Vencendo && x.TipoEquipe == TipoAtor.Interno).Count().ToString();

            //Carregando dados cliente Externo
            //em andamento
            grdDashboard.tbExternaEmAndamento.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.EmDia && x.TipoEquipe == TipoAtor.Externo).Count().ToString();
            //Atrasadas
            grdDashboard.tbExternaAtrasada.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.Atrasada && x.TipoEquipe == TipoAtor.Externo).Count().ToString();
            //Vencendo
            grdDashboard.tbExternaVencendo.Text = ListaTarefas.Where(x => x.Status == StatusTarefa.Vencendo && x.TipoEquipe == TipoAtor.Externo).Count().ToString();
        }
    }
}
