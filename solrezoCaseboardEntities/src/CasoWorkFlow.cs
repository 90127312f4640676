using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Full case record with its flow diagram, tasks, teams, folders, targets and people involved.
    /// </summary>
    public class CasoWorkFlow
    {
        #region Propriedades

        /// <summary>
        /// ID do caso salvo do banco de dados do CaboWeb
        /// </summary>
        public int IdBanco { get; set; }

        /// <summary>
        /// Nome do Caso
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Descrição do Caso
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Fluxo do CaseBoardjs
        /// </summary>
        public Byte[] Fluxo { get; set; }

        /// <summary>
        /// Informação de qual modelo esse caso seguiu.
        /// </summary>
        public string Modelo { get; set; }                

        public List<EquipeWorkFlow> EquipesNoCaso { get; set; }

        /// <summary>
        /// Lista de tarefas do fluxo do CaseBoardjs
        /// </summary>
        public List<TarefaCaso> Tarefas { get; set; } = new List<TarefaCaso>();

        /// <summary>
        /// Diretório raiz do caso no servidor de documentos.
        /// </summary>
        public string CaminhoPastaRaiz { get; set; }

        /// <summary>
        /// Lists start empty so callers can add items without null checks; EquipesNoCaso has no
        /// initializer and may be null.
        /// </summary>
        public List<Entidade> Alvos { get; set; } = new List<Entidade>();

        public List<Entidade> Envolvidos { get; set; } = new List<Entidade>();

        public List<PastaEstrutura> EstruturaDePastas { get; set; } = new List<PastaEstrutura>();

        /// <summary>
        /// Hora de inicialização do caso
        /// </summary>
        public DateTime DataInicio { get; set; }

        public DateTime? DataFim { get; set; }
        public string TempoEstimadoConclusao { get; set; } 
        #endregion
    }
}
