/*
 * Fills the tvItensParaEnviar tree with the categories of phone data the user can tick for
 * sending. Most categories are a parent node whose checkbox and click are wired to shared
 * handlers, with leaves added by CriarTreeViewItemDados from a label, an icon key and a
 * DadosCelular key. Some categories are a single leaf placed straight on the tree. E-mail and
 * calendar leaves are built per device in Dispositivos, either from the device's extraction report
 * or from its file lists. Each of those leaves carries a Tag (an ItemEmail, or a KeyValuePair of
 * evidence code and calendar rows) and is wired to ckItemAdicionarRemoverLista_Checked, so
 * Dispositivos must be loaded before this runs.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// EnviarDados.xaml 的互動邏輯
    /// </summary>
    public partial class EnviarDados : ChromelessWindow
    {
        /// <summary>
        /// Appends nodes to tvItensParaEnviar without clearing it first, so each call adds another
        /// full set of categories. The order of the Items.Add calls below is the order the user
        /// sees.
        /// </summary>
        private void CarregarTreeViewDeDados()
        {
            #region Registro de Ligacoes
            // Every parent header is a UCTreeViewItemDadosCheckBox, so Header has to be cast back
            // to reach its ckItem. Checked and Unchecked both go to CkItemPai_Checked, which
            // therefore handles both states.
            TreeViewItem tvitemRegistroLigacoes = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Registro_de_Ligacoes"), "Ico_RegistroLigacoes")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemRegistroLigacoes.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemRegistroLigacoes.Header).ckItem.Unchecked += CkItemPai_Checked;
            // Releasing the left mouse button on the node's row is routed to TvItem_Selected,
            // separately from ticking its checkbox.
            tvitemRegistroLigacoes.MouseLeftButtonUp += TvItem_Selected;

            // Each call adds one child under tvitemRegistroLigacoes; the DadosCelular member is
            // what tells the sources apart, while the label comes from Lang.Label.
            CriarTreeViewItemDados(Lang.Label("Dispositivo"), "Ico_RegistroLigacoesDispositivo", DadosCelular.LigacoesTelefone, tvitemRegistroLigacoes);
            CriarTreeViewItemDados(Lang.Label("WhatsApp"), "Ico_RegistroLigacoesWhatsApp", DadosCelular.LigacoesWhatsApp, tvitemRegistroLigacoes);
            // Reuses the WhatsApp call-log icon, but has its own label and data key
            // (LigacoesWhatsAppAudio), so it is a separate selectable node.
            CriarTreeViewItemDados(Lang.Label("WhatsAppAudio"), "Ico_RegistroLigacoesWhatsApp", DadosCelular.LigacoesWhatsAppAudio, tvitemRegistroLigacoes);
            CriarTreeViewItemDados(Lang.Label("FaceTime"), "Ico_Facetime", DadosCelular.LigacoesFaceTime, tvitemRegistroLigacoes);
            CriarTreeViewItemDados(Lang.Label("Facebook"), "Ico_RegistroLigacoesMessenger", DadosCelular.LigacoesFacebook, tvitemRegistroLigacoes);

            // The parent is added to the tree only after all of its children are attached.
            tvItensParaEnviar.Items.Add(tvitemRegistroLigacoes);
            #endregion


            #region Contatos

            // Same parent pattern as the call-log node: cast header, one handler for both checkbox
            // states, and a click handler.
            TreeViewItem tvitemContatos = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Contatos"), "Ico_Contatos")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemContatos.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemContatos.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemContatos.MouseLeftButtonUp += TvItem_Selected;

            CriarTreeViewItemDados(Lang.Label("Nativo"), "Ico_ContatosDispositivo", DadosCelular.ContatosTelefone, tvitemContatos);
            CriarTreeViewItemDados(Lang.Label("WhatsApp"), "Ico_ContatosWhatsApp", DadosCelular.ContatosWhatsApp, tvitemContatos);
            // Snapchat contacts show the WhatsApp contacts icon; only the label and
            // ContatosSnapchat key distinguish the node.
            CriarTreeViewItemDados(Lang.Label("Snapchat"), "Ico_ContatosWhatsApp", DadosCelular.ContatosSnapchat, tvitemContatos);
            CriarTreeViewItemDados(Lang.Label("Facebook"), "Ico_ContatosFacebook", DadosCelular.ContatosFacebook, tvitemContatos);
            CriarTreeViewItemDados(Lang.Label("Facebook_Messenger"), "Ico_ContatosMessenger", DadosCelular.ContatosFacebookMessenger, tvitemContatos);
            CriarTreeViewItemDados(Lang.Label("Instagram"), "Ico_ContatosInstagram", DadosCelular.ContatosInstagram, tvitemContatos);
            CriarTreeViewItemDados(Lang.Label("Telegram"), "Ico_ContatosTelegram", DadosCelular.ContatosTelegram, tvitemContatos);

            // Contacts follow call logs in the tree.
            tvItensParaEnviar.Items.Add(tvitemContatos);

            #endregion

            #region Grupo Chats

            // Group chat parent shares the generic chat icon with the later Mensagens parent, but
            // the two have different labels and children.
            TreeViewItem tvitemConversasGrupos = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Grupos_de_Conversas"), "Ico_Chat")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemConversasGrupos.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemConversasGrupos.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemConversasGrupos.MouseLeftButtonUp += TvItem_Selected;

            // The WhatsApp group leaf uses a group-specific icon, while the Instagram one uses the
            // Instagram chat icon.
            CriarTreeViewItemDados(Lang.Label("WhatsApp"), "Ico_Chat_Grupo", DadosCelular.GruposDeConversaWhatsApp, tvitemConversasGrupos);
            CriarTreeViewItemDados(Lang.Label("Instagram"), "Ico_ChatInstagram", DadosCelular.GruposDeConversaInstagram, tvitemConversasGrupos);

            tvItensParaEnviar.Items.Add(tvitemConversasGrupos);

            #endregion

            #region SMS

            // The SMS parent and all three of its leaves use the same icon, so the leaves are told
            // apart only by their labels.
            TreeViewItem tvitemSMS = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Mensagens_SMS"), "Ico_MensagensSMS")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemSMS.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemSMS.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemSMS.MouseLeftButtonUp += TvItem_Selected;

            // Each SMS source has its own DadosCelular key (native, log table, IMS service).
            CriarTreeViewItemDados(Lang.Label("Nativo"), "Ico_MensagensSMS", DadosCelular.SMSNativo, tvitemSMS);
            CriarTreeViewItemDados(Lang.Label("Tabela_de_Log"), "Ico_MensagensSMS", DadosCelular.SMSTabelaLog, tvitemSMS);
            CriarTreeViewItemDados(Lang.Label("IMS_Service"), "Ico_MensagensSMS", DadosCelular.SMSIMS, tvitemSMS);

            tvItensParaEnviar.Items.Add(tvitemSMS);

            #endregion

            #region GPS

            // GPS parent with two leaves, both drawn with the GPS icon.
            TreeViewItem tvitemGPS = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Localizacoes_GPS"), "Ico_LocalizacoesGPS")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemGPS.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemGPS.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemGPS.MouseLeftButtonUp += TvItem_Selected;

            // The labels and keys are paired exactly as written here: the Imagens label goes with
            // DadosCelular.Localizacao, and the Localizacao label goes with LocalizacaoGPS.
            CriarTreeViewItemDados(Lang.Label("Imagens"), "Ico_LocalizacoesGPS", DadosCelular.Localizacao, tvitemGPS);
            CriarTreeViewItemDados(Lang.Label("Localizacao"), "Ico_LocalizacoesGPS", DadosCelular.LocalizacaoGPS, tvitemGPS);

            tvItensParaEnviar.Items.Add(tvitemGPS);

            #endregion

            #region Email

            // The e-mail parent gets no fixed leaves; its children come only from the per-device
            // loop below, so it can end up with no children.
            TreeViewItem tvitemEmail = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Emails"), "Ico_CapturaDeTelaEmails")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemEmail.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemEmail.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemEmail.MouseLeftButtonUp += TvItem_Selected;

            // Declared outside the device loop, so Gmail account names gathered for one device are
            // still in the list when later devices resolve bigTopDataDB files.
            List<string> contasGmail = new List<string>();

            // Each device takes the report branch when UsarRelatorio is set. Otherwise it takes
            // the file branch, but only if it has an EMail entry with a GMail list. A device that
            // meets neither condition adds no e-mail nodes.
            foreach (Dispositivo dispositivo in Dispositivos)
            {
                if (dispositivo.UsarRelatorio)
                {
                    // A null result means the report has no Email element, and the device is
                    // skipped.
                    XElement emailElements = RelatorioExtracaoHelper.GetElemento(dispositivo.CaminhoRelatorio, "Email");
                    if (emailElements != null)
                    {
                        // Each e-mail element is grouped by the value of the first child of its
                        // child whose "name" attribute is "Account". Elements with the same
                        // account value share one group, so each account gets one node. The key is
                        // null when there is no such child or it has no children of its own.
                        var emailGroups = emailElements.Elements().GroupBy(x => x.Elements().FirstOrDefault(t => t.Attribute("name")?.Value == "Account")?.Elements().FirstOrDefault()?.Value);
                        // GroupBy is lazy, so Count, Sum and the foreach below each run the
                        // grouping over the XML again. totalItensCount is only computed here.
                        var groupCount = emailGroups.Count();
                        var totalItensCount = emailGroups.Sum(x => x.Count());
                        if (groupCount > 0)
                        {
                            foreach (var group in emailGroups)
                            {
                                // The header is the account key followed directly by the device
                                // letter, for example key conta1 with letter B shows conta1B. A
                                // null key shows just the letter. The ItemEmail gets a null file
                                // because report data has no single source file.
                                var item = new TreeViewItem
                                {
                                    Header = new UCTreeViewItemDadosCheckBox($"{group.Key}{dispositivo.Letra}", "Ico_CapturaDeTelaEmails"),
                                    Tag = new ItemEmail(dispositivo.CodigoEvidencia, group.Key, null)
                                };

                                ((UCTreeViewItemDadosCheckBox)item.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
                                ((UCTreeViewItemDadosCheckBox)item.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;

                                tvitemEmail.Items.Add(item);

                            }
                        }
                    }
                }
                else if (dispositivo.ListaArquivosDados.ContainsKey("EMail") && dispositivo.ListaArquivosDados["EMail"].ContainsKey("GMail"))
                {

                    // Turns account files into names by removing every "Account-" and ".xml", so a
                    // file named Account-<id>gmail.com.xml gives <id>gmail.com. StartsWith and
                    // EndsWith here use the default culture-sensitive comparison.
                    foreach (var item in dispositivo.ListaArquivos.Where(arq => arq.Name.StartsWith("Account-") && arq.Name.EndsWith("gmail.com.xml")))
                    {
                        contasGmail.Add(item.Name.Replace("Account-", string.Empty).Replace(".xml", string.Empty));
                    }
                    // Walks the GMail file list. Image files are skipped by an exact,
                    // case-sensitive match on ".png" and ".jpg", so ".PNG" is not skipped.
                    foreach (var item in dispositivo.ListaArquivosDados["EMail"]["GMail"])
                    {
                        if (item.Extension == ".png" || item.Extension == ".jpg")
                            continue;

                        // idConta stays empty unless one of the two name patterns matches, and an
                        // empty id means no node is added for the file.
                        string idConta = string.Empty;

                        if (item.Name.Contains("mailstore"))
                        {
                            // For example mailstore.conta1.db gives conta1. The check is Contains,
                            // so "mailstore" may appear anywhere in the name, but only the
                            // "mailstore." and ".db" fragments are removed.
                            idConta = item.Name.Replace("mailstore.", "").Replace(".db", "");
                        }
                        else if (item.Name.StartsWith("bigTopDataDB"))
                        {
                            // bigTopDataDB files do not hold the account in their name, so
                            // AndroidBO resolves it using the contasGmail list collected above.
                            // This is why the Account- files are gathered before this loop.
                            idConta = AndroidBO.GetContaGMailBigTopDataDB(item, contasGmail);
                        }
                        if (!string.IsNullOrEmpty(idConta))
                        {
                            // Unlike the report branch, the ItemEmail here keeps the source file
                            // item alongside the evidence code and account id.
                            TreeViewItem TreeViewItemEmail = new TreeViewItem
                            {
                                Header = new UCTreeViewItemDadosCheckBox($"{idConta}{dispositivo.Letra}", "Ico_CapturaDeTelaEmails"),
                                Tag = new ItemEmail(dispositivo.CodigoEvidencia, idConta, item)
                            };

                            ((UCTreeViewItemDadosCheckBox)TreeViewItemEmail.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
                            ((UCTreeViewItemDadosCheckBox)TreeViewItemEmail.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;

                            // A device with several mailstore or bigTopDataDB files for the same
                            // account gets one node per file.
                            tvitemEmail.Items.Add(TreeViewItemEmail);

                        }
                    }
                }
            }

            // The e-mail parent is added even when no device contributed an account.
            tvItensParaEnviar.Items.Add(tvitemEmail);

            #endregion

            #region Calendario
            // This is the only parent given a Name.
            TreeViewItem tvitemCalendario = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Calendario"), "Ico_Calendario"),
                Name = "tviCalendarios"
            };

            ((UCTreeViewItemDadosCheckBox)tvitemCalendario.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemCalendario.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemCalendario.MouseLeftButtonUp += TvItem_Selected;

            foreach (Dispositivo dispositivo in Dispositivos)
            {
                // Device type is matched with exact strings; a device whose Tipo is neither
                // "IPhone" nor "Android" adds no calendar nodes.
                if (dispositivo.Tipo == "IPhone")
                {
                    // Only the first file in the device's calendar list is read, via
                    // FirstOrDefault.
                    if (dispositivo.ListaArquivosDados["Calendario"].ContainsKey("Dispositivo") && dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"] != null)
                    {
                        var listaCalendarios = IphoneBO.GetCalendario(dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"].FirstOrDefault());

                        // When there are no calendar rows, nothing is added for this device.
                        if (listaCalendarios.Any())
                        {
                            //Adiciona de forma ordenada
                            foreach (var categoria in listaCalendarios.Select(x => x.Categoria).OrderBy(x => x).Distinct())
                            {
                                // One node per distinct category, in sorted order. For example
                                // categories Work, Home, Work give Home then Work. The Tag pairs
                                // the device's evidence code with only that category's rows.
                                var itemTv = new TreeViewItem
                                {
                                    Header = new UCTreeViewItemDadosCheckBox($"{categoria}{dispositivo.Letra}", "Ico_Calendario"),
                                    Tag = new KeyValuePair<string, List<CalendarGrid>>(dispositivo.CodigoEvidencia, listaCalendarios.Where(x => x.Categoria == categoria).ToList())
                                };

                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;

                                tvitemCalendario.Items.Add(itemTv);
                            }
                        }
                    }
                }

                // A separate if, not else-if, so the Android check runs after the iPhone check for
                // every device.
                if (dispositivo.Tipo == "Android")
                {
                    // For report-based Android devices, the calendar rows come from
                    // AnaliseAndroid.GetCalendariosGoogle called with the whole device; the
                    // calendarios element is fetched but not used afterwards.
                    if (dispositivo.UsarRelatorio)
                    {
                        var calendarios = RelatorioExtracaoHelper.GetElemento(dispositivo.CaminhoRelatorio, "CalendarEntry");
                        var listaCalendarios = AnaliseAndroid.GetCalendariosGoogle(dispositivo);

                        if (listaCalendarios.Any())
                        {
                            //Adiciona de forma ordenada
                            foreach (var categoria in listaCalendarios.Select(x => x.Categoria).OrderBy(x => x).Distinct())
                            {
                                // Built the same way as the iPhone category nodes: sorted distinct
                                // categories, each tagged with evidence code and its filtered
                                // rows.
                                var itemTv = new TreeViewItem
                                {
                                    Header = new UCTreeViewItemDadosCheckBox($"{categoria}{dispositivo.Letra}", "Ico_Calendario"),
                                    Tag = new KeyValuePair<string, List<CalendarGrid>>(dispositivo.CodigoEvidencia, listaCalendarios.Where(x => x.Categoria == categoria).ToList())
                                };

                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;

                                tvitemCalendario.Items.Add(itemTv);
                            }
                        }
                    }
                    else if (dispositivo.ListaArquivosDados["Calendario"].ContainsKey("Google") && dispositivo.ListaArquivosDados["Calendario"]["Google"] != null)
                    {
                        // Used only when the device does not use the report and has a non-null
                        // Google entry. As with iPhone, just the first file is parsed.
                        List<CalendarGrid> listaCalendarios = AndroidBO.GetCaledarioGoogle(dispositivo.ListaArquivosDados["Calendario"]["Google"].FirstOrDefault());

                        if (listaCalendarios.Any())
                        {
                            //Adiciona de forma ordenada
                            foreach (var categoria in listaCalendarios.Select(x => x.Categoria).OrderBy(x => x).Distinct())
                            {
                                // Same category-node construction as the two branches above, so
                                // every calendar leaf has the same Tag shape whatever its source.
                                var itemTv = new TreeViewItem
                                {
                                    Header = new UCTreeViewItemDadosCheckBox($"{categoria}{dispositivo.Letra}", "Ico_Calendario"),
                                    Tag = new KeyValuePair<string, List<CalendarGrid>>(dispositivo.CodigoEvidencia, listaCalendarios.Where(x => x.Categoria == categoria).ToList())
                                };

                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
                                ((UCTreeViewItemDadosCheckBox)itemTv.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;

                                tvitemCalendario.Items.Add(itemTv);

                            }
                        }
                    }
                }
            }
            // The calendar parent is added even if no device supplied any category.
            tvItensParaEnviar.Items.Add(tvitemCalendario);

            #endregion

            #region Audios

            // Recordings have no parent category; passing tvItensParaEnviar as the parent places
            // the node beside the category parents.
            CriarTreeViewItemDados(Lang.Label("Gravacoes"), "Ico_Gravacoes", DadosCelular.Gravacoes, tvItensParaEnviar);

            #endregion

            #region Redes Wireless

            // Wireless networks are likewise a top-level leaf with no grouping node.
            CriarTreeViewItemDados(Lang.Label("Redes_Wireless"), "Ico_RedesWifi", DadosCelular.RedesWireless, tvItensParaEnviar);

            #endregion

            #region Searchs
            // Browsing history parent; its first leaf uses a localized label, while the browser
            // leaves use fixed names.
            TreeViewItem tvitemSearchs = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Historico_de_Navegacao"), "Ico_HiscoricoWeb")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemSearchs.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemSearchs.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemSearchs.MouseLeftButtonUp += TvItem_Selected;

            CriarTreeViewItemDados(Lang.Label("Nativo_Android"), "Ico_HiscoricoWeb", DadosCelular.HistoricoDeNavegacao, tvitemSearchs);
            // Browser names are literal strings, not passed through Lang.Label, so they are not
            // translated.
            CriarTreeViewItemDados("Chrome", "Explorador_Chrome", DadosCelular.HistoricoChrome, tvitemSearchs);
            CriarTreeViewItemDados("Opera Mini", "Explorador_OperaMini", DadosCelular.HistoricoOperaMini, tvitemSearchs);
            CriarTreeViewItemDados("Safari", "Explorador_Safari", DadosCelular.HistoricoSafari, tvitemSearchs);


            tvItensParaEnviar.Items.Add(tvitemSearchs);

            #endregion

            #region Itens Pesquisados
            // Searched-items parent follows the same pattern as the browsing history parent, with
            // a matching set of browser sources.
            TreeViewItem tvitemitensPesquisados = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Itens_Pesquisados"), "Ico_ItensPesquisados")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemitensPesquisados.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemitensPesquisados.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemitensPesquisados.MouseLeftButtonUp += TvItem_Selected;

            CriarTreeViewItemDados(Lang.Label("Nativo"), "Celular_Line", DadosCelular.ItensPesquisadosNativo, tvitemitensPesquisados);
            // The Google leaf reuses the Chrome browser icon.
            CriarTreeViewItemDados("Google", "Explorador_Chrome", DadosCelular.ItensPesquisadosGoogle, tvitemitensPesquisados);
            CriarTreeViewItemDados("Opera Mini", "Explorador_OperaMini", DadosCelular.ItensPesquisadosOperaMini, tvitemitensPesquisados);
            CriarTreeViewItemDados("Safari", "Explorador_Safari", DadosCelular.ItensPesquisadosSafari, tvitemitensPesquisados);

            tvItensParaEnviar.Items.Add(tvitemitensPesquisados);

            #endregion

            #region Notica

            // Notes, activities and user accounts are top-level leaves added in this order.
            CriarTreeViewItemDados(Lang.Label("Notas"), "Ico_CapturaDeTelaNotas", DadosCelular.Notas, tvItensParaEnviar);

            #endregion

            #region Atividades

            // Activities are a top-level leaf, placed after notes.
            CriarTreeViewItemDados(Lang.Label("Atividades"), "Ico_Atividades", DadosCelular.Atividades, tvItensParaEnviar);

            #endregion

            #region Contas
            // User accounts are a top-level leaf, placed after activities.
            CriarTreeViewItemDados(Lang.Label("Contas_de_Usuario"), "Ico_ContasDoUsuario", DadosCelular.ContasUsuario, tvItensParaEnviar);

            #endregion

            #region Conversas

            // Messages parent, wired like the other parents, and the last node added to the tree.
            TreeViewItem tvitemChat = new TreeViewItem
            {
                Header = new UCTreeViewItemDadosCheckBox(Lang.Label("Mensagens"), "Ico_Chat")
            };

            ((UCTreeViewItemDadosCheckBox)tvitemChat.Header).ckItem.Checked += CkItemPai_Checked;
            ((UCTreeViewItemDadosCheckBox)tvitemChat.Header).ckItem.Unchecked += CkItemPai_Checked;
            tvitemChat.MouseLeftButtonUp += TvItem_Selected;

            CriarTreeViewItemDados(Lang.Label("Instagram"), "Ico_ChatInstagram", DadosCelular.MensagensInstagram, tvitemChat);
            CriarTreeViewItemDados(Lang.Label("WhatsApp"), "Ico_ChatWhatsApp", DadosCelular.MensagensWhatsApp, tvitemChat);
            CriarTreeViewItemDados(Lang.Label("Facebook_Messenger"), "Ico_ChatMessenger", DadosCelular.MensagensMessenger, tvitemChat);
            // The TikTok leaf shows the Messenger chat icon, so only its label and MensagensTikTok
            // key identify it.
            CriarTreeViewItemDados(Lang.Label("TikTok"), "Ico_ChatMessenger", DadosCelular.MensagensTikTok, tvitemChat);

            // Adding the messages parent last puts it at the bottom of the tree.
            tvItensParaEnviar.Items.Add(tvitemChat);

            #endregion

        }
    }
}
