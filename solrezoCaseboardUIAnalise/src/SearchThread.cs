using System.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One search thread of PesquisaEmArquivos: the folder it searches, its name (the key of status updates),
    /// the thread and its state.
    /// </summary>
    public class SearchThread
    {
        public string searchdir;
        public string name;
        public Thread thrd;
        public SearchThreadState state;
    }
}
