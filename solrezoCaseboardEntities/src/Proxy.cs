/*
 * Serializable Proxy record with audit fields. DataCriacao is a plain DateTime that reads
 * DateTime.MinValue when unset, while a nullable DataAlteracao lets a record carry no change date.
 */
using System;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class Proxy
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        public DateTime DataCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }

        public string ConfiguracaoPublica { get; set; }

        public string BuscaVisualPublica { get; set; }

        public string StatusConexao { get; set; }
    }
}
