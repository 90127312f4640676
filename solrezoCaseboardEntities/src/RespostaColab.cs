/*
 * Records one reply to a collaboration request: request and replying-user IDs, the reply text, a
 * read flag and creation time.
 */
using _solrezo.Languages;
using System;

namespace _solrezo.Caseboard.Entities
{
    public class RespostaColab
    {
        public int ID { get; set; }
        public int RequisicaoID { get; set; }
        public int UsuarioRespostaID { get; set; }
        public string Resposta { get; set; }
        public bool Leitura { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
