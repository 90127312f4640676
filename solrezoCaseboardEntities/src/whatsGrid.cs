using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A WhatsApp conversation summary row with its participants and messages.
    /// </summary>
    public class whatsGrid
    {
        /// <summary>
        /// Id interno
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Data da primeira mensagem
        /// </summary>
        public DateTime? first { get; set; }

        /// <summary>
        /// Data da última mensagem
        /// </summary>
        public DateTime? last { get; set; }

        /// <summary>
        /// Quantidade de participantes
        /// </summary>
        public int CntParticipants { get; set; }

        /// <summary>
        /// Quantidae de mensagens
        /// </summary>
        public int CntMessages { get; set; }

        /// <summary>
        /// Participantes (Telefones separados por ,)
        /// </summary>
        public string Participants { get; set; }

        /// <summary>
        /// Caminho da origem
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Id da conversa
        /// </summary>
        public string WhatsID { get; set; }

        /// <summary>
        /// Caminho da imagem do grupo
        /// </summary>
        public string Picture { get; set; }

        /// <summary>
        /// Nome do grupo
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Structured participant list. It has no initializer, so it is null until assigned.
        /// </summary>
        public List<WhatsAppParticipantes> Participantes { get; set; }

        /// <summary>
        /// Mensagens da conversa
        /// </summary>
        public List<WhatsAppMensagens> Mensagens { get; set; }
    }
}
