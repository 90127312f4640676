/*
 * Names a proxy table field with its type, the auxiliary table it comes through and a relation
 * type, all kept as strings.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class CampoProxy
    {
        public string NomeTabelaProxy { get; set; }
        public string NomeCampoProxy { get; set; }
        public string TipoCampoProxy { get; set; }
        public string IdTabelaAuxiliar { get; set; }
        public string TipoRelacao { get; set; }
    }
}
