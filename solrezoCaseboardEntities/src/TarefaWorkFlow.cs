/*
 * Data records for workflow tasks and their configurable attributes. A task carries deadlines,
 * consumed and produced documents and an attribute configuration. ConfiguracaoAtributos turns its
 * name, display name and attribute list into a JSON object with MontarJConfiguracoes and fills
 * itself back from such an object with GetConfiguracoes. Both methods use the keys Nome,
 * NomeExibicao and Atributos, with each attribute holding Nome, NomeExibicao, Padrao and
 * AplicarPadrao.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace _solrezo.Caseboard.Entities
{
    [DataContract]
    public class TarefaWorkFlow
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdModelo { get; set; }
        [DataMember]
        public int IdAtor { get; set; }
        [DataMember]
        public string Nome { get; set; }
        [DataMember]
        public string Descricao { get; set; }
        [DataMember]
        public TipoTarefa TipoTarefa { get; set; }
        [DataMember]
        public TipoAtor TipoAtor { get; set; }
        [DataMember]
        public string _tipoAtor
        {
            // Localized label for TipoAtor; the empty setter keeps the member writable for
            // serialization while the value stays derived.
            get => TipoAtor == TipoAtor.Interno ? Lang.Label("Interno") : TipoAtor == TipoAtor.Externo ? Lang.Label("Externo") : string.Empty;
            set { }
        }
        [DataMember]
        public int PrazoTarefa { get; set; }
        [DataMember]
        public int PrazoNotificacao { get; set; }
        [DataMember]
        public TipoPeriodo TipoPeriodo { get; set; }
        [DataMember]
        public TipoPeriodo PeriodoNotificacao { get; set; }
        /// <summary>
        /// Neither document list is initialized here, so both are null until assigned.
        /// </summary>
        [DataMember]
        public List<DocumentoWorkFlow> DocumentosConsumidos { get; set; }
        [DataMember]
        public List<DocumentoWorkFlow> DocumentosProduzidos { get; set; }
        [DataMember]
        public int PastaID { get; set; }
        [DataMember]
        public TarefaCaso TarefaCaso { get; set; }
        [DataMember]
        public ConfiguracaoAtributos Atributos { get; set; }
        [DataMember]
        public int UsuarioIdCriacao { get; set; }
        [DataMember]
        public DateTime DataCriacao { get; set; }
    }

    public class ConfiguracaoAtributos
    {
        public int IdTarefa { get; set; }
        public string Nome { get; set; }
        public string NomeExibicao { get; set; }
        public List<AtributoTarefa> Atributos { get; set; } = new List<AtributoTarefa>();

        /// <summary>
        /// Builds a fresh JObject on each call; IdTarefa and each attribute's Tipo and Sequencia
        /// are not written, so they do not survive a round trip through GetConfiguracoes.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject MontarJConfiguracoes()
        {
            Newtonsoft.Json.Linq.JObject jConfiguracoes = new Newtonsoft.Json.Linq.JObject();

            jConfiguracoes["Nome"] = Nome;
            jConfiguracoes["NomeExibicao"] = NomeExibicao;
            jConfiguracoes["Atributos"] = new Newtonsoft.Json.Linq.JArray();

            // One JObject per attribute, appended in list order, so the JSON array keeps the order
            // of Atributos.
            foreach (var atributo in Atributos)
            {
                var jAtributo = new Newtonsoft.Json.Linq.JObject();
                jAtributo["Nome"] = atributo.Nome;
                jAtributo["NomeExibicao"] = atributo.NomeExibicao;
                jAtributo["Padrao"] = atributo.Padrao;
                jAtributo["AplicarPadrao"] = atributo.AplicarPadrao;

                (jConfiguracoes["Atributos"] as Newtonsoft.Json.Linq.JArray).Add(jAtributo);
            }


            return jConfiguracoes;
        }

        /// <summary>
        /// Expects the shape MontarJConfiguracoes produces; a missing key makes the JObject indexer
        /// return null and the ToString call throw. Attributes are appended to the current list, so
        /// calling it twice on one instance adds every attribute twice.
        /// </summary>
        internal void GetConfiguracoes(Newtonsoft.Json.Linq.JObject jConfiguracoes)
        {

            Nome = jConfiguracoes["Nome"].ToString();
            NomeExibicao = jConfiguracoes["NomeExibicao"].ToString();

            foreach (Newtonsoft.Json.Linq.JObject jAtributo in jConfiguracoes["Atributos"] as Newtonsoft.Json.Linq.JArray)
            {
                AtributoTarefa atributoTarefa = new AtributoTarefa();

                atributoTarefa.Nome = jAtributo["Nome"].ToString();
                atributoTarefa.NomeExibicao = jAtributo["NomeExibicao"].ToString();
                atributoTarefa.Padrao = jAtributo["Padrao"].ToString();
                // Cast rather than ToString, since MontarJConfiguracoes stores AplicarPadrao as a
                // JSON boolean.
                atributoTarefa.AplicarPadrao = (bool)jAtributo["AplicarPadrao"];

                Atributos.Add(atributoTarefa);
            }
        }
    }
    public class AtributoTarefa
    {
        public string Nome { get; set; }
        public string NomeExibicao { get; set; }
        public int Tipo { get; set; }
        public string _tipo
        {
            // Tipo is stored as an int and cast to TipoDeDado before EnumsTransform turns it into
            // text; the setter ignores assigned values.
            get => Caseboard.Entities.EnumsTransform.RetornaStringTipoDeDado((TipoDeDado)Tipo);
            set { }
        }
        public bool AplicarPadrao { get; set; } = false;
        public string? Padrao { get; set; }
        public int Sequencia { get; set; }

    }
}
