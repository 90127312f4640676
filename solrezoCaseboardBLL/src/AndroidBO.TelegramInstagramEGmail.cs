/*
 * Reads chat, user-dictionary and Gmail data out of Android database files and turns the rows into
 * the program's Chat, ChatMensagens, ContatoExplorador and UserDictionary objects. Each public
 * method opens a file through AndroidDAL and asks it for a count, a DataTable or a raw value, then
 * maps the result. For Instagram, each thread row carries JSON in thread_info and each message row
 * carries JSON in message. Helpers parse that JSON to match participants against the device's
 * contact list and to derive each message's type label, text, media id and URL. The Instagram
 * database is looked up in the device's ListaArquivosDados under "Chats" and then "Instagram".
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {

        #region Mensageiro

        /// <summary>
        /// Returns the segment after the first colon of the sender's user_key, so "a:123" gives
        /// "123" and "a:b:c" gives "b". Without a sender object it returns an empty string. The row
        /// argument is not read. A key with no colon makes index 1 throw IndexOutOfRangeException.
        /// </summary>
        static string GetIDRemetenteDaMensagemMessenger(DataRow row, JObject jSender)
        {
            if (jSender != null)
            {
                return jSender["user_key"].ToString().Split(':')[1];
            }
            return "";
        }

        #endregion

        #region Telegram
        /// <summary>
        /// A null file, or any exception raised by the DAL query, yields 0, so the caller gets the
        /// same answer for an empty database and an unreadable one.
        /// </summary>
        public static int GetConversasTelegramContador(FileInfo arquivoBD)
        {
            if (arquivoBD == null)
                return 0;
            // The connection is built before the try, so an exception thrown while creating it
            // reaches the caller instead of becoming 0.
            Conexao db = _solrezo.Caseboard.Entities.BancoDeDadosHelper.CriarConexaoSQLite(arquivoBD);
            DBHelper dbHelper = new DBHelper(db);
            try
            {
                AndroidDAL dao = new AndroidDAL(dbHelper);
                int qntd = dao.GetConversasTelegramContador();
                return qntd;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Works the same way as the conversation counter, but asks the DAL for the number of
        /// Telegram messages: a null file or a failing query returns 0.
        /// </summary>
        public static int GetConversasTelegramMensagensContador(FileInfo arquivoBD)
        {
            if (arquivoBD == null)
                return 0;
            Conexao db = _solrezo.Caseboard.Entities.BancoDeDadosHelper.CriarConexaoSQLite(arquivoBD);
            DBHelper dbHelper = new DBHelper(db);
            try
            {
                AndroidDAL dao = new AndroidDAL(dbHelper);
                int qntd = dao.GetConversasTelegramMensagensContador();
                return qntd;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the Telegram conversation rows and handles the byte content of each row's data
        /// column. Any exception raised while reading or deserializing is caught, and the list as
        /// built so far is returned.
        /// </summary>
        public static List<Chat> GetConversasTelegram(FileInfo arquivoBD, Dispositivo dispositivo)
        {
            List<Chat> ListaChats = new List<Chat>();
            AndroidDAL dao = new AndroidDAL(new DBHelper(_solrezo.Caseboard.Entities.BancoDeDadosHelper.CriarConexaoSQLite(arquivoBD)));
            try
            {
                DataTable dtConversas = dao.GetConversasTelegram();
                foreach (DataRow dr in dtConversas.Rows)
                {
                    TDSUser tdsUser = new TDSUser();
                    MemoryStream rawstream = new MemoryStream((Byte[])dr["data"]);
                    var test = JsonConvert.DeserializeObject<TDSUser>(BitConverter.ToString((Byte[])dr["data"]));

                }

                return ListaChats;
            }
            catch (Exception ex)
            {
                return ListaChats;
            }
        }

        #endregion

        #region Instagram
        /// <summary>
        /// Here AndroidDAL is built straight from the file rather than from a DBHelper. Any
        /// exception, including one from opening the file, is turned into 0.
        /// </summary>
        public static int GetConversasInstagramContador(FileInfo arquivoBD)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                int qntd = dao.GetConversasInstagramContador();
                return qntd;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Lists Instagram threads with their participants but without loading messages, so it is
        /// lighter than GetConversasInstagram; Grupo and the message fields stay unset. The
        /// arquivosBD argument is not read. ListaArquivosDados must contain "Chats", or the indexer
        /// throws KeyNotFoundException. A device without an "Instagram" entry gets an empty list.
        /// </summary>
        public static List<Chat> GetConversasInstagramSemMensagens(Dispositivo dispositivo, IEnumerable<string> arquivosBD)
        {
            List<Chat> ListaChats = new List<Chat>();

            if (!dispositivo.ListaArquivosDados["Chats"].ContainsKey("Instagram"))
                return ListaChats;

            // Only the first Instagram file is read; any further files in that list are ignored.
            FileInfo arquivoBD = dispositivo.ListaArquivosDados["Chats"]["Instagram"].FirstOrDefault();

            // Id counts from 1 and advances only for threads that are kept, so the ids have no
            // gaps even when rows are skipped.
            int id = 1;
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                DataTable dtConversas = dao.GetConversasInstagram();
                JObject jInfo = null;
                foreach (DataRow dr in dtConversas.Rows)
                {
                    // Rows whose thread_info is database null are skipped entirely and consume no
                    // Id.
                    jInfo = dr["thread_info"] != DBNull.Value ? JObject.Parse(dr["thread_info"].ToString()) : null;

                    if (jInfo != null)
                    {
                        Chat chat = new Chat();
                        chat.Id = id;
                        chat.Identificador = dr["thread_id"].ToString();
                        chat.Nome = jInfo["thread_title"].ToString();
                        chat.ListaParticipantes = GetContatosParticipantesDaConversaInstagram((JArray)jInfo["recipients"], dispositivo);
                        chat.QuantidadeParticipantes = chat.ListaParticipantes.Count();
                        // Participantes receives the thread title, the same text as Nome, not a
                        // joined list of participant names.
                        chat.Participantes = jInfo["thread_title"].ToString();
                        chat.Origem = Lang.Label("Instagram");
                        chat.ArquivoOrigem = arquivoBD.FullName;

                        id++;
                        ListaChats.Add(chat);
                    }
                }
                return ListaChats;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads every Instagram thread together with its messages, optionally limited to a date
        /// range. Unlike the other loaders it does not check for the "Instagram" key first, so the
        /// caller must make sure the device has an Instagram entry under "Chats", or
        /// KeyNotFoundException is thrown. Exceptions are rethrown to the caller.
        /// </summary>
        public static List<Chat> GetConversasInstagram(Dispositivo dispositivo, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            List<Chat> ListaChats = new List<Chat>();

            FileInfo arquivoBD = dispositivo.ListaArquivosDados["Chats"]["Instagram"].FirstOrDefault();

            int id = 1;
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                DataTable dtConversas = dao.GetConversasInstagram();
                // All message rows are read in one query and then filtered per thread inside
                // GetMensagensInstagram.
                DataTable dtMensagens = dao.GetMensagensInstagram();
                JObject jInfo = null;
                foreach (DataRow dr in dtConversas.Rows)
                {
                    jInfo = dr["thread_info"] != DBNull.Value ? JObject.Parse(dr["thread_info"].ToString()) : null;

                    if (jInfo != null)
                    {
                        Chat chat = new Chat();
                        chat.Id = id;
                        chat.Identificador = dr["thread_id"].ToString();
                        chat.Nome = jInfo["thread_title"].ToString();
                        chat.ListaParticipantes = GetContatosParticipantesDaConversaInstagram((JArray)jInfo["recipients"], dispositivo);
                        chat.QuantidadeParticipantes = chat.ListaParticipantes.Count();
                        // A thread counts as a group only with more than one recipient: two
                        // recipients give true, one gives false.
                        chat.Grupo = chat.QuantidadeParticipantes > 1;
                        chat.Participantes = jInfo["thread_title"].ToString();
                        // The date filter is applied inside GetMensagensInstagram. A thread with
                        // no messages in the range is still returned, with QuantidadeMensagens 0
                        // and both dates null.
                        chat.ListaMensagens = GetMensagensInstagram(dtMensagens, chat.Identificador, chat.ListaParticipantes, dispositivo, dataInicio, dataFinal);
                        chat.QuantidadeMensagens = chat.ListaMensagens.Count;
                        // The count check guarantees a non-empty list, so FirstOrDefault here
                        // always returns a message. The two lines pick the earliest and the latest
                        // Data.
                        chat.DataPrimeiraMensagem = chat.QuantidadeMensagens != 0 ? chat.ListaMensagens.OrderBy(msg => msg.Data).FirstOrDefault().Data : null;
                        chat.DataUltimaMensagem = chat.QuantidadeMensagens != 0 ? chat.ListaMensagens.OrderByDescending(msg => msg.Data).FirstOrDefault().Data : null;
                        chat.Origem = Lang.Label("Instagram");
                        chat.ArquivoOrigem = arquivoBD.FullName;

                        id++;
                        ListaChats.Add(chat);
                    }
                }
                return ListaChats;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Does the same as GetConversasInstagram, but the DAL returns only the threads whose ids
        /// are in listaIdentificadores. A device without an Instagram entry returns an empty list
        /// instead of throwing. All message rows are still loaded and then filtered per thread.
        /// </summary>
        public static List<Chat> GetConversasInstagramPelosIdentificadores(Dispositivo dispositivo, List<string> listaIdentificadores, DateTime? dataInicio, DateTime? dataFinal)
        {
            List<Chat> ListaChats = new List<Chat>();

            if (!dispositivo.ListaArquivosDados["Chats"].ContainsKey("Instagram"))
                return ListaChats;

            FileInfo arquivoBD = dispositivo.ListaArquivosDados["Chats"]["Instagram"].FirstOrDefault();

            int id = 1;
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                DataTable dtConversas = dao.GetConversasInstagramPelosIdentificadores(listaIdentificadores);
                DataTable dtMensagens = dao.GetMensagensInstagram();
                JObject jInfo = null;
                foreach (DataRow dr in dtConversas.Rows)
                {
                    jInfo = dr["thread_info"] != DBNull.Value ? JObject.Parse(dr["thread_info"].ToString()) : null;

                    if (jInfo != null)
                    {
                        Chat chat = new Chat();
                        chat.Id = id;
                        chat.Identificador = dr["thread_id"].ToString();
                        chat.Nome = jInfo["thread_title"].ToString();

                        chat.ListaParticipantes = GetContatosParticipantesDaConversaInstagram((JArray)jInfo["recipients"], dispositivo);
                        chat.QuantidadeParticipantes = chat.ListaParticipantes.Count();
                        chat.Grupo = chat.QuantidadeParticipantes > 1;
                        chat.Participantes = jInfo["thread_title"].ToString();
                        chat.ListaMensagens = GetMensagensInstagram(dtMensagens, chat.Identificador, chat.ListaParticipantes, dispositivo, dataInicio, dataFinal);
                        chat.QuantidadeMensagens = chat.ListaMensagens.Count;
                        chat.DataPrimeiraMensagem = chat.QuantidadeMensagens != 0 ? chat.ListaMensagens.OrderBy(msg => msg.Data).FirstOrDefault().Data : null;
                        chat.DataUltimaMensagem = chat.QuantidadeMensagens != 0 ? chat.ListaMensagens.OrderByDescending(msg => msg.Data).FirstOrDefault().Data : null;
                        chat.Origem = Lang.Label("Instagram");
                        chat.ArquivoOrigem = arquivoBD.FullName;

                        id++;
                        ListaChats.Add(chat);
                    }
                }
                return ListaChats;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Maps the message rows of one thread to ChatMensagens, keeping only those inside the
        /// inclusive range from dataInicio to dataFinal. For example, with dataInicio at 10:00 a
        /// message at 09:59 is dropped and one at exactly 10:00 is kept. Any exception stops the
        /// loop and returns the messages gathered so far.
        /// </summary>
        static List<ChatMensagens> GetMensagensInstagram(DataTable dtMensagens, string identificador, List<ContatoExplorador> listaParticipantes, Dispositivo dispositivo, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            List<ChatMensagens> ListaMensagens = new List<ChatMensagens>();

            // Rows are matched to the thread by comparing thread_id as strings.
            var linhasMensagens = dtMensagens.AsEnumerable().Where(dr => dr["thread_id"].ToString() == identificador);
            // CopyToDataTable throws InvalidOperationException when it has no rows, so a thread
            // without messages gets an empty clone of the schema instead.
            DataTable dtMensagensFiltradas = linhasMensagens.Any() ? linhasMensagens.CopyToDataTable() : dtMensagens.Clone();

            int id = 1;
            JObject jMensagem = null;
            try
            {
                foreach (DataRow dr in dtMensagensFiltradas.Rows)
                {
                    // Rows whose message JSON is database null are skipped and do not advance the
                    // id.
                    jMensagem = dr["message"] != DBNull.Value ? JObject.Parse(dr["message"].ToString()) : null;

                    if (jMensagem != null)
                    {
                        string IDRemetente = dr["user_id"].ToString();
                        ChatMensagens mensagem = new ChatMensagens();
                        mensagem.Id = id;
                        // The sender is resolved from the user_id inside the message JSON, while
                        // IDRemetente comes from the row's user_id column.
                        mensagem.Contato = GetContatoCelularPeloIdentificadorInstagram(jMensagem, listaParticipantes, dispositivo.Contatos);
                        mensagem.ContatoId = mensagem.Contato.Identificador;
                        mensagem.Participante = mensagem.Contato.Nome;
                        mensagem.Card = dr["message_type"].ToString();
                        mensagem.Tipo = GetStringTipoDeMensagemInstagram(jMensagem, mensagem.Card);
                        mensagem.Midia = GetIDMidiaInstagram(jMensagem, mensagem.Card);
                        mensagem.Url = GetUrlMidiaInstagram(jMensagem, mensagem.Card);
                        // Enviada is true when the contact id resolved from the JSON equals the
                        // row's user_id column.
                        mensagem.Enviada = mensagem.ContatoId == IDRemetente ? true : false;
                        // Plain text messages take the row's text column; every other card type
                        // gets its text built from the JSON.
                        mensagem.Texto = mensagem.Card == "text" ? dr["text"].ToString() : GetTextoMidiaInstagram(jMensagem, mensagem.Card);
                        // DateTime.Parse uses the current culture. A value it cannot parse throws
                        // FormatException, which the catch below turns into an early return.
                        mensagem.Data = DateTime.Parse(dr["timestamp"].ToString());
                        // The date filter runs after the whole message is mapped, and a rejected
                        // message does not advance id.
                        if (dataInicio != null && dataInicio > mensagem.Data)
                            continue;
                        else if (dataFinal != null && dataFinal < mensagem.Data)
                            continue;
                        id++;
                        ListaMensagens.Add(mensagem);
                    }
                }

                return ListaMensagens;
            }
            catch (Exception ex)
            {
                return ListaMensagens;
            }
        }
        /// <summary>
        /// Returns the participant whose Identificador equals the message's user_id. If none
        /// matches, it returns a new contact named with the localized unknown label followed by the
        /// id in parentheses. The contatos argument is not read. A message with no user_id makes
        /// ToString throw on null, and that exception reaches the caller.
        /// </summary>
        static ContatoExplorador GetContatoCelularPeloIdentificadorInstagram(JObject jMensagem, List<ContatoExplorador> listaParticipantes, List<ContatoExplorador> contatos)
        {
            if (listaParticipantes.Any(con => con.Identificador == jMensagem["user_id"].ToString()))
            {
                return listaParticipantes.First(con => con.Identificador == jMensagem["user_id"].ToString());
            }
            else
                return new ContatoExplorador()
                {
                    Identificador = jMensagem["user_id"].ToString(),
                    Nome = Lang.Label("Desconhecido") + " (" + jMensagem["user_id"].ToString() + ")",
                    Origem = Lang.Label("Instagram")
                };
        }
        /// <summary>
        /// Maps a message_type to a display label. Types not listed, and any exception, fall back
        /// to "Texto". These labels are returned as literals and do not go through Lang.Label.
        /// </summary>
        static string GetStringTipoDeMensagemInstagram(JObject jMensagem, string tipo)
        {
            try
            {
                switch (tipo)
                {
                    case "text":
                    case "placeholder":
                        return "Texto";
                    case "reel_share":
                        return "Reaction";
                    case "xma_media_share":
                        return "Xma Media";
                    case "link":
                        return "Link";
                    case "media_share":
                        // For media_share the label depends on the payload: image_versions2 gives
                        // "Imagem", otherwise video_versions gives "Video", otherwise "Midia".
                        // Image takes priority when both are present.
                        JObject jMermoryShared = JObject.Parse(jMensagem["direct_media_share"].ToString());
                        JObject jMedia = (JObject)jMermoryShared["media"];

                        if (jMedia["image_versions2"] != null)
                            return "Imagem";
                        else if (jMedia["video_versions"] != null)
                            return "Video";
                        else
                            return "Midia";
                    case "clip":
                        return "Video";
                    case "video_call_event":
                        return "Chamada de Video";
                    default:
                        return "Texto";
                }
            }
            catch (Exception ex)
            {
                return "Texto";
            }
        }
        /// <summary>
        /// Unlike its sibling helpers, this one does not swallow errors. A missing field throws,
        /// and the exception reaches GetMensagensInstagram, whose catch ends processing of that
        /// thread.
        /// </summary>
        static string GetUrlMidiaInstagram(JObject jMensagem, string card)
        {
            try
            {
                switch (card)
                {
                    case "media_share":
                        JObject jDirectMediaShare = JObject.Parse(jMensagem["direct_media_share"].ToString());
                        JObject jMedia = (JObject)jDirectMediaShare["media"];
                        if ((JObject)jMedia["image_versions2"] != null)
                        {
                            // The URL of the first entry in image_versions2.candidates is used; an
                            // empty candidates array throws here.
                            return ((JArray)(((JObject)jMedia["image_versions2"])["candidates"]))[0]["url"].ToString();
                        }
                        else
                            return "";
                    case "link":
                        // The URL comes from link, then link_context, then link_url. An empty
                        // string is returned when link_url is absent.
                        JObject jLinkComplementar = JObject.Parse(JObject.Parse(jMensagem["link"].ToString())["link_context"].ToString());
                        if (jLinkComplementar["link_url"] != null)
                            return jLinkComplementar["link_url"].ToString();
                        else
                            return "";
                    case "xma_media_share":
                        // Uses the first element of hscroll_share and its preview_url_info.url. An
                        // empty array makes First null, and the next line throws.
                        JArray jMXmaMediaShared = JArray.Parse(jMensagem["hscroll_share"].ToString());
                        JObject jMedia2 = (JObject)jMXmaMediaShared.First;
                        JObject jMedia3 = JObject.Parse(jMedia2["preview_url_info"].ToString());
                        return jMedia3["url"].ToString();
                    default:
                        return "";
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds the display text for message types that are not plain text. Unknown types, and
        /// any exception during parsing, give an empty string.
        /// </summary>
        static string GetTextoMidiaInstagram(JObject jMensagem, string tipoMensagem)
        {
            try
            {
                switch (tipoMensagem)
                {
                    case "media_share":
                        JObject jDirectMediaShare = JObject.Parse(jMensagem["direct_media_share"].ToString());
                        JObject jMedia = (JObject)jDirectMediaShare["media"];
                        // A media share without a caption gets the localized "Midia" label instead
                        // of caption text.
                        return jMedia["caption"] != null ? ((JObject)jMedia["caption"])["text"].ToString() : Lang.Label("Midia");

                    case "link":
                        JObject jLink = JObject.Parse(jMensagem["link"].ToString());
                        JObject jLinkComplementar = JObject.Parse(jLink["link_context"].ToString());
                        // Title, URL, summary and the link's own text are joined with blank lines.
                        // Missing parts become empty through ?. while the separators stay, so a
                        // link with only a URL gives a newline pair, the URL, then four newlines.
                        return jLinkComplementar["link_title"]?.ToString() + "\n\n" + jLinkComplementar["link_url"]?.ToString() + "\n\n" + jLinkComplementar["link_summary"]?.ToString() + "\n\n" + jLink["text"]?.ToString();
                    case "xma_media_share":
                        JArray jMXmaMediaShared = JArray.Parse(jMensagem["hscroll_share"].ToString());
                        JObject jMedia2 = (JObject)jMXmaMediaShared.First;
                        // Only the first hscroll_share entry contributes its title_text.
                        return jMedia2["title_text"].ToString();
                    case "reel_share":
                        JObject jReactionMediaShared = JObject.Parse(jMensagem["reel_share"].ToString());
                        // A reel share returns the text of its reel_share object.
                        return jReactionMediaShared["text"].ToString();
                    case "clip":
                        JObject jClipMediaShared = JObject.Parse(jMensagem["clip"].ToString());
                        // The clip payload holds a nested clip object, so it is parsed twice
                        // before caption.text is read. A clip without a caption throws, and the
                        // catch returns an empty string.
                        JObject jClip = JObject.Parse(jClipMediaShared["clip"].ToString());
                        JObject caption = (JObject)jClip["caption"];
                        string retorno = caption["text"].ToString();
                        return retorno;
                    case "placeholder":
                        JObject jPlaceholder = JObject.Parse(jMensagem["placeholder"].ToString());
                        // A placeholder returns its message field; a video call event returns its
                        // description.
                        return jPlaceholder["message"].ToString();
                    case "video_call_event":
                        JObject jVideoCall = JObject.Parse(jMensagem["video_call_event"].ToString());
                        return jVideoCall["description"].ToString();
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        /// <summary>
        /// Returns a media identifier: caption.media_id for clips and media shares, and the
        /// placeholder's title for placeholders. A media share without a caption returns the
        /// localized "Midia" label. Other types, and any exception, return an empty string.
        /// </summary>
        static string GetIDMidiaInstagram(JObject jMensagem, string tipoMidia)
        {
            try
            {
                switch (tipoMidia)
                {
                    case "clip":
                        JObject jClipMediaShared = JObject.Parse(jMensagem["clip"].ToString());
                        JObject jClip = JObject.Parse(jClipMediaShared["clip"].ToString());
                        string id = ((JObject)jClip["caption"])["media_id"].ToString();
                        return id;
                    case "media_share":
                        JObject jDirectMediaShare = JObject.Parse(jMensagem["direct_media_share"].ToString());
                        JObject jMedia = (JObject)jDirectMediaShare["media"];
                        return jMedia["caption"] != null ? ((JObject)jMedia["caption"])["media_id"].ToString() : Lang.Label("Midia");
                    case "placeholder":
                        JObject jPlaceholder = JObject.Parse(jMensagem["placeholder"].ToString());
                        return jPlaceholder["title"].ToString();
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        /// <summary>
        /// Resolves each recipient that has a user_id to a device contact with the same id whose
        /// Origem equals the localized "Instagram" label. If no such contact exists, it builds one
        /// from full_name with a trailing "*", with the user_id as its number of type ID_Usuario.
        /// Recipients without user_id are skipped. A null array, or an element that is not an
        /// object, throws inside the try, and the list built so far is returned.
        /// </summary>
        static List<ContatoExplorador> GetContatosParticipantesDaConversaInstagram(JArray jParticipantes, Dispositivo dispositivo)
        {
            List<ContatoExplorador> ListaContatosParticipantes = new List<ContatoExplorador>();
            try
            {
                foreach (JObject item in jParticipantes)
                {
                    if (item["user_id"] != null)
                    {
                        ContatoExplorador contato = dispositivo.Contatos.FirstOrDefault(con => con.Identificador == item["user_id"].ToString() && con.Origem == Lang.Label("Instagram"));
                        if (contato != null)
                            ListaContatosParticipantes.Add(contato);
                        else
                            ListaContatosParticipantes.Add(new ContatoExplorador()
                            {
                                Nome = item["full_name"].ToString() + "*",
                                Identificador = item["user_id"].ToString(),
                                Numeros = new List<ContatoTelefones>()
                            {
                                new ContatoTelefones()
                                {
                                    Numero = item["user_id"].ToString(),
                                    Tipo = Lang.Label("ID_Usuario")
                                }
                            },
                                Numero = item["user_id"].ToString()
                            });
                    }
                }
                return ListaContatosParticipantes;
            }
            catch (Exception ex)
            {
                return ListaContatosParticipantes;
            }
        }
        #endregion

        #region ColetaDados
        /// <summary>
        /// Returns the DAL's count of user-dictionary entries; exceptions go to the caller.
        /// </summary>
        public static int GetDicionarioUsuarioContador(FileInfo arquivo)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivo);
                return dao.GetDicionarioUsuarioContador();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Maps each row to a UserDictionary, with every column stored as a string. A database-null
        /// column becomes an empty string, because DBNull.ToString returns one. Exceptions are
        /// rethrown.
        /// </summary>
        public static List<UserDictionary> GetDicionarioUsuario(FileInfo arquivo)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivo);



                List<UserDictionary> listaResposta = new List<UserDictionary>();

                DataTable dt = dao.GetDicionarioUsuario();

                foreach (DataRow dr in dt.Rows)
                {
                    UserDictionary userDictionary = new UserDictionary();
                    userDictionary.Id = dr["_id"].ToString();
                    userDictionary.Palavra = dr["word"].ToString();
                    userDictionary.Frequencia = dr["frequency"].ToString();
                    userDictionary.Locale = dr["locale"].ToString();

                    listaResposta.Add(userDictionary);
                }

                return listaResposta;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The query is chosen from the file name: a name starting with "mailstore"
        /// (case-sensitive) uses the mail-store count, and any other name uses the BigTopData
        /// count.
        /// </summary>
        public static int GetEmailsGmailContador(FileInfo arquivo)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivo);
                if(arquivo.Name.StartsWith("mailstore"))
                    return dao.GetEmailsGmailContador();
                else
                    return dao.GetEmailGmailBigTopDataContador();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the account string exactly as the DAL gives it; exceptions go to the caller.
        /// </summary>
        public static string GetContaGMail(FileInfo arquivo)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivo);
                var retorno= dao.GetContaGMail();
                return retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Decodes the account bytes from the DAL as UTF-8. If the decoded text ends with any entry
        /// of listaEmails, that entry is returned, taking the first match in list order; otherwise
        /// the full decoded text is returned. For example, decoded "xab" with the list ["ab", "b"]
        /// gives "ab".
        /// </summary>
        public static string GetContaGMailBigTopDataDB(FileInfo arquivo, List<string> listaEmails)
        {
            try
            {
                AndroidDAL dao = new AndroidDAL(arquivo);
                var retorno = dao.GetContaGMailBigTopDataDB();
                var email = System.Text.Encoding.UTF8.GetString(retorno);
                foreach(string listaEmail in listaEmails)
                {
                    if (email.EndsWith(listaEmail))
                    {
                        email = listaEmail;
                        break;
                    }
                }

                return email;
            }
            catch(Exception ex) 
            { 
                // Any failure, such as null bytes or a null list, shows the exception message in a
                // message box and returns an empty string.
                MessageBox.Show(ex.Message);
                return "";
            }
        }
        #endregion
    }
}
