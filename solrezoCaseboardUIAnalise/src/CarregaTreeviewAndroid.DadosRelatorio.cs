/*
 * Reads an extraction report XML file and turns its decoded sections into WPF tree nodes that
 * summarise what was found on an Android device. The reader streams the file. For each decodedData
 * element it loads that element into memory and walks a fixed list of section types such as
 * Contact, Call, SMS, Chat, Email and Location. Within a section, entries are counted per source
 * name, each non-zero count becomes a child node with a double-click handler, and the section node
 * is attached to tviDadosAnalisados only when its total is above zero. During the same pass,
 * DadosCelular flags are appended to dispositivo.ItensDisponiveis without duplicates, so the tree
 * and that list are filled together.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        /// <summary>
        /// Appends one node per non-empty report section to tviDadosAnalisados and returns nothing;
        /// its results live only in tviDadosAnalisados.Items and dispositivo.ItensDisponiveis. It
        /// creates TreeViewItem objects and adds them to an existing tree, so it has to run on the
        /// thread that owns tviDadosAnalisados, because WPF elements may only be used from the
        /// thread that created them. eventoRequest is never read here; it is only captured by the
        /// double-click lambdas and passed on to the handlers when the user double-clicks.
        /// </summary>
        private static void CarregarDadosRelatorio(EventoRequesicao eventoRequest, Dispositivo dispositivo, TreeViewItem tviDadosAnalisados)
        {
            // The path in dispositivo.CaminhoRelatorio is opened directly, so a missing or
            // unreadable file makes XmlReader.Create throw before any node is added. The using
            // block disposes the reader, and with it the file, when the loop ends or an exception
            // escapes from inside it.
            using (XmlReader reader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                // The loop walks the nodes in document order without building a tree for them.
                // Only decodedData elements are loaded into memory, so markup outside them costs a
                // scan but no allocation of XElement objects.
                while (reader.Read())
                {
                    // reader.Name is the qualified name, so the match is case-sensitive and a
                    // prefixed name such as x:decodedData would not match. If the file holds
                    // several decodedData elements, each one runs the whole block again and adds
                    // its own full set of section nodes to the same parent.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "decodedData")
                    {
                        // XElement.ReadFrom consumes the whole decodedData subtree and leaves the
                        // reader after its end tag. The as cast yields an XElement because the
                        // reader is positioned on an element node at this point.
                        XElement xElement = XElement.ReadFrom(reader) as XElement;
                        // dados is the sequence of direct children of decodedData. Every section
                        // below looks up its own child in this sequence by type name, so the
                        // sections do not depend on each other, and their order in this method
                        // only sets the order of the nodes in the tree.
                        var dados = xElement.Elements();

                        #region ############################ CONTATOS ###########################
                        //tvi dados analisados 
                        TreeViewItem tviContatos = new TreeViewItem();

                        // tviContatos, created just above, gets a header and a parent only at the
                        // end of this region, and only when itemsContato is above zero. A null
                        // result here means the report has no contact section of this type, and
                        // then all ten source checks are skipped and itemsContato stays 0.
                        XElement xeContatos = dados.GetElementoPorTipo("Contact");
                        // This is the running total of contacts over all sources, shown in the
                        // parent header. Example: 12 WhatsApp, 3 WhatsApp Business and 40 Phone
                        // contacts give itemsContato 55 and a header ending in (55).
                        var itemsContato = 0;
                        if (xeContatos is not null)
                        {
                            // Each source block follows the same pattern. It counts the section's
                            // entries for one source string. When that count is positive, it adds
                            // the count to the total, builds a child node whose header is a
                            // localized label followed by the count, hooks the double-click to the
                            // source's handler, and records the matching DadosCelular flag. A
                            // count of zero changes neither the tree nor the flag list, so sources
                            // absent from the report produce no empty nodes.
                            int contatosWhats = xeContatos.GetContagemItemPorFonteXml("WhatsApp");
                            if (contatosWhats > 0)
                            {
                                // The total is raised before the node is built, so it reflects
                                // exactly the sources that get a child node.
                                itemsContato += contatosWhats;
                                TreeViewItem tviContatosWhats = new TreeViewItem();
                                // The header text is the label, a space and the count in
                                // parentheses. With 12 contacts and a label of WhatsApp, it reads
                                // WhatsApp (12).
                                tviContatosWhats.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({contatosWhats})", "Ico_ContatosWhatsApp");
                                // The lambda captures eventoRequest and dispositivo, so the
                                // handler later receives these same objects. Because dispositivo
                                // is shared, by the time of a double-click it already carries
                                // every flag added during the rest of this method.
                                tviContatosWhats.MouseDoubleClick += (s, e) => tviContatosWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosWhats);

                                // The Any check keeps ItensDisponiveis free of duplicates. This
                                // matters because four WhatsApp variants all map to
                                // ContatosWhatsApp, and without the check the flag would be added
                                // once for each variant that has contacts.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosWhatsApp))
                                {
                                    // The flag is appended to the end of the list, so flags appear
                                    // in the order in which the sections and sources are checked
                                    // in this method.
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
                                }
                            }

                            // WhatsApp Business contacts get a separate child node and their own
                            // handler, but they share the ContatosWhatsApp flag with plain
                            // WhatsApp.
                            int contatosWhatsBusiness = xeContatos.GetContagemItemPorFonteXml("WhatsApp Business");
                            if (contatosWhatsBusiness > 0)
                            {
                                itemsContato += contatosWhatsBusiness;
                                TreeViewItem tviContatosWhatsBusiness = new TreeViewItem();
                                // The label key WhatsApp_Businness is also used for the WhatsApp
                                // Business chat node further down. Renaming it here alone would
                                // make the two headers read differently.
                                tviContatosWhatsBusiness.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Businness")} ({contatosWhatsBusiness})", "Ico_ContatosWhatsApp");
                                tviContatosWhatsBusiness.MouseDoubleClick += (s, e) => tviContatosWhatsAppBusinness_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                // The contact children are added to tviContatos in the order the
                                // sources are checked, so this order is also the order in which
                                // they appear in the tree.
                                tviContatos.Items.Add(tviContatosWhatsBusiness);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
                                }
                            }

                            // GBWhatsApp entries get their own node and handler, yet are again
                            // recorded only as ContatosWhatsApp.
                            int contatosWhatsGb = xeContatos.GetContagemItemPorFonteXml("GBWhatsApp");
                            if (contatosWhatsGb > 0)
                            {
                                itemsContato += contatosWhatsGb;
                                TreeViewItem tviContatosWhatsGb = new TreeViewItem();
                                tviContatosWhatsGb.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_GB")} ({contatosWhatsGb})", "Ico_ContatosWhatsApp");
                                tviContatosWhatsGb.MouseDoubleClick += (s, e) => tviContatosWhatsAppGB_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosWhatsGb);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
                                }
                            }

                            // The Parallel Space source string is passed with its space and
                            // parenthesised suffix unchanged. It is the last of the four sources
                            // that feed the ContatosWhatsApp flag.
                            int contatosWhatsParallelSpace = xeContatos.GetContagemItemPorFonteXml("WhatsApp (Parallel Space)");
                            if (contatosWhatsParallelSpace > 0)
                            {
                                itemsContato += contatosWhatsParallelSpace;
                                TreeViewItem tviContatosWhatsParallelSpace = new TreeViewItem();
                                tviContatosWhatsParallelSpace.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Parallel_Space")} ({contatosWhatsParallelSpace})", "Ico_ContatosWhatsApp");
                                tviContatosWhatsParallelSpace.MouseDoubleClick += (s, e) => tviContatosWhatsAppParallelSpace_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosWhatsParallelSpace);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
                                }
                            }

                            // Facebook contacts record ContatosFacebook, a flag separate from the
                            // Messenger flag set just below, so the two sources are listed as
                            // available independently.
                            int contatosFb = xeContatos.GetContagemItemPorFonteXml("Facebook");
                            if (contatosFb > 0)
                            {
                                itemsContato += contatosFb;
                                TreeViewItem tviContatosFacebook = new TreeViewItem();
                                tviContatosFacebook.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook")} ({contatosFb})", "Ico_ContatosFacebook");
                                tviContatosFacebook.MouseDoubleClick += (s, e) => tviContatosFacebook_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosFacebook);

                                // Only Facebook sets this flag, so for this source the Any check
                                // only guards against a second decodedData element adding the flag
                                // again.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosFacebook))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosFacebook);
                                }
                            }

                            // Messenger contacts have their own node, handler and
                            // ContatosFacebookMessenger flag, so nothing links their availability
                            // to plain Facebook.
                            int contatosFbMessenger = xeContatos.GetContagemItemPorFonteXml("Facebook Messenger");
                            if (contatosFbMessenger > 0)
                            {
                                itemsContato += contatosFbMessenger;
                                TreeViewItem tviContatosFacebookMessenge = new TreeViewItem();
                                tviContatosFacebookMessenge.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook_Messenger")} ({contatosFbMessenger})", "Ico_ContatosMessenger");
                                tviContatosFacebookMessenge.MouseDoubleClick += (s, e) => tviContatosFacebookMessenger_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosFacebookMessenge);

                                // As with Facebook, Messenger is the only source of this flag
                                // within this method.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosFacebookMessenger))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosFacebookMessenger);
                                }
                            }

                            //Contagemo de contatos por sim card
                            int contatosSimCard = xeContatos.GetContagemItemPorFonteXml("SIM Card");
                            // SIM Card, Phone, the source-less entries and Google Quick Search Box
                            // all record ContatosTelefone. Any one of them with entries is enough
                            // to set the flag; the others then only add nodes.
                            if (contatosSimCard > 0)
                            {
                                itemsContato += contatosSimCard;
                                TreeViewItem tviContatosSimCard = new TreeViewItem();
                                tviContatosSimCard.Header = new UCTreeViewItemEXC($"{Lang.Label("Cartao_SIM")} ({contatosSimCard})", "Ico_ContatosDispositivo");
                                tviContatosSimCard.MouseDoubleClick += (s, e) => tviContatosSIMCard_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosSimCard);

                                // The check keeps ContatosTelefone single when later phone-type
                                // sources also have contacts.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
                                }
                            }

                            // Phone contacts appear under the Dispositivo label and open with
                            // tviContatosDispositivo_MouseDoubleClick. The source-less node below
                            // reuses the same handler.
                            int contatosPhone = xeContatos.GetContagemItemPorFonteXml("Phone");
                            if (contatosPhone > 0)
                            {
                                // Phone contacts are added to the same itemsContato total as every
                                // other source, so the parent count mixes all origins.
                                itemsContato += contatosPhone;
                                TreeViewItem tviContatosDispositivo = new TreeViewItem();
                                tviContatosDispositivo.Header = new UCTreeViewItemEXC($"{Lang.Label("Dispositivo")} ({contatosPhone})", "Ico_ContatosDispositivo");
                                tviContatosDispositivo.MouseDoubleClick += (s, e) => tviContatosDispositivo_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosDispositivo);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
                                }
                            }
                            // GetContagemItemPorFonteVazioXml takes no source name. Its result is
                            // shown under the Nao_Identificadas label, added to the same total,
                            // and opened with the Phone handler instead of a handler of its own.
                            int contatosErro = xeContatos.GetContagemItemPorFonteVazioXml();
                            if (contatosErro > 0)
                            {
                                itemsContato += contatosErro;
                                TreeViewItem tviContatosTranferidosMigracao = new TreeViewItem();
                                // Here the handler is attached before the header is set. The order
                                // does not matter, because neither step reads what the other sets.
                                tviContatosTranferidosMigracao.MouseDoubleClick += (s, e) => tviContatosDispositivo_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatosTranferidosMigracao.Header = new UCTreeViewItemEXC($"{Lang.Label("Nao_Identificadas")} ({contatosErro})", "Ico_RegistroLigacoesDispositivo");
                                tviContatos.Items.Add(tviContatosTranferidosMigracao);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
                                }
                            }

                            // Contacts from Google Quick Search Box appear under the Google label
                            // and open with tviContatosNativo_MouseDoubleClick. They record the
                            // same ContatosTelefone flag as the phone and SIM contacts.
                            int contatosPlayServicos = xeContatos.GetContagemItemPorFonteXml("Google Quick Search Box");
                            if (contatosPlayServicos > 0)
                            {
                                itemsContato += contatosPlayServicos;
                                TreeViewItem tviContatosPlayServicos = new TreeViewItem();
                                tviContatosPlayServicos.Header = new UCTreeViewItemEXC($"{Lang.Label("Google")} ({contatosPlayServicos})", "Ico_ContatosDispositivo");
                                tviContatosPlayServicos.MouseDoubleClick += (s, e) => tviContatosNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviContatos.Items.Add(tviContatosPlayServicos);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContatosTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
                                }
                            }
                        }


                        // The total is the sum of the ten counts, not the size of the section, so
                        // entries that none of the checks count do not appear in it. When every
                        // count is 0, itemsContato stays 0 and tviContatos is dropped without ever
                        // being attached.
                        if (itemsContato > 0)
                        {
                            // The parent header is set only here, after all children are known,
                            // because its count is the final value of itemsContato.
                            tviContatos.Header = new UCTreeViewItemEXC($"{Lang.Label("Contatos")} ({itemsContato})", "Ico_Contatos");
                            // The contacts node is the first section added to tviDadosAnalisados
                            // in each decodedData pass, so it appears before calls and messages.
                            tviDadosAnalisados.Items.Add(tviContatos);
                        }
                        #endregion ############################ CONTATOS ###########################

                        #region ############################ LIGAÇÕES ###########################

                        // Calls follow the contacts pattern with their own running total,
                        // itemsLigacoes. tviLigacoes is attached only at the end of the region,
                        // and only if that total is positive.
                        TreeViewItem tviLigacoes = new TreeViewItem();
                        XElement xeLigacoes = dados.GetElementoPorTipo("Call");
                        var itemsLigacoes = 0;
                        if (xeLigacoes != null)
                        {
                            // Logs Table entries and the source-less entries below both record
                            // LigacoesTelefone, while all four WhatsApp variants share
                            // LigacoesWhatsApp.
                            int TabelaDeLog = xeLigacoes.GetContagemItemPorFonteXml("Logs Table");
                            if (TabelaDeLog > 0)
                            {
                                // Logs Table calls are checked first, so when present they are the
                                // first child under the calls node.
                                itemsLigacoes += TabelaDeLog;
                                TreeViewItem tviLigacoesTabelaLog = new TreeViewItem();
                                tviLigacoesTabelaLog.MouseDoubleClick += (s, e) => TviLigacoesLogTable_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviLigacoesTabelaLog.Header = new UCTreeViewItemEXC($"{Lang.Label("Tabela_de_Log")} ({TabelaDeLog})", "Ico_RegistroLigacoesDispositivo");
                                tviLigacoes.Items.Add(tviLigacoesTabelaLog);

                                // Whichever of Logs Table or the source-less calls is found first
                                // sets LigacoesTelefone; the other then only adds its node.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesTelefone);
                                }
                            }

                            // WhatsApp calls are counted with the same source string as WhatsApp
                            // contacts, but against the Call section, so the two counts are
                            // independent.
                            int ligWhatsApp = xeLigacoes.GetContagemItemPorFonteXml("WhatsApp");
                            if (ligWhatsApp > 0)
                            {
                                itemsLigacoes += ligWhatsApp;
                                TreeViewItem tviLigWhatsApp = new TreeViewItem();
                                // Every call handler in this section is given a fifth argument,
                                // and every node here passes null for it.
                                tviLigWhatsApp.MouseDoubleClick += (s, e) => TviLigacoeWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviLigWhatsApp.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({ligWhatsApp})", "Ico_RegistroLigacoesWhatsApp");
                                tviLigacoes.Items.Add(tviLigWhatsApp);

                                // The first WhatsApp variant with calls sets LigacoesWhatsApp, and
                                // the remaining variants only add their nodes.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
                                }
                            }

                            // WhatsApp Business calls have their own handler, distinct from the
                            // plain WhatsApp call handler.
                            int ligWhatsAppBusiness = xeLigacoes.GetContagemItemPorFonteXml("WhatsApp Business");
                            if (ligWhatsAppBusiness > 0)
                            {
                                itemsLigacoes += ligWhatsAppBusiness;
                                TreeViewItem tviLigWhatsAppBusiness = new TreeViewItem();
                                tviLigWhatsAppBusiness.MouseDoubleClick += (s, e) => TviLigacoeWhatsAppBusinness_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                // Unlike the other call nodes, this header uses the literal text
                                // WhatsApp Business instead of a Lang.Label lookup, so it reads
                                // the same in every language.
                                tviLigWhatsAppBusiness.Header = new UCTreeViewItemEXC($"WhatsApp Business ({ligWhatsAppBusiness})", "Ico_RegistroLigacoesWhatsApp");
                                tviLigacoes.Items.Add(tviLigWhatsAppBusiness);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
                                }
                            }

                            // GBWhatsApp calls add to itemsLigacoes and share the LigacoesWhatsApp
                            // flag.
                            int ligWhatsAppGB = xeLigacoes.GetContagemItemPorFonteXml("GBWhatsApp");
                            if (ligWhatsAppGB > 0)
                            {
                                itemsLigacoes += ligWhatsAppGB;
                                TreeViewItem tviLigWhatsAppGB = new TreeViewItem();
                                tviLigWhatsAppGB.MouseDoubleClick += (s, e) => TviLigacoeWhatsAppGB_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviLigWhatsAppGB.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_GB")} ({ligWhatsAppGB})", "Ico_RegistroLigacoesWhatsApp");
                                tviLigacoes.Items.Add(tviLigWhatsAppGB);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
                                }
                            }

                            // Parallel Space calls are the last WhatsApp variant checked for
                            // calls.
                            int ligWhatsAppParallelSpace = xeLigacoes.GetContagemItemPorFonteXml("WhatsApp (Parallel Space)");
                            if (ligWhatsAppParallelSpace > 0)
                            {
                                itemsLigacoes += ligWhatsAppParallelSpace;
                                TreeViewItem tviLigWhatsAppParallelSpace = new TreeViewItem();
                                tviLigWhatsAppParallelSpace.MouseDoubleClick += (s, e) => TviLigacoeWhatsAppParallelSpace_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviLigWhatsAppParallelSpace.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Parallel_Space")} ({ligWhatsAppParallelSpace})", "Ico_RegistroLigacoesWhatsApp");
                                tviLigacoes.Items.Add(tviLigWhatsAppParallelSpace);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
                                }
                            }

                            // Source-less calls are counted without a source string, shown as
                            // Nao_Identificadas, and opened with their own handler. Source-less
                            // contacts, by contrast, reuse the Phone contact handler.
                            int ligNaoIdentificado = xeLigacoes.GetContagemItemPorFonteVazioXml();
                            if (ligNaoIdentificado > 0)
                            {
                                itemsLigacoes += ligNaoIdentificado;
                                TreeViewItem tviLigacoesNaoIdentificadas = new TreeViewItem();
                                tviLigacoesNaoIdentificadas.MouseDoubleClick += (s, e) => TviLigacoesNaoIdentificadas_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviLigacoesNaoIdentificadas.Header = new UCTreeViewItemEXC($"{Lang.Label("Nao_Identificadas")} ({ligNaoIdentificado})", "Ico_RegistroLigacoesDispositivo");
                                tviLigacoes.Items.Add(tviLigacoesNaoIdentificadas);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.LigacoesTelefone))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesTelefone);
                                }
                            }
                        }
                        // Example: 30 Logs Table calls and 5 WhatsApp calls give itemsLigacoes 35
                        // and a header ending in (35). A call that none of the five checks counts
                        // is left out of this number.
                        if (itemsLigacoes > 0)
                        {
                            tviLigacoes.Header = new UCTreeViewItemEXC($"{Lang.Label("Registro_de_Ligacoes")} ({itemsLigacoes})", "Ico_RegistroLigacoes");
                            // The calls node is attached after contacts and before SMS, matching
                            // the order of the regions.
                            tviDadosAnalisados.Items.Add(tviLigacoes);
                        }
                        #endregion ############################ LIGAÇÕES ###########################

                        #region ############################ SMS ###########################

                        // The SMS node collects two report sections: the SMS section, split by
                        // source, and the InstantMessage section, counted as a whole. Both add to
                        // itemsSMS.
                        TreeViewItem tviSMS = new TreeViewItem();
                        XElement xeSMS = dados.GetElementoPorTipo("SMS");
                        var itemsSMS = 0;
                        // Without an SMS section, both SMS source checks are skipped, but the
                        // InstantMessage check below still runs.
                        if (xeSMS is not null)
                        {
                            if (xeSMS is not null)
                            {
                                // Logs Table messages record SMSTabelaLog and SIM Card messages
                                // record SMSNativo, so the two SMS sources are tracked as separate
                                // flags.
                                int countSmsTabelaLog = xeSMS.GetContagemItemPorFonteXml("Logs Table");
                                if (countSmsTabelaLog > 0)
                                {
                                    itemsSMS += countSmsTabelaLog;
                                    TreeViewItem tviSMSCallLog = new TreeViewItem();
                                    // The Logs Table SMS node opens with
                                    // tviSMSCallLog_MouseDoubleClick, which differs from the Logs
                                    // Table call handler used in the previous region.
                                    tviSMSCallLog.MouseDoubleClick += (s, e) => tviSMSCallLog_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                    tviSMSCallLog.Header = new UCTreeViewItemEXC($"{Lang.Label("Tabela_de_Log")} ({countSmsTabelaLog})", "Ico_MensagensSMS");
                                    tviSMS.Items.Add(tviSMSCallLog);

                                    if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSTabelaLog))
                                    {
                                        dispositivo.ItensDisponiveis.Add(DadosCelular.SMSTabelaLog);
                                    }
                                }
                            }

                            // SIM Card messages are shown under the Cartao_SIM label and opened
                            // with TviSMSNativas_MouseDoubleClick.
                            int countSmsNativas = xeSMS.GetContagemItemPorFonteXml("SIM Card");
                            if (countSmsNativas > 0)
                            {
                                itemsSMS += countSmsNativas;
                                TreeViewItem tviSMSNativas = new TreeViewItem();
                                tviSMSNativas.MouseDoubleClick += (s, e) => TviSMSNativas_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviSMSNativas.Header = new UCTreeViewItemEXC($"{Lang.Label("Cartao_SIM")} ({countSmsNativas})", "Ico_MensagensSMS");
                                tviSMS.Items.Add(tviSMSNativas);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSNativo))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.SMSNativo);
                                }
                            }
                        }

                        // This lookup sits outside the SMS null check, so the SMS node can still
                        // appear with only the IMS child when the report has no SMS section.
                        XElement xeSMSIMS = dados.GetElementoPorTipo("InstantMessage");
                        if (xeSMSIMS is not null)
                        {
                            // Every direct child of the InstantMessage section is counted, with no
                            // filtering by source. For example, 7 child elements give the
                            // IMS_Service node a count of 7 and add 7 to itemsSMS.
                            var countSmsIMS = xeSMSIMS.Elements().Count();
                            if (countSmsIMS > 0)
                            {
                                itemsSMS += countSmsIMS;
                                TreeViewItem tviSmsIMS = new TreeViewItem();
                                tviSmsIMS.MouseDoubleClick += (s, e) => tviSMSIMS_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviSmsIMS.Header = new UCTreeViewItemEXC($"{Lang.Label("IMS_Service")} ({countSmsIMS})", "Ico_MensagensSMS");
                                tviSMS.Items.Add(tviSmsIMS);

                                // SMSIMS is recorded only when the InstantMessage section has at
                                // least one child.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.SMSIMS))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.SMSIMS);
                                }
                            }
                        }
                        // Example: 10 Logs Table, 4 SIM Card and 7 instant messages give a header
                        // ending in (21).
                        if (itemsSMS > 0)
                        {
                            tviSMS.Header = new UCTreeViewItemEXC($"{Lang.Label("Mensagens_SMS")} ({itemsSMS})", "Ico_MensagensSMS");
                            tviDadosAnalisados.Items.Add(tviSMS);
                        }
                        #endregion ############################ SMS ###########################

                        #region ############################ CONVERSAS ###########################

                        //tvi dados analisados 
                        TreeViewItem tviConversas = new TreeViewItem();
                        // Chat nodes show two figures: the number of conversations from
                        // GetContagemItemPorFonteXml and the number of messages inside those
                        // conversations.
                        XElement xeConversas = dados.GetElementoPorTipo("Chat");
                        // totalConversas and totalMensagens accumulate separately and appear side
                        // by side in the parent header.
                        var totalConversas = 0;
                        var totalMensagens = 0;
                        if (xeConversas != null)
                        {
                            // The message count is taken only after a source has at least one
                            // conversation, so sources without conversations cost no second pass
                            // over the section.
                            int countConversasNativas = xeConversas.GetContagemItemPorFonteXml("Native Messages");
                            if (countConversasNativas > 0)
                            {
                                // RelatorioExtracaoHelper.GetElementos selects the conversation
                                // elements for the source, and GetContagemItemNodeXml counts their
                                // Messages items. The same source string is passed to both the
                                // conversation count and this selection, so the two figures
                                // describe the same conversations.
                                int countMessages = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "Native Messages"), "Messages");
                                totalConversas += countConversasNativas;
                                totalMensagens += countMessages;
                                TreeViewItem tviConversasNativas = new TreeViewItem();
                                tviConversasNativas.MouseDoubleClick += (s, e) => TviChatsNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                // Example: 3 native conversations holding 85 messages produce a
                                // header of the form Nativo (3) (85 Mensagens), with both words
                                // coming from Lang.Label.
                                tviConversasNativas.Header = new UCTreeViewItemEXC($"{Lang.Label("Nativo")} ({countConversasNativas}) ({countMessages} {Lang.Label("Mensagens")})", "Ico_ChatDispositivo");
                                tviConversas.Items.Add(tviConversasNativas);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensNativo))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensNativo);
                                }
                            }

                            // WhatsApp chats record MensagensWhatsApp, the flag they share with
                            // the Business, GB and Parallel Space variants below.
                            int countConversasWhats = xeConversas.GetContagemItemPorFonteXml("WhatsApp");
                            if (countConversasWhats > 0)
                            {
                                // The message count uses the same WhatsApp source string as the
                                // conversation count above, so the two numbers refer to the same
                                // conversations.
                                int countMessagesWhats = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "WhatsApp"), "Messages");
                                totalConversas += countConversasWhats;
                                totalMensagens += countMessagesWhats;
                                TreeViewItem tviConversasWhats = new TreeViewItem();
                                tviConversasWhats.MouseDoubleClick += (s, e) => TviChatsWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviConversasWhats.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({countConversasWhats}) ({countMessagesWhats} {Lang.Label("Mensagens")})", "Ico_ChatWhatsApp");
                                tviConversas.Items.Add(tviConversasWhats);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
                                }
                            }

                            int countConversasWhatsBusiness = xeConversas.GetContagemItemPorFonteXml("WhatsApp Business");
                            if (countConversasWhatsBusiness > 0)
                            {
                                int countMessagesWhatsBusiness = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "WhatsApp Business"), "Messages");
                                totalConversas += countConversasWhatsBusiness;
                                totalMensagens += countMessagesWhatsBusiness;
                                TreeViewItem tviConversasWhatsBusiness = new TreeViewItem();
                                // WhatsApp Business chats reuse TviChatsWhatsApp_MouseDoubleClick,
                                // the same handler as plain WhatsApp, while the GB and Parallel
                                // Space variants each have their own handler.
                                tviConversasWhatsBusiness.MouseDoubleClick += (s, e) => TviChatsWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviConversasWhatsBusiness.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Businness")} ({countConversasWhatsBusiness}) ({countMessagesWhatsBusiness} {Lang.Label("Mensagens")})", "Ico_ChatWhatsApp");
                                tviConversas.Items.Add(tviConversasWhatsBusiness);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
                                }
                            }

                            int countConversasWhatsGB = xeConversas.GetContagemItemPorFonteXml("GBWhatsApp");
                            if (countConversasWhatsGB > 0)
                            {
                                // GBWhatsApp messages are counted by the same helper pair as the
                                // other chat sources and added to totalMensagens.
                                int countMessagesWhatsGB = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "GBWhatsApp"), "Messages");
                                totalConversas += countConversasWhatsGB;
                                totalMensagens += countMessagesWhatsGB;
                                TreeViewItem tviConversasWhatsGB = new TreeViewItem();
                                tviConversasWhatsGB.MouseDoubleClick += (s, e) => TviChatsWhatsAppGB_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviConversasWhatsGB.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_GB")} ({countConversasWhatsGB}) ({countMessagesWhatsGB} {Lang.Label("Mensagens")})", "Ico_ChatWhatsApp");
                                tviConversas.Items.Add(tviConversasWhatsGB);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
                                }
                            }

                            int countConversasWhatsParallelSpace = xeConversas.GetContagemItemPorFonteXml("WhatsApp (Parallel Space)");
                            if (countConversasWhatsParallelSpace > 0)
                            {
                                // Parallel Space conversations and messages both add to the
                                // totals, with the full source string including its parenthesised
                                // suffix.
                                int countMessagesWhatsParallelSpace = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "WhatsApp (Parallel Space)"), "Messages");
                                totalConversas += countConversasWhatsParallelSpace;
                                totalMensagens += countMessagesWhatsParallelSpace;
                                TreeViewItem tviConversasWhatsParallelSpace = new TreeViewItem();
                                tviConversasWhatsParallelSpace.MouseDoubleClick += (s, e) => TviChatsWhatsAppParallelSpace_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviConversasWhatsParallelSpace.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Parallel_Space")} ({countConversasWhatsParallelSpace}) ({countMessagesWhatsParallelSpace} {Lang.Label("Mensagens")})", "Ico_ChatWhatsApp");
                                tviConversas.Items.Add(tviConversasWhatsParallelSpace);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensWhatsApp))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
                                }
                            }

                            // Instagram chats still add their message count to totalMensagens, but
                            // their header shows only the conversation count.
                            int countConversasInstagram = xeConversas.GetContagemItemPorFonteXml("Instagram");
                            if (countConversasInstagram > 0)
                            {
                                int countMessagesInstagram = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "Instagram"), "Messages");
                                totalConversas += countConversasInstagram;
                                totalMensagens += countMessagesInstagram;
                                TreeViewItem tviConversasInstagram = new TreeViewItem();
                                // Unlike the other chat handlers,
                                // TviChatsInstagram_MouseDoubleClick is called without a fifth
                                // argument.
                                tviConversasInstagram.MouseDoubleClick += (s, e) => TviChatsInstagram_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                // This header is built by string concatenation instead of
                                // interpolation; for 2 conversations it reads Instagram (2).
                                tviConversasInstagram.Header = new UCTreeViewItemEXC(Lang.Label("Instagram") + " (" + countConversasInstagram + ")", "Ico_ChatInstagram");
                                tviConversas.Items.Add(tviConversasInstagram);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensInstagram))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensInstagram);
                                }
                            }

                            int countConversasFbMessenger = xeConversas.GetContagemItemPorFonteXml("Facebook Messenger");
                            if (countConversasFbMessenger > 0)
                            {
                                // The Messenger message count is computed and added to
                                // totalMensagens even though this node's header does not show it.
                                int countMessagesFbMessenger = RelatorioExtracaoHelper.GetContagemItemNodeXml(RelatorioExtracaoHelper.GetElementos(xeConversas, "Facebook Messenger"), "Messages");
                                totalConversas += countConversasFbMessenger;
                                totalMensagens += countMessagesFbMessenger;
                                TreeViewItem tviConversasFbMessenger = new TreeViewItem();
                                tviConversasFbMessenger.MouseDoubleClick += (s, e) => TviChatsMessenger_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                // The Messenger header shows only the conversation count, under
                                // the Messenger label key rather than Facebook_Messenger.
                                tviConversasFbMessenger.Header = new UCTreeViewItemEXC($"{Lang.Label("Messenger")} ({countConversasFbMessenger})", "Ico_ChatMessenger");
                                tviConversas.Items.Add(tviConversasFbMessenger);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.MensagensMessenger))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensMessenger);
                                }
                            }
                        }
                        // Example: 4 WhatsApp conversations with 120 messages and 2 Instagram
                        // conversations with 30 messages give Conversas (6) (150), while the
                        // Instagram child shows only (2). The parent is attached only when at
                        // least one conversation was counted.
                        if (totalConversas > 0)
                        {
                            tviConversas.Header = new UCTreeViewItemEXC(Lang.Label("Conversas") + $" ({totalConversas}) ({totalMensagens})", "Ico_Chat");
                            tviDadosAnalisados.Items.Add(tviConversas);
                        }
                        #endregion ############################ CONVERSAS ###########################

                        #region ####################### E-MAILS ###########################
                        //tvi dados analisados 
                        TreeViewItem tviEmails = new TreeViewItem();

                        // Emails are grouped by account rather than by source, so the number of
                        // child nodes depends on the data instead of on a fixed list of sources.
                        XElement xeEmails = dados.GetElementoPorTipo("Email");
                        if (xeEmails is not null)
                        {
                            // total is declared inside the null check, so the email parent node
                            // can only be attached from within this block.
                            int total = 0;
                            // Each email element is keyed by the value of the first child element
                            // of its first child whose name attribute equals Account. The
                            // null-conditional chain makes the key null when there is no such
                            // field or the field has no child element, so those emails fall into
                            // one shared null-keyed group.
                            var groupmails = xeEmails.Elements().GroupBy(x => x.Elements().FirstOrDefault(t => t.Attribute("name")?.Value == "Account")?.Elements().FirstOrDefault()?.Value);

                            // countMails is the number of distinct account keys. GroupBy is
                            // deferred, so groupmails is grouped anew each time it is enumerated,
                            // by the Count here and again by the Sum and the foreach below.
                            var countMails = groupmails.Count();
                            // subCounts is the number of emails over all groups. Example: 3 emails
                            // from one account and 2 from another give countMails 2 and subCounts
                            // 5.
                            var subCounts = groupmails.Sum(x => x.Count());

                            // countMails is positive exactly when the Email section has at least
                            // one child element, because every element lands in some group,
                            // including the null-keyed one.
                            if (countMails > 0)
                            {
                                total += subCounts;
                                // Groups come out in the order in which their keys first appear
                                // among the email elements, which sets the order of the account
                                // nodes.
                                foreach (var item in groupmails)
                                {
                                    TreeViewItem tviEmailMobile = new TreeViewItem();
                                    // The header is the account key followed by the group size. A
                                    // null key is concatenated as an empty string, so a group of 3
                                    // emails without an account shows only a space and (3).
                                    tviEmailMobile.Header = new UCTreeViewItemEXC(item.Key + " (" + item.Count() + ")", "Ico_CapturaDeTelaEmails");
                                    // The foreach variable is a fresh variable for each iteration
                                    // in C#, so each lambda keeps its own group and passes that
                                    // group's key to TviEmailsGMail_MouseDoubleClick; null is
                                    // passed as the last argument.
                                    tviEmailMobile.MouseDoubleClick += (s, e) => TviEmailsGMail_MouseDoubleClick(s, e, eventoRequest, dispositivo, item.Key, null);
                                    tviEmails.Items.Add(tviEmailMobile);
                                }
                                // The Email flag is recorded once for the whole section, not once
                                // per account.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Email))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.Email);
                                }
                            }

                            // total equals subCounts here. Unlike the other sections, the parent
                            // node is attached inside the section's null check.
                            if (total > 0)
                            {
                                tviEmails.Header = new UCTreeViewItemEXC($"{Lang.Label("Emails")} ({total})", "Ico_CapturaDeTelaEmails");
                                tviDadosAnalisados.Items.Add(tviEmails);
                            }
                        }
                        #endregion  ####################### E-MAILS ###########################

                        #region ####################### LOCALIZAÇÕES ###########################

                        // Location children are added per source, but the Localizacao flag is
                        // recorded once for the whole section, and only after the total is known
                        // to be positive.
                        TreeViewItem tviLocalizacoes = new TreeViewItem();
                        var xeLocalizacoes = dados.GetElementoPorTipo("Location");
                        var totalLocalizacoes = 0;
                        if (xeLocalizacoes is not null)
                        {
                            // Google Maps, Chrome, Gmail and Facebook locations all use
                            // TviLocalizacoesGoogle_MouseDoubleClick and differ only in the source
                            // string passed as its last argument. That string is the same one
                            // counted here, so changing one without the other would make the
                            // node's count and its handler refer to different entries.
                            int countLocalGoogleMaps = xeLocalizacoes.GetContagemItemPorFonteXml("Google Maps");
                            if (countLocalGoogleMaps > 0)
                            {
                                totalLocalizacoes += countLocalGoogleMaps;
                                TreeViewItem tviLocalGoogleMaps = new TreeViewItem();
                                tviLocalGoogleMaps.MouseDoubleClick += (s, e) => TviLocalizacoesGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo, "Google Maps");
                                tviLocalGoogleMaps.Header = new UCTreeViewItemEXC($"{Lang.Label("Maps")} ({countLocalGoogleMaps})", "Ico_ChatInstagram");
                                tviLocalizacoes.Items.Add(tviLocalGoogleMaps);
                            }

                            // Chrome locations are counted against the Location section,
                            // separately from the Chrome counts in the browsing-history and
                            // searched-items regions.
                            int countLocalChrome = xeLocalizacoes.GetContagemItemPorFonteXml("Chrome");
                            if (countLocalChrome > 0)
                            {
                                totalLocalizacoes += countLocalChrome;
                                TreeViewItem tviLocalChrome = new TreeViewItem();
                                tviLocalChrome.MouseDoubleClick += (s, e) => TviLocalizacoesGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo, "Chrome");
                                tviLocalChrome.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")} ({countLocalChrome})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalChrome);
                            }

                            int countLocalGmail = xeLocalizacoes.GetContagemItemPorFonteXml("Gmail");
                            if (countLocalGmail > 0)
                            {
                                totalLocalizacoes += countLocalGmail;
                                TreeViewItem tviLocalGmail = new TreeViewItem();
                                tviLocalGmail.MouseDoubleClick += (s, e) => TviLocalizacoesGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo, "Gmail");
                                tviLocalGmail.Header = new UCTreeViewItemEXC($"{Lang.Label("Gmail")} ({countLocalGmail})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalGmail);
                            }

                            // WhatsApp and Parallel Space locations use dedicated handlers that
                            // are given null as their last argument. No source-specific flag is
                            // set for either of them.
                            int countLocalWhats = xeLocalizacoes.GetContagemItemPorFonteXml("WhatsApp");
                            if (countLocalWhats > 0)
                            {
                                totalLocalizacoes += countLocalWhats;
                                TreeViewItem tviLocalWhats = new TreeViewItem();
                                tviLocalWhats.MouseDoubleClick += (s, e) => tviLocalizacoesWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviLocalWhats.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({countLocalWhats})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalWhats);
                            }

                            int countLocalWhatsParallelSpace = xeLocalizacoes.GetContagemItemPorFonteXml("WhatsApp (Parallel Space)");
                            if (countLocalWhatsParallelSpace > 0)
                            {
                                totalLocalizacoes += countLocalWhatsParallelSpace;
                                TreeViewItem tviLocalizacoesWhatsParallelSpace = new TreeViewItem();
                                tviLocalizacoesWhatsParallelSpace.MouseDoubleClick += (s, e) => tviLocalizacoesWhatsAppParallelSpace_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviLocalizacoesWhatsParallelSpace.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp_Parallel_Space")} ({countLocalWhatsParallelSpace})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalizacoesWhatsParallelSpace);
                            }


                            // Source-less locations appear under the Nativo label and open with
                            // TviLocalizacoesArquivos_MouseDoubleClick.
                            int countLocalErro = xeLocalizacoes.GetContagemItemPorFonteVazioXml();
                            if (countLocalErro > 0)
                            {
                                totalLocalizacoes += countLocalErro;
                                TreeViewItem tviLocalizacoesNativo = new TreeViewItem();
                                tviLocalizacoesNativo.MouseDoubleClick += (s, e) => TviLocalizacoesArquivos_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviLocalizacoesNativo.Header = new UCTreeViewItemEXC($"{Lang.Label("Nativo")} ({countLocalErro})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalizacoesNativo);
                            }

                            // Facebook is checked after the source-less count, so its node follows
                            // Nativo in the tree.
                            int countLocalizacoesFacebook = xeLocalizacoes.GetContagemItemPorFonteXml("Facebook");
                            if (countLocalizacoesFacebook > 0)
                            {
                                totalLocalizacoes += countLocalizacoesFacebook;
                                TreeViewItem tviLocalizacoesFacebook = new TreeViewItem();
                                tviLocalizacoesFacebook.MouseDoubleClick += (s, e) => TviLocalizacoesGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo, "Facebook");
                                tviLocalizacoesFacebook.Header = new UCTreeViewItemEXC($"{Lang.Label("Facebook")} ({countLocalizacoesFacebook})", "Ico_Localizacoes");
                                tviLocalizacoes.Items.Add(tviLocalizacoesFacebook);
                            }

                            // Example: 20 Google Maps and 5 Chrome locations give Localizacoes
                            // (25) and add Localizacao to ItensDisponiveis. If every count is 0,
                            // neither the node nor the flag appears.
                            if (totalLocalizacoes > 0)
                            {
                                tviLocalizacoes.Header = new UCTreeViewItemEXC($"{Lang.Label("Localizacoes")} ({totalLocalizacoes})", "Ico_Localizacoes");
                                tviDadosAnalisados.Items.Add(tviLocalizacoes);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Localizacao))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.Localizacao);
                                }
                            }

                        }
                        #endregion ####################### LOCALIZAÇÕES ###########################

                        #region ####################### CALENDÁRIOS ###########################

                        //tvi dados analisados 
                        TreeViewItem tviCalendarios = new TreeViewItem();
                        // Calendar entries are not split by source: every child of the
                        // CalendarEntry section is counted and shown under a single Google child.
                        XElement xeCalendarios = dados.GetElementoPorTipo("CalendarEntry");


                        if (xeCalendarios is not null)
                        {
                            int countCalendariosGoogle = xeCalendarios.Elements().Count();

                            // With no entries, neither the child, the parent nor the Calendario
                            // flag is created, even though the section exists.
                            if (countCalendariosGoogle > 0)
                            {
                                TreeViewItem tviCalendariosGoogle = new TreeViewItem();
                                tviCalendariosGoogle.MouseDoubleClick += (s, e) => TviCalendarioGoogle_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviCalendariosGoogle.Header = new UCTreeViewItemEXC($"{Lang.Label("Google")} ({countCalendariosGoogle})", "Ico_Calendario");
                                tviCalendarios.Items.Add(tviCalendariosGoogle);
                                // The parent header repeats the child's count because it has only
                                // this one child; for example, 9 entries give both Google (9) and
                                // Calendario (9).
                                tviCalendarios.Header = new UCTreeViewItemEXC($"{Lang.Label("Calendario")} ({countCalendariosGoogle})", "Ico_Calendario");
                                tviDadosAnalisados.Items.Add(tviCalendarios);

                                // Calendario is recorded in the same branch that attaches the
                                // node, so the flag and the node appear or are left out together.
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.Calendario))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.Calendario);
                                }
                            }
                        }
                        #endregion ####################### CALENDÁRIOS ###########################

                        #region ####################### HIST NAVEGACAO; ###########################

                        //tvi dados analisados 
                        TreeViewItem tviHistNavegacao = new TreeViewItem();
                        // Browsing history maps its sources onto three flags: Android Browser to
                        // HistoricoDeNavegacao, both Chrome sources to HistoricoChrome, and Gmail
                        // to HistoricoGmail.
                        XElement xeNavegacao = dados.GetElementoPorTipo("VisitedPage");
                        var itemsNavegacao = 0;
                        if (xeNavegacao is not null)
                        {
                            int countNavegacaoNativo = xeNavegacao.GetContagemItemPorFonteXml("Android Browser");
                            if (countNavegacaoNativo > 0)
                            {
                                itemsNavegacao += countNavegacaoNativo;
                                TreeViewItem tviNavNativa = new TreeViewItem();
                                tviNavNativa.MouseDoubleClick += (s, e) => tviHistoricosNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo, null); ;
                                tviNavNativa.Header = new UCTreeViewItemEXC($"{Lang.Label("Android")} ({countNavegacaoNativo})", "Ico_HiscoricoWeb");
                                tviHistNavegacao.Items.Add(tviNavNativa);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoDeNavegacao))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoDeNavegacao);
                                }
                            }

                            // Plain Chrome visits are counted apart from synced Chrome data, which
                            // has its own node just below.
                            int countNavegacaoChrome = xeNavegacao.GetContagemItemPorFonteXml("Chrome");
                            if (countNavegacaoChrome > 0)
                            {
                                itemsNavegacao += countNavegacaoChrome;
                                TreeViewItem tviNavChrome = new TreeViewItem();
                                tviNavChrome.MouseDoubleClick += (s, e) => TviHistoricosChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviNavChrome.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")} ({countNavegacaoChrome})", "Explorador_Chrome");
                                tviHistNavegacao.Items.Add(tviNavChrome);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoChrome))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoChrome);
                                }
                            }

                            // Chrome : synced data has its own node and handler but records the
                            // same HistoricoChrome flag as plain Chrome. Its header joins two
                            // labels with a colon, for example Chrome:Sincronizado (14).
                            var countNavegacaoChromeSinc = xeNavegacao.GetContagemItemPorFonteXml("Chrome : synced data");
                            if (countNavegacaoChromeSinc > 0)
                            {
                                itemsNavegacao += countNavegacaoChromeSinc;
                                TreeViewItem tvinavChromeSinc = new TreeViewItem();
                                tvinavChromeSinc.MouseDoubleClick += (s, e) => tviHistoricosChromeSincronizado_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tvinavChromeSinc.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")}:{Lang.Label("Sincronizado")} ({countNavegacaoChromeSinc})", "Explorador_Chrome");
                                tviHistNavegacao.Items.Add(tvinavChromeSinc);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoChrome))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoChrome);
                                }
                            }

                            // Gmail history records HistoricoGmail, a flag set by no other source
                            // in this method.
                            var countNavegacaoGmail = xeNavegacao.GetContagemItemPorFonteXml("Gmail");
                            if (countNavegacaoGmail > 0)
                            {
                                itemsNavegacao += countNavegacaoGmail;
                                TreeViewItem tviNavGmail = new TreeViewItem();
                                tviNavGmail.MouseDoubleClick += (s, e) => TviHistoricosGmail_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviNavGmail.Header = new UCTreeViewItemEXC($"{Lang.Label("Gmail")} ({countNavegacaoGmail})", "Ico_CapturaDeTelaEmails");
                                tviHistNavegacao.Items.Add(tviNavGmail);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.HistoricoGmail))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoGmail);
                                }
                            }
                        }

                        // Example: 50 Android Browser and 200 Chrome visits give itemsNavegacao
                        // 250 and a header ending in (250).
                        if (itemsNavegacao > 0)
                        {
                            tviHistNavegacao.Header = new UCTreeViewItemEXC($"{Lang.Label("Historico_de_Nagevacao")} ({itemsNavegacao})", "Ico_HiscoricoWeb");
                            tviDadosAnalisados.Items.Add(tviHistNavegacao);
                        }

                        #endregion ####################### HIST NAVEGACAO; ###########################

                        #region ####################### APP INSTALADOS; ###########################

                        //tvi dados analisados 
                        TreeViewItem tviAplicativosinstalados = new TreeViewItem();
                        // Installed applications, autofill and cookies each become a single leaf
                        // node that counts every child of its section. None of these three records
                        // a flag in ItensDisponiveis.
                        var xeAplicativosInstalados = dados.GetElementoPorTipo("InstalledApplication");
                        if (xeAplicativosInstalados is not null)
                        {
                            var countApp = xeAplicativosInstalados.Elements().Count();

                            if (countApp > 0)
                            {
                                // The header and handler are set on the section node itself
                                // because it has no children, so a double-click on it opens the
                                // list directly.
                                tviAplicativosinstalados.Header = new UCTreeViewItemEXC($"{Lang.Label("Aplicativos_Instalados")} ({countApp})", "Ico_AppInfo");
                                tviAplicativosinstalados.MouseDoubleClick += (s, e) => tviAplicativosInstalados_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviDadosAnalisados.Items.Add(tviAplicativosinstalados);
                            }
                        }
                        #endregion ####################### APP INSTALADOS; ###########################

                        #region ####################### AUTO COMPLETAR; ###########################

                        //tvi dados analisados 
                        TreeViewItem tvidadosAutoCompletar = new TreeViewItem();
                        var xeAutoCompletar = dados.GetElementoPorTipo("Autofill");
                        if (xeAutoCompletar is not null)
                        {
                            // Autofill entries are counted in full, with no split by source.
                            var countAuto = xeAutoCompletar.Elements().Count();

                            if (countAuto > 0)
                            {
                                tvidadosAutoCompletar.Header = new UCTreeViewItemEXC($"{Lang.Label("Autocompletar")} ({countAuto})", "Ico_Atividades");
                                tvidadosAutoCompletar.MouseDoubleClick += (s, e) => tviAutoCompletar_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviDadosAnalisados.Items.Add(tvidadosAutoCompletar);
                            }
                        }
                        #endregion ####################### AUTO COMPLETAR; ###########################

                        #region ####################### COOKIES; ###########################

                        //tvi dados analisados 
                        TreeViewItem tvidadosCookie = new TreeViewItem();
                        var xeCookies = dados.GetElementoPorTipo("Cookie");
                        if (xeCookies is not null)
                        {
                            var countCookies = xeCookies.Elements().Count();
                            if (countCookies > 0)
                            {
                                // The Cookies text is fixed and not passed through Lang.Label, so
                                // it is not translated.
                                tvidadosCookie.Header = new UCTreeViewItemEXC($"Cookies ({countCookies})", "Ico_Cookies");
                                tvidadosCookie.MouseDoubleClick += (s, e) => tviCookies_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviDadosAnalisados.Items.Add(tvidadosCookie);
                            }
                        }
                        #endregion ####################### COOKIES; ###########################

                        #region ####################### REDES WIFI; ###########################
                        //tvi dados analisados 
                        TreeViewItem tvidadosWifi = new TreeViewItem();
                        // Wireless networks and user accounts also become single leaf nodes, but
                        // unlike the three sections before them they record RedesWireless and
                        // ContasUsuario.
                        var xeRedesWifi = dados.GetElementoPorTipo("WirelessNetwork");
                        if (xeRedesWifi is not null)
                        {
                            var countWifi = xeRedesWifi.Elements().Count();
                            if (countWifi > 0)
                            {
                                tvidadosWifi.Header = new UCTreeViewItemEXC($"{Lang.Label("Redes_Wireless")} ({countWifi})", "Ico_RedesWifi");
                                // tviWireless_MouseDoubleClick is given null as its last argument.
                                tvidadosWifi.MouseDoubleClick += (s, e) => tviWireless_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tviDadosAnalisados.Items.Add(tvidadosWifi);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.RedesWireless))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.RedesWireless);
                                }
                            }
                        }
                        #endregion ####################### REDES WIFI; ###########################

                        #region ####################### ÇONTAS DO USUARIO; ###########################
                        //tvi dados analisados 
                        TreeViewItem tvidadosUserAccount = new TreeViewItem();
                        var xeUserAccount = dados.GetElementoPorTipo("UserAccount");
                        if (xeUserAccount is not null)
                        {
                            // Every child of the UserAccount section counts as one account.
                            var countUserAccount = xeUserAccount.Elements().Count();
                            if (countUserAccount > 0)
                            {
                                tvidadosUserAccount.Header = new UCTreeViewItemEXC($"{Lang.Label("Contas_do_Usuario")} ({countUserAccount})", "Ico_ContasDoUsuario");
                                tvidadosUserAccount.MouseDoubleClick += (s, e) => tviContasDoUsuario_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tviDadosAnalisados.Items.Add(tvidadosUserAccount);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ContasUsuario))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ContasUsuario);
                                }
                            }
                        }
                        #endregion ####################### ÇONTAS DO USUARIO; ###########################

                        #region ####################### ITENS PESQUISADOS; ###########################

                        //tvi dados analisados 
                        TreeViewItem tvidadosItensPesquisados = new TreeViewItem();
                        // Searched items follow the per-source pattern. Chrome, Play Store, Google
                        // Maps and Gmail share the ItensPesquisados flag, while Android Browser
                        // records ItensPesquisadosNativo.
                        var xeItensPesquisados = dados.GetElementoPorTipo("SearchedItem");

                        // Running total for the searched-items node; it only grows inside the null
                        // check, so a missing section leaves it at 0 and the node unattached.
                        var itensPesquisados = 0;
                        if (xeItensPesquisados is not null)
                        {
                            var countItensPesChrome = xeItensPesquisados.GetContagemItemPorFonteXml("Chrome");
                            if (countItensPesChrome > 0)
                            {
                                itensPesquisados += countItensPesChrome;
                                TreeViewItem tviItenPesquisadoChrome = new TreeViewItem();
                                tviItenPesquisadoChrome.Header = new UCTreeViewItemEXC($"{Lang.Label("Chrome")} ({countItensPesChrome})", "Ico_HiscoricoWeb");
                                tviItenPesquisadoChrome.MouseDoubleClick += (s, e) => tviItensPesquisadosChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tvidadosItensPesquisados.Items.Add(tviItenPesquisadoChrome);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                                }
                            }

                            // Android Browser searches are shown under the WebBrowser label and
                            // record the separate ItensPesquisadosNativo flag.
                            var countItensPesWebView = xeItensPesquisados.GetContagemItemPorFonteXml("Android Browser");
                            if (countItensPesWebView > 0)
                            {
                                itensPesquisados += countItensPesWebView;
                                TreeViewItem tviItenPesquisadoWebView = new TreeViewItem();
                                tviItenPesquisadoWebView.Header = new UCTreeViewItemEXC($"{Lang.Label("WebBrowser")} ({countItensPesWebView})", "Ico_HiscoricoWeb");
                                // Here null is passed third, before dispositivo, unlike the other
                                // handlers in this method, which take dispositivo third.
                                tviItenPesquisadoWebView.MouseDoubleClick += (s, e) => tviItensPesquisadosWebBrowser_MouseDoubleClick(s, e, eventoRequest, null, dispositivo);
                                tvidadosItensPesquisados.Items.Add(tviItenPesquisadoWebView);

                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisadosNativo))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosNativo);
                                }
                            }

                            // Play Store searches get their own node and handler but share the
                            // ItensPesquisados flag with Chrome.
                            var countItensPesPlayStore = xeItensPesquisados.GetContagemItemPorFonteXml("Play Store");
                            if (countItensPesPlayStore > 0)
                            {
                                itensPesquisados += countItensPesPlayStore;
                                TreeViewItem tviItenPesquisadoPlayStore = new TreeViewItem();
                                tviItenPesquisadoPlayStore.Header = new UCTreeViewItemEXC($"{Lang.Label("Play_Store")} ({countItensPesPlayStore})", "Ico_HiscoricoWeb");
                                tviItenPesquisadoPlayStore.MouseDoubleClick += (s, e) => tviItensPesquisadosPlayStore_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tvidadosItensPesquisados.Items.Add(tviItenPesquisadoPlayStore);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                                }
                            }

                            // Google Maps searches use the Google_Maps label key, which differs
                            // from the Maps key used for Google Maps locations.
                            var countItensPesMaps = xeItensPesquisados.GetContagemItemPorFonteXml("Google Maps");
                            if (countItensPesMaps > 0)
                            {
                                itensPesquisados += countItensPesMaps;
                                TreeViewItem tviItenPesquisaodMaps = new TreeViewItem();
                                tviItenPesquisaodMaps.Header = new UCTreeViewItemEXC($"{Lang.Label("Google_Maps")} ({countItensPesMaps})", "Ico_HiscoricoWeb");
                                tviItenPesquisaodMaps.MouseDoubleClick += (s, e) => tviItensPesquisadosMaps_MouseDoubleClick(s, e, eventoRequest, dispositivo, null);
                                tvidadosItensPesquisados.Items.Add(tviItenPesquisaodMaps);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                                }
                            }

                            // Gmail searches are the last source checked, so when present they are
                            // the last child under the searched-items node.
                            var countPesGmail = xeItensPesquisados.GetContagemItemPorFonteXml("Gmail");
                            if (countPesGmail > 0)
                            {
                                itensPesquisados += countPesGmail;
                                TreeViewItem tviItemGmail = new TreeViewItem();
                                tviItemGmail.Header = new UCTreeViewItemEXC($"{Lang.Label("Gmail")} ({countPesGmail})", "Ico_HiscoricoWeb");
                                tviItemGmail.MouseDoubleClick += (s, e) => tviItensPesquisadosGmail_MouseDoubleClick(s, e, eventoRequest, dispositivo);
                                tvidadosItensPesquisados.Items.Add(tviItemGmail);
                                if (!dispositivo.ItensDisponiveis.Any(d => d == DadosCelular.ItensPesquisados))
                                {
                                    dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisados);
                                }
                            }
                        }


                        // Example: 6 Chrome and 2 Play Store searches give a header ending in (8).
                        // This is the last section, so afterwards the loop continues scanning for
                        // another decodedData element.
                        if (itensPesquisados > 0)
                        {
                            tvidadosItensPesquisados.Header = new UCTreeViewItemEXC($"{Lang.Label("Itens_Pesquisados")} ({itensPesquisados})", "Ico_HiscoricoWeb");
                            tviDadosAnalisados.Items.Add(tvidadosItensPesquisados);
                        }

                        #endregion ####################### ITENS PESQUISADOS; ###########################
                    }
                }
            }
        }
    }
}
