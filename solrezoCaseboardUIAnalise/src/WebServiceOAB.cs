/*
 * Fetches one record as JSON from a remote endpoint, either by registration number plus state or
 * by CPF, and returns the raw response text. It also keeps an entity list and a link list that are
 * free of duplicates. The three-argument constructor stores the caller's selection and result
 * lists. It also builds two parameter sets that write the OAB service name into the Origem
 * attribute. GetConsultaOAB builds the URL from the field name, applies the configured network
 * proxy, and returns null on any request failure. The two private add methods match items by
 * HashDiscriminadores; a matching entity is merged with the new one rather than replaced.
 */
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class WebServiceOAB
    {
        #region Atributos
        /// <summary>
        /// Default item whose Provedor equals the OAB service name; null when
        /// App.Modelo.ItensPadrao has no such entry.
        /// </summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// Raw response text, stored on the instance that GetConsultaOAB deserializes from the
        /// reply.
        /// </summary>
        private string jsonRetorno;
        /// <summary>
        /// GetConsultaOAB appends either UF, a slash and the registration number, or the CPF alone,
        /// to this base address.
        /// </summary>
        private string UrlBase { get { return "https://consulta-oab.tjdft.jus.br/v2/advogados/"; } }
        private ServicosED Servico { get { return ServicosED.OAB; } }

        /// <summary>
        /// Built only by the three-argument constructor; both stay null after the other
        /// constructors.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }
        #endregion

        #region Construtores
        public WebServiceOAB() { }

        /// <summary>
        /// The lists are stored by reference, so the add methods below change the caller's own
        /// lists.
        /// </summary>
        public WebServiceOAB(SelectedItemED itensSelecionados, List<Entidade> entidadesResultadoConsulta, List<Ligacao> ligacoesResultadoConsulta)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == ServicosED.OAB.ToString());

            ItensSelecionados = itensSelecionados;
            ListaEntidades = entidadesResultadoConsulta;
            ListaLigacoes = ligacoesResultadoConsulta;

            // AtributoModelo is the first default entity attribute named Origem, or null if none
            // has that name; the value written is the service name, with no hash or mask.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = ServicosED.OAB.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
            };

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = ServicosED.OAB.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem")
            };
        }

        /// <summary>
        /// Sets only the default item; the selection, lists and parameter sets stay unset unless
        /// assigned through the public properties.
        /// </summary>
        public WebServiceOAB(CredencialED credencialNova)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
        }
        #endregion
        #region Propriedades
        public SelectedItemED ItensSelecionados { get; set; }
        public List<Entidade> ListaEntidades { get; set; }
        public List<Ligacao> ListaLigacoes { get; set; }
        /// <summary>
        /// Field initializers run before any constructor body, so both lists are filled before the
        /// constructor searches them for Origem.
        /// </summary>
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
        #endregion

        #region métodos

        /// <summary>
        /// For "Inscrição/UF", dadosConsulta holds the registration number and then the UF; for
        /// "CPF", it holds the CPF alone. Example: ("Inscrição/UF", "12345", "DF") gives the base
        /// address + "DF/12345". Any other field name leaves url empty, so CreateHttp throws before
        /// the try block is reached.
        /// </summary>
        public string GetConsultaOAB(string nomeCampo, params string[] dadosConsulta)
        {


            string responseString;
            string url = string.Empty;

            WebServiceOAB servicoWeb = new WebServiceOAB();

            switch (nomeCampo)
            {
                case "Inscrição/UF":
                    // The UF is at index 1 and the number at index 0; passing fewer than two
                    // values throws here.
                    string uf = dadosConsulta[1];
                    string inscricao = dadosConsulta[0];
                    url = UrlBase + uf + "/" + inscricao;
                    break;
                case "CPF":
                    url = UrlBase + dadosConsulta[0];
                    break;
            }


            #region MyRegion




            var request = WebRequest.CreateHttp(url);
            request.Method = "GET";
            request.ContentType = "application/json";

            WebProxy proxy;
            // When both proxy options are on, the system proxy set below replaces the manual one,
            // because it is assigned last.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
            {
                proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                request.Proxy = proxy;
            }

            if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente == true)
            {
                IWebProxy proxySistema = WebRequest.GetSystemWebProxy();
                proxySistema.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy = proxySistema;
            }




            try
            {
                // Exceptions from the request and from JSON deserialization are both handled by
                // the catch below.
                using (WebResponse response = request.GetResponse())
                {
                    Stream dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);
                    responseString = reader.ReadToEnd();
                    servicoWeb = JsonConvert.DeserializeObject<WebServiceOAB>(responseString);
                    servicoWeb.jsonRetorno = responseString;
                    Console.WriteLine(responseString.ToString());
                    Console.ReadLine();
                    dataStream.Close();
                    response.Close();


                }
            }
            catch (Exception ex)
            {
                // A not-found reply is detected only by "404" in the exception message and fails
                // silently. Other errors are shown through the dispatcher so the message box runs
                // on the UI thread, and both cases return null.
                if (!ex.Message.Contains("404"))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CbMessageBox.Show(ex.Message);
                    });
                }
                return null;
            }
            #endregion

            // The deserialized instance receives the default item, but the caller gets only the
            // raw string.
            servicoWeb.itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == ServicosED.OAB.ToString());
            return responseString;


        }




        /// <summary>
        /// Returns the instance now in the list. This is the new entity when no entity shares its
        /// HashDiscriminadores; otherwise it is the existing one after merging.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            #region cria nova entidade




            Entidade entidade = ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
            if (entidade == null)
            {
                ListaEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            #endregion

            #region atualiza entidade

            var modeloEntidade = entidade.EntidadeModelo;
            JObject jatributosDaEntidadeEncontrada = entidade.GetJAtributos();
            JToken atributosEspecificosEntidadeEncontrada = jatributosDaEntidadeEncontrada["AtributosEspecificos"];     //json dos atributos especificos da entidade encontrada
            JToken atributosNovaEntidade = entidadeNova.GetJAtributos()["AtributosEspecificos"];                              //json dos atributos especificos da nova entidade

            var parametrosGet = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = modeloEntidade.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };

            //seta os atributos que só estavam na nova entidade
            foreach (JProperty atributo in atributosNovaEntidade.Children())
            {
                // Only attributes missing from the existing entity are copied, so its own values
                // win on conflicts. Example: existing {A:1} and new {A:2,B:3} give {A:1,B:3}.
                if (atributosEspecificosEntidadeEncontrada[atributo.Name] == null)
                {
                    atributosEspecificosEntidadeEncontrada[atributo.Name] = atributo.Value;
                }
            }

            jatributosDaEntidadeEncontrada["AtributosEspecificos"] = atributosEspecificosEntidadeEncontrada;                                                                        //jatributos da entidade encontrada com os novos atributos
            // The hash is recomputed because copied attributes can include discriminators, and
            // later lookups in this method and its callers match on that hash.
            AtributoHelper.SetHashDiscriminadores(jatributosDaEntidadeEncontrada, parametrosGet);                                                                               //recalcula e seta o hashdis na entidade encontrada  
            entidade.SetJAtributos(jatributosDaEntidadeEncontrada, true);
            #endregion

            return entidade;
        }

        /// <summary>
        /// Unlike entities, a link whose HashDiscriminadores already appears in the list is dropped
        /// without any merge.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            if (ListaLigacoes.FirstOrDefault(lig => lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores) == null)                                                           //se não encontrou na lista
            {
                ListaLigacoes.Add(ligacaoNova);
            }
        }





        #endregion
    }
}
