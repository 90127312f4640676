/*
 * Holds one record with an ID, a timestamp and three text fields: description, user and team.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class HistoricoCaso
    {
        public int ID { get; set; }
        public DateTime DataHora { get; set; }
        public string Descricao { get; set; }
        public string Usuario { get; set; }
        public string Equipe { get; set; }
    }
}
