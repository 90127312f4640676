/*
 * Handles double-clicks on Android tree-view nodes for SMS, chat, email and location data by
 * opening a tab that shows the loaded records in a grid control. Each handler follows the same
 * path. It sets the wait cursor and derives a tab name from the clicked node and the request's
 * device. Validacoes decides whether to go on; if it does, the handler loads a list through
 * AnaliseAndroid or AndroidBO, puts a count in the header, binds the list to a user control, adds
 * the tab to eventoRequest.TabControl and calls ValidarExibicaoDeControle. Mouse.OverrideCursor is
 * application-wide state that every handler sets and then resets in its finally block, and any
 * exception becomes a localized not-found message.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using MetadataExtractor;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;
using Point = System.Windows.Point;
using Point_ = System.Drawing.Point;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        /// <summary>
        /// Opens a tab listing the device's call-log SMS records. The arguments after sender and e
        /// come from whoever subscribes the handler, not from WPF. The sender must be a
        /// TreeViewItem; any other sender makes the cast throw, and the catch then shows the
        /// not-found message.
        /// </summary>
        private static void tviSMSCallLog_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                // The wait cursor is set before anything else so that it covers the data load. The
                // finally block resets it on every path: when the check declines, when loading
                // throws, and when the tab opens.
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                // The tab name comes from the node and eventoRequest.Dispositivo, while the
                // records are loaded from the separate dispositivo argument.
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                // The tab is built only when this call returns true. On false, nothing else
                // happens besides the cursor reset. The same headerText becomes the tab's Name, so
                // a repeat double-click on the same node produces the same name.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    // The WPF Name setter throws ArgumentException for a string that is not a
                    // valid identifier. That exception lands in the catch, so the user sees the
                    // not-found message and no tab opens.
                    tabItem.Name = headerText;

                    List<SMSMensagens> smss = AnaliseAndroid.GetSMSMensagensCallLog(dispositivo);

                    // The header count is the number of SMS records loaded. An empty list still
                    // opens a tab with a zero count, because only an exception leads to the
                    // not-found message.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, smss.Count, eventoRequest.Evidencia);

                    UCSMSGrid ucDados = new UCSMSGrid();
                    ucDados.dgDados.ItemsSource = smss;
                    tabItem.Content = ucDados;

                    // Adding the tab is the last UI step, so an exception at any earlier step
                    // leaves the tab control unchanged.
                    eventoRequest.TabControl.Items.Add(tabItem);

                    // This is reached only after a tab was actually added, never on failure or
                    // when the check returned false.
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                // Every exception (cast, name check, load or binding) is reported with the same
                // localized message under the SMS label. The exception itself is not shown or
                // rethrown.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("SMS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow as the call-log handler, except that the records come from GetSMSMensagensIMS.
        /// The result is shown in the same SMS grid, and the header counts the records.
        /// </summary>
        private static void tviSMSIMS_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    List<SMSMensagens> smss = AnaliseAndroid.GetSMSMensagensIMS(dispositivo);

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, smss.Count, eventoRequest.Evidencia);

                    UCSMSGrid ucDados = new UCSMSGrid();
                    ucDados.dgDados.ItemsSource = smss;
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                // A failure here is reported under the Contatos_do_Dispositivo label instead of
                // the SMS label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo",Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a tab of conversations read from the given file. Two sibling handlers below call
        /// the same GetChatsWhatsApp loader and differ only in the source-label string passed as
        /// its third argument.
        /// </summary>
        private static void TviChatsWhatsApp_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    List<Chat> chats = AnaliseAndroid.GetChatsWhatsApp(dispositivo, arquivo, "WhatsApp");

                    // The header shows the total number of messages across all chats, not the
                    // number of chats. For example, chats with 10, 4 and 0 messages give 14, and
                    // an empty list gives 0.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    // Unlike the SMS grid, this control is constructed with the request and the
                    // device.
                    UCConversasWhatsApp ucDados = new UCConversasWhatsApp(eventoRequest, dispositivo);
                    // Rows are ordered by participant count, then by message count, both
                    // descending. For example, (participants, messages) pairs (2,50), (5,3),
                    // (2,80) display as (5,3), (2,80), (2,50). The LINQ ordering is deferred and
                    // runs when the grid enumerates its ItemsSource.
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Loads chats through GetChatsNativo, which takes only the device. The result uses the
        /// same conversation control, message-total header and two-key ordering as the file-based
        /// chat handlers.
        /// </summary>
        private static void TviChatsNativo_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    List<Chat> chats = AnaliseAndroid.GetChatsNativo(dispositivo);

                    // This uses the same total-message header as the other conversation tabs, so a
                    // tab whose chats are all empty shows 0.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    UCConversasWhatsApp ucDados = new UCConversasWhatsApp(eventoRequest, dispositivo);
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Identical to the first file-based chat handler apart from the label string given to
        /// GetChatsWhatsApp. Changes to the shared flow must be repeated in each copy.
        /// </summary>
        private static void TviChatsWhatsAppGB_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    // The label string is passed through to the loader unchanged, with the same
                    // file and device as in the sibling handlers.
                    List<Chat> chats = AnaliseAndroid.GetChatsWhatsApp(dispositivo, arquivo, "GBWhatsApp");

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    UCConversasWhatsApp ucDados = new UCConversasWhatsApp(eventoRequest, dispositivo);
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// The third copy of the file-based chat flow, again differing only in the label string
        /// passed to the loader.
        /// </summary>
        private static void TviChatsWhatsAppParallelSpace_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    // This label string contains spaces and parentheses. It goes only to the
                    // loader, not into the tab Name, which comes from GetNomeTabView.
                    List<Chat> chats = AnaliseAndroid.GetChatsWhatsApp(dispositivo, arquivo, "WhatsApp (Parallel Space)");

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    UCConversasWhatsApp ucDados = new UCConversasWhatsApp(eventoRequest, dispositivo);
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Loads chats from a sequence of database paths rather than from a single FileInfo. The
        /// result is shown in UCConversasMessenger, with the same message-total header and
        /// participant-then-message ordering.
        /// </summary>
        private static void TviChatsMessenger_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, IEnumerable<string> arquivosBD)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    // Whether an empty path sequence throws or returns an empty list is decided
                    // inside GetChatsMessenger. A thrown exception reaches the catch and shows the
                    // not-found message under the Chats label.
                    List<Chat> chats = AnaliseAndroid.GetChatsMessenger(dispositivo, arquivosBD);

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    UCConversasMessenger ucDados = new UCConversasMessenger(eventoRequest, dispositivo);
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Chats")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Loads conversations through AndroidBO instead of AnaliseAndroid. GetConversasTelegram
        /// takes the file first and the device second, the reverse of the AnaliseAndroid loaders'
        /// argument order.
        /// </summary>
        private static void TviChatsTelegram_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivoBD)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    List<Chat> chats = AndroidBO.GetConversasTelegram(arquivoBD, dispositivo);

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);


                    // This reuses the conversation control type of the handler above that reads
                    // from database paths, so both tabs share its layout and behaviour.
                    UCConversasMessenger ucDados = new UCConversasMessenger(eventoRequest, dispositivo);
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Chats")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a tab of chats loaded from the device alone. They are shown in the generic UCChats
        /// control rather than a conversation control.
        /// </summary>
        private static void TviChatsInstagram_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    List<Chat> chats = AnaliseAndroid.GetChatsInstagram(dispositivo);

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, chats.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);

                    // UCChats receives dispositivo.ListaArquivos, the loaded device's file list,
                    // and not the request's list.
                    UCChats ucDados = new UCChats(dispositivo.ListaArquivos);
                    // Rows are sorted only by message count, descending. OrderByDescending is
                    // stable, so chats with equal counts keep the loader's order.
                    ucDados.dgDados.ItemsSource = chats.OrderByDescending(x => x.QuantidadeMensagens);
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Chats")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a tab of emails loaded from the given file, filtered by the account string passed
        /// in as email. The result is shown in UCEmails.
        /// </summary>
        private static void TviEmailsGMail_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, string email, FileInfo arquivo)
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    var emails = AnaliseAndroid.GetEmails(dispositivo, arquivo, email);

                    // Count() is the LINQ extension here because emails is typed only by the
                    // loader's return. It uses the collection's own count when one exists and
                    // enumerates the sequence otherwise.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, emails.Count(), eventoRequest.Evidencia);

                    UCEmails ucDados = new UCEmails();
                    // The email list is bound as loaded, with no reordering, unlike the chat tabs.
                    ucDados.dgDados.ItemsSource = emails;
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Email")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a tab of location records. tipo defaults to an empty string and is passed to the
        /// loader unchanged, always together with a null third argument.
        /// </summary>
        private static void TviLocalizacoesGoogle_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, string tipo = "")
        {
            try
            {

                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvi = (TreeViewItem)sender;
                string headerText = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, headerText))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = headerText;

                    // The header count is the number of location records returned. As with the
                    // other handlers, an empty result still opens a tab.
                    List<GpsLocations> locAndroid = AnaliseAndroid.GetLocalizações(dispositivo, tipo, null);

                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, locAndroid.Count, eventoRequest.Evidencia);

                    // UCGps receives the request's ListaArquivos, whereas the chat tab above
                    // builds its control from the device's own list.
                    UCGps ucDados = new UCGps(eventoRequest.ListaArquivos);
                    ucDados.dgDados.ItemsSource = locAndroid;
                    tabItem.Content = ucDados;

                    eventoRequest.TabControl.Items.Add(tabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // A load failure shows a "nothing found" message; the finally block restores the
                // cursor.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Localizacoes")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // The cursor is reset to Arrow rather than to null. Because a non-null
                // Mouse.OverrideCursor overrides every element's cursor in the application, the
                // arrow stays forced until other code changes it.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
    }
}
