/*
 * One detail row per task; null dates mean the start or expected finish is not set.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    public class TarefasDetalhesDataGrid
    {
        public String Nome { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? PrevisaoTermino { get; set; }
        public String Responsavel { get; set; }
        public String Observacao { get; set; }
    }
}
