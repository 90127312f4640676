using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Classe que armazena a connfiguração de data/hora para ser utilizada nas
    /// consultas do mapa
    /// </summary>
    [Serializable]
    public class ConfiguracaoDataHoraMapa
    {
        /// <summary>
        /// Tipo do objeto: Entidade/Ligação
        /// </summary>
        public TipoObjeto TipoObjeto { get; set; }
        /// <summary>
        /// Nome do objeto. Ex.: Entidade:Telefonema
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Nome do atributo o qual ele irá consultar se a entidade/ligação existe entre as datas
        /// </summary>
        public string AtributoDataHora { get; set; }
        /// <summary>
        /// Nome do atributo caso a data e hora é filtrada em um único atributo
        /// </summary>
        public string AtributoData { get; set; }
        /// <summary>
        /// Nome do atrinuto em caso a configuração de data/hora é filtrada em dois atributos
        /// </summary>
        public string AtributoHora { get; set; }
    }
}
