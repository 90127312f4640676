/*
 * Plain data records for dashboards and grids of task indicators: monthly task counts by status,
 * per-task summaries with execution and case-history rows, and single-task details. The history
 * row derives display strings for its dates through StringHelper.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class Tarefas
    {
        public int EmAndamento { get; set; }
        public int Finalizadas { get; set; }
        public int Vencendo { get; set; }
        public int Atrasadas { get; set; }
        public int Pausadas { get; set; }
        public DateTime Mes { get; set; }
        public string Modelo { get; set; }
        public string Equipe { get; set; }
        public string Usuario { get; set; }
    }

    public class TarefaDataGrid
    {
        public string Nome { get; set; }
        public string PrazoAtual { get; set; }
        public string TempoMedioExecucao { get; set; }
        public int  Execucoes { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so callers can add rows or bind a grid without
        /// a null check.
        /// </summary>
        public List<ExecucaoTarefaDataGrid> Execucao { get; set; } = new List<ExecucaoTarefaDataGrid>();
        public List<HistoricoExecucaoTarefaDataGrid> Casos { get; set; } = new List<HistoricoExecucaoTarefaDataGrid>();
    }

    public class ExecucaoTarefaDataGrid
    {
        public int Item { get; set; }
        public double DentroDoPrazo { get; set; }
        public double Atrasos { get; set; }
    }

    public class HistoricoExecucaoTarefaDataGrid
    {
        public TarefaCaso TarefaCaso { get; set; }
        public string Caso { get; set; }
        public string Usuario { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        /// <summary>
        /// Recomputed on every read from DataInicio, so it always matches the stored date.
        /// </summary>
        public string _dataInicio => StringHelper.GetStringData(DataInicio);
        /// <summary>
        /// An execution with no DataFim shows as an empty string instead of a formatted date.
        /// </summary>
        public string _dataFim => DataFim.HasValue ? StringHelper.GetStringData(DataFim.Value) : "";
        public string TempoExecucao { get; set; }
        public string Conclusao { get; set; }
    }

    public class DadosTarefaDataGrid
    {
        public string Nome { get; set; }
        public DateTime DataInicio { get; set; } 
        public DateTime PrevisaoTermino { get; set; } 
        public string Responsavel { get; set; }
        public string Observacao { get; set; }
    }
}
