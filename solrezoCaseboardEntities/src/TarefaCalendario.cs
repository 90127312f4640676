/*
 * Wraps a TarefaCaso as a calendar item; every derived property reads TarefaCaso on each access,
 * so nothing is cached and the item follows the current task. Status becomes a localised label, a
 * missing end date is filled in, and the status picks the display brush. TarefaCaso must be set
 * before any of these properties is read, or they throw NullReferenceException.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    public class TarefaCalendario
    {
        /// <summary>
        /// Plain public field with no link to TarefaCaso; whoever builds the item must set it.
        /// </summary>
        public bool IsAllDay;

        public string Nome
        {
            get
            {
                return TarefaCaso.Nome;
            }
        }

        public string Caso
        {
            get
            {
                return TarefaCaso.Caso;
            }
        }

        public string Descricao
        {
            get
            {
                return TarefaCaso.Descricao;
            }
        }

        /// <summary>
        /// Turns the task status into display text through Lang.Label keys; each of the nine
        /// StatusTarefa values has its own key.
        /// </summary>
        public string Status
        {
            get
            {
                switch (TarefaCaso.Status)
                {
                    case StatusTarefa.EmEspera:
                        return Lang.Label("Em_Espera");

                    case StatusTarefa.EmDia:
                        return Lang.Label("Em_Dia");

                    case StatusTarefa.Atrasada:
                        return Lang.Label("Atrasada");

                    case StatusTarefa.Cancelada:
                        return Lang.Label("Cancelada");

                    case StatusTarefa.Finalizada:
                        return Lang.Label("Finalizada");

                    case StatusTarefa.Pausada:
                        return Lang.Label("Pausada");

                    case StatusTarefa.Vencendo:
                        return Lang.Label("Vencendo");

                    case StatusTarefa.EmEsperaGateway:
                        return Lang.Label("Em_Espera_Por_Gateway");

                    case StatusTarefa.FinalizadaComAtraso:
                        return Lang.Label("Finalizada_com_Atraso");

                    // Any value outside StatusTarefa, such as one cast from a stored int, gives an
                    // empty string.
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Tipo and TipoEquipe pass through TarefaCaso's underscored text properties.
        /// </summary>
        public string Tipo
        {
            get
            {
                return TarefaCaso._tipo;
            }
        }

        public string TipoEquipe
        {
            get
            {
                return TarefaCaso._tipoEquipe;
            }
        }

        /// <summary>
        /// Requires TarefaCaso.DataInicio to have a value; if it is null, .Value throws
        /// InvalidOperationException.
        /// </summary>
        public DateTime DataInicio
        {
            get
            {
                return TarefaCaso.DataInicio.Value;
            }
        }

        /// <summary>
        /// Prefers the real end date; when there is none, a late task ends now, so it stretches to
        /// the current time, and any other task ends at its planned date, which may itself be null.
        /// For example, an Atrasada task with no DataFim returns DateTime.Now, while an EmDia task
        /// returns DataFimPrevisto.
        /// </summary>
        public DateTime? DataFim
        {
            get
            {
                if (TarefaCaso.DataFim == null)
                {
                    if (TarefaCaso.Status == StatusTarefa.Atrasada)
                    {
                        return DateTime.Now;
                    }
                    else
                    {
                        return TarefaCaso.DataFimPrevisto;
                    }
                }
                else
                {
                    return TarefaCaso.DataFim;
                }
            }
        }
        /// <summary>
        /// Picks the colour by status, checked in order; each read builds a new brush from a hex
        /// string, except Cancelada and the fallback, which return shared Brushes instances.
        /// </summary>
        public Brush CorTarefa
        {
            get
            {
                if (TarefaCaso.Status == StatusTarefa.EmEspera)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#d9d9d9");
                }
                if (TarefaCaso.Status == StatusTarefa.Finalizada ||
                    TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#abecca");
                }
                else if (TarefaCaso.Status == StatusTarefa.EmDia)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#75baec");
                }
                else if (TarefaCaso.Status == StatusTarefa.Atrasada)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#fdcbcc");
                }
                else if (TarefaCaso.Status == StatusTarefa.Vencendo)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffecb2");
                }
                else if (TarefaCaso.Status == StatusTarefa.Pausada)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#6c7c96");
                }
                else if (TarefaCaso.Status == StatusTarefa.Cancelada)
                {
                    return Brushes.Tomato;
                }
                else
                {
                    // Reached by EmEsperaGateway and any value outside the enum.
                    return Brushes.Gray;
                }
            }
        }

        /// <summary>
        /// Not derived from the task; set and read by callers.
        /// </summary>
        public SolidColorBrush CorFiltro { get; set; }

        /// <summary>
        /// The wrapped task every other property reads; null until assigned.
        /// </summary>
        public TarefaCaso TarefaCaso { get; set; }
    }
}
