using System;
using System.Collections.Generic;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A contact recovered from a phone or an app. It can hold several numbers.
    /// </summary>
    public class ContatoExplorador
    {
        /// <summary>
        /// Id interno
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Nome do Contato
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Tipo
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Organizacao
        /// </summary>
        public string Organizacao { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        public string Emails { get; set; }

        /// <summary>
        /// Notas 
        /// </summary>
        public string Notas { get; set; }

        /// <summary>
        /// Endereço
        /// </summary>
        public string Endereco { get; set; }

        /// <summary>
        /// Group
        /// </summary>
        public string Grupo { get; set; }

        /// <summary>
        /// Apelido
        /// </summary>
        public string Apelido { get; set; }

        /// <summary>
        /// Número de telefone
        /// </summary>
        public string Numero { get; set; }

        /// <summary>
        /// Lista dos números de telefone se tiver mais de um
        /// </summary>
        public List<ContatoTelefones> Numeros { get; set; } = new();

        /// <summary>
        /// Data de criação
        /// </summary>
        public DateTime? DataCriacao { get; set; }

        /// <summary>
        /// Ultima Alteração
        /// </summary>
        public DateTime? UltimaAlteracao { get; set; }

        /// <summary>
        /// Ultimo Contato
        /// </summary>
        public DateTime? UltimoContato { get; set; }

        /// <summary>
        /// Caminho de Origem
        /// </summary>
        public string ArquivoOrigem { get; set; }

        /// <summary>
        /// Fonte de onde veio (Celular/ App)
        /// </summary>
        public string Origem { get; set; }

        /// <summary>
        /// Indica se tem Foto
        /// </summary>
        public string Foto { get; set; }

        /// <summary>
        /// FotoUrl and CaminhoFoto are separate fields, a URL and a local path.
        /// </summary>
        public string FotoUrl { get; set; }
        /// <summary>
        /// The contact's identifier in its source.
        /// </summary>
        public string Identificador { get; set; }
        public string CaminhoFoto { get; set; }
        /// <summary>
        /// The contact's status as text.
        /// </summary>
        public string Status { get; set; }
    }
}
