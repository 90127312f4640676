/*
 * Builds the tree of analysed Android data for one device from two inputs: the file lists already
 * grouped by category and source in dispositivo.ListaArquivosDados, and the contacts already
 * loaded in dispositivo.Contatos. CarregarDadosFileSystem walks a fixed series of categories and,
 * for each source, asks AndroidBO for a count. In most sections it adds a child node carrying that
 * count and a double-click handler only when the count is positive. Category containers collect
 * their children and are attached to tviDadosAnalisados only when their summed total is positive.
 * While building the tree, it records in dispositivo.ItensDisponiveis which DadosCelular kinds
 * were found, checking with Any so that a kind already present is not added again.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.XPath;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        /// <summary>
        /// Appends nodes to tviDadosAnalisados in the order of the regions below, so that order is
        /// the order the user sees. Every lookup of a category name in ListaArquivosDados uses the
        /// Dictionary indexer, which throws KeyNotFoundException when the key is missing, so the
        /// caller must provide every category key read here. Some sections catch exceptions and
        /// show the message, two swallow them, and the rest let them reach the caller. An exception
        /// that escapes stops all later sections but leaves the nodes already added in place.
        /// </summary>
        private static void CarregarDadosFileSystem(EventoRequesicao eventoRequest, Dispositivo dispositivo, TreeViewItem tviDadosAnalisados)
        {
            // totalGeral sums every contact source shown, Google included, while
            // totalContatosGeral skips Google. For example, with 10 Google, 5 device and 3
            // Instagram contacts, the category header reads (18) (8 ...).
            int totalGeral = 0;
            int totalContatosGeral = 0;

            #region Contatos

            // Container for the contact sources. It is filled first and is given a header and
            // attached only at the end of the region, when totalGeral is positive.
            TreeViewItem tviContatos = new TreeViewItem();
            // Reading this entry requires the Contatos key in ListaArquivosDados. A missing key
            // throws here, before any contact node exists.
            Dictionary<string, List<FileInfo>> arquivosContatos = dispositivo.ListaArquivosDados["Contatos"];

            // Origem holds label text, so each source is matched by comparing against Lang.Label
            // of the same key that produced it. The Any test, the Count and the Sum each enumerate
            // Contatos again, calling Lang.Label for every contact.
            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Google")))
            {
                // Counts the contacts while the next line sums their phone numbers. For example,
                // two Google contacts with 3 and 1 numbers give the header Google (2) (4 ...).
                int qtdContatosGoogle = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Google"));
                int qtdContatosGoogleTelefones = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Google")).Sum(x => x.Numeros.Count);

                if (qtdContatosGoogle > 0)
                {
                    // Google contacts add to totalGeral only, not to totalContatosGeral.
                    totalGeral += qtdContatosGoogle;

                    TreeViewItem tviContatosGoogle = new TreeViewItem();
                    tviContatosGoogle.Header = new UCTreeViewItemEXC($"{Lang.Label("Google")} ({qtdContatosGoogle}) ({qtdContatosGoogleTelefones} {Lang.Label("Numeros")})", "Ico_ContatosDispositivo");
                    // The lambda captures eventoRequest and dispositivo, so a later double-click
                    // opens the same device's data. Google contacts are wired to the
                    // tviContatosNativo handler.
                    tviContatosGoogle.MouseDoubleClick += (s, e) => { tviContatosNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosGoogle);

                    // This adds DadosCelular.ContatosNativo, a different flag from the
                    // DadosCelular.ContatosTelefone added for device contacts below.
                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosNativo))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosNativo);
                    }
                }
            }

            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Dispositivo")))
            {
                int qtdContatosDispositivo = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Dispositivo"));
                // Sums the phone numbers of the device contacts, like the Google branch.
                int qtdContatosNovoNativo = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Dispositivo")).Sum(x => x.Numeros.Count);

                if (qtdContatosDispositivo > 0)
                {
                    // Device contacts add to both totals, unlike the Google branch above.
                    totalGeral += qtdContatosDispositivo;
                    totalContatosGeral += qtdContatosDispositivo;

                    TreeViewItem tviContatosDispositivo = new TreeViewItem();
                    tviContatosDispositivo.Header = new UCTreeViewItemEXC($"{Lang.Label("Dispositivo")} ({qtdContatosDispositivo}) ({qtdContatosNovoNativo} {Lang.Label("Numeros")})", "Ico_ContatosDispositivo");
                    // Device contacts have their own handler, and the next lines set the
                    // ContatosTelefone flag.
                    tviContatosDispositivo.MouseDoubleClick += (s, e) => { tviContatosDispositivo_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosDispositivo);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelefone))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
                    }
                }
            }

            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("WhatsApp")))
            {
                // Keeps only the WhatsApp contacts whose ArquivoOrigem contains "wa" and groups
                // them by that file name. GroupBy yields the groups in the order each file first
                // appears in Contatos, and that order decides the numbering below.
                IEnumerable<IGrouping<string, ContatoExplorador>> Agrupar = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp") && (x.ArquivoOrigem.Contains("wa"))).GroupBy(x => x.ArquivoOrigem);
                // contador is the position of the current group. It picks the companion backup
                // name: 0 maps to msgstore.db, 1 to msgstore_1.db, 2 to msgstore_2.db, and so on.
                int contador = 0;

                foreach (IGrouping<string, ContatoExplorador> rec in Agrupar)
                {
                    List<ContatoExplorador> TempIgaarList;

                    if (contador == 0)
                    {
                        // For the first group, the WhatsApp contacts whose ArquivoOrigem is
                        // exactly msgstore.db are added to the group's own count.
                        TempIgaarList = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp") && x.ArquivoOrigem == "msgstore.db").ToList();
                    }
                    else
                    {
                        // Later groups pair with msgstore_N.db by position. For example, the third
                        // group (contador 2) looks for contacts taken from msgstore_2.db; if none
                        // exist, the list is empty and adds zero.
                        TempIgaarList = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp") && x.ArquivoOrigem == $"msgstore_{contador}.db").ToList();
                    }
                    
                    // No msgstore file name contains "wa", so the group and the msgstore list are
                    // disjoint and no contact is counted twice. For example, a group of 40 plus 12
                    // contacts from msgstore.db gives 52, which goes into both totals.
                    int qtdContatosWhatsApp = rec.Count() + TempIgaarList.Count;

                    if (qtdContatosWhatsApp > 0)
                    {
                        totalGeral += qtdContatosWhatsApp;
                        totalContatosGeral += qtdContatosWhatsApp;

                        TreeViewItem tviContatosWhatsApp = new TreeViewItem();

                        // The first node is labelled plainly, as in WhatsApp (52). Later ones
                        // carry the position suffix, as in WhatsApp_1 (30), so nodes from several
                        // files can be told apart.
                        if (contador == 0)
                        {
                            tviContatosWhatsApp.Header = new UCTreeViewItemEXC($"{(Lang.Label("WhatsApp"))} ({qtdContatosWhatsApp})", "Ico_ContatosWhatsApp");
                        }
                        else
                        {
                            tviContatosWhatsApp.Header = new UCTreeViewItemEXC($"{(Lang.Label("WhatsApp"))}_{contador} ({qtdContatosWhatsApp})", "Ico_ContatosWhatsApp");
                        }

                        // Every WhatsApp node gets the same handler with only eventoRequest and
                        // dispositivo, so the handler is not told which group or backup was
                        // clicked.
                        tviContatosWhatsApp.MouseDoubleClick += (s, e) => { tviContatosWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        tviContatos.Items.Add(tviContatosWhatsApp);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosWhatsApp))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
                        }
                    }

                    // Incremented for every group, so the label suffix and the msgstore_N lookup
                    // follow group position.
                    ++contador;
                }
            }

            // Instagram, Facebook, Messenger and Telegram follow one pattern: a contact count with
            // no phone-number sum, added to both totals, a node with its own handler, and its own
            // availability flag.
            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Instagram")))
            {
                int qtdContatosInstagram = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Instagram"));

                if (qtdContatosInstagram > 0)
                {
                    totalGeral += qtdContatosInstagram;
                    totalContatosGeral += qtdContatosInstagram;

                    TreeViewItem tviContatosInstagram = new TreeViewItem();
                    tviContatosInstagram.Header = new UCTreeViewItemEXC($"{Lang.Label("Instagram")} ({qtdContatosInstagram})", "Ico_ContatosInstagram");
                    tviContatosInstagram.MouseDoubleClick += (s, e) => { tviContatosInstagram_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosInstagram);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosInstagram))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosInstagram);
                    }
                }
            }

            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Facebook")))
            {
                int qtdContatosFacebook = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Facebook"));

                if (qtdContatosFacebook > 0)
                {
                    totalGeral += qtdContatosFacebook;
                    totalContatosGeral += qtdContatosFacebook;

                    TreeViewItem tviContatosFacebook = new TreeViewItem();
                    tviContatosFacebook.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook")} ({qtdContatosFacebook})", "Ico_ContatosFacebook");
                    tviContatosFacebook.MouseDoubleClick += (s, e) => { tviContatosFacebook_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosFacebook);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosFacebook))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosFacebook);
                    }
                }
            }

            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Facebook_Messenger")))
            {
                int qtdContatosFacebookMessenger = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Facebook_Messenger"));

                if (qtdContatosFacebookMessenger > 0)
                {
                    totalGeral += qtdContatosFacebookMessenger;
                    totalContatosGeral += qtdContatosFacebookMessenger;

                    TreeViewItem tviContatosFacebookMessenger = new TreeViewItem();
                    // Messenger reuses the Facebook icon but keeps its own handler and its own
                    // ContatosFacebookMessenger flag.
                    tviContatosFacebookMessenger.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook_Messenger")} ({qtdContatosFacebookMessenger})", "Ico_ContatosFacebook");
                    tviContatosFacebookMessenger.MouseDoubleClick += (s, e) => { tviContatosFacebookMessenger_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosFacebookMessenger);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosFacebookMessenger))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosFacebookMessenger);
                    }
                }
            }

            if (dispositivo.Contatos.Any(x => x.Origem == Lang.Label("Telegram")))
            {
                int qtdContatosTelegram = dispositivo.Contatos.Count(x => x.Origem == Lang.Label("Telegram"));

                if (qtdContatosTelegram > 0)
                {
                    totalGeral += qtdContatosTelegram;
                    totalContatosGeral += qtdContatosTelegram;

                    TreeViewItem tviContatosTelegram = new TreeViewItem();
                    tviContatosTelegram.Header = new UCTreeViewItemEXC($"{Lang.Label("Telegram")} ({qtdContatosTelegram})", "Ico_ContatosTelegram");
                    tviContatosTelegram.MouseDoubleClick += (s, e) => { tviContatosTelegram_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviContatos.Items.Add(tviContatosTelegram);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelegram))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelegram);
                    }
                }
            }

            // Attached after every source has run, so the header carries the final sums. When no
            // source had contacts, the empty container is dropped.
            if (totalGeral > 0)
            {
                tviContatos.Header = new UCTreeViewItemEXC($"{Lang.Label("Contatos")} ({totalGeral}) ({totalContatosGeral} {Lang.Label("Numeros")})", "Ico_Contatos");
                tviDadosAnalisados.Items.Add(tviContatos);
            }

            #endregion

            #region Ligacoes

            // Call sources are counted independently into totalLigacoes. Each database read sits
            // in its own try, so one unreadable source does not stop the others.
            int totalLigacoes = 0;
            TreeViewItem tviLigacoes = new TreeViewItem();
            Dictionary<string, List<FileInfo>> arquivosLigacoes = dispositivo.ListaArquivosDados["Ligacoes"];

            // .Nativo
            if (arquivosLigacoes.ContainsKey("Nativo"))
            {
                // Nativo sums two databases, contacts2.db and calllog.db, picked from the Nativo
                // list by exact name. For example, 30 calls in the first and 70 in the second give
                // one Telefone node showing 100.
                int qtdLigacoes = 0;

                // Because each database has its own try, a failure reading contacts2.db is
                // discarded and calllog.db is still counted. The failing part simply contributes
                // zero.
                try
                {
                    // FirstOrDefault returns null when no file has that name, and the null check
                    // turns that into no contribution.
                    FileInfo arquivoContacts = arquivosLigacoes["Nativo"].FirstOrDefault(arq => arq.Name == "contacts2.db");
                    if (arquivoContacts != null)
                    {
                        qtdLigacoes += AndroidBO.GetLigacoesTelefoneContador(arquivoContacts);
                    }
                }
                catch (Exception) { /* Ignora erros ao ler o banco de dados de contatos */ }

                try
                {
                    // Matched by exact name within the same Nativo list. Any other file in that
                    // list is not read.
                    FileInfo arquivoCallLog = arquivosLigacoes["Nativo"].FirstOrDefault(arq => arq.Name == "calllog.db");
                    if (arquivoCallLog != null)
                    {
                        qtdLigacoes += AndroidBO.GetLigacoesTelefoneCallLogContado(arquivoCallLog);
                    }
                }
                catch (Exception) { /* Ignora erros ao ler o banco de log de chamadas */ }

                // One node for both databases together, and only when their combined count is
                // positive.
                if (qtdLigacoes > 0)
                {
                    totalLigacoes += qtdLigacoes;
                    TreeViewItem tviLigacoesTelefone = new TreeViewItem();
                    tviLigacoesTelefone.MouseDoubleClick += (s, e) => { TviLigacoesTelefone_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviLigacoesTelefone.Header = new UCTreeViewItemEXC($"{Lang.Label("Telefone")} ({qtdLigacoes})", "Ico_RegistroLigacoesDispositivo");
                    tviLigacoes.Items.Add(tviLigacoesTelefone);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesTelefone))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesTelefone);
                    }
                }
            }

            // .LogTable
            if (arquivosLigacoes.ContainsKey("LogTable"))
            {
                int qtdLigacoes = 0;

                try
                {
                    // Only the first LogTable file is read, and later files in that list are not
                    // counted. An empty list yields null, which the check skips.
                    FileInfo arquivoDb = arquivosLigacoes["LogTable"].FirstOrDefault();
                    if (arquivoDb != null)
                    {
                        qtdLigacoes += AndroidBO.GetLigacoesLogTableContador(arquivoDb);
                    }
                }
                catch (Exception) { }

                if (qtdLigacoes > 0)
                {
                    totalLigacoes += qtdLigacoes;
                    TreeViewItem tviLigacoesLogTable = new TreeViewItem();
                    tviLigacoesLogTable.MouseDoubleClick += (s, e) => { TviLigacoesLogTable_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviLigacoesLogTable.Header = new UCTreeViewItemEXC($"{Lang.Label("Tabela_de_Log")} ({qtdLigacoes})", "Ico_RegistroLigacoesDispositivo");
                    tviLigacoes.Items.Add(tviLigacoesLogTable);

                    // LogTable sets the same LigacoesTelefone flag as Nativo, so both sources map
                    // to one available kind.
                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesTelefone))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesTelefone);
                    }
                }
            }

            // .WhatsApp
            if (arquivosLigacoes.ContainsKey("WhatsApp"))
            {
                int qtdLigacoes = 0;

                try
                {
                    // Each WhatsApp database gets its own node. qtdLigacoes is reassigned for
                    // every file, while totalLigacoes accumulates. The try encloses the whole
                    // loop, so an exception from one file ends the loop: later files get no node,
                    // earlier nodes stay, and the message is shown.
                    foreach(var arquivo in arquivosLigacoes["WhatsApp"])
                    {
                        qtdLigacoes = AndroidBO.GetLigacoesWhatsAppContador(arquivo);

                        if (qtdLigacoes > 0)
                        {
                            totalLigacoes += qtdLigacoes;
                            TreeViewItem tviLigacoeWhatsApp = new TreeViewItem();
                            // The foreach variable is fresh for each iteration, so each node's
                            // handler receives its own database file.
                            tviLigacoeWhatsApp.MouseDoubleClick += (s, e) => { TviLigacoeWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivo); };
                            // Nodes from several databases carry the same WhatsApp label and
                            // differ only by count.
                            tviLigacoeWhatsApp.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({qtdLigacoes})", "Ico_RegistroLigacoesWhatsApp");
                            tviLigacoes.Items.Add(tviLigacoeWhatsApp);

                            if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesWhatsApp))
                            {
                                dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .Facebook
            if (arquivosLigacoes.ContainsKey("Facebook"))
            {
                int qtdLigacoes = 0;

                try
                {
                    // All Facebook files are handed to the counter together and produce at most
                    // one node.
                    qtdLigacoes = AndroidBO.GetLigacoesFacebookContador(arquivosLigacoes["Facebook"]);

                    if (qtdLigacoes > 0)
                    {
                        totalLigacoes += qtdLigacoes;
                        TreeViewItem tviLigacoeFacebook = new TreeViewItem();
                        // The handler looks up arquivosLigacoes["Facebook"] when it is clicked, so
                        // it receives whatever list that dictionary holds at that moment.
                        tviLigacoeFacebook.MouseDoubleClick += (s, e) => { TviLigacoeFacebook_MouseDoubleClick(s, e, eventoRequest, arquivosLigacoes["Facebook"], dispositivo); };
                        tviLigacoeFacebook.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook")} ({qtdLigacoes})", "Ico_RegistroLigacoesMessenger");
                        tviLigacoes.Items.Add(tviLigacoeFacebook);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesFacebook))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesFacebook);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // The call container is attached only when some source contributed a positive count.
            if (totalLigacoes > 0)
            {
                tviLigacoes.Header = new UCTreeViewItemEXC($"{Lang.Label("Registro_de_Ligacoes")} ({totalLigacoes})", "Ico_RegistroLigacoes");
                tviDadosAnalisados.Items.Add(tviLigacoes);
            }

            #endregion

            #region SMS

            // SMS sources follow the call pattern. Each has its own try that shows the exception
            // message and then continues with the next source.
            int totalSMS = 0;
            TreeViewItem tviSMS = new TreeViewItem();
            Dictionary<string, List<FileInfo>> arquivosSMS = dispositivo.ListaArquivosDados["SMS"];

            // .Nativo
            if (arquivosSMS.ContainsKey("Nativo"))
            {
                int qtdSMS = 0;

                try
                {
                    // The whole Nativo file list is passed to the counter and produces at most one
                    // node.
                    qtdSMS = AndroidBO.GetSMSNativoContador(arquivosSMS["Nativo"]);

                    if (qtdSMS > 0)
                    {
                        totalSMS += qtdSMS;
                        TreeViewItem tviSMSNativas = new TreeViewItem();
                        tviSMSNativas.MouseDoubleClick += (s, e) => { TviSMSNativas_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        tviSMSNativas.Header = new UCTreeViewItemEXC($"{Lang.Label("Nativo")} ({qtdSMS})", "Ico_MensagensSMS");
                        tviSMS.Items.Add(tviSMSNativas);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSNativo))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.SMSNativo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .CallLog
            if (arquivosSMS.ContainsKey("CallLog"))
            {
                int qtdSMS = 0;

                try
                {
                    // The CallLog list is counted as its own SMS source, separate from the
                    // CallLog-named database used for calls.
                    qtdSMS = AndroidBO.GetSMSCallLogContador(arquivosSMS["CallLog"]);

                    if (qtdSMS > 0)
                    {
                        totalSMS += qtdSMS;
                        TreeViewItem tviSMSCallLog = new TreeViewItem();
                        tviSMSCallLog.MouseDoubleClick += (s, e) => { tviSMSCallLog_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        // Reuses the Tabela_de_Log label from the call section, but sets the
                        // separate SMSTabelaLog flag.
                        tviSMSCallLog.Header = new UCTreeViewItemEXC($"{Lang.Label("Tabela_de_Log")} ({qtdSMS})", "Ico_MensagensSMS");
                        tviSMS.Items.Add(tviSMSCallLog);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSTabelaLog))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.SMSTabelaLog);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .IMS
            if (arquivosSMS.ContainsKey("IMS"))
            {
                int qtdSMS = 0;

                try
                {
                    qtdSMS = AndroidBO.GetSMSIMSContador(arquivosSMS["IMS"]);

                    if (qtdSMS > 0)
                    {
                        totalSMS += qtdSMS;
                        TreeViewItem tviSMSIMS = new TreeViewItem();
                        tviSMSIMS.MouseDoubleClick += (s, e) => { tviSMSIMS_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        // The IMS node uses the IMS_Service label and shares the SMS icon with the
                        // other two sources.
                        tviSMSIMS.Header = new UCTreeViewItemEXC($"{Lang.Label("IMS_Service")} ({qtdSMS})", "Ico_MensagensSMS");
                        tviSMS.Items.Add(tviSMSIMS);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSIMS))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.SMSIMS);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // The SMS container is attached only when at least one source counted something.
            if (totalSMS > 0)
            {
                tviSMS.Header = new UCTreeViewItemEXC($"{Lang.Label("Mensagens_SMS")} ({totalSMS})", "Ico_MensagensSMS");
                tviDadosAnalisados.Items.Add(tviSMS);
            }

            #endregion

            #region Conversas

            // totalConversas feeds the category header. totalMensagens accumulates only WhatsApp
            // message counts and does not appear in any header.
            TreeViewItem tviConversas = new TreeViewItem();
            int totalConversas = 0;
            int totalMensagens = 0;

            // .WhatsApp
            if (dispositivo.ListaArquivosDados["Chats"].ContainsKey("WhatsApp"))
            {
                // The presence of the WhatsApp key gates this block, and every file under it is
                // treated as a separate database.
                int qtdConversas = 0;

                try
                {
                    foreach (var arquivo in dispositivo.ListaArquivosDados["Chats"]["WhatsApp"])
                    {
                        // The conversation counter takes the full path string, while the message
                        // counter below takes the FileInfo itself.
                        qtdConversas = AndroidBO.GetconversasWhatsAppContador(arquivo.FullName);

                        if (qtdConversas > 0)
                        {
                            // Messages are counted only for files that have conversations. For
                            // example, 12 conversations and 800 messages give the header WhatsApp
                            // (12) (800 ...).
                            int qtdMensagensW = AndroidBO.GetWhatsAppMensagensContador(arquivo);

                            totalMensagens += qtdMensagensW;
                            totalConversas += qtdConversas;
                            TreeViewItem tviChatsWhatsApp = new TreeViewItem();
                            // Each node's handler captures its own arquivo, so double-clicking
                            // opens that database rather than the last one in the loop.
                            tviChatsWhatsApp.MouseDoubleClick += (s, e) => { TviChatsWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivo); };
                            tviChatsWhatsApp.Header = new UCTreeViewItemEXC($"{(Lang.Label("WhatsApp"))} ({qtdConversas}) ({qtdMensagensW} {Lang.Label("Mensagens")})", "Ico_ChatWhatsApp");
                            tviConversas.Items.Add(tviChatsWhatsApp);

                            if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensWhatsApp))
                            {
                                dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .Facebook_Messenger
            if (dispositivo.ListaArquivosDados["Chats"].ContainsKey("Facebook_Messenger"))
            {
                int qtdConversas = 0;

                // The Messenger databases come from the whole device list by the exact name
                // threads_db2, not from the Chats/Facebook_Messenger entry, whose presence only
                // gates this block. Where and Select are deferred, so the query runs again each
                // time it is enumerated, by the counter and by any later enumeration through the
                // handler.
                IEnumerable<string> arquivosBD = dispositivo.ListaArquivos.Where(arq => arq.Name == "threads_db2").Select(arq => arq.FullName);
                try
                {
                    qtdConversas = AndroidBO.GetConversasMessengerContador(arquivosBD);

                    if (qtdConversas > 0)
                    {
                        totalConversas += qtdConversas;
                        TreeViewItem tviChatsFacebookMessenger = new TreeViewItem();
                        tviChatsFacebookMessenger.MouseDoubleClick += (s, e) => { TviChatsMessenger_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivosBD); };
                        tviChatsFacebookMessenger.Header = new UCTreeViewItemEXC($"{Lang.Label("Messenger")} ({qtdConversas})", "Ico_ChatMessenger");
                        tviConversas.Items.Add(tviChatsFacebookMessenger);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensMessenger))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensMessenger);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .Telegram
            if (dispositivo.ListaArquivosDados["Chats"].ContainsKey("Telegram"))
            {
                int qtdConversas = 0;

                // Only the first Telegram file is used. FirstOrDefault gives null for an empty
                // list, and that value goes to the counter inside the try.
                FileInfo arquivoBD = dispositivo.ListaArquivosDados["Chats"]["Telegram"].FirstOrDefault();
                try
                {
                    qtdConversas = AndroidBO.GetConversasTelegramContador(arquivoBD);

                    if (qtdConversas > 0)
                    {
                        totalConversas += qtdConversas;
                        // Messages are counted only after a positive conversation count. The
                        // header has the form Telegram (5)(230), with no space between the groups,
                        // and the message count is not added to totalMensagens.
                        int qtdMensagensT = AndroidBO.GetConversasTelegramMensagensContador(arquivoBD);
                        TreeViewItem tviChatsTelegram = new TreeViewItem();
                        tviChatsTelegram.MouseDoubleClick += (s, e) => { TviChatsTelegram_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivoBD); };
                        tviChatsTelegram.Header = new UCTreeViewItemEXC($"{Lang.Label("Telegram")} ({qtdConversas})({qtdMensagensT})", "Ico_ChatTelegram");
                        tviConversas.Items.Add(tviChatsTelegram);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensTelegram))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensTelegram);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }

            // .Instagram
            if (dispositivo.ListaArquivosDados["Chats"].ContainsKey("Instagram"))
            {
                int qtdConversas = 0;

                FileInfo arquivosBD = dispositivo.ListaArquivosDados["Chats"]["Instagram"].FirstOrDefault();
                // A missing Instagram file skips the block entirely, so an empty list adds nothing
                // and never reaches the counter.
                if (arquivosBD != null)
                {

                    try
                    {
                        qtdConversas = AndroidBO.GetConversasInstagramContador(arquivosBD);

                        if (qtdConversas > 0)
                        {
                            totalConversas += qtdConversas;
                            TreeViewItem tviChatsInstagram = new TreeViewItem();
                            // The Instagram handler receives no file. arquivosBD is used only for
                            // the count.
                            tviChatsInstagram.MouseDoubleClick += (s, e) => { TviChatsInstagram_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                            tviChatsInstagram.Header = new UCTreeViewItemEXC(Lang.Label("Instagram") + " (" + qtdConversas.ToString() + ")", "Ico_ChatInstagram");
                            tviConversas.Items.Add(tviChatsInstagram);

                            if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensInstagram))
                            {
                                dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensInstagram);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }
            }

            // The chat container is attached only when the summed conversation count is positive.
            if (totalConversas > 0)
            {
                tviConversas.Header = new UCTreeViewItemEXC(Lang.Label("Conversas") + " (" + totalConversas.ToString() + ")", "Ico_Chat");
                tviDadosAnalisados.Items.Add(tviConversas);
            }

            #endregion

            #region Emails

            // The e-mail container's header and attachment happen inside the GMail branch, so
            // without the GMail key the container is never attached.
            int totalEmails = 0;
            TreeViewItem tviEmail = new TreeViewItem();

            // .GMail
            if (dispositivo.ListaArquivosDados["EMail"].ContainsKey("GMail"))
            {
                List<string> Contas = new List<string>();
                IEnumerable<FileInfo> arquivosXMLContas = dispositivo.ListaArquivos.Where(arq => arq.Name.StartsWith("Account-") && arq.Name.EndsWith("gmail.com.xml"));
                foreach (FileInfo XMLconta in arquivosXMLContas)
                {
                    Contas.Add(XMLconta.Name.Replace("Account-", string.Empty).Replace(".xml", string.Empty));
                }

                // Each GMail database with a positive count gets its own node. This region has no
                // try, so an exception from a counter reaches the caller and skips every later
                // section.
                foreach (FileInfo arquivo in dispositivo.ListaArquivosDados["EMail"]["GMail"])
                {
                    int qtdEmails = AndroidBO.GetEmailsGmailContador(arquivo);
                    string contaEmail;

                    if (qtdEmails > 0)
                    {
                        totalEmails += qtdEmails;
                        TreeViewItem tviEmails = new TreeViewItem();

                        // contaEmail is declared inside the loop body, so each lambda captures its
                        // own value. A database matching neither rule below keeps the empty
                        // string, and its header then shows only the count.
                        contaEmail = string.Empty;
                        if (arquivo.Name.Contains("mailstore"))
                        {
                            contaEmail = arquivo.Name.Replace("mailstore.", "").Replace(".db", "");
                        }
                        else if (arquivo.Name.StartsWith("bigTopDataDB"))
                        {
                            // bigTopDataDB file names carry no account, so AndroidBO resolves the
                            // account from the database and the Contas list gathered above.
                            contaEmail = AndroidBO.GetContaGMailBigTopDataDB(arquivo, Contas);
                        }

                        tviEmails.Header = new UCTreeViewItemEXC($"{contaEmail} ({qtdEmails})", "Ico_CapturaDeTelaEmails");
                        tviEmails.MouseDoubleClick += (s, e) => { TviEmailsGMail_MouseDoubleClick(s, e, eventoRequest, dispositivo, contaEmail, arquivo); };
                        tviEmail.Items.Add(tviEmails);

                        if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Email))
                        {
                            dispositivo.ItensDisponiveis.Add(DadosCelular.Email);
                        }
                    }
                }

                // Because this check sits inside the GMail branch, the e-mail category appears
                // only when the GMail key exists and some database counted more than zero.
                if (totalEmails > 0)
                {
                    tviEmail.Header = new UCTreeViewItemEXC($"{Lang.Label("Emails")} ({totalEmails})", "Ico_CapturaDeTelaEmails");
                    tviDadosAnalisados.Items.Add(tviEmail);
                }
            }

            #endregion

            #region Localizacoes

            // In this region the Localizacao flag is set once per category, not per source, and
            // only when the combined total is positive.
            TreeViewItem tviLocalizacoes = new TreeViewItem();
            int totalLocalizacao = 0;

            // .Google
            if (dispositivo.ListaArquivosDados["Localizacao"].ContainsKey("Google"))
            {
                int qtdLocalizacoes = 0;

                // Only the first Google location file is counted. A null result skips the block.
                FileInfo arquivoGoogleLocalizacoes = dispositivo.ListaArquivosDados["Localizacao"]["Google"].FirstOrDefault();
                if (arquivoGoogleLocalizacoes != null)
                {
                    try
                    {
                        qtdLocalizacoes = AndroidBO.GetLocalizacoesGoogleContador(arquivoGoogleLocalizacoes);

                        // Called after the count and regardless of its value, inside the same try,
                        // and it receives the whole device rather than the file. If it throws, no
                        // Maps node is added even though the count was read, and the message is
                        // shown.
                        AndroidBO.GetLocalizacoesGoogle(dispositivo);

                        if (qtdLocalizacoes > 0)
                        {
                            totalLocalizacao += qtdLocalizacoes;
                            TreeViewItem tviLocalizacoesGoogle = new TreeViewItem();
                            // The Maps handler receives an empty string as its last argument.
                            tviLocalizacoesGoogle.MouseDoubleClick += (s, e) => { TviLocalizacoesGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo, ""); };
                            tviLocalizacoesGoogle.Header = new UCTreeViewItemEXC(Lang.Label("Maps") + " (" + qtdLocalizacoes.ToString() + ")", "Ico_ChatInstagram");
                            tviLocalizacoes.Items.Add(tviLocalizacoesGoogle);
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }
            }

            // .WhatsApp
            if (dispositivo.ListaArquivosDados["Localizacao"].ContainsKey("WhatsApp"))
            {
                int qtdLocalizacoes = 0;

                // Only the first WhatsApp location database is used, and the handler is given that
                // same file.
                FileInfo arquivoBD = dispositivo.ListaArquivosDados["Localizacao"]["WhatsApp"].FirstOrDefault();
                if (arquivoBD != null)
                {
                    try
                    {
                        qtdLocalizacoes = AndroidBO.GetLocalizacoesWhatsAppContador(arquivoBD);

                        if (qtdLocalizacoes > 0)
                        {
                            totalLocalizacao += qtdLocalizacoes;
                            TreeViewItem tviLocalizacoesWhatsApp = new TreeViewItem();
                            tviLocalizacoesWhatsApp.MouseDoubleClick += (s, e) => { tviLocalizacoesWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivoBD); };
                            tviLocalizacoesWhatsApp.Header = new UCTreeViewItemEXC(Lang.Label("WhatsApp") + " (" + qtdLocalizacoes.ToString() + ")", "Ico_ChatInstagram");
                            tviLocalizacoes.Items.Add(tviLocalizacoesWhatsApp);
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }
            }

            // .Uber
            if (dispositivo.ListaArquivosDados["Localizacao"].ContainsKey("Uber"))
            {
                int qtdLocalizacoes = 0;

                // Only the first Uber file is used, and the Uber handler receives only
                // eventoRequest and dispositivo.
                FileInfo arquivosBD = dispositivo.ListaArquivosDados["Localizacao"]["Uber"].FirstOrDefault();
                if (arquivosBD != null)
                {

                    try
                    {
                        qtdLocalizacoes = AndroidBO.GetLocalizacoesUberContador(arquivosBD);

                        if (qtdLocalizacoes > 0)
                        {
                            totalLocalizacao += qtdLocalizacoes;
                            TreeViewItem tviLocalizacoesUber = new TreeViewItem();
                            tviLocalizacoesUber.MouseDoubleClick += (s, e) => { TviLocalizacoesUber_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                            tviLocalizacoesUber.Header = new UCTreeViewItemEXC(Lang.Label("Uber") + " (" + qtdLocalizacoes.ToString() + ")", "Ico_LocalizacoesJornadas");
                            tviLocalizacoes.Items.Add(tviLocalizacoesUber);
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }
            }

            // Attaching the container and setting the single Localizacao flag both depend on the
            // combined total of Maps, WhatsApp and Uber.
            if (totalLocalizacao > 0)
            {
                tviLocalizacoes.Header = new UCTreeViewItemEXC(Lang.Label("Localizacoes") + " (" + totalLocalizacao.ToString() + ")", "Ico_Localizacoes");
                tviDadosAnalisados.Items.Add(tviLocalizacoes);

                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Localizacao))
                {
                    dispositivo.ItensDisponiveis.Add(DadosCelular.Localizacao);
                }
            }

            #endregion

            #region Calendario

            // The calendar has one source, Google. The container still wraps it, so the tree shape
            // matches the other categories.
            int totalCalendario = 0;
            TreeViewItem tviCalendario = new TreeViewItem();

            // .Google
            if (dispositivo.ListaArquivosDados["Calendario"].ContainsKey("Google"))
            {
                // There is no null check and no try here. An empty Google list passes null to the
                // counter, and any exception reaches the caller.
                FileInfo arquivoCalendarioGoogle = dispositivo.ListaArquivosDados["Calendario"]["Google"].FirstOrDefault();
                int qtdCalendario = AndroidBO.GetCaledarioGoogleContador(arquivoCalendarioGoogle);

                if (qtdCalendario > 0)
                {
                    totalCalendario += qtdCalendario;
                    TreeViewItem tviCalendarioGoogle = new TreeViewItem();
                    tviCalendarioGoogle.MouseDoubleClick += (s, e) => { TviCalendarioGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviCalendarioGoogle.Header = new UCTreeViewItemEXC($"{Lang.Label("Google")} ({qtdCalendario})", "Ico_Calendario");
                    tviCalendario.Items.Add(tviCalendarioGoogle);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Calendario))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.Calendario);
                    }
                }
            }

            if (totalCalendario > 0)
            {
                tviCalendario.Header = new UCTreeViewItemEXC($"{Lang.Label("Calendario")} ({totalCalendario})", "Ico_Calendario");
                tviDadosAnalisados.Items.Add(tviCalendario);
            }

            #endregion

            #region Navegadores

            // Chrome and synced Chrome both set HistoricoChrome, while Android native and Samsung
            // both set HistoricoDeNavegacao. This region has no try blocks, so exceptions go to
            // the caller.
            TreeViewItem tviNavegadores = new TreeViewItem();
            int totalNavegadores = 0;

            // .Chrome
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"].ContainsKey("Chrome"))
            {
                // The whole Chrome list is counted, and the same list reference is handed to the
                // handler.
                IEnumerable<FileInfo> arquivosDB = dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Chrome"];
                int qtdNavegadores = AndroidBO.GetHistoricosChromeContador(arquivosDB);

                if (qtdNavegadores > 0)
                {
                    totalNavegadores += qtdNavegadores;
                    TreeViewItem tviNavChrome = new TreeViewItem();
                    tviNavChrome.MouseDoubleClick += (s, e) => { TviHistoricosChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivosDB); };
                    tviNavChrome.Header = new UCTreeViewItemEXC(Lang.Label("Chrome") + " (" + qtdNavegadores.ToString() + ")", "Explorador_Chrome");
                    tviNavegadores.Items.Add(tviNavChrome);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoChrome))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoChrome);
                    }
                }
            }

            // .Sincronizado
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"].ContainsKey("Sincronizado"))
            {
                // The synced Chrome list is counted separately and gets its own node labelled
                // Chrome:Sincronizado.
                IEnumerable<FileInfo> arquivosDB = dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Sincronizado"];
                int qtdNavegadores = AndroidBO.GetHistoricosChromeSincronizadoContador(arquivosDB);

                if (qtdNavegadores > 0)
                {
                    totalNavegadores += qtdNavegadores;
                    TreeViewItem tviNavSincronizado = new TreeViewItem();
                    tviNavSincronizado.MouseDoubleClick += (s, e) => { tviHistoricosChromeSincronizado_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivosDB); };
                    tviNavSincronizado.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")}:{Lang.Label("Sincronizado")} ({qtdNavegadores})", "Explorador_Chrome");
                    tviNavegadores.Items.Add(tviNavSincronizado);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoChrome))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoChrome);
                    }
                }
            }

            // .Nativo
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"].ContainsKey("Nativo"))
            {
                // The native browser list is counted as a whole, and its node is labelled Android.
                IEnumerable<FileInfo> arquivosDB = dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Nativo"];
                int qtdNavegadores = AndroidBO.GetHistoricosNativoContador(arquivosDB);

                if (qtdNavegadores > 0)
                {
                    totalNavegadores += qtdNavegadores;
                    TreeViewItem tviNavNativo = new TreeViewItem();
                    tviNavNativo.MouseDoubleClick += (s, e) => { tviHistoricosNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivosDB); };
                    tviNavNativo.Header = new UCTreeViewItemEXC($"{Lang.Label("Android")} ({qtdNavegadores})", "Ico_HiscoricoWeb");
                    tviNavegadores.Items.Add(tviNavNativo);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoDeNavegacao))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoDeNavegacao);
                    }
                }
            }

            // .Samsung
            if (dispositivo.ListaArquivosDados["HistoricoNavegacao"].ContainsKey("Samsung"))
            {
                // Only the first Samsung file is counted, and the Samsung handler receives no
                // file.
                FileInfo arquivoDB = dispositivo.ListaArquivosDados["HistoricoNavegacao"]["Samsung"].FirstOrDefault();
                int qtdNavegadores = AndroidBO.GetHistoricosSamsungContador(arquivoDB);

                if (qtdNavegadores > 0)
                {
                    totalNavegadores += qtdNavegadores;
                    TreeViewItem tviNavSamsung = new TreeViewItem();
                    tviNavSamsung.MouseDoubleClick += (s, e) => { TviHistoricosSamsung_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviNavSamsung.Header = new UCTreeViewItemEXC(Lang.Label("Samsung") + " (" + qtdNavegadores.ToString() + ")", "Ico_HiscoricoWeb");
                    tviNavegadores.Items.Add(tviNavSamsung);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoDeNavegacao))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoDeNavegacao);
                    }
                }
            }

            // .Adiciona ao TVI final
            if (totalNavegadores > 0)
            {
                tviNavegadores.Header = new UCTreeViewItemEXC(Lang.Label("Historico_de_Nagevacao") + " (" + totalNavegadores.ToString() + ")", "Ico_HiscoricoWeb");
                tviDadosAnalisados.Items.Add(tviNavegadores);
            }

            #endregion

            #region Dicionario

            // Looks up user_dict.db by exact name in the request's file list, not the device's.
            // The ?. operator yields null when no such file is found, instead of throwing.
            string arquivoDicionario = eventoRequest.ListaArquivos.FirstOrDefault(s => s.Name == "user_dict.db")?.FullName;

            // .Usuario
            if (dispositivo.ListaArquivosDados["Dicionarios"].ContainsKey("Usuario"))
            {
                // Only the first Usuario file is counted. The node goes straight under
                // tviDadosAnalisados, with no category container and no ItensDisponiveis flag.
                FileInfo arquivoUsuario = dispositivo.ListaArquivosDados["Dicionarios"]["Usuario"].FirstOrDefault();
                int qtdDicionario = AndroidBO.GetDicionarioUsuarioContador(arquivoUsuario);

                if (qtdDicionario > 0)
                {
                    TreeViewItem tviDicionario = new TreeViewItem();
                    tviDicionario.Header = new UCTreeViewItemEXC($"{Lang.Label("Dicionario_do_Usuario")} ({qtdDicionario})", "Ico_Calendario");
                    tviDicionario.MouseDoubleClick += (s, e) => { TviDicionario_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviDadosAnalisados.Items.Add(tviDicionario);
                }
            }

            #endregion

            #region Aplicativos

            // .Instalados
            try
            {
                int qtdAppsInstalados = 0;

                if (dispositivo.ListaArquivosDados["Aplicativos"].ContainsKey("Instalados"))
                {
                    // Only the first file is counted. Like the dictionary, the installed-apps node
                    // is added directly and sets no availability flag.
                    FileInfo arquivoAppsInstalados = dispositivo.ListaArquivosDados["Aplicativos"]["Instalados"].FirstOrDefault();
                    qtdAppsInstalados = AndroidBO.GetAplicativosInstaladosContador(arquivoAppsInstalados);

                    if (qtdAppsInstalados > 0)
                    {
                        TreeViewItem tviAppsInstalados = new TreeViewItem();
                        tviAppsInstalados.Header = new UCTreeViewItemEXC($"{Lang.Label("Aplicativos_Instalados")} ({qtdAppsInstalados})", "Ico_AppInfo");
                        tviAppsInstalados.MouseDoubleClick += (s, e) => { tviAplicativosInstalados_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        tviDadosAnalisados.Items.Add(tviAppsInstalados);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

            #endregion

            #region Autocompletar

            // Wraps the autocomplete block, so an exception shows its message and skips only this
            // node.
            try
            {
                int qtdAutoComplete = 0;

                if (dispositivo.ListaArquivosDados["Autocompletar"].ContainsKey("Web"))
                {
                    // The whole Web list is counted. The node goes straight under
                    // tviDadosAnalisados and sets no flag.
                    qtdAutoComplete = AndroidBO.GetAutoCompletarContador(dispositivo.ListaArquivosDados["Autocompletar"]["Web"]);

                    if (qtdAutoComplete > 0)
                    {
                        TreeViewItem tviAutoComplete = new TreeViewItem();
                        tviAutoComplete.MouseDoubleClick += (s, e) => { tviAutoCompletar_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                        tviAutoComplete.Header = new UCTreeViewItemEXC($"{Lang.Label("Autocompletar")} ({qtdAutoComplete})", "Ico_Atividades");
                        tviDadosAnalisados.Items.Add(tviAutoComplete);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

            #endregion

            #region Cookies

            // Unlike the other sections, this node is added whenever the Web key exists, even when
            // the count is zero. No availability flag is set, and there is no try, so an exception
            // reaches the caller.
            int qtdothers = 0;

            // The category key must match the producer of ListaArquivosDados exactly, spelling
            // included, since a missing category key throws before the ContainsKey test runs.
            if (dispositivo.ListaArquivosDados["Coockies"].ContainsKey("Web"))
            {
                qtdothers = AndroidBO.GetCookiesContador(dispositivo.ListaArquivosDados["Coockies"]["Web"].FirstOrDefault());
                TreeViewItem tviOthers = new TreeViewItem();
                tviOthers.MouseDoubleClick += (s, e) => { tviCookies_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                // The label is a literal rather than Lang.Label, so it reads the same in every
                // language.
                tviOthers.Header = new UCTreeViewItemEXC("Cookies" + " (" + qtdothers.ToString() + ")", "Ico_Cookies");
                tviDadosAnalisados.Items.Add(tviOthers);
            }
            #endregion

            // Starts at zero, so the += below leaves exactly the count from the Dispositivo list.
            int qtdRedesWirelessDispositivo = 0;

            #region Wireless

            if (dispositivo.ListaArquivosDados["Wireless"].ContainsKey("Dispositivo"))
            {
                qtdRedesWirelessDispositivo += AndroidBO.GetRedesWirelessContador(dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"]);
                if (qtdRedesWirelessDispositivo > 0)
                {
                    TreeViewItem tviRedesWireless = new TreeViewItem();
                    // The handler re-reads the Wireless/Dispositivo list from the dictionary when
                    // it is clicked.
                    tviRedesWireless.MouseDoubleClick += (s, e) => { tviWireless_MouseDoubleClick(s, e, eventoRequest, dispositivo, dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"]); };
                    tviRedesWireless.Header = new UCTreeViewItemEXC($"{Lang.Label("Redes_Wireless")} ({qtdRedesWirelessDispositivo})", "Ico_RedesWifi");
                    tviDadosAnalisados.Items.Add(tviRedesWireless);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.RedesWireless))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.RedesWireless);
                    }
                }
            }

            #endregion

            #region ContasDoUsuario

            int qtdContasUsuario = 0;

            if (dispositivo.ListaArquivosDados["ContasUsuario"].ContainsKey("Dispositivo"))
            {
                // Only the first accounts file is counted. The node goes directly under
                // tviDadosAnalisados and sets the ContasUsuario flag.
                FileInfo arquivoContas = dispositivo.ListaArquivosDados["ContasUsuario"]["Dispositivo"].FirstOrDefault();
                qtdContasUsuario += AndroidBO.GetContasDoUsuarioContador(arquivoContas);

                if (qtdContasUsuario > 0)
                {
                    TreeViewItem TviContasUsuario = new TreeViewItem();
                    TviContasUsuario.Header = new UCTreeViewItemEXC($"{Lang.Label("Contas_do_Usuario")} ({qtdContasUsuario})", "Ico_ContasDoUsuario");
                    TviContasUsuario.MouseDoubleClick += (s, e) => { tviContasDoUsuario_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviDadosAnalisados.Items.Add(TviContasUsuario);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContasUsuario))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ContasUsuario);
                    }
                }
            }

            #endregion

            #region ItensPesquisados

            // Collects search history. Chrome, Maps and Play Store set ItensPesquisados, while
            // WebBrowser sets ItensPesquisadosNativo. No try is used, so exceptions go to the
            // caller.
            TreeViewItem tviItensPesquisados = new TreeViewItem();
            int totalItensPesquisados = 0;

            #region .Chrome

            if (dispositivo.ListaArquivosDados["ItensPesquisados"].ContainsKey("Chrome"))
            {
                // The whole Chrome list is counted. The handler gets only eventoRequest and
                // dispositivo.
                int qtdItensPesquisados = AndroidBO.GetItensPesquisadosChromeContador(dispositivo.ListaArquivosDados["ItensPesquisados"]["Chrome"]);

                if (qtdItensPesquisados > 0)
                {
                    totalItensPesquisados += qtdItensPesquisados;
                    TreeViewItem tviItensPesquisadosChrome = new TreeViewItem();
                    tviItensPesquisadosChrome.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")} ({qtdItensPesquisados})", "Ico_HiscoricoWeb");
                    tviItensPesquisadosChrome.MouseDoubleClick += (s, e) => { tviItensPesquisadosChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviItensPesquisados.Items.Add(tviItensPesquisadosChrome);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                    }
                }
            }

            #endregion

            #region .Google Maps

            if (dispositivo.ListaArquivosDados["ItensPesquisados"].ContainsKey("Maps"))
            {
                // Only the first Maps file is counted, and the handler receives that file.
                FileInfo arquivoBD = dispositivo.ListaArquivosDados["ItensPesquisados"]["Maps"].FirstOrDefault();
                int qtdItensPesquisados = AndroidBO.GetItensPesquisadosGoogleMapsContador(arquivoBD);

                if (qtdItensPesquisados > 0)
                {
                    totalItensPesquisados += qtdItensPesquisados;
                    TreeViewItem tviItensPesquisadosMaps = new TreeViewItem();
                    tviItensPesquisadosMaps.Header = new UCTreeViewItemEXC($"{Lang.Label("Google_Maps")} ({qtdItensPesquisados})", "Ico_HiscoricoWeb");
                    tviItensPesquisadosMaps.MouseDoubleClick += (s, e) => { tviItensPesquisadosMaps_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivoBD); };
                    tviItensPesquisados.Items.Add(tviItensPesquisadosMaps);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                    }
                }
            }

            #endregion

            #region .WebBrowser

            if (dispositivo.ListaArquivosDados["ItensPesquisados"].ContainsKey("WebBrowser"))
            {
                FileInfo arquivoBD = dispositivo.ListaArquivosDados["ItensPesquisados"]["WebBrowser"].FirstOrDefault();
                int qtdItensPesquisados = AndroidBO.GetItensPesquisadosWebBrowserContador(arquivoBD);

                if (qtdItensPesquisados > 0)
                {
                    totalItensPesquisados += qtdItensPesquisados;
                    TreeViewItem tviItensPesquisadosWebBrowser = new TreeViewItem();
                    tviItensPesquisadosWebBrowser.Header = new UCTreeViewItemEXC($"{Lang.Label("WebBrowser")} ({qtdItensPesquisados})", "Ico_HiscoricoWeb");
                    // The WebBrowser handler receives the file and null, without dispositivo.
                    tviItensPesquisadosWebBrowser.MouseDoubleClick += (s, e) => { tviItensPesquisadosWebBrowser_MouseDoubleClick(s, e, eventoRequest, arquivoBD, null); };
                    tviItensPesquisados.Items.Add(tviItensPesquisadosWebBrowser);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisadosNativo))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosNativo);
                    }
                }
            }

            #endregion

            #region .Play Store

            if (dispositivo.ListaArquivosDados["ItensPesquisados"].ContainsKey("PlayStore"))
            {
                // The whole Play Store list is passed to the counter and produces at most one
                // node.
                int qtdItensPesquisados = AndroidBO.GetItensPesquisadosPlayStoreContador(dispositivo.ListaArquivosDados["ItensPesquisados"]["PlayStore"]);

                if (qtdItensPesquisados > 0)
                {
                    totalItensPesquisados += qtdItensPesquisados;
                    TreeViewItem tviItensPesquisadosPlayStore = new TreeViewItem();
                    tviItensPesquisadosPlayStore.Header = new UCTreeViewItemEXC($"{Lang.Label("Play_Store")} ({qtdItensPesquisados})", "Ico_HiscoricoWeb");
                    tviItensPesquisadosPlayStore.MouseDoubleClick += (s, e) => { tviItensPesquisadosPlayStore_MouseDoubleClick(s, e, eventoRequest, dispositivo); };
                    tviItensPesquisados.Items.Add(tviItensPesquisadosPlayStore);

                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                    {
                        dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                    }
                }
            }

            #endregion

            // Runs last, so the searched-items container is the final node added to
            // tviDadosAnalisados, and only when the summed total is positive.
            if (totalItensPesquisados > 0)
            {
                tviItensPesquisados.Header = new UCTreeViewItemEXC($"{Lang.Label("Itens_Pesquisados")} ({totalItensPesquisados})", "Ico_HiscoricoWeb");
                tviDadosAnalisados.Items.Add(tviItensPesquisados);

            }

            #endregion
        }
    }
}
