/*
 * Wraps a case entity together with a team id and exposes the case name and planned end date as
 * display strings. Both properties use RetornarValor, which resolves the attribute by its
 * interface name on the default "Caso" entity. It then maps that attribute to the entity's model
 * and reads the raw value without applying any mask.
 */
using _solrezo.Caseboard.Entities;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemCasoPendente
    {
        public ItemCasoPendente(Entidade entidadeCaso, int equipeID)
        {
            EntidadeCaso = entidadeCaso;
            EquipeID = equipeID;
        }

        public int EquipeID { get; set; }
        public Entidade EntidadeCaso { get; set; }
        
        public string _nomeCaso => RetornarValor("Nome");
        public string _dataTerminoPrevisto => RetornarValor("Data Hora Fim Previsto");

        /// <summary>
        /// The whole lookup runs again on every property read; nothing is cached, and a null
        /// attribute value comes back as null.
        /// </summary>
        private string RetornarValor(string nomeInterface)
        {
            var jAtributos = EntidadeCaso.GetJAtributos();
            var atributoPadraoEntidadeCaso = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            // The default attribute's NomeNoCaseboard links the interface name to the matching
            // attribute in this entity's own model.
            var atributoModeloEntidadeCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoEntidadeCaso.NomeNoCaseboard);

            var atributoGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                AtributoModelo = atributoModeloEntidadeCaso,
                RetornarComoString = true
            };

            return AtributoHelper.GetValorAtributo(jAtributos, atributoGet)?.ToString();
        }
    }
}
