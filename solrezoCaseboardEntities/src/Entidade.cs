/*
 * An Objeto subtype whose attribute JSON is assembled here and handed to SetJAtributos, while its
 * display text comes from EntidadeModelo. One constructor builds fresh attributes with creation
 * stamps and empty sections; the other copies the three sections from an existing JSON token.
 * GetEtiqueta and GetEtiquetasCaixaDeEvento read the attributes back through GetJAtributos and
 * delegate formatting to ObjetoHelper and EntidadeHelper. The JSON constructor does not set
 * EntidadeModelo, and NomeExibicao, Etiqueta and both label methods dereference it, so it must be
 * assigned before any of them is read.
 */
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Entidade : Objeto
    {
        public EntidadeModelo EntidadeModelo { get; set; }
        public string Tipo => Lang.Label("Entidade");
        public string NomeExibicao => EntidadeModelo.NomeExibicao;
        public string Etiqueta => GetEtiqueta(true);
        public string Icone { get; set; }
        public Arquivo ImagemExibicao { get; set; }
        public JObject JPropriedadesVisuais { get; set; }
        /// <summary>True when the entity carries integrated-base keys (ChavesBasesIntegradas), so the explode can search it in its base.</summary>
        public bool PodePesquisarBase => Atributos != null && GetJAtributos()?["ChavesBasesIntegradas"] is JArray chaves && chaves.Count > 0;

        /// <summary>
        /// Cria um novo objeto de entidade
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <param name="idUsuarioCriacao"></param>
        /// <param name="icone"></param>
        public Entidade(EntidadeModelo entidadeModelo, int? idUsuarioCriacao, string icone)
        {
            JObject jAtributosPadrao = new JObject();
            // Stored as invariant-culture text, so the saved date string does not depend on the
            // user's current culture.
            jAtributosPadrao["DataCriacao"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            jAtributosPadrao["UsuarioIdCriacao"] = idUsuarioCriacao;
            jAtributosPadrao["IdsBancosTemporarios"] = "";
            JObject jAtributos = new JObject();
            jAtributos["AtributosPadrao"] = jAtributosPadrao;
            jAtributos["AtributosEspecificos"] = new JObject();
            // Starts as an empty array, so PodePesquisarBase stays false until keys are added to
            // it.
            jAtributos["ChavesBasesIntegradas"] = new JArray();
            SetJAtributos(jAtributos, false);
            this.EntidadeModelo = entidadeModelo;
            this.Icone = icone;
        }

        /// <summary>
        ///  Contrói a entidade com base em um JSON
        /// </summary>
        /// <param name="jEntidade"></param>
        public Entidade(JToken jEntidade)
        {
            // Only these three sections are copied from jEntidade; EntidadeModelo and Icone are
            // left unset here.
            JObject aux = new JObject();
            aux["AtributosPadrao"] = jEntidade["AtributosPadrao"];
            aux["AtributosEspecificos"] = jEntidade["AtributosEspecificos"];
            aux["ChavesBasesIntegradas"] = jEntidade["ChavesBasesIntegradas"];
            SetJAtributos(aux, true);
        }


        /// <summary>
        /// Retorna a etiqueta da entidade
        /// </summary>
        /// <param name="retirarQuebraLinha"></param>
        /// <returns></returns>
        public string GetEtiqueta(bool retirarQuebraLinha = false)
        {
            var jAtributosMergeados = GetJAtributos();
            // Passes the model's EtiquetaPadrao, this instance's EtiquetaPersonalizada and the
            // model's attribute list to ObjetoHelper.GetEtiqueta. The Etiqueta property calls this
            // with true.
            return ObjetoHelper.GetEtiqueta(jAtributosMergeados, EntidadeModelo.EtiquetaPadrao, this.EtiquetaPersonalizada, EntidadeModelo.Atributos, retirarQuebraLinha);
        }

        /// <summary>
        /// Retorna as etiquetas do caixa de evento
        /// </summary>
        /// <returns></returns>
        public (string etiquetaSuperior, string etiquetaCentral, string etiquetaInferior) GetEtiquetasCaixaDeEvento()
        {
            // One parameters object serves both the upper and the lower label; only AtributoModelo
            // is reassigned between the two lookups.
            AtributoHelperGetParametros getParams = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                AtributosDiscriminadores = this.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
                NomeObjeto = this.EntidadeModelo.Nome,
                RetornarComoString = true,
            };
            // A personalized name takes precedence over the model's default. The attribute is
            // matched by NomeExibicao and the first match is used; with no match the label becomes
            // an empty string.
            if (string.IsNullOrEmpty(EtiquetaSuperiorPersonalizada))
                getParams.AtributoModelo = this.EntidadeModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == this.EntidadeModelo.EtiquetaSuperiorCaixaDeEvento);
            else
                getParams.AtributoModelo = this.EntidadeModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == this.EtiquetaSuperiorPersonalizada);

            string etiquetaSuperior = getParams.AtributoModelo != null ? EntidadeHelper.GetValorAtributo(this, getParams).ToString() : "";

            // The central label uses the same helper as GetEtiqueta but with the event-box central
            // pattern, and passes false so line breaks are kept.
            string etiquetaCentral = ObjetoHelper.GetEtiqueta(this.GetJAtributos(), this.EntidadeModelo.EtiquetaCentralCaixaDeEvento, this.EtiquetaPersonalizada, this.EntidadeModelo.Atributos, false);

            if (string.IsNullOrEmpty(EtiquetaInferiorPersonalizada))
                getParams.AtributoModelo = this.EntidadeModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == this.EntidadeModelo.EtiquetaInferiorCaixaDeEvento);
            else
                getParams.AtributoModelo = this.EntidadeModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == this.EtiquetaInferiorPersonalizada);

            // Same rule as the upper label: with no matching attribute the lower label is an empty
            // string.
            string etiquetaInferior = getParams.AtributoModelo != null ? EntidadeHelper.GetValorAtributo(this, getParams).ToString() : "";
            return (etiquetaSuperior, etiquetaCentral, etiquetaInferior);
        }

    }
}
