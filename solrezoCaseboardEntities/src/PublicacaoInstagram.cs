/*
 * Serializable Instagram post aggregate with comments, media, likes and tags in lists that start
 * empty, so items can be added at once. Unlike PublicacaoFacebook, NumeroLikes is an int and
 * DataPublicacao is a DateTime, which read 0 and DateTime.MinValue when unset.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class PublicacaoInstagram
    {
        public string IDPublicacao { get; set; }
        public string IDInstagram { get; set; }
        public string Usuario { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }
        public string Localizacao { get; set; }
        public string TipoDePublicacao { get; set; }
        public string TipoDeMidia { get; set; }
        public int NumeroLikes { get; set; }
        public string HashTags { get; set; }
        public DateTime DataPublicacao { get; set; }

        public List<ComentarioInstagram> Comentarios { get; set; } = new List<ComentarioInstagram>();
        public List<MidiaInstagram> Midias { get; set; } = new List<MidiaInstagram>();
        public List<CurtidaInstagram> Curtidas { get; set; } = new List<CurtidaInstagram>();
        public List<MarcadoInstagram> Marcados { get; set; } = new List<MarcadoInstagram>();

    }
}
