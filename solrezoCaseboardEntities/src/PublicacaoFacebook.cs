/*
 * Serializable Facebook post aggregate whose likes, media, comments and tags live in lists that
 * start empty. Repost is a flag kept beside IDRepost, and the like count and the date are strings.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class PublicacaoFacebook
    {
        public string IDPublicacao { get; set; }
        public string IDFacebook { get; set; }
        public string Descricao { get; set; }
        public bool Repost { get; set; }
        public string IDRepost { get; set; }
        public string NumeroCurtidas { get; set; }
        public string DataPublicacao { get; set; }
        public List<CurtidaFacebook> Curtidas { get; set; } = new List<CurtidaFacebook>();
        public List<MidiaFacebook> Midias { get; set; } = new List<MidiaFacebook>();
        public List<ComentarioFacebook> Comentarios { get; set; } = new List<ComentarioFacebook>();
        public List<MarcadoFacebook> Marcados { get; set; } = new List<MarcadoFacebook>();
    }
}
