/*
 * Serializable record of one like, the item type of PublicacaoInstagram.Curtidas, with both
 * identifiers kept as strings.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable()]
    public class CurtidaInstagram
    {
        public string IDPublicacao { get; set; }
        public string IDInstagram { get; set; }
        public string Usuario { get; set; }
    }
}
