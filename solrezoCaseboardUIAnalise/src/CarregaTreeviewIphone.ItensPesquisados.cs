/*
 * Opens result tabs for nodes in a phone-explorer tree view. Each double-click handler casts the
 * sender to the clicked TreeViewItem and derives a tab name from it and the device in
 * eventoRequest. Only when Validacoes.VerificaSeTabItemJaExiste returns true does it go on. It
 * then loads the records, builds a TabItemExt whose header carries the record count, and places a
 * user control bound to those records in the tab. Next it adds the tab to eventoRequest.TabControl
 * and calls ValidarExibicaoDeControle. CarregaMenusArquivosdeDados builds the data-file branch of
 * the tree and wires its child nodes to such handlers through lambdas that capture the same
 * eventoRequest. Most handlers turn any exception into a localized "none found" message box
 * instead of letting it escape.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CarregaTreeviewIphone
    {
        /// <summary>
        /// Shows the wireless network list that was passed in when the handler was wired, so
        /// nothing is read from the device files here. The header count is simply that list's
        /// length: five networks gives a header built with 5.
        /// </summary>
        private static void tviRedesWireless_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<RedeWireless> listaRedesWifi)
        {
            try
            {
                // The using block disposes the WaitCursor when it ends, including when an
                // exception jumps out to the catch below.
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {

                    var treeSelecionado = (TreeViewItem)sender;
                    // tabHeader becomes the tab's Name and is the key handed to the existence
                    // check, so it must be computed the same way each time for the check to match
                    // an earlier tab.
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    // A tab is built only when this returns true. On false the double-click does
                    // nothing more and no data is loaded.
                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, listaRedesWifi.Count(), eventoRequest.Evidencia);
                        var uc = new UCWifi();
                        uc.dgDados.ItemsSource = listaRedesWifi;
                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        // Called only after the new tab is in TabControl.Items, so it runs with
                        // the added tab already present.
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure above ends here, including a null list throwing at Count(). The user
                // sees a message naming wireless networks rather than the exception.
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Rede_Wireless")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }

        }

        /// <summary>
        /// Merges notes from two sources held in arquivosNotas under the keys "Dispositivo" and
        /// "Store" into one grid.
        /// </summary>
        private static void tviNotas_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dictionary<string, List<FileInfo>> arquivosNotas)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        var pathArquivoNotes = eventoRequest.ListaArquivos.FirstOrDefault(arq => arq.Name == "notes.sqlite")?.FullName;
                        var pathArquivonNoteStore = eventoRequest.ListaArquivos.FirstOrDefault(arq => arq.Name == "NoteStore.sqlite")?.FullName;

                        var ListaNotas = new List<IphoneNotas>();
                        // The dictionary indexer throws KeyNotFoundException when the
                        // "Dispositivo" or "Store" key is missing, which lands in the catch and
                        // shows the no-notes message. FirstOrDefault passes null to the reader
                        // when the list under a key is empty.
                        ListaNotas.AddRange(IphoneBO.GetNotas(arquivosNotas["Dispositivo"].FirstOrDefault()));
                        // GetNotasStore receives the count after the first batch, for example 4
                        // when the device file gave 4 notes. These two AddRange calls must stay in
                        // this order for that value to hold.
                        ListaNotas.AddRange(IphoneBO.GetNotasStore(arquivosNotas["Store"].FirstOrDefault(), ListaNotas.Count));

                        // The header shows the combined total from both sources, e.g. 4 plus 2
                        // store notes gives 6.
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, ListaNotas.Count(), eventoRequest.Evidencia);

                        var uc = new UCNotas();
                        uc.dgDados.ItemsSource = ListaNotas;
                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Nota")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Loads activities from the single file passed in and shows them sorted.
        /// </summary>
        private static void tviAtividades_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, FileInfo arquivo)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };

                        var atividades = IphoneBO.GetAtividades(arquivo);

                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, atividades.Count(), eventoRequest.Evidencia);
                        var uc = new UCAtividades();
                        // OrderBy is deferred: the grid enumerates the sorted sequence by Id when
                        // it binds. The header count above comes from the unsorted result.
                        uc.dgAtividades.ItemsSource = atividades.OrderBy(a => a.Id);
                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Atividades")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Reads native search history from the dispositivo parameter's own data-file map rather
        /// than from the files in eventoRequest.
        /// </summary>
        private static void tviItensPesquisadosNativo_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        // Two nested dictionary lookups. A missing "ItensPesquisados" or "Nativo"
                        // key throws KeyNotFoundException and ends in the message below. An empty
                        // file list passes null to GetItensPesquisadosNativo.
                        var itens_pesquisados = IphoneBO.GetItensPesquisadosNativo(dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"].FirstOrDefault());
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, itens_pesquisados.Count(), eventoRequest.Evidencia);
                        var uc = new UCItensPesquisados();
                        // Rows are ordered by ID. The same UCItensPesquisados control also serves
                        // the Chrome, Safari and Opera Mini handlers that follow.
                        uc.dgDados.ItemsSource = itens_pesquisados.OrderBy(a => a.ID);

                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Itens_Pesquisados")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same flow as the native handler, but the whole arquivosItensPesquisados list is handed
        /// to the Chrome reader instead of only one file.
        /// </summary>
        private static void tviItensPesquisadosChrome_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, List<FileInfo> arquivosItensPesquisados)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        var itens_pesquisados = IphoneBO.GetItensPesquisadosChrome(arquivosItensPesquisados);
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, itens_pesquisados.Count(), eventoRequest.Evidencia);
                        var uc = new UCItensPesquisados();
                        uc.dgDados.ItemsSource = itens_pesquisados.OrderBy(a => a.ID);

                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Itens_Pesquisados")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same flow as the Chrome handler, with the full file list given to the Safari reader and
        /// rows sorted by ID.
        /// </summary>
        private static void tviItensPesquisadosSafari_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, List<FileInfo> arquivosItensPesquisados)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        var itens_pesquisados = IphoneBO.GetItensPesquisadosSafari(arquivosItensPesquisados);
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, itens_pesquisados.Count(), eventoRequest.Evidencia);
                        var uc = new UCItensPesquisados();
                        uc.dgDados.ItemsSource = itens_pesquisados.OrderBy(a => a.ID);

                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Itens_Pesquisados")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same flow as the Chrome and Safari handlers, with the full file list given to the Opera
        /// Mini reader.
        /// </summary>
        private static void tviItensPesquisadosOperaMini_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, Dispositivo dispositivo, List<FileInfo> arquivosItensPesquisados)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Name = tabHeader };
                        var itens_pesquisados = IphoneBO.GetItensPesquisadosOperaMini(arquivosItensPesquisados);
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, itens_pesquisados.Count(), eventoRequest.Evidencia);
                        var uc = new UCItensPesquisados();
                        uc.dgDados.ItemsSource = itens_pesquisados.OrderBy(a => a.ID);
                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", Lang.Label("Itens_Pesquisados")), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Unlike the handlers above, the wait cursor here is not scoped by using. Instead the
        /// finally block sets Mouse.OverrideCursor back to the arrow on every exit path, whether
        /// the tab is built, skipped or an error message is shown.
        /// </summary>
        private static void tviContasUsuario_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest, List<FileInfo> arquivosContasUsuario)
        {

            try
            {
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);

                var treeSelecionado = (TreeViewItem)sender;
                var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                {
                    var TabItem = new TabItemExt { Name = tabHeader };

                    var contasUsuario = new List<ContasUsuario>();

                    // contasUsuario.Count is 0 at this point because the list was just created, so
                    // GetContasUsuario always receives 0 here.
                    contasUsuario.AddRange(IphoneBO.GetContasUsuario(arquivosContasUsuario, contasUsuario.Count));


                    // The header count is the number of accounts returned by the single read
                    // above.
                    TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, contasUsuario.Count(), eventoRequest.Evidencia);

                    var uc = new UCContasUsuario();
                    uc.dgDados.ItemsSource = contasUsuario;
                    TabItem.Content = uc;
                    eventoRequest.TabControl.Items.Add(TabItem);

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
        /// Builds the data-file branch: one parent node with seven children for images, videos,
        /// audio, databases, documents, texts and settings. Each child header is the localized
        /// label followed by a count in parentheses, e.g. "Imagens (12)" when GetImagensContador
        /// returns 12. All counts are computed once here from eventoRequest.ListaArquivos, so they
        /// do not change if that list changes later.
        /// </summary>
        public static TreeViewItem CarregaMenusArquivosdeDados(EventoRequesicao eventoRequest)
        {
            var tvArquivosdeDados = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Arquivos_de_Dados"), "Ico_ArquivosDeDados") };

            var tviArquivosImagens = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Imagens") + " (" + Iphone.GetImagensContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosImagens") };
            // The lambda captures eventoRequest, so every double-click on this node reaches the
            // handler with the same request object. The sender and event args pass through
            // unchanged.
            tviArquivosImagens.MouseDoubleClick += (s, e) => TviArquivosImagens_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivosImagens);

            var tviArquivosVideo = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Videos") + " (" + Iphone.GetVideosContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosVideos") };
            tviArquivosVideo.MouseDoubleClick += (s, e) => TviArquivosVideo_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivosVideo);

            var tviAudios = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Audios") + " (" + Iphone.GetAudioContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosAudios") };
            tviAudios.MouseDoubleClick += (s, e) => TviArquivosAudio_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviAudios);

            var tviArquivoBanco = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Bancos_de_Dados") + " (" + Iphone.GetBandosDedadosContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosBancosDeDados") };
            tviArquivoBanco.MouseDoubleClick += (s, e) => TviArquivosBancoDeDados_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivoBanco);

            var tviArquivoDocumentos = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Documentos") + " (" + Iphone.GetDocumentosContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosDocumentos") };
            tviArquivoDocumentos.MouseDoubleClick += (s, e) => tviArquivosDocumentoss_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivoDocumentos);

            var tviArquivoTexto = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Textos") + " (" + Iphone.GetTextosContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosTextos") };
            tviArquivoTexto.MouseDoubleClick += (s, e) => tviArquivosTextos_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivoTexto);

            var tviArquivoConfiguracao = new TreeViewItem { Header = new UCTreeViewItemEXC(Lang.Label("Configuracoes") + " (" + Iphone.GetConfiguracoesContador(eventoRequest.ListaArquivos).ToString() + ")", "Ico_ArquivosDeDadosConfiguracoes") };
            tviArquivoConfiguracao.MouseDoubleClick += (s, e) => tviArquivosConfiguracao_MouseDoubleClick(s, e, eventoRequest);
            tvArquivosdeDados.Items.Add(tviArquivoConfiguracao);

            return tvArquivosdeDados;
        }

        /// <summary>
        /// This handler has no try/catch, so an exception from the helpers is not turned into a
        /// message box here. The using still disposes the WaitCursor as the exception leaves.
        /// </summary>
        private static void TviArquivosImagens_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
            {
                var treeSelecionado = (TreeViewItem)sender;
                var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                {
                    var TabItem = new TabItemExt { Name = tabHeader };
                    // ToList materializes the filtered image files once, so the media list and the
                    // header count below work from the same snapshot.
                    var listFile = ExploradorCelularesHelper.GetListaArquivosImagem(eventoRequest.ListaArquivos).ToList();
                    // The last argument is null for images, while the video handler passes the
                    // full file list in that position.
                    var listaMidiasControleImg = ExploradorCelularesHelper.CriarListaDeMidiaParaControle(listFile, eventoRequest.PathBase, MidiaExplorador.Imagem, null);

                    // The header count is the number of image files, not the length of
                    // listaMidiasControleImg.
                    TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, listFile.Count, eventoRequest.Evidencia);

                    // UCImages also receives the device ID from the request, alongside the
                    // prepared media list.
                    var uc = new UCImages(listaMidiasControleImg, eventoRequest.DispositivoID);
                    TabItem.Content = uc;
                    eventoRequest.TabControl.Items.Add(TabItem);

                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }
        /// <summary>
        /// Failures here show the raw exception message instead of the localized none-found text.
        /// The finally block forces the arrow cursor after the using has already disposed the
        /// WaitCursor.
        /// </summary>
        private static void TviArquivosVideo_MouseDoubleClick(object sender, MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            try
            {
                using (var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var treeSelecionado = (TreeViewItem)sender;
                    var tabHeader = Validacoes.GetNomeTabView(treeSelecionado, eventoRequest.Dispositivo);

                    if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, tabHeader))
                    {
                        var TabItem = new TabItemExt { Header = tabHeader };
                        // Materialized once so the media list and the header count agree.
                        var listArquivosVideos = ExploradorCelularesHelper.GetListaArquivosVideo(eventoRequest.ListaArquivos).ToList();

                        // Besides the filtered videos, the full eventoRequest.ListaArquivos is
                        // passed as the last argument, unlike the image handler, which passes
                        // null.
                        var listaMidiasControleVideo = ExploradorCelularesHelper.CriarListaDeMidiaParaControle(listArquivosVideos, eventoRequest.PathBase, MidiaExplorador.Video, eventoRequest.ListaArquivos);
                        TabItem.Header = Validacoes.GetHeaderTabView(treeSelecionado, listArquivosVideos.Count, eventoRequest.Evidencia);

                        var uc = new UCVideos(listaMidiasControleVideo);
                        TabItem.Content = uc;
                        eventoRequest.TabControl.Items.Add(TabItem);
                        eventoRequest.ValidarExibicaoDeControle();
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows only ex.Message, with no title or icon, unlike the other handlers'
                // localized messages.
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
    }
}
