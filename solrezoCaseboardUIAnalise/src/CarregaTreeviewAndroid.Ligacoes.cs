/*
 * Builds the locations branch of a device's evidence tree in a WPF explorer view, and opens data
 * tabs when tree items are double-clicked. The public loader finds the device node by evidence
 * code and counts metadata entries that have GPS coordinates. It then adds or updates a locations
 * branch whose header carries a running total in parentheses, and records Localizacao as available
 * on the device. Each private handler follows one flow: derive a tab name from the clicked item,
 * build a TabItemExt only when Validacoes.VerificaSeTabItemJaExiste returns true, fill a grid, add
 * the tab to the request's TabControl, then call ValidarExibicaoDeControle. Errors are caught and
 * shown in a message box, and most handlers restore the arrow cursor in a finally block.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using _solrezo.Languages;
using Alturos.Yolo.Model;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        /// <summary>
        /// Adds or refreshes the locations branch under the device node's first child. The count
        /// already shown in the header is read back from its text, the GPS entry count is added to
        /// it, and the branch is attached only when it is new and the total is above zero. For
        /// example, an existing header ending in "(5)" plus 3 GPS entries becomes "(8)".
        /// </summary>
        public static void CarregaMenusDadosAnalisadosDeLocalizacaoEmArquivos(ExploradorCelular exploradorCelular, Dispositivo dispositivo, Dictionary<string, Hashtable> metadados)
        {
            // The request bundles the explorer's tab control, drop grid, base path and device
            // identity; the double-click lambda on the new node captures it so tabs can be opened
            // later.
            EventoRequesicao request = new EventoRequesicao()
            {
                TabControl = exploradorCelular.tbViewTables,
                GridSelecionar = exploradorCelular.grdDrop,
                PathBase = dispositivo.CaminhoBase,
                Dispositivo = dispositivo.Letra.Replace("(", "").Replace(")", ""),
                Evidencia = dispositivo.CodigoEvidencia,
                ListaArquivos = dispositivo.ListaArquivos
            };

            // Item headers are cast to UCTreeViewItemDispositivo, so an item with another header
            // type reached before the match throws; the match is on evidence code, not on the
            // letter.
            TreeViewItem capaTvi = exploradorCelular.tvEvidencias.Items.OfType<TreeViewItem>().FirstOrDefault(uc => ((UCTreeViewItemDispositivo)uc.Header).DispositivoCelular.CodigoEvidencia == dispositivo.CodigoEvidencia);
            // With no device node for this evidence code there is nothing to attach to, so the
            // method leaves without touching ItensDisponiveis.
            if (capaTvi == null) return;

            // The branch goes under the device node's first child, which must exist and be a
            // TreeViewItem.
            TreeViewItem capa = ((TreeViewItem)capaTvi.Items[0]);                    
            TreeViewItem tvi = null;

            // Stays zero for a new branch; for an existing one it becomes the count already shown
            // in its header.
            var totLocalizacoes = 0;

            // The match is a header text prefix, so it follows the current language's label; the
            // cast assumes UCTreeViewItemEXC headers on the children it checks.
            if (capa.Items.OfType<TreeViewItem>().Any(tvi => ((UCTreeViewItemEXC)tvi.Header).tbTexto.Text.StartsWith(Lang.Label("Localizacoes"))))
            {
                tvi = capa.Items.OfType<TreeViewItem>().First(tvi => ((UCTreeViewItemEXC)tvi.Header).tbTexto.Text.StartsWith(Lang.Label("Localizacoes")));

                // The count is the text after the first '(' and before the last ')': "Label (12)"
                // splits to "12)", and Remove cuts at ')' to leave "12". Convert.ToInt32 throws if
                // what remains is not a number.
                var qtde = ((UCTreeViewItemEXC)tvi.Header).tbTexto.Text.Split('(')[1];

                totLocalizacoes = Convert.ToInt32(qtde.Remove(qtde.LastIndexOf(')')).Trim());
            }
            else
            {
                // A fresh node is only a candidate; it joins the tree further down if the total is
                // positive.
                tvi = new TreeViewItem();
            }

            #region Arquivos
            // The number comes from the device's own metadata table; metadados only decides
            // whether counting happens at all.
            var contador = GetImagensGPSContador(dispositivo, metadados);
            if (contador > 0)
            {
                // Adds to any count already shown, so the header reflects the previous total plus
                // this device's GPS entries.
                totLocalizacoes += contador;

                var tviLocalizacoesArquivos = new TreeViewItem();

                // The lambda captures request and dispositivo so the handler receives them along
                // with the sender and event args.
                tviLocalizacoesArquivos.MouseDoubleClick += (s, e) => TviLocalizacoesArquivos_MouseDoubleClick(s, e, request, dispositivo);

                // The child header shows only this source's count, e.g. contador 3 gives the
                // Dispositivo label followed by " (3)".
                tviLocalizacoesArquivos.Header = new UCTreeViewItemEXC(Lang.Label("Dispositivo") + " (" + contador.ToString() + ")", "Ico_LocalizacoesJornadas");

                tvi.Items.Add(tviLocalizacoesArquivos);

                // Refreshes the parent header with the summed total; for a node already in the
                // tree this is the only place its text changes.
                tvi.Header = new UCTreeViewItemEXC(Lang.Label("Localizacoes") + " (" + totLocalizacoes.ToString() + ")", "Ico_Localizacoes");
            }
            #endregion


            // Checking capa again separates a node already in the tree, updated above, from the
            // new one made in the else branch.
            if (!capa.Items.OfType<TreeViewItem>().Any(tvi => ((UCTreeViewItemEXC)tvi.Header).tbTexto.Text.StartsWith(Lang.Label("Localizacoes"))))
            {
                // A new node with a zero total stays out of the tree, so no empty locations branch
                // appears.
                if (totLocalizacoes > 0)
                {
                    tvi.Header = new UCTreeViewItemEXC(Lang.Label("Localizacoes") + " (" + totLocalizacoes.ToString() + ")", "Ico_Localizacoes");

                    capa.Items.Add(tvi);                    
                }
            }

            // Runs even when no GPS entries were found, and the Any check keeps Localizacao from
            // being listed twice.
            if (!dispositivo.ItensDisponiveis.Any(x => x == DadosCelular.Localizacao))
            {
                dispositivo.ItensDisponiveis.Add(DadosCelular.Localizacao);
            }
        }

        /// <summary>
        /// Counts metadata entries that carry both coordinates. The gate needs metadados to hold a
        /// "GPS Latitude" key, because the dictionary indexer throws when it is missing; if that
        /// Hashtable is empty the result is 0 without scanning. The count walks
        /// dispositivo.HashTableMetadados, so three JObjects where two have both fields and one has
        /// only latitude give 2.
        /// </summary>
        private static int GetImagensGPSContador(Dispositivo dispositivo, Dictionary<string, Hashtable> metadados)
        {
            if (metadados["GPS Latitude"].Values.Count > 0)
            {

                // JObject's indexer returns null for an absent property, so entries missing either
                // field are not counted; values that are not JObject are skipped by OfType.
                return dispositivo.HashTableMetadados.Values.OfType<JObject>().Count(x => x["GPS Latitude"] != null && x["GPS Longitude"] != null);                
            }

            return 0;
        }

        /// <summary>
        /// Opens a calls tab from AndroidBO.GetLigacoesTelefone. On failure it shows the exception
        /// text first, then the localized "none found" message for calls.
        /// </summary>
        private static void TviLigacoesTelefone_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                // The tab name comes from the clicked item and the device string, and it is also
                // the key the existence check uses.
                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                // A tab is built only when this check returns true; otherwise the double-click
                // does nothing beyond the cursor handling.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AndroidBO.GetLigacoesTelefone(dispositivo);

                    // The header combines the clicked item, the record count and the evidence
                    // code.
                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    // Called after the tab is added, so it runs with the new item already in the
                    // tab control.
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                // Runs on success, on failure and when no tab was built.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow as the phone calls handler, with records from
        /// AnaliseAndroid.GetLigacoesLogTable and the same two-message error path.
        /// </summary>
        private static void TviLigacoesLogTable_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesLogTable(dispositivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow for WhatsApp calls, with the clicked node's file passed to
        /// AnaliseAndroid.GetLigacoesWhatsApp. Any exception shows only the localized message with
        /// " WhatsApp" appended, not the exception text.
        /// </summary>
        private static void TviLigacoeWhatsApp_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesWhatsApp(dispositivo, arquivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao") + " WhatsApp"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Same flow as the WhatsApp handler, but the records come from
        /// AnaliseAndroid.GetLigacoesWhatsAppGB, which takes only the device.
        /// </summary>
        private static void TviLigacoeWhatsAppGB_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesWhatsAppGB(dispositivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao") + " WhatsApp"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Same flow, with records from AnaliseAndroid.GetLigacoesWhatsAppParallelSpace and the
        /// WhatsApp error message.
        /// </summary>
        private static void TviLigacoeWhatsAppParallelSpace_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesWhatsAppParallelSpace(dispositivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao") + " WhatsApp"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Same flow, with records from AnaliseAndroid.GetLigacoesWhatsAppBusinness and the
        /// WhatsApp error message.
        /// </summary>
        private static void TviLigacoeWhatsAppBusinness_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, FileInfo arquivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesWhatsAppBusinness(dispositivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao") + " WhatsApp"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a Facebook calls tab from the given file list. There is no finally block; the
        /// arrow cursor is restored inside the try, after the tab step.
        /// </summary>
        private static void TviLigacoeFacebook_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<FileInfo> arquivos, Dispositivo dp)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = new List<LigacoesCelular>();

                    // The list is still empty here, so the third argument is always 0.
                    listaDadosRegistros.AddRange(AndroidBO.GetLigacoesFacebook(arquivos, dp, listaDadosRegistros.Count));

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                // The message names Facebook rather than calls, and the exception text is not
                // shown.
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Facebook")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same flow as the phone calls handler, with records from
        /// AnaliseAndroid.GetLigacoesNaoIdentificadas and the same two-message error path.
        /// </summary>
        private static void TviLigacoesNaoIdentificadas_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    var listaDadosRegistros = AnaliseAndroid.GetLigacoesNaoIdentificadas(dispositivo);

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    var ucLigacoes = new UCLigacoes();

                    ucLigacoes.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ucLigacoes;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Ligacao")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a contacts tab from AndroidBO.GetContatosGoogle, reading the request's file list;
        /// the UCContatos constructor receives that same list. Errors show only the exception text.
        /// </summary>
        private static void TviContatosGoogle_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            // This handler sets the wait cursor directly, and the finally block puts it back to
            // the arrow whether the load succeeds or fails.
            try
            {
            Mouse.OverrideCursor = Cursors.Wait;

            var tvi = (TreeViewItem)sender;

            var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
            {
                var item = new TabItemExt();

                item.Name = nomeTabView;

                // Reads ListaArquivos from the request rather than from a device object; in a
                // request built by the loader above, this is dispositivo.ListaArquivos.
                var listaDadosRegistros = AndroidBO.GetContatosGoogle(eventoRequest.ListaArquivos);

                item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                using (var ctlContatos = new UCContatos(eventoRequest.ListaArquivos))
                {
                    ctlContatos.dgDados.ItemsSource = listaDadosRegistros;

                    item.Content = ctlContatos;

                    eventoRequest.TabControl.Items.Add(item);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens a contacts tab from contacts already loaded on the device, so no files are read
        /// here.
        /// </summary>
        private static void tviContatosNativo_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var tvi = (TreeViewItem)sender;

                var nomeTabView = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabView))
                {
                    var item = new TabItemExt();

                    item.Name = nomeTabView;

                    // Keeps only contacts whose Origem equals the localized "Google" label, so the
                    // comparison follows the current language.
                    var listaDadosRegistros = dispositivo.Contatos.Where(x => x.Origem == Lang.Label("Google")).ToList();

                    item.Header = Validacoes.GetHeaderTabView(tvi, listaDadosRegistros.Count, eventoRequest.Evidencia);

                    using (var ctlContatos = new UCContatos(eventoRequest.ListaArquivos))
                    {
                        ctlContatos.dgDados.ItemsSource = listaDadosRegistros;

                        item.Content = ctlContatos;

                        eventoRequest.TabControl.Items.Add(item);

                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception leads to this message only, without the exception text.
                CbMessageBox.Show(Lang.Message("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", Lang.Label("Contato_WhatApp")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }


    }
}
