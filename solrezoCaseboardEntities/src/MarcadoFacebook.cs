/*
 * Serializable tag entry, the item type of PublicacaoFacebook.Marcados, naming the user only by
 * string.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class MarcadoFacebook
    {
        public string IDPublicacao { get; set; }
        public string Usuario { get; set; }
    }
}
