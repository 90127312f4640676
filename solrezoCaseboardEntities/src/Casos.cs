/*
 * Plain data rows for dashboards and grids. Casos holds counts of cases in progress, near their
 * deadline, late and finished, keyed by month, model, team and user. CasosDataGrid is one grid row
 * per case; it formats its dates as text, turns its status into a translated label and exposes the
 * Gantt items of its case. CasosPorMes and CasosPorEncarregado hold single counts for charts. None
 * of these types raise change notifications, so a bound grid must be refreshed when values change.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class Casos
    {
        public int EmAndamento { get; set; }
        public int Vencendo { get; set; }
        public int Atrasadas { get; set; }
        public DateTime Mes { get; set; }
        public string Modelo { get; set; }
        public string Equipe { get; set; }
        public string Usuario { get; set; }
        public int Finalizados { get; set; }
    }

    public class CasosDataGrid
    {
        public string Nome { get; set; }
        public string Administrador { get; set; }
        public DateTime DataInicio { get; set; }
        public string _dataInicio { get { return DataInicio.ToString("G", System.Globalization.CultureInfo.CurrentCulture); } }
        public DateTime? DataFim { get; set; }
        /// <summary>
        /// Same format as _dataInicio, but the text is empty while DataFim is null.
        /// </summary>
        public string _dataFim {
            get 
            {
                if (DataFim.HasValue)
                    return DataFim.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture);
                else
                    return "";
            } }
        public DateTime DataFimPrevisto { get; set; }
        /// <summary>
        /// DataFimPrevisto is not nullable, so an unset value is shown as the minimum DateTime
        /// rather than as empty text.
        /// </summary>
        public string _dataFimPrevisto { get { return DataFimPrevisto.ToString("G", System.Globalization.CultureInfo.CurrentCulture); } }
        public double ProgressoCaso { get; set; }
        public CasoWorkFlow CasoWorkFlow { get; set; }
        public DadosFluxoCaso DadosFluxo { get; set; }
        public List<TarefaCaso> TarefasCaso { get; set; }
        public ObjetoViewModel GanttCaso { get; set; }
        /// <summary>
        /// Reads GanttCaso.TaskCollection on every get, so it throws NullReferenceException when
        /// GanttCaso has not been set.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ObjetoGantt> ItemsGantt { get { return GanttCaso.TaskCollection; } }
        public StatusCaso ConclusaoDoCaso { get; set; }
        /// <summary>
        /// Each listed StatusCaso maps to its own label key, and any other value gives an empty
        /// string.
        /// </summary>
        public string _conclusao { get {
                switch (this.ConclusaoDoCaso)
                {
                    case StatusCaso.EmDia: return Languages.Lang.Label("Dentro_do_Prazo");
                    case StatusCaso.Atrasado: return Languages.Lang.Label("Atrasado");
                    case StatusCaso.Cancelado: return Languages.Lang.Label("Cancelado");
                    case StatusCaso.Finalizado: return Languages.Lang.Label("Finalizado");
                    case StatusCaso.Pausado: return Languages.Lang.Label("Pausado");
                    case StatusCaso.Vencendo: return Languages.Lang.Label("Vencendo");
                    case StatusCaso.FinalizadoComAtraso: return Languages.Lang.Label("Finalizado_com_Atraso");
                    case StatusCaso.EmFinalizacao: return Languages.Lang.Label("Em_Finalizacao");
                    case StatusCaso.Arquivado: return Languages.Lang.Label("Arquivado");
                    default: return ""; 
                } } }
        /// <summary>
        /// Returns true only for EmDia, Atrasado, Pausado and Vencendo. Finalizado,
        /// FinalizadoComAtraso, EmFinalizacao, Cancelado and Arquivado all count as not in
        /// progress, and so does any other value.
        /// </summary>
        public bool ValidarAndamentoDoCaso() {
            if (this.ConclusaoDoCaso == StatusCaso.EmDia || this.ConclusaoDoCaso == StatusCaso.Atrasado || this.ConclusaoDoCaso == StatusCaso.Pausado || this.ConclusaoDoCaso == StatusCaso.Vencendo)
                return true;
            else
                return false;
        }
    }

    public class CasosPorMes 
    {
        public int Casos { get; set; }
        public DateTime Mes { get; set; }
    }

    public class CasosPorEncarregado
    {
        public string Nome { get; set; }
        public int Casos { get; set; }
    }
}
