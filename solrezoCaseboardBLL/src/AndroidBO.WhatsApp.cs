/*
 * Builds WhatsApp chat lists and message or group counters from an Android device's extracted
 * SQLite databases. Each public method opens an AndroidDAL on a database file and reads rows for
 * groups or individual chats. Each row becomes a Chat, filled in with participants matched against
 * the device's contact list, a group name read from the device's "wa.db" file, an image path
 * matched by file-name suffix, and messages from GetMensagensWhatsApp limited by the optional date
 * range. Chat ids are numbered from 1 per query. Errors are handled differently per method: some
 * rethrow, some return the partial list, and some return 0.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using UTILS = _solrezo.UTILS;
using Languages = _solrezo.Languages;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {
        /// <summary>
        /// Opens a new AndroidDAL on the given file for each call and returns its count of sent
        /// messages; the catch only rethrows, so any failure opening the file or running the query
        /// reaches the caller unchanged.
        /// </summary>
        public static int GetMensagensEnviadasContador(FileInfo arquivoBD)
        {
			AndroidDAL dao;

			try
			{
                dao = new AndroidDAL(arquivoBD);              
                return dao.GetMensagensEnviadasContador();
            }
			catch
			{
				throw;
			}
        }

        /// <summary>
        /// Same pattern as the sent-message counter, for received messages; exceptions propagate to
        /// the caller.
        /// </summary>
        public static int GetMensagensRecebidasContador(FileInfo arquivoBD)
        {
            AndroidDAL dao;

            try
            {
                dao = new AndroidDAL(arquivoBD);
                return dao.GetMensagensRecebidasContador();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns group chats first, then individual chats, both with their messages loaded and
        /// both filtered by the optional dates. An empty FullName stops the call with a localized
        /// exception before any database is opened.
        /// </summary>
        public static List<Chat> GetConversasWhatsApp(Dispositivo dispositivo, FileInfo arquivo, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            if (string.IsNullOrEmpty(arquivo.FullName))
            {
                throw new Exception(Languages.Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
            }
            
            // Group loading rethrows its errors, so a failure there aborts this call. Individual
            // loading catches its own errors and returns whatever it built, so failures there only
            // shorten the result.
            var chatsGrupos = GetConversasGruposWhatsApp(dispositivo, arquivo.FullName, dataInicio, dataFinal);
            var chatsIndividuais = GetConversasIndividuaisWhatsApp(dispositivo, arquivo.FullName, dataInicio, dataFinal);

            // Individual chat ids are shifted past the group ids, so ids are unique across the
            // result. Union removes duplicates by Chat equality, which is
            // reference equality unless Chat overrides it.
            foreach (var chatIndividual in chatsIndividuais)
            {
                // Example: with 3 groups numbered 1..3, individual chats numbered 1 and 2 become 4
                // and 5.
                chatIndividual.Id += chatsGrupos.Count;
            }

            return chatsGrupos.Union(chatsIndividuais).ToList();
        }

        /// <summary>
        /// Loads only the individual chats whose identifiers are in listaIdentificadores, with
        /// their messages. Any exception here yields a list instead of an error.
        /// </summary>
        public static List<Chat> GetConversasWhatsAppPelosIdentificadores(Dispositivo dispositivo, FileInfo arquivo,
                List<string> listaIdentificadores, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            List<Chat> chatsIndividuais = new List<Chat>();

            try
            {
                if (string.IsNullOrEmpty(arquivo.FullName))
                {
                    throw new Exception(Languages.Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
                }

                chatsIndividuais = GetConversasIndividuaisWhatsAppPelosIdentificadores(dispositivo, arquivo.FullName, listaIdentificadores, dataInicio, dataFinal);
                return chatsIndividuais;
            }
            catch (Exception)
            {
                // chatsIndividuais is reassigned only after the inner call returns, so an
                // exception caught here always returns the empty list created at the start.
                return chatsIndividuais;
            }
        }

        /// <summary>
        /// Counts WhatsApp groups in the file. A return of 0 can mean either no groups or any
        /// failure, including a file that cannot be opened.
        /// </summary>
        public static int GetGruposWhatsAppContador(FileInfo arquivo)
        {
            AndroidDAL dao;

            try
            {
                dao = new AndroidDAL(arquivo);
                return dao.GetGruposWhatsAppContador();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the chat list without messages, for fast listing; messages are loaded later. The
        /// connection is built directly from the SQLite file, and the finally block closes it on
        /// every path.
        /// </summary>
        public static List<Chat> GetConversasWhatsAppSemMensagens(Dispositivo dispositivo, FileInfo arquivoChatWhatsApp,
                ObservableCollection<FileInfo> listaArquivos, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            List<Chat> chats = new List<Chat>();
            string arquivoBD = arquivoChatWhatsApp.FullName;
            AndroidDAL dao = null;

            try
            {
                var helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivoChatWhatsApp.FullName));
                dao = new AndroidDAL(helper);
                // A single counter runs through both loops, so ids stay unique without the shift
                // used in GetConversasWhatsApp. With 2 groups, the first individual chat gets id
                // 3.
                int id = 1;
                foreach (DataRow row in dao.GetConversasGruposWhatsApp().Rows)
                {
                    //Não adiciona as mensagens pois somente serão carregas após a exibição dos chats

                    Chat registro = new Chat();

                    registro.Id = id;
                    registro.Identificador = Convert.ToString(row["key_remote_jid"]);
                    registro.ListaParticipantes = GetParticipantesGrupoWhatsApp(listaArquivos, arquivoBD, registro.Identificador, dispositivo.Contatos);
                    registro.Participantes = GetParticipantsGrupoString(registro.ListaParticipantes);
                    registro.Origem = Languages.Lang.Label("WhatsApp");
                    registro.QuantidadeParticipantes = registro.ListaParticipantes.Count;
                    // QuantidadeMensagens is not assigned in this method, so whether these two
                    // dates are computed depends on the value a new Chat starts with.
                    registro.DataPrimeiraMensagem = registro.QuantidadeMensagens <= 0 ? null : registro.ListaMensagens.OrderBy(m => m.Data).FirstOrDefault().Data;
                    registro.DataUltimaMensagem = registro.QuantidadeMensagens <= 0 ? null : registro.ListaMensagens.OrderByDescending(m => m.Data).FirstOrDefault().Data;
                    // The image is the full path of the first device file whose name ends with the
                    // identifier plus ".j". It is an empty string when no file matches.
                    registro.Imagem = GetImagePathContato(listaArquivos, registro.Identificador + ".j");
                    registro.Nome = GetNomeContatoGrupoWhatsApp(listaArquivos, registro.Identificador);
                    registro.ArquivoOrigem = arquivoBD;

                    chats.Add(registro);

                    id++;
                }

                foreach (DataRow row in dao.GetConversasIndividuaisWhatsApp().Rows)
                {
                    //Não adiciona as mensagens pois somente serão carregas após a exibição dos chats

                    Chat chatIndividual = new Chat();

                    chatIndividual.Id = id;
                    chatIndividual.Identificador = Convert.ToString(row["key_remote_jid"]);
                    chatIndividual.Origem = Languages.Lang.Label("WhatsApp");
                    chatIndividual.Nome = GetNomeContatoWhatsApp(chatIndividual.Identificador, dispositivo.Contatos);
                    chatIndividual.Imagem = GetImagePathContato(listaArquivos, chatIndividual.Identificador + ".j");
                    // GetContatoCelularPeloIdentificador always returns a contact, falling back to
                    // a placeholder when there is no match, so First() two lines below has an
                    // element.
                    chatIndividual.ListaParticipantes = new List<ContatoExplorador> { GetContatoCelularPeloIdentificador(chatIndividual.Identificador, dispositivo.Contatos) };
                    chatIndividual.QuantidadeParticipantes = 1;
                    chatIndividual.Participantes = chatIndividual.ListaParticipantes.First().Nome; //Nome contato

                    id++;

                    chats.Add(chatIndividual);
                }

                return chats;
            }
            catch (Exception)
            {
                // Returns the chats built before the failure; the finally block still runs and
                // closes the connection.
                return chats;
            }
            finally
            {
                // dao stays null if creating the helper or DAL failed, and the connection is
                // closed only when it is not already closed.
                if (dao != null && dao.Helper.ConexaoStatus != System.Data.ConnectionState.Closed)
                {
                    dao.Helper.ConexaoFechar();
                }
            }
        }


        /// <summary>
        /// Loads group chats with participants, messages and first and last message dates, numbered
        /// from 1. Errors are rethrown after the finally block closes the connection.
        /// </summary>
        private static List<Chat> GetConversasGruposWhatsApp(Dispositivo dispositivo,
                string arquivoBD, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            ObservableCollection<FileInfo> listaArquivos = dispositivo.ListaArquivos;
            List<Chat> chats = new List<Chat>();
            AndroidDAL dao = null;

            try
            {
                if (string.IsNullOrEmpty(arquivoBD))
                {
                    throw new Exception(Languages.Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
                }

                dao = new AndroidDAL(arquivoBD);
                int id = 1;
                foreach (DataRow row in dao.GetConversasGruposWhatsApp().Rows)
                {
                    Chat registro = new Chat();

                    registro.Id = id;
                    registro.Identificador = Convert.ToString(row["key_remote_jid"]);
                    // GetParticipantesGrupoWhatsApp opens its own AndroidDAL on the same file for
                    // each group, apart from the dao used for this loop.
                    registro.ListaParticipantes = GetParticipantesGrupoWhatsApp(listaArquivos, arquivoBD, registro.Identificador, dispositivo.Contatos);
                    registro.Participantes = GetParticipantsGrupoString(registro.ListaParticipantes);
                    registro.Origem = Languages.Lang.Label("WhatsApp");
                    // Messages are read through this method's dao, with the caller's date range
                    // passed through unchanged.
                    registro.ListaMensagens = GetMensagensWhatsApp(listaArquivos, dao, registro.Identificador, registro.ListaParticipantes, dataInicio, dataFinal);
                    registro.QuantidadeMensagens = registro.ListaMensagens.Count;
                    registro.QuantidadeParticipantes = registro.ListaParticipantes.Count;
                    // The first and last dates come from sorting by Data. Both stay null when the
                    // chat has no messages in range.
                    registro.DataPrimeiraMensagem = registro.QuantidadeMensagens <= 0 ? null : registro.ListaMensagens.OrderBy(m => m.Data).FirstOrDefault().Data;
                    registro.DataUltimaMensagem = registro.QuantidadeMensagens <= 0 ? null : registro.ListaMensagens.OrderByDescending(m => m.Data).FirstOrDefault().Data;
                    registro.Imagem = GetImagePathContato(listaArquivos, registro.Identificador + ".j");
                    registro.Nome = GetNomeContatoGrupoWhatsApp(listaArquivos, registro.Identificador);
                    registro.ArquivoOrigem = arquivoBD;

                    id++;

                    chats.Add(registro);
                }

                return chats;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (dao != null && dao.Helper.ConexaoStatus != System.Data.ConnectionState.Closed)
                {
                    dao.Helper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Loads individual chats with messages, numbered from 1. Any exception is swallowed and
        /// the chats built so far are returned, so the caller gets a possibly shorter list rather
        /// than an error.
        /// </summary>
        private static List<Chat> GetConversasIndividuaisWhatsApp(Dispositivo dispositivo,
                string arquivoBD, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            ObservableCollection<FileInfo> listaArquivos = dispositivo.ListaArquivos;
            List<Chat> chats = new List<Chat>();
            List<ContatoExplorador> contatos = dispositivo.Contatos;

            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                int id = 1;
                foreach (DataRow row in dao.GetConversasIndividuaisWhatsApp().Rows)
                {
                    var chatIndividual = new Chat();

                    chatIndividual.Id = id;
                    chatIndividual.Identificador = Convert.ToString(row["key_remote_jid"]);
                    chatIndividual.Origem = Languages.Lang.Label("WhatsApp");
                    chatIndividual.Nome = GetNomeContatoWhatsApp(chatIndividual.Identificador, dispositivo.Contatos);
                    // Here Imagem is only the file-name suffix built from the identifier, not a
                    // path resolved against the device files as in
                    // GetConversasWhatsAppSemMensagens.
                    chatIndividual.Imagem = chatIndividual.Identificador + ".j";
                    chatIndividual.ListaParticipantes = new List<ContatoExplorador> { GetContatoCelularPeloIdentificador(chatIndividual.Identificador, dispositivo.Contatos) };
                    chatIndividual.QuantidadeParticipantes = 1;
                    chatIndividual.ListaMensagens = GetMensagensWhatsApp(listaArquivos, dao, chatIndividual.Identificador, chatIndividual.ListaParticipantes, dataInicio, dataFinal);
                    chatIndividual.QuantidadeMensagens = chatIndividual.ListaMensagens.Count;
                    // Participantes is the display name of the single contact. For an unknown
                    // number that is the placeholder name holding the identifier.
                    chatIndividual.Participantes = chatIndividual.ListaParticipantes.First().Nome; //Nome contato
                    chatIndividual.DataPrimeiraMensagem = chatIndividual.ListaMensagens.Count <= 0 ? null : chatIndividual.ListaMensagens.OrderBy(m => m.Data).FirstOrDefault().Data;
                    chatIndividual.DataUltimaMensagem = chatIndividual.ListaMensagens.Count <= 0 ? null : chatIndividual.ListaMensagens.OrderByDescending(m => m.Data).FirstOrDefault().Data;

                    id++;

                    chats.Add(chatIndividual);
                }

                return chats;
            }
            catch (Exception)
            {
                return chats;
            }
        }

        /// <summary>
        /// Same construction as GetConversasIndividuaisWhatsApp, but the DAL query is limited to
        /// the given identifiers.
        /// </summary>
        private static List<Chat> GetConversasIndividuaisWhatsAppPelosIdentificadores(Dispositivo dispositivo, string arquivoBD,
                        List<string> listaIdentificadores, DateTime? dataInicio = null, DateTime? dataFinal = null)
        {
            ObservableCollection<FileInfo> listaArquivos = dispositivo.ListaArquivos;
            List<Chat> chats = new List<Chat>();
            List<ContatoExplorador> contatos = dispositivo.Contatos;

            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);

                int id = 1;

                foreach (DataRow row in dao.GetConversasIndividuaisWhatsAppPelosIdentificadores(listaIdentificadores).Rows)
                {
                    var chatIndividual = new Chat();

                    chatIndividual.Id = id;
                    chatIndividual.Identificador = Convert.ToString(row["key_remote_jid"]);
                    chatIndividual.Origem = Languages.Lang.Label("WhatsApp");
                    chatIndividual.Nome = GetNomeContatoWhatsApp(chatIndividual.Identificador, dispositivo.Contatos);
                    chatIndividual.Imagem = chatIndividual.Identificador + ".j";
                    chatIndividual.ListaParticipantes = new List<ContatoExplorador> { GetContatoCelularPeloIdentificador(chatIndividual.Identificador, dispositivo.Contatos) };
                    chatIndividual.QuantidadeParticipantes = 1;
                    chatIndividual.ListaMensagens = GetMensagensWhatsApp(listaArquivos, dao, chatIndividual.Identificador, chatIndividual.ListaParticipantes, dataInicio, dataFinal);
                    chatIndividual.QuantidadeMensagens = chatIndividual.ListaMensagens.Count;
                    chatIndividual.Participantes = chatIndividual.ListaParticipantes.First().Nome; //Nome contato
                    chatIndividual.DataPrimeiraMensagem = chatIndividual.ListaMensagens.Count <= 0 ? null : chatIndividual.ListaMensagens.OrderBy(m => m.Data).FirstOrDefault().Data;
                    chatIndividual.DataUltimaMensagem = chatIndividual.ListaMensagens.Count <= 0 ? null : chatIndividual.ListaMensagens.OrderByDescending(m => m.Data).FirstOrDefault().Data;

                    id++;

                    chats.Add(chatIndividual);
                }

                // This close runs only when the loop completes; the catch path returns without
                // reaching it.
                dao.Helper.ConexaoFechar();

                return chats;
            }
            catch (Exception)
            {
                return chats;
            }
        }

        /// <summary>
        /// Returns the first contact whose Identificador equals the given identifier exactly.
        /// Otherwise it builds a placeholder contact with WhatsApp origin, named with the localized
        /// "unknown" label and the identifier in parentheses, so callers never receive null.
        /// </summary>
        private static ContatoExplorador GetContatoCelularPeloIdentificador(string identificador, List<ContatoExplorador> contatos)
        {
            if (contatos.Any(con => con.Identificador == identificador))
            {
                return contatos.First(con => con.Identificador == identificador);
            }

            return new ContatoExplorador
            {
                Identificador = identificador,
                Nome = Languages.Lang.Label("Desconhecido") + " (" + identificador + ")",
                Origem = Languages.Lang.Label("WhatsApp")
            };
        }

        /// <summary>
        /// Total WhatsApp message count for the file; contador stays 0 and is returned on any
        /// failure.
        /// </summary>
        public static int GetWhatsAppMensagensContador(FileInfo arquivo)
        {
            AndroidDAL dao;
            int contador = 0;

            try
            {
                dao = new AndroidDAL(arquivo);
                return dao.GetWhatsAppMensagensContador();
            }
            catch
            {
                return contador;
            }
        }

        private static string GetNomeContatoWhatsApp(string numeroContato, List<ContatoExplorador> listaContatos)
        {
            string numero = UTILS.StringHelper.SomenteNumeros(numeroContato.Split('@')[0]);

            // Matching is by substring: a contact qualifies when any of its numbers contains the
            // extracted digits, and this first check also requires WhatsApp origin.
            if (listaContatos.Any(con => con.Origem == Languages.Lang.Label("WhatsApp") && con.Numeros.Any(c => c.Numero.Contains(numero))))
            {
                // This second lookup does not filter by origin, so the name can come from another
                // contact whose number also contains the digits. An empty name falls back to the
                // bare number.
                string nomeContato = listaContatos.FirstOrDefault(con => con.Numeros.FirstOrDefault(c => c.Numero.Contains(numero)) != null)?.Nome;

                if (!string.IsNullOrEmpty(nomeContato))
                {
                    return nomeContato;
                }
                else
                {
                    return numero;
                }
            }

            // When no WhatsApp contact matches, the result is the localized "unknown" label
            // followed by the number in parentheses.
            return Languages.Lang.Label("Desconhecido") + " (" + numero + ")";
        }

        /// <summary>
        /// Reads the jid of each participant row for the group gjid and resolves it to a contact or
        /// placeholder. Any exception is swallowed and the participants gathered so far are
        /// returned, possibly none.
        /// </summary>
        private static List<ContatoExplorador> GetParticipantesGrupoWhatsApp(ObservableCollection<FileInfo> listaArquivos,
                    string arquivoBD, string gjid, List<ContatoExplorador> contatos)
        {
            List<ContatoExplorador> contatosGrupo = new List<ContatoExplorador>();

            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoBD);
                int id = 1;
                foreach (DataRow row in dao.GetParticipantesGrupoWhatsApp(gjid).Rows)
                {
                    contatosGrupo.Add(GetContatoCelularPeloIdentificador(Convert.ToString(row["jid"]), contatos));
                    id++;
                }
            }
            catch
            {

            }

            return contatosGrupo;
        }

        /// <summary>
        /// Reads the group name from the device file named exactly "wa.db". When the list has no
        /// such file, null is passed to the AndroidDAL constructor, and any resulting exception is
        /// rethrown.
        /// </summary>
        private static string GetNomeContatoGrupoWhatsApp(ObservableCollection<FileInfo> listaArquivos, string jid)
        {
            var arquivoWhats = listaArquivos.FirstOrDefault(s => s.Name == "wa.db")?.FullName;

            try
            {
                AndroidDAL dao = new AndroidDAL(arquivoWhats);
                return dao.GetNomeContatoGrupoWhatsApp(jid);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Scans the file list for the first name ending with photoID and returns its full path. It
        /// returns an empty string when there is no match, so callers get either a path or an empty
        /// string.
        /// </summary>
        private static string GetImagePathContato(ObservableCollection<FileInfo> listaArquivos, string photoID)
        {
            if (listaArquivos.FirstOrDefault(s => s.Name.EndsWith(photoID)) == null)
            {
                return string.Empty;
            }

            return listaArquivos.FirstOrDefault(s => s.Name.EndsWith(photoID))?.FullName;
        }
    }
}
