/*
 * Holds one record as public auto-properties with no logic; nothing ties its fields together, so
 * consistency between them is up to callers.
 */
using _solrezo.Caseboard.Entities;
using System;

namespace _solrezo.Caseboard.UI.Analise {
    public class CasosSolicitacao {
        public int id { get; set; }
        public int usuarioid { get; set; }
        public int usuarioidalteracao { get; set; }
        public bool executado { get; set; }
        public bool leitura { get; set; }
        public int idtarefa { get; set; }
        public int idcaso { get; set; }
        public int tipo { get; set; }
        /// <summary>
        /// Null here stays distinct from zero.
        /// </summary>
        public int? prazo { get; set; }
        public int? periodo { get; set; }
        public string solicitacao { get; set; }
        public DateTime datacriacao { get; set; }
        /// <summary>
        /// Non-nullable; an unset value is DateTime.MinValue, not null.
        /// </summary>
        public DateTime dataalteracao { get; set; }
    }
}
