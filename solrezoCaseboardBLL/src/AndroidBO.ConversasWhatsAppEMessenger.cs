/*
 * Builds WhatsApp and Facebook Messenger chat data for an Android device from database files read
 * through AndroidDAL. The WhatsApp messages of one chat come from a message query followed by a
 * call query. They are numbered in one running sequence, filtered by an optional date range and
 * linked to extracted media files by deriving a file name from the thumbnail path. Messenger
 * listings walk several database files, keep the first thread seen for each thread_key, and fill
 * each Chat with messages read from that same file. Counter methods return totals without building
 * chats, and contact names come from the device's contact list or a localized fallback label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {
        #region Whatsapp

        /// <summary>
        /// Returns the messages of chat jid, then its call records, as one list in that order. Ids
        /// start at 1 and rise only when an item is kept, so they stay contiguous across both parts
        /// even when the date filter drops rows. Items whose Data is null pass both date checks,
        /// since a lifted comparison with null is false.
        /// </summary>
        private static List<ChatMensagens> GetMensagensWhatsApp(ObservableCollection<FileInfo> listaArquivos, AndroidDAL dal, string jid, List<ContatoExplorador> participantes,
            DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            var listaMensagens = new List<ChatMensagens>();
            var id = 1;
            // Any failure here is swallowed, so the messages already added are kept and the call
            // records are still read. A bad row is skipped alone, so the later messages of the chat
            // are still read.
            try
            {
                foreach (DataRow row in dal.GetMensagensWhatsApp(jid).Rows)
                {
                    try
                    {
                        var mensagem = new ChatMensagens();
                        mensagem.Id = id;
                        mensagem.Tipo = row["Tipo"].ToString();
                        // Convert.ToString turns DBNull into an empty string, so these checks map
                        // both NULL and empty columns to String.Empty.
                        mensagem.Texto = !String.IsNullOrEmpty(Convert.ToString(row["mensagem"])) ? Convert.ToString(row["mensagem"]) : String.Empty;
                        mensagem.Url = !String.IsNullOrEmpty(Convert.ToString(row["media_url"])) ? Convert.ToString(row["media_url"]) : String.Empty;
                        // A NULL date leaves Data null; a non-empty value that Convert.ToDateTime
                        // cannot parse throws, and the catch below skips the row.
                        mensagem.Data = String.IsNullOrEmpty(Convert.ToString(row["data"])) ? null : Convert.ToDateTime(row["data"]);
                        mensagem.IsFromMe = !String.IsNullOrEmpty(Convert.ToString(row["key_from_me"])) ? Convert.ToString(row["key_from_me"]) : String.Empty;
                        mensagem.Card = !String.IsNullOrEmpty(Convert.ToString(row["media_mime_type"])) ? Convert.ToString(row["media_mime_type"]) : String.Empty;
                        mensagem.key = !String.IsNullOrEmpty(Convert.ToString(row["key_id"])) ? Convert.ToString(row["key_id"]) : String.Empty;
                        string thumbImage = row["thumb_image"].ToString();

                        // The thumbnail column must hold a byte array; any other non-null type
                        // fails the cast and skips the row.
                        mensagem.byteThumb = !(row["thumbnail"] is DBNull) ? (byte[])row["thumbnail"] : null;
                        switch (mensagem.Tipo)
                        {
                            case "Imagem":
                            case "Audio":
                            case "Video":
                            case "Audio/Chamada de Video":
                                // Media is resolved only when thumb_image is set; otherwise Midia
                                // stays unset for these types even if media_name has a value.
                                if (!string.IsNullOrEmpty(thumbImage))
                                {
                                    mensagem.Midia = !String.IsNullOrEmpty(row["media_name"].ToString()) ? row["media_name"].ToString() : String.Empty;

                                    var arquivoMidia = GetArquivoMidia(thumbImage, mensagem.Card, mensagem.Midia);
                                    // When a name is derived, Midia is replaced by the full path
                                    // of the matching extracted file, or by null if no file in
                                    // listaArquivos has that name. When no name is derived,
                                    // media_name is kept.
                                    if (!string.IsNullOrEmpty(arquivoMidia))
                                    {
                                        mensagem.Midia = listaArquivos.FirstOrDefault(p => p.Name == arquivoMidia)?.FullName;
                                    }


                                }
                                break;
                            default:
                                break;
                        }
                        // Only received messages ("0") get a sender. remote_resource names the
                        // sender inside a group, and an empty value falls back to the chat jid
                        // itself. The name comes from the known participants first and from
                        // GetNomeContatoGrupoWhatsApp otherwise. Sent messages keep ContatoId and
                        // Participante unset.
                        if (mensagem.IsFromMe == "0")
                        {
                            mensagem.ContatoId = !String.IsNullOrEmpty(Convert.ToString(row["remote_resource"])) ? Convert.ToString(row["remote_resource"]) : jid;
                            if (participantes.Where(p => p.Identificador == mensagem.ContatoId).FirstOrDefault() == null)
                            {
                                mensagem.Participante = GetNomeContatoGrupoWhatsApp(listaArquivos, mensagem.ContatoId);
                            }
                            else
                            {
                                mensagem.Participante = participantes.FirstOrDefault(p => p.Identificador == mensagem.ContatoId)?.Nome;
                            }
                        }
                        // Enviada is true only for "1"; an empty or any other key_from_me value
                        // counts as not sent.
                        mensagem.Enviada = mensagem.IsFromMe == "1" ? true : false;

                        // Example: with dataInicio at 10:00, a message at 09:59 is skipped and id
                        // is left unchanged for the next kept row.
                        if (dataInicio != null && mensagem.Data < dataInicio) continue;

                        if (dataFinal != null && mensagem.Data > dataFinal) continue;

                        listaMensagens.Add(mensagem);
                        id++;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }


            #region Ligações

            // Call records join the same list after the messages and continue the id sequence; a
            // failure here keeps everything already added.
            try
            {
                foreach (DataRow row in dal.GetMensagensLigacoesWhatsApp(jid).Rows)
                {
                    try
                    {
                        var mensagem = new ChatMensagens();
                        mensagem.Id = id;
                        // Tipo and Texto both start as the localized call type.
                        mensagem.Tipo = Lang.Label(row["Tipo"].ToString());
                        mensagem.Texto = Lang.Label(row["Tipo"].ToString());
                        // A zero duration replaces the text with a newline and the localized
                        // missed label, dropping the type label. The duration line is appended in
                        // both cases, so 75 seconds gives ": 00:01:15" and 0 gives ": 00:00:00".
                        if (Convert.ToInt32(row["duration"]) == 0)
                            mensagem.Texto = "\n" + Lang.Label("Perdida");
                        mensagem.Texto += "\n " + Lang.Label("Duracao") + ": " + (new TimeSpan(0, 0, Convert.ToInt32(row["duration"]))).ToString();
                        // A NULL timestamp leaves Data null, which keeps the call through both
                        // date checks.
                        mensagem.Data = row["timestamp"] is DBNull ? null : IphoneBO.DataFromUnixEpoch(Convert.ToDouble(row["timestamp"]), 1970, 1000);
                        mensagem.IsFromMe = !String.IsNullOrEmpty(Convert.ToString(row["from_me"])) ? Convert.ToString(row["from_me"]) : String.Empty;
                        // DBNull.ToString() returns an empty string, so a NULL call_id gives an
                        // empty key.
                        mensagem.key = !String.IsNullOrEmpty(row["call_id"]?.ToString()) ? row["call_id"].ToString() : String.Empty;

                        // Received calls take the other party from raw_string, falling back to
                        // jid, and resolve the name the same way as messages.
                        if (mensagem.IsFromMe == "0")
                        {
                            mensagem.ContatoId = !String.IsNullOrEmpty(Convert.ToString(row["raw_string"])) ? Convert.ToString(row["raw_string"]) : jid;
                            if (participantes.Where(p => p.Identificador == mensagem.ContatoId).FirstOrDefault() == null)
                            {
                                mensagem.Participante = GetNomeContatoGrupoWhatsApp(listaArquivos, mensagem.ContatoId);
                            }
                            else
                            {
                                mensagem.Participante = participantes.FirstOrDefault(p => p.Identificador == mensagem.ContatoId)?.Nome;
                            }

                        }
                        mensagem.Enviada = mensagem.IsFromMe == "1" ? true : false;

                        if (dataInicio != null && mensagem.Data < dataInicio) continue;

                        if (dataFinal != null && mensagem.Data > dataFinal) continue;

                        listaMensagens.Add(mensagem);
                        id++;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            #endregion

            return listaMensagens;
        }

        /// <summary>
        /// Joins the participants' Identificador values with "\n". Example: identifiers "a" and "b"
        /// give "a\nb", and an empty list gives "". While the result is still empty, the next
        /// identifier replaces it instead of being appended, so an empty first identifier adds no
        /// leading newline.
        /// </summary>
        private static string GetParticipantsGrupoString(List<ContatoExplorador> listaParticipantes)
        {
            var participantesString = string.Empty;
            foreach (var singleParticipant in listaParticipantes)
            {
                if (string.IsNullOrEmpty(participantesString))
                {
                    participantesString = singleParticipant.Identificador;
                    continue;
                }
                participantesString += "\n" + singleParticipant.Identificador;
            }
            return participantesString;
        }

        /// <summary>
        /// Derives the media file name from the thumbnail path. It chooses an extension, cuts
        /// thumbImage just after the first occurrence of that extension, and keeps what follows the
        /// last '/'. Example: mime "image/jpeg" with thumbImage "x/y/IMG-1.jpg" picks ".jpeg",
        /// switches to ".jpg" because ".jpeg" is absent, and returns "IMG-1.jpg". When no extension
        /// is chosen, the result is an empty string.
        /// </summary>
        private static string GetArquivoMidia(string thumbImage, string card, string mediaName)
        {
            var localFileType = string.Empty;
            string arquivo = string.Empty;
            if (!string.IsNullOrEmpty(card))
            {
                // Only these mime types map to an extension. A set but unlisted type yields none,
                // and media_name is not consulted then.
                switch (card)
                {
                    case "audio/ogg; codecs=opus": //AUDIO
                        localFileType = ".opus";
                        break;
                    case "image/jpeg":
                        localFileType = ".jpeg";
                        break;
                    case "video/mp4":
                    case "audio/mp4":
                        localFileType = ".mp4";
                        break;
                    default:
                        break;
                }
            }
            else if (!string.IsNullOrEmpty(mediaName))
            {
                // Without a mime type, the extension is whatever follows the first dot in
                // media_name. For "a.b.mp4" that gives ".b". A name with no dot gives no
                // extension, so media_name stays.
                localFileType = mediaName.Contains('.') ? $".{mediaName.Split(".")[1]}" : string.Empty;
            }
            // A jpeg mime type may be stored under ".jpg". IndexOf <= 0 also treats ".jpeg" found
            // at position 0 as absent.
            if (localFileType == ".jpeg" && thumbImage.IndexOf(".jpeg") <= 0)
                localFileType = ".jpg";
            if (!string.IsNullOrEmpty(localFileType))
            {
                var arquivoTemp = thumbImage.Substring(0, (thumbImage.IndexOf(localFileType) + localFileType.Length));
                arquivo = arquivoTemp.Substring(arquivoTemp.LastIndexOf("/") + 1);
            }

            return arquivo;
        }

        /// <summary>
        /// Converts UTF-16 text to ASCII through Encoding.Convert. Characters outside ASCII become
        /// '?' through the default replacement fallback of Encoding.ASCII, so "ção" becomes "??o".
        /// </summary>
        private static string convertUnicodeToAscII(string unicodeString)
        {
            Encoding ascii = Encoding.ASCII;
            Encoding unicode = Encoding.Unicode;

            byte[] unicodeBytes = unicode.GetBytes(unicodeString);
            byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);
            char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
            ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);
            string asciiString = new string(asciiChars);
            return asciiString;
        }
        /// <summary>
        /// Retorna a quantidade de conversas de WhatsApp contidas no banco informado.
        /// </summary>
        /// <returns></returns>
        public static int GetconversasWhatsAppContador(string arquivoBD)
        {
            // The catch rethrows unchanged, so any error from opening the database or counting
            // reaches the caller.
            try
            {
                var dal = new AndroidDAL(arquivoBD);

                return dal.GetconversasWhatsAppContador();
            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Sums each file's count as reported by AndroidDAL. Unlike the listing methods, it does
        /// not de-duplicate threads by thread_key. An empty sequence returns 0, and an error on any
        /// file rethrows and discards the partial total.
        /// </summary>
        public static int GetConversasMessengerContador(IEnumerable<string> arquivosBD)
        {
            try
            {
                int idConversa = 0;
                foreach (var arquivoDB in arquivosBD)
                {
                    AndroidDAL dal = new AndroidDAL(arquivoDB);
                    idConversa += dal.GetConversasMessengerContador();
                }

                return idConversa;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists every Messenger thread across the given database files with its messages. A
        /// thread_key already taken from an earlier file is skipped, so the first file listing a
        /// thread supplies its messages and ArquivoOrigem. Ids run from 1 across all files. The
        /// date range filters only messages, so a thread with none left is still returned with zero
        /// messages and null dates. Any exception, including a thread_key without ':', aborts the
        /// whole listing.
        /// </summary>
        public static List<Chat> GetConversasMessenger(Dispositivo dispositivo, IEnumerable<string> arquivosBD, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            var conversas = new List<Chat>();
            int idConversa = 1;

            try
            {
                foreach (var arquivoDB in arquivosBD)
                {
                    AndroidDAL dal = new AndroidDAL(arquivoDB);

                    foreach (DataRow row in dal.GetConversasMessenger().Rows)
                    {
                        // The check runs against the chats already built from every earlier file,
                        // not just the current one.
                        if (!conversas.Any(con => con.Identificador == row["thread_key"].ToString()))
                        {
                            Chat chat = new Chat();
                            chat.Id = idConversa;
                            chat.Identificador = row["thread_key"].ToString();
                            chat.Nome = GetNomeContatoMessenger(chat.Identificador, dispositivo.Contatos);
                            // Messages are read through the same dal as the thread row, so they
                            // come from the same database file.
                            chat.ListaMensagens = GetMensagensMessenger(dal, chat.Identificador, dispositivo.ListaArquivos, dispositivo, dataInicio, dataFim);
                            chat.QuantidadeMensagens = chat.ListaMensagens.Count;
                            // OrderBy over nullable dates puts null first, so one message without
                            // a date makes DataPrimeiraMensagem null.
                            chat.DataPrimeiraMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderBy(con => con.Data).First().Data;
                            chat.DataUltimaMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderByDescending(con => con.Data).First().Data;
                            chat.Origem = Lang.Label("Facebook_Messenger");
                            chat.ArquivoOrigem = arquivoDB;
                            // The single participant is looked up by the second ':' segment of
                            // thread_key; for example, "t:42" uses "42".
                            chat.ListaParticipantes = new List<ContatoExplorador>() { GetContatoCelularPeloIdentificador(chat.Identificador.Split(':')[1], dispositivo.Contatos) };
                            chat.QuantidadeParticipantes = chat.ListaParticipantes.Count;

                            idConversa++;

                            conversas.Add(chat);
                        }
                    }
                }

                return conversas;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works the same way as GetConversasMessenger, but the thread rows come from the DAL query
        /// restricted to listaIdentificadores. De-duplication, ids, message loading and error
        /// handling are identical.
        /// </summary>
        public static List<Chat> GetConversasMessengerPelosIdentificadores(Dispositivo dispositivo, IEnumerable<string> arquivosBD, List<string> listaIdentificadores, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            var conversas = new List<Chat>();
            int idConversa = 1;

            try
            {
                foreach (var arquivoDB in arquivosBD)
                {
                    AndroidDAL dal = new AndroidDAL(arquivoDB);

                    foreach (DataRow row in dal.GetConversasMessengerPelosIdentificadores(listaIdentificadores).Rows)
                    {
                        if (!conversas.Any(con => con.Identificador == row["thread_key"].ToString()))
                        {
                            Chat chat = new Chat();
                            chat.Id = idConversa;
                            chat.Identificador = row["thread_key"].ToString();
                            chat.Nome = GetNomeContatoMessenger(chat.Identificador, dispositivo.Contatos);
                            chat.ListaMensagens = GetMensagensMessenger(dal, chat.Identificador, dispositivo.ListaArquivos, dispositivo, dataInicio, dataFim);
                            chat.QuantidadeMensagens = chat.ListaMensagens.Count;
                            chat.DataPrimeiraMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderBy(con => con.Data).First().Data;
                            chat.DataUltimaMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderByDescending(con => con.Data).First().Data;
                            chat.Origem = Lang.Label("Facebook_Messenger");
                            chat.ArquivoOrigem = arquivoDB;
                            chat.ListaParticipantes = new List<ContatoExplorador>() { GetContatoCelularPeloIdentificador(chat.Identificador.Split(':')[1], dispositivo.Contatos) };
                            chat.QuantidadeParticipantes = chat.ListaParticipantes.Count;

                            idConversa++;

                            conversas.Add(chat);
                        }
                    }
                }

                return conversas;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the same thread entries as GetConversasMessenger without reading any messages;
        /// ListaMensagens and QuantidadeMensagens are not assigned here.
        /// </summary>
        public static List<Chat> GetConversasMessengerSemMensagens(Dispositivo dispositivo, IEnumerable<string> arquivosBD, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            var conversas = new List<Chat>();
            int idConversa = 1;

            try
            {
                foreach (var arquivoDB in arquivosBD)
                {
                    AndroidDAL dal = new AndroidDAL(arquivoDB);

                    foreach (DataRow row in dal.GetConversasMessenger().Rows)
                    {
                        if (!conversas.Any(con => con.Identificador == row["thread_key"].ToString()))
                        {
                            Chat chat = new Chat();
                            chat.Id = idConversa;
                            chat.Identificador = row["thread_key"].ToString();
                            chat.Nome = GetNomeContatoMessenger(chat.Identificador, dispositivo.Contatos);
                            chat.DataPrimeiraMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderBy(con => con.Data).First().Data;
                            chat.DataUltimaMensagem = chat.QuantidadeMensagens <= 0 ? null :
                                                                            chat.ListaMensagens.OrderByDescending(con => con.Data).First().Data;
                            chat.Origem = Lang.Label("Facebook_Messenger");
                            chat.ArquivoOrigem = arquivoDB;
                            chat.ListaParticipantes = new List<ContatoExplorador>() { GetContatoCelularPeloIdentificador(chat.Identificador.Split(':')[1], dispositivo.Contatos) };
                            chat.QuantidadeParticipantes = chat.ListaParticipantes.Count;

                            idConversa++;

                            conversas.Add(chat);
                        }
                    }
                }

                return conversas;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the messages of one thread. The owner's id is the last ':' segment of conversaID,
        /// and a message counts as the owner's when its sender id equals it. A row whose msg_id
        /// equals conversaID is not treated as a message. Unlike the WhatsApp reader, this method
        /// has no per-row catch, so one row with bad JSON or a missing field aborts the whole
        /// thread and the error reaches the listing method.
        /// </summary>
        private static List<ChatMensagens> GetMensagensMessenger(AndroidDAL dal, string conversaID, ObservableCollection<FileInfo> listaArquivos, Dispositivo dispositivo,
                                                                    DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            var listaMensagens = new List<ChatMensagens>();
            string IDReference = conversaID.Split(':').Last();
            int idMensagem = 1;
            JObject sender = null;
            JObject attachment = null;
            try
            {
                foreach (DataRow row in dal.GetMensagensMessenger(conversaID).Rows)
                {
                    if (row["msg_id"].ToString() != conversaID)//Messages
                    {
                        sender = JObject.Parse(row["sender"].ToString());
                        string id = GetIDRemetenteDaMensagemMessenger(row, sender);


                        ChatMensagens mensagem = new ChatMensagens();
                        mensagem.Id = idMensagem;
                        mensagem.key = row["msg_id"].ToString();
                        mensagem.Participante = sender["name"].ToString();
                        mensagem.Tipo = GetStringTipoDeMensagemMessenger(row);
                        // NULL text gives an empty Texto. Otherwise only "Texto" rows use text,
                        // while "Midia" and "Sistema" rows show snippet.
                        mensagem.Texto = row.IsNull("text") ? string.Empty : mensagem.Tipo == "Texto" ? row["text"].ToString() : row["snippet"].ToString();
                        mensagem.IsFromMe = id == IDReference ? "1" : "0";
                        mensagem.Data = String.IsNullOrEmpty(Convert.ToString(row["data_mensagem"])) ? null : Convert.ToDateTime(row["data_mensagem"]);
                        mensagem.Card = string.Empty;
                        // ContatoId is user_key from the sender JSON, and it is used to find the
                        // matching device contact.
                        mensagem.ContatoId = row.IsNull("sender") ? string.Empty : JObject.Parse(row["sender"].ToString())["user_key"].ToString();
                        mensagem.Contato = GetContatoCelularPeloIdentificador(mensagem.ContatoId, dispositivo.Contatos);

                        if (!row.IsNull("attachments"))
                        {
                            // Only the first attachment in the JSON array is used. Midia becomes
                            // the full path of the extracted file with that filename, or null if
                            // none matches.
                            attachment = (JObject)JArray.Parse(row["attachments"].ToString()).First;
                            string arquivo = attachment["filename"].ToString();
                            mensagem.Midia = listaArquivos.FirstOrDefault(arq => arq.Name == arquivo)?.FullName;
                            mensagem.Card = attachment["mime_type"].ToString();
                        }

                        mensagem.Enviada = mensagem.IsFromMe == "1" ? true : false;

                        if (dataInicio != null && mensagem.Data < dataInicio) continue;

                        if (dataFinal != null && mensagem.Data > dataFinal) continue;

                        // The counter rises only for kept messages, so ids stay contiguous after
                        // date filtering; messages with null dates pass the filter.
                        idMensagem++;
                        listaMensagens.Add(mensagem);
                    }
                }

                return listaMensagens;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Maps msg_type to the message kind. For "0" and "8", attachments win over snippet: a row
        /// with both is "Midia", a row with only snippet is "Sistema", and a row with neither is
        /// "Texto". Any other msg_type, including NULL, is "Texto".
        /// </summary>
        private static string GetStringTipoDeMensagemMessenger(DataRow row)
        {
            string tipo = row["msg_type"].ToString();

            switch (tipo)
            {
                case "0":
                case "8":
                    {
                        if (!row.IsNull("attachments"))
                        {
                            return "Midia";
                        }
                        else if (!row.IsNull("snippet"))
                        {
                            return "Sistema";
                        }
                        else
                        {
                            return "Texto";
                        }
                    }

                default:
                    return "Texto";
            }
        }

        /// <summary>
        /// Finds the name for a thread by matching the second ':' segment of conversaID against
        /// contacts whose Origem equals the localized Messenger label. Example: "t:42" with no such
        /// contact returns the localized unknown label followed by " (42)". Any exception, such as
        /// a key without ':', returns an empty string.
        /// </summary>
        private static string GetNomeContatoMessenger(string conversaID, List<ContatoExplorador> contatos)
        {
            try
            {
                string idContato = conversaID.Split(':')[1];

                if (contatos.Any(con => con.Identificador == idContato && con.Origem == Lang.Label("Facebook_Messenger")))
                {
                    return contatos.First(con => con.Identificador == idContato && con.Origem == Lang.Label("Facebook_Messenger")).Nome;
                }
                else
                {
                    return Lang.Label("Desconhecido") + " (" + idContato + ")";
                }
            }
            catch
            {
                return "";
            }


        }
        #endregion
    }
}
