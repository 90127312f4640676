/*
 * Holds two id strings and a list of ObjetoPadrao objects, which the constructor initialises empty
 * rather than null.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class NoPadrao
    {
        public string IdsItensPadrao { get; set; }
        public string IdsItens { get; set; }
        public List<ObjetoPadrao> ObjetosEnvolvidos;
        public NoPadrao()
        {
            IdsItensPadrao="";
            IdsItens = "";
            ObjetosEnvolvidos = new List<ObjetoPadrao>();
        }
    }

}
