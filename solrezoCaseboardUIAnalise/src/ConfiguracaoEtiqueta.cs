/*
 * Holds an entity model, a link model and the label text configured for them.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConfiguracaoEtiqueta
    {
        public EntidadeModelo EntidadeModelo { get; set; }
        public LigacaoModelo LigacaoModelo { get; set; }        
        public string EtiquetaConfigurada { get; set; }
    }
}
