/*
 * Opens a result tab when an item in an Android analysis tree is double-clicked, one handler per
 * kind of record (locations, Facebook notifications, Google calendar, browsing histories, user
 * dictionary, installed apps and autocomplete). Every handler follows the same path. It sets the
 * wait cursor and derives a tab name from the clicked TreeViewItem and the request's device. It
 * asks Validacoes about that name against the request's TabControl, and only on a true result does
 * it load records, build a TabItemExt whose header carries the record count, bind the records to a
 * grid inside a user control, add the tab and call ValidarExibicaoDeControle. The shared state is
 * the static Mouse.OverrideCursor and the request's TabControl. Because each handler takes extra
 * arguments after sender and e, it can only be attached through a wrapper that supplies them.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        #region Localização

        #region Localização Whatsapp
        /// <summary>
        /// Shows the location records that GetLocalizações returns for the source "WhatsApp" from
        /// the given database file, inside a UCGps grid.
        /// </summary>
        private static void tviLocalizacoesWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivoBD)
        {
            try
            {
                // Mouse.OverrideCursor is process-wide, so the wait cursor stays over the whole
                // window for the synchronous load until one of the resets below runs.
                Mouse.OverrideCursor = Cursors.Wait;

                // This is a direct cast, so a sender that is not a TreeViewItem throws
                // InvalidCastException, and the catch reports it as "none found".
                TreeViewItem tvItem = (TreeViewItem)sender;

                // The name comes from the request's Dispositivo, not from the dispositivo
                // parameter. The same string is passed to the check and used as the new tab's
                // Name, which ties the check to the tab this handler creates.
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                // A tab is built only when this call returns true. On false nothing is loaded, and
                // the handler only restores the cursor.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // Loading runs after the check, so a double-click the check rejects never
                    // reads the database. The result is read through its Count property, so it
                    // must be a collection type rather than a bare sequence.
                    var listaContatos = AnaliseAndroid.GetLocalizações(dispositivo, "WhatsApp", arquivoBD);

                    // The header is built from the tree item, the number of records and the
                    // request's evidence. For example, 25 loaded locations pass 25 as the count
                    // argument.
                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count, eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCGps ucgps = new UCGps(eventoRequest.ListaArquivos);
                    // UCGps receives the request's file list at construction, before its grid is
                    // bound to the loaded records.
                    ucgps.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = ucgps;

                    // The tab is added before ValidarExibicaoDeControle is called, so that call
                    // runs with the new tab already in the TabControl's Items.
                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                // This resets the cursor on the path that finishes without an exception, and the
                // finally resets it again.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // Any exception from the cast, the name lookup, the loading or the control setup
                // ends here. It is reported only as the localized "none found" message for
                // WhatsApp locations, and the exception itself is discarded.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Localizacao_WhatsApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // Runs on both paths, so the arrow cursor is restored after the message box is
                // closed as well as after a successful load.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Localização Whatsapp Parallel Space

        /// <summary>
        /// Follows the plain WhatsApp handler step for step. The only difference is the source
        /// string given to GetLocalizações, which reads the same kind of database file parameter.
        /// </summary>
        private static void tviLocalizacoesWhatsAppParallelSpace_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivoBD)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;

                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };
                    // The single value that separates this load from the plain WhatsApp one is the
                    // source string "WhatsApp (Parallel Space)".
                    var listaContatos = AnaliseAndroid.GetLocalizações(dispositivo, "WhatsApp (Parallel Space)", arquivoBD);
                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count, eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCGps ucgps = new UCGps(eventoRequest.ListaArquivos);
                    ucgps.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = ucgps;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Localizacao_WhatsApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        #region Uber

        /// <summary>
        /// Receives no file argument, and instead finds the Uber data file through the device's
        /// table of data files.
        /// </summary>
        private static void TviLocalizacoesUber_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // Two nested lookups, "Localizacao" and then "Uber", are followed by
                    // FirstOrDefault, so only the first file in that group is read. An empty group
                    // hands the default value to GetLocalizacoesUber, and any exception from the
                    // lookups or the read is reported as no Uber locations found.
                    var listaContatos = AndroidBO.GetLocalizacoesUber(dispositivo.ListaArquivosDados["Localizacao"]["Uber"].FirstOrDefault());

                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count, eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCGps ucgps = new UCGps(eventoRequest.ListaArquivos);
                    ucgps.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = ucgps;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // The label differs from the WhatsApp handlers, so the user sees which source
                // produced nothing.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Localizacao_Uber")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        #region Dispositivo

        /// <summary>
        /// Lists GPS location files found on the device through ExploradorCelularesHelper, rather
        /// than records read from an app database.
        /// </summary>
        private static void TviLocalizacoesArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao request, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TreeViewItem tvItem = (TreeViewItem)sender;
                // This handler names its request parameter request, and both the tab name and the
                // check use that request's device.
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, request.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(request.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // The helper receives the whole device and returns a collection whose Count
                    // property feeds the header. Its items are bound to the same UCGps grid used
                    // for app locations.
                    var listaContatos = ExploradorCelularesHelper.GetArquivosLocalizacaoGPS(dispositivo);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count, request.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCGps ucgps = new UCGps(request.ListaArquivos);
                    ucgps.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = ucgps;

                    request.TabControl.Items.Add(abaTreeview);
                    request.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // Failures are labeled with the device-location label, separate from the WhatsApp
                // and Uber labels.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Localizacao_Dispositivo")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion
        #endregion

        #region Notificações JSON Facebook
        /// <summary>
        /// Unlike the other handlers, this one has no try block, so an exception from any step
        /// propagates out of the handler to its caller.
        /// </summary>
        private static void TviNotificacoesFacebook_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            TreeViewItem tvItem = (TreeViewItem)sender;

            string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
            {
                TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                // Notifications are read from the request's file list, not from a device object.
                // Count() from LINQ is used, so the loader only needs to return an enumerable
                // sequence.
                var listaContatos = Android.GetNotificacoesFacebook(eventoRequest.ListaArquivos);

                abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count(), eventoRequest.Evidencia);

                // Altera a TabView para exibir os dados ja gerados
                UCNotifications ucDados = new UCNotifications();
                // The title shown inside the control is the tree item's Header turned into text
                // with ToString, so whatever object the header holds is displayed through its
                // ToString result.
                ucDados.tbTitulo.Text = tvItem.Header.ToString();
                ucDados.dgDados.ItemsSource = listaContatos;
                abaTreeview.Content = ucDados;

                eventoRequest.TabControl.Items.Add(abaTreeview);
                eventoRequest.ValidarExibicaoDeControle();
            }

            Mouse.OverrideCursor = Cursors.Arrow;
        }
        #endregion

        #region Calendario

        /// <summary>
        /// Loads Google calendar entries for the given device and shows them in a UCCalendar, whose
        /// grid is named dgCalendario rather than dgDados.
        /// </summary>
        private static void TviCalendarioGoogle_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    var listaContatos = AnaliseAndroid.GetCalendariosGoogle(dispositivo);

                    // The list's Count property is used, as in the location handlers, and not the
                    // LINQ Count() method.
                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count, eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCCalendar controleCalendario = new UCCalendar();
                    controleCalendario.dgCalendario.ItemsSource = listaContatos;
                    abaTreeview.Content = controleCalendario;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Calendario_Google")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Navegadores

        #region Chrome

        /// <summary>
        /// Shows the history for the source "Chrome" in a UCHistoricoNavegacao grid. The received
        /// file sequence is accepted but not forwarded.
        /// </summary>
        private static void TviHistoricosChrome_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, IEnumerable<FileInfo> arquivosHistoricoChrome)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;

                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // Passes null as the file set, whereas the synced Chrome, native browser and
                    // Gmail handlers forward the files they receive to the same loader.
                    var historicos = AnaliseAndroid.GetHistoricosDeNavegacao(dispositivo, "Chrome", null);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(
                        tvItem,
                        historicos.Count(),
                        eventoRequest.Evidencia);

                    UCHistoricoNavegacao controleHistoricos = new UCHistoricoNavegacao();
                    controleHistoricos.dgDados.ItemsSource = historicos;
                    abaTreeview.Content = controleHistoricos;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                // In the Chrome, synced, native browser, Samsung and Gmail handlers, the finally
                // block also resets the cursor when loading fails.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // Uses the shared helper below with the plain Chrome label.
                MostraNenhumEncontrado(Lang.Label("Chrome"));
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Shares the loader with the plain Chrome handler but asks for the source "Chrome : synced
        /// data" and hands it the received Chrome history files.
        /// </summary>
        private static void tviHistoricosChromeSincronizado_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, IEnumerable<FileInfo> arquivosHistoricoChrome)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // The source string and the file sequence together select what
                    // GetHistoricosDeNavegacao reads for synced data.
                    var historicos = AnaliseAndroid.GetHistoricosDeNavegacao(dispositivo, "Chrome : synced data", arquivosHistoricoChrome);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(
                        tvItem,
                        historicos.Count(),
                        eventoRequest.Evidencia);

                    UCHistoricoNavegacao controleHistoricos = new UCHistoricoNavegacao();
                    controleHistoricos.dgDados.ItemsSource = historicos;
                    abaTreeview.Content = controleHistoricos;
                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // The label joins the two localized words with a colon and no spaces. For example,
                // labels "Chrome" and "Sync" give "Chrome:Sync".
                MostraNenhumEncontrado($"{Lang.Label("Chrome")}:{Lang.Label("Sincronizado")}");
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Android Browser

        /// <summary>
        /// Loads history for the source "Android Browser" from the files passed in, using the same
        /// control and flow as the Chrome handlers.
        /// </summary>
        private static void tviHistoricosNativo_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, IEnumerable<FileInfo> arquivos)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    var historicos = AnaliseAndroid.GetHistoricosDeNavegacao(dispositivo, "Android Browser", arquivos);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(
                        tvItem,
                        historicos.Count(),
                        eventoRequest.Evidencia);

                    UCHistoricoNavegacao controleHistoricos = new UCHistoricoNavegacao();
                    controleHistoricos.dgDados.ItemsSource = historicos;
                    abaTreeview.Content = controleHistoricos;
                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // The message names only the generic Android label, not the browser.
                MostraNenhumEncontrado(Lang.Label("Android"));
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        #region Samsung Browser

        /// <summary>
        /// Calls AndroidBO.GetHistoricosSamsung with the device directly instead of the shared
        /// GetHistoricosDeNavegacao loader, but shows the result in the same history control.
        /// </summary>
        private static void TviHistoricosSamsung_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // No source string or file list is passed, so the loader gets everything it
                    // reads from the device object.
                    var listaContatos = AndroidBO.GetHistoricosSamsung(dispositivo);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(
                        tvItem,
                        listaContatos.Count(),
                        eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCHistoricoNavegacao controleHistoricos = new UCHistoricoNavegacao();
                    // The Samsung results are bound to the same dgDados grid as the other browser
                    // histories, so they share that grid's columns.
                    controleHistoricos.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = controleHistoricos;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                MostraNenhumEncontrado(Lang.Label("Samsung"));
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        /// <summary>
        /// Builds the message from the "Nenhum_p0..." key with fonte as its argument, under the
        /// shared localized caption with an OK button and the Sorry image. The browser-history
        /// handlers call it, while the other handlers inline the same call with their own label.
        /// </summary>
        private static void MostraNenhumEncontrado(string fonte)
        {
            CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", fonte), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
        }

        #region Gmail

        /// <summary>
        /// Asks the browsing-history loader for the source "Gmail" and forwards the received file
        /// sequence under the parameter name arquivosHistoricoChrome.
        /// </summary>
        private static void TviHistoricosGmail_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, IEnumerable<FileInfo> arquivosHistoricoChrome)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // The same loader serves Chrome, synced Chrome, the Android browser and Gmail.
                    // Only the source string and the file set change between the calls.
                    var historicos = AnaliseAndroid.GetHistoricosDeNavegacao(dispositivo, "Gmail", arquivosHistoricoChrome);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(
                        tvItem,
                        historicos.Count(),
                        eventoRequest.Evidencia);

                    UCHistoricoNavegacao controleHistoricos = new UCHistoricoNavegacao();
                    controleHistoricos.dgDados.ItemsSource = historicos;
                    abaTreeview.Content = controleHistoricos;
                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                MostraNenhumEncontrado(Lang.Label("Gmail"));
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion
        #endregion

        #region Dicionario do Usuario

        /// <summary>
        /// Shows the user dictionary entries read from the first file registered under
        /// "Dicionarios" and then "Usuario" on the device.
        /// </summary>
        private static void TviDicionario_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            // The cursor is reset only in the finally block, which covers both the success path
            // and the failure path.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // Like the Uber lookup, only the first file of the group is read. Any
                    // exception from a failed lookup or read is reported as no user dictionary
                    // found.
                    var listaContatos = AndroidBO.GetDicionarioUsuario(dispositivo.ListaArquivosDados["Dicionarios"]["Usuario"].FirstOrDefault());

                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count(), eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCUserDictionary controleDicionario = new UCUserDictionary();
                    // UCUserDictionary exposes its grid as dgDados, the same name the location and
                    // history controls use.
                    controleDicionario.dgDados.ItemsSource = listaContatos;
                    abaTreeview.Content = controleDicionario;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Dicionario_do_Usuario")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Aplicativos Instalados
        /// <summary>
        /// Loads installed applications and shows them in a UCInstalledApps grid. Unlike the other
        /// loaders, this one receives the whole request as well as the device.
        /// </summary>
        private static void tviAplicativosInstalados_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // Passing eventoRequest gives the loader access to the request's own data
                    // beyond the device. The result is counted with LINQ Count() for the header.
                    var listaAppins = AnaliseAndroid.GetAplicativosInstalados(dispositivo, eventoRequest);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaAppins.Count(), eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCInstalledApps controleAppsinstalados = new UCInstalledApps();
                    controleAppsinstalados.dgDados.ItemsSource = listaAppins;
                    abaTreeview.Content = controleAppsinstalados;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Dicionario_do_Usuario")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Auto Completar
        /// <summary>
        /// Loads autocomplete entries for the device into a UCAutoFill control, whose grid is named
        /// dgAutoFill.
        /// </summary>
        private static void tviAutoCompletar_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                TreeViewItem tvItem = (TreeViewItem)sender;
                string nomeTabView = Validacoes.GetNomeTabView(tvItem, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    TabItemExt abaTreeview = new TabItemExt { Name = nomeTabView };

                    // The loader takes only the device. Its result is counted with LINQ Count()
                    // and then bound, so it only needs to be enumerable.
                    var listaContatos = AnaliseAndroid.GetAutoCompletar(dispositivo);

                    abaTreeview.Header = Validacoes.GetHeaderTabView(tvItem, listaContatos.Count(), eventoRequest.Evidencia);

                    // Altera a TabView para exibir os dados ja gerados
                    UCAutoFill controleAutoFill = new UCAutoFill();
                    controleAutoFill.dgAutoFill.ItemsSource = listaContatos;
                    abaTreeview.Content = controleAutoFill;

                    eventoRequest.TabControl.Items.Add(abaTreeview);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                // Any failure in this handler shows the "none found" message with the
                // Autocompletar label, and the finally restores the cursor afterwards.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Autocompletar")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        #endregion
    }
}
