/*
 * Serializable Instagram profile aggregate with scalar profile data, the profile photo as a URL
 * and as bytes, and lists of followers, followed profiles and posts. All three lists start empty,
 * and PerfilSeguidores and PerfilSeguindo nest further PerfilInstagram objects.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class PerfilInstagram
    {
        public string InstagramID { get; set; }
        public string Nome { get; set; }
        public string Usuario { get; set; }
        public bool Privado { get; set; }
        public bool Alvo { get; set; }
        public string Biografia { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string LinkExterno { get; set; }
        public string LinkComTema { get; set; }
        /// <summary>
        /// These counts are ints that read 0 when unset, while NumeroPublicacoes below is a string.
        /// </summary>
        public int NumeroSeguidores { get; set; }
        public int NumeroSeguindo { get; set; }
        public string UrlFotoPerfil { get; set; }
        public byte[] FotoPerfil { get; set; }
        public string Localizacao { get; set; }
        public string NumeroPublicacoes { get; set; }

        public List<PerfilInstagram> PerfilSeguidores { get; set; } = new List<PerfilInstagram>();
        public List<PerfilInstagram> PerfilSeguindo { get; set; } = new List<PerfilInstagram>();
        public List<PublicacaoInstagram> Publicacoes { get; set; } = new List<PublicacaoInstagram>();
    }
}
