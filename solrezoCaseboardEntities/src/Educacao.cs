/*
 * Serializable education entry, the item type of PerfilFacebook.OndeEstudou; Periodo is free text,
 * not a date range.
 */
using System;
namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class Educacao
    {
        public string IDFacebook { get; set; }
        public string Intituicao { get; set; }
        public string Curso { get; set; }
        public string Periodo { get; set; }
    }
}
