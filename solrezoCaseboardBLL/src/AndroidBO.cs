/*
 * Builds the contact list of an Android extraction by reading app databases and preference files
 * through AndroidDAL and turning each row or entry into a ContatoExplorador. GetContatosTODOS
 * calls the per-source readers in a fixed order. The Instagram, WhatsApp and Facebook readers
 * append to the shared dispositivo.Contatos list and number new entries from its current count
 * plus one, so earlier sources set the starting Id of later ones. Their duplicate checks look at
 * what is already in that list, so the call order also decides which source keeps a contact. Files
 * come from dispositivo.ListaArquivosDados, indexed first by category ("Contatos", "Chats") and
 * then by source name, while the Google and Gmail readers take a loose file list and return their
 * result.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using _solrezo.UTILS;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {
        /// <summary>
        /// Takes the first file named exactly accounts.db from the list and passes its full path to
        /// AndroidDAL, whose query supplies the returned text. A missing file raises an exception
        /// carrying the localized message.
        /// </summary>
        public static string GetContaGMail(ObservableCollection<FileInfo> listaArquivos)
        {
            try
            {
                string arquivoDB = listaArquivos.FirstOrDefault(x => x.Name == "accounts.db")?.FullName;
                if (string.IsNullOrEmpty(arquivoDB))
                {
                    throw new Exception(Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
                }
                return new AndroidDAL(arquivoDB).GetContaGMail();
            }
            catch (Exception ex)
            {
                throw;
            }
        }



        /// <summary>
        /// Fills dispositivo.Contatos from each contact source in this order: native, device,
        /// WhatsApp, Instagram, Facebook, Facebook Messenger, Telegram. The Facebook reader drops
        /// any fbid already added by an earlier source, so the order decides which source keeps a
        /// duplicate.
        /// </summary>
        public static void GetContatosTODOS(Dispositivo dispositivo)
        {
            try
            {
                GetContatosNativo(dispositivo);
                GetContatosDispositivo(dispositivo);
                GetContatosWhatsApp(dispositivo);
                GetContatosInstagram(dispositivo);
                // The Facebook readers read dispositivo.Contatos.Count without creating the list,
                // so it must exist before they run.
                if (dispositivo.Contatos == null)
                    dispositivo.Contatos = new List<ContatoExplorador>();
                // Facebook and Messenger are read only when their key exists and lists at least
                // one file.
                if (dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Facebook") && dispositivo.ListaArquivosDados["Contatos"]["Facebook"].Any())
                {
                    GetContatosFacebook(dispositivo.ListaArquivosDados["Contatos"]["Facebook"], dispositivo);
                }
                if (dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Facebook Messenger") && dispositivo.ListaArquivosDados["Contatos"]["Facebook Messenger"].Any())
                {
                    GetContatosFacebookMessenger(dispositivo.ListaArquivosDados["Contatos"]["Facebook Messenger"], dispositivo);
                }
                GetContatosTelegram(dispositivo);
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Reads Instagram contacts from preference XML files and picks the parser by file-name
        /// suffix. Files ending in neither _usersBootstrapService.xml nor _BanyanCache.xml are
        /// skipped. An error in any file is rethrown, so the remaining Instagram files are not read
        /// and the exception reaches GetContatosTODOS.
        /// </summary>
        private static void GetContatosInstagram(Dispositivo dispositivo)
        {
            try
            {
                // Created here so the parsers can read Count when this method is called on its
                // own.
                if (dispositivo.Contatos == null)
                {
                    dispositivo.Contatos = new List<ContatoExplorador>();
                }
                if (!dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Instagram"))
                {
                    return;
                }
                if (!dispositivo.ListaArquivosDados["Contatos"]["Instagram"].Any())
                {
                    return;
                }

                foreach (var arquivo in dispositivo.ListaArquivosDados["Contatos"]["Instagram"])
                {
                    try
                    {
                        // Suffix matching lets any prefix come before the fixed part of the file
                        // name.
                        if (arquivo.Name.EndsWith("_usersBootstrapService.xml"))
                        {
                            GetContatosInstagramBootstrapService(dispositivo, arquivo);
                        }
                        else if (arquivo.Name.EndsWith("_BanyanCache.xml"))
                        {
                            GetContatosInstagramBanyanCache(dispositivo, arquivo);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Parses an Android shared-preferences map and turns each string entry whose first
        /// attribute starts with "user:" into a contact. full_name and id are read without a null
        /// check, so every such entry must carry both, while a missing profile_pic_url just leaves
        /// FotoUrl null. The user id also serves as the single phone-number entry and is labelled
        /// as a user id.
        /// </summary>
        private static void GetContatosInstagramBootstrapService(Dispositivo dispositivo, FileInfo arquivo)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(arquivo.FullName);
            XmlNodeList usersNodes = doc.SelectNodes("/map/string");
            // Ids continue after the contacts already listed: with 7 present, the first user gets
            // 8 and the next 9, and non-user entries use no id.
            int id = dispositivo.Contatos.Count + 1;
            foreach (var user in usersNodes)
            {
                XmlNode userNode = user as XmlNode;
                if (userNode.Attributes.Item(0).Value.StartsWith("user:"))
                {
                    // The element's text node holds the JSON profile. An empty element has no
                    // child, and the resulting exception is rethrown by the caller.
                    JObject perfil = JObject.Parse(userNode.FirstChild.Value);
                    ContatoExplorador contato = new ContatoExplorador();
                    contato.Id = id;
                    contato.Nome = perfil["full_name"].ToString();
                    contato.Identificador = perfil["id"].ToString();
                    contato.Numeros = new List<ContatoTelefones>() { new ContatoTelefones() { Numero = contato.Identificador, Tipo = Lang.Label("ID_Usuario") } };
                    contato.Numero = contato.Numeros.First().Numero;
                    contato.Tipo = contato.Numeros.First().Tipo;
                    contato.FotoUrl = perfil["profile_pic_url"]?.ToString();
                    contato.ArquivoOrigem = arquivo.Name;
                    contato.Origem = Lang.Label("Instagram");
                    id++;
                    dispositivo.Contatos.Add(contato);
                }
            }
        }

        /// <summary>
        /// Reads a BanyanCache preferences file with the same map layout and JSON fields as the
        /// bootstrap file, and applies the same rules: only "user:" entries are read, full_name and
        /// id are required, and ids are numbered from the list count plus one.
        /// </summary>
        private static void GetContatosInstagramBanyanCache(Dispositivo dispositivo, FileInfo arquivo)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(arquivo.FullName);
            XmlNodeList usersNodes = doc.SelectNodes("/map/string");
            int id = dispositivo.Contatos.Count + 1;
            foreach (var user in usersNodes)
            {
                XmlNode userNode = user as XmlNode;
                if (userNode.Attributes.Item(0).Value.StartsWith("user:"))
                {
                    JObject perfil = JObject.Parse(userNode.FirstChild.Value);
                    ContatoExplorador contato = new ContatoExplorador();
                    contato.Id = id;
                    contato.Nome = perfil["full_name"].ToString();
                    contato.Identificador = perfil["id"].ToString();
                    contato.Numeros = new List<ContatoTelefones>() { new ContatoTelefones() { Numero = contato.Identificador, Tipo = Lang.Label("ID_Usuario") } };
                    contato.Numero = contato.Numeros.First().Numero;
                    contato.Tipo = contato.Numeros.First().Tipo;
                    contato.FotoUrl = perfil["profile_pic_url"]?.ToString();
                    contato.ArquivoOrigem = arquivo.Name;
                    contato.Origem = Lang.Label("Instagram");
                    id++;
                    dispositivo.Contatos.Add(contato);
                }
            }
        }

        /// <summary>
        /// Reads WhatsApp contacts from each listed contacts database and then from the chat
        /// database paired with it. For each file, the general, business and blocked readers run in
        /// that order on one SQLite connection. Each reader skips a jid already added from the same
        /// file, so a jid found by both the general and business queries keeps its general entry.
        /// Any exception ends the whole method silently and leaves the contacts added so far in
        /// place.
        /// </summary>
        public static void GetContatosWhatsApp(Dispositivo dispositivo)
        {
            try
            {
                if (dispositivo.Contatos == null)
                {
                    dispositivo.Contatos = new List<ContatoExplorador>();
                }
                if (!dispositivo.ListaArquivosDados["Contatos"].ContainsKey("WhatsApp"))
                {
                    return;
                }
                if (!dispositivo.ListaArquivosDados["Contatos"]["WhatsApp"].Any())
                {
                    return;
                }

                foreach (var arquivo in dispositivo.ListaArquivosDados["Contatos"]["WhatsApp"])
                {
                    // One connection and one AndroidDAL serve all three readers below for this
                    // file.
                    DBHelper db = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivo), null);
                    AndroidDAL dal = new AndroidDAL(db);

                    try
                    {
                        GetContatosWhatsAppGeral(dispositivo, dal, arquivo);
                        GetContatosWhatsAppBusiness(dispositivo, dal, arquivo);
                        GetContatosWhatsAppBlocked(dispositivo, dal, arquivo);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        // Runs whether the readers returned or threw, and closes the connection
                        // only while it is still open.
                        if (db.ConexaoStatus == ConnectionState.Open)
                        {
                            db.ConexaoFechar();
                        }
                    }

                    // Shared contacts are read from a chat database, matched to this contacts file
                    // by name.
                    FileInfo arquivoShared = null;
                    if (dispositivo.ListaArquivosDados["Chats"].ContainsKey("WhatsApp"))
                    {
                        if (!arquivo.Name.Contains("_"))
                        {
                            // A contacts file with no underscore in its name is paired with the
                            // first chat database that also has none; if no such file exists,
                            // no shared contacts are read for this file.
                            arquivoShared = dispositivo.ListaArquivosDados["Chats"]["WhatsApp"].FirstOrDefault(arq => !arq.Name.Contains("_"));
                        }
                        else
                        {
                            // The pairing key is the underscore plus the character after it. For a
                            // file named wa_2.db the key is "_2", and the first chat file whose
                            // name contains "_2" is used. When the underscore is the last
                            // character of the name, Substring throws, and the outer catch ends
                            // processing of the remaining WhatsApp files.
                            string versaoArquivo = arquivo.Name.Substring(arquivo.Name.IndexOf('_'), 2);
                            arquivoShared = dispositivo.ListaArquivosDados["Chats"]["WhatsApp"].FirstOrDefault(arq => arq.Name.Contains(versaoArquivo));
                        }
                    }
                    // Shared contacts are attributed to the chat file, so their duplicate check
                    // runs per chat file, not per contacts file.
                    if (arquivoShared != null)
                    {
                        // A new connection and DAL for the chat database, replacing the ones
                        // opened for the contacts file.
                        db = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivoShared), null);
                        dal = new AndroidDAL(db);
                        GetContatosWhatsAppShared(dispositivo, dal, arquivoShared);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }




        /// <summary>
        /// Looks up a native contact's last-contact and last-update times by raw contact id in the
        /// given contacts database. Each value is converted through IphoneBO.DataFromUnixEpoch with
        /// the arguments 1970 and 1000, and a DBNull leaves that date null. A null file, no
        /// matching row, or any failure returns null, so callers simply leave the dates unset.
        /// </summary>
        private static ContatoDatas GetContatoDatas(FileInfo arquivo, int idContato)
        {
            try
            {
                if (arquivo == null)
                {
                    return null;
                }
                var row = new AndroidDAL(arquivo).GetContatoDatas(idContato);
                if (row == null)
                    return null;
                else
                {
                    return new ContatoDatas()
                    {
                        UltContato = row["last_time_contacted"] == DBNull.Value ? null : IphoneBO.DataFromUnixEpoch(Convert.ToDouble(row["last_time_contacted"]), 1970, 1000),
                        UltAtualizacao = row["contact_last_updated_timestamp"] == DBNull.Value ? null : IphoneBO.DataFromUnixEpoch(Convert.ToDouble(row["contact_last_updated_timestamp"]), 1970, 1000),
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        private static void GetContatosWhatsAppGeral(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            try
            {

                // Ids start after the current list and advance only when a contact is added, so
                // they stay contiguous.
                int id = dispositivo.Contatos.Count + 1;
                foreach (DataRow row in dal.GetContatosWhatsAppGeral().Rows)
                {
                    if (!dispositivo.Contatos.Any(c => c.Identificador == row["jid"].ToString() && c.ArquivoOrigem == arquivo.Name))
                    {
                        ContatoExplorador contato = new ContatoExplorador();
                        contato.Id = id;
                        contato.Nome = row["display_name"].ToString();
                        contato.Identificador = row["jid"].ToString();
                        // A DBNull status becomes an empty string, not null, because
                        // DBNull.ToString returns an empty string.
                        contato.Status = row["status"]?.ToString();
                        contato.Numero = row["jid"].ToString().Split("@")[0];
                        contato.Numeros = new List<ContatoTelefones>();
                        // A null phone_label falls back to the literal label "WhatsApp".
                        contato.Numeros.Add(new ContatoTelefones() { Id = 1, Tipo = row["phone_label"] is DBNull ? "WhatsApp" : row["phone_label"].ToString(), Numero = contato.Numero });
                        // raw_contact_id links the WhatsApp row to the native contacts database.
                        // Only the first file listed under "Nativo" is consulted, and it is opened
                        // again for each linked contact.
                        if (row["raw_contact_id"] != DBNull.Value)
                        {
                            int idContato = Convert.ToInt32(row["raw_contact_id"]);
                            if (dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Nativo"))
                            {
                                var contatoDatas = GetContatoDatas(dispositivo.ListaArquivosDados["Contatos"]["Nativo"].FirstOrDefault(), idContato);
                                if (contatoDatas != null)
                                {
                                    contato.UltimoContato = contatoDatas.UltContato;
                                    contato.UltimaAlteracao = contatoDatas.UltAtualizacao;
                                }
                            }
                        }
                        // The picture name is the jid plus ".j". It is passed with the device's
                        // file list to GetImagePathContato to fill CaminhoFoto.
                        contato.Foto = contato.Identificador + ".j";
                        contato.CaminhoFoto = GetImagePathContato(dispositivo.ListaArquivos, contato.Foto);
                        contato.Origem = Lang.Label("WhatsApp");
                        contato.Tipo = Lang.Label("WhatsApp");
                        contato.ArquivoOrigem = arquivo.Name;

                        dispositivo.Contatos.Add(contato);
                        id++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds WhatsApp business contacts with the same field mapping and duplicate rule as the
        /// general reader, and labels their type as professional. It runs after the general reader
        /// on the same file, so a jid already added there is not added again.
        /// </summary>
        private static void GetContatosWhatsAppBusiness(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            try
            {
                int id = dispositivo.Contatos.Count + 1;
                foreach (DataRow row in dal.GetContatosWhatsAppBusiness().Rows)
                {
                    if (!dispositivo.Contatos.Any(c => c.Identificador == row["jid"].ToString() && c.ArquivoOrigem == arquivo.Name))
                    {
                        ContatoExplorador contato = new ContatoExplorador();
                        contato.Id = id;
                        contato.Nome = row["display_name"].ToString();
                        contato.Identificador = row["jid"].ToString();
                        contato.Status = row["status"]?.ToString();
                        contato.Numero = row["jid"].ToString().Split("@")[0];
                        contato.Numeros = new List<ContatoTelefones>();
                        contato.Numeros.Add(new ContatoTelefones() { Id = 1, Tipo = row["phone_label"] is DBNull ? "WhatsApp" : row["phone_label"].ToString(), Numero = contato.Numero });
                        if (row["raw_contact_id"] != DBNull.Value)
                        {
                            int idContato = Convert.ToInt32(row["raw_contact_id"]);
                            if (dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Nativo"))
                            {
                                var contatoDatas = GetContatoDatas(dispositivo.ListaArquivosDados["Contatos"]["Nativo"].FirstOrDefault(), idContato);
                                if (contatoDatas != null)
                                {
                                    contato.UltimoContato = contatoDatas.UltContato;
                                    contato.UltimaAlteracao = contatoDatas.UltAtualizacao;
                                }
                            }
                        }
                        contato.Foto = contato.Identificador + ".j";
                        contato.CaminhoFoto = GetImagePathContato(dispositivo.ListaArquivos, contato.Foto);
                        contato.Tipo = Lang.Label("Profissional");
                        contato.Origem = Lang.Label("WhatsApp");
                        contato.ArquivoOrigem = arquivo.Name;

                        dispositivo.Contatos.Add(contato);
                        id++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds blocked jids from the same database. Rows give only the jid, so name and status
        /// stay unset, and the blocked label is used both as the type and as the number's label. A
        /// jid already added from this file by the earlier readers is skipped and keeps its earlier
        /// type.
        /// </summary>
        private static void GetContatosWhatsAppBlocked(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            try
            {
                int id = dispositivo.Contatos.Count + 1;
                foreach (DataRow row in dal.GetContatosWhatsAppBlocked().Rows)
                {
                    if (!dispositivo.Contatos.Any(c => c.Identificador == row["jid"].ToString() && c.ArquivoOrigem == arquivo.Name))
                    {
                        ContatoExplorador contato = new ContatoExplorador();
                        contato.Id = id;
                        contato.Identificador = row["jid"].ToString();
                        contato.Numero = row["jid"].ToString().Split("@")[0];
                        contato.Numeros = new List<ContatoTelefones>();
                        contato.Numeros.Add(new ContatoTelefones() { Id = 1, Tipo = Lang.Label("Bloqueado"), Numero = contato.Numero });

                        contato.Foto = contato.Identificador + ".j";
                        contato.CaminhoFoto = GetImagePathContato(dispositivo.ListaArquivos, contato.Foto);
                        contato.Tipo = Lang.Label("Bloqueado");
                        contato.Origem = Lang.Label("WhatsApp");
                        contato.ArquivoOrigem = arquivo.Name;

                        dispositivo.Contatos.Add(contato);
                        id++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds contacts from the paired chat database, using the raw_string column as the jid and
        /// the chat file as ArquivoOrigem. The number is the text before '@', and a string with no
        /// '@' is kept whole.
        /// </summary>
        private static void GetContatosWhatsAppShared(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            try
            {

                int id = dispositivo.Contatos.Count + 1;
                foreach (DataRow row in dal.GetContatosWhatsAppShared().Rows)
                {
                    if (!dispositivo.Contatos.Any(c => c.Identificador == row["raw_string"].ToString() && c.ArquivoOrigem == arquivo.Name))
                    {
                        ContatoExplorador contato = new ContatoExplorador();
                        contato.Id = id;
                        contato.Identificador = row["raw_string"].ToString();
                        contato.Numero = contato.Identificador.ToString().Split("@")[0];
                        contato.Numeros = new List<ContatoTelefones>();
                        contato.Numeros.Add(new ContatoTelefones() { Id = 1, Tipo = Lang.Label("Compartilhado"), Numero = contato.Numero });

                        contato.Foto = contato.Identificador + ".j";
                        contato.CaminhoFoto = GetImagePathContato(dispositivo.ListaArquivos, contato.Foto);
                        contato.Tipo = Lang.Label("Compartilhado");
                        contato.Origem = Lang.Label("WhatsApp");
                        contato.ArquivoOrigem = arquivo.Name;

                        dispositivo.Contatos.Add(contato);
                        id++;
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads contacts from each Facebook database. Unlike the WhatsApp readers, a row is
        /// skipped when its fbid matches any contact already listed, whatever its source or file.
        /// Any exception ends the method silently, so later files are not read.
        /// </summary>
        public static void GetContatosFacebook(List<FileInfo> arquivosFacebook, Dispositivo dispositivo)
        {
            try
            {

                foreach (var arquivoFacebook in arquivosFacebook)
                {
                    // Ids restart from the list count for each file and advance for every row,
                    // added or skipped. With 10 contacts and rows A, B, C where B is a duplicate,
                    // A gets 11 and C gets 13.
                    int id = dispositivo.Contatos.Count + 1;
                    AndroidDAL dal = new AndroidDAL(arquivoFacebook.FullName);
                    DataTable dt = dal.GetContatosFacebook();
                    foreach (DataRow row in dt.Rows)
                    {
                        string identificador = Convert.ToString(row["fbid"]);
                        if (!dispositivo.Contatos.Any(x => x.Identificador == identificador))
                        {
                            ContatoExplorador contato = new ContatoExplorador();
                            contato.Id = id;
                            contato.Identificador = identificador;
                            contato.Nome = Convert.ToString(row["display_name"]);
                            contato.Tipo = Lang.Label("Identificador");
                            contato.Origem = Lang.Label("Facebook");
                            contato.ArquivoOrigem = arquivoFacebook.Name;
                            contato.DataCriacao = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(row["created"]), 1970, 1000);

                            contato.Numero = Convert.ToString(row["fbid"]);
                            contato.Numeros = new List<ContatoTelefones>() { new ContatoTelefones() { Id = 1, Numero = contato.Identificador, ArquivoOrigem = contato.ArquivoOrigem, Origem = contato.Origem, Tipo = Lang.Label("ID") } };
                            dispositivo.Contatos.Add(contato);
                        }
                        id++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the count that AndroidDAL reports for the Facebook database at the given path,
        /// and rethrows any error to the caller.
        /// </summary>
        public static int GetContatosFacebookContador(string arquivoBD)
        {
            try
            {
                AndroidDAL dal = new AndroidDAL(arquivoBD);
                return dal.GetContatosFacebookContador();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Queries the Messenger contacts table only when the DAL finds its name.
        /// </summary>
        public static List<ContatoExplorador> GetContatosFacebookMessenger(FileInfo arquivo)
        {
            List<ContatoExplorador> Contatos = new List<ContatoExplorador>();
            try
            {
                AndroidDAL dal = new AndroidDAL(arquivo);
                string contatoTabela = dal.GetContatoFacebookTabelaContatos();
                if (!string.IsNullOrEmpty(contatoTabela))
                {
                    DataTable dt = dal.GetContatosFacebookMessenger(contatoTabela);
                    foreach (DataRow row in dt.Rows)
                    {
                        string blob = Encoding.UTF8.GetString((byte[])(row["blob"]));
                    }
                }
                return Contatos;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception that carries only the original
                // message, so the caller loses the original type and stack trace.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Reads Facebook Messenger contacts from each database. The identifier is the second
        /// ':'-separated field of user_key, so "FACEBOOK:123" gives "123". A key with no ':'
        /// throws, and the silent catch ends the method. Duplicates are checked only against
        /// existing Messenger contacts, so an id already added by the Facebook reader is listed
        /// again under Messenger.
        /// </summary>
        private static void GetContatosFacebookMessenger(List<FileInfo> arquivosFacebook, Dispositivo dispositivo)
        {
            try
            {

                foreach (var arquivoFacebook in arquivosFacebook)
                {
                    // As in the Facebook reader, ids restart from the list count for each file and
                    // advance for skipped rows too.
                    int id = dispositivo.Contatos.Count + 1;
                    AndroidDAL dal = new AndroidDAL(arquivoFacebook.FullName);
                    DataTable dt = dal.GetContatosFacebookMessenger();
                    foreach (DataRow row in dt.Rows)
                    {
                        string identificador = row["user_key"].ToString().Split(":")[1];
                        if (!dispositivo.Contatos.Any(x => x.Identificador == identificador && x.Origem == Lang.Label("Facebook_Messenger")))
                        {
                            ContatoExplorador contato = new ContatoExplorador();
                            contato.Id = id;
                            contato.Identificador = identificador;
                            contato.Nome = Convert.ToString(row["name"]);
                            contato.Origem = Lang.Label("Facebook_Messenger");
                            contato.ArquivoOrigem = arquivoFacebook.Name;
                            contato.DataCriacao = null;
                            contato.Numero = contato.Identificador;
                            contato.Numeros = new List<ContatoTelefones>();
                            contato.Numeros.Add(new ContatoTelefones() { Id = 1, Numero = contato.Identificador, ArquivoOrigem = contato.ArquivoOrigem, Origem = contato.Origem, Tipo = Lang.Label("ID") });
                            // A non-empty username adds a second entry with Id 2 next to the
                            // numeric id. DBNull gives an empty string and adds nothing.
                            if (!string.IsNullOrEmpty(row["username"].ToString()))
                            {
                                contato.Numeros.Add(new ContatoTelefones() { Id = 2, Numero = row["username"].ToString(), ArquivoOrigem = contato.ArquivoOrigem, Origem = contato.Origem, Tipo = Lang.Label("Usuario") });
                            }
                            contato.Tipo = Lang.Label("Identificador");
                            dispositivo.Contatos.Add(contato);
                        }
                        id++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a standalone list of native contacts from the first file named contacts2.db and
        /// numbers them from 1, independent of any device list. A missing file throws an Exception
        /// with no message, which is rethrown to the caller. Each contact's phones come from a
        /// separate query on the same DAL, and Origem is the fixed text "Google" rather than a
        /// localized label.
        /// </summary>
        public static List<ContatoExplorador> GetContatosGoogle(ObservableCollection<FileInfo> listaArquivos)
        {
            List<ContatoExplorador> contatos = new List<ContatoExplorador>();
            string arquivoDB = listaArquivos.FirstOrDefault(s => s.Name == "contacts2.db")?.FullName;
            try
            {
                if (string.IsNullOrEmpty(arquivoDB))
                {
                    throw new Exception();
                }

                AndroidDAL dal = new AndroidDAL(new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivoDB), null));
                DataTable dt = dal.GetContatosNativo();
                int id = 1;
                foreach (DataRow row in dt.Rows)
                {
                    // contact_id keys the phone lookup. A DBNull here makes Convert.ToInt32 throw,
                    // and the exception reaches the caller.
                    int idContato = Convert.ToInt32(row["contact_id"]);

                    ContatoExplorador contato = new ContatoExplorador();
                    contato.Id = id;
                    contato.Nome = Convert.ToString(row["display_name"]);
                    contato.Numeros = GetContatoTelefonesGoogle(idContato, dal);
                    // Numero holds all of the contact's phones joined by newlines, built from the
                    // list just read.
                    contato.Numero = GetTelefonesContatosGoogleString(contato.Numeros);
                    // The DAL already turns the millisecond epochs into date text; a DBNull leaves
                    // the date unset.
                    contato.UltimoContato = row["last_time_contacted"] == DBNull.Value ? null : Convert.ToDateTime(row["last_time_contacted"]);
                    contato.UltimaAlteracao = row["last_updated_timestamp"] == DBNull.Value ? null : Convert.ToDateTime(row["last_updated_timestamp"]);
                    contato.Origem = "Google";
                    contatos.Add(contato);
                    id++;
                }

                return contatos;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one entry per row of the contact's phone query, numbered from 1 and filled from
        /// normalized_number, where a DBNull becomes an empty string. If the query or a row fails,
        /// the numbers gathered so far are returned instead of an error.
        /// </summary>
        private static List<ContatoTelefones> GetContatoTelefonesGoogle(int idContato, AndroidDAL dal)
        {
            List<ContatoTelefones> telefones = new List<ContatoTelefones>();
            try
            {
                int id = 1;
                foreach (DataRow row in dal.GetContatoTelefonesGoogle(idContato).Rows)
                {
                    telefones.Add(new ContatoTelefones() { Id = id, Tipo = Lang.Label("Telefone"), Numero = Convert.ToString(row["normalized_number"]) });
                    id++;
                }
            }
            catch
            {
            }
            return telefones;
        }

        /// <summary>
        /// Joins the numbers with newlines and returns an empty string for an empty list. The
        /// separator is added only once the result is non-empty, so leading empty numbers vanish:
        /// ["11", "22"] gives 11 and 22 on two lines, while ["", "22"] gives just 22 with no
        /// leading newline.
        /// </summary>
        private static string GetTelefonesContatosGoogleString(List<ContatoTelefones> listaTelefones)
        {
            string retorno = string.Empty;

            foreach (ContatoTelefones tel in listaTelefones)
            {
                if (string.IsNullOrEmpty(retorno))
                {
                    retorno = tel.Numero;
                }
                else
                {
                    retorno += "\n" + tel.Numero;
                }
            }
            return retorno;
        }
    }



}
