/*
 * Serializable record of one Facebook comment, the item type of PublicacaoFacebook.Comentarios.
 * Its date is kept as a string, and its image both as a URL and as bytes.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class ComentarioFacebook
    {
        public string IDPublicacao { get; set; }
        public string IDFacebook { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string UrlImagem { get; set; }
        public string UrlVideo { get; set; }
        public byte[] Imagem { get; set; }
        public string DataComentario { get; set; }
    }
}
