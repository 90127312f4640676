/*
 * Serializable Facebook profile aggregate: scalar profile fields, both URL and byte forms of the
 * cover and profile photos, and child lists of posts, jobs, schooling, places, family and related
 * profiles. Every list property starts as an empty list, so callers can Add at once; a list is
 * null only if a setter assigns null. Amigos and Seguidores hold further PerfilFacebook objects,
 * so profiles nest inside profiles.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class PerfilFacebook
    {
        public string IDFacebook { get; set; }
        public string Usuario { get; set; }
        public string Nome { get; set; }
        public string Biografia { get; set; }
        public bool Alvo { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Genero { get; set; }
        public string DataNascimento { get; set; }
        public string Idiomas { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Relacionamento { get; set; }
        public string UrlFotoCapa { get; set; }
        public string UrlFotoPerfil { get; set; }
        public byte[] FotoCapa { get; set; }
        public byte[] FotoPerfil { get; set; }
        public string Interesses { get; set; }
        public string Religiao { get; set; }
        public string PreferenciaPolitica { get; set; }
        /// <summary>
        /// A string, not a number, so the count stays exactly as supplied and must be parsed before
        /// any arithmetic.
        /// </summary>
        public string NumeroSeguidores { get; set; }
        public string Apelidos { get; set; }
        public string Sites { get; set; }
        public List<PublicacaoFacebook> Publicacoes { get; set; } = new List<PublicacaoFacebook>();
        public List<Trabalho> OndeTrabalhou { get; set; } = new List<Trabalho>();
        public List<Educacao> OndeEstudou { get; set; } = new List<Educacao>();
        public List<LocalOndeMorou> LocaisOndeMorou { get; set; } = new List<LocalOndeMorou>();
        public List<MembroFamilia> MembrosFamilia { get; set; } = new List<MembroFamilia>();
        public List<PerfilFacebook> Amigos { get; set; } = new List<PerfilFacebook>();
        public List<PerfilFacebook> Seguidores { get; set; } = new List<PerfilFacebook>();
    }
}
