/*
 * Binds a board object to a proxy table and to lists of attribute, primary-key, connection and
 * auxiliary-table bindings. The board object is an Entidade or a Ligacao held as object. The name
 * and GUID getters pick their source by type test and return an empty string for any other object,
 * including null. Each instance gets a 10-character ShortID in its constructor.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyItem
    {
        /// <summary>
        /// Cache filled on the first read of AtributosDiscriminadores.
        /// </summary>
        private List<AtributoModelo> _atributosDiscriminadores;

        public BindProxyItem()
        {
            ID = ShortID.Generate(10, false, false);
        }

        public object ObjetoBoard { get; set; }

        public string ID { get; set; }

        public string TabelaProxy { get; set; }

        public string NomeObjeto
        {
            get
            {
                if (ObjetoBoard is Entidade)
                    return ((Entidade)ObjetoBoard).EntidadeModelo.Nome;
                else if (ObjetoBoard is Ligacao)
                    return ((Ligacao)ObjetoBoard).LigacaoModelo.Nome;
                else
                    return "";
            }
        }

        /// <summary>
        /// For a Ligacao this gives the model name of its A endpoint. NomeEntidadeB below does the
        /// same for the B endpoint. An Entidade or any other object gives an empty string.
        /// </summary>
        public string NomeEntidadeA
        {
            get
            {
                if (ObjetoBoard is Ligacao)
                {
                    return ((Ligacao)ObjetoBoard).EntidadeA.EntidadeModelo.Nome;
                }
                else
                {
                    return "";
                }
            }
        }

        public string NomeEntidadeB
        {
            get
            {
                if (ObjetoBoard is Ligacao)
                {
                    return ((Ligacao)ObjetoBoard).EntidadeB.EntidadeModelo.Nome;
                }
                else
                {
                    return "";
                }
            }
        }

        public string ObjetoID
        {
            get
            {
                if (ObjetoBoard is Entidade)
                    return ((Entidade)ObjetoBoard).Guid;
                else if (ObjetoBoard is Ligacao)
                    return ((Ligacao)ObjetoBoard).Guid;
                else
                    return "";
            }
        }

        /// <summary>
        /// Computed once. The model attributes flagged Discriminador are cached, so pointing
        /// ObjetoBoard at another object later does not refresh them. If ObjetoBoard is neither an
        /// Entidade nor a Ligacao, the getter returns null, and the next read tries again.
        /// </summary>
        public List<AtributoModelo> AtributosDiscriminadores
        {
            get
            {
                if (_atributosDiscriminadores == null)
                {
                    if (ObjetoBoard is Entidade)
                        _atributosDiscriminadores = ((Entidade)ObjetoBoard).EntidadeModelo.Atributos.Where(ent => ent.Discriminador).ToList();
                    else if (ObjetoBoard is Ligacao)
                        _atributosDiscriminadores = ((Ligacao)ObjetoBoard).LigacaoModelo.Atributos.Where(ent => ent.Discriminador).ToList();
                }
                return _atributosDiscriminadores;
            }
        }

        public List<BindProxyFields> BindAtributos { get; set; } = new List<BindProxyFields>();

        public List<CampoProxy> BindChavePrimaria { get; set; } = new List<CampoProxy>();

        public List<BindProxyConnection> BindConnectionKeys { get; set; } = new List<BindProxyConnection>();

        public List<BindProxyConnectionDirect> BindConnectionKeysDirect { get; set; } = new List<BindProxyConnectionDirect>();

        public List<BindProxyTabelaAuxiliar> BindTabelasAuxiliares { get; set; } = new List<BindProxyTabelaAuxiliar>();

        public List<BindProxyTabelaAuxiliar> BindTabelasAuxiliaresVirtuais { get; set; } = new List<BindProxyTabelaAuxiliar>();
        /// <summary>
        /// Defaults to "-". No other value is assigned within this class.
        /// </summary>
        public string DirecaoLigacao { get; set; } = "-";
    }
}
