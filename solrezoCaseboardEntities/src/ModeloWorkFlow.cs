/*
 * Data records for process models: the model itself, with audit fields, initial and final field
 * lists and folders, and a grid row summarizing a model with its tasks. Display strings for the
 * type and the dates are computed on each read through helper calls.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public class ModeloWorkFlow
    {
        public int IdBanco { get; set; }
        public int IdPasta { get; set; }
        public string Nome { get; set; }
        public string? Descricao { get; set; }
        public TipoWorkflow Tipo { get; set; }
        public string _tipo
        {
            // Read-only text for Tipo, produced by EnumsTransform each time it is read.
            get => EnumsTransform.GetTipoWorkflow(Tipo);
        }
        public string? Padrao { get; set; }
        public bool AplicarPadrao { get; set; }
        public int Sequencial { get; set; }
        public byte[]? Diagrama { get; set; }
        public bool Editavel { get; set; }
        public bool Publico { get; set; }
        public int UsuarioIdCriacao { get; set; }
        public DateTime DataCriacao { get; set; }
        public int? UsuarioIdAlteracao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public List<string> CamposIniciais { get; set; } = new List<string>();
        public List<string> CamposFinais { get; set; } = new List<string>();
        public List<PastaEstrutura> PastasWorkFlow { get; set; } = new List<PastaEstrutura>();

    }
    public class ModeloWorkFlowDataGrid
    {
        public string Nome { get; set; }
        /// <summary>
        /// Counted from Tarefas on every read, so a row holding three TarefaDataGrid entries
        /// reports 3 without any separate setter.
        /// </summary>
        public int Quantidade_Tarefas { get => Tarefas.Count(); }
        public string Administrador { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string _dataCriacao => StringHelper.GetStringData(DataCriacao);
        /// <summary>
        /// Empty string when the model was never changed, that is, when DataAlteracao is null.
        /// </summary>
        public string _dataAlteracao => DataAlteracao.HasValue? StringHelper.GetStringData(DataAlteracao.Value) : "";
        public List<TarefaDataGrid> Tarefas { get; set; } = new List<TarefaDataGrid>();
    }

}
