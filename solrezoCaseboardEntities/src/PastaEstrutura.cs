/*
 * Serializable folder record holding an ID, its parent folder's ID, a name and a path.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class PastaEstrutura
    {
        public int ID { get; set; }
        public int PastaPaiID { get; set; }
        public string Nome { get; set; }
        public string Caminho { get; set; }
    }
}
