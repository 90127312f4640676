/*
 * Describes an auxiliary table joined to a main table, with its join type and a list of field
 * relations.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyTabelaAuxiliar
    {
        public string IdTabelaPrincipal { get; set; }
        public string NomeTabela { get; set; }
        public string TipoJoin { get; set; }
        /// <summary>
        /// Each instance gets a fresh 10-character ShortID when it is created.
        /// </summary>
        public string IdTabelaParaSQL { get; set; } = UTILS.ShortID.Generate(10, false, false);

        public List<BindProxyRelacaoTabelaAuxiliar> ChavesConexao { get; set; } = new List<BindProxyRelacaoTabelaAuxiliar>();
    }
}
