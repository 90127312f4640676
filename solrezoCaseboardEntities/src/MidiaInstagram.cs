/*
 * Serializable media item, the item type of PublicacaoInstagram.Midias. Its content can be carried
 * as a URL, as ByteMidia bytes and as a Path string, and Tipo is free text.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable()]
    public class MidiaInstagram
    {
        public string IDMidia { get; set; }
        public string IDPublicacao { get; set; }
        public string IDInstagram { get; set; }
        public string Usuario { get; set; }
        public string Tipo { get; set; }
        public string UrlMidia { get; set; }
        public byte[] ByteMidia { get; set; }
        public string Path { get; set; }
    }
}
