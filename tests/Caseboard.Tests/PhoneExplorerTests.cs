using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Phone extractions made by the test, loaded as ExploradorCelular loads them (contacts first, then the
    /// counts CarregaTreeviewAndroid/CarregaTreeviewIphone put in the tree headers), and data sent to a board as
    /// EnviarDados builds it.
    /// </summary>
    public class PhoneExplorerTests : PastaDeExtracao
    {
        const long T0 = 1600000000000; // Android: ms after 1970
        public PhoneExplorerTests() : base("explorador-") { }

        /// <summary>An Android extraction filed as ExploradorCelular.GetArquivosPrincipaisDispositivo files it.</summary>
        Dispositivo Android()
        {
            var contacts2 = Banco("contacts2.db",
                "CREATE TABLE contacts(_id INTEGER PRIMARY KEY, name_raw_contact_id INTEGER, lookup TEXT, last_time_contacted INTEGER, contact_last_updated_timestamp INTEGER)",
                "CREATE TABLE raw_contacts(_id INTEGER PRIMARY KEY, contact_id INTEGER, display_name TEXT)",
                "CREATE TABLE mimetypes(_id INTEGER PRIMARY KEY, mimetype TEXT)",
                "CREATE TABLE data(_id INTEGER PRIMARY KEY, raw_contact_id INTEGER, mimetype_id INTEGER, data1 TEXT, data4 TEXT)",
                "CREATE TABLE calls(_id INTEGER PRIMARY KEY, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)",
                "INSERT INTO contacts VALUES (1, 10, 'lk-ana', NULL, NULL), (2, 20, 'lk-bia', NULL, NULL)",
                "INSERT INTO raw_contacts VALUES (10, 1, 'Ana'), (20, 2, 'Bia')",
                "INSERT INTO mimetypes VALUES (5, 'vnd.android.cursor.item/phone_v2')",
                "INSERT INTO data VALUES (1, 10, 5, '11 98765-4321', '+5511987654321'), (2, 20, 5, '3333-4444', '33334444')",
                $"INSERT INTO calls(number, date, duration, type) VALUES ('011987654321', {T0}, 10, 1)");
            var calllog = Banco("calllog.db",
                "CREATE TABLE calls(_id INTEGER PRIMARY KEY, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)",
                $"INSERT INTO calls(number, date, duration, type) VALUES ('011987654321', {T0}, 125, 1), ('999', {T0 + 5000}, 0, 3)");
            var mmssms = Banco("mmssms.db",
                "CREATE TABLE sms(_id INTEGER PRIMARY KEY, address TEXT, date INTEGER, type INTEGER, read INTEGER, body TEXT)",
                $"INSERT INTO sms(address, date, type, read, body) VALUES ('+5511987654321', {T0}, 1, 1, 'oi'), ('+5511987654321', {T0 + 60000}, 2, 1, 'tudo bem'), ('555', {T0}, 1, 0, 'promo')");
            var wa = Banco("wa.db",
                "CREATE TABLE wa_contacts(_id INTEGER PRIMARY KEY, jid TEXT, is_whatsapp_user INTEGER, status TEXT, raw_contact_id INTEGER, display_name TEXT, phone_label TEXT)",
                "INSERT INTO wa_contacts(jid, is_whatsapp_user, display_name) VALUES ('5511987654321@s.whatsapp.net', 1, 'Ana')");
            var msgstore = Banco("msgstore.db",
                "CREATE TABLE jid(_id INTEGER PRIMARY KEY, user TEXT, raw_string TEXT)",
                "CREATE TABLE message_vcard_jid(_id INTEGER PRIMARY KEY, vcard_jid_row_id INTEGER)",
                "CREATE TABLE chat_list(_id INTEGER PRIMARY KEY, key_remote_jid TEXT)",
                "CREATE TABLE messages(_id INTEGER PRIMARY KEY, key_remote_jid TEXT, data TEXT)",
                "INSERT INTO jid VALUES (1, '5521912345678', '5521912345678@s.whatsapp.net')",
                "INSERT INTO message_vcard_jid VALUES (1, 1)",
                "INSERT INTO chat_list(key_remote_jid) VALUES ('g1@g.us'), ('5511987654321@s.whatsapp.net')",
                "INSERT INTO messages(key_remote_jid, data) VALUES ('g1@g.us', 'bom dia'), ('5511987654321@s.whatsapp.net', 'oi'), ('5511987654321@s.whatsapp.net', 'ola')");
            // Chrome's History: 13245000000000000 us after 1601 is 2020-09-19 14:40:00 UTC.
            var history = Banco("History",
                "CREATE TABLE urls(id INTEGER PRIMARY KEY, url TEXT, title TEXT, last_visit_time INTEGER)",
                "CREATE TABLE keyword_search_terms(keyword_id INTEGER, url_id INTEGER, term TEXT)",
                "INSERT INTO urls VALUES (1, 'https://www.google.com/search?q=caseboard', 'caseboard', 13245000000000000), (2, 'https://x.org', 'X', 13245000001000000)",
                "INSERT INTO keyword_search_terms VALUES (2, 1, 'caseboard')");
            var wifi = new FileInfo(Path.Combine(pasta, "WifiConfigStore.xml"));
            File.WriteAllText(wifi.FullName, "<WifiConfigStoreData><NetworkList><Network><WifiConfiguration><string name=\"ConfigKey\">&quot;casa&quot;WPA_PSK</string>" +
                "<string name=\"SSID\">&quot;casa&quot;</string><string name=\"PreSharedKey\">&quot;segredo&quot;</string></WifiConfiguration></Network></NetworkList></WifiConfigStoreData>");
            return new Dispositivo
            {
                Tipo = "Android", NomeInvestigado = "5511900000000", Contatos = new(), ItensDisponiveis = new(),
                ListaArquivos = new() { contacts2, calllog, mmssms, wa, msgstore },
                ListaArquivosDados = new()
                {
                    ["Contatos"] = new() { ["Nativo"] = new() { contacts2 }, ["WhatsApp"] = new() { wa } },
                    ["Ligacoes"] = new() { ["Nativo"] = new() { contacts2, calllog } },
                    ["SMS"] = new() { ["Nativo"] = new() { mmssms } },
                    ["Chats"] = new() { ["WhatsApp"] = new() { msgstore } },
                    ["HistoricoNavegacao"] = new() { ["Chrome"] = new() { history } },
                    ["ItensPesquisados"] = new() { ["Chrome"] = new() { history } },
                    ["Wireless"] = new() { ["Dispositivo"] = new() { wifi } },
                }
            };
        }

        [Fact]
        public void AndroidExtractionShowsTheCountsOfTheExplorerTree()
        {
            Dispositivo dispositivo = Android();

            // ExploradorCelular: contacts first (AnaliseAndroid.GetContatos without a report), then CarregarDadosFileSystem.
            AndroidBO.GetContatosTODOS(dispositivo);

            // Contacts: the Google node counts contacts2.db; a WhatsApp node per "wa" file adds the msgstore.db vcards.
            Assert.Equal(2, dispositivo.Contatos.Count(c => c.Origem == Lang.Label("Google")));
            var whatsApp = dispositivo.Contatos.Where(c => c.Origem == Lang.Label("WhatsApp") && c.ArquivoOrigem.Contains("wa")).GroupBy(c => c.ArquivoOrigem).Single();
            Assert.Equal(2, whatsApp.Count() + dispositivo.Contatos.Count(c => c.Origem == Lang.Label("WhatsApp") && c.ArquivoOrigem == "msgstore.db"));

            // Calls: the phone node sums contacts2.db and calllog.db.
            var ligacoes = dispositivo.ListaArquivosDados["Ligacoes"]["Nativo"];
            Assert.Equal(3, AndroidBO.GetLigacoesTelefoneContador(ligacoes.First(a => a.Name == "contacts2.db")) + AndroidBO.GetLigacoesTelefoneCallLogContado(ligacoes.First(a => a.Name == "calllog.db")));
            Assert.Equal(3, AndroidBO.GetSMSNativoContador(dispositivo.ListaArquivosDados["SMS"]["Nativo"]));
            FileInfo msgstore = dispositivo.ListaArquivosDados["Chats"]["WhatsApp"].Single();
            Assert.Equal((2, 3), (AndroidBO.GetconversasWhatsAppContador(msgstore.FullName), AndroidBO.GetWhatsAppMensagensContador(msgstore)));
            // Browsing, searches and saved networks.
            Assert.Equal((2, 1), (AndroidBO.GetHistoricosChromeContador(dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Chrome"]),
                AndroidBO.GetItensPesquisadosChromeContador(dispositivo.ListaArquivosDados["ItensPesquisados"]["Chrome"])));
            Assert.Equal(new DateTime(2020, 9, 19, 14, 40, 0), AndroidBO.GetHistoricosChrome(dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Chrome"])[0].Data.Value.ToUniversalTime());
            var rede = Assert.Single(AndroidBO.GetRedesWireless(dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"]));
            Assert.Equal(("casa", "segredo", "WPA_PSK"), (rede.Ssid, rede.Password, rede.Security));
        }

        [Fact]
        public void IphoneExtractionShowsTheCountsOfTheExplorerTree()
        {
            const long t0 = 600000000; // Apple: s after 2001
            var agenda = Banco("AddressBook.sqlitedb",
                "CREATE TABLE ABPerson(ROWID INTEGER PRIMARY KEY, First TEXT, Middle TEXT, Last TEXT, Organization TEXT, Note TEXT, CreationDate INTEGER, ModificationDate INTEGER, guid TEXT)",
                "CREATE TABLE ABMultiValue(UID INTEGER PRIMARY KEY, record_id INTEGER, property INTEGER, identifier INTEGER, label INTEGER, value TEXT)",
                "CREATE TABLE ABMultiValueLabel(value TEXT)",
                $"INSERT INTO ABPerson VALUES (1, 'Ana', NULL, NULL, NULL, NULL, {t0}, {t0}, 'g1'), (2, 'Bia', NULL, NULL, NULL, NULL, {t0}, {t0}, 'g2')",
                "INSERT INTO ABMultiValue(record_id, property, value) VALUES (1, 3, '5511987654321'), (1, 3, '1133334444'), (2, 3, '190')");
            var chamadas = Banco("CallHistory.storedata",
                "CREATE TABLE ZCALLRECORD(Z_PK INTEGER PRIMARY KEY, ZADDRESS VARCHAR, ZDATE TIMESTAMP, ZDURATION FLOAT, ZORIGINATED INTEGER, ZANSWERED INTEGER, ZSERVICE_PROVIDER VARCHAR)",
                $"INSERT INTO ZCALLRECORD(ZADDRESS, ZDATE, ZDURATION, ZORIGINATED, ZANSWERED, ZSERVICE_PROVIDER) VALUES ('+5511987654321', {t0}, 30, 0, 1, 'com.apple.Telephony'), ('190', {t0 + 60}, 5, 1, 1, 'com.apple.Telephony')");
            var sms = Banco("sms.db",
                "CREATE TABLE handle(ROWID INTEGER PRIMARY KEY, id TEXT, service TEXT)",
                "CREATE TABLE message(ROWID INTEGER PRIMARY KEY, handle_id INTEGER, date INTEGER, is_from_me INTEGER, is_read INTEGER, text TEXT, service TEXT)",
                "INSERT INTO handle VALUES (1, '+5511987654321', 'SMS')",
                $"INSERT INTO message(handle_id, date, is_from_me, is_read, text, service) VALUES (1, {t0}000000000, 0, 1, 'oi', 'SMS'), (1, {t0 + 60}000000000, 1, 1, 'tudo bem', 'SMS'), (1, {t0 + 120}000000000, 0, 1, 'ok', 'SMS')");
            var vazio = new List<FileInfo> { null };
            var dispositivo = new Dispositivo
            {
                Tipo = "IPhone", ListaArquivos = new() { agenda, chamadas, sms },
                ListaArquivosDados = new()
                {
                    ["Contatos"] = new() { ["Nativo"] = new() { agenda }, ["WhatsApp"] = new(), ["WhatsAppProfissional"] = new(), ["Snapchat"] = vazio, ["Instagram"] = vazio },
                    ["Ligacoes"] = new() { ["Dispositivo"] = new() { chamadas } },
                    ["SMS"] = new() { ["Nativo"] = new() { sms } },
                }
            };

            // ExploradorCelular: dispositivo.Contatos = IphoneBO.GetContatosTODOS(dispositivo), then CarregaTreeviewIphone.
            dispositivo.Contatos = IphoneBO.GetContatosTODOS(dispositivo);

            // The native contacts node: contacts and the sum of their numbers.
            var nativos = dispositivo.Contatos.Where(c => c.Origem == Lang.Label("Nativo")).ToList();
            Assert.Equal((2, 3), (nativos.Count, nativos.Sum(c => c.Numeros.Count)));
            Assert.Equal(2, IphoneBO.GetLigacoesDispositivoContador(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault()));
            // The SMS node: received plus sent.
            FileInfo arquivoSms = dispositivo.ListaArquivosDados["SMS"]["Nativo"].FirstOrDefault();
            Assert.Equal(3, IphoneBO.GetMensagensEnviadasContador(arquivoSms) + IphoneBO.GetMensagensRecebidasContador(arquivoSms));
        }

        static AtributoModelo Atributo(string nome, bool discriminador = false)
        {
            var atributo = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 500, Visivel = true, Discriminador = discriminador };
            atributo.SetNome(nome);
            return atributo;
        }

        /// <summary>As EnviarDados' creators do: the attributes set, then the discriminators' hash.</summary>
        static void Preencher(List<AtributoModelo> atributos, JObject j, string nomeObjeto, params (string atributo, string valor)[] valores)
        {
            foreach (var (atributo, valor) in valores)
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = atributos.Single(a => a.Nome == atributo), ValorAtributo = valor, MascaraCustomizada = "", GerarHash = false });
            AtributoHelper.SetHashDiscriminadores(j, new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = nomeObjeto, AtributosDiscriminadores = atributos.Where(a => a.Discriminador).ToList() });
        }

        [Fact]
        public void SelectedSmsAndContactsAreSentToTheBoardAndFoundThere()
        {
            Dispositivo dispositivo = Android();
            AndroidBO.GetContatosTODOS(dispositivo);
            var telefone = new EntidadeModelo { NomeTabelaBanco = "telefone", Atributos = { Atributo("numero", true), Atributo("nome") }, Icones = { "telefone" } };
            telefone.SetNome("Telefone");
            var mensagem = new LigacaoModelo { NomeTabelaBanco = "mensagem", Atributos = { Atributo("texto", true), Atributo("enviadarecebida") } };
            mensagem.SetNome("MensagemX");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 1, GuID = Guid.NewGuid(), Entidades = { telefone }, Ligacoes = { mensagem } };
            Usuario usuario = DalBanco.Usuario();

            Entidade Telefone(string numero, string nome)
            {
                var entidade = new Entidade(telefone, usuario.UsuarioID, "telefone");
                JObject j = entidade.GetJAtributos();
                Preencher(telefone.Atributos, j, telefone.Nome, ("numero", numero), ("nome", nome));
                entidade.SetJAtributos(j, true);
                return entidade;
            }

            // EnviarDados, SMS_Nativo: the investigated phone, one phone per message's contact, one MensagemX link per message.
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();
            Entidade investigado = Telefone(dispositivo.NomeInvestigado, null);
            entidades.Add(investigado);
            foreach (SMSMensagens sms in AndroidBO.GetSMSNativo(dispositivo.ListaArquivosDados["SMS"]["Nativo"], dispositivo))
            {
                Entidade contato = Telefone(sms.TelefoneContato, sms.NomeContato);
                // AdicionarEntidadeNaListaDeEntidades keeps one entity per discriminators' hash.
                contato = entidades.FirstOrDefault(e => e.HashDiscriminadores == contato.HashDiscriminadores) ?? Add(entidades, contato);
                Ligacao ligacao = DalBanco.NovaLigacao(mensagem, investigado, contato, usuario.UsuarioID);
                JObject j = ligacao.GetJAtributos();
                Preencher(mensagem.Atributos, j, mensagem.Nome, ("texto", sms.TextoMensagem), ("enviadarecebida", sms.EnviadaRecebida));
                ligacao.SetJAtributos(j, true);
                ligacoes.Add(ligacao);
            }
            // Contatos: the device's Google contacts, one phone entity each.
            foreach (ContatoExplorador c in dispositivo.Contatos.Where(c => c.Origem == Lang.Label("Google")))
                entidades.Add(Telefone(c.Numeros.First().Numero, c.Nome));
            Assert.Equal((5, 3), (entidades.Count, ligacoes.Count));

            // Checked in as Checkin does with what EnviarDados sends (Ferramenta.Conjunto): the main base through
            // EntidadeBO/LigacaoBO, and the board's temporary base through BancoTemporarioBO.
            using var principal = new DalBanco(BancoDeDados.Postgre);
            principal.CriarTabelaDoModelo(telefone, AtributoHelper.GetAtributosPadraoEntidade(), "etiquetapersonalizada", "icone", "imagemexibicao", "idsbancostemporarios", "chavesbasesintegradas");
            principal.CriarTabelaDoModelo(mensagem, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");
            foreach (Entidade entidade in entidades)
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.ExploradorCelular, "127.0.0.1", principal.Conexoes);
            var helper = new DBHelper(principal.Conexao);
            helper.TransacaoIniciar();
            foreach (Ligacao ligacao in ligacoes)
                LigacaoBO.Inserir(ligacao, usuario, Ferramenta.ExploradorCelular, "127.0.0.1", helper);
            helper.TransacaoCommit();
            string arquivo = Path.Combine(pasta, "board.db");
            var banco = new BancoTemporario("Operacao", arquivo, null, modelo.GuID.ToString());
            BancoTemporarioBO.AplicarTabelas(banco, modelo);
            banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);
            DBHelper board = DalBanco.SQLite(arquivo);
            foreach (Entidade entidade in entidades)
                BancoTemporarioBO.InserirEntidade(entidade, banco, board);

            // Found again: Ana's phone (two messages, one entity) in both bases, and each message's link.
            Entidade ana = Telefone("+5511987654321", null);
            Assert.Equal(entidades[1].IdBanco, EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ana, usuario, principal.Conexoes).IdBanco);
            Entidade noBoard = BancoTemporarioBO.GetEntidadesPelosDiscriminadores(ana, usuario, banco, board);
            Assert.Equal(ObjetoHelper.GetIdBancoTemporario(entidades[1], banco.GuidBanco), ObjetoHelper.GetIdBancoTemporario(noBoard, banco.GuidBanco));
            foreach (Ligacao ligacao in ligacoes)
            {
                var linha = new LigacaoDAL(principal.Conexoes, usuario).RecuperaPelosDiscriminadores(ligacao).Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal((ligacao.EntidadeA.IdBanco, ligacao.EntidadeB.IdBanco), (Convert.ToInt32(linha["entidadeaid"]), Convert.ToInt32(linha["entidadebid"])));
            }
        }

        static Entidade Add(List<Entidade> lista, Entidade entidade)
        {
            lista.Add(entidade);
            return entidade;
        }
    }
}
