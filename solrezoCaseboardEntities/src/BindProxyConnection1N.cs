/*
 * Describes a linked entity by entity ID, bind ID and table, together with the field pairs that
 * join it. Each pair matches a linking field to a field of the linked entity.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindProxyConnection
    {
        public string entidadeLigadaID { get; set; }
        public string IdBindEntidadeLigada { get; set; }
        public string TabelaEntidadeLigada { get; set; }

        public List<BindProxyConnectionKeys> ConnectionKeys { get; set; } = new List<BindProxyConnectionKeys>();
    }

    [Serializable]
    public class BindProxyConnectionKeys
    {
        /// <summary>
        /// Both fields start as empty CampoProxy objects, so their properties can be set straight
        /// away.
        /// </summary>
        public CampoProxy CampoLigacao { get; set; } = new CampoProxy();
        public CampoProxy CampoEntidadeLigada { get; set; } = new CampoProxy();
    }
}
