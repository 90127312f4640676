using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Holds one monthly count for a named query. Mes stores the written month name and MesNumerico
    /// its number.
    /// </summary>
    [Serializable]
    public class HistoricoConsultaED
    {
        /// <summary>
        /// Database identifier of the history row.
        /// </summary>
        public int ID { get; set; }
        public int Ano { get; set; } //Ano que a consulta foi feita
        public string Mes { get; set; } //Mês na forma de extenso que a consulta foi feita
        public int MesNumerico { get; set; } //Mês na forma numérica que a consulta foi feita
        public string NomeConsulta { get; set; }
        public int Contagem { get; set; }
    }
}
