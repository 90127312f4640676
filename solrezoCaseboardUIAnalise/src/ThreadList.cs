using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The search threads of PesquisaEmArquivos, by position or by name.
    /// </summary>
    public class ThreadList
    {
        private readonly List<SearchThread> itens = new List<SearchThread>();

        public void AddItem(SearchThread item) { lock (itens) itens.Add(item); }

        public void RemoveItem(int index) { lock (itens) itens.RemoveAt(index); }

        public int ItemCount() { lock (itens) return itens.Count; }

        public SearchThread Item(int index) { lock (itens) return itens[index]; }

        public SearchThread Item(string name) { lock (itens) return itens.FirstOrDefault(t => t.name == name); }
    }
}
