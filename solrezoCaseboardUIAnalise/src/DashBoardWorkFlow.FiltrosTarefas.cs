/*
 * Fills the user dashboard's sort and Gantt time-scale combo boxes, sorts per-user task counts
 * into four charts, narrows those charts to the checked users, and loads the task list and the
 * task dashboard's summaries. AtualizarListaComItensFiltrados takes the complete per-user list
 * from the in-progress chart's Tag, keeps the checked users, and hands the result to
 * AplicarFiltroSelecionadoAosItens, which reads the chosen sort from cbFiltroOrdenar.
 * PreencherFiltroOrderarUsuariosPorTarefa should run before any sorting so that a sort item is
 * selected. CarregarDataTableTarefas fills the shared ListaTarefas field, which
 * CarregarDashboardDeTarefas and CarregarResumoDeTarefas then read.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Controls.Gantt;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        #region [ Metodos Privados ]
        /// <summary>
        /// Each item's Tag holds the OrdenarPor value that AplicarFiltroSelecionadoAosItens casts
        /// back from SelectedItem, so every item added here needs an OrdenarPor Tag.
        /// </summary>
        private void PreencherFiltroOrderarUsuariosPorTarefa()
        {
            List<UCComboBoxItemImagem> lista = new List<UCComboBoxItemImagem>() {
            new UCComboBoxItemImagem(PackIconKind.SortAscending, Lang.Label("Quantidade_de_Tarefas_Crescente")){Tag = OrdenarPor.QuantidadeDeTarefasCrescente },
            new UCComboBoxItemImagem(PackIconKind.SortDescending, Lang.Label("Qunatidade_de_Tarefas_Decrescente")){Tag = OrdenarPor.QuantidadeDeTarefasDecrescente},
            new UCComboBoxItemImagem(PackIconKind.SortAlphabeticalAscending, Lang.Label("Nome_de_Usuario_Crescente")){Tag = OrdenarPor.NomeDeUsuarioCrescente},
            new UCComboBoxItemImagem(PackIconKind.SortAlphabeticalDescending, Lang.Label("Nome_de_Usuario_Decrescente")){Tag = OrdenarPor.NomeDeUsuarioDecrescente },
        };
            grdDashboardUsuarios.cbFiltroOrdenar.ItemsSource = lista;
            // Index 0 makes ascending task count the default and gives the sort combo a selected
            // item before any sorting reads it.
            grdDashboardUsuarios.cbFiltroOrdenar.SelectedIndex = 0;
            return;
        }
        private void PreencherSelecaoDeEscalaDeTempo()
        {
            // Each item's Tag carries the ScheduleType shown by its localized label.
            List<ComboBoxItem> valores = new List<ComboBoxItem>()
        {
            new ComboBoxItem(){Content = Lang.Label ("Dia_com_Horas"),Tag = ScheduleType.DayWithHours },
            new ComboBoxItem(){Content = Lang.Label ("Mes_com_Dias"),Tag = ScheduleType.MonthWithDays  },
            new ComboBoxItem(){Content = Lang.Label ("Semana_com_Dias"),Tag = ScheduleType.WeekWithDays  },
            new ComboBoxItem(){Content = Lang.Label ("Ano_com_Meses"),Tag = ScheduleType.YearWithMonths   },
        };
            grdDashboardUsuarios.cbScheduleGantt.ItemsSource = valores;
            // Index 2 is the WeekWithDays entry, so reordering this list changes the default
            // scale.
            grdDashboardUsuarios.cbScheduleGantt.SelectedIndex = 2;
            return;
        }
        private void AplicarFiltroSelecionadoAosItens(List<Tarefas> source)
        {
            // An empty list is bound to all four charts unchanged, and the sort selection is not
            // read.
            if (source.Count == 0)
            {
                grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = source;
                grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = source;
                grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = source;
                grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = source;
                return;
            }
            // The selected item must be a UCComboBoxItemImagem whose Tag is an OrdenarPor, as set
            // when the sort combo is filled.
            OrdenarPor itemSelecionado = (OrdenarPor)((UCComboBoxItemImagem)grdDashboardUsuarios.cbFiltroOrdenar.SelectedItem).Tag;
            switch (itemSelecionado)
            {
                // Each chart is ordered by its own count, so one user can sit at different
                // positions. For example, A has EmAndamento 5 and Atrasadas 1, and B has 2 and 3.
                // The in-progress chart lists B before A, and the overdue chart lists A before B.
                case OrdenarPor.QuantidadeDeTarefasCrescente:
                    {
                        // OrderBy returns a deferred sequence over source, which the chart
                        // enumerates when it reads its ItemsSource.
                        grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderBy(x => x.EmAndamento);
                        grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = source.OrderBy(x => x.Vencendo);
                        grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderBy(x => x.Atrasadas);
                        grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = source.OrderBy(x => x.Pausadas);
                        return;
                    }
                case OrdenarPor.QuantidadeDeTarefasDecrescente:
                    {
                        grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderByDescending(x => x.EmAndamento);
                        grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Vencendo);
                        grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Atrasadas);
                        grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Pausadas);
                        return;
                    }
                // A name sort gives all four charts the same user order, ascending by Usuario
                // under the default string comparison.
                case OrdenarPor.NomeDeUsuarioCrescente:
                    {
                        grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                        return;
                    }
                case OrdenarPor.NomeDeUsuarioDecrescente:
                    {
                        grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                        grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                        return;
                    }
            }
        }
        private void AtualizarListaComItensFiltrados()

        {
            // The complete, unfiltered per-user list is kept in the Tag of the in-progress chart,
            // and each filter pass starts again from that list.
            var listaFiltrada = grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.Tag as List<Tarefas>;

            // Users are identified by each checkbox's Content text, which is later matched exactly
            // against Tarefas.Usuario.
            List<string> listaSelecionados = grdDashboardUsuarios.cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Select(x => x.cbCheckbox.Content.ToString()).ToList();
            if (listaSelecionados.Contains("Selecionar Todos"))
            {
                grdDashboardUsuarios.cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().ToList().ForEach(x => x.cbCheckbox.IsChecked = true);
                AplicarFiltroSelecionadoAosItens(listaFiltrada);
                return;
            }
            List<string> listaSelecionados2 = grdDashboardUsuarios.cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Select(x => x.cbCheckbox.Content.ToString()).ToList();
            // Only rows whose Usuario equals a checked label remain. With no boxes checked the
            // result is empty, which takes the empty-list branch of
            // AplicarFiltroSelecionadoAosItens.
            var Lista = listaFiltrada.Where(x => listaSelecionados2.Contains(x.Usuario)).ToList();
            AplicarFiltroSelecionadoAosItens(Lista);
        }
        private void CarregarDataTableTarefas()
        {
            // Replaces ListaTarefas with the case tasks fetched over the configured connection,
            // and the dashboard methods below read that field.
            ListaTarefas = BLL.WorkFlowBO.GetTarefasCaso(App.ConfiguracaoCaseboard.Conexao);
        }
        private void CarregarDashboardDeTarefas()
        {
            // Looks up the entity shown as "Caso" and its "Modelo" attribute, then maps both to
            // their table and column names in App.Modelo so the models per case can be queried.
            EntidadePadrao entidadeCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModeloCaso = ModeloHelper.GetEntidade(App.Modelo, entidadeCaso.NomeNoCaseboard);
            AtributoPadrao attModelo = entidadeCaso.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo attModeloModelo = ModeloHelper.GetAtributoModelo(entidadeModeloCaso, attModelo.NomeNoCaseboard);

            var modelos = BLL.WorkFlowBO.GetModeloPorCaso(entidadeModeloCaso.NomeTabelaBanco, attModeloModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

            // The summary and task chart use only ListaTarefas, while the four calls that follow
            // share the one modelos result queried above.
            CarregarResumoDeTarefas();
            CarregarGraficoTarefas();
            CarregarGraficoTarefasNoPrazoAtual(modelos);
            CarregarGraficoPizzaTarefasAtuaisPorModelo(modelos);
            CarregarGraficoHistoricoTarefas(modelos);
            CarregarDadosTarefasPorModelo(modelos);
            // The search control is started with the same ListaTarefas that the summaries and
            // charts use.
            grdDashboardTarefas.InicializarControleDePesquisas(ListaTarefas);
        }
        private void CarregarResumoDeTarefas()
        {
            // Every count below considers only nodes of type TipoNode.Tarefa and ignores other
            // node types.
            grdDashboardTarefas.tbTotalDeTarefas.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Count().ToString();
            grdDashboardTarefas.tbTarefasPausadas.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Where(x => x.Status == StatusTarefa.Pausada).Count().ToString();
            // A task counts as started unless it is EmEspera or Cancelada. Both windows are
            // measured back from the current time, so the 7-day count is part of the 30-day count.
            // A task started 10 days ago counts in the 30-day total only.
            grdDashboardTarefas.tbTarefasIniciadasUltimos7Dias.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Where(x => x.Status != StatusTarefa.EmEspera && x.Status != StatusTarefa.Cancelada).Where(x => x.DataInicio >= DateTime.Now.AddDays(-7)).Count().ToString();
            grdDashboardTarefas.tbTarefasIniciadasUltimos30Dias.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Where(x => x.Status != StatusTarefa.EmEspera && x.Status != StatusTarefa.Cancelada).Where(x => x.DataInicio >= DateTime.Now.AddDays(-30)).Count().ToString();
            // Finalized counts include both Finalizada and FinalizadaComAtraso, and they are
            // windowed by DataFim instead of DataInicio.
            grdDashboardTarefas.tbTarefasFinalizadasUltimos7Dias.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Where(x => x.Status == StatusTarefa.Finalizada || x.Status == StatusTarefa.FinalizadaComAtraso).Where(x => x.DataFim >= DateTime.Now.AddDays(-7)).Count().ToString();
            grdDashboardTarefas.tbTarefasFinalizadasUltimos30Dias.Text = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa).Where(x => x.Status == StatusTarefa.Finalizada || x.Status == StatusTarefa.FinalizadaComAtraso).Where(x => x.DataFim >= DateTime.Now.AddDays(-30)).Count().ToString();
        }



        #endregion
    }
}
