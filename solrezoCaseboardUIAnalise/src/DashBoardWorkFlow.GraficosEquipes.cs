/*
 * Turns a table of task-assignment rows into bar-chart data for the workflow dashboard and fills
 * its filter combo boxes. Each chart method groups the rows by "equipeid" or "usuarioid" and
 * counts cases or tasks per status, matching the rows' case and task ids against either a status
 * table from WorkFlowBO or the in-memory ListaTarefas. Every method then binds one list to several
 * chart series that differ only in their Y binding path. Team and user names are looked up in
 * ListaDeEquipes and ListaDeUsuarios, which must already be loaded; an id with no match gets a
 * null name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        #region Gráfico

        /// <summary>
        /// Builds one Casos entry per team, so each team becomes one X category on the three case
        /// charts.
        /// </summary>
        private void CarregarGraficoCasosPorEquipe(DataTable tarefasUsuarios)
        {
            var casosPorEquipe = new List<Entities.Casos>();
            var tarefasPorEquipe = new Dictionary<int, IEnumerable<IGrouping<int, DataRow>>>();
            // Convert.ToInt32 throws on a DBNull "equipeid", so every row needs a team id; the
            // GroupBy keys are distinct, which keeps the Dictionary.Add below from hitting a
            // duplicate key.
            foreach (var equipeGroup in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["equipeid"])))
            {
                // The inner grouping by "id_caso" is deferred, so it is re-evaluated each time
                // GetCasosPorStatus walks it, once per status.
                tarefasPorEquipe.Add(equipeGroup.Key, equipeGroup.GroupBy(z => Convert.ToInt32(z["id_caso"])));
            }
            // The status table is read once per call and shared by every team and all three status
            // counts.
            var statusCasos = WorkFlowBO.GetTabelaStatusCaso(App.ConfiguracaoCaseboard.Conexao);

            foreach (var item in tarefasPorEquipe)
            {
                var caso = new Entities.Casos
                {
                    Equipe = ListaDeEquipes.Where(x => x.IdBanco == item.Key).Select(x => x.Nome).FirstOrDefault(),
                    EmAndamento = GetCasosPorStatus(item.Value, statusCasos, Entities.StatusCaso.EmDia),
                    Vencendo = GetCasosPorStatus(item.Value, statusCasos, Entities.StatusCaso.Vencendo),
                    Atrasadas = GetCasosPorStatus(item.Value, statusCasos, Entities.StatusCaso.Atrasado),
                };
                casosPorEquipe.Add(caso);
            }

            // All three series share casosPorEquipe and differ only in YBindingPath and label; a
            // name change on Casos must be mirrored in these binding path strings.
            grdDashboardUsuarios.grfCasosPorEquipeAtualIniciadas.ItemsSource = casosPorEquipe;
            grdDashboardUsuarios.grfCasosPorEquipeAtualIniciadas.Label = Lang.Label("Em_Andamento");
            grdDashboardUsuarios.grfCasosPorEquipeAtualIniciadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfCasosPorEquipeAtualIniciadas.YBindingPath = "EmAndamento";

            grdDashboardUsuarios.grfCasosPorEquipeAtualFinalizadas.ItemsSource = casosPorEquipe;
            grdDashboardUsuarios.grfCasosPorEquipeAtualFinalizadas.Label = Lang.Label("Vencendo");
            grdDashboardUsuarios.grfCasosPorEquipeAtualFinalizadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfCasosPorEquipeAtualFinalizadas.YBindingPath = "Vencendo";

            grdDashboardUsuarios.grfCasosPorEquipeAtualAtrasadas.ItemsSource = casosPorEquipe;
            grdDashboardUsuarios.grfCasosPorEquipeAtualAtrasadas.Label = Lang.Label("Atrasados");
            grdDashboardUsuarios.grfCasosPorEquipeAtualAtrasadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfCasosPorEquipeAtualAtrasadas.YBindingPath = "Atrasadas";
        }

        /// <summary>
        /// Counts the rows of statusCasos whose "status" equals the enum's integer value and whose
        /// "idcaso" appears as "id_caso" in any of the team's groups. For example, a team holding
        /// cases 5 and 9 and a status table with (5, Vencendo), (9, EmDia), (12, Vencendo) gives 1
        /// for Vencendo. Rows of the status table are counted, so two rows for the same case with
        /// the same status count twice. Every status row scans all of the team's rows.
        /// </summary>
        private int GetCasosPorStatus(IEnumerable<IGrouping<int, DataRow>> value, DataTable statusCasos, Entities.StatusCaso status)
        {
            return statusCasos.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == Convert.ToInt32(status) && value.Where(t => t.FirstOrDefault(c => Convert.ToInt32(c["id_caso"]) == Convert.ToInt32(dr["idcaso"])) != null).Count() != 0 ).Count();
        }

        /// <summary>
        /// Counts tasks rather than cases per team, feeding the three task charts the same way the
        /// case charts are fed.
        /// </summary>
        private void CarregarGraficoTarefasPorEquipe(DataTable tarefasUsuarios)
        {
            var tarefasPorEquipe = new List<Tarefas>();
            var equipeTarefaCaso = new Dictionary<int, IEnumerable<(int, int)>>();
            foreach (var equipeGroup in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["equipeid"])))
            {
                // Holds the team's distinct (case id, task id) pairs in order of first appearance.
                var combined = new List<(int, int)>();
                foreach (var item in equipeGroup)
                {
                    var casoid = Convert.ToInt32(item["id_caso"]);
                    var tarefaid = Convert.ToInt32(item["id_tarefa"]);
                    // Without this check, a task that shows up on several rows for the same team,
                    // such as one row per assigned user, would be counted once per row.
                    if (!combined.Contains((casoid, tarefaid)))
                    {
                        combined.Add((casoid, tarefaid));
                    }
                }

                equipeTarefaCaso.Add(equipeGroup.Key, combined);
            }

            foreach (var item in equipeTarefaCaso)
            {
                // One Tarefas entry per team; Usuario stays unset because these charts bind X to
                // "Equipe".
                var tarefa = new Tarefas
                {
                    Equipe = ListaDeEquipes.Where(x => x.IdBanco == item.Key).Select(x => x.Nome).FirstOrDefault(),
                    EmAndamento = GetTarefasPorStatus(item.Value, Entities.StatusTarefa.EmDia),
                    Vencendo = GetTarefasPorStatus(item.Value, Entities.StatusTarefa.Vencendo),
                    Atrasadas = GetTarefasPorStatus(item.Value, Entities.StatusTarefa.Atrasada),
                };
                tarefasPorEquipe.Add(tarefa);
            }

            grdDashboardUsuarios.grfTarefasPorEquipeAtualIniciadas.ItemsSource = tarefasPorEquipe;
            grdDashboardUsuarios.grfTarefasPorEquipeAtualIniciadas.Label = Lang.Label("Em_Andamento");
            grdDashboardUsuarios.grfTarefasPorEquipeAtualIniciadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfTarefasPorEquipeAtualIniciadas.YBindingPath = "EmAndamento";

            grdDashboardUsuarios.grfTarefasPorEquipeAtualFinalizadas.ItemsSource = tarefasPorEquipe;
            grdDashboardUsuarios.grfTarefasPorEquipeAtualFinalizadas.Label = Lang.Label("Vencendo");
            grdDashboardUsuarios.grfTarefasPorEquipeAtualFinalizadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfTarefasPorEquipeAtualFinalizadas.YBindingPath = "Vencendo";

            grdDashboardUsuarios.grfTarefasPorEquipeAtualAtrasadas.ItemsSource = tarefasPorEquipe;
            grdDashboardUsuarios.grfTarefasPorEquipeAtualAtrasadas.Label = Lang.Label("Atrasadas");
            grdDashboardUsuarios.grfTarefasPorEquipeAtualAtrasadas.XBindingPath = "Equipe";
            grdDashboardUsuarios.grfTarefasPorEquipeAtualAtrasadas.YBindingPath = "Atrasadas";
        }

        /// <summary>
        /// Walks the pairs and adds 1 for each one that has a matching node in ListaTarefas of type
        /// Tarefa with the given status. FirstOrDefault caps each pair at one hit, so the result is
        /// at most the number of pairs. For example, pairs (5,1), (5,2), (9,1) where only (5,2) is
        /// Atrasada give 1 for Atrasada. An empty pair list gives 0.
        /// </summary>
        private int GetTarefasPorStatus(IEnumerable<(int, int)> value, Entities.StatusTarefa status)
        {
            int retorno = 0;
            foreach (var item in value)
            {
                var tarefa = ListaTarefas.Where(t => t.Tipo == TipoNode.Tarefa && t.Status == status).FirstOrDefault(t => t.IdCaso == item.Item1 && t.IdTarefa == item.Item2);

                if (tarefa != null)
                {
                    retorno++;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Builds one Tarefas entry per user found in the rows and feeds four series, the three
        /// statuses plus Pausadas.
        /// </summary>
        private void CarregarGraficosTarefasPorUsuario(DataTable tarefasUsuarios)
        {
            var tarefasPorUsuario = new List<Tarefas>();
            foreach (var usuarioGroup in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["usuarioid"])))
            {
                var tarefa = new Tarefas
                {
                    Usuario = ListaDeUsuarios.Where(x => x.UsuarioID == usuarioGroup.Key).Select(x => x.NomeCompleto).FirstOrDefault(),
                    EmAndamento = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmDia).Select(t => usuarioGroup.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x).Count(),
                    Vencendo = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.Vencendo).Select(t => usuarioGroup.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x).Count(),
                    Atrasadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.Atrasada).Select(t => usuarioGroup.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x).Count(),
                    Pausadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.Pausada).Select(t => usuarioGroup.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Where(x => x).Count(),
                };
                tarefasPorUsuario.Add(tarefa);
            }

            grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.ItemsSource = tarefasPorUsuario;
            // Of the four charts, only this one also gets the list in its Tag.
            grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.Tag = tarefasPorUsuario;
            grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.XBindingPath = "Usuario";
            grdDashboardUsuarios.grfTarefasEmAndamentoPorUsuario.YBindingPath = "EmAndamento";

            grdDashboardUsuarios.grfTarefasVencendoPorUsuario.ItemsSource = tarefasPorUsuario;
            grdDashboardUsuarios.grfTarefasVencendoPorUsuario.XBindingPath = "Usuario";
            grdDashboardUsuarios.grfTarefasVencendoPorUsuario.YBindingPath = "Vencendo";

            grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.ItemsSource = tarefasPorUsuario;
            grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.XBindingPath = "Usuario";
            grdDashboardUsuarios.grfTarefasAtrasadasPorUsuario.YBindingPath = "Atrasadas";

            //Pausadas
            grdDashboardUsuarios.grfTarefasPausadasPorUsuario.ItemsSource = tarefasPorUsuario;
            grdDashboardUsuarios.grfTarefasPausadasPorUsuario.XBindingPath = "Usuario";
            grdDashboardUsuarios.grfTarefasPausadasPorUsuario.YBindingPath = "Pausadas";
        }
        #endregion

        #region Preencher Filtros
        /// <summary>
        /// Every entry keeps its FiltroTarefasPorUsuario value in Tag, so the selected filter is
        /// read from the item's Tag and not from its translated text.
        /// </summary>
        private void PreencherFiltrosTarefasPorUsuario()
        {
            var lista = new List<ComboBoxItem>();

            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Todas_as_Tarefas"),
                Tag = FiltroTarefasPorUsuario.TodasAsTarefas,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Tarefas_em_Andamento"),
                Tag = FiltroTarefasPorUsuario.Atuais,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Tarefas_Concluidas_Dentro_do_Prazo"),
                Tag = FiltroTarefasPorUsuario.ConcluidasDentroDoPrazo,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Tarefas_Concluidas_Fora_do_Prazo"),
                Tag = FiltroTarefasPorUsuario.ConcluidasForaDoPrazo,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Tarefas_Vencidas"),
                Tag = FiltroTarefasPorUsuario.Atrasadas,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Tarefas_Pausadas"),
                Tag = FiltroTarefasPorUsuario.Pausadas,
            });

            // Index 0 is "all tasks"; setting SelectedIndex after ItemsSource can raise any
            // SelectionChanged handler attached to the combo.
            grdDashboardTarefas.cbFiltrosTarefas.ItemsSource = lista;
            grdDashboardTarefas.cbFiltrosTarefas.SelectedIndex = 0;
        }

        /// <summary>
        /// Same pattern for the internal/external user filter, with FiltroUsuarios values in Tag
        /// and "all users" at index 0.
        /// </summary>
        private void PreencherFiltrosUsuario()
        {
            var lista = new List<ComboBoxItem>();
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Todos_os_Usuarios"),
                Tag = FiltroUsuarios.TodosOsUsuarios,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Somente_Internos"),
                Tag = FiltroUsuarios.SomenteInternos,
            });
            lista.Add(new ComboBoxItem()
            {
                Content = Lang.Label("Somente_Externos"),
                Tag = FiltroUsuarios.SomenteExternos,
            });
            grdDashboardTarefas.cbFiltrosUsuarios.ItemsSource = lista;
            grdDashboardTarefas.cbFiltrosUsuarios.SelectedIndex = 0;
        }

        private void PreencherFiltroComNomeDosUsuarios()
        {
            var lusuarios = new List<UCCheckBoxItem>() { new UCCheckBoxItem("Selecionar Todos") };
            // Names are used as given, so two users with the same full name produce two identical
            // entries.
            lusuarios.AddRange(ListaDeUsuarios.Select(x => x.NomeCompleto).Select(x => new UCCheckBoxItem(x)).ToList());

            // The handlers are attached to every entry, the select-all one included, before any
            // box is checked, so the checking below already reaches CbCheckbox_Checked.
            foreach (var item in lusuarios)
            {
                item.cbCheckbox.Checked += CbCheckbox_Checked;
                item.cbCheckbox.Unchecked += CbCheckbox_Unchecked;
            }
            // The list always holds the select-all entry, so FirstOrDefault finds it here and
            // checking it raises its Checked event once the items are bound.
            grdDashboardUsuarios.cbFiltroUsuario.ItemsSource = lusuarios;
            (grdDashboardUsuarios.cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().FirstOrDefault()!.cbCheckbox).IsChecked = true;
        }
    }
    #endregion
}
