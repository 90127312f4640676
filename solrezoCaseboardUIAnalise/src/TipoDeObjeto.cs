/*
 * Pairs a TipoObjeto value with a name string for that object type.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class TipoDeObjeto
    {
        public TipoObjeto TipoObjeto { get; set; }
        public string NomeObjeto { get; set; }
    }
}
