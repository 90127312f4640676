/*
 * Serializable job entry, the item type of PerfilFacebook.OndeTrabalhou; Periodo and Local are
 * free-text strings.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class Trabalho
    {
        public string IDFacebook { get; set; }
        public string Empresa { get; set; }
        public string Cargo { get; set; }
        public string Periodo { get; set; }
        public string Local { get; set; }
    }
}
