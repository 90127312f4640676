/*
 * Pairs a SQL query string with its list of DBHelper parameters; the constructor stores both
 * references as given, and neither can be reassigned from outside the class.
 */
using System.Collections.Generic;
using System.Data.Common;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.DAL
{
    public class LogCommand
    {
        public string Query { get; private set; }

        public List<DBHelper.Parametro> Parametros { get; private set; }

        public LogCommand(List<DBHelper.Parametro> parametros, string query)
        {
            Parametros = parametros;
            Query = query;
        }
    }
}
