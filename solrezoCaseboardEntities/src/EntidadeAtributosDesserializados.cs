/*
 * Holds an entity together with its list of deserialized attributes, both freely settable.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class EntidadeAtributosDesserializados
    {
        public Entidade Entidade { get; set; }
        /// <summary>
        /// Starts null because nothing here creates the list, so callers must assign it before use.
        /// </summary>
        public List<AtributoDesserializado> AtributosDesserializados { get; set; }
    }
}
