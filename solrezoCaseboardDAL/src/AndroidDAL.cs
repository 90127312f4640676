using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using static _solrezo.Caseboard.DAL.DBHelper;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Reads the SQLite databases of an Android extraction (contacts2.db, calllog.db, logs.db, mmssms.db,
    /// bugle_db, msgstore.db, wa.db, threads_db2, contacts_db2, call_logs_db, direct.db, cache4.db,
    /// icingcorpora.db, user_dict.db, accounts.db, mailstore/bigTopDataDB). Each method returns the rows
    /// under the column names AndroidBO reads; a missing file fails in the constructor and a missing table
    /// fails in the query, and the callers decide what that means.
    /// </summary>
    public class AndroidDAL
    {
        public DBHelper Helper { get; }
        public Conexao Conexao => Helper.Conexao;

        public AndroidDAL(DBHelper helper)
        {
            Helper = helper;
        }

        public AndroidDAL(string arquivo) : this(new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivo))) { }

        public AndroidDAL(FileInfo arquivo) : this(arquivo.FullName) { }

        private DataTable Tabela(string sql, params Parametro[] parametros) => Helper.DataAdapter(sql, parametros.ToList()).Tables[0];

        private int Contar(string sql, params Parametro[] parametros) => Convert.ToInt32(Helper.ExecuteScalar(sql, parametros.ToList()));

        private string Texto(string sql, params Parametro[] parametros) => Convert.ToString(Helper.ExecuteScalar(sql, parametros.ToList()));

        /// <summary>Builds "@p0, @p1 …" for an IN list, one parameter per identifier.</summary>
        private static string Lista(List<string> valores, out Parametro[] parametros)
        {
            parametros = valores.Select((v, i) => new Parametro("@p" + i, v)).ToArray();
            return parametros.Any() ? string.Join(", ", parametros.Select(p => p.Nome)) : "NULL";
        }

        // Android call types: 1 incoming, 2 outgoing, 3 missed, 4 voicemail, 5 rejected, 6 blocked, 7 answered elsewhere.
        private const string TipoLigacao = "CASE type WHEN 3 THEN 'PERDIDA' WHEN 4 THEN 'NÃO ATENDIDA' WHEN 5 THEN 'REJEITADA' WHEN 6 THEN 'REJEITADA' ELSE 'RESPONDIDA' END";

        #region Contas e e-mails

        public string GetContaGMail() => Texto("SELECT name FROM accounts WHERE type = 'com.google' ORDER BY _id LIMIT 1");

        public byte[] GetContaGMailBigTopDataDB() => (byte[])Helper.ExecuteScalar("SELECT CAST(value AS BLOB) FROM account_data WHERE value IS NOT NULL LIMIT 1", new List<Parametro>());

        public int GetEmailsGmailContador() => Contar("SELECT COUNT(*) FROM messages");

        public int GetEmailGmailBigTopDataContador() => Contar("SELECT COUNT(*) FROM item_messages");

        public int GetDicionarioUsuarioContador() => Contar("SELECT COUNT(*) FROM words");

        public DataTable GetDicionarioUsuario() => Tabela("SELECT _id, word, frequency, locale FROM words ORDER BY word");

        #endregion

        #region Contatos (contacts2.db, icingcorpora.db, bugle_db)

        private const string TelefonesDoContato = "SELECT {0} FROM data d JOIN mimetypes m ON m._id = d.mimetype_id JOIN raw_contacts r ON r._id = d.raw_contact_id WHERE m.mimetype = 'vnd.android.cursor.item/phone_v2' AND r.contact_id = {1}";

        public int GetContatosGoogleContador() => Contar("SELECT COUNT(*) FROM contacts");

        public DataRow GetContatoDatas(int idContato) =>
            Tabela("SELECT c.last_time_contacted, c.contact_last_updated_timestamp FROM raw_contacts r JOIN contacts c ON c._id = r.contact_id WHERE r._id = @id",
                new Parametro("@id", idContato)).Rows.Cast<DataRow>().FirstOrDefault();

        public DataTable GetContatosNativo() =>
            Tabela("SELECT c._id AS contact_id, r.display_name, datetime(c.last_time_contacted / 1000, 'unixepoch') AS last_time_contacted, " +
                   "datetime(c.contact_last_updated_timestamp / 1000, 'unixepoch') AS last_updated_timestamp " +
                   "FROM contacts c JOIN raw_contacts r ON r._id = c.name_raw_contact_id ORDER BY r.display_name");

        public DataTable GetContatosNativoContacts() =>
            Tabela("SELECT c._id AS contact_id, c.lookup, r.display_name, c.last_time_contacted, c.contact_last_updated_timestamp, " +
                   "(" + string.Format(TelefonesDoContato, "group_concat(d.data1, ',')", "c._id") + ") AS telefones " +
                   "FROM contacts c JOIN raw_contacts r ON r._id = c.name_raw_contact_id ORDER BY r.display_name");

        public DataTable GetContatoTelefonesGoogle(int idContato) =>
            Tabela(string.Format(TelefonesDoContato, "d.data4 AS normalized_number", "@id"), new Parametro("@id", idContato));

        public string GetContatoNome(string telefone) =>
            Texto("SELECT r.display_name FROM phone_lookup p JOIN raw_contacts r ON r._id = p.raw_contact_id WHERE p.normalized_number LIKE '%' || @telefone LIMIT 1",
                new Parametro("@telefone", telefone));

        public string GetNomeContatoSMS(string telefone) => GetContatoNome(telefone);

        public int GetcontatosTelefoneContador() => Contar("SELECT COUNT(*) FROM contacts");

        public DataTable GetContatosDispositivo() => Tabela("SELECT contact_id, lookup_key, display_name FROM contacts ORDER BY display_name");

        public DataTable GetListaTelefonesTelefone(int idContato) =>
            Tabela("SELECT phone, label FROM contact_phones WHERE contact_id = @id", new Parametro("@id", idContato));

        public DataTable GetContatosNativoBugle() => Tabela("SELECT contact_id, full_name, normalized_destination FROM participants ORDER BY full_name");

        #endregion

        #region Ligações (contacts2.db, calllog.db, logs.db, msgstore.db, call_logs_db)

        public int GetLigacoesTelefoneContador() => Contar("SELECT COUNT(*) FROM calls");

        public int GetLigacoesTelefoneCallLogContado() => Contar("SELECT COUNT(*) FROM calls");

        public DataTable GetLigacoesTelefone() =>
            Tabela("SELECT date AS data_ligacao, duration AS duracao, number AS numero, type, name AS display_name FROM calls ORDER BY date");

        public DataTable GetLicacoesTelefoneCallLog() =>
            Tabela($"SELECT date, duration, number, type, {TipoLigacao} AS tipo FROM calls ORDER BY date");

        // Samsung logs table: logtype 100 is a call, 200 an MMS and 300 an SMS.
        public int GetLigacoesLogTableContador() => Contar("SELECT COUNT(*) FROM logs WHERE logtype = 100");

        public DataTable GetLigacoesLogTable() =>
            Tabela($"SELECT date AS data, duration, CASE type WHEN 2 THEN 1 ELSE 0 END AS from_me, {TipoLigacao} AS status, number AS numero FROM logs WHERE logtype = 100 ORDER BY date");

        public int GetLigacoesWhatsAppContador() => Contar("SELECT COUNT(*) FROM call_log");

        public DataTable GetLigacoesWhatsApp() =>
            Tabela("SELECT c.timestamp AS data, c.duration, c.from_me, c.call_result AS status, j.user AS numero, j.raw_string AS jid " +
                   "FROM call_log c JOIN jid j ON j._id = c.jid_row_id ORDER BY c.timestamp");

        public int GetLigacoesFacebookContador() => Contar("SELECT COUNT(*) FROM call_log");

        public DataTable GetLigacoesFacebook() =>
            Tabela("SELECT datetime(log_time / 1000, 'unixepoch') AS data, duration AS duracao, is_outgoing AS tipo, thread_key FROM call_log ORDER BY log_time");

        #endregion

        #region SMS (mmssms.db, bugle_db, message_content.db, rcsim.db, logs.db)

        public int GetMensagensTodasContador() => Contar("SELECT COUNT(*) FROM sms");

        public int GetMensagensEnviadasContador() => Contar("SELECT COUNT(*) FROM sms WHERE type = 2");

        public int GetMensagensRecebidasContador() => Contar("SELECT COUNT(*) FROM sms WHERE type = 1");

        public DataTable GetMensagensSMS() => Tabela("SELECT DISTINCT address FROM sms WHERE address IS NOT NULL ORDER BY address");

        public DataTable GetMensagensContatoSMS(string telefone) =>
            Tabela("SELECT date AS data, type, read, body FROM sms WHERE address = @address ORDER BY date", new Parametro("@address", telefone));

        public DataTable GetMensangesSMSEnviadas() => Tabela("SELECT address, date AS data, read, body FROM sms WHERE type = 2 ORDER BY date");

        public DataTable GetMensangesSMSRecebidas() => Tabela("SELECT address, date AS data, read, body FROM sms WHERE type = 1 ORDER BY date");

        public int GetSMSNativoSMSMMSContador() => Contar("SELECT COUNT(*) FROM sms");

        public DataTable GetSMSNativoSMSMMS() => Tabela("SELECT address, date, read, body FROM sms ORDER BY date");

        public int GetSMSNativoBugleContador() => Contar("SELECT COUNT(*) FROM messages");

        public DataTable GetSMSNativoBugle() =>
            Tabela("SELECT m.sent_timestamp, m.read, p.text, c.participant_normalized_destination, c.name FROM messages m " +
                   "JOIN conversations c ON c._id = m.conversation_id LEFT JOIN parts p ON p.message_id = m._id ORDER BY m.sent_timestamp");

        public int GetSMSNativoMessageContentContador() => Contar("SELECT COUNT(*) FROM message_content");

        public DataTable GetSMSNativoMessageContent() => Tabela("SELECT created_timestamp, is_read, text, recipients FROM message_content ORDER BY created_timestamp");

        public int GetSMSIMSContador() => Contar("SELECT COUNT(*) FROM message");

        public DataTable GetSMSIMS() => Tabela("SELECT inserted_timestamp, direction, body, remote_uri FROM message ORDER BY inserted_timestamp");

        public int GetSMSCallLogContador() => Contar("SELECT COUNT(*) FROM logs WHERE logtype IN (200, 300)");

        public DataTable GetSMSCallLog() =>
            Tabela("SELECT date, CASE type WHEN 2 THEN 1 ELSE 0 END AS from_me, is_read, m_content, number FROM logs WHERE logtype IN (200, 300) ORDER BY date");

        #endregion

        #region WhatsApp (wa.db, msgstore.db)

        private const string ContatosWhatsApp = "SELECT c.jid, c.display_name, c.status, c.phone_label, c.raw_contact_id FROM wa_contacts c ";

        public DataTable GetContatosWhatsAppGeral() => Tabela(ContatosWhatsApp + "WHERE c.is_whatsapp_user = 1 ORDER BY c.display_name");

        public DataTable GetContatosWhatsAppBusiness() => Tabela(ContatosWhatsApp + "JOIN wa_biz_profiles b ON b.jid = c.jid ORDER BY c.display_name");

        public DataTable GetContatosWhatsAppBlocked() => Tabela("SELECT jid FROM wa_block_list");

        /// <summary>Contacts shared as vCards in the chats of msgstore.db.</summary>
        public DataTable GetContatosWhatsAppShared() =>
            Tabela("SELECT DISTINCT j.raw_string FROM message_vcard_jid v JOIN jid j ON j._id = v.vcard_jid_row_id");

        public string GetNomeContatoGrupoWhatsApp(string jid) =>
            Texto("SELECT display_name FROM wa_contacts WHERE jid = @jid LIMIT 1", new Parametro("@jid", jid));

        public int GetconversasWhatsAppContador() => Contar("SELECT COUNT(*) FROM chat_list");

        public int GetGruposWhatsAppContador() => Contar("SELECT COUNT(*) FROM chat_list WHERE key_remote_jid LIKE '%@g.us'");

        public int GetWhatsAppMensagensContador() => Contar("SELECT COUNT(*) FROM messages");

        public DataTable GetConversasGruposWhatsApp() => Tabela("SELECT key_remote_jid FROM chat_list WHERE key_remote_jid LIKE '%@g.us' ORDER BY _id");

        public DataTable GetConversasIndividuaisWhatsApp() => Tabela("SELECT key_remote_jid FROM chat_list WHERE key_remote_jid LIKE '%@s.whatsapp.net' ORDER BY _id");

        public DataTable GetConversasIndividuaisWhatsAppPelosIdentificadores(List<string> listaIdentificadores) =>
            Tabela($"SELECT key_remote_jid FROM chat_list WHERE key_remote_jid LIKE '%@s.whatsapp.net' AND key_remote_jid IN ({Lista(listaIdentificadores, out var p)}) ORDER BY _id", p);

        public DataTable GetParticipantesGrupoWhatsApp(string gjid) => Tabela("SELECT jid FROM group_participants WHERE gjid = @gjid", new Parametro("@gjid", gjid));

        // media_wa_type: 0 text, 1 image, 2 audio, 3 video, 4 contact, 5 location, 8 call, 9 document.
        public DataTable GetMensagensWhatsApp(string jid) =>
            Tabela("SELECT CASE m.media_wa_type WHEN 1 THEN 'Imagem' WHEN 2 THEN 'Audio' WHEN 3 THEN 'Video' WHEN 4 THEN 'Contato' " +
                   "WHEN 5 THEN 'Localizacao' WHEN 8 THEN 'Audio/Chamada de Video' WHEN 9 THEN 'Documento' ELSE 'Texto' END AS Tipo, " +
                   "m.data AS mensagem, m.media_url, datetime(m.timestamp / 1000, 'unixepoch') AS data, m.key_from_me, m.media_mime_type, m.key_id, " +
                   "m.thumb_image, t.thumbnail, m.media_name, m.remote_resource " +
                   "FROM messages m LEFT JOIN message_thumbnails t ON t.key_id = m.key_id WHERE m.key_remote_jid = @jid ORDER BY m.timestamp",
                new Parametro("@jid", jid));

        public DataTable GetMensagensLigacoesWhatsApp(string jid) =>
            Tabela("SELECT CASE c.video_call WHEN 1 THEN 'Chamada_de_Video' ELSE 'Chamada_de_Audio' END AS Tipo, c.duration, c.timestamp, c.from_me, c.call_id, j.raw_string " +
                   "FROM call_log c JOIN jid j ON j._id = c.jid_row_id WHERE j.raw_string = @jid ORDER BY c.timestamp", new Parametro("@jid", jid));

        #endregion

        #region Facebook e Messenger (contacts_db2, threads_db2)

        public DataTable GetContatosFacebook() => Tabela("SELECT fbid, display_name, added_time_ms AS created FROM contacts ORDER BY display_name");

        public int GetContatosFacebookContador() => Contar("SELECT COUNT(*) FROM contacts");

        public string GetContatoFacebookTabelaContatos() => Texto("SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE '%contacts%' ORDER BY name LIMIT 1");

        /// <summary>The table name comes from sqlite_master (GetContatoFacebookTabelaContatos), not from the user.</summary>
        public DataTable GetContatosFacebookMessenger(string tabela) => Tabela($"SELECT CAST(data AS BLOB) AS blob FROM \"{tabela.Replace("\"", "\"\"")}\"");

        public DataTable GetContatosFacebookMessenger() => Tabela("SELECT user_key, name, username FROM thread_users ORDER BY name");

        public int GetConversasMessengerContador() => Contar("SELECT COUNT(*) FROM threads");

        public DataTable GetConversasMessenger() => Tabela("SELECT thread_key FROM threads ORDER BY timestamp_ms DESC");

        public DataTable GetConversasMessengerPelosIdentificadores(List<string> listaIdentificadores) =>
            Tabela($"SELECT thread_key FROM threads WHERE thread_key IN ({Lista(listaIdentificadores, out var p)}) ORDER BY timestamp_ms DESC", p);

        public DataTable GetMensagensMessenger(string conversaID) =>
            Tabela("SELECT msg_id, text, sender, snippet, msg_type, attachments, datetime(timestamp_ms / 1000, 'unixepoch') AS data_mensagem " +
                   "FROM messages WHERE thread_key = @thread_key ORDER BY timestamp_ms", new Parametro("@thread_key", conversaID));

        #endregion

        #region Instagram (direct.db) e Telegram (cache4.db)

        public int GetConversasInstagramContador() => Contar("SELECT COUNT(*) FROM threads");

        public DataTable GetConversasInstagram() => Tabela("SELECT thread_id, thread_info FROM threads ORDER BY _id");

        public DataTable GetConversasInstagramPelosIdentificadores(List<string> listaIdentificadores) =>
            Tabela($"SELECT thread_id, thread_info FROM threads WHERE thread_id IN ({Lista(listaIdentificadores, out var p)}) ORDER BY _id", p);

        // Instagram stores microseconds since 1970.
        public DataTable GetMensagensInstagram() =>
            Tabela("SELECT thread_id, user_id, message_type, text, message, datetime(timestamp / 1000000, 'unixepoch') AS timestamp FROM messages ORDER BY 6");

        public int GetConversasTelegramContador() => Contar("SELECT COUNT(*) FROM dialogs");

        public int GetConversasTelegramMensagensContador() => Contar("SELECT COUNT(*) FROM messages_v2");

        public DataTable GetConversasTelegram() => Tabela("SELECT d.did, u.data FROM dialogs d JOIN users u ON u.uid = d.did ORDER BY d.date DESC");

        public DataTable GetContatosTelegram() =>
            Tabela("SELECT key, trim(coalesce(fname, '') || ' ' || coalesce(sname, '')) AS nome FROM user_contacts_v7 ORDER BY nome");

        public DataTable GetContatosTelegramumeros(string key) =>
            Tabela("SELECT phone, sphone FROM user_phones_v7 WHERE key = @key AND deleted = 0", new Parametro("@key", key));

        #endregion

        #region Chrome (History, Web Data, Cookies), contas, calendário e aplicativos
        // Chrome stores microseconds since 1601-01-01.
        private static string DataChrome(string coluna) => $"datetime({coluna} / 1000000 - 11644473600, 'unixepoch', 'localtime')";

        private const string SqlPesquisasChrome = "FROM keyword_search_terms k JOIN urls u ON u.id = k.url_id";

        public int GetHistoricosChromeContador() => Contar("SELECT COUNT(*) FROM urls");

        public DataTable GetHistoricosChrome() => Tabela($"SELECT title, url, {DataChrome("last_visit_time")} AS data FROM urls ORDER BY last_visit_time");

        public int GetItensPesquisadosChromeContador() => Contar($"SELECT COUNT(*) {SqlPesquisasChrome}");

        public DataTable GetItensPesquisadosChrome() => Tabela($"SELECT k.term, u.url, {DataChrome("u.last_visit_time")} AS data {SqlPesquisasChrome} ORDER BY u.last_visit_time");

        public int GetAutoCompletarContador() => Contar("SELECT COUNT(*) FROM autofill");

        public DataTable GetAutoCompletar() => Tabela("SELECT name, value, datetime(date_created, 'unixepoch', 'localtime') AS data FROM autofill ORDER BY date_created");

        public int GetCookiesContador() => Contar("SELECT COUNT(*) FROM cookies");

        public DataTable GetCookies() =>
            Tabela($"SELECT host_key, name, value, {DataChrome("creation_utc")} AS criacao, {DataChrome("expires_utc")} AS expiracao, {DataChrome("last_access_utc")} AS acesso FROM cookies ORDER BY creation_utc");

        public int GetContasDoUsuarioContador() => Contar("SELECT COUNT(*) FROM accounts");

        public DataTable GetContasDoUsuario() => Tabela("SELECT name, type, password FROM accounts ORDER BY _id");

        public int GetCaledarioGoogleContador() => Contar("SELECT COUNT(*) FROM Events");

        // Events keep milliseconds since 1970.
        public DataTable GetCaledarioGoogle() =>
            Tabela("SELECT c.calendar_displayName AS categoria, e.title, e.description, e.eventLocation, datetime(e.dtstart / 1000, 'unixepoch', 'localtime') AS inicio, " +
                   "datetime(e.dtend / 1000, 'unixepoch', 'localtime') AS fim, e.duration, e.allDay, e.hasAlarm, e.rrule FROM Events e LEFT JOIN Calendars c ON c._id = e.calendar_id ORDER BY e.dtstart");

        // Gmail's mailstore.<conta>.db.
        public DataTable GetEmailsGmail() =>
            Tabela("SELECT fromAddress, toAddresses, subject, snippet, datetime(dateSentMs / 1000, 'unixepoch', 'localtime') AS enviado, " +
                   "datetime(dateReceivedMs / 1000, 'unixepoch', 'localtime') AS recebido FROM messages ORDER BY dateReceivedMs");

        // WhatsApp's location messages (media type 5) in msgstore.db.
        private const string SqlLocalizacoesWhatsApp = "FROM messages WHERE media_wa_type = '5'";

        public int GetLocalizacoesWhatsAppContador() => Contar($"SELECT COUNT(*) {SqlLocalizacoesWhatsApp}");

        public DataTable GetLocalizacoesWhatsApp() =>
            Tabela($"SELECT key_remote_jid, media_name, latitude, longitude, datetime(timestamp / 1000, 'unixepoch', 'localtime') AS data {SqlLocalizacoesWhatsApp} ORDER BY timestamp");

        // The stock browser's browser2.db and the recent-suggestion stores (Play Store suggestions.db) keep milliseconds since 1970.
        public int GetHistoricosBrowserContador() => Contar("SELECT COUNT(*) FROM history");

        public DataTable GetHistoricosBrowser() => Tabela("SELECT title, url, datetime(date / 1000, 'unixepoch', 'localtime') AS data FROM history ORDER BY date");

        public int GetPesquisasBrowserContador() => Contar("SELECT COUNT(*) FROM searches");

        public DataTable GetPesquisasBrowser() => Tabela("SELECT search, datetime(date / 1000, 'unixepoch', 'localtime') AS data FROM searches ORDER BY date");

        public int GetSugestoesContador() => Contar("SELECT COUNT(*) FROM suggestions");

        public DataTable GetSugestoes() => Tabela("SELECT query, datetime(date / 1000, 'unixepoch', 'localtime') AS data FROM suggestions ORDER BY date");

        // Chrome's SyncData.sqlite3: a synced typed URL keeps the address in non_unique_name, and mtime in milliseconds since 1970.
        private const string SqlUrlsSincronizadas = "FROM metas WHERE non_unique_name LIKE 'http%'";

        public int GetHistoricosChromeSincronizadoContador() => Contar($"SELECT COUNT(*) {SqlUrlsSincronizadas}");

        public DataTable GetHistoricosChromeSincronizado() =>
            Tabela($"SELECT NULL AS title, non_unique_name AS url, datetime(mtime / 1000, 'unixepoch', 'localtime') AS data {SqlUrlsSincronizadas} ORDER BY mtime");

        // Chrome's Top Sites and Favicons: the pages the browser keeps, with no visit time.
        public DataTable GetSitesMaisVisitados() => Tabela("SELECT title, url FROM top_sites ORDER BY url_rank");

        public DataTable GetPaginasComIcone() => Tabela("SELECT DISTINCT NULL AS title, page_url AS url FROM icon_mapping ORDER BY page_url");

        // Gmail's bigTopDataDB keeps each message's sender, recipients, subject and body in the zipped protobuf
        // of item_messages (zipped_message_proto); the list reads the rows, not the blob.
        public DataTable GetEmailGmailBigTopData() => Tabela("SELECT rowid AS id FROM item_messages ORDER BY rowid");

        // Google Maps' gmm_storage.db: the place entries keep their coordinates in the _data blob; the keys are plain.
        public int GetLocalizacoesGoogleContador() => Contar("SELECT COUNT(*) FROM gmm_storage_table");

        public DataTable GetLocalizacoesGoogle() => Tabela("SELECT _key_pri, _key_sec FROM gmm_storage_table ORDER BY rowid");

        // Google Maps' gmm_myplaces.db: sync_item keeps microdegrees and milliseconds since 1970.
        public int GetItensPesquisadosGoogleMapsContador() => Contar("SELECT COUNT(*) FROM sync_item");

        public DataTable GetItensPesquisadosGoogleMaps() =>
            Tabela("SELECT key_string, latitude / 1e6 AS latitude, longitude / 1e6 AS longitude, datetime(timestamp / 1000, 'unixepoch', 'localtime') AS data FROM sync_item ORDER BY timestamp");

        public int GetAplicativosInstaladosContador() => Contar("SELECT COUNT(*) FROM appstate");

        public DataTable GetAplicativosInstalados() =>
            Tabela("SELECT package_name, datetime(first_download_ms / 1000, 'unixepoch', 'localtime') AS instalacao FROM appstate ORDER BY package_name");

        #endregion
    }
}
