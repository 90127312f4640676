/*
 * Each handler responds to a double click on a tree item for one kind of iPhone data: calls
 * (phone, WhatsApp, WhatsApp call-log files, FaceTime), contacts (native, WhatsApp, Snapchat,
 * Instagram, Telegram), or chats (iMessage, WhatsApp). All of them follow the same path. A tab
 * name is built from the clicked item, and Validacoes decides whether to continue. The records are
 * loaded from IphoneBO or filtered from dispositivo.Contatos, then bound to the dgDados grid of a
 * user control. That control goes into a new TabItemExt added to eventoRequest.TabControl, which
 * is the state all handlers share. Any exception shows a "not found" message, and the finally
 * block always restores the arrow cursor.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.BLL;
    using _solrezo.Caseboard.Entities;
    using _solrezo.Languages;
    using Syncfusion.Windows.Tools.Controls;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public partial class CarregaTreeviewIphone
    {
        /// <summary>
        /// Exibe tela de ligações do Telefone
        /// </summary>
        private static void TviLigacoesTelefone_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest,
            Dispositivo dispositivo)
        {
            // Everything that can fail, including the cast of sender, sits inside this try, so the
            // user sees a message box instead of an unhandled exception.
            try
            {
                // The WaitCursor instance is not kept in a variable, and the cursor is set back by
                // hand in the finally block rather than by disposing it.
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                // The name comes from the clicked item plus eventoRequest.Dispositivo, not from
                // the dispositivo parameter, so the two must describe the same device for the name
                // to be consistent.
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                // The tab is built only when this call returns true. On false nothing is loaded,
                // no tab is added and no message appears, so the handler ends silently.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    // The tab's Name holds the value computed above, so later checks against the
                    // same item and device find the same name.
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // The data is read before anything is added to the TabControl. If IphoneBO
                    // throws, no partial tab is left behind and only the catch message appears.
                    List<LigacoesCelular> ligacoesTelefone = IphoneBO.GetLigacoesTelefone(dispositivo); 
                    // The header shows the number of records loaded. With 12 calls returned the
                    // count passed is 12, and an empty list passes 0 while the tab is still
                    // created.
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, ligacoesTelefone.Count(), eventoRequest.Evidencia);
                    var ucLigacoes = new UCLigacoes();
                    // The grid is bound straight to the list instance returned by IphoneBO.
                    ucLigacoes.dgDados.ItemsSource = ligacoesTelefone;
                    newTab.Content = ucLigacoes;
                    eventoRequest.TabControl.Items.Add(newTab);

                    // This is called only after the tab has been added, so it runs with the new
                    // tab already in eventoRequest.TabControl.
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // Every exception is reported the same way, as "nothing found" for this data kind,
                // whatever its real cause was.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Ligacoes_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // This runs on success, on a false check and after the error message alike, so the
                // wait cursor never stays on.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de ligações do WhatsApp
        /// </summary>
        private static void TviLigacoesWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                // The naming and check are identical to the phone-call handler. Only the tree item
                // differs, which keeps the WhatsApp tab separate from the phone tab.
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // Same flow as the phone-call handler, but the records come from
                    // IphoneBO.GetLigacoesWhatsApp and are shown in the same UCLigacoes control.
                    List<LigacoesCelular> ligacoesTelefone = IphoneBO.GetLigacoesWhatsApp(dispositivo);
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, ligacoesTelefone.Count(), eventoRequest.Evidencia);
                    var ucLigacoes = new UCLigacoes();
                    ucLigacoes.dgDados.ItemsSource = ligacoesTelefone;
                    newTab.Content = ucLigacoes;
                    eventoRequest.TabControl.Items.Add(newTab);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // The message names WhatsApp calls so the user can tell which load failed.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Ligacoes_WhatsApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // The cursor is restored on every exit path, as in the other handlers.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Exibe tela de ligações do WhatsApp a partir dos arquivos de CallLog
        /// </summary>
        private static void tviLigacoesWhatsAppCallLog_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<FileInfo> arquivosLigacoesCallLog, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                // The name is computed the same way even though this data comes from a list of
                // call-log files rather than from the device alone.
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // Records from all call-log files are merged into this one list.
                    var ligacoesTelefone = new List<LigacoesCelular>();
                    // Files are read in list order, so each file's calls follow those of the files
                    // before it. An empty file list leaves the result empty, and the tab still
                    // opens with a count of 0.
                    foreach (var arquivo in arquivosLigacoesCallLog)
                    {
                        // If any single file throws, the loop stops, nothing is added to the
                        // TabControl and the catch message appears, even when earlier files loaded
                        // fine.
                        ligacoesTelefone.AddRange(IphoneBO.GetLigacoesWhatsAppCallLog(arquivo, dispositivo));
                    }

                    // The count covers all files combined. For example, two files with 4 and 7
                    // calls give a header count of 11.
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, ligacoesTelefone.Count(), eventoRequest.Evidencia);
                    var ucLigacoes = new UCLigacoes();
                    ucLigacoes.dgDados.ItemsSource = ligacoesTelefone;
                    newTab.Content = ucLigacoes;
                    // No ValidarExibicaoDeControle call follows the Add in this handler.
                    eventoRequest.TabControl.Items.Add(newTab);
                }
            }
            catch (Exception)
            {
                // This uses the same WhatsApp calls label as the other WhatsApp call handler.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Ligacoes_WhatsApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Exibe tela de ligações do FaceTime
        /// </summary>
        private static void TviLigacoesFaceTime_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                // The FaceTime tab is named and checked like the others, before the device's file
                // list is touched.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // The nested indexers require both the "Ligacoes" and "Dispositivo" keys. When
                    // the first entry is null, no tab is added and no message is shown, because
                    // the null check simply skips the block.
                    if (dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault() != null)
                    {
                        // FirstOrDefault is evaluated again here, and its FullName path is handed
                        // to IphoneBO together with the device.
                        List<LigacoesCelular> ligacoesFaceTime = IphoneBO.GetLigacoesFacetime(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault().FullName, dispositivo);
                        // The header counts FaceTime records only, from that first file.
                        newTab.Header = Validacoes.GetHeaderTabView(tvi, ligacoesFaceTime.Count(), eventoRequest.Evidencia);
                        var ucLigacoes = new UCLigacoes();
                        ucLigacoes.dgDados.ItemsSource = ligacoesFaceTime;
                        newTab.Content = ucLigacoes;
                        eventoRequest.TabControl.Items.Add(newTab);

                        // This is reached only when the file was present and the tab was added.
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // Errors from the dictionary lookup or from parsing the file both end in this
                // single FaceTime message.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("FaceTime")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de contatos do Telefone
        /// </summary>
        private static void TviContatosTelefone_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // Contacts are not read from disk here. They are filtered from
                    // dispositivo.Contatos by comparing Origem with the current
                    // Lang.Label("Nativo") text, so Origem must hold that exact localized string.
                    // With 5 contacts of which 3 match, the list has 3 entries.
                    List<ContatoExplorador> contatosTelefone = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Nativo")).ToList();
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, contatosTelefone.Count(), eventoRequest.Evidencia);

                    // UCContatos receives eventoRequest.ListaArquivos when it is constructed, and
                    // is created inside a using block.
                    using (var ucContatosTelefone = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        // The grid gets the filtered list, which is a new list made by ToList and
                        // is separate from dispositivo.Contatos.
                        ucContatosTelefone.dgDados.ItemsSource = contatosTelefone;
                        newTab.Content = ucContatosTelefone;
                        eventoRequest.TabControl.Items.Add(newTab);

                        // The display check runs while still inside the using block, right after
                        // the tab is added.
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // An exception here comes from the filter, the control constructor or the
                // TabControl, because no file reading happens in this handler.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de contatos do WhatsApp
        /// </summary>
        private static void TviContatosWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };

                    // Same filter as the native contacts handler, but matching
                    // Lang.Label("WhatsApp"). A contact whose Origem holds a different label text
                    // is left out.
                    List<ContatoExplorador> contatosTelefone = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp")).ToList();
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, contatosTelefone.Count(), eventoRequest.Evidencia);

                    using (var ucContatosTelefone = new UCContatos(eventoRequest.ListaArquivos))
                    {

                        ucContatosTelefone.dgDados.ItemsSource = contatosTelefone;
                        newTab.Content = ucContatosTelefone;
                        eventoRequest.TabControl.Items.Add(newTab);

                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // This message uses the WhatsApp contact label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de contatos do Snapchat
        /// </summary>
        private static void TviContatosSnapchat_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };

                    // Only contacts whose Origem equals the Snapchat label text are kept.
                    List<ContatoExplorador> contatosTelefone = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Snapchat")).ToList();
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, contatosTelefone.Count(), eventoRequest.Evidencia);

                    using (var ucContatosTelefone = new UCContatos(eventoRequest.ListaArquivos))
                    {

                        ucContatosTelefone.dgDados.ItemsSource = contatosTelefone;
                        newTab.Content = ucContatosTelefone;
                        eventoRequest.TabControl.Items.Add(newTab);

                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // This message uses the Snapchat contact label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Snapchat")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de contatos do Instagram
        /// </summary>
        private static void tviContatosInstagram_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };

                    // The empty list created here is replaced at once by the filter result on the
                    // next line.
                    List<ContatoExplorador> contatosTelefone = new List<ContatoExplorador>();
                    // Only contacts whose Origem equals the Instagram label text are kept.
                    contatosTelefone = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Instagram")).ToList();

                    newTab.Header = Validacoes.GetHeaderTabView(tvi, contatosTelefone.Count(), eventoRequest.Evidencia);

                    using (var ucContatosTelefone = new UCContatos(eventoRequest.ListaArquivos))
                    {

                        ucContatosTelefone.dgDados.ItemsSource = contatosTelefone;
                        newTab.Content = ucContatosTelefone;
                        eventoRequest.TabControl.Items.Add(newTab);

                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // The message label here is "Contato_Snapchat", the same one the Snapchat handler
                // uses.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Snapchat")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de contatos do Telegram
        /// </summary>
        private static void tviContatosTelegram_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };

                    List<ContatoExplorador> contatosTelefone = new List<ContatoExplorador>();
                    // Only contacts whose Origem equals the Telegram label text are kept. As in
                    // the Instagram handler, it replaces the empty list created just above.
                    contatosTelefone = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Telegram")).ToList();

                    newTab.Header = Validacoes.GetHeaderTabView(tvi, contatosTelefone.Count(), eventoRequest.Evidencia);

                    using (var ucContatosTelefone = new UCContatos(eventoRequest.ListaArquivos))
                    {

                        ucContatosTelefone.dgDados.ItemsSource = contatosTelefone;
                        newTab.Content = ucContatosTelefone;
                        eventoRequest.TabControl.Items.Add(newTab);

                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // The message label here is also "Contato_Snapchat".
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Snapchat")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de Chats do iMessage
        /// </summary>
        private static void tviChatsiMessage_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, FileInfo arquivoBD)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };
                    // The chats are read straight from the given database file, and this handler
                    // receives no Dispositivo at all.
                    List<Chat> conversasiMessage = IphoneBO.GetChatsIMessage(arquivoBD);
                    // The header shows the total number of messages, not the number of chats. For
                    // example, three chats with 10, 4 and 0 messages give 14.
                    newTab.Header = Validacoes.GetHeaderTabView(tvi, conversasiMessage.Sum(c => c.QuantidadeMensagens), eventoRequest.Evidencia);
                    // UCChats is not wrapped in a using block, unlike UCContatos in the contact
                    // handlers.
                    var ucChats = new UCChats(eventoRequest.ListaArquivos);
                    ucChats.dgDados.ItemsSource = conversasiMessage;
                    newTab.Content = ucChats;
                    eventoRequest.TabControl.Items.Add(newTab);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Conversas_iMessage")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Exibe tela de Chats do WhatsApp
        /// </summary>
        private static void TviChatsWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {
                new WaitCursor();

                // faz a tratativa de exibição da tab para não abrir mais de uma
                TreeViewItem tvi = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var newTab = new TabItemExt() { Name = nomeTabView };

                    // The loader gets the device, the selected file and the evidence file list,
                    // and its result is enumerated twice: once for the sum and once for the grid.
                    var conversasWhatsApp = IphoneBO.GetConversasWhatsAppNovo(dispositivo, arquivo, eventoRequest.ListaArquivos);
                    // The header total is the sum of messages across all conversations. Two
                    // conversations with 30 and 5 messages give 35.
                    var messageSum = conversasWhatsApp.Sum(c => c.QuantidadeMensagens);

                    newTab.Header = Validacoes.GetHeaderTabView(tvi, messageSum, eventoRequest.Evidencia);
                    // This control is built from the whole request and the device, not only from
                    // the file list.
                    var ucConversasWhatsApp = new UCConversasWhatsApp(eventoRequest, dispositivo);
                    // The ordering is lazy and is applied when the grid enumerates it. Chats are
                    // ordered by participant count first and message count second, so a chat with
                    // 5 participants and 2 messages comes before one with 2 participants and 100
                    // messages.
                    ucConversasWhatsApp.dgDados.ItemsSource = conversasWhatsApp.OrderByDescending(x => x.QuantidadeParticipantes).ThenByDescending(x => x.QuantidadeMensagens);
                    newTab.Content = ucConversasWhatsApp;

                    eventoRequest.TabControl.Items.Add(newTab);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // Any failure in loading or sorting the conversations ends here with the WhatsApp
                // conversations label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Conversas_WhatsApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
    }
}
