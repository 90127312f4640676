using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// An Android extraction made of small SQLite files with the tables AndroidDAL reads, read through AndroidBO.
    /// </summary>
    public class AndroidTests : PastaDeExtracao
    {
        // 1600000000000 ms after 1970 is 2020-09-13 12:26:40 UTC.
        const long T0 = 1600000000000;
        static readonly DateTime D0 = new DateTime(2020, 9, 13, 12, 26, 40);
        public AndroidTests() : base("android-") { }

        static Dispositivo Dispositivo(params ContatoExplorador[] contatos) => new Dispositivo
        {
            Contatos = contatos.ToList(),
            ListaArquivosDados = new() { ["Contatos"] = new(), ["Chats"] = new(), ["Ligacoes"] = new() }
        };

        static ContatoExplorador Contato(string nome, string numero, string identificador = null) => new ContatoExplorador
        {
            Nome = nome, Numero = numero, Identificador = identificador, Numeros = new() { new ContatoTelefones { Numero = numero } }
        };

        [Fact]
        public void SmsConversationsComeFromMmssmsWithUnixDates()
        {
            var sms = Banco("mmssms.db",
                "CREATE TABLE sms(_id INTEGER PRIMARY KEY, address TEXT, date INTEGER, type INTEGER, read INTEGER, body TEXT)",
                $"INSERT INTO sms(address, date, type, read, body) VALUES ('+5511987654321', {T0}, 1, 1, 'oi'), ('+5511987654321', {T0 + 60000}, 2, 1, 'tudo bem'), ('555', {T0}, 1, 0, 'promo')");
            var dispositivo = Dispositivo(Contato("Ana", "+5511987654321"));

            var conversas = AndroidBO.GetMensagensSMS(dispositivo, sms);

            Assert.Equal(new[] { "+5511987654321", "555" }, conversas.Select(c => c.TelefoneContato));
            Assert.Equal(new[] { "Ana", "555" }, conversas.Select(c => c.NomeContato));
            Assert.Equal(new[] { "oi", "tudo bem" }, conversas[0].Mensagens.Select(m => m.TextoMensagem));
            Assert.Equal(D0, conversas[0].Mensagens[0].DataMensagem);
            Assert.Equal(D0.AddMinutes(1), conversas[0].DataUltimaMensagem);
            Assert.Equal(3, AndroidBO.GetMensagensTodasContador(sms));
            Assert.Equal(1, AndroidBO.GetMensagensEnviadasContador(sms));

            // A native message whose recipients column is null belongs to no contact of the book.
            var semNumero = Banco("message_content.db",
                "CREATE TABLE message_content(created_timestamp INTEGER, is_read INTEGER, text TEXT, recipients TEXT)",
                $"INSERT INTO message_content VALUES ({T0}, 1, 'rascunho', NULL)");
            var nativa = Assert.Single(AndroidBO.GetSMSNativo(new[] { semNumero }, dispositivo));
            Assert.Equal(("rascunho", (ContatoExplorador)null, ""), (nativa.TextoMensagem, nativa.Contato, nativa.NomeContato));
        }

        [Fact]
        public void ContactsComeFromContacts2AndWhatsAppWithTheNativeDates()
        {
            var contacts2 = Banco("contacts2.db",
                "CREATE TABLE contacts(_id INTEGER PRIMARY KEY, name_raw_contact_id INTEGER, lookup TEXT, last_time_contacted INTEGER, contact_last_updated_timestamp INTEGER)",
                "CREATE TABLE raw_contacts(_id INTEGER PRIMARY KEY, contact_id INTEGER, display_name TEXT)",
                "CREATE TABLE mimetypes(_id INTEGER PRIMARY KEY, mimetype TEXT)",
                "CREATE TABLE data(_id INTEGER PRIMARY KEY, raw_contact_id INTEGER, mimetype_id INTEGER, data1 TEXT, data4 TEXT)",
                $"INSERT INTO contacts VALUES (1, 10, 'lk-ana', {T0}, {T0 + 1000}), (2, 20, 'lk-bia', NULL, NULL)",
                "INSERT INTO raw_contacts VALUES (10, 1, 'Ana'), (20, 2, 'Bia')",
                "INSERT INTO mimetypes VALUES (5, 'vnd.android.cursor.item/phone_v2'), (6, 'vnd.android.cursor.item/email_v2')",
                "INSERT INTO data VALUES (1, 10, 5, '11 98765-4321', '+5511987654321'), (2, 10, 5, '3333-4444', '33334444'), (3, 10, 6, 'ana@x.com', NULL)");
            // wa.db has no wa_biz_profiles nor wa_block_list: those readers skip the file and the others go on.
            var wa = Banco("wa.db",
                "CREATE TABLE wa_contacts(_id INTEGER PRIMARY KEY, jid TEXT, is_whatsapp_user INTEGER, status TEXT, raw_contact_id INTEGER, display_name TEXT, phone_label TEXT)",
                "INSERT INTO wa_contacts(jid, is_whatsapp_user, status, raw_contact_id, display_name) VALUES ('5511987654321@s.whatsapp.net', 1, 'livre', 10, 'Ana'), ('g1@g.us', 0, NULL, NULL, 'Grupo')");
            var msgstore = Banco("msgstore.db",
                "CREATE TABLE jid(_id INTEGER PRIMARY KEY, user TEXT, raw_string TEXT)",
                "CREATE TABLE message_vcard_jid(_id INTEGER PRIMARY KEY, vcard_jid_row_id INTEGER)",
                "INSERT INTO jid VALUES (1, '5521912345678', '5521912345678@s.whatsapp.net')",
                "INSERT INTO message_vcard_jid VALUES (1, 1)");
            var dispositivo = Dispositivo();
            dispositivo.ListaArquivosDados["Contatos"]["Nativo"] = new() { contacts2 };
            dispositivo.ListaArquivosDados["Contatos"]["WhatsApp"] = new() { wa };
            dispositivo.ListaArquivosDados["Chats"]["WhatsApp"] = new() { msgstore };

            AndroidBO.GetContatosTODOS(dispositivo);

            var contatos = dispositivo.Contatos;
            Assert.Equal(new[] { "lk-ana", "lk-bia", "5511987654321@s.whatsapp.net", "5521912345678@s.whatsapp.net" }, contatos.Select(c => c.Identificador));
            Assert.Equal(new[] { 1, 2, 3, 4 }, contatos.Select(c => c.Id));
            Assert.Equal("11 98765-4321\n3333-4444", contatos[0].Numero);
            Assert.Equal(D0, contatos[0].UltimoContato);
            Assert.Null(contatos[1].UltimoContato);
            Assert.Equal(("livre", "5511987654321", D0, D0.AddSeconds(1)), (contatos[2].Status, contatos[2].Numero, contatos[2].UltimoContato, contatos[2].UltimaAlteracao));
            Assert.Equal("5521912345678", contatos[3].Numero);

            // The Google contacts of the same contacts2.db: its native dates, none where the row has none.
            var google = AndroidBO.GetContatosGoogle(new() { contacts2 });
            Assert.Equal(new[] { ("Ana", (DateTime?)D0, (DateTime?)D0.AddSeconds(1)), ("Bia", null, null) },
                google.Select(c => (c.Nome, c.UltimoContato, c.UltimaAlteracao)));
        }

        [Fact]
        public void CallsComeFromCallLogMatchedOnTheLastEightDigits()
        {
            var calllog = Banco("calllog.db",
                "CREATE TABLE calls(_id INTEGER PRIMARY KEY, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)",
                $"INSERT INTO calls(number, date, duration, type) VALUES ('011987654321', {T0}, 125, 1), ('999', {T0 + 5000}, 0, 3)");
            var ana = Contato("Ana", "5511987654321");
            var dispositivo = Dispositivo(ana);
            dispositivo.ListaArquivosDados["Ligacoes"]["Nativo"] = new() { calllog };

            var ligacoes = AndroidBO.GetLigacoesTelefone(dispositivo);

            Assert.Equal(2, ligacoes.Count);
            Assert.Equal((D0, "00:02:05", ana), (ligacoes[0].Data, ligacoes[0].Duracao, ligacoes[0].Contato));
            Assert.Equal((D0.AddSeconds(5), "00:00:00", (ContatoExplorador)null), (ligacoes[1].Data, ligacoes[1].Duracao, ligacoes[1].Contato));
            Assert.Equal(2, AndroidBO.GetLigacoesTelefoneCallLogContado(calllog));
        }

        [Fact]
        public void CallsFromContacts2ReadTheCallTypeAsCallLogDoes()
        {
            const string calls = "CREATE TABLE calls(_id INTEGER PRIMARY KEY, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)";
            string linhas = $"INSERT INTO calls(number, date, duration, type) VALUES ('011987654321', {T0}, 125, 1), ('011987654321', {T0 + 5000}, 30, 2), ('011987654321', {T0 + 10000}, 0, 3)";
            var dispositivo = Dispositivo(Contato("Ana", "5511987654321"));
            dispositivo.ListaArquivosDados["Ligacoes"]["Nativo"] = new() { Banco("contacts2.db", calls, linhas), Banco("calllog.db", calls, linhas) };

            var ligacoes = AndroidBO.GetLigacoesTelefone(dispositivo);

            // Android's call log type: 1 is a call received from the number, 2 one placed to it, 3 one missed from it, in either file.
            var tipos = new[] { (Lang.Label("Recebida"), Lang.Label("De")), (Lang.Label("Efetuada"), Lang.Label("Para")) };
            // contacts2.db names the missed call in Tipo; calllog.db reads it as received and names it in Status.
            var esperado = tipos.Append((Lang.Label("Perdida"), Lang.Label("De"))).Concat(tipos).Append((Lang.Label("Recebida"), Lang.Label("De")));
            Assert.Equal(esperado, ligacoes.Select(l => (l.Tipo, l.DePara)));
            Assert.Equal($"{Lang.Label("De")}: 011987654321 (Ana)", ligacoes[2].Participantes);
        }

        [Fact]
        public void WhatsAppContactsFileWithoutItsChatDatabaseDoesNotStopTheNextFile()
        {
            const string contatos = "CREATE TABLE wa_contacts(_id INTEGER PRIMARY KEY, jid TEXT, is_whatsapp_user INTEGER, status TEXT, raw_contact_id INTEGER, display_name TEXT, phone_label TEXT)";
            var wa = Banco("wa.db", contatos, "INSERT INTO wa_contacts(jid, is_whatsapp_user, display_name) VALUES ('5511987654321@s.whatsapp.net', 1, 'Ana')");
            var wa1 = Banco("wa_1.db", contatos, "INSERT INTO wa_contacts(jid, is_whatsapp_user, display_name) VALUES ('5521912345678@s.whatsapp.net', 1, 'Bia')");
            // Only the second install's chat database was extracted.
            var msgstore1 = Banco("msgstore_1.db",
                "CREATE TABLE jid(_id INTEGER PRIMARY KEY, user TEXT, raw_string TEXT)",
                "CREATE TABLE message_vcard_jid(_id INTEGER PRIMARY KEY, vcard_jid_row_id INTEGER)");
            var dispositivo = Dispositivo();
            dispositivo.ListaArquivosDados["Contatos"]["WhatsApp"] = new() { wa, wa1 };
            dispositivo.ListaArquivosDados["Chats"]["WhatsApp"] = new() { msgstore1 };

            AndroidBO.GetContatosWhatsApp(dispositivo);

            Assert.Equal(new[] { "5511987654321@s.whatsapp.net", "5521912345678@s.whatsapp.net" }, dispositivo.Contatos.Select(c => c.Identificador));
        }

        [Fact]
        public void ShortFormattedCallNumbersDoNotEndTheCallLog()
        {
            // "0800-123" has 8 characters but only 7 digits.
            const string calls = "CREATE TABLE calls(_id INTEGER PRIMARY KEY, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)";
            string linhas = $"INSERT INTO calls(number, date, duration, type) VALUES ('0800-123', {T0}, 10, 1), ('011987654321', {T0 + 5000}, 30, 2)";
            var ana = Contato("Ana", "5511987654321");
            var dispositivo = Dispositivo(ana);
            dispositivo.ListaArquivosDados["Ligacoes"]["Nativo"] = new() { Banco("contacts2.db", calls, linhas), Banco("calllog.db", calls, linhas) };

            var ligacoes = AndroidBO.GetLigacoesTelefone(dispositivo);

            Assert.Equal(new[] { null, ana, null, ana }, ligacoes.Select(l => l.Contato));
        }

        [Fact]
        public void InstagramRowsWithoutJsonDoNotTakeThePreviousRowsJson()
        {
            var direct = Banco("direct.db",
                "CREATE TABLE threads(_id INTEGER PRIMARY KEY, thread_id TEXT, thread_info TEXT)",
                "CREATE TABLE messages(_id INTEGER PRIMARY KEY, thread_id TEXT, user_id TEXT, message_type TEXT, text TEXT, message TEXT, timestamp INTEGER)",
                "INSERT INTO threads(thread_id, thread_info) VALUES ('t1', '{\"thread_title\":\"Caio\",\"recipients\":[{\"user_id\":\"u2\",\"full_name\":\"Caio\"}]}'), ('t2', NULL)",
                $"INSERT INTO messages(thread_id, user_id, message_type, text, message, timestamp) VALUES ('t1', 'u1', 'text', 'oi', '{{\"user_id\":\"u2\"}}', {T0 * 1000}), ('t1', 'u1', 'text', 'sem json', NULL, {T0 * 1000 + 1000000})");
            var dispositivo = Dispositivo();
            dispositivo.ListaArquivosDados["Chats"]["Instagram"] = new() { direct };

            var chat = Assert.Single(AndroidBO.GetConversasInstagram(dispositivo));

            Assert.Equal("t1", chat.Identificador);
            Assert.Equal(new[] { "oi" }, chat.ListaMensagens.Select(m => m.Texto));
        }

        [Fact]
        public void WhatsAppChatsComeFromMsgstoreWithMessagesAndCalls()
        {
            var msgstore = Banco("msgstore.db",
                "CREATE TABLE chat_list(_id INTEGER PRIMARY KEY, key_remote_jid TEXT)",
                "CREATE TABLE messages(_id INTEGER PRIMARY KEY, key_remote_jid TEXT, key_from_me INTEGER, key_id TEXT, data TEXT, timestamp INTEGER, media_url TEXT, media_mime_type TEXT, media_wa_type TEXT, media_name TEXT, remote_resource TEXT, thumb_image TEXT)",
                "CREATE TABLE message_thumbnails(key_id TEXT, thumbnail BLOB)",
                "CREATE TABLE group_participants(_id INTEGER PRIMARY KEY, gjid TEXT, jid TEXT)",
                "CREATE TABLE jid(_id INTEGER PRIMARY KEY, user TEXT, raw_string TEXT)",
                "CREATE TABLE call_log(_id INTEGER PRIMARY KEY, jid_row_id INTEGER, from_me INTEGER, call_id TEXT, timestamp INTEGER, video_call INTEGER, duration INTEGER, call_result INTEGER)",
                "INSERT INTO chat_list(key_remote_jid) VALUES ('g1@g.us'), ('5511987654321@s.whatsapp.net')",
                $"INSERT INTO messages(key_remote_jid, key_from_me, key_id, data, timestamp, media_wa_type, remote_resource) VALUES " +
                $"('5511987654321@s.whatsapp.net', 0, 'k1', 'oi', {T0}, '0', NULL), ('5511987654321@s.whatsapp.net', 1, 'k2', 'ola', {T0 + 2000}, '0', NULL), " +
                $"('g1@g.us', 0, 'k3', 'bom dia', {T0 + 3000}, '0', '5521912345678@s.whatsapp.net')",
                // An audio whose media_name has no dot, then a later message of the same chat.
                $"INSERT INTO messages(key_remote_jid, key_from_me, key_id, data, timestamp, media_wa_type, media_name, thumb_image) VALUES " +
                $"('g1@g.us', 1, 'k4', NULL, {T0 + 4000}, '2', 'voz', 'Media/voz'), ('g1@g.us', 1, 'k5', 'tchau', {T0 + 5000}, '0', NULL, NULL)",
                "INSERT INTO group_participants(gjid, jid) VALUES ('g1@g.us', '5511987654321@s.whatsapp.net')",
                "INSERT INTO jid VALUES (1, '5511987654321', '5511987654321@s.whatsapp.net')",
                $"INSERT INTO call_log(jid_row_id, from_me, call_id, timestamp, video_call, duration) VALUES (1, 1, 'c1', {T0 + 9000}, 0, 30)");
            var wa = Banco("wa.db",
                "CREATE TABLE wa_contacts(_id INTEGER PRIMARY KEY, jid TEXT, display_name TEXT)",
                "INSERT INTO wa_contacts(jid, display_name) VALUES ('g1@g.us', 'Familia'), ('5521912345678@s.whatsapp.net', 'Bia')");
            var ana = Contato("Ana", "5511987654321", "5511987654321@s.whatsapp.net");
            ana.Origem = _solrezo.Languages.Lang.Label("WhatsApp");
            var dispositivo = Dispositivo(ana);
            dispositivo.ListaArquivos = new() { msgstore, wa };

            var chats = AndroidBO.GetConversasWhatsApp(dispositivo, msgstore);

            var grupo = chats.Single(c => c.Identificador == "g1@g.us");
            Assert.Equal(("Familia", ana), (grupo.Nome, grupo.ListaParticipantes.Single()));
            // A sender who is no longer a participant is named from wa.db.
            Assert.Equal(("bom dia", "Bia", D0.AddSeconds(3)), (grupo.ListaMensagens[0].Texto, grupo.ListaMensagens[0].Participante, grupo.ListaMensagens[0].Data));
            Assert.Equal(new[] { "bom dia", "voz", "tchau" }, grupo.ListaMensagens.Select(m => m.Midia ?? m.Texto));
            var individual = chats.Single(c => c.Identificador == "5511987654321@s.whatsapp.net");
            Assert.Equal("Ana", individual.Nome);
            Assert.Equal(new[] { "oi", "ola" }, individual.ListaMensagens.Take(2).Select(m => m.Texto));
            Assert.Equal(new[] { false, true, true }, individual.ListaMensagens.Select(m => m.Enviada));
            Assert.Equal((D0, D0.AddSeconds(9)), (individual.DataPrimeiraMensagem, individual.DataUltimaMensagem));
            Assert.Equal(5, AndroidBO.GetWhatsAppMensagensContador(msgstore));
        }

        [Fact]
        public void MissingFileOrTableTakesTheCallersPath()
        {
            var semTabela = Banco("mmssms.db", "CREATE TABLE outra(x INTEGER)");
            var inexistente = new FileInfo(Path.Combine(pasta, "msgstore.db"));

            Assert.ThrowsAny<Exception>(() => AndroidBO.GetMensagensSMS(Dispositivo(), null));
            Assert.Empty(AndroidBO.GetSMSNativo(new[] { semTabela }, Dispositivo()));
            Assert.ThrowsAny<Exception>(() => AndroidBO.GetMensagensTodasContador(semTabela));
            Assert.Equal(0, AndroidBO.GetWhatsAppMensagensContador(inexistente));
            Assert.False(File.Exists(inexistente.FullName));
            Assert.ThrowsAny<Exception>(() => AndroidBO.GetLigacoesTelefoneContador(inexistente));
        }

        [Fact]
        public void AndroidUberPlacesAreCountedAndReadAsLocations()
        {
            // The Uber app's place cache, which ExploradorCelular maps under "Localizacao"/"Uber".
            var banco = Banco("place_cache_db", "CREATE TABLE place (place_result TEXT, timestamp_ms INTEGER)",
                "INSERT INTO place VALUES ('{\"title\":\"Rua A, 10\",\"subtitle\":\"Centro, Recife\",\"location\":{\"latitude\":-8.05,\"longitude\":-34.9}}', 1600000000000)");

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
