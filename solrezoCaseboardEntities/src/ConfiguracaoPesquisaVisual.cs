/*
 * Serializable record of one named entry with its Especificacao as raw bytes, an IDPasta
 * reference, Publico and Editavel flags, and creator and editor fields; only DataAlteracao is
 * nullable.
 */
using System;

namespace _solrezo.Caseboard.Entities
{

    [Serializable]
    public class ConfiguracaoPesquisaVisual
    {
        public int ID { get; set; }
        public int IDPasta { get; set; }
        public string Nome { get; set; }
        public byte[] Especificacao { get; set; }
        public bool Publico { get; set; }
        public bool Editavel { get; set; }

        //Dados para auditoria
        public DateTime DataCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public int IDUsuarioCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }
        public int IDUsuarioAlteracao { get; set; }
    }
}
