/*
 * A serializable settings record for one integrated base: its name, connection, table owner,
 * binds, the board it links to, and flags for visual search and read-only use.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class ConfiguracaoBaseIntegrada
    {        
        public ConfiguracaoBaseIntegrada()
        {
        }
        public int ID { get; set; }
        public string Nome { get; set; }
        public Conexao Conexao { get; set; }
        public bool UsarNaBuscaVisual { get; set; }
        public string UsuarioTabelas { get; set; }
        /// <summary>
        /// This starts as an empty list so callers can add binds without a null check, but the
        /// setter can still replace it with null.
        /// </summary>
        public List<BindProxyItem> binds { get; set; } = new List<BindProxyItem>();

        public bool SomenteLeitura { get; set; }
        public Board Board { get; set; }
    }
}
