/*
 * Data-contract record for a subflow step in a workflow, with localized display text for its actor
 * type and for how its process model is chosen.
 */
using _solrezo.Languages;
using System.Runtime.Serialization;

namespace _solrezo.Caseboard.Entities
{
    [DataContract]
    public class SubFluxoWorkFlow
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int? IdModelo { get; set; }
        [DataMember]
        public int IdAtor { get; set; }
        [DataMember]
        public TipoAtor TipoAtor { get; set; }
        /// <summary>
        /// Derived from TipoAtor through Lang.Label; any value other than Interno or Externo gives
        /// an empty string.
        /// </summary>
        [DataMember]
        public string _tipoAtor
        {
            get => TipoAtor == TipoAtor.Interno ? Lang.Label("Interno") : 
                TipoAtor == TipoAtor.Externo ? Lang.Label("Externo") : string.Empty;

            // The empty setter lets a serializer assign the member without effect, since the text
            // always comes from TipoAtor.
            set { }
        }
        [DataMember]
        public string Nome { get; set; }
        [DataMember]
        public string Descricao { get; set; }
        [DataMember]
        public DefinicaoSubfluxo DefinicaoSubfluxo { get; set; }
        [DataMember]
        public TarefaCaso TarefaCaso { get; set; }

        /// <summary>
        /// Retorna as definicões do subfluxo para exibição na UI
        /// </summary>
        public string GetTextoDefinicaoDoSubfluxo()
        {
            // Caso and Modelo map to two localized messages; any other definition yields an empty
            // string.
            return DefinicaoSubfluxo == DefinicaoSubfluxo.Caso ? Lang.Message("Modelo_de_processo_definido_na_execucao_do_caso") :
                DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo ? Lang.Message("Modelo_de_processo_pre_definido") : "";
        }
    }
}
