/*
 * Wraps one WsRequisicao for the screen and builds Chaves, the list of inputs the user fills in
 * before a search. Entries marked ItemDePesquisa are gathered in a fixed order: URL params,
 * params, authorization, headers, form data and raw body. Each item also keeps the ItemWebService
 * passed in by its creator.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.ObjectModel;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemRequisicao : ObjetoSelecao
    {
        private ObservableCollection<ItemChaveValor> _chaves;

        public ItemRequisicao(ItemWebService itemWebService, WsRequisicao requisicao)
        {
            Requisicao = requisicao;
            WebService = itemWebService;
            CarregarCamposChaveValorDaRequisicao();
        }

        void CarregarCamposChaveValorDaRequisicao()
        {
            Chaves = new ObservableCollection<ItemChaveValor>();
            foreach (ChaveValor item in Requisicao.UrlParams.Where(ch => ch.ItemDePesquisa))
            {
                // Valor is reset to empty on the request's own ChaveValor before it is listed, so
                // any stored value is cleared.
                item.Valor = "";
                Chaves.Add(new ItemChaveValor(item, TipoDeChave.UrlParams));
            }
            foreach (ChaveValor item in Requisicao.Params.Where(ch => ch.ItemDePesquisa))
            {
                item.Valor = "";
                Chaves.Add(new ItemChaveValor(item, TipoDeChave.Params));
            }

            // Autorization picks the extra entries: 1 adds key and value labels when the ApiKey is
            // searchable, 2 adds a token entry when a token is set and searchable, and 3 adds user
            // and password labels whenever BasicAuth exists; -1, 0 and any other number add
            // nothing.
            switch (Requisicao.Autorization)
            {
                case 1:
                    if (Requisicao.ApiKey is not null &&
                        Requisicao.ApiKey.ItemDePesquisa)
                    {
                        // These entries are new objects that carry only a translated label as
                        // Chave, not the request's stored credentials.
                        var chave = new ChaveValor { Chave = Languages.Lang.Label("Chave") };
                        var Valor = new ChaveValor { Chave = Languages.Lang.Label("Valor") };
                        Chaves.Add(new ItemChaveValor(chave, TipoDeChave.ChaveApiKey));
                        Chaves.Add(new ItemChaveValor(Valor, TipoDeChave.ValorApiKey));
                    }
                    break;

                case 2:
                    if (!string.IsNullOrEmpty(Requisicao.Token) &&
                        Requisicao.TokenItemDePesquisa)
                    {
                        var chave = new ChaveValor { Chave = Languages.Lang.Label("Token") };
                        Chaves.Add(new ItemChaveValor(chave, TipoDeChave.Token));
                    }
                    break;

                case 3:
                    if (Requisicao.BasicAuth is not null)
                    {
                        var chave = new ChaveValor { Chave = Languages.Lang.Label("Usuario") };
                        var Valor = new ChaveValor { Chave = Languages.Lang.Label("Senha") };
                        Chaves.Add(new ItemChaveValor(chave, TipoDeChave.ChaveApiKey));
                        Chaves.Add(new ItemChaveValor(Valor, TipoDeChave.ValorApiKey));
                    }
                    break;

                case -1: break;

                case 0: break;
            }

            foreach (ChaveValor item in Requisicao.Headers.Where(ch => ch.ItemDePesquisa))
            {
                item.Valor = "";
                Chaves.Add(new ItemChaveValor(item, TipoDeChave.Header));
            }
            // Form data entries count only while the FormData flag is on, even if some of them are
            // marked searchable.
            if (Requisicao.FormData)
            {
                foreach (ChaveValor item in Requisicao.FormDatas.Where(ch => ch.ItemDePesquisa))
                {
                    item.Valor = "";
                    Chaves.Add(new ItemChaveValor(item, TipoDeChave.FormData));
                }
            }
            // The raw body gives a single labelled entry, and only when both the Body flag and
            // BodyRawItemDePesquisa are set.
            if (Requisicao.Body &&
                Requisicao.BodyRawItemDePesquisa)
            {
                var chave = new ChaveValor { Chave = Languages.Lang.Label("Body_Raw") };
                Chaves.Add(new ItemChaveValor(chave, TipoDeChave.Body));
            }
        }

        #region p
        public ItemWebService WebService { get; private set; }

        public string Nome => Requisicao.Nome;

        public WsRequisicao Requisicao { get; set; }

        /// <summary>
        /// The setter raises the change notification so that a bound view picks up a replaced list.
        /// </summary>
        public ObservableCollection<ItemChaveValor> Chaves
        {
            get => _chaves; set {
                _chaves = value;
                NotifyPropertyChanged("Chaves");
            }
        }    
        #endregion
    }

}
