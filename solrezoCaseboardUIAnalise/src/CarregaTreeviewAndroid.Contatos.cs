/*
 * Double-click handlers for an Android device's tree view, each opening a tab that lists one
 * subset of that device's data. Ten of them pick entries from dispositivo.Contatos by their Origem
 * value, and one lists SMS messages returned by AnaliseAndroid.GetSMSMensagensSIMCard. Each
 * handler casts the clicked node, builds a tab name from it and eventoRequest.Dispositivo, and
 * asks Validacoes.VerificaSeTabItemJaExiste whether to go on. Only when that call returns true
 * does it filter the data, set a header from the node, the item count and the evidence, place a
 * grid control in the tab, add the tab to eventoRequest.TabControl and call
 * ValidarExibicaoDeControle. Any exception ends in a message box, and every handler sets the mouse
 * cursor back to the arrow on the way out.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;
using Application = System.Windows.Application;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {                

        /// <summary>
        /// Opens a tab for contacts whose Origem equals the localized "Dispositivo" label. It takes
        /// two extra parameters beyond sender and e, so it cannot be attached directly as a
        /// MouseButtonEventHandler and has to be wrapped, for example in a lambda that supplies
        /// eventoRequest and dispositivo. The argument e is never read.
        /// </summary>
        private static void tviContatosDispositivo_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                
                // Puts up the search wait cursor. The object is never used again; the finally
                // block is what restores the arrow cursor, on success, on a false check and after
                // an exception.
                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                // The cast sits inside the try, so a sender that is not a WPF TreeViewItem raises
                // InvalidCastException and ends in the message box rather than escaping the
                // handler.
                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                // The tab name comes from the node and eventoRequest.Dispositivo, while the
                // contacts listed below come from the dispositivo parameter; the two are separate
                // sources.
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                // Everything that builds the tab runs only when this returns true. On false, the
                // handler only restores the cursor and shows nothing.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    // The tab carries the same name that was passed to the check above.
                    tabItem.Name = nomeNodo;

                    // The == comparison is ordinal and case-sensitive against the label text for
                    // the current language. ToList makes a new list, so the grid shows a snapshot.
                    // Example: if Contatos holds 5 entries and 2 have Origem equal to the label,
                    // contatos has 2 items. A null Contatos makes Where throw
                    // ArgumentNullException, which lands in the catch.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Dispositivo")).ToList();
                    // The count passed is that of the filtered list. With no matches it is 0, and
                    // the tab is still created, with an empty grid.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    // The contacts control receives eventoRequest.ListaArquivos at construction;
                    // the contacts themselves come only through ItemsSource below.
                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        // The grid is bound to the filtered list, not to dispositivo.Contatos, so
                        // only matching entries appear.
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        // Runs after the tab is already in TabControl.Items, so it works on a
                        // control that already holds the new tab.
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                // The exception is swallowed and its details are not shown. The user sees only a
                // localized "none found" message with the Sorry image, and the handler returns
                // normally.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // Sets Mouse.OverrideCursor back to the arrow on every exit path, including after
                // the message box.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow as the device handler, but it keeps contacts whose Origem is the literal "SIM
        /// Card".
        /// </summary>
        private static void tviContatosSIMCard_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                
                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // This compares against a fixed literal, not Lang.Label, so the match does not
                    // change with the interface language. Origem must hold exactly "SIM Card",
                    // with that spacing and casing.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == "SIM Card").ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem equals the localized "WhatsApp" label.
        /// </summary>
        private static void tviContatosWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                
                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // Because the label is looked up on each comparison, what matches depends on
                    // the language active when the handler runs.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp")).ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);

                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem is the literal "WhatsApp Business".
        /// </summary>
        private static void tviContatosWhatsAppBusinness_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // The literal must match the Origem value character for character, spelling
                    // included.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == "WhatsApp Business").ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);

                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem is the literal "GBWhatsApp".
        /// </summary>
        private static void tviContatosWhatsAppGB_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // A fixed, case-sensitive literal: an Origem of "GBWhatsapp" or "GB WhatsApp"
                    // would not match, and the tab would open with a count of 0.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == "GBWhatsApp").ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);

                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem is the literal "WhatsApp (Parallel Space)".
        /// </summary>
        private static void tviContatosWhatsAppParallelSpace_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // The literal includes the space and the parentheses, and all of them must
                    // appear in Origem for an entry to be kept.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == "WhatsApp (Parallel Space)").ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);

                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem equals the localized "Instagram" label.
        /// </summary>
        private static void tviContatosInstagram_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;

                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Instagram")).ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                // On failure it names Instagram contacts in the message, and this handler alone
                // uses the Erro image instead of Sorry.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Instagram")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem equals the localized "Facebook" label.
        /// </summary>
        private static void tviContatosFacebook_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;

                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Facebook")).ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                // The message names Facebook contacts, through the Contato_Facebook label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Facebook")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem equals the localized label under the key
        /// "Facebook_Messenger".
        /// </summary>
        private static void tviContatosFacebookMessenger_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;

                    // The key holds an underscore, but the comparison uses whatever text
                    // Lang.Label returns for it, not the key itself.
                    List<ContatoExplorador> contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Facebook_Messenger")).ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Facebook_Messenger")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Same flow, keeping contacts whose Origem equals the localized "Telegram" label.
        /// </summary>
        private static void tviContatosTelegram_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {

                WaitCursor waitCursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;

                    List<ContatoExplorador> contatos = new List<ContatoExplorador>();
                    // The filtered list assigned here is the one counted in the header and bound
                    // to the grid.
                    contatos = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Telegram")).ToList();
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, contatos.Count, eventoRequest.Evidencia);


                    using (UCContatos UCObjLocal = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        UCObjLocal.dgDados.ItemsSource = contatos;
                        tabItem.Content = UCObjLocal;
                        eventoRequest.TabControl.Items.Add(tabItem);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_Telegram")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        
        /// <summary>
        /// Opens a tab of SMS messages rather than contacts. It sets Mouse.OverrideCursor to the
        /// wait cursor directly instead of creating a WaitCursor, and it draws its data from
        /// AnaliseAndroid instead of filtering dispositivo.Contatos.
        /// </summary>
        private static void TviSMSNativas_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                // Set before any other step, so the wait cursor stays up during the data load
                // below; the finally block puts the arrow back.
                Mouse.OverrideCursor = Cursors.Wait;
                System.Windows.Controls.TreeViewItem tvi = (System.Windows.Controls.TreeViewItem)sender;
                string nomeNodo = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeNodo))
                {
                    TabItemExt tabItem = new TabItemExt();
                    tabItem.Name = nomeNodo;
                    // The messages come from AnaliseAndroid.GetSMSMensagensSIMCard, given the
                    // dispositivo parameter, while the tab name still comes from
                    // eventoRequest.Dispositivo. If it returns null, the Count read on the next
                    // line throws, and the catch handles it.
                    List<SMSMensagens> mensagens = AnaliseAndroid.GetSMSMensagensSIMCard(dispositivo);

                    // The header count is the number of messages returned. Example: 12 messages
                    // give a count of 12, and an empty list gives 0 and an empty tab.
                    tabItem.Header = Validacoes.GetHeaderTabView(tvi, mensagens.Count, eventoRequest.Evidencia);
                    // The grid control is created without arguments and outside any using block.
                    // Unlike the contact handlers, it receives no file list.
                    UCSMSGrid UCObjLocal = new UCSMSGrid();
                    UCObjLocal.dgDados.ItemsSource = mensagens;
                    tabItem.Content = UCObjLocal;
                    eventoRequest.TabControl.Items.Add(tabItem);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // Any failure, including one inside the data load, ends in this message, which
                // names device contacts through the Contatos_do_Dispositivo label.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contatos_do_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // Undoes the Cursors.Wait set at the start, so the cursor returns to normal even
                // after an exception.
                Mouse.OverrideCursor = Cursors.Arrow;
            }


        }
        

    }
}
