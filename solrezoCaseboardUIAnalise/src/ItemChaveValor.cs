/*
 * Screen item that pairs a request's ChaveValor with the TipoDeChave saying which part of the
 * request it comes from.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemChaveValor : ObjetoDeTela
    {
        public ItemChaveValor(ChaveValor chaveValor, TipoDeChave tipo)
        {
            ChaveValor = chaveValor;
            Tipo = tipo;
        }

        public ChaveValor ChaveValor { get; set; }
        public TipoDeChave Tipo { get; set; }
    }
}
