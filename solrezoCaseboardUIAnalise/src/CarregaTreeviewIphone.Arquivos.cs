/*
 * Opens a grid tab listing one category of a device's files (audio, databases, documents, texts or
 * configuration files) when a tree item is double-clicked. Every handler follows the same steps:
 * it builds a tab name from the clicked item and the device, and builds a tab only when
 * Validacoes.VerificaSeTabItemJaExiste returns true. It then filters
 * EventoRequesicao.ListaArquivos by category into a UCGrid, adds the tab and lets
 * ValidarExibicaoDeControle swap the placeholder grid for the tab control. All shared state comes
 * from the EventoRequesicao passed in, not from fields of this class.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using _solrezo.UTILS;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using System.Net.Mail;
using MetadataExtractor;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CarregaTreeviewIphone
    {
        #region Arquivos Midias

        private static void TviArquivosAudio_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            // The WaitCursor object lives for the whole using block, so it covers filtering, grid
            // creation and tab insertion.
            using (new WaitCursor())
            {

                // The sender must be a TreeViewItem; any other sender makes this cast throw
                // InvalidCastException before anything is built.
                var tvi = (TreeViewItem)sender;
                // The name depends on both the tree item and the device, and it is also assigned
                // as the tab's Name below.
                var nomeTabItem = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                // A new tab is created only when this check returns true; otherwise the
                // double-click does nothing.
                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
                {
                    TabItemExt newTable = new TabItemExt();
                    newTable.Name = nomeTabItem;

                    // Only files of the Audio category from the request's file list are shown; an
                    // empty result still produces a tab with an empty grid.
                    var listaGrid = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Audio, eventoRequest.ListaArquivos);

                    // The header is built from the tree item, the number of matching files and the
                    // evidence label.
                    newTable.Header = Validacoes.GetHeaderTabView(tvi, listaGrid.Count(), eventoRequest.Evidencia);

                    // The grid receives the device ID, and its data grid is bound directly to the
                    // filtered list.
                    UCGrid uccontrol = new UCGrid(eventoRequest.DispositivoID);
                    uccontrol.dgDados.ItemsSource = listaGrid;
                    newTable.Content = uccontrol;
                    eventoRequest.TabControl.Items.Add(newTable);
                    // This must run after Items.Add so the count it checks includes the new tab;
                    // for example, going from 0 to 1 tab hides the placeholder grid and shows the
                    // tab control.
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }

        /// <summary>
        /// Same steps as the audio handler, but it lists files of the BancoDeDados category.
        /// </summary>
        private static void TviArquivosBancoDeDados_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            using (new WaitCursor())
            {
                var tvi = (TreeViewItem)sender;
                var nomeTabItem = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
                {
                    TabItemExt newTable = new TabItemExt();
                    newTable.Name = nomeTabItem;
                    var listaGrid = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.BancoDeDados, eventoRequest.ListaArquivos);

                    newTable.Header = Validacoes.GetHeaderTabView(tvi, listaGrid.Count(), eventoRequest.Evidencia);

                    UCGrid uccontrol = new UCGrid(eventoRequest.DispositivoID);
                    uccontrol.dgDados.ItemsSource = listaGrid;
                    newTable.Content = uccontrol;
                    eventoRequest.TabControl.Items.Add(newTable);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }

        #endregion
        #region Arquivos Não Midias

        /// <summary>
        /// Same steps, filtered to documents.
        /// </summary>
        private static void tviArquivosDocumentoss_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            using (new WaitCursor())
            {
                var tvi = (TreeViewItem)sender;
                var nomeTabItem = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
                {
                    TabItemExt newTable = new TabItemExt();
                    newTable.Name = nomeTabItem;
                    var listaGrid = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Documento, eventoRequest.ListaArquivos);

                    newTable.Header = Validacoes.GetHeaderTabView(tvi, listaGrid.Count(), eventoRequest.Evidencia);

                    UCGrid uccontrol = new UCGrid(eventoRequest.DispositivoID);
                    uccontrol.dgDados.ItemsSource = listaGrid;
                    newTable.Content = uccontrol;
                    eventoRequest.TabControl.Items.Add(newTable);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }

        /// <summary>
        /// Same steps as the audio handler, but it lists files of the Texto category.
        /// </summary>
        private static void tviArquivosTextos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            using (new WaitCursor())
            {
                var tvi = (TreeViewItem)sender;
                var nomeTabItem = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
                {
                    TabItemExt newTable = new TabItemExt();
                    newTable.Name = nomeTabItem;
                    var listaGrid = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Texto, eventoRequest.ListaArquivos);

                    newTable.Header = Validacoes.GetHeaderTabView(tvi, listaGrid.Count(), eventoRequest.Evidencia);

                    UCGrid uccontrol = new UCGrid(eventoRequest.DispositivoID);
                    uccontrol.dgDados.ItemsSource = listaGrid;
                    newTable.Content = uccontrol;
                    eventoRequest.TabControl.Items.Add(newTable);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }
        /// <summary>
        /// Same steps as the audio handler, but it lists files of the Configuracao category.
        /// </summary>
        private static void tviArquivosConfiguracao_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)
        {
            using (new WaitCursor())
            {
                var tvi = (TreeViewItem)sender;
                var nomeTabItem = Validacoes.GetNomeTabView(tvi, eventoRequest.Dispositivo);

                if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
                {

                    TabItemExt newTable = new TabItemExt();
                    newTable.Name = nomeTabItem;
                    var listaGrid = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Configuracao, eventoRequest.ListaArquivos);
                    newTable.Header = Validacoes.GetHeaderTabView(tvi, listaGrid.Count(), eventoRequest.Evidencia);

                    UCGrid uccontrol = new UCGrid(eventoRequest.DispositivoID);
                    uccontrol.dgDados.ItemsSource = listaGrid;
                    newTable.Content = uccontrol;
                    eventoRequest.TabControl.Items.Add(newTable);
                    eventoRequest.ValidarExibicaoDeControle();
                }
            }
        }

        #endregion        
    }
}
