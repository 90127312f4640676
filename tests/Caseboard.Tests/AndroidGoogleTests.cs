using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>Google Maps (gmm_storage.db, gmm_myplaces.db) and Gmail bigTopDataDB files read through AndroidBO.</summary>
    public class AndroidGoogleTests : PastaDeExtracao
    {
        public AndroidGoogleTests() : base("android-google-") { }

        [Fact]
        public void GoogleMapsAndGmailBigTopAreCountedAndListed()
        {
            var storage = Banco("gmm_storage.db",
                "CREATE TABLE gmm_storage_table(_key_pri TEXT, _key_sec TEXT, _data BLOB)",
                "INSERT INTO gmm_storage_table VALUES ('lugar', 'a1', x'0a01'), ('lugar', 'a2', NULL)");
            var myplaces = Banco("gmm_myplaces.db",
                "CREATE TABLE sync_item(corpus INTEGER, key_string TEXT, timestamp INTEGER, latitude INTEGER, longitude INTEGER, sync_item BLOB)",
                "INSERT INTO sync_item VALUES (13, 'casa', 1600000000000, -23550520, -46633309, x'00')");
            var bigTop = Banco("bigTopDataDB.123",
                "CREATE TABLE item_messages(row_id INTEGER PRIMARY KEY, zipped_message_proto BLOB)",
                "INSERT INTO item_messages(zipped_message_proto) VALUES (x'78'), (x'79')");
            var dispositivo = new Dispositivo { ListaArquivosDados = new() { ["Localizacao"] = new() { ["Google"] = new List<FileInfo> { storage } } } };

            Assert.Equal(2, AndroidBO.GetLocalizacoesGoogleContador(storage));
            Assert.Equal(new[] { "lugar a1", "lugar a2" }, AndroidBO.GetLocalizacoesGoogle(dispositivo).Select(l => l.Descricao));

            Assert.Equal(1, AndroidBO.GetItensPesquisadosGoogleMapsContador(myplaces));
            var item = AndroidBO.GetItensPesquisadosGoogleMaps(myplaces).Single();
            Assert.Equal(("casa", -23.55052, -46.633309, new DateTime(2020, 9, 13, 12, 26, 40, DateTimeKind.Utc).ToLocalTime()),
                (item.Valor, double.Parse(item.Latitude), double.Parse(item.Longitude), item.Data.Value));

            Assert.Equal(2, AndroidBO.GetEmailsGmailContador(bigTop));
            Assert.Equal(new[] { 1, 2 }, AndroidBO.GetEmailGmailBigTopData(bigTop, "a@gmail.com").Select(e => e.Id));
        }
    }
}
