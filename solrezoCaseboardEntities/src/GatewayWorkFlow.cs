/*
 * Data-contract record for a workflow gateway, linking its type, responsible team and case task;
 * only members marked DataMember take part in data-contract serialization.
 */
using System.Runtime.Serialization;

namespace _solrezo.Caseboard.Entities
{
    [DataContract]
    public class GatewayWorkFlow
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Nome { get; set; }
        [DataMember]
        public string Descricao { get; set; }
        [DataMember]
        public TipoGateway Tipo { get; set; }
        [DataMember]
        public EquipeWorkFlow Responsavel { get; set; }
        [DataMember]
        public TarefaCaso TarefaCaso { get; set; }
    }
}
