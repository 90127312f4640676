/*
 * Handles the evidence, marker and regex-set actions of a file explorer window. Each action reads
 * the selected node of the workspace tree view, may open a dialog, updates the in-memory lists (a
 * collection's evidences, Marcadores, ListaRegex), and rebuilds the matching tree, grid or combo
 * box. Evidence and environment edits also set FoiEditado and add an asterisk to the environment's
 * root node. Evidence work can run off the UI thread, so control access goes through
 * Application.Current.Dispatcher.Invoke and results come back in captured locals.
 * AdicionarEvidenciaEmOutraTela takes an AdicionarEvidencias instance and loads, indexes and
 * builds tree nodes for its new evidences.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Grid;
using System.Windows.Media;
using System.Threading;
using Syncfusion.UI.Xaml.Charts;
using Microsoft.WindowsAPICodePack.Shell;
using Alturos.Yolo;
using Alturos.Yolo.Model;
using Newtonsoft.Json;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        #region Evidência

        /// <summary>
        /// Adds evidences to the collection selected in the tree. It reads the selection on the UI
        /// thread, decides which case applies, and opens the AdicionarEvidencias dialog only when
        /// the node's Tag is a Colecao. If the dialog is confirmed, it merges the new evidences,
        /// relabels every evidence and closes the progress bar.
        /// </summary>
        private void AdicionarEvidencia()
        {
            // These locals are filled inside the dispatcher lambda and read after it, so the
            // branching below runs on the calling thread.
            TreeViewItem colecaoSelecionadaTvi = null;
            bool colecaoSelecionadaNula = false;
            bool colecaoNaoNull = false;
            bool colecaoSelecionadaNaoColecao = false;
            bool colecaoSelecionadaTagNula = false;
            AdicionarEvidencias novaEvidencia = null;
            Colecao colecaoSelecionadaObjeto = new Colecao();
            // The tree view belongs to the UI thread, so its selection and the node's Tag are read
            // there. All four flags are computed together from the same snapshot of the selection.
            Application.Current.Dispatcher.Invoke(() =>
            {
                colecaoSelecionadaTvi = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
                colecaoNaoNull = colecaoSelecionadaTvi is not null && (colecaoSelecionadaTvi.Tag is Colecao);
                colecaoSelecionadaNula = colecaoSelecionadaTvi is null;
                colecaoSelecionadaNaoColecao = colecaoSelecionadaTvi is not null && !(colecaoSelecionadaTvi.Tag is Colecao);
                colecaoSelecionadaTagNula = (colecaoSelecionadaTvi?.Tag is null);
            });

            // No tree node is selected at all.
            if (colecaoSelecionadaNula)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_adicionar_uma_evidencia"));
            }
            else if (colecaoNaoNull)
            {
                // The dialog result is passed out through this flag. A return inside the lambda
                // would only leave the lambda, not this method.
                var continuar = true;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    colecaoSelecionadaObjeto = colecaoSelecionadaTvi.Tag as Colecao;
                    novaEvidencia = new AdicionarEvidencias(this, colecaoSelecionadaObjeto, colecaoSelecionadaTvi);
                    // ShowDialog returns bool?. GetValueOrDefault turns a null result into false,
                    // so a cancelled dialog and an unset result both stop here.
                    if (!novaEvidencia.ShowDialog().GetValueOrDefault())
                    {
                        continuar = false;
                    }
                });

                if (continuar == false)
                    return;
                // Marks the environment as changed. The root node's header gets the environment
                // name, or the localized new-environment label when there is no name, followed by
                // "*".
                FoiEditado = true;
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (Ambiente.NomeDoAmbiente is not null)
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                    }
                    else
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                    }
                });
                // The dialog already added its evidences to this collection
                // (AdicionarEvidenciaEmOutraTela) before it closed with true, so only those
                // not there yet are added.
                colecaoSelecionadaObjeto.Evidencias.AddRange(novaEvidencia.NovasEvidencias.Except(colecaoSelecionadaObjeto.Evidencias).ToList());

                // Letters are reassigned by list position. For three evidences, the letters are
                // ArrayDeLetras[0], [1] and [2] in list order. The collection therefore cannot
                // hold more evidences than ArrayDeLetras has entries, or the index throws.
                var cont = 0;
                foreach (var ev in colecaoSelecionadaObjeto.Evidencias)
                {
                    ev.LetraIdentificadora = ArrayDeLetras[cont];
                    cont++;
                }

                // Closes the progress bar once the merge and relabelling have finished.
                Application.Current.Dispatcher.Invoke(delegate { ucProgressBar.FinalizarProgresso(); });
            }
            else if (colecaoSelecionadaNaoColecao)
            {
                // A node is selected, but its Tag is not a collection. The user is asked to choose
                // one, and the progress bar is closed.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Escolha_uma_colecao_para_poder_adicionar_evidencias"), Lang.Label("Colecao"));
                    ucProgressBar.FinalizarProgresso();
                });
            }
            else if (colecaoSelecionadaTagNula)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Escolha_uma_colecao_para_poder_adicionar_evidencias"), Lang.Label("Colecao"));
                });
            }
        }

        /// <summary>
        /// Loads each new evidence from the dialog into the given collection. For every evidence it
        /// reads its files from disk, processes them with the cancellation token, indexes text,
        /// then builds the evidence node and its root folder node on the UI thread. Finally it
        /// fills that folder node with the subfolders.
        /// </summary>
        public void AdicionarEvidenciaEmOutraTela(AdicionarEvidencias novaEvidencia, Colecao colecaoSelecionadaObjeto, UCProgressBar ucProgressBar, ManipuladorDeProcessamento manipuladorDeProcessamento, TreeViewItem colecaoSelecionadaTvi, CancellationToken token)
        {
            // The detection helper is initialized with "." only when at least one new evidence
            // asks for object detection.
            if (novaEvidencia.NovasEvidencias.Any(x => x.Parametros.DeteccaoDeObjetos))
            {
                DeteccaoDeObjetosHelper.Initialize(".");
            }

            // All new evidences join the collection before any of them is processed.
            colecaoSelecionadaObjeto.Evidencias.AddRange(novaEvidencia.NovasEvidencias);

            foreach (Evidencia evidencia in novaEvidencia.NovasEvidencias)
            {
                // Recursive listing: every file under the evidence path, in all subdirectories, is
                // passed on for processing.
                var arquivos = Directory.GetFiles(evidencia.CaminhoEvidencia, "*.*", SearchOption.AllDirectories);

                TreeViewItem tviDiretorios = null;
                // Only the first level of subdirectories is taken here. MontarDiretoriosFilhos
                // builds the nodes beneath them.
                var dirs = Directory.GetDirectories(evidencia.CaminhoEvidencia);
                var archives = Directory.GetFiles(evidencia.CaminhoEvidencia);
                AdicionarListaDeArquivosNaEvidenciaEProcessar(colecaoSelecionadaObjeto, evidencia, Ambiente, arquivos, ucProgressBar, manipuladorDeProcessamento, token, false);

                // Indexing runs once per evidence in this loop and receives the whole collection,
                // not just the current evidence.
                IndexarTexto(ucProgressBar, colecaoSelecionadaObjeto, false);

                // Node creation happens on the UI thread. tviDiretorios is assigned inside this
                // synchronous Invoke, so it is set before MontarDiretoriosFilhos uses it below.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // The progress bar is sized to this evidence's file count.
                    ucProgressBar.InicializarProgressBar(Lang.Label("Inicializando_componentes_visuais"), evidencia.ArquivosDaEvidencia.Count, false);

                    // The evidence node carries the Evidencia in its Tag. Selection, key and click
                    // handlers use that Tag to recognise the node.
                    TreeViewItem evidenciaTviItem = new TreeViewItem();
                    evidenciaTviItem.Header = new UCTreeViewItem(evidencia.Nome, "EA_Evidencia");
                    evidenciaTviItem.Padding = new Thickness(5.0);
                    evidenciaTviItem.KeyUp += TviEvidencia_KeyUp;
                    evidenciaTviItem.IsExpanded = true;
                    evidenciaTviItem.Tag = evidencia;
                    evidenciaTviItem.MouseLeftButtonUp += tviEvidencia_MouseLeftButtonUp;

                    // The folder node's Tag records the collection Guid, the evidence Guid and the
                    // root path, so a click on it can locate its files.
                    var diretorioEvidencia = new DiretorioEvidencia(colecaoSelecionadaObjeto.EntidadeColecao.Guid, evidencia.EntidadeEvidencia.Guid, evidencia.CaminhoEvidencia);

                    DirectoryInfo diretorioTemp = new DirectoryInfo(evidencia.CaminhoEvidencia);

                    tviDiretorios = new TreeViewItem();

                    tviDiretorios.Header = new UCTreeViewItem(diretorioTemp.Name, "Pasta");
                    tviDiretorios.Padding = new Thickness(2);
                    // The new root folder node becomes the selected node in the tree.
                    tviDiretorios.IsSelected = true;
                    tviDiretorios.Tag = diretorioEvidencia;
                    tviDiretorios.MouseLeftButtonUp += tviDiretorios_MouseLeftButtonUp;
                    evidenciaTviItem.Tag = evidencia;

                    evidenciaTviItem.Items.Add(tviDiretorios);
                    // The evidence node goes under the selected collection's node.
                    colecaoSelecionadaTvi.Items.Add(evidenciaTviItem);
                });

                // The subfolders go under the folder node created just above.
                MontarDiretoriosFilhos(dirs, tviDiretorios, colecaoSelecionadaObjeto.EntidadeColecao.Guid, evidencia.EntidadeEvidencia.Guid);
            }
        }

        /// <summary>
        /// Edits the evidence whose node is selected. It touches the tree directly, so it must be
        /// called on the UI thread. A null selection, a null Tag and a Tag that is not an Evidencia
        /// all show the same prompt.
        /// </summary>
        private void EditarEvidenciaSelecionada()
        {
            TreeViewItem itemSelecionado = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            if (itemSelecionado is null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_editar"), Lang.Label("Evidencia"));
            }
            else if (itemSelecionado.Tag is null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_editar"), Lang.Label("Evidencia"));
            }
            else if (!(itemSelecionado.Tag is Evidencia evidencia))
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_editar"), Lang.Label("Evidencia"));
            }
            else
            {
                // GetColecaoDaEvidencia supplies the collection that owns the evidence.
                EditarEvidencia editar = new EditarEvidencia(GetColecaoDaEvidencia(evidencia), evidencia);

                if (editar.ShowDialog().GetValueOrDefault())
                {
                    // The node header is rebuilt from evidencia.Nome after confirmation, so a
                    // changed name on that object appears in the tree.
                    itemSelecionado.Header = new UCTreeViewItem(evidencia.Nome, "EA_Evidencia");

                    FoiEditado = true;

                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        if (Ambiente.NomeDoAmbiente is not null)
                        {
                            tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                        }
                        else
                        {
                            tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Removes the selected evidence and its data. All of the work runs in one dispatcher call
        /// because it reads and changes tree nodes.
        /// </summary>
        private void ExcluirEvidencia()
        {
            Colecao colecaoEvidenciaExcluida = new Colecao();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var tviEvidenciaSelecionada = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
                // The parent of an evidence node is its collection node. The evidence node is
                // removed from that parent at the end.
                TreeViewItem tviColecao = (TreeViewItem)tviEvidenciaSelecionada.Parent;
                colecaoEvidenciaExcluida = GetColecaoDaEvidencia(tviEvidenciaSelecionada.Tag as Evidencia);

                // The evidence is matched by its Guid inside the owning collection, not by object
                // reference.
                Evidencia evidenciaRemovida = colecaoEvidenciaExcluida.Evidencias.FirstOrDefault(x => x.EntidadeEvidencia.Guid == (tviEvidenciaSelecionada.Tag as Evidencia).EntidadeEvidencia.Guid);
                colecaoEvidenciaExcluida.Evidencias.Remove(evidenciaRemovida);

                // Relabelling after removal keeps the letters contiguous. Removing the second of
                // three evidences moves the third from ArrayDeLetras[2] to [1].
                var cont = 0;
                foreach (var ev in colecaoEvidenciaExcluida.Evidencias)
                {
                    ev.LetraIdentificadora = ArrayDeLetras[cont];
                    cont++;
                }

                // Each file of the removed evidence leaves the text index, which is keyed by file
                // path, and the environment's file list.
                foreach (var arquivo in evidenciaRemovida.ArquivosDaEvidencia)
                {
                    IndexacaoDosArquivos.Remove(arquivo.Caminho);
                    ArquivosDoAmbiente.Remove(arquivo);
                }

                tviColecao.Items.Remove(tviEvidenciaSelecionada);
                FoiEditado = true;

                // Drops link candidates whose Evidencia Guid no longer belongs to any evidence in
                // any collection.
                if(DisponivelParaLigacoes.Count > 0)
                {
                    DisponivelParaLigacoes.RemoveAll(z => !Colecoes.SelectMany(e => e.Evidencias).Select(b => b.EntidadeEvidencia.Guid).Contains(z.Evidencia));
                }

                // This call is already on the dispatcher thread, so the nested Invoke runs
                // immediately.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (Ambiente.NomeDoAmbiente is not null)
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                    }
                    else
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                    }
                });

                // The grid is emptied, since the files it was showing may have belonged to the
                // removed evidence.
                dtDados.ItemsSource = null;
            }), new object[] { });
        }
        #endregion

        #region Marcador

        /// <summary>
        /// Builds the five default markers. Each one recolors the EA_Tag resource icon. The icon
        /// list and the hex-color list stay parallel by index, and the loop reads both by the same
        /// index.
        /// </summary>
        public List<MarcadorTag> CriarMarcadoresPadrao()
        {
            var converter = new System.Windows.Media.BrushConverter();
            var listaMarcadoresPadrao = new List<MarcadorTag>();

            var marcadoresIcon = new List<ImageSource>();
            var marcadoresColor = new List<string>();

            var comum = Application.Current.Resources["EA_Tag"] as ImageSource;

            var imgVermelho = ImagemHelper.AlterarCorDoIcone(comum, (Brush)converter.ConvertFrom("#FF0000"), 1);
            marcadoresIcon.Add(imgVermelho);
            marcadoresColor.Add("#FF0000");

            var imgVerde = ImagemHelper.AlterarCorDoIcone(comum, (Brush)converter.ConvertFrom("#00FF00"), 1);
            marcadoresIcon.Add(imgVerde);
            marcadoresColor.Add("#00FF00");

            var imgAzul = ImagemHelper.AlterarCorDoIcone(comum, (Brush)converter.ConvertFrom("#0000FF"), 1);
            marcadoresIcon.Add(imgAzul);
            marcadoresColor.Add("#0000FF");
            
            var imgCiano = ImagemHelper.AlterarCorDoIcone(comum, (Brush)converter.ConvertFrom("#00FFFF"), 1);
            marcadoresIcon.Add(imgCiano);
            marcadoresColor.Add("#00FFFF");

            var imgRosa = ImagemHelper.AlterarCorDoIcone(comum, (Brush)converter.ConvertFrom("#FF00FF"), 1);
            marcadoresIcon.Add(imgRosa);
            marcadoresColor.Add("#FF00FF");

            // For i = 0, this makes id "GN0", name "<MarcadorTag label> 1", the red icon and
            // "#FF0000". For i = 4, it makes "GN4", name suffix 5 and "#FF00FF". The creation time
            // is the moment the list is built.
            for (int i = 0; i < 5; i++)
            {
                MarcadorTag tag = new MarcadorTag($"GN{i}", $"{Lang.Label("MarcadorTag")} {i + 1}", marcadoresIcon[i], DateTime.Now, marcadoresColor[i]);
                listaMarcadoresPadrao.Add(tag);
            }

            return listaMarcadoresPadrao;
        }

        /// <summary>
        /// Opens the marker dialog with the current marker list. On confirmation, the new marker is
        /// added to Marcadores, attached to the grid's selected file if there is one, and the
        /// marker view is rebuilt. Any exception is shown in an error box.
        /// </summary>
        private void AdicionarMarcador()
        {
            try
            {
                // A null selection passes through the cast as null. A row of another type throws,
                // and the catch below shows that error.
                var dtItemSelected = (ArquivoEvidencia)dtDados.SelectedItem;

                var addMarcador = new AdicionarEditarMarcadores(Marcadores);
                if (addMarcador.ShowDialog().GetValueOrDefault())
                {
                    Marcadores.Add(addMarcador.Marcador);
                    if (dtItemSelected is not null)
                    {
                        dtItemSelected.AdicionarMarcador(addMarcador.Marcador);
                    }
                    MontarViewDosMarcadores(Marcadores);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Edits the marker selected in the tree. The dialog result is copied field by field into
        /// the marker found in Marcadores, so every existing reference to that object sees the
        /// change. Then every file that uses the marker has its marker list rebuilt.
        /// </summary>
        private void EditarMarcador()
        {
            try
            {
                var tviMarcadorSelecionado = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
                TreeViewItem tviCatMarcador = (TreeViewItem)tviMarcadorSelecionado.Parent;
                MarcadorTag tagSelecionada = (MarcadorTag)tviMarcadorSelecionado.Tag;
                var dtItemSelected = (ArquivoEvidencia)dtDados.SelectedItem;

                var addMarcador = new AdicionarEditarMarcadores(Marcadores, tagSelecionada);

                if (addMarcador.ShowDialog().GetValueOrDefault())
                {
                    var tagEditada = Marcadores.FirstOrDefault(x => x.Guid == tagSelecionada.Guid);

                    tagEditada.Guid = addMarcador.Marcador.Guid;
                    tagEditada.Nome = addMarcador.Marcador.Nome;
                    tagEditada.Icone = addMarcador.Marcador.Icone;
                    tagEditada.HexColor = addMarcador.Marcador.HexColor;
                    tagEditada.DataCriacao = addMarcador.Marcador.DataCriacao;

                    // The files to update are the ones whose GuidMarcadores contain the selected
                    // marker's Guid.
                    var setEditado = ArquivosDoAmbiente.Where(x => x.GuidMarcadores.Any(z => z == tagSelecionada.Guid)).ToList();

                    foreach (var arquivosParaAlterar in setEditado)
                    {
                        // Each file's marker objects are rebuilt from Marcadores by its Guid list.
                        // The grid columns are then refreshed so the new name, icon or color
                        // shows.
                        var marcadoresDoArquivo = Marcadores.Where(x => arquivosParaAlterar.GuidMarcadores.Contains(x.Guid)).ToList();
                        arquivosParaAlterar.AtualizarMarcadores(marcadoresDoArquivo);
                        dtDados.RefreshColumns();
                    }

                    MontarViewDosMarcadores(Marcadores);
                    FoiEditado = true;

                    // Flags the environment as edited, in the same way as the evidence actions.
                    if (Ambiente.NomeDoAmbiente is not null)
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                    }
                    else
                    {
                        tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes the selected marker after confirmation. The wording of the prompt depends on
        /// whether any environment file still uses the marker.
        /// </summary>
        private void ExcluirMarcador()
        {
            var tviMarcadorSelecionado = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            TreeViewItem tviMarcador = (TreeViewItem)tviMarcadorSelecionado.Parent;
            MarcadorTag tagSelecionada = (MarcadorTag)tviMarcadorSelecionado.Tag;

            string msgRemover;

            if (ArquivosDoAmbiente.Any(x => x.GuidMarcadores.Contains(tagSelecionada.Guid)))
            {
                msgRemover = Lang.Message("Este_marcador_esta_em_uso_gostaria_de_remover_mesmo_assim");
            }
            else
            {
                msgRemover = Lang.Message("Gostaria_de_remover_o_marcador_selecionado");
            }

            MessageBoxResult result = CbMessageBox.Show(msgRemover, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
            if (result == MessageBoxResult.Yes)
            {
                // Removal here matches by Nome, so every marker with the same name leaves the
                // list.
                Marcadores.RemoveAll(tag => tag.Nome == tagSelecionada.Nome);
                // Detaches the marker from every file that lists its Guid.
                foreach (var item in ArquivosDoAmbiente.Where(x => x.GuidMarcadores.Contains(tagSelecionada.Guid)))
                {
                    item.RemoverMarcador(tagSelecionada);
                }
                MontarViewDosMarcadores(Marcadores);
                // Setting ItemsSource to null and back makes the grid read ArquivosDoAmbiente
                // again.
                dtDados.ItemsSource = null;
                dtDados.ItemsSource = ArquivosDoAmbiente;
            }
        }

        /// <summary>
        /// Delete removes the marker and E edits it. Handled is set for every key, so KeyUp stops
        /// bubbling to the parent nodes.
        /// </summary>
        private void TviMarcador_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            switch (e.Key)
            {
                case Key.Delete:
                    {
                        ExcluirMarcador();
                        break;
                    }
                case Key.E:
                    {
                        EditarMarcador();
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region Regex
        public PesquisaRegex CriarPesquisaRegex(string nome, string descricao)
        {
            return new PesquisaRegex(nome, descricao);
        }

        /// <summary>
        /// The item stores its parent set's name and Guid, which links it back to that
        /// PesquisaRegex.
        /// </summary>
        public ItemDaPesquisaRegex CriarItensDaPesquisaRegex(String nome, String descricao, String padrao, PesquisaRegex pesquisaRegex)
        {
            return new ItemDaPesquisaRegex(nome, descricao, padrao, pesquisaRegex.Nome, pesquisaRegex.Guid);
        }

        /// <summary>
        /// Builds the default regex set from ForenseHelper.RegexPadrao. Each key becomes an item
        /// name, and its value is used as both the description and the pattern.
        /// </summary>
        public PesquisaRegex CriarPesquisaRegexPadrao()
        {
            Dictionary<string, string> regexPadrao = ForenseHelper.RegexPadrao;

            PesquisaRegex padraoRegex = CriarPesquisaRegex(Lang.Label("Combinacoes_Regex_Padrao"), Lang.Label("Descricao_Combinacoes_Regex_Padrao"));

            foreach (KeyValuePair<String, String> padrao in regexPadrao)
            {
                CriarItensDaPesquisaRegex(padrao.Key, padrao.Value, padrao.Value, padraoRegex);
                padraoRegex.PadroesRegex.Add(CriarItensDaPesquisaRegex(padrao.Key, padrao.Value, padrao.Value, padraoRegex));
            }

            return padraoRegex;
        }


        /// <summary>
        /// Refills the regex combo box. Each set is added as a disabled, bold ComboBoxItem that
        /// works as a header, followed by its ItemDaPesquisaRegex objects. DisplayMemberPath "Nome"
        /// controls how those objects are shown. Every change goes through the dispatcher, and
        /// errors are shown there too.
        /// </summary>
        private void CarregarListaDeItensComboBox(List<PesquisaRegex> listaRegex)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(delegate { cbCombinacoesRegex.Items.Clear(); });
                foreach (PesquisaRegex regex in listaRegex)
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {

                        ComboBoxItem novaRegex = new ComboBoxItem();
                        novaRegex.Tag = regex;
                        novaRegex.Content = regex.Nome;
                        novaRegex.IsEnabled = false;
                        novaRegex.FontWeight = FontWeights.DemiBold;
                        cbCombinacoesRegex.Items.Add(novaRegex);
                    });


                    foreach (ItemDaPesquisaRegex padroesDoRegex in regex.PadroesRegex)
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            cbCombinacoesRegex.Items.Add(padroesDoRegex);
                        });

                    }
                }
                
                Application.Current.Dispatcher.Invoke(delegate {
                    cbCombinacoesRegex.DisplayMemberPath = "Nome";
                });
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }

        /// <summary>
        /// Adds a new regex set from the dialog, updates the search radio buttons, then rebuilds
        /// the tree and the combo box.
        /// </summary>
        private void AdicionarConjuntoRegex()
        {
            AdicionarEditarRegex novoConjuntoRegex = new AdicionarEditarRegex();
            if (novoConjuntoRegex.ShowDialog().GetValueOrDefault())
            {
                ListaRegex.Add(novoConjuntoRegex.Regex);

                // Both branches leave rdbRegex unchecked. The first branch checks it and
                // immediately unchecks it. The second branch moves the choice to rdbDicionario.
                if (ucBuscaEA.rdbRegex.IsChecked == false)
                {
                    ucBuscaEA.rdbRegex.IsChecked = true;
                    ucBuscaEA.rdbRegex.IsChecked = false;
                }
                else
                {
                    ucBuscaEA.rdbRegex.IsChecked = false;
                    ucBuscaEA.rdbDicionario.IsChecked = true;
                }
                MontarViewDosRegex(ListaRegex, false);
                CarregarListaDeItensComboBox(ListaRegex);
            }
        }

        /// <summary>
        /// Opens the dialog on the selected set. On confirmation, the radio buttons and the tree
        /// are updated the same way as when adding a set, but the combo box is not reloaded.
        /// </summary>
        private void EditarRegex()
        {
            TreeViewItem tviConjuntoRegexSelecionado = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            AdicionarEditarRegex editarConjuntoRegex = new AdicionarEditarRegex((PesquisaRegex)tviConjuntoRegexSelecionado.Tag);
            if (editarConjuntoRegex.ShowDialog().GetValueOrDefault())
            {
                if (ucBuscaEA.rdbRegex.IsChecked == false)
                {
                    ucBuscaEA.rdbRegex.IsChecked = true;
                    ucBuscaEA.rdbRegex.IsChecked = false;
                }
                else
                {
                    ucBuscaEA.rdbRegex.IsChecked = false;
                    ucBuscaEA.rdbDicionario.IsChecked = true;
                }
                MontarViewDosRegex(ListaRegex, false);
            }
        }

        /// <summary>
        /// Removes the selected set after confirmation and rebuilds the tree, passing true.
        /// </summary>
        private void ExcluirRegex()
        {
            PesquisaRegex tagSelecionada = (PesquisaRegex)((TreeViewItem)tvAmbienteDeTrabalho.SelectedItem).Tag;

            MessageBoxResult result = CbMessageBox.Show(Lang.Message("Gostaria_de_remover_este_conjunto_de_regex"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (result == MessageBoxResult.Yes)
            {
                ListaRegex.Remove(tagSelecionada);
                MontarViewDosRegex(ListaRegex, true);

            }
        }

        /// <summary>
        /// Opens the dialog on a single regex item from the selected node, then rebuilds the tree
        /// if the dialog is confirmed.
        /// </summary>
        private void EditarItemRegex()
        {
            TreeViewItem tviItemRegexSelecionado = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            AdicionarEditarRegex editarItemRegex = new AdicionarEditarRegex((ItemDaPesquisaRegex)tviItemRegexSelecionado.Tag);
            if (editarItemRegex.ShowDialog().GetValueOrDefault())
            {
                MontarViewDosRegex(ListaRegex, false);
            }
        }
        #endregion
    }
}
