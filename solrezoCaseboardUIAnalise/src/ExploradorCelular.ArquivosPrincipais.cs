/*
 * Sorts a flat list of extracted phone files into a two-level catalogue: the outer key names a
 * category such as "Contatos", "Chats" or "SMS", the inner key names a source within that
 * category, and each source maps to the files found for it. The device type picks one of two
 * independent branches, and any other value yields an empty dictionary. The iPhone branch mostly
 * takes the first file with one exact name per source, while the Android branch scans by exact
 * names, prefixes, suffixes and extensions and collects every distinct match. Matching looks only
 * at FileInfo.Name, so the folder a file came from plays no part, and one FileInfo can sit under
 * several categories at once.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Microsoft.VisualBasic;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExploradorCelular.xaml
    /// </summary>
    public partial class ExploradorCelular : ChromelessWindow
    {
        /// <summary>
        /// Builds the catalogue in one pass per source: each source runs its own query over the
        /// whole of listaArquivos, so the input is enumerated many times and is not changed. The
        /// result holds FileInfo objects from the input, not copies of the files. Category and
        /// source keys differ between the two branches: iPhone uses "GPS" and "Uber", while Android
        /// uses "Localizacao", "Dicionarios", "EMail", "Aplicativos", "Coockies" and
        /// "Autocompletar". Callers therefore have to check that a key exists before indexing. If
        /// tipo matches neither branch, the dictionary comes back empty.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<FileInfo>>> GetArquivosPrincipaisDispositivo(ObservableCollection<FileInfo> listaArquivos, DispositivosMoveis tipo)
        {
            // Each category key is added exactly once inside whichever branch runs. At most one
            // branch runs, because tipo cannot equal both values, so these Add calls never hit a
            // duplicate key.
            Dictionary<string, Dictionary<string, List<FileInfo>>> resultado = new Dictionary<string, Dictionary<string, List<FileInfo>>>();
            #region Apple
            // Most iPhone sources use FirstOrDefault with an exact, case-sensitive name. When no
            // file has that name, FirstOrDefault yields null, so the source key is still present
            // but its list holds a single null element. Consumers of these lists must allow for
            // that. Only the first file with a given name is used, even if the extraction holds
            // several copies.
            if (tipo == DispositivosMoveis.IPhone)
            {
                Dictionary<string, List<FileInfo>> novaListaContatos = new Dictionary<string, List<FileInfo>>();
                novaListaContatos.Add("Nativo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "AddressBook.sqlitedb") });
                novaListaContatos.Add("WhatsApp", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "ContactsV2.sqlite") });
                novaListaContatos.Add("WhatsAppProfissional", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Biz.sqlite") });
                novaListaContatos.Add("Snapchat", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "group.snapchat.picaboo.plist") });
                novaListaContatos.Add("Instagram", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "group.com.burbn.instagram.plist") });
                resultado.Add("Contatos", novaListaContatos);

                // "Dispositivo" always exists as a one-element list, holding null when
                // CallHistory.storedata is absent. "CallLog" is only created once a matching log
                // file is found.
                Dictionary<string, List<FileInfo>> novaListaLigacoes = new Dictionary<string, List<FileInfo>>();
                novaListaLigacoes.Add("Dispositivo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "CallHistory.storedata") });
                // MD5 hashes seen so far in this loop only. Files whose content hashes to the same
                // value are counted once, whatever their names.
                List<string> hashRegistrado = new List<string>();
                // The name is lowercased before the prefix test, but the extension comparison is
                // exact and includes the dot. So "Calls.1.log" matches, while "calls.1.LOG" does
                // not.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("calls.") && arq.Extension.Equals(".log")))
                {
                    // Hashes each candidate through HashHelper using its full path, so a file that
                    // is listed but cannot be read will surface here as whatever HashHelper does
                    // on failure.
                    string hashValue = HashHelper.GetHashArquivo(HashHelper.AlgoritmosHash.MD5, arquivo.FullName);
                    if (!hashRegistrado.Contains(hashValue))
                    {
                        hashRegistrado.Add(hashValue);
                        // The key is created lazily on the first file with an unseen hash. When
                        // nothing matches, "Ligacoes" has no "CallLog" entry at all rather than an
                        // empty list.
                        if (!novaListaLigacoes.ContainsKey("CallLog"))
                        {
                            novaListaLigacoes.Add("CallLog", new List<FileInfo>());
                        }
                        // A second filter on top of the hash check. Take two "calls.log" files of
                        // 300 bytes each with different hashes: the first passes both checks, and
                        // the second passes the hash check but is dropped here. A 400-byte copy
                        // would be kept.
                        if (!novaListaLigacoes["CallLog"].Any(arq => arq.Name.Equals(arquivo.Name) && arq.Length == arquivo.Length))
                        {
                            novaListaLigacoes["CallLog"].Add(arquivo);
                        }
                    }
                }
                resultado.Add("Ligacoes", novaListaLigacoes);

                // "WhatsApp" mixes a prefix scan with an exact-name lookup. The other chat sources
                // are single lookups that may hold null.
                Dictionary<string, List<FileInfo>> novaListaChats = new Dictionary<string, List<FileInfo>>();
                
                // Starts with every file whose name begins with "ChatStorage_" (case-sensitive),
                // in input order, possibly none.
                novaListaChats.Add("WhatsApp", new List<FileInfo>(listaArquivos.Where(arq => arq.Name.StartsWith("ChatStorage_"))));
                // Appends the first "ChatStorage.sqlite" after the prefixed files, so it is always
                // the last element. That element is null when the file is absent, even if prefixed
                // files were found.
                novaListaChats["WhatsApp"].Add(listaArquivos.FirstOrDefault(arq => arq.Name == "ChatStorage.sqlite"));
                novaListaChats.Add("Instagram", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "group.com.burbn.instagram.plist") });
                novaListaChats.Add("iMessage", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "sms.db") });
                novaListaChats.Add("TikTok", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "db.sqlite") });
                resultado.Add("Chats", novaListaChats);
                
                Dictionary<string, List<FileInfo>> novaListaSms = new Dictionary<string, List<FileInfo>>();
                novaListaSms.Add("Nativo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "sms.db") });
                resultado.Add("SMS", novaListaSms);

                // This iPhone category is "GPS", not "Localizacao". It reuses files that other
                // categories also reference: Calendar.sqlitedb, ChatStorage.sqlite, Biz.sqlite and
                // user.db.
                Dictionary<string, List<FileInfo>> novaListaLocalizacao = new Dictionary<string, List<FileInfo>>();
                novaListaLocalizacao.Add("Nativo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "locais.kml") });
                novaListaLocalizacao.Add("Nativo2", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "consolidated.db") });
                novaListaLocalizacao.Add("Calendario", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Calendar.sqlitedb") });
                novaListaLocalizacao.Add("WhatsApp", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "ChatStorage.sqlite") });
                novaListaLocalizacao.Add("WhatsAppBiz", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Biz.sqlite") });
                novaListaLocalizacao.Add("Waze", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "user.db") });
                novaListaLocalizacao.Add("AppleMaps", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "group.com.apple.Maps.plist") });
                resultado.Add("GPS", novaListaLocalizacao);

                Dictionary<string, List<FileInfo>> novaListaUber = new Dictionary<string, List<FileInfo>>();
                // Both tests run on the lowercased name, so "Database12.db" and "database.DB"
                // match. ToList always returns a list, possibly empty.
                List<FileInfo> dbUber = listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("database") && arq.Name.ToLower().EndsWith(".db")).ToList();
                if (dbUber != null)
                {
                    // Every matching file is appended with no duplicate check. The "Uber" key is
                    // created on the first one, so with no matches the inner dictionary stays
                    // empty.
                    foreach (FileInfo arquivo in dbUber)
                    {
                        if (!novaListaUber.ContainsKey("Uber"))
                        {
                            novaListaUber.Add("Uber", new List<FileInfo>() { arquivo });
                        }
                        else
                        {
                            novaListaUber["Uber"].Add(arquivo);
                        }
                    }
                }
                
                // Added even when empty, so "Uber" is always present in the iPhone result.
                resultado.Add("Uber", novaListaUber);

                // Three exact-name lookups, each a one-element list that may hold null.
                Dictionary<string, List<FileInfo>> novaListaBluetooth = new Dictionary<string, List<FileInfo>>();
                novaListaBluetooth.Add("Outros", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "com.apple.MobileBluetooth.ledevices.other.db") });
                novaListaBluetooth.Add("Pareados", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "com.apple.MobileBluetooth.ledevices.paired.db") });
                novaListaBluetooth.Add("PList", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "com.apple.MobileBluetooth.devices.plist") });
                resultado.Add("Bluetooth", novaListaBluetooth);

                Dictionary<string, List<FileInfo>> novaListaCalendario = new Dictionary<string, List<FileInfo>>();
                novaListaCalendario.Add("Dispositivo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Calendar.sqlitedb") });
                resultado.Add("Calendario", novaListaCalendario);

                // Single lookup, null element when "Recordings.db" is missing.
                Dictionary<string, List<FileInfo>> novaListaGravacoes = new Dictionary<string, List<FileInfo>>();
                novaListaGravacoes.Add("Dispositivo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Recordings.db") });
                resultado.Add("Gravacoes", novaListaGravacoes);

                // Two separate note stores under their own keys, each possibly a null element.
                Dictionary<string, List<FileInfo>> novaListaNotas = new Dictionary<string, List<FileInfo>>();
                novaListaNotas.Add("Dispositivo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "notes.sqlite") });
                novaListaNotas.Add("Store", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "NoteStore.sqlite") });
                resultado.Add("Notas", novaListaNotas);

                // Unlike the lookups above, this collects every copy of "com.apple.wifi.plist" and
                // never stores null. The "Dispositivo" key appears only if at least one copy
                // exists.
                Dictionary<string, List<FileInfo>> novaListaWireless = new Dictionary<string, List<FileInfo>>();
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "com.apple.wifi.plist"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    // Deduplicates by name plus length. Copies of 1,024 and 2,048 bytes are both
                    // kept, but a second 1,024-byte copy from another folder is skipped.
                    if (!novaListaWireless["Dispositivo"].Any(arq => arq.Name.Equals(arquivo.Name) && arq.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                resultado.Add("Wireless", novaListaWireless);

                // Three fixed Safari keys that may each hold a null element. The loop below then
                // adds one key per history file.
                Dictionary<string, List<FileInfo>> novaListaNavegacao = new Dictionary<string, List<FileInfo>>();
                novaListaNavegacao.Add("Safari_1", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "BrowserState.db") });
                novaListaNavegacao.Add("Safari_2", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "applicationState.db") });
                novaListaNavegacao.Add("Safari_3", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "TCC.db") });
                // Lowercased prefix test, so "History.db", "history.plist" and "HistoryIndex" all
                // match.
                List<FileInfo> listaArquivosSafari = listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("history")).ToList();
                if (listaArquivosSafari != null)
                {
                    foreach (FileInfo arquivo in listaArquivosSafari)
                    {
                        // Each file is keyed by its own Name, which excludes the folder. The
                        // matched names must therefore be distinct, or Dictionary.Add throws
                        // ArgumentException and the whole method fails.
                        novaListaNavegacao.Add(arquivo.Name,new List<FileInfo>() { arquivo });
                    }
                }
                
                resultado.Add("HistoricoNavegacao", novaListaNavegacao);

                Dictionary<string, List<FileInfo>> novaListaAtividade = new Dictionary<string, List<FileInfo>>();
                // Two exact-name lookups, each a one-element list that may hold null.
                novaListaAtividade.Add("Security", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "healthdb_secure.sqlite") });
                novaListaAtividade.Add("Health", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "healthdb.sqlite") });
                resultado.Add("Atividades", novaListaAtividade);

                Dictionary<string, List<FileInfo>> novaListaMapas = new Dictionary<string, List<FileInfo>>();
                novaListaMapas.Add("Maps", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "group.com.apple.Maps.plist") });
                novaListaMapas.Add("Maps1", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "com.apple.Maps.plist") });
                resultado.Add("Localizacoes", novaListaMapas);

                Dictionary<string, List<FileInfo>> novaListaItensPesquisados = new Dictionary<string, List<FileInfo>>();
                novaListaItensPesquisados.Add("Nativo", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "user.db") });
                resultado.Add("ItensPesquisados", novaListaItensPesquisados);

                Dictionary<string, List<FileInfo>> novaListaWeb = new Dictionary<string, List<FileInfo>>();
                // Matches the exact name "Login Data", including the space and without an
                // extension.
                novaListaWeb.Add("LoginData", new List<FileInfo>() { listaArquivos.FirstOrDefault(arq => arq.Name == "Login Data") });
                // Case-sensitive prefix "Accounts" and suffix ".sqlite", so "Accounts3.sqlite"
                // matches and "accounts.sqlite" does not.
                List<FileInfo> novaListaContasUsuario = listaArquivos.Where(arq => (arq.Name.StartsWith("Accounts") && arq.Name.EndsWith(".sqlite"))).ToList();
                if (novaListaContasUsuario != null)
                {
                    foreach (FileInfo arquivo in novaListaContasUsuario)
                    {
                        // Keyed by file name like the history files, so two matches with the same
                        // Name would make Add throw.
                        novaListaWeb.Add(arquivo.Name, new List<FileInfo>() { arquivo });
                    }
                }
                
                // The inner dictionary built as novaListaWeb is stored under "ContasUsuario".
                resultado.Add("ContasUsuario", novaListaWeb);
            }
            #endregion
            #region Android
            // Every Android source follows one pattern. It scans the whole list with a predicate,
            // creates the source key on the first match, and adds a file only if none with the
            // same Name and Length is already there. Source keys are therefore absent when nothing
            // matches, lists never hold null, and copies differing only by folder collapse. For
            // example, two "contacts2.db" of 8,192 bytes give one entry, while 8,192 and 16,384
            // give two. Categories are added even when empty.
            if (tipo == DispositivosMoveis.Android)
            {
                Dictionary<string, List<FileInfo>> novaListaContatos = new Dictionary<string, List<FileInfo>>();
                // "contacts2.db" and "bugle_db" both feed "Nativo" through the two loops. Their
                // names differ, so one never suppresses the other.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "contacts2.db"))
                {
                    if (!novaListaContatos.ContainsKey("Nativo"))
                    {
                        novaListaContatos["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Nativo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "bugle_db"))
                {
                    if (!novaListaContatos.ContainsKey("Nativo"))
                    {
                        novaListaContatos["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Nativo"].Add(arquivo);
                    }
                }
                // "wa.db" is compared lowercased. Otherwise any ".db" file whose lowercased name
                // starts with "wa_" matches: "WA_backup.db" qualifies, "wa_x.sqlite" does not.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.ToLower() == "wa.db") || (arq.Extension.ToLower() == ".db" && arq.Name.ToLower().StartsWith("wa_"))))
                {
                    if (!novaListaContatos.ContainsKey("WhatsApp"))
                    {
                        novaListaContatos["WhatsApp"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["WhatsApp"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["WhatsApp"].Add(arquivo);
                    }
                }
                // Case-sensitive suffix match on the whole name, including the extension.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.EndsWith("_usersBootstrapService.xml")))
                {
                    if (!novaListaContatos.ContainsKey("Instagram"))
                    {
                        novaListaContatos["Instagram"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Instagram"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Instagram"].Add(arquivo);
                    }
                }
                // Shares the "Instagram" key with the previous loop, so both suffix kinds end up
                // in one list.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.EndsWith("_BanyanCache.xml")))
                {
                    if (!novaListaContatos.ContainsKey("Instagram"))
                    {
                        novaListaContatos["Instagram"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Instagram"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Instagram"].Add(arquivo);
                    }
                }
                // The only source stored under "Dispositivo" in the contacts category.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "icingcorpora.db"))
                {
                    if (!novaListaContatos.ContainsKey("Dispositivo"))
                    {
                        novaListaContatos["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Dispositivo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Dispositivo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "cache4.db").OrderByDescending(arq => arq.Length))
                {
                    if (!novaListaContatos.ContainsKey("Telegram"))
                    {
                        novaListaContatos["Telegram"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Telegram"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Telegram"].Add(arquivo);
                    }
                }
                // Exact, case-sensitive match on "contacts_db2".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "contacts_db2"))
                {
                    if (!novaListaContatos.ContainsKey("Facebook"))
                    {
                        novaListaContatos["Facebook"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Facebook"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Facebook"].Add(arquivo);
                    }
                }
                // Contains, not equality, so "threads_db2" and any name with it inside, such as
                // "threads_db2-journal", match. The key here has a space, while the chats category
                // uses "Facebook_Messenger".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.Contains("threads_db2")))
                {
                    if (!novaListaContatos.ContainsKey("Facebook Messenger"))
                    {
                        novaListaContatos["Facebook Messenger"] = new List<FileInfo>();
                    }
                    if (!novaListaContatos["Facebook Messenger"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaContatos["Facebook Messenger"].Add(arquivo);
                    }
                }
                resultado.Add("Contatos", novaListaContatos);

                // Call sources. Some of the same files also feed "SMS/CallLog" further down.
                Dictionary<string, List<FileInfo>> novaListaLigacoes = new Dictionary<string, List<FileInfo>>();
                // "contacts2.db" and "calllog.db" both go into "Nativo", exactly as named.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "contacts2.db"))
                {
                    if (!novaListaLigacoes.ContainsKey("Nativo"))
                    {
                        novaListaLigacoes["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaLigacoes["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLigacoes["Nativo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "calllog.db"))
                {
                    if (!novaListaLigacoes.ContainsKey("Nativo"))
                    {
                        novaListaLigacoes["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaLigacoes["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLigacoes["Nativo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "logs.db"))
                {
                    if (!novaListaLigacoes.ContainsKey("LogTable"))
                    {
                        novaListaLigacoes["LogTable"] = new List<FileInfo>();
                    }
                    if (!novaListaLigacoes["LogTable"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLigacoes["LogTable"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "msgstore.db" || (arq.Name.ToLower().StartsWith("msgstore_") && arq.Extension.ToLower() == ".db")))
                {
                    if (!novaListaLigacoes.ContainsKey("WhatsApp"))
                    {
                        novaListaLigacoes["WhatsApp"] = new List<FileInfo>();
                    }
                    if (!novaListaLigacoes["WhatsApp"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLigacoes["WhatsApp"].Add(arquivo);
                    }
                }
                // Lowercased prefix "call_logs_db", skipping names that end in "journal":
                // "call_logs_db" and "call_logs_db2" are kept, "call_logs_db-journal" is dropped.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("call_logs_db") && !arq.Name.ToLower().EndsWith("journal")))
                {
                    if (!novaListaLigacoes.ContainsKey("Facebook"))
                    {
                        novaListaLigacoes["Facebook"] = new List<FileInfo>();
                    }
                    if (!novaListaLigacoes["Facebook"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLigacoes["Facebook"].Add(arquivo);
                    }
                }
                resultado.Add("Ligacoes", novaListaLigacoes);

                // Chat sources. These reuse file names already collected for contacts and calls,
                // so the same FileInfo objects appear in both places.
                Dictionary<string, List<FileInfo>> novaListaChats = new Dictionary<string, List<FileInfo>>();
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "msgstore.db" || (arq.Name.ToLower().StartsWith("msgstore_") && arq.Extension.ToLower() == ".db")))
                {
                    if (!novaListaChats.ContainsKey("WhatsApp"))
                    {
                        novaListaChats["WhatsApp"] = new List<FileInfo>();
                    }
                    if (!novaListaChats["WhatsApp"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaChats["WhatsApp"].Add(arquivo);
                    }
                }
                // Exact, case-sensitive match on "direct.db".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "direct.db"))
                {
                    if (!novaListaChats.ContainsKey("Instagram"))
                    {
                        novaListaChats["Instagram"] = new List<FileInfo>();
                    }
                    if (!novaListaChats["Instagram"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaChats["Instagram"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "threads_db2"))
                {
                    if (!novaListaChats.ContainsKey("Facebook_Messenger"))
                    {
                        novaListaChats["Facebook_Messenger"] = new List<FileInfo>();
                    }
                    if (!novaListaChats["Facebook_Messenger"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaChats["Facebook_Messenger"].Add(arquivo);
                    }
                }

                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "cache4.db").OrderByDescending(arq => arq.Length))
                {
                    if (!novaListaChats.ContainsKey("Telegram"))
                    {
                        novaListaChats["Telegram"] = new List<FileInfo>();
                    }
                    if (!novaListaChats["Telegram"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaChats["Telegram"].Add(arquivo);
                    }
                }
                // "Chats" is added even if none of the four sources matched.
                resultado.Add("Chats", novaListaChats);

                // "Nativo" merges three kinds of files: "mmssms.db", "bugle_db" and the
                // "message_content" databases. All three are compared on the lowercased name.
                Dictionary<string, List<FileInfo>> novaListaSms = new Dictionary<string, List<FileInfo>>();
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "mmssms.db"))
                {
                    if (!novaListaSms.ContainsKey("Nativo"))
                    {
                        novaListaSms["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["Nativo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "bugle_db"))
                {
                    if (!novaListaSms.ContainsKey("Nativo"))
                    {
                        novaListaSms["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["Nativo"].Add(arquivo);
                    }
                }
                // Accepts "message_content.db" or a ".db" file starting with "message_content_",
                // such as "message_content_2.db".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.ToLower() == "message_content.db") || (arq.Name.ToLower().StartsWith("message_content_") && arq.Extension.ToLower() == ".db")))
                {
                    if (!novaListaSms.ContainsKey("Nativo"))
                    {
                        novaListaSms["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["Nativo"].Add(arquivo);
                    }
                }
                // "CallLog" inside SMS collects "calllog.db", "logs.db" and "contacts2.db" across
                // the next three loops. All of them are also listed under "Ligacoes".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "calllog.db"))
                {
                    if (!novaListaSms.ContainsKey("CallLog"))
                    {
                        novaListaSms["CallLog"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["CallLog"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["CallLog"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "logs.db"))
                {
                    if (!novaListaSms.ContainsKey("CallLog"))
                    {
                        novaListaSms["CallLog"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["CallLog"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["CallLog"].Add(arquivo);
                    }
                }

                // "contacts2.db" is now referenced under "Contatos/Nativo", "Ligacoes/Nativo" and
                // "SMS/CallLog".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "contacts2.db"))
                {
                    if (!novaListaSms.ContainsKey("CallLog"))
                    {
                        novaListaSms["CallLog"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["CallLog"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["CallLog"].Add(arquivo);
                    }
                }
                // Same shape as the WhatsApp test: "rcsim.db" or a ".db" file starting with
                // "rcsim_", compared lowercased, stored under "IMS".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.ToLower() == "rcsim.db") || (arq.Name.ToLower().StartsWith("rcsim_") && arq.Extension.ToLower() == ".db")))
                {
                    if (!novaListaSms.ContainsKey("IMS"))
                    {
                        novaListaSms["IMS"] = new List<FileInfo>();
                    }
                    if (!novaListaSms["IMS"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaSms["IMS"].Add(arquivo);
                    }
                }
                resultado.Add("SMS", novaListaSms);

                Dictionary<string, List<FileInfo>> novaListaDicionarios = new Dictionary<string, List<FileInfo>>();
                // Exact name "user_dict.db", stored under "Usuario".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "user_dict.db"))
                {
                    if (!novaListaDicionarios.ContainsKey("Usuario"))
                    {
                        novaListaDicionarios["Usuario"] = new List<FileInfo>();
                    }
                    if (!novaListaDicionarios["Usuario"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaDicionarios["Usuario"].Add(arquivo);
                    }
                }
                resultado.Add("Dicionarios", novaListaDicionarios);

                Dictionary<string, List<FileInfo>> novaListaEmail = new Dictionary<string, List<FileInfo>>();
                // Requires a ".db" extension and a lowercased name starting with "mailstore", so
                // "mailstore.user.db" matches.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Extension.ToLower() == ".db" && arq.Name.ToLower().StartsWith("mailstore")))
                {
                    if (!novaListaEmail.ContainsKey("GMail"))
                    {
                        novaListaEmail["GMail"] = new List<FileInfo>();
                    }
                    if (!novaListaEmail["GMail"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaEmail["GMail"].Add(arquivo);
                    }
                }
                // Only a lowercased prefix test with no extension check. Any file starting with
                // "bigtopdatadb", whatever follows, joins the "GMail" list.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("bigtopdatadb")))
                {
                    if (!novaListaEmail.ContainsKey("GMail"))
                    {
                        novaListaEmail["GMail"] = new List<FileInfo>();
                    }
                    if (!novaListaEmail["GMail"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaEmail["GMail"].Add(arquivo);
                    }
                }
                resultado.Add("EMail", novaListaEmail);

                // No Android sources are searched for this category. The empty dictionary only
                // keeps the "Bluetooth" key present.
                Dictionary<string, List<FileInfo>> novaListaBluetooth = new Dictionary<string, List<FileInfo>>();
                resultado.Add("Bluetooth", novaListaBluetooth);

                Dictionary<string, List<FileInfo>> novaListaCalendario = new Dictionary<string, List<FileInfo>>();
                // Exact, case-sensitive "calendar.db", stored under "Google".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "calendar.db"))
                {
                    if (!novaListaCalendario.ContainsKey("Google"))
                    {
                        novaListaCalendario["Google"] = new List<FileInfo>();
                    }
                    if (!novaListaCalendario["Google"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaCalendario["Google"].Add(arquivo);
                    }
                }
                resultado.Add("Calendario", novaListaCalendario);

                Dictionary<string, List<FileInfo>> novaListaLocalizacao = new Dictionary<string, List<FileInfo>>();
                // Exact "gmm_storage.db", stored under "Google" in "Localizacao".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "gmm_storage.db"))
                {
                    if (!novaListaLocalizacao.ContainsKey("Google"))
                    {
                        novaListaLocalizacao["Google"] = new List<FileInfo>();
                    }
                    if (!novaListaLocalizacao["Google"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLocalizacao["Google"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Extension.ToLower() == ".db" && arq.Name.ToLower().StartsWith("msgstore")))
                {
                    if (!novaListaLocalizacao.ContainsKey("WhatsApp"))
                    {
                        novaListaLocalizacao["WhatsApp"] = new List<FileInfo>();
                    }
                    if (!novaListaLocalizacao["WhatsApp"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLocalizacao["WhatsApp"].Add(arquivo);
                    }
                }
                // "place_cache_db" is stored under the "Uber" source of this category. There is no
                // separate Uber category on Android.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "place_cache_db"))
                {
                    if (!novaListaLocalizacao.ContainsKey("Uber"))
                    {
                        novaListaLocalizacao["Uber"] = new List<FileInfo>();
                    }
                    if (!novaListaLocalizacao["Uber"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaLocalizacao["Uber"].Add(arquivo);
                    }
                }
                // The Android key is "Localizacao", while the iPhone branch uses "GPS".
                // "Localizacoes" below is a different, empty category.
                resultado.Add("Localizacao", novaListaLocalizacao);

                // "Gravacoes" and "Notas" are added with no sources on Android.
                Dictionary<string, List<FileInfo>> novaListaGravacoes = new Dictionary<string, List<FileInfo>>();
                resultado.Add("Gravacoes", novaListaGravacoes);

                Dictionary<string, List<FileInfo>> novaListaNotas = new Dictionary<string, List<FileInfo>>();
                resultado.Add("Notas", novaListaNotas);

                // "Dispositivo" merges five differently named files across the following loops,
                // each deduplicated by name and length.
                Dictionary<string, List<FileInfo>> novaListaWireless = new Dictionary<string, List<FileInfo>>();
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "wpa_supplicant.conf"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWireless["Dispositivo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                // Exact name "herrevad" with no extension.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "herrevad"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWireless["Dispositivo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                // Case-sensitive, so "wificonfigstore.xml" would not match.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "WifiConfigStore.xml"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWireless["Dispositivo"].Any(arq => arq.Name.Equals(arquivo.Name) && arq.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "wifigeofence.db"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWireless["Dispositivo"].Any(arq => arq.Name.Equals(arquivo.Name) && arq.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "iwc_dump.txt"))
                {
                    if (!novaListaWireless.ContainsKey("Dispositivo"))
                    {
                        novaListaWireless["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWireless["Dispositivo"].Any(arq => arq.Name.Equals(arquivo.Name) && arq.Length == arquivo.Length))
                    {
                        novaListaWireless["Dispositivo"].Add(arquivo);
                    }
                }
                resultado.Add("Wireless", novaListaWireless);

                // Browsing history sources, each with its own lazily created key.
                Dictionary<string, List<FileInfo>> novaListaNavegacao = new Dictionary<string, List<FileInfo>>();
                // Lowercased prefix "history", so "History", "History-journal" and "history_2" all
                // go under "Chrome".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower().StartsWith("history")))
                {
                    if (!novaListaNavegacao.ContainsKey("Chrome"))
                    {
                        novaListaNavegacao["Chrome"] = new List<FileInfo>();
                    }
                    if (!novaListaNavegacao["Chrome"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaNavegacao["Chrome"].Add(arquivo);
                    }
                }
                // Case-sensitive prefix, so "Top Sites" and "Top Sites-journal" match.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.StartsWith("Top Sites")))
                {
                    if (!novaListaNavegacao.ContainsKey("Nativo"))
                    {
                        novaListaNavegacao["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaNavegacao["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaNavegacao["Nativo"].Add(arquivo);
                    }
                }
                // && binds tighter than ||, so the test is: name equals "Favicons", or it starts
                // with "Favicons_", has no extension and is at most 11 characters long (the length
                // of "Favicons_00"). "Favicons_01" passes, "Favicons_100" (12 characters) fails,
                // and "Favicons_1.db" fails because it has an extension.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("Favicons")) || (arq.Name.StartsWith("Favicons_")) && string.IsNullOrEmpty(arq.Extension) && arq.Name.Length <= "Favicons_00".Length))
                {
                    if (!novaListaNavegacao.ContainsKey("Nativo"))
                    {
                        novaListaNavegacao["Nativo"] = new List<FileInfo>();
                    }
                    if (!novaListaNavegacao["Nativo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaNavegacao["Nativo"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("SyncData.sqlite3", StringComparison.CurrentCultureIgnoreCase))))
                {
                    if (!novaListaNavegacao.ContainsKey("Sincronizado"))
                    {
                        novaListaNavegacao["Sincronizado"] = new List<FileInfo>();
                    }
                    if (!novaListaNavegacao["Sincronizado"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaNavegacao["Sincronizado"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "browser2.db"))
                {
                    if (!novaListaNavegacao.ContainsKey("Samsung"))
                    {
                        novaListaNavegacao["Samsung"] = new List<FileInfo>();
                    }
                    if (!novaListaNavegacao["Samsung"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaNavegacao["Samsung"].Add(arquivo);
                    }
                }
                resultado.Add("HistoricoNavegacao", novaListaNavegacao);

                // "Atividades" and "Localizacoes" are added empty on Android.
                Dictionary<string, List<FileInfo>> novaListaAtividade = new Dictionary<string, List<FileInfo>>();
                resultado.Add("Atividades", novaListaAtividade);

                Dictionary<string, List<FileInfo>> novaListaMapas = new Dictionary<string, List<FileInfo>>();
                resultado.Add("Localizacoes", novaListaMapas);

                Dictionary<string, List<FileInfo>> novaListaItensPesquisados = new Dictionary<string, List<FileInfo>>();
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.Equals("History", StringComparison.CurrentCultureIgnoreCase) || arq.Name.StartsWith("History_")))
                {
                    if (!novaListaItensPesquisados.ContainsKey("Chrome"))
                    {
                        novaListaItensPesquisados["Chrome"] = new List<FileInfo>();
                    }
                    if (!novaListaItensPesquisados["Chrome"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaItensPesquisados["Chrome"].Add(arquivo);
                    }
                }
                // Shares the "Chrome" list with the History files. "SyncData.sqlite3" cannot
                // collide with them by name.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("syncData.sqlite3", StringComparison.CurrentCultureIgnoreCase))))
                {
                    if (!novaListaItensPesquisados.ContainsKey("Chrome"))
                    {
                        novaListaItensPesquisados["Chrome"] = new List<FileInfo>();
                    }
                    if (!novaListaItensPesquisados["Chrome"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaItensPesquisados["Chrome"].Add(arquivo);
                    }
                }
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("browser2.db", StringComparison.CurrentCultureIgnoreCase))))
                {
                    if (!novaListaItensPesquisados.ContainsKey("WebBrowser"))
                    {
                        novaListaItensPesquisados["WebBrowser"] = new List<FileInfo>();
                    }
                    if (!novaListaItensPesquisados["WebBrowser"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaItensPesquisados["WebBrowser"].Add(arquivo);
                    }
                }
                // "gmm_myplaces.db" in any case, stored under "Maps".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("gmm_myplaces.db", StringComparison.CurrentCultureIgnoreCase))))
                {
                    if (!novaListaItensPesquisados.ContainsKey("Maps"))
                    {
                        novaListaItensPesquisados["Maps"] = new List<FileInfo>();
                    }
                    if (!novaListaItensPesquisados["Maps"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaItensPesquisados["Maps"].Add(arquivo);
                    }
                }
                // "suggestions.db" in any case, or a ".db" file whose lowercased name starts with
                // "suggestions", such as "suggestions_2.db". Both go under "PlayStore".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => (arq.Name.Equals("suggestions.db", StringComparison.CurrentCultureIgnoreCase)) || (arq.Extension.Equals(".db", StringComparison.CurrentCultureIgnoreCase)  && arq.Name.ToLower().StartsWith("suggestions"))))
                {
                    if (!novaListaItensPesquisados.ContainsKey("PlayStore"))
                    {
                        novaListaItensPesquisados["PlayStore"] = new List<FileInfo>();
                    }
                    if (!novaListaItensPesquisados["PlayStore"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaItensPesquisados["PlayStore"].Add(arquivo);
                    }
                }
                resultado.Add("ItensPesquisados", novaListaItensPesquisados);

                Dictionary<string, List<FileInfo>> novaListaWeb = new Dictionary<string, List<FileInfo>>();
                // "accounts.db" compared lowercased, stored under "Dispositivo" in
                // "ContasUsuario".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "accounts.db"))
                {
                    if (!novaListaWeb.ContainsKey("Dispositivo"))
                    {
                        novaListaWeb["Dispositivo"] = new List<FileInfo>();
                    }
                    if (!novaListaWeb["Dispositivo"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaWeb["Dispositivo"].Add(arquivo);
                    }
                }
                // Lowercased exact match on "com.whatsapp_preferences.xml".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.ToLower() == "com.whatsapp_preferences.xml"))
                {
                    if (!novaListaWeb.ContainsKey("WhatsApp"))
                    {
                        novaListaWeb["WhatsApp"] = new List<FileInfo>();
                    }
                    if (!novaListaWeb["WhatsApp"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaWeb["WhatsApp"].Add(arquivo);
                    }
                }
                resultado.Add("ContasUsuario", novaListaWeb);

                Dictionary<string, List<FileInfo>> novaListaApp = new Dictionary<string, List<FileInfo>>();
                // Exact "localappstate.db", stored under "Instalados" in "Aplicativos".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "localappstate.db"))
                {
                    if (!novaListaApp.ContainsKey("Instalados"))
                    {
                        novaListaApp["Instalados"] = new List<FileInfo>();
                    }
                    if (!novaListaApp["Instalados"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaApp["Instalados"].Add(arquivo);
                    }
                }
                resultado.Add("Aplicativos", novaListaApp);

                Dictionary<string, List<FileInfo>> novaListaCoockies = new Dictionary<string, List<FileInfo>>();
                // Matches only a file named exactly "Coockies", spelled and cased as written.
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name == "Coockies"))
                {
                    if (!novaListaCoockies.ContainsKey("Web"))
                    {
                        novaListaCoockies["Web"] = new List<FileInfo>();
                    }
                    if (!novaListaCoockies["Web"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaCoockies["Web"].Add(arquivo);
                    }
                }
                resultado.Add("Coockies", novaListaCoockies);

                Dictionary<string, List<FileInfo>> novaListaAutocompletar = new Dictionary<string, List<FileInfo>>();
                // Case-sensitive prefix "Web Data", so "Web Data" and "Web Data-journal" both go
                // under "Web".
                foreach (FileInfo arquivo in listaArquivos.Where(arq => arq.Name.StartsWith("Web Data")))
                {
                    if (!novaListaAutocompletar.ContainsKey("Web"))
                    {
                        novaListaAutocompletar["Web"] = new List<FileInfo>();
                    }
                    if (!novaListaAutocompletar["Web"].Any(a => a.Name.Equals(arquivo.Name) && a.Length == arquivo.Length))
                    {
                        novaListaAutocompletar["Web"].Add(arquivo);
                    }
                }
                resultado.Add("Autocompletar", novaListaAutocompletar);
            }
            #endregion
            // Returns what the single matching branch built. For any other tipo no category is
            // added and the dictionary is empty.
            return resultado;
        }
    }
}
