/*
 * Builds and refreshes the file explorer's tree views and its file grid. Clicking a category lists
 * the matching files from every collection. Directory nodes are built recursively, and each
 * carries a DiretorioEvidencia tag that a later click uses to filter one evidence's files by path.
 * Evidence processing scans each evidence folder, assigns each evidence a letter and then builds
 * the category box. The marker and regex views rebuild their branches, adding defaults when the
 * environment has no path yet. Apart from the async click handler, control access goes through
 * Application.Current.Dispatcher.Invoke, while shared state such as Colecoes, Ambiente, Marcadores
 * and ListaRegex is read on the calling thread.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MetadataExtractor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Grid;
using System.Runtime.ExceptionServices;
using GenericParsing;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Método utilizado para carregar os itens na árvore de arquivos
        /// com base na categoria selecionada.
        /// </summary>
        /// <param name="categoriaSelecionada">A categoria selecionada.</param>
        /// <param name="e">Os argumentos do evento.</param>
        private async void CarregarItensDaTreeViewDeArquivos(Categoria categoriaSelecionada, MouseButtonEventArgs e)
        {
            // Marks the routed mouse event as handled so elements further up the visual tree do
            // not react to the same click.
            e.Handled = true;

            // Clears any selection in the environment tree, so no folder or marker node stays
            // highlighted while the grid shows category results.
            if (tvAmbienteDeTrabalho.SelectedItem is TreeViewItem tvi)
            {
                tvi.IsSelected = false;
            }

            // The tree is locked here and unlocked only after the await below, so clicks on the
            // tree are blocked while the grid is being filled.
            ZerarTabItems(true);
            RemoverSplash();
            TravarTreeView();

            // The delegate dispatches straight back to the UI thread, so both the query and the
            // grid binding run on the dispatcher; the await only suspends this handler until that
            // dispatched work finishes.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Clearing ItemsSource first makes the grid drop its old rows before it binds
                    // the new list.
                    dtDados.ItemsSource = null;

                    // Flattens collections into evidences and then into their files, keeping only
                    // files whose Categoria equals the clicked one. For example, two collections
                    // with 3 and 2 evidences give five file lists, which are filtered and merged
                    // into one list. ToList binds a snapshot, so files added to an evidence later
                    // do not appear until the grid is rebuilt.
                    dtDados.ItemsSource = Colecoes
                        .SelectMany(x => x.Evidencias)
                        .SelectMany(x => x.ArquivosDaEvidencia
                            .Where(y => y.Categoria == categoriaSelecionada)).ToList();
                });
            });

            // Pairs with TravarTreeView above and re-enables the tree once the grid has its new
            // source.
            DestravarTreeView();
        }

        /// <summary>
        /// Método que monta os diretórios filhos na estrutura do explorador de arquivos.
        /// </summary>
        /// <param name="subDiretorios">Os subdiretórios.</param>
        /// <param name="tviPai">O item de árvore pai.</param>
        /// <param name="colecao">A coleção.</param>
        /// <param name="evidencia">A evidência.</param>
        private void MontarDiretoriosFilhos(string[] subDiretorios, TreeViewItem tviPai, string colecao, string evidencia)
        {
            // Depth-first walk: each folder gets a node, and its own subfolders are built before
            // the next sibling is handled, so the recursion depth equals the folder nesting depth.
            foreach (string diretorio in subDiretorios)
            {
                // The tag keeps the collection and evidence identifiers and the full path.
                // MontarAnaliseDeArquivosColecaoEvidencia later matches these identifiers against
                // the Guids of Colecoes.
                DiretorioEvidencia diretorioEvidencia = new DiretorioEvidencia(colecao, evidencia, diretorio);

                DirectoryInfo diInfo = new DirectoryInfo(diretorio);

                // Declared outside the lambda so that the node created on the dispatcher can be
                // passed to the recursive call. Invoke is synchronous, so the node is assigned
                // before the call runs.
                TreeViewItem tviDiretorios = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Cria Diretórios Filhos e Eventos dos itens
                    tviDiretorios = new TreeViewItem();
                    tviDiretorios.Header = new UCTreeViewItem(
                        diInfo.Name,
                        "Pasta");
                    tviDiretorios.Padding = new Thickness(2);
                    // Every new node is marked selected in turn. A WPF TreeView keeps a single
                    // selected item, so the selection ends on the most recently added folder.
                    tviDiretorios.IsSelected = true;
                    tviDiretorios.Tag = diretorioEvidencia;
                    tviDiretorios.MouseLeftButtonUp += tviDiretorios_MouseLeftButtonUp;

                    // The node is attached to its parent before its subfolders are read, so a
                    // folder whose listing fails still shows up, with no children.
                    tviPai.Items.Add(tviDiretorios);
                });

                // GetDirectories throws on folders that cannot be listed, for example when access
                // is denied. Only that folder's subtree is lost: the error is shown and the loop
                // goes on with the next sibling.
                try
                {
                    // Roda a função com os subDiretorios dos já criados.
                    string[] subDiretoriosFilhos = System.IO.Directory.GetDirectories(diretorio);
                    // Recurses with the just-created node as the new parent and the same
                    // collection and evidence identifiers.
                    MontarDiretoriosFilhos(subDiretoriosFilhos, tviDiretorios, colecao, evidencia);
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Shows a modal message for each folder that fails, so a tree with many
                        // unreadable folders raises one dialog per folder.
                        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    });
                }
            }
        }

        /// <summary>
        /// Processamento de arquivos e montagem da caixa de arquivos.
        /// </summary>
        /// <param name="colecao">A coleção que contém os arquivos a serem processados.</param>
        /// <param name="uCProgressBar">O controle de barra de progresso.</param>
        /// <param name="manipuladorDeProcessamento">O manipulador de processamento.</param>
        /// <param name="isRemocao">Indica se os arquivos estão sendo removidos.</param>
        /// <param name="token">O token de cancelamento.</param>
        /// <param name="abrindoAmbiente">Define se está sendo aberto um novo ambiente.</param>
        private void ProcessamentoDeArquivosEMontagemDaBoxArquivo(
            Colecao colecao,
            UCProgressBar uCProgressBar,
            ManipuladorDeProcessamento manipuladorDeProcessamento,
            bool isRemocao = false,
            CancellationToken? token = null,
            bool abrindoAmbiente = false)
        {
            // Position of the current evidence within the collection, used as an index into
            // ArrayDeLetras. The collection must not have more evidences than ArrayDeLetras has
            // entries.
            int contadorAritmetico = 0;

            /// Verifica se o ambiente contém ou deverá executar o processo de detecção de objetos   
            if (colecao.Parametros.DeteccaoDeObjetos || colecao.Evidencias.Any(x => x.Parametros.DeteccaoDeObjetos))
            {
                // Object detection is started once for the whole run if the collection or any one
                // of its evidences asks for it.
                DeteccaoDeObjetosHelper.Initialize(".");
            }

            if (colecao.Parametros.ReconhecimentoFacial)
            {
                // Face recognition is started only from the collection's own parameter, and the
                // finally block below closes it under the same condition.
                ReconhecimentoFacialHelper.Inicializar();
            }

            // The try/finally makes sure face recognition is closed whether the loop completes,
            // returns on cancellation or throws from file listing or processing.
            try
            {
            foreach (Evidencia evidencia in colecao.Evidencias)
            {
                try
                {
                    // With no token this step is skipped. A cancelled token throws
                    // OperationCanceledException, which the catch below turns into an early,
                    // orderly exit.
                    token?.ThrowIfCancellationRequested();

                    // The manipulator's cancel flag only restarts the progress bar with the
                    // cancelling label; leaving the loop depends on the token check above.
                    if (manipuladorDeProcessamento.FoiCancelado)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucProgressBar.InicializarProgressBar(Lang.Label("Cancelando"), 0, true);
                        });
                    }
                }
                catch (Exception)
                {
                    // Cancellation path: the category box is built from ArquivosDoAmbiente, the
                    // files gathered so far, and the progress bar is closed before returning. The
                    // finally still runs, but the final box build at the end of the method is
                    // skipped.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBar.AtualizarProgresso(Lang.Label("Liberando_recursos"));
                    });

                    MontarBoxArquivosPorCategoria(ArquivosDoAmbiente, tviArquivos);

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBar.FinalizarProgresso();
                    });

                    return;
                }

                // Deve montar toda a estrutura do array caso não seja remoção da coleção ou evidencia
                string[] arrayArquivos = System.IO.Directory.GetFiles(evidencia.CaminhoEvidencia, "*.*", SearchOption.AllDirectories);

                // The progress maximum is the number of files found on disk for this evidence,
                // across all of its subfolders.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    uCProgressBar.InicializarProgressBar(Lang.Label("Processando_arquivos_em_p0_p1_de_p2", evidencia.Nome, 1, evidencia.ArquivosDaEvidencia.Count),
                        arrayArquivos.Length, false);
                });

                // When removing, the evidence's file list is left as it is, but letters and
                // available metadata are still refreshed for each remaining evidence.
                if (!isRemocao)
                {
                    // Adds the listed paths to the evidence and processes them, reporting to the
                    // given progress bar and honouring the same token.
                    AdicionarListaDeArquivosNaEvidenciaEProcessar(colecao, evidencia, Ambiente, arrayArquivos, uCProgressBar, manipuladorDeProcessamento, token, abrindoAmbiente);
                }

                // Letters follow evidence order. For example, the third evidence gets
                // ArrayDeLetras[2], so removing an evidence shifts the letters of those after it.
                evidencia.LetraIdentificadora = ArrayDeLetras[contadorAritmetico];

                contadorAritmetico++;

                // Runs once per evidence but always receives the whole collection, so the
                // available metadata grows as more evidences are processed.
                ExploradorDeArquivosHelper.AdicionarMetadadosDisponiveis(colecao, MetaDadosDisponiveis);
            }
            }
            finally
            {
            // Face recognition is shut down however processing ends, cancelled or not.
            if (colecao.Parametros.ReconhecimentoFacial)
            {
                // Closes what ReconhecimentoFacialHelper.Inicializar opened above, under the same
                // condition.
                ReconhecimentoFacialHelper.Encerrar();
            }
            }

            // Gathers the files of every evidence in this collection into one list for the
            // category box.
            var listaDeArquivos = colecao.Evidencias.SelectMany(e => e.ArquivosDaEvidencia).ToList();

            MontarBoxArquivosPorCategoria(listaDeArquivos, tviArquivos);
        }

        /// <summary>
        /// Monta os detalhes de análise do arquivo de evidência de uma coleção.
        /// </summary>
        /// <param name="sender">O objeto que disparou o evento.</param>
        private void MontarAnaliseDeArquivosColecaoEvidencia(object sender)
        {
            // Placeholder values. The real tag is read on the dispatcher below, and Invoke returns
            // only after it has been assigned.
            DiretorioEvidencia diretorioEvidencia = new DiretorioEvidencia("", "", "");

            Colecao colecao = new Colecao();
            Evidencia evidencia = new Evidencia();
            List<ArquivoEvidencia> arquivosEvidencia = new List<ArquivoEvidencia>();

            // The sender is a TreeViewItem, which belongs to the UI thread, so its Tag must be
            // read inside the dispatcher call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TreeViewItem tvi = new TreeViewItem();
                grdDados.Visibility = Visibility.Visible;

                // Falls back to an empty text if the label lookup returns null.
                UCSplash.Texto = Lang.Label("Clique_na_evidencia_para_comecar") ?? "";

                // The sender must be a TreeViewItem tagged with a DiretorioEvidencia. With any
                // other sender or tag, diretorioEvidencia becomes null and the lookups below fail.
                tvi = sender as TreeViewItem;
                diretorioEvidencia = tvi.Tag as DiretorioEvidencia;
            });

            /// Seta a coleção e evidência sendo analisada
            colecao = Colecoes.First(c => c.EntidadeColecao.Guid == diretorioEvidencia.Colecao);
            // First throws InvalidOperationException when no collection or evidence matches the
            // tag's identifiers, for example after one has been removed while its node is still
            // shown.
            evidencia = colecao.Evidencias.First(e => e.EntidadeEvidencia.Guid == diretorioEvidencia.Evidencia);
            // Records the clicked directory as the current selection for the rest of the window.
            ObjetoSelecionado = diretorioEvidencia;

            /// Lista os arquivos a serem exibidos de acordo com o diretório que foi clicado.
            string caminhoDiretorio = diretorioEvidencia.CaminhoDiretorio.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Keeps files located in the clicked folder or anywhere below it, ignoring case and
            // trailing separators. Adding a separator before the prefix test avoids sibling
            // matches: with C:\Ev\Fotos clicked, C:\Ev\Fotos\2020 matches but C:\Ev\Fotos2 does
            // not. Files with no Diretorio are skipped. AsParallel is unordered, so the grid order
            // may differ from ArquivosDaEvidencia.
            arquivosEvidencia.AddRange(evidencia.ArquivosDaEvidencia.AsParallel().Where(arq => arq.Diretorio != null
                && (string.Equals(arq.Diretorio.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), caminhoDiretorio, StringComparison.OrdinalIgnoreCase)
                    || arq.Diretorio.StartsWith(caminhoDiretorio + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                    || arq.Diretorio.StartsWith(caminhoDiretorio + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))));

            // Rebinding through null makes the grid show the new list even if the previous source
            // was a different list.
            Application.Current.Dispatcher.Invoke(() =>
            {
                dtDados.ItemsSource = null;
                dtDados.ItemsSource = arquivosEvidencia;
            });
        }

        /// <summary>
        /// Monta a visualização dos marcadores.
        /// </summary>
        /// <param name="marcadores">Lista de marcadores.</param>
        /// <param name="aberturaDeAmbiente">Indica se está sendo realizada a abertura de ambiente.</param>
        private void MontarViewDosMarcadores(List<MarcadorTag> marcadores, bool aberturaDeAmbiente = false)
        {
            // Removes the current marker nodes so the branch is rebuilt only from the list being
            // shown.
            Application.Current.Dispatcher.Invoke(() =>
            {
                tviMarcadores.Items.Clear();
            });

            // Se não existir marcadores, utilizar os marcadores padrões
            if (Ambiente.Caminho == null && marcadores.Count == 0)
            {
                // Defaults are used only when the environment has no path yet and the list is
                // empty. They are also appended to Marcadores, so they become part of the window's
                // marker state.
                marcadores = CriarMarcadoresPadrao();
                Marcadores.AddRange(marcadores);
            }

            // Each marker becomes one node tagged with the marker itself, which the key, click and
            // context-menu handlers can read.
            foreach (MarcadorTag marcador in marcadores)
            {
                UCTreeViewItem tviHeader = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    tviHeader = new UCTreeViewItem(
                        marcador.Nome,
                        marcador.Icone);

                    TreeViewItem tvi = new TreeViewItem();
                    
                    tvi.Header = tviHeader;
                    tvi.Padding = new Thickness(5);
                    tvi.Margin = new Thickness(1);
                    tvi.IsExpanded = true;
                    tvi.Tag = marcador;
                    // Keyboard, right-click and left-click handlers are attached per node, so
                    // every marker node reacts the same way.
                    tvi.KeyUp += TviMarcador_KeyUp;
                    tvi.MouseRightButtonUp += tviMarcador_MouseRightButtonUp;
                    tvi.MouseLeftButtonUp += tviMarcador_MouseLeftButtonUp;

                    // Each node gets its own Edit and Delete menu. A resource key that is missing
                    // or of another type gives a null Source and a menu item with no icon.
                    ContextMenu cmTvi = new ContextMenu();

                    MenuItem miExVerRelat = new MenuItem();
                    miExVerRelat.Header = Lang.Label("Editar");

                    miExVerRelat.Icon = new Image
                    {
                        //Icone pincel
                        Source = Application.Current.Resources["Lista_Editar"] as System.Windows.Media.ImageSource,
                        Stretch = System.Windows.Media.Stretch.Uniform
                    };

                    miExVerRelat.Click += EditarMarcador_Click;

                    MenuItem miMarcarNaoLida = new MenuItem();
                    miMarcarNaoLida.Header = Lang.Label("Excluir");

                    miMarcarNaoLida.Icon = new Image
                    {
                        //Icone lixeira
                        Source = Application.Current.Resources["Lista_Excluir"] as System.Windows.Media.ImageSource,
                        Stretch = System.Windows.Media.Stretch.Uniform
                    };

                    miMarcarNaoLida.Click += ExcluirMarcador_Click;

                    cmTvi.Items.Add(miExVerRelat);
                    cmTvi.Items.Add(miMarcarNaoLida);

                    tvi.ContextMenu = cmTvi;

                    // Nodes are added in list order, so the branch shows markers in the order they
                    // appear in the list.
                    tviMarcadores.Items.Add(tvi);
                });
            }

            //Implementação necessária para atualizar colunas da DataGrid
            var minhaDataGrid = dtDados.ItemsSource;

            // Resetting the same source through null makes the grid regenerate its rows and
            // columns, so marker-dependent columns reflect the new marker list.
            Application.Current.Dispatcher.Invoke(() => {
                dtDados.ItemsSource = null;
                dtDados.ItemsSource = minhaDataGrid;
            });

            /// Se estiver em "FoiEditado" na inicialização do app causa erro de sincronizar a lista de arquivos
            /// Porque o UIThread não consegue pegar uma lista de uma Thread que teve uma chamada inválida.
            if (!aberturaDeAmbiente)
            {
                // Outside environment opening, rebuilding the markers counts as an unsaved edit,
                // and the environment header gets a trailing asterisk. For example, "Caso1"
                // becomes "Caso1*".
                FoiEditado = true;

                // An environment that has not been named yet shows the new-environment label with
                // the asterisk instead of its name.
                if (Ambiente.NomeDoAmbiente != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                    });
                }
            }
        }

        /// <summary>
        /// Monta a visualização das expressões regulares.
        /// </summary>
        /// <param name="listaDeRegex">A lista de expressões regulares.</param>
        /// <param name="listaZeradaPeloUsuario">Indica se a lista foi zerada pelo usuário.</param>
        /// <param name="aberturaDeAmbiente">Indica se está sendo realizada a abertura de ambiente.</param>
        private void MontarViewDosRegex(
            List<PesquisaRegex> listaDeRegex,
            bool listaZeradaPeloUsuario = false,
            bool aberturaDeAmbiente = false)
        {

            // Removes all regex group nodes before either branch below rebuilds them.
            Application.Current.Dispatcher.Invoke(() =>
            {
                tviRegex.Items.Clear();
            });

            // Se não existir pesquisas regex, utilizar a pesquisa regex padrão
            if (Ambiente.Caminho == null && listaDeRegex.Count == 0 && !listaZeradaPeloUsuario)
            {
                // Declared outside the dispatcher call so that the loop below can add pattern
                // nodes under the default group node.
                TreeViewItem tviGrupoBuscaRegex = null;
                UCTreeViewItem tviHeader = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    var regexPadrao = new PesquisaRegex(
                    nome: Lang.Label("Combinacoes_Regex_Padrao"),
                    descricao: Lang.Label("Descricao_Combinacoes_Regex_Padrao"));

                    // The default search set returned here is the one stored, shown and used as
                    // the node's tag.
                    regexPadrao = CriarPesquisaRegexPadrao();

                    // Appended to ListaRegex, so the default set is part of the window's state
                    // from now on.
                    ListaRegex.Add(regexPadrao);

                    tviHeader = new UCTreeViewItem(
                        regexPadrao.Nome,
                        "Ico_ArquivosDeDadosConfiguracoes");

                    tviGrupoBuscaRegex = new TreeViewItem();
                    tviGrupoBuscaRegex.Header = tviHeader;
                    tviGrupoBuscaRegex.Padding = new Thickness(5);
                    tviGrupoBuscaRegex.Margin = new Thickness(1);
                    tviGrupoBuscaRegex.ToolTip = regexPadrao.Descricao;
                    tviGrupoBuscaRegex.IsExpanded = true;
                    tviGrupoBuscaRegex.Tag = regexPadrao;
                    tviGrupoBuscaRegex.KeyUp += TviGrupoBuscaRegex_KeyUp;
                    tviGrupoBuscaRegex.MouseRightButtonDown += tviGrupoBuscaRegex_MouseRightButtonDown;
                    tviGrupoBuscaRegex.MouseLeftButtonUp += tviGrupoBuscaRegex_MouseLeftButtonUp;

                    ContextMenu cmTviGrupoBuscaRegex = new ContextMenu();

                    MenuItem miEditarRegex = new MenuItem();
                    miEditarRegex.Header = Lang.Label("Editar");

                    miEditarRegex.Icon = new Image
                    {
                        //Icone pincel
                        Source = Application.Current.Resources["Check_List_Line"] as System.Windows.Media.ImageSource,
                        Stretch = System.Windows.Media.Stretch.Uniform
                    };

                    miEditarRegex.Click += EditarRegex_Click;

                    MenuItem miExcluirRegex = new MenuItem();
                    miExcluirRegex.Header = Lang.Label("Excluir");

                    miExcluirRegex.Icon = new Image
                    {
                        //Icone lixeira
                        Source = Application.Current.Resources["Remover_Destaque"] as System.Windows.Media.ImageSource,
                        Stretch = System.Windows.Media.Stretch.Uniform
                    };

                    miExcluirRegex.Click += ExcluirRegex_Click;

                    cmTviGrupoBuscaRegex.Items.Add(miEditarRegex);
                    cmTviGrupoBuscaRegex.Items.Add(miExcluirRegex);

                    tviGrupoBuscaRegex.ContextMenu = cmTviGrupoBuscaRegex;

                    tviRegex.Items.Add(tviGrupoBuscaRegex);
                });

                /// Montagem do TreeView
                foreach (PesquisaRegex conjuntoRegex in ListaRegex)
                {
                    // Pattern nodes from every set in ListaRegex are added under the single
                    // default group node created above.
                    foreach (var itemRegex in conjuntoRegex.PadroesRegex)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            TreeViewItem tviItemRegex = new TreeViewItem();
                            tviItemRegex.Header = new UCTreeViewItem(
                                itemRegex.Nome,
                                "AtributoPadrao_Numerico");
                            tviItemRegex.Padding = new Thickness(5);
                            tviItemRegex.Margin = new Thickness(1);
                            tviItemRegex.ToolTip = itemRegex.Descricao;
                            tviItemRegex.IsExpanded = true;
                            tviItemRegex.Tag = itemRegex;
                            tviItemRegex.KeyUp += TviItemRegex_KeyUp;
                            tviItemRegex.MouseRightButtonDown += tviItemRegex_MouseRightButtonDown;
                            tviItemRegex.MouseLeftButtonUp += tviItemRegex_MouseLeftButtonUp;

                            ContextMenu cmTviItemRegex = new ContextMenu();

                            MenuItem miEditarItemRegex = new MenuItem();
                            miEditarItemRegex.Header = Lang.Label("Editar");
                            miEditarItemRegex.Icon = new Image
                            {
                                Source = Application.Current.Resources["Atributo_Editar"] as System.Windows.Media.ImageSource,
                                Stretch = System.Windows.Media.Stretch.Uniform
                            };

                            miEditarItemRegex.Click += EditarItemRegex_Click;

                            MenuItem miExcluirItemRegex = new MenuItem();
                            miExcluirItemRegex.Header = Lang.Label("Excluir");
                            miExcluirItemRegex.Icon = new Image
                            {
                                //Icone lixeira
                                Source = Application.Current.Resources["Atributo_Excluir"] as System.Windows.Media.ImageSource,
                                Stretch = System.Windows.Media.Stretch.Uniform
                            };

                            miExcluirItemRegex.Click += ExcluirItemRegex_Click;

                            cmTviItemRegex.Items.Add(miEditarItemRegex);
                            cmTviItemRegex.Items.Add(miExcluirItemRegex);

                            tviItemRegex.ContextMenu = cmTviItemRegex;

                            tviGrupoBuscaRegex.Items.Add(tviItemRegex);
                        });
                    }
                }

                // Fills the combo box from ListaRegex, and the return skips the general branch
                // below.
                CarregarListaDeItensComboBox(ListaRegex);

                return;
            }

            // General branch: each set gets its own group node, with one child node per pattern.
            foreach (PesquisaRegex conjuntoRegex in listaDeRegex)
            {
                TreeViewItem tviGrupoBuscaRegex = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    tviGrupoBuscaRegex = new TreeViewItem();
                    tviGrupoBuscaRegex.Header = new UCTreeViewItem(
                        conjuntoRegex.Nome,
                        "Ico_ArquivosDeDadosConfiguracoes");
                    tviGrupoBuscaRegex.Padding = new Thickness(5);
                    tviGrupoBuscaRegex.Margin = new Thickness(1);
                    tviGrupoBuscaRegex.ToolTip = conjuntoRegex.Descricao;
                    tviGrupoBuscaRegex.IsExpanded = true;
                    tviGrupoBuscaRegex.Tag = conjuntoRegex;
                    tviGrupoBuscaRegex.KeyUp += TviGrupoBuscaRegex_KeyUp;
                    tviGrupoBuscaRegex.MouseRightButtonUp += tviGrupoBuscaRegex_MouseRightButtonDown;
                    tviGrupoBuscaRegex.MouseLeftButtonUp += tviGrupoBuscaRegex_MouseLeftButtonUp;

                    // The group node is attached before its context menu is built. Its Edit and
                    // Delete entries have no icons in this branch.
                    tviRegex.Items.Add(tviGrupoBuscaRegex);

                    ContextMenu cmTviGrupoBuscaRegex = new ContextMenu();

                    MenuItem miEditarRegex = new MenuItem();
                    miEditarRegex.Header = Lang.Label("Editar");
                    miEditarRegex.Click += EditarRegex_Click;

                    MenuItem miExcluirRegex = new MenuItem();
                    miExcluirRegex.Header = Lang.Label("Excluir");
                    miExcluirRegex.Click += ExcluirRegex_Click;

                    cmTviGrupoBuscaRegex.Items.Add(miEditarRegex);
                    cmTviGrupoBuscaRegex.Items.Add(miExcluirRegex);

                    tviGrupoBuscaRegex.ContextMenu = cmTviGrupoBuscaRegex;
                });

                // Each pattern node is tagged with its pattern, so the item handlers can read it.
                foreach (var itemRegex in conjuntoRegex.PadroesRegex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TreeViewItem tviItemRegex = new TreeViewItem();
                        tviItemRegex.Header = new UCTreeViewItem(
                            itemRegex.Nome,
                            "AtributoPadrao_Numerico");
                        tviItemRegex.Padding = new Thickness(5);
                        tviItemRegex.Margin = new Thickness(1);
                        tviItemRegex.ToolTip = itemRegex.Descricao;
                        tviItemRegex.IsExpanded = true;
                        tviItemRegex.Tag = itemRegex;
                        tviItemRegex.KeyUp += TviItemRegex_KeyUp;
                        tviItemRegex.MouseRightButtonUp += tviItemRegex_MouseRightButtonDown;
                        tviItemRegex.MouseLeftButtonUp += tviItemRegex_MouseLeftButtonUp;

                        ContextMenu cmTviItemRegex = new ContextMenu();

                        MenuItem miEditarItemRegex = new MenuItem();
                        miEditarItemRegex.Header = Lang.Label("Editar");
                        miEditarItemRegex.Icon = new Image
                        {
                            //Icone pincel
                            Source = Application.Current.Resources["Atributo_Editar"] as System.Windows.Media.ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform
                        };

                        miEditarItemRegex.Click += EditarItemRegex_Click;

                        MenuItem miExcluirItemRegex = new MenuItem();
                        miExcluirItemRegex.Header = Lang.Label("Excluir");
                        miExcluirItemRegex.Icon = new Image
                        {
                            //Icone lixeira
                            Source = Application.Current.Resources["Atributo_Excluir"] as System.Windows.Media.ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform
                        };

                        miExcluirItemRegex.Click += ExcluirItemRegex_Click;

                        cmTviItemRegex.Items.Add(miEditarItemRegex);
                        cmTviItemRegex.Items.Add(miExcluirItemRegex);

                        tviItemRegex.ContextMenu = cmTviItemRegex;

                        // Adds the pattern under its own set's group node, not under a shared one.
                        tviGrupoBuscaRegex.Items.Add(tviItemRegex);
                    });

                    /// Se estiver em "FoiEditado" na inicialização do app causa erro de sincronizar a lista de arquivos
                    /// Porque o UIThread não consegue pegar uma lista de uma Thread que teve uma chamada inválida.
                    if (!aberturaDeAmbiente)
                    {
                        // Set once per pattern, so the unsaved mark and asterisk appear only if at
                        // least one set has a pattern. An empty list, or sets with no patterns,
                        // leave FoiEditado unchanged.
                        FoiEditado = true;

                        // Same header rule as the marker view: the environment name with an
                        // asterisk, or the new-environment label when no name exists yet.
                        if (Ambiente.NomeDoAmbiente != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                            });
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                            });
                        }
                    }
                }
            }
        }
    }
}
