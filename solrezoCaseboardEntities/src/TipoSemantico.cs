/*
 * Describes a named, versioned semantic type as a tree of items, where each item has a name, a
 * display name, a type, an ID and child items of the same kind.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [System.Serializable]
    public class TipoSemantico
    {
        public string Nome { get; set; }

        public string Versao { get; set; }

        public List<ItemSemantico> Itens { get; set; }
    }

    [System.Serializable]
    public class ItemSemantico
    {
        private List<ItemSemantico> _filhos;

        public string Nome { get; set; }

        public string NomeExibicao { get; set; }

        public string Tipo { get; set; }

        public int ID { get; set; }

        /// <summary>
        /// The list is created on first read, so the getter never returns null. Assigning null only
        /// clears it until the next read creates an empty list.
        /// </summary>
        public List<ItemSemantico> Filhos { 
            get
            {
                if (_filhos == null) _filhos = new List<ItemSemantico>();

                return _filhos;
            }
            set { 
                _filhos = value; 
            } 
        }
    }
}
