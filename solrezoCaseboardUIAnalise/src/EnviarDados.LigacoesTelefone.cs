/*
 * Collects the chosen kind of data from every device in DispositivosSelecionados and passes each
 * result, with its device, to the matching PopularListaEntidades* method of the window. The data
 * kinds are contacts split by origin, phone and app call logs, Instagram chats and WhatsApp
 * groups. The data source is chosen by the device's Tipo and its UsarRelatorio flag. Call lists go
 * through RetornaListaFiltradaLigacoesCelular only when filtrosSelecionadosChamadas has a filter
 * control for that data kind. The filter reads every control value through
 * Application.Current.Dispatcher, so it can run off the UI thread. Failures in the call getter are
 * rethrown with a localized message that names the item, the device and the original error text.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Window = Syncfusion.Windows.Shared.ChromelessWindow;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados : ChromelessWindow
    {
        /// <summary>
        /// Keeps only the contacts of each selected device whose Origem equals the localized
        /// "Telegram" label, then hands that subset and its device to PopularListaEntidadesContato.
        /// The match is an exact string comparison with Lang.Label, so Origem must hold text in the
        /// same language. If an exception occurs, a new Exception is thrown whose message is built
        /// from the localized template, and only the original message text is carried into it.
        /// </summary>
        private void GetContatosTelegram()
        {
            string itemSelecionado = Lang.Label("Contatos_do_Telegram");
            string nomeDispositivo = string.Empty;
            try
            {
                foreach (Dispositivo item in DispositivosSelecionados)
                {
                    List<ContatoExplorador> lstContatos = null;

                    lstContatos = item.Contatos.Where(x => x.Origem == Lang.Label("Telegram")).ToList();

                    PopularListaEntidadesContato(lstContatos, item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", itemSelecionado, nomeDispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the Telegram contacts, matching Origem against the localized "Instagram"
        /// label.
        /// </summary>
        private void GetContatosInstagram()
        {
            string itemSelecionado = Lang.Label("Contatos_do_Instagram");
            string nomeDispositivo = string.Empty;
            try
            {
                foreach (Dispositivo item in DispositivosSelecionados)
                {
                    List<ContatoExplorador> lstContatos = null;

                    lstContatos = item.Contatos.Where(x => x.Origem == Lang.Label("Instagram")).ToList();

                    PopularListaEntidadesContato(lstContatos, item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", itemSelecionado, nomeDispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the Telegram contacts, matching Origem against the localized "Nativo"
        /// label.
        /// </summary>
        private void GetContatosNativo()
        {
            string itemSelecionado = Lang.Label("Contatos_Nativos");
            string nomeDispositivo = string.Empty;
            try
            {
                foreach (Dispositivo item in DispositivosSelecionados)
                {
                    List<ContatoExplorador> lstContatos = null;
                    lstContatos = item.Contatos.Where(x => x.Origem == Lang.Label("Nativo")).ToList();

                    PopularListaEntidadesContato(lstContatos, item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", itemSelecionado, nomeDispositivo, ex.Message));
            }
        }

        /// <summary>
        /// For each selected device, builds the call list for the single data kind in dado, filters
        /// it when a filter is registered, and then calls PopularListaEntidadesTelefones with
        /// FerramentaEnviar. PopularListaEntidadesTelefones runs once per device even when the list
        /// is empty. An empty list comes from a dado value with no case here, or from a source the
        /// case skips.
        /// </summary>
        private void GetLigacoesTelefoneDosDispositivos(DadosCelular dado)
        {
            string itemSelecionado = string.Empty; ;
            string nomeDispositivo = string.Empty;

            try
            {
                foreach (Dispositivo dispositivo in DispositivosSelecionados)
                {
                    // Assigned before any reading starts, so an exception names the device that
                    // was being processed.
                    nomeDispositivo = dispositivo.NomeInvestigado;
                    // A new list is created for each device, so a case that assigns nothing leaves
                    // it empty. This holds, for example, for FaceTime on a device that is not an
                    // iPhone.
                    List<LigacoesCelular> ligacoes = new List<LigacoesCelular>();
                    switch (dado)
                    {
                        case DadosCelular.LigacoesTelefone:
                            itemSelecionado = Lang.Label("Ligacoes_do_Telefone");
                            // Tipo is compared exactly with "IPhone", and every other value takes
                            // the Android readers.
                            if (dispositivo.Tipo == "IPhone")
                            {
                                ligacoes = IphoneBO.GetLigacoesTelefone(dispositivo);
                            }
                            else
                            {
                                // In report mode, calls from the log table and unidentified calls
                                // are concatenated in that order. Otherwise AndroidBO reads the
                                // calls directly.
                                if (dispositivo.UsarRelatorio)
                                {
                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesLogTable(dispositivo));
                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesNaoIdentificadas(dispositivo));
                                }
                                else
                                {
                                    ligacoes = AndroidBO.GetLigacoesTelefone(dispositivo);
                                }
                            }

                            // The filter runs only when the user registered a filter control for
                            // this data kind. Without one, every call read above is kept.
                            if (filtrosSelecionadosChamadas.ContainsKey(dado))
                            {
                                ligacoes = RetornaListaFiltradaLigacoesCelular(dado, dispositivo, ligacoes);
                            }

                            break;

                        case DadosCelular.LigacoesWhatsApp:
                            itemSelecionado = Lang.Label("Ligacoes_do_WhatsApp");

                            if (dispositivo.Tipo == "IPhone")
                            {
                                // ListaArquivosDados maps a category to named file lists. Indexing
                                // "Ligacoes" directly requires that category to exist on the
                                // device.
                                Dictionary<string, List<System.IO.FileInfo>> dic = dispositivo.ListaArquivosDados["Ligacoes"];

                                // The "CallLog" key is checked before indexing, so an absent key
                                // and a key that is present with a null list are both skipped.
                                if (dic.ContainsKey("CallLog") && dic["CallLog"] != null)
                                {
                                    foreach (System.IO.FileInfo sqlFile in dic["CallLog"])
                                    {
                                        ligacoes.AddRange(IphoneBO.GetLigacoesWhatsAppCallLog(sqlFile, dispositivo));
                                    }
                                }
                            }
                            else
                            {
                                if (dispositivo.UsarRelatorio)
                                {
                                    // Report mode appends calls from four report readers in this
                                    // order: WhatsApp, GB, ParallelSpace and Business.
                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesWhatsApp(dispositivo));
                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesWhatsAppGB(dispositivo));

                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesWhatsAppParallelSpace(dispositivo));
                                    ligacoes.AddRange(AnaliseAndroid.GetLigacoesWhatsAppBusinness(dispositivo));
                                }
                                else
                                {
                                    // Without a report, each database file listed under "WhatsApp"
                                    // is read in turn. A missing key leaves the list empty instead
                                    // of throwing.
                                    if (dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("WhatsApp"))
                                    {
                                        foreach (System.IO.FileInfo db in dispositivo.ListaArquivosDados["Ligacoes"]["WhatsApp"])
                                        {
                                            ligacoes.AddRange(AndroidBO.GetLigacoesWhatsApp(dispositivo, db));//Ler apenas o bd envolvido na pasta de Ligações
                                        }
                                    }
                                }
                            }

                            if (filtrosSelecionadosChamadas.ContainsKey(dado))
                            {
                                ligacoes = RetornaListaFiltradaLigacoesCelular(dado, dispositivo, ligacoes);
                            }
                            break;

                        case DadosCelular.LigacoesWhatsAppAudio://Áudios do WhatsApp
                            itemSelecionado = Lang.Label("Audios_do_WhatsApp");
                            // On Android, audios use the same per-file WhatsApp reader as the
                            // non-report call branch, and UsarRelatorio is not consulted here.
                            if (dispositivo.Tipo == "IPhone")
                            {
                                ligacoes = IphoneBO.GetLigacoesWhatsApp(dispositivo);
                            }
                            else
                            {
                                if (dispositivo.ListaArquivosDados["Ligacoes"].ContainsKey("WhatsApp"))
                                {
                                    foreach (System.IO.FileInfo db in dispositivo.ListaArquivosDados["Ligacoes"]["WhatsApp"])
                                    {
                                        ligacoes.AddRange(AndroidBO.GetLigacoesWhatsApp(dispositivo, db));//Ler apenas o bd envolvido na pasta de Ligações
                                    }
                                }
                            }

                            if (filtrosSelecionadosChamadas.ContainsKey(dado))
                            {
                                ligacoes = RetornaListaFiltradaLigacoesCelular(dado, dispositivo, ligacoes);
                            }
                            break;

                        case DadosCelular.LigacoesFaceTime:
                            itemSelecionado = Lang.Label("Ligacoes_do_FaceTime");
                            if (dispositivo.Tipo == "IPhone")
                            {
                                // Only the first file listed under "Dispositivo" in the Ligacoes
                                // category is read. Devices that are not iPhones get an empty
                                // list.
                                ligacoes = IphoneBO.GetLigacoesFacetime(dispositivo.ListaArquivosDados["Ligacoes"]["Dispositivo"].FirstOrDefault().FullName, dispositivo);
                            }

                            if (filtrosSelecionadosChamadas.ContainsKey(dado))
                            {
                                ligacoes = RetornaListaFiltradaLigacoesCelular(dado, dispositivo, ligacoes);
                            }

                            break;

                        case DadosCelular.LigacoesFacebook:
                            itemSelecionado = Lang.Label("Ligacoes_do_Facebook");
                            // Both reading and filtering happen only when the Ligacoes category
                            // has a "Facebook" key.
                            Dictionary<string, List<System.IO.FileInfo>> dicLigacoes = dispositivo.ListaArquivosDados["Ligacoes"];
                            if (dicLigacoes.ContainsKey("Facebook"))
                            {

                                // Only a Tipo of exactly "Android" is read here, so an iPhone or
                                // any other type yields an empty list.
                                if (dispositivo.Tipo == "Android")
                                {
                                    ligacoes = AndroidBO.GetLigacoesFacebook(dicLigacoes["Facebook"], dispositivo);
                                }

                                if (filtrosSelecionadosChamadas.ContainsKey(dado))
                                {
                                    ligacoes = RetornaListaFiltradaLigacoesCelular(dado, dispositivo, ligacoes);
                                }
                            }
                            break;
                    }

                    //Criar entidades.

                    PopularListaEntidadesTelefones(ligacoes, dispositivo, FerramentaEnviar);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", itemSelecionado, nomeDispositivo, ex.Message));
            }
        }


        #region FiltrosSelecionados

        /// <summary>
        /// Narrows a call list by direction, by a date range and by a minimum duration, using the
        /// UCFiltroChamadaTelefonica registered for item. Each control value is read inside
        /// Dispatcher.Invoke because the caller may run on a worker thread. listaLigacoes starts as
        /// the same object as the input list, and the direction step replaces it with a new list
        /// only when it actually filters.
        /// </summary>
        private List<LigacoesCelular> RetornaListaFiltradaLigacoesCelular(DadosCelular item, Dispositivo dispositivo, List<LigacoesCelular> ligacoes)
        {
            List<LigacoesCelular> listaLigacoes = new List<LigacoesCelular>();
            try
            {
                listaLigacoes = ligacoes;

                // Callers check filtrosSelecionadosChamadas.ContainsKey first, so this lookup
                // finds the registered control.
                var filtro = filtrosSelecionadosChamadas.Where(x => x.Key == item).FirstOrDefault();
                UCFiltroChamadaTelefonica UCFiltro = filtro.Value;

                Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                {
                    // The list is narrowed by the localized Tipo label only when exactly one
                    // checkbox is checked. When both are checked, every call is kept.
                    if (UCFiltro.cbxEfetuada.IsChecked == true && UCFiltro.cbxRecebida.IsChecked == false)
                    {
                        listaLigacoes = listaLigacoes.Where(y => y.Tipo == Lang.Label("Efetuada")).ToList();
                    }
                    else if (UCFiltro.cbxEfetuada.IsChecked == false && UCFiltro.cbxRecebida.IsChecked == true)
                    {
                        listaLigacoes = listaLigacoes.Where(y => y.Tipo == Lang.Label("Recebida")).ToList();
                    }
                }));

                bool? cbxEfetuada = false;
                Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                {
                    cbxEfetuada = UCFiltro.cbxEfetuada.IsChecked;
                }));

                bool? cbxRecebida = false;
                Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                {
                    cbxRecebida = UCFiltro.cbxRecebida.IsChecked;
                }));

                // With neither direction checked, the method returns at this point, so the date
                // and duration filters never run in that state.
                if (cbxEfetuada == false && cbxRecebida == false)
                    return listaLigacoes;

                string dataIni = string.Empty;
                Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                {
                    dataIni = UCFiltro.txtDataInicial.Text;
                }));

                string dataFim = string.Empty;
                Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                {
                    dataFim = UCFiltro.txtDataFinal.Text;
                }));

                // The date range is applied only when both text boxes have text. A single bound on
                // its own is ignored for calls.
                if (!string.IsNullOrWhiteSpace(dataIni) &&
                    !string.IsNullOrWhiteSpace(dataFim))
                {
                    DateTime? dataInicial = null;
                    Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                    {
                        dataInicial = UCFiltro.txtDataInicial.SelectedDate;
                    }));

                    DateTime? dataFinal = null;
                    Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                    {
                        dataFinal = UCFiltro.txtDataFinal.SelectedDate;
                    }));

                    // An inverted range shows a warning and returns an empty list. Clear acts on
                    // the list object itself, which is still the caller's list when no direction
                    // filter ran above.
                    if (dataInicial > dataFinal)
                    {
                        CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0", item), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                        listaLigacoes.Clear();
                        return listaLigacoes; //if wants stop process
                    }

                    // Both sides are cut to the calendar day by formatting with ToShortDateString
                    // and parsing back in the current culture, so a call at any time on the final
                    // date still passes the upper bound. Calls with no Data are left out.
                    listaLigacoes = listaLigacoes.Where(y => y.Data != null && DateTime.Parse(y.Data.Value.ToShortDateString()) >= dataInicial &&
                                 DateTime.Parse(y.Data.Value.ToShortDateString()) <= dataFinal).ToList();
                }

                // Duration filter: the typed text and each call's Duracao are parsed with the
                // "HH:mm:ss" format and the invariant culture.
                if (listaLigacoes != null)
                {
                    DateTime? duracaoPretendida = null;
                    string strDuracaoPretentida = "";
                    Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                    {
                        strDuracaoPretentida = UCFiltro.txtDuracao.Text;
                    }));

                    // A text with no date part parses to the current date at that time. For
                    // example, "00:01:30" becomes today at 00:01:30, and Duracao values parse to
                    // the same date. The comparison therefore reduces to the time of day and keeps
                    // calls lasting at least 90 seconds.
                    if (strDuracaoPretentida != "")
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                        {
                            duracaoPretendida = DateTime.ParseExact(strDuracaoPretentida, "HH:mm:ss", CultureInfo.InvariantCulture);
                        }));
                    }

                    // If any Duracao does not match "HH:mm:ss", ParseExact throws. The catch below
                    // then returns the list as it stood before the duration step.
                    if (duracaoPretendida != null && listaLigacoes.Count > 0)
                    {
                        listaLigacoes = listaLigacoes.Where(y => (DateTime.ParseExact(y.Duracao, "HH:mm:ss", CultureInfo.InvariantCulture)) >= duracaoPretendida).ToList();
                    }
                }

                return listaLigacoes;
            }
            catch (Exception)
            {
                // Returns whatever the list holds when the failure happened, which may be partly
                // filtered.
                return listaLigacoes;
            }
        }

        /// <summary>
        /// Applies date bounds from the UCFiltroSMS registered for item to an SMS list. Either
        /// bound may be used alone, and when both are set they form an inclusive range. An inverted
        /// range shows a warning and returns the list without date filtering. Any exception is
        /// shown in a message box, and the list is returned as it was received.
        /// </summary>
        private List<SMSMensagens> RetornaListaFiltradaSMS(DadosCelular item, Dispositivo dispositivo, List<SMSMensagens> smsMensagem)
        {
            List<SMSMensagens> listaSMS = new List<SMSMensagens>();
            try
            {
                listaSMS = smsMensagem;

                var filtro = filtrosSelecionadosSMS.Where(x => x.Key == item).FirstOrDefault();
                UCFiltroSMS UCFiltro = filtro.Value;

                // The bounds are read whenever the SMS filter dictionary has any entry, using the
                // control found by the lookup above.
                if (filtrosSelecionadosSMS.Count > 0)
                {
                    DateTime? dataInicio = null;
                    Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                    {
                        dataInicio = UCFiltro.txtDataInicial.SelectedDate;
                    }));

                    DateTime? dataFinal = null;
                    Application.Current.Dispatcher.Invoke(new Action(() => //UI thread outside of a dispatcher
                    {
                        dataFinal = UCFiltro.txtDataFinal.SelectedDate;
                    }));

                    // Both bounds are inclusive by calendar day. For example, a message sent late
                    // on the final date still passes, because the short-date round trip drops its
                    // time.
                    if (dataInicio != null && dataFinal != null)
                    {
                        if (dataInicio > dataFinal)
                        {
                            CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                            return listaSMS; //if anyway want to stop process.
                        }

                        // Messages are compared by calendar day, using the same short-date round
                        // trip as the call filter. Messages with no DataMensagem are left out.
                        return listaSMS.Where(x => x.DataMensagem != null && DateTime.Parse(x.DataMensagem?.ToShortDateString()) >= dataInicio &&
                                 DateTime.Parse(x.DataMensagem?.ToShortDateString()) <= dataFinal).ToList();
                    }

                    // Only a start bound: keeps messages on or after that day that have a
                    // DataMensagem.
                    if (dataInicio != null)
                    {
                        return listaSMS.Where(x => x.DataMensagem != null && DateTime.Parse(x.DataMensagem?.ToShortDateString()) >= dataInicio).ToList();
                    }

                    // Only an end bound: keeps messages on or before that day that have a
                    // DataMensagem.
                    if (dataFinal != null)
                    {
                        return listaSMS.Where(x => x.DataMensagem != null && DateTime.Parse(x.DataMensagem?.ToShortDateString()) <= dataFinal).ToList();
                    }
                }

                return listaSMS;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return listaSMS;
            }
        }

        #endregion FiltrosSelecionados

        /// <summary>
        /// Reads Instagram conversations only from devices whose Tipo is "IPhone", turns them into
        /// entities and links, and appends both to the lists the caller supplied. Other device
        /// types add nothing to those lists.
        /// </summary>
        private void GetConversasInstagramDosDispositivos(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            foreach (Dispositivo dispositivo in DispositivosSelecionados)
            {
                if (dispositivo.Tipo == "IPhone")
                {
                    List<Chat> chatsWhatsapp = IphoneBO.GetConversasInstagram(dispositivo, true);
                    var (entidade, ligacao) = PopularListaEntidadesConversasInstagram(chatsWhatsapp, dispositivo, dispositivo.ListaArquivos, ItemPadrao);

                    entidades.AddRange(entidade);
                    ligacoes.AddRange(ligacao);

                }
            }
        }

        /// <summary>
        /// Gathers WhatsApp group conversations for each device and passes them to
        /// PopularListaEntidadesGrupoWhatsApp. iPhones are read from their chat databases, and
        /// other devices are read only in report mode. A non-iPhone device without UsarRelatorio is
        /// skipped entirely.
        /// </summary>
        private void GetGruposDoWhatsAppDosDispositivos()
        {
            foreach (Dispositivo dispositivo in DispositivosSelecionados)
            {
                if (dispositivo.Tipo == "IPhone")
                {
                    // The "Chats" category and its "WhatsApp" key are indexed directly, so an
                    // iPhone without them throws here.
                    var lstDBs = dispositivo.ListaArquivosDados["Chats"]["WhatsApp"];
                    var lstPath = lstDBs.Select(x => x.FullName);

                    List<ConversaWhatsApp> conversas = new List<ConversaWhatsApp>();

                    // Group conversations from every WhatsApp database path are merged into one
                    // list before entities are created once for the device.
                    foreach (string path in lstPath)
                    {
                        conversas.AddRange(ExploradorCelularBO.GetConversasWhatsAppGrupos(dispositivo.ListaArquivos, path));
                    }
                    PopularListaEntidadesGrupoWhatsApp(conversas, dispositivo);
                }
                else if (dispositivo.UsarRelatorio)
                {
                    // Report mode takes the group chats from the report reader instead of the
                    // database files.
                    var chats = AnaliseAndroid.GetGruposChatsWhatsApp(dispositivo);

                    PopularListaEntidadesGrupoWhatsApp(chats, dispositivo);
                }
            }
        }
    }
}
