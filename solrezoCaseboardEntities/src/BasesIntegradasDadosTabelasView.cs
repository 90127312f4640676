/*
 * Holds one table column's description, with table name, column name, column type and nullability
 * all kept as strings.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    public class BasesIntegradasDadosTabelasView
    {
        public string NomeTabela { get; set; }
        public string NomeColuna { get; set; }
        public string TipoColuna { get; set; }
        public string Nullable { get; set; }
    }
}
