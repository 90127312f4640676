using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A phone call record with its participants, date, duration, direction and status.
    /// </summary>
    public class LigacoesCelular
    {
        /// <summary>
        /// Id interno
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Telefone de Para
        /// </summary>
        public string DePara { get; set; }

        /// <summary>
        /// Participants as a list, which starts empty. Participantes below holds them as a single
        /// string.
        /// </summary>
        public List<string> ListaParticipantes { get; set; } = new();
        public string Participantes { get; set; }

        /// <summary>
        /// Data da ligação
        /// </summary>
        public DateTime? Data { get; set; }

        /// <summary>
        /// Duração da ligação
        /// </summary>
        public string Duracao { get; set; }

        /// <summary>
        /// Tipo da Ligação - Incoming,Outgoing ou Missed
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Status da Lighação - Atendida ou não atendida
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Caminho do arquivo de origem
        /// </summary>
        public string Origem { get; set; }

        /// <summary>
        /// Caminho do arquivo no celular
        /// </summary>
        public string ArquivoOrigem { get; set; }

        /// <summary>
        /// The raw number, kept apart from the linked contact. Contato is null when no contact is
        /// matched.
        /// </summary>
        public string numero { get; set; }
        public ContatoExplorador Contato { get; set; }
    }
}
