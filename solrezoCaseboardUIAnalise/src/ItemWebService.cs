/*
 * Wraps a WebService for the screen and, on construction, creates one ItemRequisicao per entry in
 * its Requisicoes, in the same order, each given this item as its parent.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemWebService : ObjetoDeTela
    {
        public ItemWebService(WebService webService)
        {
            WebService = webService;
            CarregarRequisicoes();
        }

        void CarregarRequisicoes()
        {
            ListaRequisicoes = new ObservableCollection<ItemRequisicao>();
            // Requisicoes must be non-null here, or the constructor throws.
            foreach (WsRequisicao requisicao in WebService.Requisicoes)
            {
                ListaRequisicoes.Add(new ItemRequisicao(this, requisicao));
            }
        }

        #region p
        public string Nome => WebService.Nome;

        public WebService WebService { get; set; }

        public ObservableCollection<ItemRequisicao> ListaRequisicoes { get; set; }
        #endregion
    }
}
