using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A chat message shared by several apps, with its sender, its text, its attachment and its
    /// read state.
    /// </summary>
    public class ChatMensagens
    {
        /// <summary>
        /// Id interno
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Data da Mensagem
        /// </summary>
        public DateTime? Data { get; set; }

        /// <summary>
        /// Id do Participante
        /// </summary>      
        public string Participante { get; set; }

        /// <summary>
        /// Corpo da mensagem
        /// </summary>
        public string Texto { get; set; }

        /// <summary>
        /// Indica se a mensagem foi enviada
        /// true = enviée
        /// false = recebida
        /// </summary>
        public bool Enviada { get; set; }

        /// <summary>
        /// Indica se a mensagem foi lida
        /// </summary>
        public bool Lida { get; set; }

        /// <summary>
        /// Endereço do anexo
        /// </summary>
        public string Anexo { get; set; }

        /// <summary>
        /// Tipo do anexo do anexo
        /// </summary>
        public string TipoAnexo { get; set; }

        /// <summary>
        /// Contato do Explorador
        /// </summary>
        public ContatoExplorador Contato { get; set; }

        /// <summary>
        /// Tipo da Mensagem
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Url da Imagem
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Indica se a mensagem foi enviada ou recebida, usando em escolhas
        /// </summary>
        public string IsFromMe { get; set; }

        /// <summary>
        /// Campo interno
        /// </summary>
        public string Card { get; set; }

        /// <summary>
        /// Midia caminho
        /// </summary>
        public string Midia { get; set; }

        /// <summary>
        /// Id do contato que originou
        /// </summary>
        public string ContatoId { get; set; }

        /// <summary>
        /// Thumb, key and byteThumb carry the thumbnail as a path or text and as raw bytes.
        /// byteThumb is null when no bytes were loaded.
        /// </summary>
        public string Thumb { get; set; }
        public string key { get; set; }
        public byte[] byteThumb { get; set; }
    }
}
