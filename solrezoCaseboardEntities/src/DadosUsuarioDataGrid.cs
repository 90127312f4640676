/*
 * Grid rows for a per-user summary. DadosUsuarioDataGrid holds the user's case and task counts by
 * state, plus the task history and finished-task lists shown on expanding the row.
 * HistoricoTarefasUsuario is one history entry, and it keeps its durations as ready-made strings.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class DadosUsuarioDataGrid
    {
        public String Nome { get; set; }
        public int Casos { get; set; }
        public int CasosEmAndamento { get; set; }
        public int TotalTarefas { get; set; }
        public int TarefasEmAndamento { get; set; }
        public int TarefasVencendo { get; set; }
        public int TarefasVencidas { get; set; }
        public int TarefasAgendadas { get; set; }

        public List<HistoricoTarefasUsuario> TarefasUsuario { get; set; }

        public List<ExecucaoTarefaDataGrid> TarefasConcluidas { get; set; }

        public double TempoDeExecucao { get; set; }
    }
    public class HistoricoTarefasUsuario
    {
        public String Caso { get; set; }
        public String Tarefa { get; set; }
        public DateTime DataInicio { get; set; }
        /// <summary>
        /// Null while the task has no end time.
        /// </summary>
        public DateTime? DataFim { get; set; }
        public String TempoDeExecucao { get; set; }
        public string TempoConclusao { get; set; }
        /// <summary>The task finished late (StatusTarefa.FinalizadaComAtraso).</summary>
        public bool Atrasada { get; set; }
    }
}
