/*
 * Serializable record of one like, the item type of PublicacaoFacebook.Curtidas, with the liker's
 * photo as a URL and as bytes.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class CurtidaFacebook
    {
        public string IDPublicacao { get; set; }
        public string IDFacebook { get; set; }
        public string Nome { get; set; }
        public string UrlFoto { get; set; }
        public byte[] Foto { get; set; }
    }
}
