/*
 * Serializable Twitter profile with its cover and profile photos kept as URLs and bytes, and a
 * Publicacoes list that starts empty. The follower and following counts are strings, not numbers.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class PerfilTwitter
    {
        public string IDTwitter { get; set; }
        public string Nome { get; set; }
        public bool Alvo { get; set; }
        public string Biografia { get; set; }
        public string Site { get; set; }
        public string Localizacao { get; set; }
        public string UrlFotoCapa { get; set; }
        public string UrlFotoPerfil { get; set; }
        public byte[] FotoCapa { get; set; }
        public byte[] FotoPerfil { get; set; }
        public string NumeroSeguidores { get; set; }
        public string NumeroSeguindo { get; set; }
        public List<PublicacaoTwitter> Publicacoes { get; set; } = new List<PublicacaoTwitter>();
    }
}
