/*
 * Handles double-clicks on tree items in the iPhone view of a device explorer. Each handler reads
 * one or more artifact files through IphoneBO, or takes a list it is given, and binds the records
 * to the grid of a user control. It puts that control in a new TabItemExt and adds the tab to the
 * TabControl carried by the EventoRequesicao. Every handler builds the tab name from the item and
 * the device, and builds a tab only when VerificaSeTabItemJaExiste returns true. The header is
 * built from the item, the record count and the evidence. The GPS and Bluetooth handlers show a
 * localized message on any exception and reset the cursor, while the calendar and recordings
 * handlers swallow exceptions silently.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
public partial class CarregaTreeviewIphone
{

        #region Iphone

        /// <summary>
        /// Merges up to six location sources into one grid. The sources are read in a fixed order
        /// from the dictionary keys Nativo, Nativo2, Calendario, Waze, WhatsAppBiz and WhatsApp,
        /// and every one of those keys must be present. A missing key throws KeyNotFoundException,
        /// which the catch turns into the "none found" message, and no tab is added.
        /// </summary>
        private static void TviLocaisGPS_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosGPS)
        {
            try
            {

                // A double-click that reaches this item while it is not the selected item does
                // nothing, not even the wait cursor.
                if (!((TreeViewItem)sender).IsSelected)
                    return;
                // This WaitCursor is not disposed here; the cursor is put back only by the finally
                // block, which sets the override to Arrow.
                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                // The same name is used as the tab's Name and as the key for the check below, so
                // reopening the same node with the same device gives the same name.
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                // A tab is built only when this returns true; otherwise the handler just resets
                // the cursor.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    // FirstOrDefault gives null for an empty list, and Exists is false when the
                    // path is gone. In either case this source is skipped, and later sources
                    // receive a smaller offset.
                    if (arquivosGPS["Nativo"].FirstOrDefault() != null && arquivosGPS["Nativo"].FirstOrDefault().Exists)
                    {
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPS(arquivosGPS["Nativo"].FirstOrDefault()));
                    }

                    if (arquivosGPS["Nativo2"].FirstOrDefault() != null && arquivosGPS["Nativo2"].FirstOrDefault().Exists)
                    {
                        // The second argument is the number of records already gathered. For
                        // example, if Nativo gave 10 records, this call receives 10, and if it
                        // adds 4, the Calendario call receives 14.
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSConsildated(arquivosGPS["Nativo2"].FirstOrDefault(), localizacoes.Count));
                    }

                    if (arquivosGPS["Calendario"].FirstOrDefault() != null && arquivosGPS["Calendario"].FirstOrDefault().Exists)
                    {
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSCalendario(arquivosGPS["Calendario"].FirstOrDefault(), localizacoes.Count));
                    }

                    if (arquivosGPS["Waze"].FirstOrDefault() != null && arquivosGPS["Waze"].FirstOrDefault().Exists)
                    {
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSWaze(arquivosGPS["Waze"].FirstOrDefault(), localizacoes.Count));
                    }


                    if (arquivosGPS["WhatsAppBiz"].FirstOrDefault() != null && arquivosGPS["WhatsAppBiz"].FirstOrDefault().Exists)
                    {
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSWhatsAppBiz(arquivosGPS["WhatsAppBiz"].FirstOrDefault(), localizacoes.Count));
                    }

                    if (arquivosGPS["WhatsApp"].FirstOrDefault() != null && arquivosGPS["WhatsApp"].FirstOrDefault().Exists)
                    {
                        localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSWhatsAppChat(arquivosGPS["WhatsApp"].FirstOrDefault(), localizacoes.Count));
                    }

                    // The count is taken after all sources are merged, so the header shows the
                    // total over every source that was read.
                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count(), eventoRequest.Evidencia);
                    // The grid is bound to the same list instance that was built above.
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    // The tab is added only after every reader has returned. An exception in any
                    // reader therefore leaves no partial tab behind.
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                    // Called only after the new tab is in the TabControl.
                    eventoRequest.ValidarExibicaoDeControle();

                }
            }
            catch (Exception)
            {
                // Every exception type lands here, including a missing dictionary key, a null
                // list, a failed cast of the sender or a failing reader, and each one gets the
                // same "no GPS locations found" message.
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // Runs on success, on failure and when no tab was built, so the cursor never stays
                // as the wait cursor after this handler.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Reads only the Nativo, Nativo2 and Calendario sources, in that order. It has no
        /// selection check and no null or Exists guards, so whatever the readers do with an absent
        /// file decides the outcome, and any exception ends in the message with no tab.
        /// </summary>
        private static void tviLocaisGPSNativos_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosGPS)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    // Called first with no offset argument. The two calls after it receive the
                    // running count, as in the combined handler.
                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPS(arquivosGPS["Nativo"].FirstOrDefault()));
                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSConsildated(arquivosGPS["Nativo2"].FirstOrDefault(), localizacoes.Count));
                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSCalendario(arquivosGPS["Calendario"].FirstOrDefault(), localizacoes.Count));

                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count(), eventoRequest.Evidencia);
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                    eventoRequest.ValidarExibicaoDeControle();

                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Takes a single FileInfo rather than the dictionary, and makes one reader call that has
        /// no offset argument.
        /// </summary>
        private static void tviLocaisAppleMapsNativos_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, FileInfo arquivosGPS)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    localizacoes.AddRange(IphoneBO.GetLocalizacaoAppleMaps(arquivosGPS));

                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count(), eventoRequest.Evidencia);
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                    eventoRequest.ValidarExibicaoDeControle();

                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Receives the whole list of Uber files and hands it to a single reader call.
        /// </summary>
        private static void tviLocaisGPSUber_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<FileInfo> arquivosUber)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    // The list is still empty at this point, so the offset passed is 0.
                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSUber(arquivosUber, localizacoes.Count));

                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count(), eventoRequest.Evidencia);
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Reads only the first file under the Waze key. A missing key or an empty list behaves as
        /// the reader or the catch dictates.
        /// </summary>
        private static void tviLocaisGPSWaze_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosGPS)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    // The offset is 0 here because no other source has been read yet.
                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSWaze(arquivosGPS["Waze"].FirstOrDefault(), localizacoes.Count));

                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count(), eventoRequest.Evidencia);
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                }

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Builds its tab from the first file under the WhatsAppBiz key only. The offset passed is
        /// 0.
        /// </summary>
        private static void tviLocaisGPSWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosGPS)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCGps = new TabItemExt();
                    tabItemUCGps.Name = tabItemName;
                    List<GpsLocations> localizacoes = new List<GpsLocations>();

                    localizacoes.AddRange(IphoneBO.GetLocalizacaoGPSWhatsAppBiz(arquivosGPS["WhatsAppBiz"].FirstOrDefault(), localizacoes.Count));

                    // Uses the List.Count property rather than the LINQ Count(); the value is the
                    // same.
                    tabItemUCGps.Header = Validacoes.GetHeaderTabView(item, localizacoes.Count, eventoRequest.Evidencia);
                    UCGps ucitem = new UCGps(eventoRequest.ListaArquivos);
                    ucitem.dgDados.ItemsSource = localizacoes;
                    tabItemUCGps.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCGps);
                    eventoRequest.ValidarExibicaoDeControle();

                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Locais_GPS")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Merges three Bluetooth sources read from the keys Outros, Pareados and PList, in that
        /// order. As with GPS, all three keys must exist in the dictionary, and a source is skipped
        /// when its list is empty or its file does not exist.
        /// </summary>
        private static void TviDispositivosBluetooth_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosBluetooth)
        {
            try
            {

                WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                TreeViewItem item = (TreeViewItem)sender;
                string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                {
                    TabItemExt tabItemUCBluetooth = new TabItemExt();
                    tabItemUCBluetooth.Name = tabItemName;
                    List<DispositivosBluetooth> dispositivosBluetooth = new List<DispositivosBluetooth>();

                    if (arquivosBluetooth["Outros"].FirstOrDefault() != null && arquivosBluetooth["Outros"].FirstOrDefault().Exists)
                    {
                        // The list is always empty at this point, so 0 equals dispositivosBluetooth.Count.
                        dispositivosBluetooth.AddRange(IphoneBO.GetDispositivosBluetoothOutros(arquivosBluetooth["Outros"].FirstOrDefault(), 0));
                    }
                    if (arquivosBluetooth["Pareados"].FirstOrDefault() != null && arquivosBluetooth["Pareados"].FirstOrDefault().Exists)
                    {
                        // Continues numbering after the Outros records. For example, 3 records
                        // from Outros give an offset of 3 here, and 2 more from Pareados give an
                        // offset of 5 to the PList reader.
                        dispositivosBluetooth.AddRange(IphoneBO.GetDispositivosBluetoothPareados(arquivosBluetooth["Pareados"].FirstOrDefault(), dispositivosBluetooth.Count));
                    }
                    if (arquivosBluetooth["PList"].FirstOrDefault() != null && arquivosBluetooth["PList"].FirstOrDefault().Exists)
                    {
                        dispositivosBluetooth.AddRange(IphoneBO.GetDispositivosBluetoothPlist(arquivosBluetooth["PList"].FirstOrDefault(), dispositivosBluetooth.Count));
                    }

                    tabItemUCBluetooth.Header = Validacoes.GetHeaderTabView(item, dispositivosBluetooth.Count(), eventoRequest.Evidencia);
                    // Unlike UCGps, this control is built without the request's file list.
                    UCBluetooth ucitem = new UCBluetooth();
                    ucitem.dgDados.ItemsSource = dispositivosBluetooth;
                    tabItemUCBluetooth.Content = ucitem;
                    eventoRequest.TabControl.Items.Add(tabItemUCBluetooth);
                    eventoRequest.ValidarExibicaoDeControle();

                }
            }
            catch (Exception)
            {
                // Same catch-all as the GPS handlers, with the Bluetooth wording of the message.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Dispositivos_Bluetooth")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Shows a calendar list that the caller has already built, so no file is read here. Any
        /// exception, such as a null list at the Count call, is swallowed with no message and no
        /// tab.
        /// </summary>
        private static void TviCalendarioCategoria_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<CalendarGrid> listaCalendario)
        {
            try
            {
                // The using block disposes the WaitCursor on every path, and there is no finally
                // that sets Mouse.OverrideCursor here.
                using (WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {

                    TreeViewItem item = (TreeViewItem)sender;
                    string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);


                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                    {

                        TabItemExt tabItemUC = new TabItemExt();
                        tabItemUC.Name = tabItemName;

                        // The header count is the caller's list size, and the grid below is bound
                        // to that same list instance.
                        tabItemUC.Header = Validacoes.GetHeaderTabView(item, listaCalendario.Count, eventoRequest.Evidencia);
                        UCCalendar ucTaskManager = new UCCalendar();
                        ucTaskManager.dgCalendario.ItemsSource = listaCalendario;
                        tabItemUC.Content = ucTaskManager;
                        eventoRequest.TabControl.Items.Add(tabItemUC);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }
            }
            catch 
            {
            }
             
        }

        /// <summary>
        /// Reads voice recordings from one file and shows them in a grid. Like the calendar
        /// handler, it swallows every exception without showing a message.
        /// </summary>
        private static void TviGravacoes_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, FileInfo arquivoGravacoes)
        {
            try
            {
                using (WaitCursor cursor_active = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {

                    TreeViewItem item = (TreeViewItem)sender;
                    string tabItemName = Validacoes.GetNomeTabView(item, eventoRequest.Dispositivo);


                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabItemName))
                    {

                        TabItemExt tabItemUC = new TabItemExt();
                        tabItemUC.Name = tabItemName;
                        // The reader runs only after the tab check passes. If it returns null, the
                        // Count call on the next line throws, the empty catch swallows the
                        // exception, and no tab is added.
                        List<Gravacao> gravacoes = IphoneBO.GetGravacoes(arquivoGravacoes);

                        tabItemUC.Header = Validacoes.GetHeaderTabView(item, gravacoes.Count, eventoRequest.Evidencia);
                        // The control receives the request's file list, as UCGps does, alongside
                        // the recordings bound to its grid.
                        UCGravacoes ucGravacoes = new UCGravacoes(eventoRequest.ListaArquivos);
                        ucGravacoes.dgDados.ItemsSource = gravacoes;
                        tabItemUC.Content = ucGravacoes;
                        eventoRequest.TabControl.Items.Add(tabItemUC);
                        eventoRequest.ValidarExibicaoDeControle();

                    }
                }
            }
            catch 
            {
            }
        }

        #endregion

        
    }  
}
