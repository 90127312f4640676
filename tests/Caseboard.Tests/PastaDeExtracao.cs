using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace Caseboard.Tests
{
    /// <summary>
    /// A folder of small SQLite files that a test writes, as a phone extraction holds them; removed at the end.
    /// </summary>
    public abstract class PastaDeExtracao : IDisposable
    {
        protected readonly string pasta;

        protected PastaDeExtracao(string prefixo)
        {
            pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), prefixo + Guid.NewGuid())).FullName;
            DbProviderFactories.RegisterFactory("SQLite_Factory", SQLiteFactory.Instance);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        protected FileInfo Banco(string nome, params string[] comandos)
        {
            string arquivo = Path.Combine(pasta, nome);
            using (var conexao = new SQLiteConnection($"Data Source={arquivo}"))
            {
                conexao.Open();
                foreach (string sql in comandos)
                    using (var cmd = new SQLiteCommand(sql, conexao))
                        cmd.ExecuteNonQuery();
            }
            return new FileInfo(arquivo);
        }
    }
}
