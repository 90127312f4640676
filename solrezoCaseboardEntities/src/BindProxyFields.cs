/*
 * Maps one proxy field to a named caseboard attribute, with an optional date-time format string.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyFields
    {
        public CampoProxy CampoProxy { get; set; } = new CampoProxy();
        public string NomeAtributoCaseboard { get; set; }
        public string FormatoDataHora { get; set; }
    }
}
