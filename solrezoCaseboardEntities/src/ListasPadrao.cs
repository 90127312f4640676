/*
 * Supplies fixed option lists for classification and source-type fields. The constructor fills
 * four getter-only properties, each with a new Lista, so every ListasPadrao instance owns separate
 * lists that callers can still edit.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Lista : List<string>
    {
        /// <summary>
        /// Chosen option, kept apart from the items; every list built below starts with it null.
        /// </summary>
        public string SelectedValue { get; set; }
    }
    
    public class ListasPadrao
    { 
        /// <summary>
        /// Declared as List&lt;string&gt;, so callers reach SelectedValue only by casting back to
        /// Lista.
        /// </summary>
        public List<string> ClassificacaoDaFonte { get; }

        public List<string> ClassificacaoDaInformacao { get; }

        public List<string> ClassificacaoDeConfidencialidade { get; }

        public List<string> TipoOrigem { get; }

        public ListasPadrao () {
            ClassificacaoDaFonte = new Lista() { "A", "B", "C", "D", "E" };
            ClassificacaoDaInformacao = new Lista() { "1", "2", "3", "4", "5" };
            ClassificacaoDeConfidencialidade = new Lista() { "Segredo de Justiça", "Confidencial", "Sigilosa", "Restrita", "Institucional", "Livre" };
            TipoOrigem = new Lista() { "Banco de Dados", "Arquivo Texto", "Relatório de inteligência", "Depoimento", "NR" };
        }
    }
}
