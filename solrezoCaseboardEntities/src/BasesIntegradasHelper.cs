/*
 * Converts ProxyIdentificador objects to and from Newtonsoft JSON, either one at a time or as
 * lists, and merges an identifier into an attributes object. Each identifier becomes a JObject
 * holding its configuration id and name, bind id and key string, plus a ChavePrimaria array of
 * table/field/value objects. The reading methods rebuild that same shape. AdicionarIdentificador
 * appends to the ChavesBasesIntegradas array only when no entry has the same configuration and
 * bind id. It then extends the AtributosPadrao Origem text with the configuration name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public static class BasesIntegradasHelper
    {
        public static JObject ProxyIdentificadorParaJson(ProxyIdentificador identificador)
        {
            JObject jIdentificador = new JObject();
            jIdentificador["IdConfiguracaoProxy"] = identificador.IdConfiguracaoProxy;
            jIdentificador["NomeConfiguracaoProxy"] = identificador.NomeConfiguracaoProxy;
            jIdentificador["IdBindProxy"] = identificador.IdBindProxy;
            jIdentificador["ChavePrimariaProxyString"] = identificador.ChavePrimariaProxyString;
            JArray jChavesPrimarias = new JArray();
            foreach (ProxyKey chave in identificador.ChavePrimariaProxy)
            {
                JObject jChave = new JObject();
                jChave["Tabela"] = chave.Tabela;
                jChave["Campo"] = chave.Campo;
                jChave["Valor"] = chave.Valor;

                jChavesPrimarias.Add(jChave);
            }
            jIdentificador["ChavePrimaria"] = jChavesPrimarias;
            return jIdentificador;
        }

        /// <summary>
        /// Keeps list order, and an empty list gives an empty array.
        /// </summary>
        public static JArray ProxyIdentificadorParaJson(List<ProxyIdentificador> identificadores)
        {
            JArray jIdentificadores = new JArray();

            foreach (ProxyIdentificador identificador in identificadores)
            {
                jIdentificadores.Add(ProxyIdentificadorParaJson(identificador));
            }

            return jIdentificadores;
        }

        /// <summary>
        /// The four scalar keys and ChavePrimaria must all be present, because each is read without
        /// a null check before ToString or enumeration.
        /// </summary>
        public static ProxyIdentificador JsonParaProxyIdentificador(JObject jIdentificador)
        {
            ProxyIdentificador identificador = new ProxyIdentificador();

            identificador.IdConfiguracaoProxy = Convert.ToInt32(jIdentificador["IdConfiguracaoProxy"]);
            identificador.NomeConfiguracaoProxy = jIdentificador["NomeConfiguracaoProxy"].ToString();
            identificador.IdBindProxy = jIdentificador["IdBindProxy"].ToString();
            identificador.ChavePrimariaProxyString = jIdentificador["ChavePrimariaProxyString"].ToString();
            foreach (JObject jChave in jIdentificador["ChavePrimaria"])
            {
                ProxyKey chave = new ProxyKey();
                chave.Tabela = jChave["Tabela"].ToString();
                chave.Campo = jChave["Campo"].ToString();
                chave.Valor = jChave["Valor"].ToString();

                // Repeated keys are dropped. Two ChavePrimaria entries with equal table, field and
                // value produce a single ProxyKey.
                if (!identificador.ChavePrimariaProxy.Any(cha => cha.Tabela == chave.Tabela && cha.Campo == chave.Campo && cha.Valor == chave.Valor))
                    identificador.ChavePrimariaProxy.Add(chave);
            }

            return identificador;
        }

        /// <summary>
        /// Keeps array order. Every element must be a JObject, because the foreach casts each one.
        /// </summary>
        public static List<ProxyIdentificador> JsonParaProxyIdentificador(JArray jIdentificadores)
        {
            List<ProxyIdentificador> proxyIdentificadors = new List<ProxyIdentificador>();

            foreach (JObject jIdentificador in jIdentificadores)
            {
                proxyIdentificadors.Add(JsonParaProxyIdentificador(jIdentificador));
            }

            return proxyIdentificadors;
        }

        public static void AdicionarIdentificador(JObject jAtributos, ProxyIdentificador identificador)
        {
            // jAtributos must already hold a ChavesBasesIntegradas array. The method adds to that
            // array and never creates it.
            JArray chavesIntegradas = jAtributos["ChavesBasesIntegradas"] as JArray;

            bool jaCadastrado = false;
            foreach (JObject jChave in chavesIntegradas)
            {
                // The duplicate test compares only configuration id and bind id. An identifier
                // with the same pair but different key values is therefore not added again.
                if (Convert.ToInt16(jChave["IdConfiguracaoProxy"]) == identificador.IdConfiguracaoProxy && jChave["IdBindProxy"].ToString() == identificador.IdBindProxy)
                {
                    jaCadastrado = true;
                }
            }

            if (!jaCadastrado)
            {
                chavesIntegradas.Add(BasesIntegradasHelper.ProxyIdentificadorParaJson(identificador));
            }

            jAtributos["ChavesBasesIntegradas"] = chavesIntegradas;

            // The null-conditional covers a missing Origem value, but AtributosPadrao itself must
            // exist.
            string origem = jAtributos["AtributosPadrao"]["Origem"]?.ToString();

            // Appends only when Origem already has text and does not contain the name as a
            // substring. Example: Origem "Base A" plus name "Base B" gives "Base A, Base B". With
            // name "Base", nothing is appended because "Base A" already contains it. An empty
            // Origem stays empty.
            if (!string.IsNullOrEmpty(origem) && !origem.Contains(identificador.NomeConfiguracaoProxy))
            {
                jAtributos["AtributosPadrao"]["Origem"] = jAtributos["AtributosPadrao"]["Origem"]?.ToString() + ", " + identificador.NomeConfiguracaoProxy;
            }
        }
    }
}
