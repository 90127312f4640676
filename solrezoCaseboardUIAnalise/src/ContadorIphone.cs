/*
 * Computes per-category item counts for an iPhone extraction held in a Dispositivo. Most counts
 * pick files out of its two-level ListaArquivosDados lookup (category, then source) and hand them
 * to IphoneBO counter methods. Most methods return 0 early when their category or source entry is
 * null or absent. They then either pass the first file of a source, sum a counter over every file
 * of a source, or flatten all sources of a category into one list. Contacts and image GPS metadata
 * are counted from Dispositivo's own collections instead. The methods share no state and can be
 * called in any order.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class ContadorIphone
    {
        #region LIGAÇÕES
        /// <summary>
        /// Returns 0 when the Ligacoes category is null or has no Dispositivo source. Otherwise
        /// only the first Dispositivo file is counted, and FirstOrDefault hands null to IphoneBO if
        /// that source list is empty.
        /// </summary>
        public static int GetContagemLigacoesTelefone(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Ligacoes"] == null)
                return 0;

            if (!dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("Dispositivo"))
                return 0;


            return IphoneBO.GetLigacoesDispositivoContador(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault());
        }

        /// <summary>
        /// Adds two totals: GetLigacoesWhatsAppCallLogContador summed over every CallLog file, and
        /// the WhatsApp count from the first Dispositivo file. Example: CallLog files yielding 3
        /// and 4, plus 10 from Dispositivo, give 17.
        /// </summary>
        public static int GetContagemLigacoesWhatsApp(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Ligacoes"] == null)
                return 0;

            // Stays 0 when there is no CallLog source, so only the Dispositivo part is returned.
            int contadorCallLog = 0;
            if (dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("CallLog"))
            {
                var listaCallLog = dispositivo.ListaArquivosDados["Ligacoes"]["CallLog"];

                foreach (var arq in listaCallLog)
                {
                    contadorCallLog +=IphoneBO.GetLigacoesWhatsAppCallLogContador(arq);
                }
            }

            return IphoneBO.GetLigacoesWhatsAppContador(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault())+ contadorCallLog;
        }

        public static int GetContagemLigacoesFaceTime(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Ligacoes"] == null)
                return 0;

            if (!dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("Dispositivo"))
                return 0;

            return IphoneBO.GetLigacoesFaceTimeContador(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault());
        }


        /// <summary>
        /// Uses the same guards and the same IphoneBO call as the Dispositivo part of
        /// GetContagemLigacoesWhatsApp, without adding the CallLog files.
        /// </summary>
        public static int GetContagemLigacoesWhatsAppAudio(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Ligacoes"] == null)
                return 0;

            if (!dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("Dispositivo"))
                return 0;

            return IphoneBO.GetLigacoesWhatsAppContador(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault());
        }
        #endregion
        #region CONTATOS

        /// <summary>
        /// Counts contacts whose Origem equals tipo with case-sensitive string equality. The Any
        /// check only short-circuits to 0; Count alone would also give 0 when nothing matches.
        /// </summary>
        public static int GetContagemContatos(Dispositivo dispositivo, string tipo)
        {
            if (dispositivo.Contatos.Any(x => x.Origem == tipo) == false)
                return 0;

            return dispositivo.Contatos.Count(x => x.Origem == tipo);
        }

        /// <summary>
        /// Sums the group count over every WhatsApp chat file, not just the first, so each file
        /// adds its own total.
        /// </summary>
        public static int GetContagemGruposDeConversaWhatsApp(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Chats"] == null)
                return 0;


            if (!dispositivo.ListaArquivosDados["Chats"].ContainsKey("WhatsApp"))
                return 0;


            int contagem = 0;
            foreach (var arq in dispositivo.ListaArquivosDados["Chats"]["WhatsApp"])
            {
                contagem += IphoneBO.GetGrupoDeConversasWhatsAppContador(arq);
            }
            return contagem;
        }


        /// <summary>
        /// Adds the received and sent counts, both read from the first Nativo SMS file; e.g. 12
        /// received and 5 sent return 17.
        /// </summary>
        public static int GetContagemSMSNativo(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["SMS"] == null)
                return 0;

            if (!dispositivo.ListaArquivosDados["SMS"].ContainsKey("Nativo"))
                return 0;


            int contador1 = IphoneBO.GetMensagensRecebidasContador(
                    dispositivo.ListaArquivosDados["SMS"]["Nativo"].FirstOrDefault()
                );

            return IphoneBO.GetMensagensEnviadasContador(
                dispositivo.ListaArquivosDados["SMS"]["Nativo"].FirstOrDefault()
                ) + contador1;

        }
        #endregion
        #region GPS
        /// <summary>
        /// Returns a 0-or-1 flag, not a count: 1 as soon as any metadata entry carries a GPS
        /// Latitude field.
        /// </summary>
        public static int GetContagemLocalizacaoImagens(Dispositivo dispositivo)
        {
            if (dispositivo.HashTableMetadados == null)
                return 0;

            if (dispositivo.HashTableMetadados.Count.Equals(0))
                return 0;


            // Hashtable entries are enumerated as DictionaryEntry, each value is taken as a
            // JObject, and Any stops at the first one holding a GPS Latitude key.
            bool exiteInfo = dispositivo.HashTableMetadados.OfType<DictionaryEntry>().Any(x => ((x.Value as Newtonsoft.Json.Linq.JObject)["GPS Latitude"] != null));
            if (!exiteInfo)
                return 0;

            return 1;


        }


        /// <summary>
        /// Sums counts from several sources of the GPS category plus every Uber file. The early 0
        /// is returned only when both categories are null.
        /// </summary>
        public static int GetContagemLocalizacaoGPS(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["GPS"] == null
                && dispositivo.ListaArquivosDados["Uber"] == null)
                return 0;

            int contador = 0;
            var listaGPS = dispositivo.ListaArquivosDados["GPS"];
            var listaUber = dispositivo.ListaArquivosDados["Uber"];

            // The first Nativo file feeds two counters. The first Calendario file of the GPS
            // category is counted in the same branch, so calendar locations are added only when a
            // Nativo source is present.
            if (listaGPS["Nativo"] != null)
            {
                contador += IphoneBO.GetLocalizacaoGPSContador(
                    listaGPS["Nativo"].FirstOrDefault()
                    );
                contador += IphoneBO.GetLocalizacaoGPSConsildatedContador(
                    listaGPS["Nativo"].FirstOrDefault()
                    );
                contador += IphoneBO.GetLocalizacaoGPSCalendarioContador(
                    listaGPS["Calendario"].FirstOrDefault()
                    );
            }

            if (listaGPS["AppleMaps"] != null)
            {
                contador += IphoneBO.GetLocalizacaoAppleMapsContador(
                    listaGPS["AppleMaps"].FirstOrDefault()
                    );
            }

            if (listaGPS["Waze"] != null)
            {
                contador += IphoneBO.GetLocalizacaoGPSWazeContador(
                    listaGPS["Waze"].FirstOrDefault()
                    );
            }

            // WhatsAppBiz and WhatsApp use different IphoneBO methods. Each is counted only when
            // its first file exists on disk (FileInfo.Exists), so a listed but missing file adds
            // nothing.
            if (listaGPS["WhatsApp"] != null
                || listaGPS["WhatsAppBiz"] != null)
            {
                if (listaGPS["WhatsAppBiz"]?.FirstOrDefault()?.Exists == true)
                {
                contador += IphoneBO.GetLocalizacaoGPSWhatsAppContador(
                    listaGPS["WhatsAppBiz"].FirstOrDefault()
                    );

                }
                if (listaGPS["WhatsApp"]?.FirstOrDefault()?.Exists == true)
                {
                contador += IphoneBO.GetLocalizacaoGPSWhatsAppChatContador(
                    listaGPS["WhatsApp"].FirstOrDefault()
                    );
                }
            }

            // All Uber sources are flattened into one list so the counter receives every file at
            // once; e.g. two sources holding 2 and 1 files pass 3 files.
            if (listaUber != null)
            {
                List<FileInfo> listaArquivos = new List<FileInfo>();
                foreach( var arq in listaUber.Values)
                {
                    listaArquivos.AddRange(arq);
                }
                contador += IphoneBO.GetLocalizacaoGPSUberContador(listaArquivos);
            }

            return contador;
        }

        #endregion

        #region AGENDA
        /// <summary>
        /// Only the first file of the Dispositivo calendar source is counted.
        /// </summary>
        public static int GetContagemCalendarios(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Calendario"] == null)
                return 0;

            if (dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"] == null)
                return 0;

            return IphoneBO.GetCalendarioQuantidade(
                dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"].FirstOrDefault()
                );

        }

        #endregion

        #region GRAVAÇÕES
        /// <summary>
        /// Only the first file of the Dispositivo recordings source is counted.
        /// </summary>
        public static int GetContagemGravacoes(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Gravacoes"] == null)
                return 0;

            if (dispositivo.ListaArquivosDados["Gravacoes"]["Dispositivo"] == null)
                return 0;

            return IphoneBO.GetGravacoesQuantidade(
                dispositivo.ListaArquivosDados["Gravacoes"]["Dispositivo"].FirstOrDefault()
                );

        }

        #endregion
        #region MENSAGENS
        /// <summary>
        /// Besides the first Instagram chat file, the device's full ListaArquivos is also passed to
        /// the counter.
        /// </summary>
        public static int GetContagemMensagensInstagram(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Chats"] == null)
                return 0;

            var instagramLista = dispositivo.ListaArquivosDados["Chats"];

            if (instagramLista["Instagram"] == null)
                return 0;

            return IphoneBO.GetConversasInstagramContador(dispositivo.ListaArquivos,
                instagramLista["Instagram"].FirstOrDefault()
                );

        }
        /// <summary>
        /// Sums conversation counts over every WhatsApp file of the Chats category, so each file
        /// adds its own count.
        /// </summary>
        internal static int GetContagemMensagensWhatsApp(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Chats"] == null)
                return 0;

            var instagramLista = dispositivo.ListaArquivosDados["Chats"];

            if (instagramLista["WhatsApp"] == null)
                return 0;

            int contador = 0;
            foreach( var arq in instagramLista["WhatsApp"])
            {
                contador += IphoneBO.GetConversasWhatsAppContador(arq);
            }
            return contador;
        }
        #endregion
        #region HISTORICO NAVEGACAO
        /// <summary>
        /// The Chrome, Opera Mini and Safari methods each build the same flattened list of every
        /// HistoricoNavegacao file across all sources and differ only in the IphoneBO counter they
        /// call.
        /// </summary>
        public static int GetHistoricoChrome(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"] == null)
                return 0;

            List<FileInfo> listaArquivos = new List<FileInfo>();
            foreach (var arq in dispositivo.ListaArquivosDados["HistoricoNavegacao"].Values)
            {
                listaArquivos.AddRange(arq);
            }
            return IphoneBO.GetHistoricoChromeContador(listaArquivos);

        }

        public static int GetHistoricoOperaMini(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"] == null)
                return 0;

            List<FileInfo> listaArquivos = new List<FileInfo>();
            foreach (var arq in dispositivo.ListaArquivosDados["HistoricoNavegacao"].Values)
            {
                listaArquivos.AddRange(arq);
            }
            return IphoneBO.GetHistoricoOperaMiniContador(listaArquivos);

        }
        public static int GetHistoricoSafari(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"] == null)
                return 0;

            List<FileInfo> listaArquivos = new List<FileInfo>();
            foreach (var arq in dispositivo.ListaArquivosDados["HistoricoNavegacao"].Values)
            {
                listaArquivos.AddRange(arq);
            }
            return IphoneBO.GetHistoricoSafariContador(listaArquivos);

        }

        #endregion

        #region ITENS PESQUISADOS

        /// <summary>
        /// The three browser cases take every device file whose lower-cased name starts with
        /// history, so History.db and HISTORY both match. Any other dados value falls through to
        /// the first Nativo file of ItensPesquisados. The method returns 0 when that source is null
        /// or holds no file.
        /// </summary>
        public static int GetContagemItensPesquisados(Dispositivo dispositivo, DadosCelular dados)
        {
            var listaArqHistory = dispositivo.ListaArquivos.Where(arq => arq.Name.ToLower().StartsWith("history")).ToList();

            if (dados == DadosCelular.ItensPesquisadosGoogle)
                return IphoneBO.GetItensPesquisadosChromeContador(listaArqHistory);

            if (dados == DadosCelular.ItensPesquisadosSafari)
                return IphoneBO.GetItensPesquisadosSafariContador(listaArqHistory);

            if (dados == DadosCelular.ItensPesquisadosOperaMini)
                return IphoneBO.GetItensPesquisadosOperaMiniContador(listaArqHistory);

            if (dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"] != null)
            { 
            var arq = dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"].FirstOrDefault();

                if (arq != null)
                {
                    return IphoneBO.GetItensPesquisadosNativoContador(arq);
                }
            }

            return 0;
        }
        #endregion

        #region REDES WIRELESS

        /// <summary>
        /// redesWireless is reassigned from the first Dispositivo file on every iteration, so the
        /// result is the size of the list read from that first file. It stays 0 when the source
        /// list is empty and the loop never runs.
        /// </summary>
        public static int GetContagemRedesWireless(Dispositivo dispositivo)
        {
            if (dispositivo.ListaArquivosDados["Wireless"].ContainsKey("Dispositivo") == false)
                return 0;


            List<RedeWireless> redesWireless = new List<RedeWireless>();
            foreach (var arq in dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"])
            {
                redesWireless = IphoneBO.GetRedesWireless(dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"].FirstOrDefault());
            }
            return redesWireless.Count;
        }

        #endregion

        #region ATIVIDADES

        /// <summary>
        /// Only the first file of the Security source of the Atividades category is counted.
        /// </summary>
        public static int GetContadorAtividades(Dispositivo dispositivo)
        {
            var contadorAtividades = dispositivo.ListaArquivosDados["Atividades"];

            if (contadorAtividades["Security"] == null)
                return 0;

            return IphoneBO.GetAtividadesContador(
                contadorAtividades["Security"].FirstOrDefault()
                );

        }


        #endregion



        /// <summary>
        /// Adds the counts from the first Dispositivo notes file and the first Store file. The
        /// early 0 is taken only when both sources are null.
        /// </summary>
        public static int GetContagemNotas(Dispositivo dispositivo)
        {
            int contador = 0;
            var Notas = dispositivo.ListaArquivosDados["Notas"];
            if (Notas["Dispositivo"] == null
                && Notas["Store"] == null)
                return 0;

            contador += IphoneBO.GetNotasQuantidade(
                Notas["Dispositivo"].FirstOrDefault()
                );

            contador += IphoneBO.GetNotasStoreQuantidade(
                Notas["Store"].FirstOrDefault()
                );

            return contador;
        }

        /// <summary>
        /// Flattens every source of ContasUsuario into one list, as the Uber and browsing-history
        /// counts do, and returns the counter's result for that list.
        /// </summary>
        public static int GetContagemContasDoUsuario(Dispositivo dispositivo)
        {
            var listaContasUsuario = dispositivo.ListaArquivosDados["ContasUsuario"];

            if (listaContasUsuario == null)
                return 0;

            List<FileInfo> listaArquivos = new List<FileInfo>();

            foreach (var arq in listaContasUsuario.Values)
            {
                listaArquivos.AddRange(arq);
            }
            return IphoneBO.GetContasUsuarioContador(listaArquivos);

        }
    }
}
