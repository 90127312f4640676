/*
 * Serializable Usuario and Senha pair tied to one TipoRedesSociais value in Ferramenta.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class CredencialRedeSocial
    {
        public TipoRedesSociais Ferramenta { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }
}
