/*
 * Serializable tweet record with no child lists. Tags are one Marcados string beside a separate
 * NumeroMarcados count, and nothing here keeps the two in step.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable()]
    public class PublicacaoTwitter
    {
        public string IDPublicacao { get; set; }
        public string IDTwitter { get; set; }
        public string Descricao { get; set; }
        public string UrlMidia { get; set; }
        public byte[] Midia { get; set; }
        public string Curtidas { get; set; }
        public string Retweet { get; set; }
        public string HashTags { get; set; }
        public string Marcados { get; set; }
        public int NumeroMarcados { get; set; }
        public string DataPublicacao { get; set; }
    }
}
