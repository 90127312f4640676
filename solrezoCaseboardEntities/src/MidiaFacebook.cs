/*
 * Serializable media item, the item type of PublicacaoFacebook.Midias; its content can be carried
 * as a URL, as raw bytes and as a Path string.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class MidiaFacebook
    {
        public string IDPublicacao { get; set; }
        public string DescricaoMidia { get; set; }
        public string UrlMidia { get; set; }
        public byte[] Midia { get; set; }
        public string Path { get; set; }
    }
}
