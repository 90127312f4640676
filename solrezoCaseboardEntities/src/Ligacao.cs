using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Media;


namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Representa uma ligação entre 2 entidades, em relacionamentos do tipo n:n.
    /// Em relacionamentos do tipo 1:n é representado apenas como um atributo lista na entidade.
    /// </summary>
    [Serializable]
    public class Ligacao : Caseboard.Entities.Objeto
    {
        /// <summary>True when the link carries integrated-base keys (ChavesBasesIntegradas), so the explode can search it in its base.</summary>
        public bool PodePesquisarBaseIntegrada => Atributos != null && GetJAtributos()?["ChavesBasesIntegradas"] is JArray chaves && chaves.Count > 0;
        public LigacaoModelo LigacaoModelo { get; set; }

        /// <summary>
        /// Always the localized "Ligacao" label, whatever the link model is.
        /// </summary>
        public string Tipo { get { return Lang.Label("Ligacao"); } }

        public Entidade EntidadeA { get; set; }

        public Entidade EntidadeB { get; set; }

        /// <summary>
        /// Throws when LigacaoModelo is null, which is the case after the JSON constructor.
        /// </summary>
        public string NomeExibicao { get { return LigacaoModelo.NomeExibicao; } }

        /// <summary>
        /// Uses the single-line form of the label.
        /// </summary>
        public string Etiqueta { get { return GetEtiqueta(true); } }//retira as quebras de linha, senão as ligações ficariam incorretas

        /// <summary>
        /// Throws when EntidadeA has not been set.
        /// </summary>
        public string EtiquetaEntidadeA { get { return EntidadeA.Etiqueta; } }

        public string EtiquetaEntidadeB { get { return EntidadeB.Etiqueta; } }

        public System.Windows.Media.Brush Cor { get; set; } = System.Windows.Media.Brushes.Black;

        public System.Windows.Media.Brush CorContornoSetas { get; set; } = System.Windows.Media.Brushes.Black;

        public System.Windows.Media.Brush CorPreenchimentoSetas { get; set; } = System.Windows.Media.Brushes.Black;

        public EstiloLinha EstiloDaLinha { get; set; }

        public int Espessura { get; set; } = 1;

        public string Direcao { get; set; } = "-";

        /// <summary>
        /// Cria um objeto do tipo ligação à partir do modelo
        /// </summary>
        /// <param name="ligacaoModelo">Ligação modelo a qual a conexão pertence</param>
        /// <param name="entidadeA">Entidade de origem do relacionamento</param>
        /// <param name="entidadeB">Entidade de destino do relacionamento</param>
        /// <param name="idUsuarioCriacao">Usuario que esta criando a nova ligação</param>
        public Ligacao(LigacaoModelo ligacaoModelo, Entidade entidadeA, Entidade entidadeB, int? idUsuarioCriacao)
        {
            //prencher atributos Padrao
            var jAtributosPadrao = new JObject();
            // The creation time is stored in invariant-culture text so it can be read back the
            // same way on any locale.
            jAtributosPadrao["DataCriacao"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            jAtributosPadrao["UsuarioIdCriacao"] = idUsuarioCriacao;
            jAtributosPadrao["IdsBancosTemporarios"] = "";
            //prencher jAtributos

            var jLigacao = new JObject();
            jLigacao["AtributosPadrao"] = jAtributosPadrao;
            jLigacao["AtributosEspecificos"] = new JObject();
            jLigacao["ChavesBasesIntegradas"] = new JArray();

            // The JSON is set before the entities and model are assigned, so anything triggered by
            // the set call cannot use them yet.
            SetJAtributos(jLigacao, atualizarHash: true);

            EntidadeA = entidadeA;
            EntidadeB = entidadeB;
            LigacaoModelo = ligacaoModelo;
        }

        /// <summary>
        /// Cria um objeto do tipo ligação à partir do formato JSON
        /// </summary>
        /// <param name="jLigacao">Ligação nó-filho do Json da EstruturaCaseboard que possui todos os atributos e configurações da ligação</param>
        /// <param name="entidadeA">Entidade de origem do relacionamento</param>
        /// <param name="entidadeB">Entidade de destino do relacionamento</param>
        public Ligacao(JToken jLigacao, Entidade entidadeA, Entidade entidadeB)
        {
            // Only these three nodes are copied, so other keys in the source JSON are dropped. A
            // missing node is stored as null.
            var jAtributos = new JObject();
            jAtributos["AtributosPadrao"] = jLigacao["AtributosPadrao"];
            jAtributos["AtributosEspecificos"] = jLigacao["AtributosEspecificos"];
            jAtributos["ChavesBasesIntegradas"] = jLigacao["ChavesBasesIntegradas"];

            SetJAtributos(jAtributos, atualizarHash: true);
            EntidadeA = entidadeA;
            // LigacaoModelo is left unset here, and Etiqueta and NomeExibicao will throw until the
            // caller assigns it.
            EntidadeB = entidadeB;
        }

        public string GetEtiqueta(bool retirarQuebraLinha = false)
        {
            // Only the link model's attributes are used to fill placeholders.
            return ObjetoHelper.GetEtiqueta(GetJAtributos(), LigacaoModelo.EtiquetaPadrao, EtiquetaPersonalizada, LigacaoModelo.Atributos, retirarQuebraLinha);
        }
    }
}
