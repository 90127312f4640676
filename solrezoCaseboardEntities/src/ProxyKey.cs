/*
 * Serializable key part naming a table, a field and a value.
 * ProxyIdentificador.RecriaHashtablePKProxy builds one from each Campo:Valor:Tabela entry but
 * never sets IdTabelaAuxiliar, so that property stays null unless assigned.
 */
using System;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class ProxyKey
    {
        private string _tabela;

        public string Tabela
        {
            get { return _tabela; }
            set { _tabela = value; }
        }

        private string _campo;

        public string Campo
        {
            get { return _campo; }
            set { _campo = value; }
        }

        private string _valor;

        public string Valor
        {
            get { return _valor; }
            set { _valor = value; }
        }

        /// <summary>The auxiliary table (BindProxyTabelaAuxiliar.IdTabelaParaSQL) the key field comes from, copied from its CampoProxy.</summary>
        public string IdTabelaAuxiliar { get; set; }
    }
}
