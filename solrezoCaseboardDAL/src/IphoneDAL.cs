using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Reads the SQLite databases of an iPhone extraction (sms.db, AddressBook.sqlitedb,
    /// CallHistory.storedata, notes.sqlite, NoteStore.sqlite, Calendar.sqlitedb, WhatsApp
    /// ChatStorage.sqlite / ContactsV2.sqlite / Biz.sqlite, Instagram &lt;id&gt;.db, TikTok, browser
    /// histories, Health, Waze, Accounts3.sqlite ...). Each query names its columns with the aliases
    /// IphoneBO and ExploradorCelularBO read back. Core Data dates are seconds since 2001-01-01;
    /// they are returned raw (the BO converts them) unless the BO reads them as a date text, in
    /// which case they are converted here. Raw date columns are wrapped in CAST because the
    /// provider parses columns declared TIMESTAMP as texts.
    /// </summary>
    public class IphoneDAL
    {
        // Seconds between 1970-01-01 and 2001-01-01, and between 1601-01-01 and 2001-01-01.
        private const string EpocaApple = "978307200";
        private const string EpocaChromeParaApple = "12622780800";

        public DBHelper Helper { get; private set; }

        /// <summary>
        /// True when this class made the helper from a file: each query then closes the
        /// connection. A helper handed in stays open across queries and its owner closes it.
        /// </summary>
        private readonly bool _fecharConexao;

        public IphoneDAL(string arquivo)
        {
            Conexao conexao = BancoDeDadosHelper.CriarConexaoSQLite(arquivo) ?? throw new FileNotFoundException(Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"), arquivo);
            Helper = new DBHelper(conexao);
            _fecharConexao = true;
        }

        public IphoneDAL(FileInfo arquivo) : this(arquivo.FullName) { }

        public IphoneDAL(DBHelper helper)
        {
            Helper = helper;
            _fecharConexao = false;
        }

        private DataTable Tabela(string sql, params DBHelper.Parametro[] parametros)
        {
            return Helper.DataAdapter(sql, parametros.ToList(), _fecharConexao).Tables[0];
        }

        private int Contar(string sql, params DBHelper.Parametro[] parametros)
        {
            return Convert.ToInt32(Helper.ExecuteScalar(sql, parametros.ToList(), _fecharConexao));
        }

        private static string DataTexto(string coluna)
        {
            return $"datetime({coluna} + {EpocaApple}, 'unixepoch', 'localtime')";
        }

        #region Contas (Accounts3.sqlite, Login Data)
        /// <summary>
        /// The Apple ID of the device: the user name of the Apple account in Accounts3.sqlite.
        /// </summary>
        public string GetConta()
        {
            return Convert.ToString(Helper.ExecuteScalar("SELECT a.ZUSERNAME FROM ZACCOUNT a INNER JOIN ZACCOUNTTYPE t ON t.Z_PK = a.ZACCOUNTTYPE WHERE t.ZIDENTIFIER = @tipo AND a.ZUSERNAME IS NOT NULL",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("@tipo", "com.apple.account.AppleAccount") }, _fecharConexao));
        }

        private static string SqlContasUsuario(int tipo)
        {
            // 1: Chrome's "Login Data" (logins, microseconds since 1601 turned into seconds since
            // 2001); 0: the accounts of Accounts3.sqlite.
            return tipo == 1
                ? $"SELECT CAST(date_created / 1000000 - {EpocaChromeParaApple} AS INTEGER) AS data, origin_url AS descricao, username_value, password_value FROM logins ORDER BY date_created"
                : $"SELECT {DataTexto("a.ZDATE")} AS data, a.ZACCOUNTDESCRIPTION AS Identificacao, a.ZUSERNAME AS usuario, t.ZACCOUNTTYPEDESCRIPTION AS descricao FROM ZACCOUNT a LEFT JOIN ZACCOUNTTYPE t ON t.Z_PK = a.ZACCOUNTTYPE ORDER BY a.ZDATE";
        }

        public DataTable GetContasUsuario(int tipo)
        {
            return Tabela(SqlContasUsuario(tipo));
        }

        public int GetContasUsuarioContador(int tipo)
        {
            return Contar($"SELECT COUNT(*) FROM ({SqlContasUsuario(tipo)})");
        }
        #endregion

        #region Contatos (AddressBook.sqlitedb, ContactsV2.sqlite, Biz.sqlite)
        public DataTable GetContatosTelefone()
        {
            return Tabela("SELECT ROWID AS rowid, guid, CAST(CreationDate AS REAL) AS dataCriacao, CAST(ModificationDate AS REAL) AS dataAlteracao, Organization AS organization, Note AS note, First, Middle, Last FROM ABPerson ORDER BY ROWID");
        }

        /// <summary>
        /// Phone numbers (property 3) and e-mails (property 4) of one person, with their label.
        /// </summary>
        public DataTable GetTelefoneContatoTelefone(int idPessoa)
        {
            return Tabela("SELECT mv.value AS numero, l.value AS tipo FROM ABMultiValue mv LEFT JOIN ABMultiValueLabel l ON l.ROWID = mv.label WHERE mv.record_id = @id AND mv.property IN (3, 4) ORDER BY mv.UID",
                new DBHelper.Parametro("@id", idPessoa));
        }

        /// <summary>
        /// Name of the first person having a number that ends with telefone.
        /// </summary>
        public string GetNomeContato(string telefone)
        {
            return Convert.ToString(Helper.ExecuteScalar("SELECT TRIM(COALESCE(p.First, '') || ' ' || COALESCE(p.Last, '')) FROM ABPerson p INNER JOIN ABMultiValue mv ON mv.record_id = p.ROWID WHERE mv.property = 3 AND mv.value LIKE @telefone",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("@telefone", "%" + telefone) }, _fecharConexao));
        }

        public DataTable GetContatosWhatsApp()
        {
            return Tabela("SELECT Z_PK AS z_pk, ZIDENTIFIER, ZFULLNAME AS name, CAST(ZABOUTTIMESTAMP AS REAL) AS data, ZABOUTTEXT AS nota, ZPHONENUMBER, ZWHATSAPPID, ZPHONENUMBERLABEL FROM ZWAADDRESSBOOKCONTACT ORDER BY Z_PK");
        }

        public string GetNomeContatoWhatsApp(string telefone)
        {
            return Convert.ToString(Helper.ExecuteScalar("SELECT ZFULLNAME FROM ZWAADDRESSBOOKCONTACT WHERE ZPHONENUMBER = @telefone OR ZWHATSAPPID = @telefone",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("@telefone", telefone) }, _fecharConexao));
        }

        /// <summary>
        /// WhatsApp Business profiles; the name is the number of the jid.
        /// </summary>
        public DataTable GetContatosWhatsAppProfissional()
        {
            return Tabela("SELECT Z_PK AS z_pk, ZTAG, SUBSTR(ZJID, 1, INSTR(ZJID, '@') - 1) AS nome, ZVERTICAL, ZBUSINESSDESCRIPTION, ZEMAIL, ZADDRESS, ZJID, ZWEBSITES AS zwebsites FROM ZWABIZPROFILE ORDER BY Z_PK");
        }
        #endregion

        #region Bluetooth (com.apple.MobileBluetooth.ledevices.paired.db / .other.db)
        private static string TabelaBluetooth(string tipo)
        {
            return tipo == "Pareados" ? "PairedDevices" : "OtherDevices";
        }

        public DataTable GetDispositivosBluetooth(string tipo)
        {
            return Tabela($"SELECT Name, Uuid, Address FROM {TabelaBluetooth(tipo)} ORDER BY Name");
        }

        public int GetDispositivosBluetoothQuantidade(string tipo)
        {
            return Contar($"SELECT COUNT(*) FROM {TabelaBluetooth(tipo)}");
        }
        #endregion

        #region Calendario (Calendar.sqlitedb)
        public DataTable GetCalendario()
        {
            return Tabela($"SELECT c.title AS categoria, i.summary AS titulo, i.description AS descricao, {DataTexto("i.start_date")} AS dataInicio, {DataTexto("i.end_date")} AS dataFim, i.all_day AS diaTodo, COALESCE(l.address, l.title) AS Endereco FROM CalendarItem i LEFT JOIN Calendar c ON c.ROWID = i.calendar_id LEFT JOIN Location l ON l.ROWID = i.location_id ORDER BY i.start_date");
        }

        public int GetCalendarioQuantidade()
        {
            return Contar("SELECT COUNT(*) FROM CalendarItem");
        }

        private const string SqlLocalizacaoCalendario = "FROM Location l INNER JOIN CalendarItem i ON i.location_id = l.ROWID WHERE l.latitude IS NOT NULL AND l.latitude <> 0";

        public DataTable GetLocalizacaoGPSCalendario()
        {
            return Tabela($"SELECT TRIM(COALESCE(l.title, '') || ' ' || COALESCE(l.address, '')) AS descricao, l.latitude AS Latitude, l.longitude AS Longitude, {DataTexto("i.start_date")} AS Data {SqlLocalizacaoCalendario} ORDER BY i.start_date");
        }

        public int GetLocalizacaoGPSCalendarioContador()
        {
            return Contar($"SELECT COUNT(*) {SqlLocalizacaoCalendario}");
        }
        #endregion

        #region Gravacoes (Recordings.db)
        public DataTable GetGravacoes()
        {
            return Tabela($"SELECT ZCUSTOMLABEL AS titulo, ZPATH AS arquivo, time(ZDURATION, 'unixepoch') AS duracao, {DataTexto("ZDATE")} AS data FROM ZRECORDING ORDER BY ZDATE");
        }

        public int GetGravacoesQuantidade()
        {
            return Contar("SELECT COUNT(*) FROM ZRECORDING");
        }
        #endregion

        #region Notas (notes.sqlite, NoteStore.sqlite)
        public DataTable GetNotas()
        {
            return Tabela($"SELECT n.ZTITLE AS titulo, b.ZCONTENT AS conteudo, {DataTexto("n.ZCREATIONDATE")} AS dataCriacao, {DataTexto("n.ZMODIFICATIONDATE")} AS dataModificacao, n.ZSUMMARY AS sumario FROM ZNOTE n LEFT JOIN ZNOTEBODY b ON b.ZOWNER = n.Z_PK ORDER BY n.ZCREATIONDATE");
        }

        public int GetNotasQuantidade()
        {
            return Contar("SELECT COUNT(*) FROM ZNOTE");
        }

        /// <summary>
        /// The notes of NoteStore.sqlite are the cloud objects that hold note data; their body is a
        /// compressed protobuf, so only title and snippet are read.
        /// </summary>
        public DataTable GetNotasStore()
        {
            return Tabela($"SELECT ZTITLE1 AS titulo, {DataTexto("ZCREATIONDATE1")} AS dataCriacao, {DataTexto("ZMODIFICATIONDATE1")} AS dataModificacao, ZSNIPPET AS sumario FROM ZICCLOUDSYNCINGOBJECT WHERE ZNOTEDATA IS NOT NULL ORDER BY ZCREATIONDATE1");
        }

        public int GetNotasStoreQuantidade()
        {
            return Contar("SELECT COUNT(*) FROM ZICCLOUDSYNCINGOBJECT WHERE ZNOTEDATA IS NOT NULL");
        }
        #endregion

        #region Localizacao (consolidated.db, Waze user.db, Uber database*.db, WhatsApp, Maps)
        private const string SqlLocalizacaoConsolidated = "SELECT 'Wi-Fi ' || MAC AS descricao, Latitude, Longitude, Timestamp FROM WifiLocation UNION ALL SELECT 'Cell ' || MCC || '/' || MNC || '/' || LAC || '/' || CI, Latitude, Longitude, Timestamp FROM CellLocation";

        public DataTable GetLocalizacaoGPSConsildated()
        {
            return Tabela($"SELECT descricao, Latitude, Longitude, {DataTexto("Timestamp")} AS Data FROM ({SqlLocalizacaoConsolidated}) ORDER BY Timestamp");
        }

        public int GetLocalizacaoGPSConsildatedContador()
        {
            return Contar($"SELECT COUNT(*) FROM ({SqlLocalizacaoConsolidated})");
        }

        /// <summary>
        /// Waze places; coordinates stay scaled by 1000000 and created_time is seconds since 1970.
        /// </summary>
        public DataTable GetLocalizacaoGPSWaze()
        {
            return Tabela("SELECT name AS descricao, latitude AS Latitude, longitude AS Longitude, datetime(created_time, 'unixepoch', 'localtime') AS Data FROM PLACES ORDER BY created_time");
        }

        public int GetLocalizacaoGPSWazeContador()
        {
            return Contar("SELECT COUNT(*) FROM PLACES");
        }

        /// <summary>
        /// Places the Uber app cached, each stored as a JSON place_result.
        /// </summary>
        public DataTable GetLocalizacaoGPSUber()
        {
            return Tabela("SELECT json_extract(place_result, '$.title') AS logradouro, json_extract(place_result, '$.subtitle') AS bairro_cidade, json_extract(place_result, '$.location.latitude') AS latitude_v2, json_extract(place_result, '$.location.longitude') AS longitude_v2, datetime(timestamp_ms / 1000, 'unixepoch', 'localtime') AS Data, place_result, timestamp_ms FROM place ORDER BY timestamp_ms");
        }

        public int GetLocalizacaoGPSUberContador()
        {
            return Contar("SELECT COUNT(*) FROM place");
        }

        private const string SqlLocalizacaoWhatsAppBiz = "FROM ZWABIZPROFILE WHERE ZLATITUDE IS NOT NULL AND ZLATITUDE <> 0";

        public DataTable GetLocalizacaoGPSWhatsAppBiz()
        {
            return Tabela($"SELECT ZADDRESS AS descricao, ZLATITUDE AS latitude, ZLONGITUDE AS longitude {SqlLocalizacaoWhatsAppBiz}");
        }

        public int GetLocalizacaoGPSWhatsAppContador()
        {
            return Contar($"SELECT COUNT(*) {SqlLocalizacaoWhatsAppBiz}");
        }

        private const string SqlLocalizacaoWhatsAppChat = "FROM ZWAMEDIAITEM mi INNER JOIN ZWAMESSAGE m ON m.Z_PK = mi.ZMESSAGE LEFT JOIN ZWACHATSESSION s ON s.Z_PK = m.ZCHATSESSION WHERE mi.ZLATITUDE IS NOT NULL AND mi.ZLATITUDE <> 0";

        public DataTable GetLocalizacaoGPSWhatsAppChat()
        {
            return Tabela($"SELECT COALESCE(mi.ZTITLE, s.ZPARTNERNAME) AS descricao, mi.ZLATITUDE AS latitude, mi.ZLONGITUDE AS longitude, {DataTexto("m.ZMESSAGEDATE")} AS data {SqlLocalizacaoWhatsAppChat} ORDER BY m.ZMESSAGEDATE");
        }

        public int GetLocalizacaoGPSWhatsAppChatContador()
        {
            return Contar($"SELECT COUNT(*) {SqlLocalizacaoWhatsAppChat}");
        }

        /// <summary>
        /// Places of the Maps history (MapsSync database).
        /// </summary>
        public int GetLocalizacaoAppleMapsContador()
        {
            return Contar("SELECT COUNT(*) FROM ZHISTORYITEM");
        }

        public DataTable GetLocalizacaoAppleMaps()
        {
            return Tabela($"SELECT COALESCE(ZQUERY, ZLOCATIONDISPLAY) AS descricao, ZLATITUDE AS latitude, ZLONGITUDE AS longitude, {DataTexto("ZCREATETIME")} AS data FROM ZHISTORYITEM ORDER BY ZCREATETIME");
        }
        #endregion

        #region Ligacoes (CallHistory.storedata)
        /// <summary>
        /// Calls of one provider. ZORIGINATED is 1 for placed and 0 for received calls; a received
        /// call that was not answered is returned as 2 (missed).
        /// </summary>
        private DataTable Ligacoes(string provedor)
        {
            return Tabela("SELECT CAST(ZDATE AS REAL) AS date_call, ZDURATION AS duration, CAST(ZADDRESS AS TEXT) AS number, CASE WHEN ZORIGINATED = 0 AND ZANSWERED = 0 THEN 2 ELSE ZORIGINATED END AS ZORIGINATED FROM ZCALLRECORD WHERE ZSERVICE_PROVIDER = @provedor ORDER BY ZDATE",
                new DBHelper.Parametro("@provedor", provedor));
        }

        private int LigacoesContador(string provedor)
        {
            return Contar("SELECT COUNT(*) FROM ZCALLRECORD WHERE ZSERVICE_PROVIDER = @provedor", new DBHelper.Parametro("@provedor", provedor));
        }

        public DataTable GetLicagoesDispositivo() => Ligacoes("com.apple.Telephony");

        public int GetLigacoesDispositivoContador() => LigacoesContador("com.apple.Telephony");

        public DataTable GetLigacoesWhatsApp() => Ligacoes("net.whatsapp.WhatsApp");

        public int GetLigacoesWhatsAppContador() => LigacoesContador("net.whatsapp.WhatsApp");

        public DataTable GetLigacoesFaceTime() => Ligacoes("com.apple.FaceTime");

        public int GetQuantidadeLigacoesFacetime() => LigacoesContador("com.apple.FaceTime");
        #endregion

        #region SMS e iMessage (sms.db)
        private const string SqlMensagensSMS = "FROM message m LEFT JOIN handle h ON h.ROWID = m.handle_id WHERE m.service = 'SMS'";

        public DataTable GetConversasSMS()
        {
            return Tabela($"SELECT h.id AS number, m.date, m.is_from_me, m.text {SqlMensagensSMS} ORDER BY m.date");
        }

        /// <summary>
        /// Messages exchanged with one number; data is in seconds since 2001 (iOS 11 and later
        /// store nanoseconds).
        /// </summary>
        public DataTable GetMensagensSMS(string telefone)
        {
            return Tabela($"SELECT CASE WHEN m.date > 100000000000 THEN m.date / 1000000000 ELSE m.date END AS data, m.is_from_me, m.text {SqlMensagensSMS} AND h.id = @telefone ORDER BY m.date",
                new DBHelper.Parametro("@telefone", telefone));
        }

        public DataTable GetMensagensRecebidas()
        {
            return Tabela($"SELECT h.id AS number, m.date, m.text {SqlMensagensSMS} AND m.is_from_me = 0 ORDER BY m.date");
        }

        public int GetMensagensRecebidasContador()
        {
            return Contar($"SELECT COUNT(*) {SqlMensagensSMS} AND m.is_from_me = 0");
        }

        public DataTable GetMensagensEnviadas()
        {
            return Tabela($"SELECT h.id AS number, m.date, m.text {SqlMensagensSMS} AND m.is_from_me = 1 ORDER BY m.date");
        }

        public int GetMensagensEnviadasContador()
        {
            return Contar($"SELECT COUNT(*) {SqlMensagensSMS} AND m.is_from_me = 1");
        }

        private const string SqlIMessage = "FROM message m INNER JOIN chat_message_join cmj ON cmj.message_id = m.ROWID INNER JOIN chat c ON c.ROWID = cmj.chat_id";

        /// <summary>
        /// One row per iMessage (and per attachment of it), with its chat identifier.
        /// </summary>
        public DataTable GetChatsIMessage()
        {
            return Tabela($"SELECT c.chat_identifier, m.date, m.is_from_me, m.text, m.is_read, a.mime_type, a.transfer_name {SqlIMessage} LEFT JOIN message_attachment_join maj ON maj.message_id = m.ROWID LEFT JOIN attachment a ON a.ROWID = maj.attachment_id WHERE m.service = 'iMessage' ORDER BY m.date");
        }

        public int GetChatsIMessageCountador()
        {
            return Contar($"SELECT COUNT(DISTINCT c.chat_identifier) {SqlIMessage} WHERE m.service = 'iMessage'");
        }
        #endregion

        #region WhatsApp (ChatStorage.sqlite)
        public DataTable GetConversasWhatsAppGrupos()
        {
            return Tabela("SELECT s.Z_PK AS ZCHATSESSION, s.ZPARTNERNAME AS zpartnername, s.ZCONTACTJID AS zcontactjid, p.ZPICTUREID AS zpictureid FROM ZWACHATSESSION s LEFT JOIN ZWAPROFILEPICTUREITEM p ON p.ZJID = s.ZCONTACTJID WHERE s.ZGROUPINFO IS NOT NULL ORDER BY s.Z_PK");
        }

        public int GetGrupoDeConversasWhatsAppContador()
        {
            return Contar("SELECT COUNT(*) FROM ZWACHATSESSION WHERE ZGROUPINFO IS NOT NULL");
        }

        /// <summary>
        /// Chat sessions, all or those whose Z_PK is in the comma-separated sessoes. ZGROUPINFO is
        /// the group info key, 0 for one-to-one chats.
        /// </summary>
        public DataTable GetConversasWhatsAppNovo(string sessoes = null)
        {
            List<DBHelper.Parametro> parametros = (sessoes ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select((s, i) => new DBHelper.Parametro("@s" + i, Convert.ToInt32(s))).ToList();
            string filtro = parametros.Any() ? $" WHERE s.Z_PK IN ({string.Join(", ", parametros.Select(p => p.Nome))})" : string.Empty;

            return Tabela($"SELECT s.Z_PK, s.ZPARTNERNAME, s.ZCONTACTJID, p.ZPICTUREID, IFNULL(s.ZGROUPINFO, 0) AS ZGROUPINFO FROM ZWACHATSESSION s LEFT JOIN ZWAPROFILEPICTUREITEM p ON p.ZJID = s.ZCONTACTJID{filtro} ORDER BY s.Z_PK", parametros.ToArray());
        }

        /// <summary>
        /// Sessions that hold at least one message.
        /// </summary>
        public int GetConversasWhatsAppContador()
        {
            return Contar("SELECT COUNT(*) FROM ZWACHATSESSION s WHERE EXISTS (SELECT 1 FROM ZWAMESSAGE m WHERE m.ZCHATSESSION = s.Z_PK)");
        }

        public int GetMensagensWhatsAppContador()
        {
            return Contar("SELECT COUNT(*) FROM ZWAMESSAGE");
        }

        public int GetMensagensWhatsApp2Contador(int sessao)
        {
            return Contar("SELECT COUNT(*) FROM ZWAMESSAGE WHERE ZCHATSESSION = @sessao", new DBHelper.Parametro("@sessao", sessao));
        }

        /// <summary>
        /// The sender of a message is its group member, or the sending jid in a one-to-one chat.
        /// </summary>
        private const string SqlMensagensWhatsApp = "FROM ZWAMESSAGE m LEFT JOIN ZWAGROUPMEMBER g ON g.Z_PK = m.ZGROUPMEMBER LEFT JOIN ZWAPROFILEPUSHNAME n ON n.ZJID = COALESCE(g.ZMEMBERJID, m.ZFROMJID) LEFT JOIN ZWAMEDIAITEM mi ON mi.Z_PK = m.ZMEDIAITEM WHERE m.ZCHATSESSION = @sessao ORDER BY m.ZMESSAGEDATE";

        public DataTable GetMensagensWhatsApp(int sessao)
        {
            return Tabela($"SELECT COALESCE(g.ZMEMBERJID, m.ZFROMJID) AS zmemberjid, n.ZPUSHNAME AS zpushname, m.ZTEXT AS ztext, mi.ZMEDIAURL AS zmediaurl, mi.ZMEDIALOCALPATH AS zmedialocalpath, mi.ZVCARDSTRING AS zvcardstring, mi.ZXMPPTHUMBPATH AS thumb, m.ZISFROMME AS zisfromme, CAST(m.ZMESSAGEDATE AS REAL) AS message_date {SqlMensagensWhatsApp}",
                new DBHelper.Parametro("@sessao", sessao));
        }

        /// <summary>
        /// Messages of a session with their kind (ZMESSAGETYPE) named as the BO compares it.
        /// </summary>
        public DataTable GetMensagensWhatsApp2(int sessao)
        {
            return Tabela("SELECT m.Z_PK AS id, CAST(m.ZMESSAGEDATE AS REAL) AS datamsg, COALESCE(g.ZCONTACTNAME, n.ZPUSHNAME) AS contato, "
                + "CASE m.ZMESSAGETYPE WHEN 0 THEN 'Texto' WHEN 1 THEN 'Imagem' WHEN 2 THEN 'Video' WHEN 3 THEN 'Audio' WHEN 4 THEN 'Contato' WHEN 5 THEN 'Localizacao' WHEN 6 THEN 'Sistema' WHEN 7 THEN 'Hiperlink' WHEN 8 THEN 'Documento' WHEN 11 THEN 'GIF' WHEN 15 THEN 'Sticker' ELSE CAST(m.ZMESSAGETYPE AS TEXT) END AS tipoMensagem, "
                + $"m.ZISFROMME AS zisfromme, COALESCE(g.ZMEMBERJID, m.ZFROMJID) AS zmemberjid, n.ZPUSHNAME AS zpushname, mi.ZVCARDSTRING AS zvcardstring, mi.ZXMPPTHUMBPATH AS thumb, m.ZTEXT AS ztext, mi.ZMEDIAURL AS zmediaurl, mi.ZMEDIALOCALPATH AS zmedialocalpath, mi.ZTITLE AS ztitle {SqlMensagensWhatsApp}",
                new DBHelper.Parametro("@sessao", sessao));
        }

        public DataTable GetParticipantesGrupoWhatsApp(int sessao)
        {
            return Tabela("SELECT g.ZMEMBERJID AS zmemberjid, p.ZPICTUREID AS zpictureid, IFNULL(g.ZISADMIN, 0) AS zisadmin, COALESCE(g.ZCONTACTNAME, n.ZPUSHNAME) AS name FROM ZWAGROUPMEMBER g LEFT JOIN ZWAPROFILEPICTUREITEM p ON p.ZJID = g.ZMEMBERJID LEFT JOIN ZWAPROFILEPUSHNAME n ON n.ZJID = g.ZMEMBERJID WHERE g.ZCHATSESSION = @sessao ORDER BY g.Z_PK",
                new DBHelper.Parametro("@sessao", sessao));
        }

        /// <summary>
        /// The members of a group, or the partner of a one-to-one chat.
        /// </summary>
        public DataTable GetConversaWhatsAppParticipantes(int sessao, bool grupo)
        {
            return grupo
                ? Tabela("SELECT g.ZMEMBERJID AS participanteid, COALESCE(g.ZCONTACTNAME, n.ZPUSHNAME) AS name FROM ZWAGROUPMEMBER g LEFT JOIN ZWAPROFILEPUSHNAME n ON n.ZJID = g.ZMEMBERJID WHERE g.ZCHATSESSION = @sessao ORDER BY g.Z_PK", new DBHelper.Parametro("@sessao", sessao))
                : Tabela("SELECT ZCONTACTJID AS participanteid, ZPARTNERNAME AS name FROM ZWACHATSESSION WHERE Z_PK = @sessao", new DBHelper.Parametro("@sessao", sessao));
        }
        #endregion

        #region Instagram (<id>.db, DirectSQLiteDatabase)
        public DataTable GetConversasInstagramThreads()
        {
            return Tabela("SELECT thread_id FROM threads ORDER BY rowid");
        }

        /// <summary>
        /// The keyed archive that describes one thread, or null when it has none.
        /// </summary>
        public byte[] GetConversasInstagramDadosThread(string threadId)
        {
            return Helper.ExecuteScalar("SELECT metadata FROM threads WHERE thread_id = @thread",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("@thread", threadId) }, _fecharConexao) as byte[];
        }

        public DataTable GetMensagensInstagram(string threadId)
        {
            return Tabela("SELECT archive FROM messages WHERE thread_id = @thread ORDER BY rowid", new DBHelper.Parametro("@thread", threadId));
        }

        public int GetConversasInstagramContador()
        {
            return Contar("SELECT COUNT(*) FROM threads");
        }

        public int GetConversasInstagramMensagensContador()
        {
            return Contar("SELECT COUNT(*) FROM messages");
        }
        #endregion

        #region TikTok (db.sqlite)
        public DataTable GetConversasTikTok()
        {
            return Tabela("SELECT c.identifier, c.shortID, ci.name FROM TIMConversationORM c LEFT JOIN TIMConversationCoreInfoORM ci ON ci.belongingConversationIdentifier = c.identifier ORDER BY c.identifier");
        }

        public int GetConversasTikTokContador()
        {
            return Contar("SELECT COUNT(*) FROM TIMConversationORM");
        }

        /// <summary>
        /// Messages of one conversation; the kind is named as the BO reads its JSON content
        /// (7 text, 8 shared video with title and thumbnail, 5 sticker).
        /// </summary>
        public DataTable GetMensagensDaConversaTikTok(string identificador)
        {
            return Tabela("SELECT sender, CASE type WHEN 7 THEN 'Texto' WHEN 8 THEN 'Imagem' WHEN 5 THEN 'Sticker' ELSE CAST(type AS TEXT) END AS tipo, localCreatedAt, content FROM TIMMessageORM WHERE belongingConversationIdentifier = @conversa ORDER BY localCreatedAt",
                new DBHelper.Parametro("@conversa", identificador));
        }

        public int GetMensagensTikTokContador()
        {
            return Contar("SELECT COUNT(*) FROM TIMMessageORM");
        }
        #endregion

        #region Navegacao (Chrome History, Safari History.db, Opera Mini)
        // History dates are returned as seconds since 2001, as the BO reads them.
        public DataTable GetHistoricoChrome()
        {
            return Tabela($"SELECT title AS titulo, url, CAST(last_visit_time / 1000000 - {EpocaChromeParaApple} AS INTEGER) AS data FROM urls ORDER BY last_visit_time");
        }

        public int GetHistoricoChromeContador()
        {
            return Contar("SELECT COUNT(*) FROM urls");
        }

        public DataTable GetHistoricoSafari()
        {
            return Tabela("SELECT v.title, i.url, CAST(v.visit_time AS REAL) AS data FROM history_visits v INNER JOIN history_items i ON i.id = v.history_item ORDER BY v.visit_time");
        }

        public int GetHistoricoSafariContador()
        {
            return Contar("SELECT COUNT(*) FROM history_visits");
        }

        public DataTable GetHistoricoOperaMini()
        {
            return Tabela($"SELECT title, url, CAST(last_visit / 1000 - {EpocaApple} AS INTEGER) AS data FROM history ORDER BY last_visit");
        }

        public int GetHistoricoOperaMiniContador()
        {
            return Contar("SELECT COUNT(*) FROM history");
        }
        #endregion

        #region Itens pesquisados (Waze user.db, Chrome, Safari, Opera Mini)
        public DataTable GetItensPesquisadosNativo()
        {
            return Tabela("SELECT name, latitude, longitude, street, house, city, state, country FROM PLACES ORDER BY created_time");
        }

        public int GetItensPesquisadosNativoContador()
        {
            return Contar("SELECT COUNT(*) FROM PLACES");
        }

        private const string SqlPesquisasChrome = "FROM keyword_search_terms k INNER JOIN urls u ON u.id = k.url_id";

        /// <summary>
        /// Search terms; visit_time is in microseconds since 1601.
        /// </summary>
        public DataTable GetItensPesquisadosChrome()
        {
            return Tabela($"SELECT k.term, u.last_visit_time AS visit_time, u.url {SqlPesquisasChrome} ORDER BY u.last_visit_time");
        }

        public int GetItensPesquisadosChromeContador()
        {
            return Contar($"SELECT COUNT(*) {SqlPesquisasChrome}");
        }

        private const string SqlPesquisasSafari = "FROM history_visits v INNER JOIN history_items i ON i.id = v.history_item WHERE i.url LIKE '%search?%q=%'";

        /// <summary>
        /// Visits of search result pages; visit_time is turned into microseconds since 1601.
        /// </summary>
        public DataTable GetItensPesquisadosSafari()
        {
            return Tabela($"SELECT v.title, CAST((v.visit_time + {EpocaChromeParaApple}) * 1000000 AS INTEGER) AS visit_time, i.url {SqlPesquisasSafari} ORDER BY v.visit_time");
        }

        public int GetItensPesquisadosSafariContador()
        {
            return Contar($"SELECT COUNT(*) {SqlPesquisasSafari}");
        }

        private const string SqlPesquisasOperaMini = "FROM history WHERE url LIKE '%search?q=%'";

        public DataTable GetItensPesquisadosOperaMini()
        {
            return Tabela($"SELECT url, title, last_visit {SqlPesquisasOperaMini} ORDER BY last_visit");
        }

        public int GetItensPesquisadosOperaMiniContador()
        {
            return Contar($"SELECT COUNT(*) {SqlPesquisasOperaMini}");
        }
        #endregion

        #region Atividades (healthdb_secure.sqlite)
        private const string SqlAtividades = "SELECT s.data_type, CAST(s.start_date AS REAL) AS start_date, CAST(s.end_date AS REAL) AS end_date, CAST(o.creation_date AS REAL) AS creation_date, q.quantity, p.origin_product_type FROM samples s LEFT JOIN quantity_samples q ON q.data_id = s.data_id LEFT JOIN objects o ON o.data_id = s.data_id LEFT JOIN data_provenances p ON p.ROWID = o.provenance";

        public DataTable GetAtividadesPasso()
        {
            return Tabela($"{SqlAtividades} WHERE s.data_type = 7 ORDER BY s.start_date");
        }

        public DataTable GetAtividadesDistancia()
        {
            return Tabela($"{SqlAtividades} WHERE s.data_type = 8 ORDER BY s.start_date");
        }

        public DataTable GetAtividades()
        {
            return Tabela($"{SqlAtividades} WHERE s.data_type NOT IN (7, 8) ORDER BY s.start_date");
        }

        /// <summary>
        /// Steps and distance starting together count as one activity, as GetAtividades merges them.
        /// </summary>
        public int GetAtividadesContador()
        {
            return Contar("SELECT (SELECT COUNT(DISTINCT start_date) FROM samples WHERE data_type IN (7, 8)) + (SELECT COUNT(*) FROM samples WHERE data_type NOT IN (7, 8))");
        }
        #endregion
    }
}
