using System.Data.SQLite;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class ConexaoSQLite
    {
        /// <summary>
        /// The connection is returned unopened; the caller opens and disposes it. With
        /// Read Only=True, any write through it fails.
        /// </summary>
        public static SQLiteConnection GetConexao(string arquivoBD)
        {
            return new SQLiteConnection("Data Source = " + arquivoBD + ";Read Only=True;Cache=Shared;");
        }
    }
}
