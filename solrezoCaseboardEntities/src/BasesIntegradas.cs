/*
 * Describes an integrated-base entry: its folder, name, specification bytes, and visibility, edit
 * and public visual-search flags. It also keeps creator and editor names, IDs and dates, and a
 * free-text connection status.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BasesIntegradas
    {
        public int ID { get; set; }
        public int IDPasta { get; set; }
        public string Nome { get; set; }
        public byte[] Especificacao { get; set; }
        public bool Publico { get; set; }
        public bool Editavel { get; set; }
        public bool PesquisaVisualPublica { get; set; }
        public DateTime DataCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public int UsuarioIDCriacao { get; set; }
        /// <summary>
        /// Nullable, so an entry that was never altered can carry no alteration date.
        /// </summary>
        public DateTime? DataAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }
        public int UsuarioIDAlteracao { get; set; }

        public string StatusConexao { get; set; }
    }
}
