/*
 * Gantt chart data. ObjetoGantt is a tree node with a name, a case, a date range, a status and two
 * child collections. ObjetoViewModel exposes the top-level collection, which is either supplied by
 * the caller or built from the sample rows in GetDataSource. ItemSequencia links an item id to the
 * ids before and after it.
 */
using System;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.Entities
{
    public class ObjetoGantt
    {
        public String Nome { get; set; }
        public String Descricao { get; set; }
        public String Caso { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public StatusTarefa Status { get; set; }
        /// <summary>
        /// Each listed status maps to a label key, and any status without a case here yields an
        /// empty string.
        /// </summary>
        public string _statusTarefa {
            get
            {
                switch (this.Status)
                {
                    case StatusTarefa.EmEspera: return Languages.Lang.Label("Em_Espera");
                    case StatusTarefa.EmDia: return Languages.Lang.Label("Em_Dia");
                    case StatusTarefa.Atrasada: return Languages.Lang.Label("Atrasada");
                    case StatusTarefa.Cancelada: return Languages.Lang.Label("Cancelada");
                    case StatusTarefa.Finalizada: return Languages.Lang.Label("Finalizada");
                    case StatusTarefa.Pausada: return Languages.Lang.Label("Pausada");
                    case StatusTarefa.Vencendo: return Languages.Lang.Label("Vencendo");
                    case StatusTarefa.FinalizadaComAtraso: return Languages.Lang.Label("Finalizada_com_Atraso");

                }
                return "";
            }
        }
        /// <summary>
        /// Both collections start empty, so children can be added without a null check.
        /// GetDataSource fills only SubItems, and InLineItems is left empty there.
        /// </summary>
        public ObservableCollection<ObjetoGantt> SubItems { get; set; } = new ObservableCollection<ObjetoGantt>();
        public ObservableCollection<ObjetoGantt> InLineItems { get; set; } = new ObservableCollection<ObjetoGantt>();
    }

    public class ObjetoViewModel
    {
        public ObservableCollection<ObjetoGantt> TaskCollection { get; set; }
        /// <summary>
        /// The parameterless form fills TaskCollection with the built-in sample rows.
        /// </summary>
        public ObjetoViewModel()
        {
            this.TaskCollection = GetDataSource();
        }
        /// <summary>
        /// Stores the caller's collection reference itself, so items added through either reference
        /// show up in both.
        /// </summary>
        public ObjetoViewModel(ObservableCollection<ObjetoGantt> source)
        {
            this.TaskCollection = source;
        }
        /// <summary>
        /// Builds three top-level nodes that carry only a name and gives them four, four and five
        /// SubItems. Each node must be added before its index is used, because taskCollection[1]
        /// before the second Add would throw ArgumentOutOfRangeException. No row sets Status, so
        /// every row has the enum's default value and its label follows from that. The top-level
        /// nodes also leave DataInicio and DataFim at default(DateTime).
        /// </summary>
        private ObservableCollection<ObjetoGantt> GetDataSource()
        {
            ObservableCollection<ObjetoGantt> taskCollection = new ObservableCollection<ObjetoGantt>();

            taskCollection.Add(new ObjetoGantt()
            {
                Nome = "Ana Exemplo",
            });
            taskCollection[0].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Importar Dados",
                Caso = "Investigação Criminal",
                Descricao = "Realizar importação a partir de planilha do Excel contendo dados de investigados",
                DataInicio = new DateTime(2021, 10, 10),
                DataFim = new DateTime(2021, 10, 15),
            });
            taskCollection[0].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Montar Diagrama",
                Caso = "Caso de Inteligência",
                DataInicio = new DateTime(2021, 10, 12),
                DataFim = new DateTime(2021, 10, 16),
            });
            taskCollection[0].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Escolher Itens",
                Caso = "Caso de Fraude Fiscal",
                DataInicio = new DateTime(2021, 10, 15),
                DataFim = new DateTime(2021, 10, 17),
            });
            taskCollection[0].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Realizar Checkin",
                Caso = "Investigação Criminal",
                DataInicio = new DateTime(2021, 10, 29),
                DataFim = new DateTime(2021, 11, 02),
            });
            taskCollection.Add(new ObjetoGantt()
            {
                Nome = "Bruno Exemplo",
            });
            taskCollection[1].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Analizar Board",
                Caso = "Caso de Quebra de Sigilo Bancário",
                DataInicio = new DateTime(2021, 10, 11),
                DataFim = new DateTime(2021, 10, 19),
            });
            taskCollection[1].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Identificar Padrões",
                Caso = "Investigação Criminal",
                DataInicio = new DateTime(2021, 10, 12),
                DataFim = new DateTime(2021, 10, 14),
            });
            taskCollection[1].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Relatar",
                Caso = "Investigação Criminal",
                DataInicio = new DateTime(2021, 10, 13),
                DataFim = new DateTime(2021, 10, 20),
            });
            taskCollection[1].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Enviar Relatório",
                Caso = "Caso de Quebra de Sigilo Bancário",
                DataInicio = new DateTime(2021, 10, 19),
                DataFim = new DateTime(2021, 11, 30),
            });
            taskCollection.Add(new ObjetoGantt()
            {
                Nome = "Carla Exemplo",
            });
            taskCollection[2].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Receber Relatório",
                Caso = "Investigação Criminal",
                DataInicio = new DateTime(2021, 10, 10),
                DataFim = new DateTime(2021, 10, 15),
            });
            taskCollection[2].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Analizar Board",
                Caso = "Perícia Criminalística",
                DataInicio = new DateTime(2021, 10, 12),
                DataFim = new DateTime(2021, 10, 16),
            });
            // This row sets no Caso, so that property stays null.
            taskCollection[2].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Realizar Checkin",
                DataInicio = new DateTime(2021, 10, 14),
                DataFim = new DateTime(2021, 10, 18),
            });
            taskCollection[2].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Resgatar Log",
                Caso = "Perícia Criminalística",
                DataInicio = new DateTime(2021, 09, 16),
                DataFim = new DateTime(2021, 10, 28),
            });
            taskCollection[2].SubItems.Add(new ObjetoGantt()
            {
                Nome = "Exportar Registros",
                Caso = "Perícia Criminalística",
                DataInicio = new DateTime(2021, 10, 29),
                DataFim = new DateTime(2021, 11, 03),
            });

            return taskCollection;
        }
    }

    /// <summary>
    /// IdAnterior and IdPosterior are nullable, so an item can have no previous or next id.
    /// </summary>
    public class ItemSequencia
    {
        public int IdItem { get; set; }

        public int? IdAnterior { get; set; }

        public int? IdPosterior { get; set; }
    }
}
