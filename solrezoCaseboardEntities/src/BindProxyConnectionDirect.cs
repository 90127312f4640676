/*
 * Describes a direct join between entities A and B, each given by entity ID, bind ID and table. It
 * also keeps a list of key pairs matching A's field to B's field.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyConnectionDirect
    {
        public string entidadeAID { get; set; }
        public string IdBindEntidadeA { get; set; }
        public string TabelaEntidadeA { get; set; }
        public string entidadeBID { get; set; }
        public string IdBindEntidadeB { get; set; }
        public string TabelaEntidadeB { get; set; }

        public List<BindProxyConnectionKeyDirect> ConnectionKeysDirect { get; set; } = new List<BindProxyConnectionKeyDirect>();
    }

    [Serializable]
    public class BindProxyConnectionKeyDirect
    {
        /// <summary>
        /// These have no initializer and start null, so both must be assigned before their
        /// properties are read.
        /// </summary>
        public CampoProxy CampoEntidadeA { get; set; }
        public CampoProxy CampoEntidadeB { get; set; }
    }
}
