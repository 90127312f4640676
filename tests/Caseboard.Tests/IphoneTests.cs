using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Claunia.PropertyList;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// An iPhone extraction made of small SQLite files with the iOS tables IphoneDAL reads, read
    /// through IphoneBO and ExploradorCelularBO.
    /// </summary>
    public class IphoneTests : PastaDeExtracao
    {
        // 600000000 s after 2001-01-01 (the Apple reference date) is 2020-01-06 10:40:00 UTC.
        const long T0 = 600000000;
        static readonly DateTime D0 = new DateTime(2020, 1, 6, 10, 40, 0, DateTimeKind.Utc);
        public IphoneTests() : base("iphone-") { }

        static ContatoExplorador Ana() => new ContatoExplorador
        {
            Nome = "Ana", Identificador = "5511987654321@s.whatsapp.net", Numeros = new() { new ContatoTelefones { Numero = "5511987654321" } }
        };

        [Fact]
        public void SmsComeFromSmsDbWithNanosecondAppleDates()
        {
            var sms = Banco("sms.db",
                "CREATE TABLE handle(ROWID INTEGER PRIMARY KEY, id TEXT, service TEXT)",
                "CREATE TABLE message(ROWID INTEGER PRIMARY KEY, handle_id INTEGER, date INTEGER, is_from_me INTEGER, is_read INTEGER, text TEXT, service TEXT)",
                "INSERT INTO handle VALUES (1, '+5511987654321', 'SMS'), (2, '+5521900001111', 'iMessage')",
                $"INSERT INTO message(handle_id, date, is_from_me, is_read, text, service) VALUES (1, {T0}000000000, 0, 1, 'oi', 'SMS'), (1, {T0 + 60}000000000, 1, 1, 'tudo bem', 'SMS'), (2, {T0}000000000, 0, 1, 'imessage', 'iMessage')");

            var mensagens = IphoneBO.GetConversasSMS(sms, new List<ContatoExplorador> { Ana() });

            Assert.Equal(new[] { "oi", "tudo bem" }, mensagens.Select(m => m.TextoMensagem));
            Assert.All(mensagens, m => Assert.Equal("Ana", m.NomeContato));
            Assert.Equal(new[] { Lang.Label("Recebida"), Lang.Label("Enviada") }, mensagens.Select(m => m.EnviadaRecebida));
            Assert.Equal(new DateTime?[] { D0.ToLocalTime(), D0.AddMinutes(1).ToLocalTime() }, mensagens.Select(m => m.DataMensagem));
            Assert.Equal(1, IphoneBO.GetMensagensRecebidasContador(sms));
            Assert.Equal(1, IphoneBO.GetMensagensEnviadasContador(sms));
        }

        [Fact]
        public void IMessagesComeGroupedByChatWithTheirAttachments()
        {
            var sms = Banco("sms.db",
                "CREATE TABLE message(ROWID INTEGER PRIMARY KEY, handle_id INTEGER, date INTEGER, is_from_me INTEGER, is_read INTEGER, text TEXT, service TEXT)",
                "CREATE TABLE chat(ROWID INTEGER PRIMARY KEY, chat_identifier TEXT)",
                "CREATE TABLE chat_message_join(chat_id INTEGER, message_id INTEGER)",
                "CREATE TABLE attachment(ROWID INTEGER PRIMARY KEY, mime_type TEXT, transfer_name TEXT)",
                "CREATE TABLE message_attachment_join(message_id INTEGER, attachment_id INTEGER)",
                "INSERT INTO chat VALUES (1, 'ana@icloud.com'), (2, '+5521900001111')",
                $"INSERT INTO message VALUES (1, 1, {T0}000000000, 0, 1, 'oi', 'iMessage'), (2, 1, {T0 + 60}000000000, 1, 0, 'foto', 'iMessage'), (3, 2, {T0}000000000, 0, 1, 'sms', 'SMS')",
                "INSERT INTO chat_message_join VALUES (1, 1), (1, 2), (2, 3)",
                "INSERT INTO attachment VALUES (1, 'image/jpeg', 'IMG_1.jpg')",
                "INSERT INTO message_attachment_join VALUES (2, 1)");

            var chat = Assert.Single(IphoneBO.GetChatsIMessage(sms));

            Assert.Equal(new[] { "oi", "foto" }, chat.ListaMensagens.Select(m => m.Texto));
            Assert.Equal(new[] { false, true }, chat.ListaMensagens.Select(m => m.Enviada));
            Assert.Equal(new[] { "", "IMG_1.jpg" }, chat.ListaMensagens.Select(m => m.Anexo));
            Assert.Equal(D0.ToLocalTime(), chat.DataPrimeiraMensagem);
            Assert.Equal(D0.AddMinutes(1).ToLocalTime(), chat.DataUltimaMensagem);
            Assert.Equal(1, IphoneBO.GetChatsIMessageContador(sms));
        }

        [Fact]
        public void ContactsComeFromAddressBookWithNumbersDeduplicatedAndEmailsApart()
        {
            var agenda = Banco("AddressBook.sqlitedb",
                "CREATE TABLE ABPerson(ROWID INTEGER PRIMARY KEY, First TEXT, Middle TEXT, Last TEXT, Organization TEXT, Note TEXT, CreationDate INTEGER, ModificationDate INTEGER, guid TEXT)",
                "CREATE TABLE ABMultiValue(UID INTEGER PRIMARY KEY, record_id INTEGER, property INTEGER, identifier INTEGER, label INTEGER, value TEXT)",
                "CREATE TABLE ABMultiValueLabel(value TEXT)",
                "INSERT INTO ABMultiValueLabel(rowid, value) VALUES (1, '_$!<Mobile>!$_')",
                $"INSERT INTO ABPerson VALUES (1, 'Ana', 'Maria', 'Silva', 'ACME', 'amiga', {T0}, {T0 + 60}, 'g1'), (2, NULL, NULL, NULL, NULL, NULL, {T0}, {T0}, 'g2')",
                "INSERT INTO ABMultiValue(record_id, property, label, value) VALUES (1, 3, 1, '+55 (11) 98765-4321'), (1, 3, 1, '5511987654321'), (1, 4, NULL, 'ana@x.com'), (1, 5, NULL, 'http://ana'), (2, 3, NULL, '190')");
            var contatos = new List<ContatoExplorador>();

            IphoneBO.GetContatosTelefone(agenda, contatos);

            Assert.Equal(new[] { "Ana Maria Silva", "190" }, contatos.Select(c => c.Nome));
            Assert.Equal(new[] { 1, 2 }, contatos.Select(c => c.Id));
            Assert.Equal(new[] { "5511987654321", "ana@x.com" }, contatos[0].Numeros.Select(n => n.Numero));
            Assert.Equal("_$!<Mobile>!$_", contatos[0].Tipo);
            Assert.Equal("ana@x.com", contatos[0].Emails);
            Assert.Equal(D0, contatos[0].DataCriacao);
            Assert.Equal(D0.AddMinutes(1), contatos[0].UltimaAlteracao);
        }

        [Fact]
        public void CallsComeFromCallHistoryByProviderAsReceivedPlacedOrMissed()
        {
            var chamadas = Banco("CallHistory.storedata",
                "CREATE TABLE ZCALLRECORD(Z_PK INTEGER PRIMARY KEY, ZADDRESS VARCHAR, ZDATE TIMESTAMP, ZDURATION FLOAT, ZORIGINATED INTEGER, ZANSWERED INTEGER, ZSERVICE_PROVIDER VARCHAR)",
                $"INSERT INTO ZCALLRECORD(ZADDRESS, ZDATE, ZDURATION, ZORIGINATED, ZANSWERED, ZSERVICE_PROVIDER) VALUES (CAST('+5511987654321' AS BLOB), {T0}.5, 30, 0, 1, 'com.apple.Telephony'), ('+1 555 0100 2000', {T0 + 60}, 12, 1, 1, 'com.apple.Telephony'), ('+5511987654321', {T0 + 120}, 0, 0, 0, 'com.apple.Telephony'), ('+5511987654321', {T0}, 5, 1, 1, 'net.whatsapp.WhatsApp')");
            var dispositivo = new Dispositivo { Contatos = new() { Ana() }, ListaArquivosDados = new() { ["Ligacoes"] = new() { ["Dispositivo"] = new() { chamadas } } } };

            var ligacoes = IphoneBO.GetLigacoesTelefone(dispositivo);

            Assert.Equal(new[] { Lang.Label("Recebida"), Lang.Label("Efetuada"), Lang.Label("Perdida") }, ligacoes.Select(l => l.Tipo));
            Assert.Equal(new[] { "Ana", null, "Ana" }, ligacoes.Select(l => l.Contato?.Nome));
            Assert.Equal("+5511987654321", ligacoes[0].numero);
            Assert.Equal(D0.AddSeconds(0.5).ToLocalTime(), ligacoes[0].Data);
            Assert.Equal(3, IphoneBO.GetLigacoesDispositivoContador(chamadas));
            Assert.Equal(1, IphoneBO.GetLigacoesWhatsAppContador(chamadas));
        }

        [Fact]
        public void NotesComeFromNotesAndNoteStoreWithAppleDates()
        {
            var notas = Banco("notes.sqlite",
                "CREATE TABLE ZNOTE(Z_PK INTEGER PRIMARY KEY, ZTITLE VARCHAR, ZSUMMARY VARCHAR, ZCREATIONDATE TIMESTAMP, ZMODIFICATIONDATE TIMESTAMP)",
                "CREATE TABLE ZNOTEBODY(Z_PK INTEGER PRIMARY KEY, ZOWNER INTEGER, ZCONTENT VARCHAR)",
                $"INSERT INTO ZNOTE VALUES (1, 'Compras', 'pao', {T0}, {T0 + 60})",
                "INSERT INTO ZNOTEBODY VALUES (1, 1, 'pao e leite')");
            var store = Banco("NoteStore.sqlite",
                "CREATE TABLE ZICCLOUDSYNCINGOBJECT(Z_PK INTEGER PRIMARY KEY, ZTITLE1 VARCHAR, ZTITLE2 VARCHAR, ZSNIPPET VARCHAR, ZCREATIONDATE1 TIMESTAMP, ZMODIFICATIONDATE1 TIMESTAMP, ZNOTEDATA INTEGER)",
                $"INSERT INTO ZICCLOUDSYNCINGOBJECT VALUES (1, NULL, 'Notes', NULL, NULL, NULL, NULL), (2, 'Senha wifi', NULL, 'abc123', {T0}, {T0 + 60}, 7)");

            var lista = IphoneBO.GetNotas(notas);
            lista.AddRange(IphoneBO.GetNotasStore(store, lista.Count));

            Assert.Equal(new[] { "Compras", "Senha wifi" }, lista.Select(n => n.Titulo));
            Assert.Equal(new[] { 1, 2 }, lista.Select(n => n.Id));
            Assert.Equal("pao e leite", lista[0].Corpo);
            Assert.Equal("abc123", lista[1].Sumario);
            Assert.All(lista, n => Assert.Equal(D0.ToLocalTime(), n.DataCriacao));
            Assert.All(lista, n => Assert.Equal(D0.AddMinutes(1).ToLocalTime(), n.DataModificacao));
            Assert.Equal(1, IphoneBO.GetNotasStoreQuantidade(store));
        }

        [Fact]
        public void MissingDatabasesGiveEmptyResults()
        {
            var ausente = new FileInfo(Path.Combine(pasta, "notes.sqlite"));

            Assert.Empty(IphoneBO.GetNotas(ausente));
            Assert.Equal(0, IphoneBO.GetNotasQuantidade(ausente));
            Assert.Empty(IphoneBO.GetNotas(null));
            Assert.False(ausente.Exists);
            Assert.ThrowsAny<Exception>(() => IphoneBO.GetConta(new ObservableCollection<FileInfo>()));
        }

        [Fact]
        public void AppleIdComesFromAccounts3()
        {
            var contas = Banco("Accounts3.sqlite",
                "CREATE TABLE ZACCOUNTTYPE(Z_PK INTEGER PRIMARY KEY, ZIDENTIFIER VARCHAR, ZACCOUNTTYPEDESCRIPTION VARCHAR)",
                "CREATE TABLE ZACCOUNT(Z_PK INTEGER PRIMARY KEY, ZACCOUNTTYPE INTEGER, ZUSERNAME VARCHAR, ZACCOUNTDESCRIPTION VARCHAR, ZDATE TIMESTAMP)",
                "INSERT INTO ZACCOUNTTYPE VALUES (1, 'com.apple.account.IMAP', 'IMAP'), (2, 'com.apple.account.AppleAccount', 'iCloud')",
                $"INSERT INTO ZACCOUNT VALUES (1, 1, 'ana@mail.com', 'Mail', {T0}), (2, 2, 'ana@icloud.com', 'iCloud', {T0})");

            Assert.Equal("ana@icloud.com", IphoneBO.GetConta(new ObservableCollection<FileInfo> { contas }));
        }

        [Fact]
        public void WiFiNetworksComeFromABinaryPlist()
        {
            DateTime entrada = new DateTime(2020, 1, 6, 10, 40, 0, DateTimeKind.Utc);
            var bss = new NSDictionary { { "BSSID", "aa:bb:cc:00:00:02" }, { "lastRoamed", new NSDate(entrada.AddHours(1)) } };
            var rede = new NSDictionary { { "SSID_STR", "CasaWiFi" }, { "Security", "WPA2" }, { "lastJoined", new NSDate(entrada) }, { "BSSID", "aa:bb:cc:00:00:01" }, { "networkKnownBSSListKey", new NSArray(bss) } };
            var wifi = new FileInfo(Path.Combine(pasta, "com.apple.wifi.plist"));
            BinaryPropertyListWriter.Write(wifi, new NSDictionary { { "List of known networks", new NSArray(rede) } });

            var redes = IphoneBO.GetRedesWireless(wifi);

            Assert.Equal(new[] { "aa:bb:cc:00:00:01", "aa:bb:cc:00:00:02" }, redes.Select(r => r.BSSId));
            Assert.All(redes, r => Assert.Equal("CasaWiFi", r.Ssid));
            Assert.Equal("WPA2", redes[1].Security);
            Assert.Equal(entrada, redes[0].LastJoined?.ToUniversalTime());
            Assert.Null(redes[1].LastJoined);
            Assert.Equal(entrada.AddHours(1), redes[1].Data?.ToUniversalTime());
        }

        FileInfo ChatStorage() => Banco("ChatStorage.sqlite",
            "CREATE TABLE ZWACHATSESSION(Z_PK INTEGER PRIMARY KEY, ZCONTACTJID VARCHAR, ZPARTNERNAME VARCHAR, ZGROUPINFO INTEGER, ZSESSIONTYPE INTEGER)",
            "CREATE TABLE ZWAMESSAGE(Z_PK INTEGER PRIMARY KEY, ZCHATSESSION INTEGER, ZGROUPMEMBER INTEGER, ZMEDIAITEM INTEGER, ZISFROMME INTEGER, ZMESSAGEDATE TIMESTAMP, ZMESSAGETYPE INTEGER, ZTEXT VARCHAR, ZFROMJID VARCHAR)",
            "CREATE TABLE ZWAMEDIAITEM(Z_PK INTEGER PRIMARY KEY, ZMESSAGE INTEGER, ZMEDIAURL VARCHAR, ZMEDIALOCALPATH VARCHAR, ZVCARDSTRING VARCHAR, ZXMPPTHUMBPATH VARCHAR, ZTITLE VARCHAR, ZLATITUDE FLOAT, ZLONGITUDE FLOAT)",
            "CREATE TABLE ZWAGROUPMEMBER(Z_PK INTEGER PRIMARY KEY, ZCHATSESSION INTEGER, ZMEMBERJID VARCHAR, ZCONTACTNAME VARCHAR, ZISADMIN INTEGER)",
            "CREATE TABLE ZWAPROFILEPUSHNAME(Z_PK INTEGER PRIMARY KEY, ZJID VARCHAR, ZPUSHNAME VARCHAR)",
            "CREATE TABLE ZWAPROFILEPICTUREITEM(Z_PK INTEGER PRIMARY KEY, ZJID VARCHAR, ZPICTUREID VARCHAR)",
            "INSERT INTO ZWACHATSESSION VALUES (1, '5511987654321@s.whatsapp.net', 'Ana', NULL, 0), (2, '120363@g.us', 'Familia', 1, 1), (3, '5521900001111@s.whatsapp.net', 'Vazio', NULL, 0)",
            "INSERT INTO ZWAGROUPMEMBER VALUES (1, 2, '5511987654321@s.whatsapp.net', 'Ana', 1), (2, 2, '5531911112222@s.whatsapp.net', NULL, NULL)",
            "INSERT INTO ZWAPROFILEPUSHNAME VALUES (1, '5531911112222@s.whatsapp.net', 'Beto')",
            "INSERT INTO ZWAMEDIAITEM VALUES (1, 2, 'https://x.org', NULL, NULL, NULL, 'X site', 0, 0)",
            $"INSERT INTO ZWAMESSAGE VALUES (1, 1, NULL, NULL, 0, {T0}, 0, 'oi', '5511987654321@s.whatsapp.net'), (2, 1, NULL, 1, 1, {T0 + 60}, 7, 'https://x.org', NULL), (3, 2, 2, NULL, 0, {T0 + 120}, 0, 'ola grupo', '120363@g.us')");

        [Fact]
        public void WhatsAppChatsComeFromChatStorageWithGroupsAndParticipants()
        {
            var chats = ChatStorage();
            var dispositivo = new Dispositivo { Contatos = new() { Ana() } };

            var conversas = IphoneBO.GetConversasWhatsAppNovo(dispositivo, chats, new ObservableCollection<FileInfo>());

            Assert.Equal(new[] { "Ana", "Familia", "Vazio" }, conversas.Select(c => c.Nome));
            Assert.Equal(new[] { false, true, false }, conversas.Select(c => c.Grupo));
            Assert.Equal(new[] { 2, 1, 0 }, conversas.Select(c => c.QuantidadeMensagens));
            Assert.Equal(new[] { "Ana" }, conversas[0].ListaParticipantes.Select(p => p.Nome));
            Assert.Equal(new[] { "Ana", "Beto" }, conversas[1].ListaParticipantes.Select(p => p.Nome));
            Assert.Equal(new[] { "oi", "X site" }, conversas[0].ListaMensagens.Select(m => m.Texto));
            Assert.Equal(new[] { false, true }, conversas[0].ListaMensagens.Select(m => m.Enviada));
            Assert.Equal(D0, conversas[0].DataPrimeiraMensagem);
            Assert.Equal("Beto", conversas[1].ListaMensagens.Single().Participante);
            Assert.Equal(new[] { 1, 2 }, IphoneBO.GetConversasWhatsAppSemMensagens(chats, null).Select(c => c.Sessao));
        }

        [Fact]
        public void WhatsAppGroupsOfTheExplorerCarryMessagesAndAdmins()
        {
            var chats = ChatStorage();

            var grupos = ExploradorCelularBO.GetConversasWhatsAppGrupos(new ObservableCollection<FileInfo>(), chats.FullName);

            var grupo = Assert.Single(grupos);
            Assert.Equal("Familia", grupo.Nome);
            Assert.Equal(new[] { "Ana (Admin)", "Beto" }, grupo.ListaParticipantes.Select(p => p.NomeContato));
            Assert.Equal("5511987654321@s.whatsapp.net\n5531911112222@s.whatsapp.net", grupo.Participantes);
            Assert.Equal("ola grupo", grupo.ListaMensagens.Single().Texto);
            Assert.Equal(D0.AddMinutes(2), grupo.PrimeiraMensagem);
        }
    }
}
