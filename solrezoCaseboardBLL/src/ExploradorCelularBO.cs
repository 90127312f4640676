/*
 * Loads WhatsApp group chats from an iPhone database and builds conversation objects from them,
 * and also returns a phone-call count from an Android data file. GetConversasWhatsAppGrupos
 * creates one IphoneDAL and passes it to the private helpers, which run their queries over that
 * same DAL for each chat session. Messages, participants, a newline-joined participant list and a
 * profile-photo path are filled in per group from those helpers. The connection is closed only
 * after every group row has been processed. Each method logs an error's message to the console and
 * rethrows it.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static class ExploradorCelularBO
    {
        /// <summary>
        /// Builds an AndroidDAL over the given file path and returns the count that its
        /// GetLigacoesTelefoneContador reports.
        /// </summary>
        public static int GetLigacoesTelefoneContador(string arquivo)
        {
            return new AndroidDAL(arquivo).GetLigacoesTelefoneContador();
        }

        /// <summary>
        /// Returns an empty list when the DAL yields no table. Otherwise it creates one
        /// conversation per row, in the order the rows arrive.
        /// </summary>
        public static List<ConversaWhatsApp> GetConversasWhatsAppGrupos(ObservableCollection<System.IO.FileInfo> listaArquivos, string arquivoBD)
        {
            List<ConversaWhatsApp> ConversasWhatsAppGrupos = new List<ConversaWhatsApp>();

            try
            {
                IphoneDAL dal = new IphoneDAL(arquivoBD);

                System.Data.DataTable dataTableConvParticular = dal.GetConversasWhatsAppGrupos();

                if (dataTableConvParticular != null)
                {
                    int contGrupo = 1;

                    foreach (DataRow row in dataTableConvParticular.Rows)
                    {
                        // The ZCHATSESSION value is the key that both the message query and the
                        // participant query below use for this group.
                        int chatsession = Convert.ToInt32(row["ZCHATSESSION"]);

                        ConversaWhatsApp conversa = new ConversaWhatsApp();

                        // Id is the row's position starting at 1, not a database key, so the third
                        // group row gets Id 3.
                        conversa.Id = contGrupo;
                        conversa.Sessao = chatsession;
                        conversa.Nome = Convert.ToString(row["zpartnername"]);
                        conversa.WhatsID = Convert.ToString(row["zcontactjid"]);
                        conversa.Imagem = Convert.ToString(row["zpictureid"]);

                        //Carreg mensagens
                        conversa.ListaMensagens = GetMensagensWhatsApp(listaArquivos, dal, chatsession);

                        //Carreg participantes
                        conversa.ListaParticipantes = GetParticipantesGrupoWhatsApp(listaArquivos, dal, chatsession);
                        conversa.Participantes = ConverteListaParticipantesStringParaString(conversa.ListaParticipantes, dal);

                        conversa.QuantidadeMensagens = conversa.ListaMensagens.Count();
                        conversa.QuantidadeParticipantes = conversa.ListaParticipantes.Count();

                        // First and last come from list order, so they match the query's row
                        // order. Both are null when the group has no messages.
                        conversa.PrimeiraMensagem = conversa.QuantidadeMensagens > 0 ? conversa.ListaMensagens.FirstOrDefault().DataMensagem : null;
                        conversa.UltimaMensagem = conversa.QuantidadeMensagens > 0 ? conversa.ListaMensagens.LastOrDefault().DataMensagem : null;

                        conversa.Origem = "WhatsApp";

                        contGrupo++;

                        ConversasWhatsAppGrupos.Add(conversa);
                    }
                }

                // Closed here rather than inside the helpers, because they all share this DAL and
                // its helper connection across groups.
                dal.Helper.ConexaoFechar();

                return ConversasWhatsAppGrupos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Joins participant IDs with "\n", so A, B and C become "A\nB\nC". An empty list gives an
        /// empty string. While the result is still empty, the next ID is assigned without a
        /// separator, so a leading empty ID is dropped.
        /// </summary>
        private static string ConverteListaParticipantesStringParaString(List<WhatsAppParticipantes> participantes, IphoneDAL dal)
        {
            string resultado = string.Empty;

            try
            {
                foreach (WhatsAppParticipantes part in participantes)
                {
                    if (string.IsNullOrEmpty(resultado))
                    {
                        resultado = part.WhatsAppID;
                    }
                    else
                    {
                        resultado = resultado + "\n" + part.WhatsAppID;
                    }
                }

                return resultado;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds one participant per row of the group's session, numbered from 1. The photo path
        /// is resolved against the extracted file list.
        /// </summary>
        private static List<WhatsAppParticipantes> GetParticipantesGrupoWhatsApp(ObservableCollection<System.IO.FileInfo> listaArquivos, IphoneDAL dal, int chatSession)
        {
            List<WhatsAppParticipantes> Participantes = new List<WhatsAppParticipantes>();

            try
            {
                DataTable dataTable = dal.GetParticipantesGrupoWhatsApp(chatSession);

                if (dataTable != null)
                {
                    int contGrupo = 1;

                    foreach (DataRow row in dataTable.Rows)
                    {
                        WhatsAppParticipantes participante = new WhatsAppParticipantes();

                        participante.Id = contGrupo;
                        participante.WhatsAppID = Convert.ToString(row["zmemberjid"]);
                        participante.FotoPerfilID = Convert.ToString(row["zpictureid"]);
                        participante.FotoPerfilPath = GetFotoContato(listaArquivos, participante.FotoPerfilID);
                        // Only a zisadmin value of exactly 1 counts as admin.
                        participante.Administrador = Convert.ToInt32(row["zisadmin"]) == 1 ? true : false;
                        // A name of "Ana" for an admin gives "Ana (Admin)". An empty or null name
                        // falls back to the localized "Desconhecido" label, which also gets the
                        // suffix when the participant is admin.
                        participante.NomeContato = $"{(!string.IsNullOrEmpty(Convert.ToString(row["name"])) ? Convert.ToString(row["name"]) : Lang.Label("Desconhecido"))}{(participante.Administrador ? " (Admin)" : "")}";

                        Participantes.Add(participante);

                        contGrupo++;
                    }
                }

                return Participantes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the full path of the first file whose name contains the photo ID and whose
        /// extension is exactly ".jpg" or ".jpeg". The extension check is case-sensitive, so ".JPG"
        /// does not match. When there is no ID or no match, it returns the bundled unknown-contact
        /// pack URI.
        /// </summary>
        private static string GetFotoContato(ObservableCollection<System.IO.FileInfo> listaArquivos, string fotoPerfilID)
        {
            try
            {

                string caminho = string.Empty;

                if (!string.IsNullOrEmpty(fotoPerfilID))
                {
                    caminho = listaArquivos.FirstOrDefault(s => s.Name.Contains(fotoPerfilID) && (s.Extension == ".jpg" || s.Extension == ".jpeg"))?.FullName;

                    if (string.IsNullOrEmpty(caminho))
                    {
                        caminho = "pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png";
                    }
                }
                else
                {
                    caminho = "pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png";
                }

                return caminho;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the messages of one chat session, numbered from 1 in row order. Each text field
        /// comes out as an empty string rather than null.
        /// </summary>
        private static List<WhatsAppMensagens> GetMensagensWhatsApp(ObservableCollection<System.IO.FileInfo> listaArquivos, IphoneDAL dal, int chatSession)
        {
            List<WhatsAppMensagens> Mensagens = new List<WhatsAppMensagens>();

            try
            {
                DataTable dataTable = dal.GetMensagensWhatsApp(chatSession);

                if (dataTable != null)
                {
                    int contGrupo = 1;

                    foreach (DataRow row in dataTable.Rows)
                    {
                        WhatsAppMensagens mensagem = new WhatsAppMensagens();

                        mensagem.Id = contGrupo;
                        mensagem.ContatoWhatsAppId = !string.IsNullOrEmpty(Convert.ToString(row["zmemberjid"])) ? Convert.ToString(row["zmemberjid"]) : string.Empty;
                        mensagem.ContatoWhatsAppNome = !string.IsNullOrEmpty(Convert.ToString(row["zpushname"])) ? Convert.ToString(row["zpushname"]) : string.Empty;
                        mensagem.Texto = !string.IsNullOrEmpty(Convert.ToString(row["ztext"])) ? Convert.ToString(row["ztext"]) : string.Empty;
                        mensagem.Url = !string.IsNullOrEmpty(Convert.ToString(row["zmediaurl"])) ? Convert.ToString(row["zmediaurl"]) : string.Empty;
                        mensagem.Midia = !string.IsNullOrEmpty(Convert.ToString(row["zmedialocalpath"])) ? Convert.ToString(row["zmedialocalpath"]) : string.Empty;
                        mensagem.Card = !string.IsNullOrEmpty(Convert.ToString(row["zvcardstring"])) ? Convert.ToString(row["zvcardstring"]) : string.Empty;
                        mensagem.Thumb = !string.IsNullOrEmpty(Convert.ToString(row["thumb"])) ? Convert.ToString(row["thumb"]) : string.Empty;
                        // Kept as the column's text value, not parsed into a bool.
                        mensagem.IsFromMe = !string.IsNullOrEmpty(Convert.ToString(row["zisfromme"])) ? Convert.ToString(row["zisfromme"]) : string.Empty;
                        // An empty message_date, which includes DBNull because its ToString is
                        // empty, yields null. Otherwise the number is converted by
                        // IphoneBO.DataFromUnixEpoch with the arguments 2001 and 1.
                        mensagem.DataMensagem = !string.IsNullOrEmpty(row["message_date"].ToString()) ? IphoneBO.DataFromUnixEpoch(Convert.ToDouble(row["message_date"]), 2001, 1) : null;

                        Mensagens.Add(mensagem);

                        contGrupo++;
                    }
                }

                return Mensagens;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
