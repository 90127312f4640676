/*
 * Builds and refreshes the file explorer's tree views and context menus, and runs the per-file
 * processing of evidence files in parallel while reporting progress. The two
 * AdicionarListaDeArquivosNaEvidenciaEProcessar overloads run files on thread-pool workers through
 * Parallel.ForEach. They send every progress-bar and message-box call to the UI thread with
 * Dispatcher.Invoke, pause while the shared ManipuladorDeProcessamento has LockProcessamento set,
 * and react to its FoiCancelado flag and to the optional CancellationToken. ReprocessarArquivos
 * drives the path for loaded collections: it starts the detection and facial-recognition helpers
 * when the summary asks for them, merges the summary's flags into each evidence, processes and
 * indexes it, and shuts facial recognition down at the end. The remaining methods rebuild tree
 * nodes for dictionaries and category counts, search node headers recursively, and clear all tree
 * state back to empty.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;
using _solrezo.Caseboard.DAL;
using Syncfusion.Windows.Shared;
using Tesseract;
using MetadataExtractor;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Security;
using System.IO.Compression;
using ExcelDataReader;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Monta a visualização dos dicionários (UI Thread)
        /// </summary>
        /// <param name="dicionarios"></param>
        private void MontarViewDosDicionarios(List<Dicionario_EA> dicionarios, bool aberturaDeAmbiente = false)
        {
            // Clearing on the UI thread before the loop makes the dictionary node show exactly the
            // list passed in; an empty list leaves the node with no children.
            Application.Current.Dispatcher.Invoke(delegate ()
            {
                tviDicionarios.Items.Clear();
            });
            foreach (var dicionario in dicionarios)
            {
                // Each dictionary gets its own Dispatcher.Invoke, so this method can be called
                // from a worker thread; every call blocks until the UI thread has built and added
                // that node.
                Application.Current.Dispatcher.Invoke(delegate ()
                {
                   
                    // Tag keeps the Dicionario_EA on the node so the key and mouse handlers and
                    // the edit and delete menu items can find which dictionary the user acted on;
                    // Descricao becomes the tooltip.
                    var newTviDicionario = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(dicionario.Nome, "Livro2_Line"),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1),
                        ToolTip = dicionario.Descricao,
                        IsExpanded = true,
                        Tag = dicionario
                    };
                    newTviDicionario.KeyUp += TviDicionario_KeyUp;
                    newTviDicionario.MouseRightButtonUp += tviDicionario_MouseRightButtonUp;
                    newTviDicionario.MouseLeftButtonUp += tviDicionario_MouseLeftButtonUp;

                    // Every node gets its own context menu with Edit and Delete entries, wired to
                    // the handlers that act on the dictionary tied to this node.
                    var contextMenu = new System.Windows.Controls.ContextMenu();
                    var itemEditarTag = new MenuItem()
                    {
                        Header = Lang.Label("Editar"),
                        Icon = new Image
                        {
                            Source = Application.Current.Resources["Editar"] as ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform,
                        },
                    };
                    itemEditarTag.Click += EditarDicionario_Click;

                    var itemExcluirTag = new MenuItem()
                    {
                        Header = Lang.Label("Excluir"),
                        Icon = new Image
                        {
                            Source = Application.Current.Resources["Remover"] as ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform,
                        },
                    };
                    itemExcluirTag.Click += ExcluirDicionario_Click;

                    contextMenu.Items.Add(itemEditarTag);
                    contextMenu.Items.Add(itemExcluirTag);
                    newTviDicionario.ContextMenu = contextMenu;

                    tviDicionarios.Items.Add(newTviDicionario);
                });
            }
            // When the list is rebuilt by a user change rather than while opening an environment,
            // the environment is flagged as edited and its header gets a trailing asterisk, e.g. a
            // name Caso1 becomes Caso1*; an unnamed environment shows the Novo_Ambiente label with
            // the asterisk instead.
            if (!aberturaDeAmbiente)
            {
                FoiEditado = true;
                if (Ambiente.NomeDoAmbiente != null)
                {
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                    });
                }

            }
        }

        /// <summary>
        /// Monta os menus de contexto (UI Thread)
        /// </summary>
        /// <param name="arquivoSelecionado"></param>
        public void MontarMenuDeContexto(object arquivoSelecionado, VisualizarNotas visualizarNotas = null)
        {
            // Primeiro, criamos o ContextMenu
            var contextMenu = new System.Windows.Controls.ContextMenu();
            // The style comes from application resources; if the key is missing or not a Style,
            // the as-cast yields null and the menu keeps its default style.
            contextMenu.Style = System.Windows.Application.Current.Resources["MDContextMenu"] as System.Windows.Style;

            // The hard cast throws InvalidCastException for any object that is not an
            // ArquivoEvidencia; null passes through and is stored in ObjetoSelecionado before the
            // early return, which clears the previous selection and opens no menu.
            var objetoSelecionado = (ArquivoEvidencia)arquivoSelecionado;
            ObjetoSelecionado = objetoSelecionado;

            if (objetoSelecionado == null)
                return;

            // Without a VisualizarNotas the menu starts with Open; with one, that window is kept
            // in TelaExterna for VisualizarAnotacao_Click, and View annotation comes first with
            // Open file below it.
            if (visualizarNotas == null)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Arquivo_Texto", Abrir_Click);
            }
            else
            {
                TelaExterna = visualizarNotas;
                ContextMenuHelper.CriarItem(Lang.Label("Visualizar_anotacao"), contextMenu, "Analisar_OP", VisualizarAnotacao_Click);
                contextMenu.Items.Add(new Separator());
                ContextMenuHelper.CriarItem(Lang.Label("Abrir_Arquivo"), contextMenu, "Arquivo_Texto", Abrir_Click);
            }
            contextMenu.Items.Add(new Separator());
            ContextMenuHelper.CriarItem(Lang.Label("Abrir_local_do_arquivo"), contextMenu, "Abrir", AbrirPasta_Click);
            contextMenu.Items.Add(new Separator());
            // Marcador...
            var itemMenuMarcadores = ContextMenuHelper.CriarItem(Lang.Label("Marcador..."), contextMenu, "EA_Tag");
            // Novo marcador
            ContextMenuHelper.CriarItem(Lang.Label("Adicionar"), itemMenuMarcadores, "Mais_Verde", NovoMarcador_Click);
            contextMenu.Items.Add(new Separator());
            // Bookmarks
            var itemMenuBookmarks = ContextMenuHelper.CriarItem(Lang.Label("Anotacoes"), contextMenu, "EA_Bookmark");
            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Anotacoes"), itemMenuBookmarks, "Bloco_Notas2_Line", AdicionarAnotacoes_Click);
            ContextMenuHelper.CriarItem(Lang.Label("Remover_Anotacoes"), itemMenuBookmarks, "Borracha_Line", RemoverAnotacoes_Click);

            contextMenu.Items.Add(new Separator());

            // Ligações
            var itemMenuLigacoes = ContextMenuHelper.CriarItem(Lang.Label("Ligacoes"), contextMenu, "Bloco_Notas2_Line");
            // The Ligacoes submenu shows one toggle: if an item with the same Hash is already in
            // DisponivelParaLigacoes only the make-unavailable entry appears, otherwise only
            // make-available. Matching is by Hash, not by object reference.
            if (DisponivelParaLigacoes.Any(x => x.Hash == objetoSelecionado.Hash))
            {
                ContextMenuHelper.CriarItem(Lang.Label("Indisponibilizar_item_para_ligacoes"), itemMenuLigacoes, "Pasta_Caso_Line", IndisponibilizarItemParaLigacoes_Click);
            }
            else
            {
                ContextMenuHelper.CriarItem(Lang.Label("Disponibilizar_item_para_ligacoes"), itemMenuLigacoes, "Pasta_Favoritos1_Line", DisponibilizarItemParaLigacoes_Click);
            }
            itemMenuLigacoes.Items.Add(new Separator());
            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Ligacoes"), itemMenuLigacoes, "Ligacao_Adicionar", AdicionarLigacao_Click);
            ContextMenuHelper.CriarItem(Lang.Label("Remover_todas_as_ligacoes"), itemMenuLigacoes, "Remover_SelecaoLigacoes", RemoverTodasLigacoes_Click);

            // The menu is opened here; the marker entries below are then appended to the Marcador
            // submenu, one per marker in Marcadores.
            contextMenu.IsOpen = true;

            foreach (var marcadorDoObjeto in Marcadores)
            {
                var item = new CheckBox();
                item.Name = marcadorDoObjeto.Guid;
                item.Content = marcadorDoObjeto.Nome;
                item.Margin = new Thickness(-20, 0, 0, 0);
                item.Style = System.Windows.Application.Current.Resources["MaterialDesignDarkCheckBox"] as Style;
                bool itemMarcado = false;
                // itemMarcado becomes true when any of the file's marker Guids equals this
                // marker's Guid, so the entry starts checked for markers already applied to the
                // file.
                foreach (var guuid in objetoSelecionado.GuidMarcadores)
                {
                    if (guuid == marcadorDoObjeto.Guid)
                        itemMarcado = true;
                }
                item.Checked += CbMarcador_Checked;
                item.Unchecked += CbMarcador_Checked;
                // Both checking and unchecking route to CbMarcador_Checked, and the marker Guid is
                // passed with its name and icon so the handler can tell which marker changed.
                ContextMenuHelper.CriarItemCheckBox(marcadorDoObjeto.Nome, marcadorDoObjeto.Guid, itemMenuMarcadores, marcadorDoObjeto.Icone, null, true, CbMarcador_Checked, itemMarcado);
            }
        }

        /// <summary>
        /// Trata a coleção de arquivos processados e cria a árvore de diretórios. Esse método controla a UI Thread e a Thread da tarefa assincrona de trataMento de arquivos. Em tem um tratamento diferente quando a renderização da view é de um arquivo já tratado 
        /// </summary>
        /// <param name="colecao"></param>
        /// <param name="evidencia"></param>
        /// <param name="ambiente"></param>
        /// <param name="arrayArquivos"></param>
        /// <param name="ucProgressBar"></param>
        /// <param name="manipuladorDeProcessamento"></param>
        /// <param name="token"></param>
        /// <param name="abrindoAmbiente"></param>
        private void AdicionarListaDeArquivosNaEvidenciaEProcessar(Colecao colecao, Evidencia evidencia, AmbienteExploradorDeArquivos ambiente, string[] arrayArquivos, UCProgressBar ucProgressBar, ManipuladorDeProcessamento manipuladorDeProcessamento, CancellationToken? token, bool abrindoAmbiente = false)
        {
            // contador counts iterations that have finished; it starts at 0 here, so after the
            // initial 1-of-N label an early update can read 0 of N.
            var contador = 0;
            // The progress bar is sized to the number of paths only if the run has not already
            // been cancelled.
            if (!manipuladorDeProcessamento.FoiCancelado)
            {
                Application.Current.Dispatcher.Invoke(delegate ()
                {
                    ucProgressBar.InicializarProgressBar(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, 1, arrayArquivos.Count()), arrayArquivos.Count(), false);
                    ucProgressBar.AtualizarProgresso(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, 1, arrayArquivos.Count()));
                });
            }
            // Each path is handled on a thread-pool thread; all UI work inside goes through
            // Dispatcher.Invoke, which blocks that worker until the UI thread has run it.
            Parallel.ForEach(arrayArquivos, delegate (string arquivo)
            {
                if (token != null)
                {
                    // The nullable token is unwrapped on each iteration; a cancelled token throws
                    // OperationCanceledException outside the per-file try, so the catch below does
                    // not see it and it ends the Parallel.ForEach.
                    CancellationToken foo = (CancellationToken)token;
                    foo.ThrowIfCancellationRequested();
                    // If cancellation was flagged on the ManipuladorDeProcessamento instead, the
                    // bar switches to an indeterminate Cancelando state and the UI thread sleeps
                    // 750 ms; the iteration then continues.
                    if (manipuladorDeProcessamento.FoiCancelado)
                    {
                        Application.Current.Dispatcher.Invoke(delegate ()
                        {
                            ucProgressBar.FinalizarProgresso();
                            ucProgressBar.InicializarProgressBar(Lang.Label("Cancelando"), 0, true);
                            WaitCursor wait = new WaitCursor(TipoCursor.Caseboard);
                            System.Threading.Thread.Sleep(750);
                        });
                    }
                }
                // Spins without sleeping until LockProcessamento is false, so another part of the
                // window can hold every worker at this point by setting the flag.
                do
                {
                    //Wait
                } while (manipuladorDeProcessamento.LockProcessamento);

                try
                {

                    var fileInfo = new FileInfo(arquivo);
                    // A new ArquivoEvidencia is built from the path and tagged with the evidence
                    // Guid, its identifying letter and the collection colour.
                    ArquivoEvidencia arquivoDaEvidencia = new ArquivoEvidencia(arquivo, evidencia.EntidadeEvidencia.Guid, evidencia.LetraIdentificadora, colecao.Cor);
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        if (!manipuladorDeProcessamento.FoiCancelado)
                        {
                            ucProgressBar.AtualizarProgresso(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, contador, arrayArquivos.Count()));
                        }
                    });
                    // When opening a saved environment the file is not processed, only counted in
                    // the progress bar.
                    if (!abrindoAmbiente)
                    {
                        arquivoDaEvidencia.ProcessarArquivo(colecao, evidencia, ambiente, this, token);
                    }

                    // LockMessageBox is reset only after a file finishes without an exception.
                    manipuladorDeProcessamento.LockMessageBox = false;
                }
                catch (Exception e)
                {
                    // A failure on one file is reported with its path and the full exception text,
                    // and the loop goes on with the other files; contador still advances for the
                    // failed file.
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        CbMessageBox.Show($"Arquivo:{arquivo} Erro:{e}", Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    });
                }
                contador++;
            });
        }

        /// <summary>
        /// Auxilia a obter todos os sub-diretórios e enfileirar as tarefas a serem executadas
        /// </summary>
        /// <param name="diretorios"></param>
        /// <param name="todosSubdiretorios"></param>
        private void RecursivamenteObtenhaSubdiretorios(DirectoryInfo[] diretorios, List<DirectoryInfo> todosSubdiretorios)
        {
            // Depth-first pre-order: each directory is added before its children, so A containing
            // B containing C yields A, B, C. Exceptions from GetDirectories, such as access
            // denied, are not caught and end the whole walk.
            foreach (DirectoryInfo diretorio in diretorios)
            {
                todosSubdiretorios.Add(diretorio);
                var subdir = diretorio.GetDirectories();
                RecursivamenteObtenhaSubdiretorios(subdir, todosSubdiretorios);

            }
        }

        /// <summary>
        /// Processa os arquivos de uma coleção processada, controla tanto a thread da UI e a de processamento de arquivos
        /// </summary>
        /// <param name="colecao"></param>
        /// <param name="evidencia"></param>
        /// <param name="ambiente"></param>
        /// <param name="ucProgressBar"></param>
        /// <param name="manipuladorDeProcessamento"></param>
        /// <param name="token"></param>
        /// <param name="abrindoAmbiente"></param>
        private void AdicionarListaDeArquivosNaEvidenciaEProcessar(Colecao colecao, Evidencia evidencia, AmbienteExploradorDeArquivos ambiente, UCProgressBar ucProgressBar, ManipuladorDeProcessamento manipuladorDeProcessamento, CancellationToken? token, bool abrindoAmbiente = false)
        {
            // Reprocessing overload: walks the ArquivoEvidencia objects already on the evidence
            // instead of building them from paths; contador starts at 1 here.
            int contador = 1;
            if (!manipuladorDeProcessamento.FoiCancelado)
            {
                Application.Current.Dispatcher.Invoke(delegate ()
                {
                    ucProgressBar.FinalizarProgresso();
                    // The label set at initialisation has no arguments; the next line replaces it
                    // at once with the evidence name and a 1-of-N count.
                    ucProgressBar.InicializarProgressBar(Lang.Label("Processando_arquivos_em_p0_p1_de_p2"), evidencia.ArquivosDaEvidencia.Count, false);
                    ucProgressBar.AtualizarProgresso(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, contador, evidencia.ArquivosDaEvidencia.Count));
                });
            }
            Parallel.ForEach(evidencia.ArquivosDaEvidencia, delegate (ArquivoEvidencia arquivoDaEvidencia)
            {
                // Same cancellation handling as the path-based overload: the token throws out of
                // the loop, while the FoiCancelado flag only switches the progress bar.
                if (token != null)
                {
                    CancellationToken foo = (CancellationToken)token;
                    foo.ThrowIfCancellationRequested();
                    if (manipuladorDeProcessamento.FoiCancelado)
                    {
                        Application.Current.Dispatcher.Invoke(delegate ()
                        {
                            ucProgressBar.FinalizarProgresso();
                            ucProgressBar.InicializarProgressBar(Lang.Label("Cancelando"), 0, true);
                            WaitCursor wait = new WaitCursor(TipoCursor.Caseboard);
                            System.Threading.Thread.Sleep(750);
                        });
                    }
                }
                // Each worker busy-waits here while LockProcessamento is set.
                do
                {
                    //Wait
                } while (manipuladorDeProcessamento.LockProcessamento);

                try
                {

                    var fileInfo = new FileInfo(arquivoDaEvidencia.Caminho);
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        if (!manipuladorDeProcessamento.FoiCancelado)
                        {
                            ucProgressBar.AtualizarProgresso(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, contador, evidencia.ArquivosDaEvidencia.Count));
                        }
                    });
                    if (!abrindoAmbiente)
                    {
                        // Processing is skipped when opening an environment; the existing objects
                        // are only counted.
                        arquivoDaEvidencia.ProcessarArquivo(colecao, evidencia, ambiente, this, token);
                    }

                    manipuladorDeProcessamento.LockMessageBox = false;
                }
                catch (Exception e)
                {
                    // Unlike the path-based overload, a failure returns from this iteration before
                    // contador++, so failed files are not counted in later progress text; other
                    // iterations keep running.
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        CbMessageBox.Show($"Arquivo:{arquivoDaEvidencia.Nome} Erro:{e}", Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    });
                    return;
                }
                contador++;
            });
        }

        /// <summary>
        /// MOnta a visualização dos arquivos por categoria. Durante o tratamento da coleção, alimenta as informações de abas e também as informações dos arquivos no status bar
        /// </summary>
        /// <param name="listaArquivo"></param>
        /// <param name="tviArquivos"></param>
        private void MontarBoxArquivosPorCategoria(List<ArquivoEvidencia> listaArquivo, TreeViewItem tviArquivos)
        {
            //Contar as categorias 
            Videos = listaArquivo.Count(x => x.Categoria == Categoria.Video);
            // Seven separate passes over the list count the categories; a file whose Categoria is
            // none of these seven is in no count. The totals stay in the window's fields and feed
            // the headers below.
            Imagens = listaArquivo.Count(x => x.Categoria == Categoria.Imagem);
            Audios = listaArquivo.Count(x => x.Categoria == Categoria.Audio);
            Documentos = listaArquivo.Count(x => x.Categoria == Categoria.Documento);
            Outros = listaArquivo.Count(x => x.Categoria == Categoria.Outros);
            Programas = listaArquivo.Count(x => x.Categoria == Categoria.Programa);
            BancoDeDados = listaArquivo.Count(x => x.Categoria == Categoria.BancoDeDados);

            // Headers are refreshed on every call, even with no collection loaded, so the counts
            // shown match the last list passed in.
            Application.Current.Dispatcher.Invoke(delegate ()
            {

                tviImagens.Header = new UCTreeViewItem($"{Lang.Label("Imagens")} ({Imagens})", "Ico_ArquivosDeDadosImagens");
                tviVideos.Header = new UCTreeViewItem($"{Lang.Label("Videos")} ({Videos})", "Ico_ArquivosDeDadosVideos");
                tviAudios.Header = new UCTreeViewItem($"{Lang.Label("Audios")} ({Audios})", "Ico_ArquivosDeDadosAudios");
                tviDocumentos.Header = new UCTreeViewItem($"{Lang.Label("Documentos")} ({Documentos})", "Ico_ArquivosDeDadosDocumentos");
                tviProgramas.Header = new UCTreeViewItem($"{Lang.Label("Programas")} ({Programas})", "Selecionar_ComParametros");
                tviBancoDeDados.Header = new UCTreeViewItem($"{Lang.Label("Banco_de_Dados")} ({BancoDeDados})", "Ico_ArquivosDeDadosBancosDeDados");
                tviOutros.Header = new UCTreeViewItem($"{Lang.Label("Outros")} ({Outros})", "Ico_AppInfo");

                //Se foi passada uma coleção, não estamos abrindo ambiente, e sim alimentando a view com uma nova coleção.
                if (Colecoes.Count > 0)
                {
                    // Only with at least one loaded collection are the category nodes styled,
                    // collapsed, given click handlers and attached under tviArquivos.
                    tviImagens.Padding = new Thickness(5);
                    tviImagens.IsExpanded = false;
                    tviImagens.MouseLeftButtonUp += TviImagens_MouseLeftButtonUp;
                    tviVideos.Padding = new Thickness(5);
                    tviVideos.IsExpanded = false;
                    tviVideos.MouseLeftButtonUp += tviVideos_MouseLeftButtonUp;
                    tviAudios.Padding = new Thickness(5);
                    tviAudios.IsExpanded = false;
                    tviAudios.MouseLeftButtonUp += tviAudios_MouseLeftButtonUp;
                    tviDocumentos.Padding = new Thickness(5);
                    tviDocumentos.IsExpanded = false;
                    tviDocumentos.MouseLeftButtonUp += tviDocumentos_MouseLeftButtonUp;
                    tviProgramas.Padding = new Thickness(5);
                    tviProgramas.IsExpanded = false;
                    tviProgramas.MouseLeftButtonUp += tviProgramas_MouseLeftButtonUp;
                    tviBancoDeDados.Padding = new Thickness(5);
                    tviBancoDeDados.IsExpanded = false;
                    tviBancoDeDados.MouseLeftButtonUp += tviBancoDeDados_MouseLeftButtonUp;
                    tviOutros.Padding = new Thickness(5);
                    tviOutros.IsExpanded = false;
                    tviOutros.MouseLeftButtonUp += tviOutros_MouseLeftButtonUp;

                    // The category nodes are reused instances; clearing first avoids adding an
                    // element that is already a child, which WPF rejects because an element can
                    // have only one logical parent.
                    if (tviArquivos.HasItems)
                    {
                        tviArquivos.Items.Clear();
                    }

                    // Child order here (Imagens, Videos, Audios, BancoDeDados, Documentos,
                    // Programas, Outros) differs from the header update order above.
                    tviArquivos.Items.Add(tviImagens);
                    tviArquivos.Items.Add(tviVideos);
                    tviArquivos.Items.Add(tviAudios);
                    tviArquivos.Items.Add(tviBancoDeDados);
                    tviArquivos.Items.Add(tviDocumentos);
                    tviArquivos.Items.Add(tviProgramas);
                    tviArquivos.Items.Add(tviOutros);


                }

            });
        }

        /// <summary>
        /// Reprocessa os arquivos...
        /// </summary>
        /// <param name="resumo"></param>
        /// <param name="ucProgressBar"></param>
        /// <param name="manipuladorDeProcessamento"></param>
        /// <param name="token"></param>
        public void ReprocessarArquivos(ResumoProcessamento resumo, UCProgressBar ucProgressBar, ManipuladorDeProcessamento manipuladorDeProcessamento, CancellationToken? token)
        {
            var itensComConteudoSensivel = new List<ArquivoEvidencia>();
            var todasEvidencias = new List<ArquivoEvidencia>();

            // inicializar as DLLs
            if (resumo.ResumoColecao.Any(x => x.Evidencias.Any(z => z.Parametros.DeteccaoDeObjetos)))
            {
                //somente executamos o sistema se forem encontradas evidencias com parametro marcado para essa ação
                DeteccaoDeObjetosHelper.Initialize(".");
            }
            // Each helper is started only if at least one evidence in the summary has its flag
            // set; the same test guards Encerrar in the finally block.
            if (resumo.ResumoColecao.Any(x => x.Evidencias.Any(z => z.Parametros.ReconhecimentoFacial)))
            {
                //somente executamos o sistema se forem encontradas evidencias com parametro marcado para essa ação
                ReconhecimentoFacialHelper.Inicializar();
            }
            try
            {
            // Walks the window's Colecoes, not the summary's, and looks each one up in the summary
            // by Guid.
            foreach (var colecao in Colecoes)
            {
                // Cancellation is checked before each collection and each evidence, on top of the
                // per-file checks inside the processing loop.
                if (token != null)
                {
                    CancellationToken foo = (CancellationToken)token;
                    foo.ThrowIfCancellationRequested();
                }
                //recupera colecao do resumo
                var colecaoDoResumo = resumo.ResumoColecao.First(x => x.EntidadeColecao.Guid == colecao.EntidadeColecao.Guid);

                // First throws InvalidOperationException when a collection or evidence in the
                // window has no entry with the same Guid in the summary; the finally block still
                // runs.
                foreach (var evidencia in colecao.Evidencias)
                {
                    if (token != null)
                    {
                        CancellationToken foo = (CancellationToken)token;
                        foo.ThrowIfCancellationRequested();
                    }

                    //Recupera evidencia do resumo
                    Evidencia evidenciaResumo = colecaoDoResumo.Evidencias.First(x => x.EntidadeEvidencia.Guid == evidencia.EntidadeEvidencia.Guid);
                    //Adiciona os parametros que não estavam marcados nos itens processados para as evidencias. Caso a mesma evidencia tenha sido processada em colecoes diferentes e houver algum parametros em alguma adicionar as outras.
                    if (evidenciaResumo.Parametros.OCR && !evidencia.Parametros.OCR)
                    {
                        // Flags are merged one way: a flag set in the summary turns on in the
                        // evidence, but one already on is never turned off. E.g. summary OCR true
                        // with evidence false gives true; summary false with evidence true stays
                        // true.
                        evidencia.Parametros.OCR = true;
                    }

                    if (evidenciaResumo.Parametros.ReconhecimentoFacial && !evidencia.Parametros.ReconhecimentoFacial)
                    {
                        evidencia.Parametros.ReconhecimentoFacial = true;
                    }

                    if (evidenciaResumo.Parametros.DeteccaoDeObjetos && !evidencia.Parametros.DeteccaoDeObjetos)
                    {
                        evidencia.Parametros.DeteccaoDeObjetos = true;
                    }

                    // Aquial um processamento de evidencias somente.
                    AdicionarListaDeArquivosNaEvidenciaEProcessar(colecao, evidencia, Ambiente, ucProgressBar, manipuladorDeProcessamento, token);

                    // Aqui somente a indexação dos arquivos de texto e extraidos via OCR nas evidencias 
                    IndexarTexto(ucProgressBar, colecao);
                }

                // The tab items are reset once per collection, after all its evidences are
                // processed and indexed.
                ZerarTabItems(true);
            }
            }
            finally
            {
            // Shut down once processing ends, normally or not, under the same test used to
            // start it, so it runs only if Inicializar ran.
            if (resumo.ResumoColecao.Any(x => x.Evidencias.Any(z => z.Parametros.ReconhecimentoFacial)))
            {
                //Encerra os threads da busca facial assim que termina a indexação dos arquivos texto e conteudo exraidos via OCR
                ReconhecimentoFacialHelper.Encerrar();
            }
            }
        }

        /// <summary>
        /// Busca em todos os itesn na explorador da arquivos
        /// </summary>
        /// <param name="textoPesquisa"></param>
        /// <param name="nivel"></param>
        /// <param name="itemPai"></param>
        private void BuscarItemNaEstrutura(string textoPesquisa, int nivel, object itemPai)
        {
            // An exception during the walk, such as a child that is not a TreeViewItem or a header
            // that is not a UCTreeViewItem, is caught and shown in the call where it happened,
            // ending only that level; the enclosing recursive calls go on.
            try
            {
                // When itemPai is not a TreeViewItem, for example null, the search starts from the
                // roots of tvAmbienteDeTrabalho; otherwise it searches that node's descendants.
                if (itemPai is System.Windows.Controls.TreeViewItem)
                {
                    foreach (TreeViewItem item in (itemPai as System.Windows.Controls.TreeViewItem).Items)
                    {
                        // Only the header text is upper-cased, so textoPesquisa must already be
                        // upper case to match regardless of case: FOTO matches foto.jpg, while
                        // Foto never matches.
                        if (((item.Header as UCTreeViewItem)).tbTexto.Text.ToUpper().Contains(textoPesquisa))
                        {
                            // Matches are appended to ListaItensResultado, which is not cleared
                            // here; each node is tested and, if it has children, also descended
                            // into.
                            ListaItensResultado.Add(item);
                        }

                        if (item.Items.Count > 0)
                            this.BuscarItemNaEstrutura(textoPesquisa, nivel + 1, item);
                    }
                }
                else
                {
                    foreach (TreeViewItem itemprincipal in tvAmbienteDeTrabalho.Items)
                    {
                        if (((itemprincipal.Header as UCTreeViewItem)).tbTexto.Text.ToUpper().Contains(textoPesquisa))
                        {
                            ListaItensResultado.Add(itemprincipal);
                        }

                        if (itemprincipal.Items.Count > 0)
                            this.BuscarItemNaEstrutura(textoPesquisa, nivel + 1, itemprincipal);
                    }
                }

            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Zera TreeView
        /// </summary>
        private void ResetarTreeView()
        {
            // Resets the letter counter, empties the window's and the environment's collections
            // and the file list, clears and hides every tree node, and unbinds the grid.
            this.IndexDeLetra = 0;
            tvTipoArquivos.Items.Clear();
            Colecoes.Clear();
            Ambiente.Colecoes.Clear();
            ArquivosDoAmbiente.Clear();
            tviAmbiente.Visibility = Visibility.Collapsed;
            tviAmbiente.Items.Clear();
            tviMarcadores.Visibility = Visibility.Collapsed;
            tviMarcadores.Items.Clear();
            tviRegex.Visibility = Visibility.Collapsed;
            tviRegex.Items.Clear();
            tviDicionarios.Visibility = Visibility.Collapsed;
            tviDicionarios.Items.Clear();
            dtDados.ItemsSource = null;
        }
    }
}
