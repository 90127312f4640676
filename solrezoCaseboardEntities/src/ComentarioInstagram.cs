/*
 * Serializable record of one Instagram comment, held in PublicacaoInstagram.Comentarios. Unlike
 * the Facebook comment, its date is a DateTime, which reads DateTime.MinValue when unset.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable()]
    public class ComentarioInstagram
    {
        public string IDPublicacao { get; set; }
        public string IDComentario { get; set; }
        public string IDInstagram { get; set; }
        public string Usuario { get; set; }
        public string Descricao { get; set; }
        public DateTime Data { get; set; }        
    }
}
