/*
 * Base class for clients that query an external enrichment service and write the returned values
 * into entity attribute JSON. Each subclass supplies the query call (Consultar), the service
 * identifier (Servico) and the base URL. The fuller constructor links the instance to that
 * service's default item, the selected items and the current entity and link lists. It also
 * prepares parameters that stamp the service name into each model's "Origem" attribute. The static
 * CriarAtributoEntidade overloads copy one value into an entity's attribute object and return 1 or
 * 0, so callers can add up how many attributes were filled.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.DAL;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    internal abstract class WebServiceEnriquecimento
    {
        internal abstract Newtonsoft.Json.Linq.JObject Consultar(string consulta, string valor, bool validarToken = false);
        internal abstract ServicosED Servico { get; }
        internal abstract string UrlBase { get; }
        internal ItemPadrao ItemPadrao;
        /// <summary>
        /// Field initializers run before either constructor body, so these lists are already filled
        /// when the second constructor searches them for "Origem".
        /// </summary>
        internal List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        internal List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        public SelectedItemED ItensSelecionados { get; set; }
        public List<Entidade> ListaEntidades { get; set; }
        public List<Ligacao> ListaLigacoes { get; set; }
        internal AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        internal AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        internal string Usuario { get; set; }
        internal string Senha { get; set; }
        internal string Chave { get; set; }
        internal string Token { get; set; }

        /// <summary>
        /// This constructor keeps the credential key in Token, while the fuller constructor keeps
        /// it in Chave.
        /// </summary>
        public WebServiceEnriquecimento(Entities.CredencialED credencial)
        {
            Token = credencial.Chave;
            Usuario = credencial.Usuario;
            Senha = credencial.Senha;
        }

        public WebServiceEnriquecimento(Entities.CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            Chave = credencial.Chave;
            Usuario = credencial.Usuario;
            Senha = credencial.Senha;
            // Servico is read here, before any derived constructor body has run, so a subclass
            // must be able to return it at this point. If no default item names this provider,
            // ItemPadrao is null.
            ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
            ItensSelecionados = itensSelecionados;
            ListaEntidades = listaEntidades;
            ListaLigacoes = listaLigacoes;
            // If the model has no attribute named "Origem", FirstOrDefault leaves AtributoModelo
            // null.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
        }
        /// <summary>
        /// Finds the model attribute through the default entity's interface name, then reads
        /// jDados[chave]. For example, if jDados is {"cpf":"123"} and chave is "cpf", "123" is set
        /// and 1 is returned. An attribute already under AtributosEspecificos is left as it is, and
        /// 0 is returned.
        /// </summary>
        internal static int CriarAtributoEntidade(Newtonsoft.Json.Linq.JToken jDados, Newtonsoft.Json.Linq.JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string chave, string nomeInterface)
        {
            // These lookups sit outside the try, so an unknown nomeInterface or a missing model
            // attribute throws instead of returning 0.
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(jDados[chave]?.ToString()))
                {
                    AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = jDados[chave].ToString(),
                        MascaraCustomizada = "",
                        GerarHash = false
                    };
                    // Any failure inside SetValorAtributo is swallowed and counted as no attribute
                    // set.
                    try
                    {
                        AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                    }
                    catch
                    {
                        return 0;
                    }
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same rules as the overload above, but the value arrives as a ready string instead of a
        /// JSON key lookup.
        /// </summary>
        public static int CriarAtributoEntidade(Newtonsoft.Json.Linq.JToken jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(jDados))
            {
                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados,
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                try
                {
                    // If jAtributos is not a JObject, the as cast passes null to SetValorAtributo.
                    AtributoHelper.SetValorAtributo(jAtributos as Newtonsoft.Json.Linq.JObject, atributoHelperSetParametros);
                }
                catch
                {
                    return 0;
                }
                return 1;
            }
            return 0;
        }
    }
}
