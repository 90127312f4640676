/*
 * Holds one record as public auto-properties without logic; every integer field defaults to zero
 * when unset.
 */
using _solrezo.Caseboard.Entities;
using System;

namespace _solrezo.Caseboard.UI.Analise {
    public class CasosNotificacao {
        public int id { get; set; }
        public int usuarioid { get; set; }
        public int idtarefa { get; set; }
        public int idcaso { get; set; }
        public int tipo { get; set; }
        public string descricao { get; set; }
        public DateTime datahora { get; set; }
        /// <summary>
        /// The only nullable field, so it alone can stay null.
        /// </summary>
        public DateTime? datahoraleitura { get; set; }
    }
}
