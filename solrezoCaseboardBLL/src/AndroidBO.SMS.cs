/*
 * Turns rows from Android message, call-log and Facebook call databases, read through AndroidDAL,
 * into LigacoesCelular, SMSMensagens and SMSConversas entities for a Dispositivo. Most sources
 * come as a pair: a counter that sums the DAL's row count over the files, and a reader that walks
 * the DAL's DataTable and builds one entity per row. Readers get their labels from Lang and link
 * each row to a device contact by a substring test on the contact's numbers. Ids are running
 * numbers within the returned list. Each method handles failures in its own way, from swallowing
 * them to rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {
        /// <summary>
        /// Sums the Facebook call counts of the given files, opening one AndroidDAL per file. Any
        /// exception, including one from a later file, discards the partial sum and returns 0.
        /// </summary>
        public static int GetLigacoesFacebookContador(List<FileInfo> arquivosLigacoesFacebook)
        {
            var cont = 0;
            try
            {
                // Files are deduplicated by Name, not by full path. Two files with the same name
                // in different folders are counted once, from whichever comes first in the list.
                List<string> listaArquivos = new List<string>();
                foreach (var arquivoLigacoesFacebook in arquivosLigacoesFacebook)
                {
                    // Files whose full path ends in "journal" are skipped here and never opened
                    // through the DAL.
                    if (!arquivoLigacoesFacebook.FullName.EndsWith("journal") &&
                        !listaArquivos.Contains(arquivoLigacoesFacebook.Name))
                    {
                        listaArquivos.Add(arquivoLigacoesFacebook.Name);
                        var dal = new AndroidDAL(arquivoLigacoesFacebook.FullName);
                        cont += dal.GetLigacoesFacebookContador();
                    }
                }

                return cont;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds one LigacoesCelular per call row across the files. The optional cnt seeds the
        /// Ids: it is incremented once before the loop, so the default 0 gives a first Id of 1, and
        /// a caller passing 10 gets 11. Any exception ends the whole method and returns the calls
        /// collected up to that point.
        /// </summary>
        public static List<LigacoesCelular> GetLigacoesFacebook(List<FileInfo> arquivosLigacoesFacebook, Dispositivo dispositivo,int cnt = 0)
        {
            List<LigacoesCelular> chamadasCelular = new List<LigacoesCelular>();
            // Files are deduplicated by Name as in the counter, but there is no journal filter, so
            // files the counter skips are read here.
            List<string> arquivosProcessados = new List<string>();

            try
            {
                cnt++;
                foreach (var arquivoLigacoesFacebook in arquivosLigacoesFacebook)
                {
                    if (arquivosProcessados.Contains(arquivoLigacoesFacebook.Name)) continue;

                    arquivosProcessados.Add(arquivoLigacoesFacebook.Name);
                    var dal = new AndroidDAL(arquivoLigacoesFacebook.FullName);
                    var ligacoes = dal.GetLigacoesFacebook();

                    foreach (DataRow ligacao in ligacoes.Rows)
                    {
                        LigacoesCelular chamada = new LigacoesCelular();
                        List<string> parts = new List<string>();
                        chamada.Id = cnt;
                        // The date column is converted from its text with the current culture's
                        // rules, unlike the epoch conversion the SMS readers use.
                        chamada.Data = Convert.ToDateTime(ligacao["data"].ToString());
                        chamada.Duracao = Convert.ToString(ligacao["duracao"]);
                        // Only the tipo value "1" is treated as an outgoing call. Every other
                        // value, including an empty column, is labelled as received.
                        if (Convert.ToString(ligacao["tipo"]) == "1")
                        {
                            chamada.DePara = Lang.Label("Para");
                            chamada.Tipo = Lang.Label("Efetuada");
                        }
                        else
                        {
                            chamada.DePara = Lang.Label("De");
                            chamada.Tipo = Lang.Label("Recebida");
                        }
                        var thread_key = Convert.ToString(ligacao["thread_key"]);
                        // The thread key is split on colons and, when it has more than two pieces,
                        // only its first piece is dropped. For "a:b:c" the parts become ["b","c"];
                        // for "a:b:c:d" they become ["b","c","d"] and only the first two are used
                        // below.
                        parts = thread_key.Split(":").ToList();
                        if (parts.Count > 2)
                        {
                            parts.RemoveAt(0);
                        }

                        chamada.ListaParticipantes = new List<string>();
                        // parts[0] is shown as the "De" side and matched exactly against each
                        // contact's Identificador. When no contact has it, the Desconhecido label
                        // is shown instead.
                        var emAgendaDe = dispositivo.Contatos.Where(x => x.Identificador == parts[0]).FirstOrDefault();
                        
                        if (emAgendaDe != null)
                        {
                            chamada.ListaParticipantes.Add(Lang.Label("De") + ": " + parts[0] + " (" + emAgendaDe.Nome + ")");
                        }
                        else
                        {
                            chamada.ListaParticipantes.Add(Lang.Label("De") + ": " + parts[0] + " (" + Lang.Label("Desconhecido") + ")");
                        }
                        // parts[1] is the "Para" side. A key with fewer than two pieces makes this
                        // index throw, and the catch then returns the partial result.
                        var emAgendaPara = dispositivo.Contatos.Where(x => x.Identificador == parts[1]).FirstOrDefault();

                        if (emAgendaPara != null)
                        {
                            chamada.ListaParticipantes.Add(Lang.Label("Para") + ": " + parts[1] + " (" + emAgendaPara.Nome + ")");
                        }
                        else
                        {
                            chamada.ListaParticipantes.Add(Lang.Label("Para") + ": " + parts[1] + " (" + Lang.Label("Desconhecido") + ")");
                        }
                        // Participantes joins the two labelled entries with a single space, e.g.
                        // "De: x (Name) Para: y (Desconhecido)", with the labels as Lang returns
                        // them.
                        chamada.Participantes = chamada.ListaParticipantes[0] + " " + chamada.ListaParticipantes[1];
                        chamadasCelular.Add(chamada);
                        // cnt rises per row across all files, so Ids keep counting from one file
                        // to the next.
                        cnt++;
                    }
                }
                return chamadasCelular;
            }
            catch (Exception e)
            {
                return chamadasCelular;
            }
        }

        /// <summary>
        /// Sends each file to the matching DAL counter by name prefix: message_content, mmssms or
        /// bugle_db. Files with other names add nothing. A failure stops the loop but keeps the sum
        /// reached so far, unlike the Facebook counter, which returns 0.
        /// </summary>
        public static int GetSMSNativoContador(IEnumerable<FileInfo> arquivos)
        {
            var cont = 0;
            try
            {
                foreach (var arquivo in arquivos)
                {
                    var dal = new AndroidDAL(arquivo);

                    if (arquivo.Name.StartsWith("message_content"))
                        cont += dal.GetSMSNativoMessageContentContador();
                    else if (arquivo.Name.StartsWith("mmssms"))
                        cont += dal.GetSMSNativoSMSMMSContador();
                    else if (arquivo.Name.StartsWith("bugle_db"))
                        cont += dal.GetSMSNativoBugleContador();
                }
            }
            catch
            {
                // ignored
            }

            return cont;
        }

        /// <summary>
        /// Reader counterpart of GetSMSNativoContador, with the same prefix dispatch. Its try sits
        /// inside the loop, so a file that fails is skipped and the rest are still read. The
        /// helpers append directly to the shared list, so rows added before a failure stay in it.
        /// </summary>
        public static List<SMSMensagens> GetSMSNativo(IEnumerable<FileInfo> arquivos, Dispositivo dispositivo)
        {
            var listaMensagens = new List<SMSMensagens>();

            foreach (var arquivo in arquivos)
            {
                try
                {
                    // The DAL is built inside the try, so a file that cannot be opened is skipped
                    // in the same way as one that fails while being read.
                    var dal = new AndroidDAL(arquivo);

                    if (arquivo.Name.StartsWith("message_content"))
                        GetSMSNativoMessageContent(listaMensagens, dal, arquivo, dispositivo);
                    else if (arquivo.Name.StartsWith("mmssms"))
                        GetSMSNativoSMSMMS(listaMensagens, dal, arquivo, dispositivo);
                    else if (arquivo.Name.StartsWith("bugle_db"))
                        GetSMSNativoBuble(listaMensagens, dal, arquivo, dispositivo);
                }
                catch (Exception e)
                {
                }
            }
            return listaMensagens;
        }

        /// <summary>
        /// Appends one SMSMensagens per message_content row to the shared list. The rethrow hands
        /// errors back to GetSMSNativo's per-file catch.
        /// </summary>
        private static void GetSMSNativoMessageContent(List<SMSMensagens> listaMensagens, AndroidDAL dal,
            FileInfo arquivo, Dispositivo dispositivo)
        {
            try
            {
                // Ids continue from the list's current size, so they run on across files. With 5
                // messages already present, the first row here gets Id 6.
                int cnt = listaMensagens.Count + 1;
                foreach (DataRow linha in dal.GetSMSNativoMessageContent().Rows)
                {
                    SMSMensagens mensagem = new SMSMensagens();
                    mensagem.Id = cnt;
                    mensagem.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["created_timestamp"]), 1970, 1000);
                    // The row indexer returns DBNull rather than null for an empty column, and
                    // DBNull's text is empty. A missing flag therefore reads as not read; only "1"
                    // gives "Sim".
                    mensagem.MensagemLida = linha["is_read"]?.ToString() == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                    mensagem.TextoMensagem = linha["text"].ToString();
                    // The match is a substring test: a contact is found when any of its numbers
                    // contains this value, and the first such contact wins. A null recipients
                    // column reads as an empty value, which is found in every number, so it is
                    // matched to no contact.
                    string numero = linha["recipients"]?.ToString();
                    var contato = string.IsNullOrEmpty(numero) ? null : dispositivo.Contatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numero)));
                    if (contato != null)
                    {
                        mensagem.Contato = contato;
                        mensagem.NomeContato = contato.Nome;
                        mensagem.TelefoneContato = contato.Numero;
                    }
                    else
                    {
                        // When no contact is found, the raw recipients value fills both the name
                        // and the phone fields.
                        mensagem.NomeContato = numero;
                        mensagem.TelefoneContato = numero;
                    }
                    mensagem.ArquivoOrigem = arquivo.Name;
                    mensagem.Origem = Lang.Label("Mensagens");
                    cnt++;
                    listaMensagens.Add(mensagem);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as GetSMSNativoMessageContent over the mmssms rows, using the
        /// date, read, body and address columns. An empty address is matched to no contact and
        /// leaves both the name and the phone empty.
        /// </summary>
        private static void GetSMSNativoSMSMMS(List<SMSMensagens> listaMensagens, AndroidDAL dal, FileInfo arquivo, Dispositivo dispositivo)
        {
            try
            {
                int cnt = listaMensagens.Count + 1;
                foreach (DataRow linha in dal.GetSMSNativoSMSMMS().Rows)
                {
                    SMSMensagens mensagem = new SMSMensagens();
                    mensagem.Id = cnt;
                    mensagem.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["date"]), 1970, 1000);
                    mensagem.MensagemLida = linha["read"]?.ToString() == "1" ? Lang.Label("Sim") : Lang.Label("Nao"); ;
                    mensagem.TextoMensagem = linha["body"].ToString();
                    string numero = linha["address"]?.ToString();
                    var contato = string.IsNullOrEmpty(numero) ? null : dispositivo.Contatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numero)));
                    if (contato != null)
                    {
                        mensagem.Contato = contato;
                        mensagem.NomeContato = contato.Nome;
                        mensagem.TelefoneContato = contato.Numero;
                    }
                    else
                    {
                        mensagem.NomeContato = numero;
                        mensagem.TelefoneContato = numero;
                    }

                    mensagem.ArquivoOrigem = arquivo.Name;
                    mensagem.Origem = Lang.Label("Mensagens");
                    cnt++;
                    listaMensagens.Add(mensagem);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow over the bugle_db rows, with sent_timestamp as the message date.
        /// </summary>
        private static void GetSMSNativoBuble(List<SMSMensagens> listaMensagens, AndroidDAL dal, FileInfo arquivo,
            Dispositivo dispositivo)
        {
            try
            {
                int cnt = listaMensagens.Count + 1;
                foreach (DataRow linha in dal.GetSMSNativoBugle().Rows)
                {
                    SMSMensagens mensagem = new SMSMensagens();
                    mensagem.Id = cnt;
                    mensagem.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["sent_timestamp"]), 1970, 1000);
                    mensagem.MensagemLida = linha["read"]?.ToString() == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                    mensagem.TextoMensagem = linha["text"].ToString();
                    // The destination is normalized before the substring match. A null column
                    // gives an empty number, which is matched to no contact.
                    string numero = StringHelper.SomenteNumeros(linha["participant_normalized_destination"]?.ToString());
                    var contato = string.IsNullOrEmpty(numero) ? null : dispositivo.Contatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numero)));
                    if (contato != null)
                    {
                        mensagem.Contato = contato;
                        mensagem.NomeContato = contato.Nome;
                        mensagem.TelefoneContato = contato.Numero;
                    }
                    else
                    {
                        // Unlike the other native readers, an unmatched row takes its display name
                        // from the row's name column, while the phone field keeps the normalized
                        // number.
                        mensagem.NomeContato = linha["name"].ToString();
                        mensagem.TelefoneContato = numero;
                    }
                    mensagem.ArquivoOrigem = arquivo.Name;
                    mensagem.Origem = Lang.Label("Mensagens");
                    cnt++;

                    listaMensagens.Add(mensagem);
                }
            }
            catch
            {
                throw;
            }
        }

        #region SMSCallLog

        /// <summary>
        /// Sums the DAL's call-log message counts over all files. The first failure stops the loop
        /// and returns the sum reached so far.
        /// </summary>
        public static int GetSMSCallLogContador(IEnumerable<FileInfo> arquivos)
        {
            var cont = 0;
            try
            {
                foreach (var arquivo in arquivos)
                {
                    var dal = new AndroidDAL(arquivo);
                    cont += dal.GetSMSCallLogContador();
                }
            }
            catch
            {
                // ignored
            }

            return cont;
        }

        /// <summary>
        /// Reads call-log message rows into SMSMensagens tagged with the Tabela_de_Log label. The
        /// DAL is created outside the try, so an exception from its constructor leaves the whole
        /// method. A failure while reading only ends that file's rows and keeps the ones already
        /// added.
        /// </summary>
        public static List<SMSMensagens> GetSMSCallLog(IEnumerable<FileInfo> arquivos, Dispositivo dispositivo)
        {
            List<SMSMensagens> mensagens = new List<SMSMensagens>();

            foreach (var arquivo in arquivos)
            {
                // Ids start again from the list size for each file, so they stay consecutive
                // across files.
                int cnt = mensagens.Count + 1;
                var dal = new AndroidDAL(arquivo);

                try
                {
                    foreach (DataRow linha in dal.GetSMSCallLog().Rows)
                    {
                        SMSMensagens mensagem = new SMSMensagens();
                        mensagem.Id = cnt;
                        mensagem.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["date"]), 1970, 1000);
                        // from_me "1" means Enviada. Any other value, including an empty column,
                        // means Recebida.
                        mensagem.EnviadaRecebida = linha["from_me"]?.ToString() == "1" ? Lang.Label("Enviada") : Lang.Label("Recebida");
                        mensagem.MensagemLida = linha["is_read"]?.ToString() == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                        mensagem.TextoMensagem = linha["m_content"].ToString();
                        string numero = StringHelper.SomenteNumeros(linha["number"]?.ToString());
                        var contato = string.IsNullOrEmpty(numero) ? null : dispositivo.Contatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numero)));
                        if (contato != null)
                        {
                            mensagem.Contato = contato;
                            mensagem.NomeContato = contato.Nome;
                            mensagem.TelefoneContato = contato.Numero;
                        }
                        else
                        {
                            // Unmatched rows get the Desconhecido label as their name, not the
                            // number.
                            mensagem.NomeContato = Lang.Label("Desconhecido");
                            mensagem.TelefoneContato = numero;
                        }

                        mensagem.ArquivoOrigem = arquivo.Name;
                        mensagem.Origem = Lang.Label("Tabela_de_Log");
                        cnt++;
                        mensagens.Add(mensagem);
                    }
                }
                catch (Exception e)
                {
                }
            }

            return mensagens;
        }

        #endregion

        #region SMSIMS

        /// <summary>
        /// Sums IMS message counts. The first failure stops the loop and returns the sum reached so
        /// far.
        /// </summary>
        public static int GetSMSIMSContador(IEnumerable<FileInfo> arquivos)
        {
            var cont = 0;
            try
            {
                foreach (var arquivo in arquivos)
                {
                    var dal = new AndroidDAL(arquivo);
                    cont += dal.GetSMSIMSContador();
                }
            }
            catch
            {
                // ignored
            }

            return cont;
        }

        /// <summary>
        /// Reads IMS message rows, tagged with the fixed text "IMS Service" rather than a Lang
        /// label. The whole loop sits in one try that rethrows, so any failure leaves the method
        /// with the exception and returns none of the rows read. MensagemLida is not set for these
        /// rows.
        /// </summary>
        public static List<SMSMensagens> GetSMSIMS(IEnumerable<FileInfo> arquivos, Dispositivo dispositivo)
        {
            List<SMSMensagens> lstsmsIms = new List<SMSMensagens>();
            try
            {
                foreach (var arquivo in arquivos)
                {
                    int cnt = lstsmsIms.Count + 1;
                    var dal = new AndroidDAL(arquivo);
                    foreach (DataRow linha in dal.GetSMSIMS().Rows)
                    {
                        SMSMensagens smsIms = new SMSMensagens();
                        smsIms.Id = cnt;
                        smsIms.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["inserted_timestamp"]), 1970, 1000);
                        // direction "1" maps to Enviada; every other value maps to Recebida.
                        smsIms.EnviadaRecebida = linha["direction"]?.ToString() == "1" ? Lang.Label("Enviada") : Lang.Label("Recebida");
                        smsIms.TextoMensagem = linha["body"].ToString();
                        // remote_uri is matched as it stands, without the
                        // StringHelper.SomenteNumeros call used for bugle and call-log rows.
                        string numero = linha["remote_uri"]?.ToString();
                        var contato = string.IsNullOrEmpty(numero) ? null : dispositivo.Contatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numero)));
                        if (contato != null)
                        {
                            smsIms.Contato = contato;
                            smsIms.NomeContato = contato.Nome;
                            smsIms.TelefoneContato = contato.Numero;
                        }
                        else
                        {
                            smsIms.NomeContato = Lang.Label("Desconhecido");
                            smsIms.TelefoneContato = numero;
                        }
                        smsIms.ArquivoOrigem = arquivo.Name;
                        smsIms.Origem = "IMS Service";
                        cnt++;
                        lstsmsIms.Add(smsIms);
                    }
                }

                return lstsmsIms;
            }
            catch
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Builds one conversation per row of the DAL's conversation query. For each one it runs a
        /// second query on the same file, through GetMensagensContatoSMS, to fetch that
        /// conversation's messages. A null file throws a localized message, which the catch
        /// rethrows unchanged.
        /// </summary>
        public static List<SMSConversas> GetMensagensSMS(Dispositivo dispositivo, FileInfo arquivoSMS)
        {
            var lstMensagens = new List<SMSConversas>();
            try
            {
                if (arquivoSMS == null)
                    throw new Exception(Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
                var conn = new AndroidDAL(arquivoSMS);

                var cont = 1;
                foreach (DataRow linha in conn.GetMensagensSMS().Rows)
                {
                    var conversaSMS = new SMSConversas();
                    conversaSMS.Id = cont;
                    conversaSMS.TelefoneContato = Convert.ToString(linha["address"]);
                    // This lookup has no empty-string guard. An empty address is contained in
                    // every number, so it is linked to the first contact that has any number at
                    // all. Without a match, the address doubles as the name.
                    var contatoExplorador = dispositivo.Contatos
                        .FirstOrDefault(c => c.Numeros.Any(x => x.Numero.Contains(conversaSMS.TelefoneContato)))?.Nome;
                    conversaSMS.NomeContato = contatoExplorador ?? conversaSMS.TelefoneContato;
                    conversaSMS.Mensagens = GetMensagensContatoSMS(dispositivo, arquivoSMS, conversaSMS.TelefoneContato, conversaSMS.NomeContato);
                    // DataUltimaMensagem is the date of the last message in the list, in the order
                    // the message query returned them. It stays null when QuantidadeMensagens is
                    // zero.
                    conversaSMS.DataUltimaMensagem = conversaSMS.QuantidadeMensagens > 0 ? conversaSMS.Mensagens.LastOrDefault()?.DataMensagem : null;
                    conversaSMS.Origem = $"MMS-SMS";
                    lstMensagens.Add(conversaSMS);
                    cont++;
                }
            }
            catch
            {
                throw;
            }

            return lstMensagens;
        }

        /// <summary>
        /// Looks up a name for the phone through the DAL after removing every "+". A null phone
        /// throws before the try is reached. Empty results and DAL errors both become the
        /// Desconhecido label.
        /// </summary>
        private static string GetNomeContatoSMS(FileInfo arquivoBD, string telefone)
        {
            string nome = string.Empty;
            telefone = telefone.Replace("+", "");
            try
            {
                var conn = new AndroidDAL(arquivoBD);
                nome = conn.GetNomeContatoSMS(telefone);
            }
            catch
            {
                // ignored
            }

            if (string.IsNullOrEmpty(nome))
            {
                nome = Lang.Label("Desconhecido");
            }

            return nome;
        }

        /// <summary>
        /// Lists the messages of one conversation, filtered by the phone passed in, and stamps each
        /// with the caller's phone and name. Errors are swallowed and the messages read so far are
        /// returned, so a failing query yields a short or empty conversation rather than an
        /// exception.
        /// </summary>
        private static List<SMSMensagens> GetMensagensContatoSMS(Dispositivo dispositivo, FileInfo arquivoSMS, string Telefone, string nomeContato)
        {
            var lstMensagens = new List<SMSMensagens>();
            try
            {
                var conn = new AndroidDAL(arquivoSMS);
                // Ids restart at 1 for each conversation.
                var cont = 1;
                foreach (DataRow linha in conn.GetMensagensContatoSMS(Telefone).Rows)
                {
                    SMSMensagens mensagemSMS = new SMSMensagens();
                    mensagemSMS.Id = cont;
                    mensagemSMS.TelefoneContato = Telefone;
                    mensagemSMS.NomeContato = nomeContato;
                    mensagemSMS.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["data"]), 1970, 1000);
                    // Here type "1" maps to Recebida and any other value to Enviada, the reverse
                    // of how from_me and direction are read above.
                    mensagemSMS.EnviadaRecebida = Convert.ToString(linha["type"]) == "1" ? Lang.Label("Recebida") : Lang.Label("Enviada");
                    mensagemSMS.MensagemLida = Convert.ToString(linha["read"]) == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                    mensagemSMS.TextoMensagem = Convert.ToString(linha["body"]);
                    mensagemSMS.Origem = $"MMS-SMS";
                    lstMensagens.Add(mensagemSMS);
                    cont++;
                }
            }
            catch
            {
            }

            return lstMensagens;
        }

        /// <summary>
        /// Reads the DAL's sent-message rows and labels every row Enviada without checking any
        /// column. Unlike GetMensagensSMS, an empty address skips the contact lookup and leaves the
        /// name empty.
        /// </summary>
        public static List<SMSMensagens> GetMensangesSMSEnviadas(Dispositivo dispositivo, FileInfo arquivoSMS)
        {
            var lstMensagensEnv = new List<SMSMensagens>();
            try
            {
                if (arquivoSMS == null)
                    throw new Exception(Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));
                var conn = new AndroidDAL(arquivoSMS);

                var cont = 1;
                foreach (DataRow linha in conn.GetMensangesSMSEnviadas().Rows)
                {
                    SMSMensagens mensagemSMS = new SMSMensagens();
                    mensagemSMS.Id = cont;
                    mensagemSMS.TelefoneContato = Convert.ToString(linha["address"]);
                    var contatoExplorador = string.IsNullOrEmpty(mensagemSMS.TelefoneContato) ? null : dispositivo.Contatos
                        .FirstOrDefault(c => c.Numeros.Any(x => x.Numero.Contains(mensagemSMS.TelefoneContato)))?.Nome;
                    mensagemSMS.NomeContato = contatoExplorador ?? mensagemSMS.TelefoneContato;
                    mensagemSMS.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["data"]), 1970, 1000);
                    mensagemSMS.EnviadaRecebida = Lang.Label("Enviada");
                    mensagemSMS.MensagemLida = Convert.ToString(linha["read"]) == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                    mensagemSMS.TextoMensagem = Convert.ToString(linha["body"]);
                    mensagemSMS.Origem = $"MMS-SMS";
                    lstMensagensEnv.Add(mensagemSMS);
                    cont++;
                }

                return lstMensagensEnv;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetMensangesSMSEnviadas for the received-message query and labels every row
        /// Recebida.
        /// </summary>
        public static List<SMSMensagens> GetMensangesSMSRecebidas(Dispositivo dispositivo, FileInfo arquivoMensagens)
        {
            var lstMensagensRec = new List<SMSMensagens>();
            try
            {
                if (arquivoMensagens == null)
                    throw new Exception(Lang.Message("Arquivo_de_banco_de_dados_nao_localizado"));

                var conn = new AndroidDAL(arquivoMensagens);
                var cont = 1;
                foreach (DataRow linha in conn.GetMensangesSMSRecebidas().Rows)
                {
                    SMSMensagens mensagemSMS = new SMSMensagens();
                    mensagemSMS.Id = cont;
                    mensagemSMS.TelefoneContato = Convert.ToString(linha["address"]);
                    var contatoExplorador = string.IsNullOrEmpty(mensagemSMS.TelefoneContato) ? null : dispositivo.Contatos
                        .FirstOrDefault(c => c.Numeros.Any(x => x.Numero.Contains(mensagemSMS.TelefoneContato)))?.Nome;
                    mensagemSMS.NomeContato = contatoExplorador ?? mensagemSMS.TelefoneContato;
                    mensagemSMS.DataMensagem = IphoneBO.DataFromUnixEpoch(Convert.ToDouble(linha["data"]), 1970, 1000);
                    mensagemSMS.EnviadaRecebida = Lang.Label("Recebida");
                    mensagemSMS.MensagemLida = Convert.ToString(linha["read"]) == "1" ? Lang.Label("Sim") : Lang.Label("Nao");
                    mensagemSMS.TextoMensagem = Convert.ToString(linha["body"]);
                    mensagemSMS.Origem = $"MMS-SMS";
                    lstMensagensRec.Add(mensagemSMS);
                    cont++;
                }
                return lstMensagensRec;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the DAL's total message count for one file. Any exception, including one from
        /// the constructor, reaches the caller unchanged.
        /// </summary>
        public static int GetMensagensTodasContador(FileInfo arquivoBD)
        {
            try
            {
                var conn = new AndroidDAL(arquivoBD);
                return conn.GetMensagensTodasContador();
            }
            catch
            {
                throw;
            }
        }
    }
}
