/*
 * Pairs a link with the list of its deserialized attributes.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class LigacaoAtributosDesserializados
    {
        public Ligacao Ligacao { get; set; }
        public List<AtributoDesserializado> AtributosDesserializados { get; set; }
    }
}
