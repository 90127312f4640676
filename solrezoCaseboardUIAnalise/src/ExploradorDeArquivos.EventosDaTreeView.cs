/*
 * Handles the explorer window's tree and keyboard events, sending each one to the data grid, a
 * dialog or a background job. Clicks on environment, collection, evidence and marker nodes filter
 * the shared ArquivosDoAmbiente list into dtDados. The directory handler hands its clicked node to
 * a loader instead. These node handlers lock the tree before rebinding and unlock it afterwards,
 * also in their catch blocks. Key-up handlers map Delete, E or A to delete, edit or add routines
 * for collections, evidences, regex sets and dictionaries. Face-analysis entry points check the
 * environment, collections and detected faces before opening their windows, and one routine draws
 * face boxes over the photo preview.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GenericParsing;
using MetadataExtractor;
using MetadataExtractor.Formats.Xmp;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {

        #region Evidência




        /// <summary>
        /// Event para de carregar Evidência selecionadas na TreeView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditarEvidencia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Any exception from EditarEvidenciaSelecionada is caught here and shown as an error
            // dialog titled with the explorer label, so the command does not pass the failure on
            // to WPF.
            try
            {
                EditarEvidenciaSelecionada();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para deletar Evidência selecionadas na TreeView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnExcluirEvidencia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A null selection shows the select-an-evidence prompt and stops before the tree
                // is touched.
                if (tvAmbienteDeTrabalho.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_excluir"), "Evidencia");
                    return;
                }

                // The node to delete is the selected one, but the check is made on its parent:
                // deletion goes ahead only when the parent TreeViewItem carries a Colecao in its
                // Tag, meaning the evidence node sits directly under a collection node.
                TreeViewItem selItem = ((TreeViewItem)(tvAmbienteDeTrabalho.SelectedItem as TreeViewItem).Parent);

                if (selItem.Tag is Colecao)
                    if (selItem.Tag != null)
                    {
                        MessageBoxResult result;

                        // The confirmation answer decides the path: Yes deletes, No returns
                        // silently, and any other result falls through to the prompt at the end.
                        result = CbMessageBox.Show(Lang.Message("Gostaria_de_remover_a_Evidencia_da_Colecao"), Lang.Label("Evidencia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                        if (result == MessageBoxResult.Yes)
                        {
                            // The progress bar starts on the UI thread before the deletion moves
                            // to a pool thread. It closes after the await has returned to the UI
                            // context.
                            ucProgressBar.InicializarProgressBar(Lang.Label("Excluindo_evidencia"), 0, true);

                            await Task.Run(() => { ExcluirEvidencia(); });

                            ucProgressBar.FinalizarProgresso(); return;
                        }
                        else if (result == MessageBoxResult.No)
                            return;
                        else if (selItem.Tag == null)
                        {
                            CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_excluir"), "Evidencia"); return;
                        }
                    }
                // Reached when the parent node is not a collection, or when the dialog returns
                // neither Yes nor No.
                CbMessageBox.Show(Lang.Message("Selecione_uma_evidencia_para_excluir"), "Evidencia");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }




        #endregion

        #region TreeView


        /// <summary>
        /// Event para Selecionar Todos os Arquivos do Ambiente nos Datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tviAmbiente_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Marking the click handled keeps enclosing tree items from reacting to the same
                // mouse-up and overwriting the grid that this node fills.
                e.Handled = true;
                ucBuscaEA.BuscaComRegexOuDicionario();
                
                ZerarTabItems(true);
                RemoverSplash();
                // TravarTreeView and DestravarTreeView bracket the rebinding. The catch block also
                // calls DestravarTreeView, so an exception does not skip the unlock.
                TravarTreeView();

                // The grid belongs to the UI thread, so the pool task at once marshals the
                // assignment back through Dispatcher.Invoke. The await resumes on the UI context
                // before the tree is unlocked.
                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Clearing ItemsSource first makes the grid drop the previous list before
                        // the new one is bound, even when the same collection object is assigned
                        // again.
                        dtDados.ItemsSource = null;
                        // The environment node lists every file of the environment, unfiltered.
                        dtDados.ItemsSource = ArquivosDoAmbiente;
                    });
                });

                DestravarTreeView();
          
            }
            catch (Exception ex)
            {
                DestravarTreeView();
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para Selecionar Todos das Coleções nos Datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tviColecao_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The collection comes from the tree's current selection, not from sender. A node
                // whose Tag is not a Colecao returns before the event is marked handled, so the
                // click keeps travelling to enclosing items.
                TreeViewItem colecaoSelecionada = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;

                Colecao colecaoClicada = colecaoSelecionada.Tag as Colecao;

                if (colecaoClicada == null)
                    return;

                // ObjetoSelecionado is shared window state. It is set before the grid is rebound
                // and stays set even if the rebinding fails.
                ObjetoSelecionado = colecaoClicada;

                e.Handled = true;

                ucBuscaEA.BuscaComRegexOuDicionario();

                ZerarTabItems(true);
                RemoverSplash();
                TravarTreeView();

                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dtDados.ItemsSource = null;
                        // Keeps files whose Evidencia Guid belongs to one of the collection's
                        // evidences: with evidences G1 and G2, a file tagged G2 is listed and one
                        // tagged G3 is not. The query is deferred, so the grid enumerates it and
                        // the filter runs against ArquivosDoAmbiente as it stands at that moment.
                        dtDados.ItemsSource = ArquivosDoAmbiente.Where(x => colecaoClicada.Evidencias.Select(z => z.EntidadeEvidencia.Guid).Contains(x.Evidencia));
                    });
                });

                DestravarTreeView();

            }
            catch (Exception ex)
            {
                DestravarTreeView();
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para Selecionar Todos das Evidências nos Datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tviEvidencia_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same guard as the collection handler: a node whose Tag is not an Evidencia
                // returns early and leaves the click unhandled.
                TreeViewItem EvidenciaSelecionada = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;

                Evidencia evidenciaClicada = EvidenciaSelecionada.Tag as Evidencia;

                if (evidenciaClicada == null)
                    return;

                ObjetoSelecionado = evidenciaClicada;

                e.Handled = true;

                ucBuscaEA.BuscaComRegexOuDicionario();


                RemoverSplash();
                TravarTreeView();

                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dtDados.ItemsSource = null;
                        // Files are matched on the evidence's EntidadeEvidencia Guid. AsParallel
                        // spreads the comparison over cores, and ToList materialises the result,
                        // so files added to ArquivosDoAmbiente later do not appear in this grid.
                        dtDados.ItemsSource = ArquivosDoAmbiente.AsParallel().Where(x => x.Evidencia == evidenciaClicada.EntidadeEvidencia.Guid).ToList();
                    });
                });

                DestravarTreeView();

                // Here the tabs are cleared after the grid is rebound and the tree unlocked, while
                // the environment and collection handlers clear them first.
                ZerarTabItems(true);

            }
            catch (Exception ex)
            {
                DestravarTreeView();
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Event para selecionar todo o conteúdo na TreeView de Evidências e exibir nos datagrids
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tviDiretorios_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                ucBuscaEA.BuscaComRegexOuDicionario();

                ZerarTabItems(true); 
                RemoverSplash();
                TravarTreeView();

                // MontarAnaliseDeArquivosColecaoEvidencia receives the clicked node as sender.
                // Unlike the other node handlers, it runs directly on a pool thread with no
                // Dispatcher.Invoke wrapper, so any control access inside it must marshal to the
                // UI thread itself.
                await Task.Run(() =>
                {
                    MontarAnaliseDeArquivosColecaoEvidencia(sender);
                });

                DestravarTreeView();

                
            }
            catch (Exception ex)
            {
                DestravarTreeView();
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para de fazer atalhos de teclado na Evidência selecionadas na TreeView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TviColecaoCarregada_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Every key, mapped or not, is marked handled before the switch, so no key-up from
                // a collection node reaches enclosing elements.
                e.Handled = true;
                switch (e.Key)
                {
                    // A adds an evidence and E edits the selected collection. Both run
                    // synchronously on the UI thread.
                    case Key.A:
                        AdicionarEvidencia();
                        break;

                    case Key.E:
                        EditarColecaoSelecionada();
                        break;

                    // Delete removes the collection on a pool thread behind a progress bar. This
                    // handler shows no confirmation of its own, unlike the evidence delete button.
                    case Key.Delete:

                        ucProgressBar.InicializarProgressBar(Lang.Label("Excluindo_colecao"), 0, true);

                        await Task.Run(() => { ExcluirColecao(); });

                        ucProgressBar.FinalizarProgresso();

                        break;

                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Event para de fazer atalhos de teclado na Evidências selecionadas na TreeView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TviEvidencia_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // As with collections, every key is marked handled. Delete runs ExcluirEvidencia
                // on a pool thread, and E edits synchronously.
                e.Handled = true;
                switch (e.Key)
                {
                    case Key.Delete:
                        ucProgressBar.InicializarProgressBar(Lang.Label("Excluindo_evidencia"), 0, true);

                        // Unlike btnExcluirEvidencia_Executed, this path neither checks here that
                        // the evidence sits under a collection node nor asks for confirmation.
                        await Task.Run(() => { ExcluirEvidencia(); });

                        ucProgressBar.FinalizarProgresso();

                        break;

                    case Key.E:
                        EditarEvidenciaSelecionada();
                        break;


                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }




        /// <summary>
        /// Event para para Carregar Imagens na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviImagens_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Each category node passes its Categoria and the mouse arguments to the shared
                // loader. The seven category handlers differ only in the category value and, for
                // images and programs, in using the short error-dialog overload without a title.
                CarregarItensDaTreeViewDeArquivos(Categoria.Imagem, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para Carregar Video na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviVideos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.Video, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para Carregar Audio na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviAudios_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.Audio, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para Carregar Banco de Dados na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviBancoDeDados_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.BancoDeDados, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para Carregar Documento na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviDocumentos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.Documento, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para Carregar Programa na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviProgramas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.Programa, e);
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }     

        /// <summary>
        /// Event para para Carregar Outros na TreeView Geral
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviOutros_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CarregarItensDaTreeViewDeArquivos(Categoria.Outros, e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region ENVIROMENT PATTERN

        /// <summary>
        /// Event para para selecionar no botão direito do mouse os marcadores
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviMarcador_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A right click does not select a TreeViewItem on its own, so the marker node is
                // selected here so that code reading the tree's SelectedItem sees it.
                TreeViewItem temp = (TreeViewItem)sender;
                temp.IsSelected = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para Evidenciar filhos das marcadores
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tviMarcador_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike the collection and evidence handlers, the marker comes from sender and
                // its Tag is cast directly. A Tag that is not a MarcadorTag therefore throws and
                // ends in the error dialog.
                TreeViewItem itemSelecionado = (TreeViewItem)sender;

                MarcadorTag minhaTag = (MarcadorTag)itemSelecionado.Tag;

                e.Handled = true;

                // This handler clears the tabs and locks the tree, but it does not call the search
                // control's BuscaComRegexOuDicionario the way the other node handlers do.
                RemoverSplash();
                ZerarTabItems(true);
                TravarTreeView();

                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dtDados.ItemsSource = null;
                        // A file is listed when its GuidMarcadores contains the marker's Guid: a
                        // file carrying markers M1 and M4 appears under both M1 and M4. ToList
                        // materialises the result.
                        dtDados.ItemsSource = ArquivosDoAmbiente.AsParallel().Where(arq => arq.GuidMarcadores.Contains(minhaTag.Guid)).ToList();
                    });
                });

                DestravarTreeView();
            }
            catch (Exception ex)
            {
                DestravarTreeView();
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tviMarcadores_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            

        }

        private void tviMarcadores_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        #endregion

        #region Analise de Dados

        /////
        // TreeView Regex
        /// <summary>
        /// Event para para fazer atalhos do teclado na TreeView de Busca Regex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviRegex_KeyUp(object sender, KeyEventArgs e)
        {
            // Only A is acted on here, adding a regex set. The event is never marked handled, so
            // key-ups keep travelling to enclosing elements.
            try
            {
                if (e.Key == Key.A)
                    AdicionarConjuntoRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tviGrupoBuscaRegex_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Event para para selecionar no botão direito do mouse os elementos na TreeView de Buscas regex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviGrupoBuscaRegex_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Selects the regex group node on right-button press so that the tree's
                // SelectedItem points at it.
                TreeViewItem temp = (TreeViewItem)sender;
                temp.IsSelected = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tviItemRegex_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Event para para selecionar no botão direito do mouse os elementos na TreeView de Buscas regex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tviItemRegex_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The item is selected, then its own ContextMenu is opened explicitly with the
                // node as placement target so the menu appears beside it. Marking the event
                // handled keeps enclosing items from handling the same press.
                TreeViewItem temp = (TreeViewItem)sender;
                temp.IsSelected = true;
                ContextMenu contextMenu = temp.ContextMenu;
                contextMenu.PlacementTarget = temp;
                contextMenu.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para fazer atalhos do teclado na TreeView de Busca Regex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviItemRegex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Delete and E on a regex item run synchronously on the UI thread, unlike the
                // evidence and collection deletions. Every key is marked handled.
                e.Handled = true;
                switch (e.Key)
                {

                    case Key.Delete:
                        ExcluirItemRegex();
                        break;

                    case Key.E:
                        EditarItemRegex();
                        break;

                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event para para fazer atalhos do teclado na TreeView de Busca Regex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviGrupoBuscaRegex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Group-level counterpart of the item handler: Delete and E act on the whole regex
                // set through ExcluirRegex and EditarRegex.
                e.Handled = true;
                switch (e.Key)
                {

                    case Key.Delete:
                        ExcluirRegex();
                        break;

                    case Key.E:
                        EditarRegex();
                        break;

                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }



        /////
        // TreeView Dicionário
        /// <summary>
        /// Event para para fazer atalhos do teclado na TreeView de Busca Dicionário
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TviDicionario_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Dictionary nodes follow the same key map, Delete to ExcluirDicionario and E to
                // EditarDicionario, with every key marked handled.
                e.Handled = true;
                switch (e.Key)
                {

                    case Key.Delete:
                        ExcluirDicionario();
                        break;

                    case Key.E:
                        EditarDicionario();
                        break;

                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region AnaliseDeVinculos

        private void AnalisarVinculos()
        {
            // The guards run in a fixed order, and each stops with its own message: no environment
            // name, a license that does not permit the tool, no collections, then no detected
            // faces.
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            // Of the three face entry points in this class, only this one checks the license.
            // Cluster analysis and face search skip it.
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ExploradorArquivos, true))
                return;

            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso); return;
            }

            // Files with null Faces are skipped and the rest are flattened, so the guard trips
            // when no file has a non-empty face list. For example, one file with Faces null and
            // another with an empty list yield no faces and stop here.
            if (!ArquivosDoAmbiente.Where(x => x.Faces != null).SelectMany(a => a.Faces).ToList().Any())
            {
                CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); return;
            }

            // Looks up the default item whose Provedor equals the literal provider name.
            // FirstOrDefault gives null when none matches, and that value is passed on to both
            // preparation calls.
            var itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Arquivos");

            // PrepararLigacoes takes the entity map, so the entities must be prepared first. Only
            // keys of type Entidade are later handed to the link-analysis window.
            var tbEntidades = PrepararEntidades(itemPadrao);
            var ligacoes = PrepararLigacoes(tbEntidades, itemPadrao);

            // With no entities and no links the user is told no face was found. The method does
            // not return, so the link-analysis window still opens with the empty lists.
            if (tbEntidades.Keys.OfType<Entidade>().ToList().Count == 0 && ligacoes.Count == 0)
            {
                CbMessageBox.Show(Lang.Label("Nenhuma_face_encontrada_ou_processada"));
            }

            // This window opens modeless and without an Owner, unlike the cluster and face-search
            // windows.
            Window analiseDeVinculoFace = new AnaliseDeVinculos(tbEntidades.Keys.OfType<Entidade>().ToList(), ligacoes);
            analiseDeVinculoFace.Show();

        }

        private void AnaliseDeCluster()
        {
            // Same environment, collection and face guards as AnalisarVinculos, without the
            // license check.
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso); return;
            }

            if (!ArquivosDoAmbiente.Where(x => x.Faces != null).SelectMany(a => a.Faces).ToList().Any())
            {
                CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); return;
            }

            // The cluster window receives this window and the collections, is owned by it and is
            // shown modally, so the explorer is blocked until it closes.
            Window janela = new Analisar_ClusterDeFaces_EA(this, Colecoes) { Owner = this };
            janela.ShowDialog();
        }

        private void PesquisarFaces()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso); return;
            }

            // When no face exists, the message depends on settings. If any evidence in any
            // collection has ReconhecimentoFacial enabled, faces were searched for and none found.
            // Otherwise the files were never processed for faces.
            if (!ArquivosDoAmbiente.Where(x => x.Faces != null).SelectMany(a => a.Faces).ToList().Any())
            {
                if (Colecoes.Any(x => x.Evidencias.Any(z => z.Parametros.ReconhecimentoFacial)))
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_face_encontrada_entre_os_arquivos_processados"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); return;
                }
                CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); return;
            }


            // The face-search window is owned by this window but shown modeless, so the explorer
            // stays usable while it is open.
            Window janela = new VisualizarPesquisaDeFace_EA(this, Colecoes) { Owner = this };
            janela.Show();
        }

        #endregion

        ////////
        // Detalhe do Arquivo

        private void DesenharImagemComFacesEncontradas(ArquivoEvidencia arquivoEvidencia)
        {

            // The file is loaded through System.Drawing only to read its pixel size for scaling.
            // The using declaration keeps it open until the method ends.
            using var imagem = System.Drawing.Image.FromFile(arquivoEvidencia.Caminho);

            // Old face boxes are removed first. ToList copies them because removing from Children
            // while enumerating it would throw. Only Rectangle children are removed; other canvas
            // children stay.
            foreach (var rect in cnvFaces.Children.OfType<Rectangle>().ToList())
            {
                cnvFaces.Children.Remove(rect);
            }

            // Clearing Source, then calling UpdateLayout after setting the new image, forces
            // layout passes so that ActualWidth and ActualHeight describe the new photo before the
            // canvas is sized from them.
            imgFoto.Source = null;
            imgFoto.UpdateLayout();
            imgFoto.Source = ImagemHelper.BitmapSource(new Uri(arquivoEvidencia.Caminho));
            imgFoto.UpdateLayout();

            // The canvas is sized to the displayed image so that box coordinates computed in
            // display units line up with the picture.
            this.cnvFaces.Width = imgFoto.ActualWidth;
            this.cnvFaces.Height = imgFoto.ActualHeight;

            // Scale is displayed size over original size: a 4000x3000 photo shown at 800x600 gives
            // 0.2 on both axes.
            double scaleX = imgFoto.ActualWidth / imagem.Width;
            double scaleY = imgFoto.ActualHeight / imagem.Height;

            // One factor serves both axes, taken from the width unless the displayed width is
            // zero. Boxes line up only when the display keeps the photo's aspect ratio.
            var scale = imgFoto.ActualWidth == 0 ? scaleY : scaleX;

            foreach (var faceRectangle in arquivoEvidencia.Faces)
            {
                // BoundingBox is in original-image pixels. With scale 0.2, a box at left 1000, top
                // 500, size 400x400 becomes an 80x80 rectangle at 200,100 on the canvas.
                var rect = faceRectangle.BoundingBox;

                // Tag carries the face object, linking each drawn rectangle back to its detection.
                var rectangle = new Rectangle()
                {
                    Stroke = Brushes.Red,
                    StrokeThickness = 2,
                    Fill = Brushes.Transparent,
                    Width = rect.Width * scale,
                    Height = rect.Height * scale,
                    Tag = faceRectangle,
                };

                cnvFaces.Children.Add(rectangle);

                Canvas.SetLeft(rectangle, rect.Left * scale);
                Canvas.SetTop(rectangle, rect.Top * scale);
            }

            // Invalidating measure makes the canvas measure again with its new size and children.
            cnvFaces.InvalidateMeasure();
        }

        #region Atalhos Explorador de Arquivo

        private void AtalhoAnalisarVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The shortcut commands route link and cluster analysis through the same guarded
            // methods used elsewhere in the window, turning any exception into an error dialog.
            try
            {
                AnalisarVinculos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoAnaliseDeCluster_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AnaliseDeCluster();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
