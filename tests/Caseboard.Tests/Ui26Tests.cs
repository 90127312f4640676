using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using _solrezo.Caseboard.BLL;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// UI issue 26: the Android explorer's Uber locations node (CarregaTreeviewAndroid, EnviarDados), read from the
    /// Uber app's place cache that ExploradorCelular maps under "Localizacao"/"Uber".
    /// </summary>
    public class Ui26Tests : IDisposable
    {
        readonly string pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ui26-" + Guid.NewGuid())).FullName;

        public Ui26Tests() => DbProviderFactories.RegisterFactory("SQLite_Factory", SQLiteFactory.Instance);

        public void Dispose()
        {
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        [Fact]
        public void AndroidUberPlacesAreCountedAndReadAsLocations()
        {
            string arquivo = Path.Combine(pasta, "place_cache_db");
            using (var conexao = new SQLiteConnection($"Data Source={arquivo}"))
            {
                conexao.Open();
                using var cmd = new SQLiteCommand("CREATE TABLE place (place_result TEXT, timestamp_ms INTEGER);" +
                    "INSERT INTO place VALUES ('{\"title\":\"Rua A, 10\",\"subtitle\":\"Centro, Recife\",\"location\":{\"latitude\":-8.05,\"longitude\":-34.9}}', 1600000000000)", conexao);
                cmd.ExecuteNonQuery();
            }
            SQLiteConnection.ClearAllPools();
            var banco = new FileInfo(arquivo);

            Assert.Equal(1, AndroidBO.GetLocalizacoesUberContador(banco));
            Assert.Equal(0, AndroidBO.GetLocalizacoesUberContador(null));
            var local = Assert.Single(AndroidBO.GetLocalizacoesUber(banco));
            Assert.Equal("Rua A, 10 - Centro, Recife", local.Descricao);
            Assert.Equal(-8.05, double.Parse(local.Latitude, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(-34.9, double.Parse(local.Longitude, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("place_cache_db", local.ArquivoOrigem);
        }
    }
}
