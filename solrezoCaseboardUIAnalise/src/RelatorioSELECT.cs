using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Escapes the key values that the integrated-base explode (ItensRelacionados.SqlExplodirBasesIntegradas) concatenates
    /// inside quotes in its SELECT.
    /// </summary>
    public static class RelatorioSELECT
    {
        /// <summary>
        /// Doubles each apostrophe. With escaparBarras (every engine but Access), MySQL-family
        /// engines, which read a backslash as an escape, also get each backslash doubled.
        /// </summary>
        public static string TratarApostrofos(string valor, BancoDeDados banco, bool escaparBarras)
        {
            if (string.IsNullOrEmpty(valor))
                return valor;
            if (escaparBarras && (banco == BancoDeDados.MySQL || banco == BancoDeDados.MariaDB || banco == BancoDeDados.MySQL8 || banco == BancoDeDados.MySQLODBC || banco == BancoDeDados.MySQLDevart))
                valor = valor.Replace("\\", "\\\\");
            return valor.Replace("'", "''");
        }
    }
}
