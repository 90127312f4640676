/*
 * Serializable family entry, the item type of PerfilFacebook.MembrosFamilia; Parentesco and
 * IDMembro are unchecked strings.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class MembroFamilia
    {
        public string IDFacebook { get; set; }
        public string Parentesco { get; set; }
        public string Nome { get; set; }
        public string IDMembro { get; set; }
    }
}
