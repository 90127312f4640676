/*
 * Pairs a field of a main table, given by ID and name, with a field of a linked table, forming one
 * join condition for an auxiliary table.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyRelacaoTabelaAuxiliar
    {
        public string IdTabelaPrincipal { get; set; }
        public string NomeTabelaPrincipal { get; set; }
        public string NomeCampoTabelaPrincipal { get; set; }
        public string NomeTabelaLigada { get; set; }
        public string NomeCampoTabelaLigada { get; set; }
    }
}
