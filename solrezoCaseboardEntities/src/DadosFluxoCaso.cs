/*
 * Carries a case's name, expected end date and diagram bytes together.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    public class DadosFluxoCaso
    {
        public string NomeCaso { get; set; }
        public DateTime DataPrevistaFim { get; set; }
        public Byte[] Diagrama { get; set; }
    }
}
