/*
 * Describes a configurable web-service request: URL, verb, body, authorization data and key-value
 * collections for URL parameters, query parameters, headers and form data, plus response text and
 * mappings. ValidarConstrucaoDaRequisicao checks the URL by extracting every {name} placeholder
 * and matching the placeholders against UrlParams, handing the key comparison to
 * CompararListaDeChavesParametro through ValidarComparacaoDeParesChaveValor. Any failure surfaces
 * as an Exception carrying a localized message.
 */
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class WsRequisicao
    {
        public string Nome { get; set; }
        public int IdRequisicao { get; set; }
        public string Url { get; set; }
        public string Tipo { get; set; }
        public string Verbo { get; set; }
        public bool Body { get; set; }
        public bool FormData { get; set; }
        public int Autorization { get; set; }
        public string? BodyRaw { get; set; }
        public bool BodyRawItemDePesquisa { get; set; }
        public string BodyRawType { get; set; }
        public string Token { get; set; }
        public bool TokenItemDePesquisa { get; set; }
        public string BoardSerializado { get; set; }
        /// <summary>
        /// Each collection starts empty, so the Any checks below read false instead of failing when
        /// nothing is configured.
        /// </summary>
        public ObservableCollection<ChaveValor> UrlParams { get; set; } = new ObservableCollection<ChaveValor>();
        public ObservableCollection<ChaveValor> Params { get; set; } = new ObservableCollection<ChaveValor>();
        public ObservableCollection<ChaveValor> Headers { get; set; } = new ObservableCollection<ChaveValor>();
        public ObservableCollection<ChaveValor> FormDatas { get; set; } = new ObservableCollection<ChaveValor>();
        public ObservableCollection<ChaveValor> Chaves { get; set; } = new ObservableCollection<ChaveValor>();
        public ObservableCollection<string> AtributosMapeados { get; set; } = new ObservableCollection<string>();
        public List<BindsWebService> BindsWs { get; set; } = new List<BindsWebService>();
        public string JsonResposta { get; set; }
        public string XmlResposta { get; set; }
        /// <summary>
        /// Both flags are recomputed on each read and turn true as soon as the matching collection
        /// holds one entry.
        /// </summary>
        public bool ValidarConstrucaoDeParametros => Params.Any();
        public bool ValidarConstrucaoDeParametrosURL => UrlParams.Any();
        public ChaveValor ApiKey { get; set; }
        public ChaveValor BasicAuth { get; set; }

        public void ValidarConstrucaoDaRequisicao()
        {
            // Caso id URL de cosnulta esteja vazia, interrompa a execução
            if (string.IsNullOrWhiteSpace(Url))
                throw new Exception(Lang.Message("URL_da_requisicao_nao_pode_ser_vazia"));

            //Busca tudo que esta na URL e valida se há alteração dentro ou não
            List<string> ParametrosNaUrl = Regex.Matches(Url, @"\{(.*?)\}").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // Placeholders with no URL parameters configured at all fail here, before any key
            // comparison.
            if (ParametrosNaUrl.Any() && !ValidarConstrucaoDeParametrosURL)
                throw new Exception(Lang.Message("Nao_ha_parametros_configurados_na_requisicao_Realize_o_mapeamento_de_parametros_como_solicitados_pela_URL_de_consulta"));

            // The check runs only when UrlParams has entries, and compares those keys against the
            // placeholders found in the URL.
            if (ValidarConstrucaoDeParametrosURL)
            {
                ValidarComparacaoDeParesChaveValor(ParametrosNaUrl);
            }
        }

        /// <summary>
        /// Passes UrlParams as the collection whose keys are checked against the placeholders.
        /// </summary>
        void ValidarComparacaoDeParesChaveValor(List<string> listaParametros)
        {
            CompararListaDeChavesParametro(listaParametros, UrlParams);
        }
        /// <summary>
        /// Retorna caso encontre algum erro de validacao entre os parametros configurados na URL e os parametros configurados de fato
        /// </summary>
        /// <param name="listaParametros">Parametros encontrados na URL da requisicao</param>
        /// <param name="chaves">Parametros configurados na requisicao para serem comparados</param>
        void CompararListaDeChavesParametro(List<string> listaParametros, IEnumerable<ChaveValor> chaves)
        {
            // Checks one direction only: every configured key must appear among the placeholders,
            // compared with case-sensitive ==. With placeholders id and tipo, a key id passes and
            // a key codigo throws, while a placeholder without a matching key passes.
            foreach (var chaveValor in chaves)
            {
                if (!listaParametros.Any(x => x == chaveValor.Chave))
                    throw new Exception(Lang.Message("A_lista_de_parametros_configurada_para_esta_requisicao_nao_e_compativel_com_as_chaves_inseridas_na_URL_Revise_os_parametros_para_continuar"));
            }
        }
    }

    /// <summary>
    /// One key-value entry used by the request's parameter, header and form-data collections, with
    /// flags for search items and enabled state and fields for chained attributes.
    /// </summary>
    public class ChaveValor
    {
        public string Chave { get; set; }
        public string Valor { get; set; }
        public bool ItemDePesquisa { get; set; }
        public bool IsEnable { get; set; }
        public bool IsAtributoEncadeado { get; set; }
        public string TagPaiAtributoEncadeado { get; set; }
        public int RequisicaoID { get; set; }
        public string RequisicaoAtrEncadeado { get; set; }
    }

    public class Header
    {
        public string? Nome { get; set; }
        public ObservableCollection<ChaveValor> ChavesValor { get; set; } = new ObservableCollection<ChaveValor>();
    }

    /// <summary>
    /// Tree node for a JSON token: TokensFilhos holds child nodes and starts empty, and Parent
    /// links back to the containing node.
    /// </summary>
    public class JParChaveValor
    {
        public string Nome { get; set; }
        public string Contexto { get; set; }
        public string Tipo { get; set; }
        public ObservableCollection<JParChaveValor>? TokensFilhos { get; set; }  = new();
        public JParChaveValor? Parent { get; set; }
    }
}
