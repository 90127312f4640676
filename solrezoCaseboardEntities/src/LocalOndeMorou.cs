/*
 * Serializable place entry, the item type of PerfilFacebook.LocaisOndeMorou, with Tipo as free
 * text.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class LocalOndeMorou
    {
        public string IDFacebook { get; set; }
        public string Tipo { get; set; }
        public string Nome { get; set; }
    }
}
