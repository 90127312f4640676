/*
 * Opens result tabs for the Android file-category nodes of the case tree, with five double-click
 * handlers that differ only in the ArquivoExplorador value they filter by. Each handler derives a
 * tab name from the clicked TreeViewItem and the device and asks Validacoes whether to build the
 * tab. On a true answer it filters eventoRequest.ListaArquivos, puts the filtered count in the
 * header, binds the list to a new UCGrid and appends the tab to eventoRequest.TabControl. All
 * shared state arrives through the EventoRequesicao argument.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Tools.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        /// <summary>
        /// Handles the database-files node. The third parameter means the method cannot be attached
        /// directly to MouseDoubleClick, whose delegate takes two arguments, so the caller must
        /// supply eventoRequest.
        /// </summary>
        private static void TviArquivosBancosDeDados_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)

        {

            // OverrideCursor applies to the whole application until it is reset at the end of the
            // handler, so the user sees a wait cursor while filtering and grid creation run.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            // The cast assumes the handler is attached only to TreeViewItem instances, and any
            // other sender throws InvalidCastException.
            var TreeViewItem = (TreeViewItem)sender;
            // The name depends on both the node and eventoRequest.Dispositivo. It becomes the
            // tab's Name and is the key the next check uses.
            var nomeTabItem = Validacoes.GetNomeTabView(TreeViewItem, eventoRequest.Dispositivo);

            // A tab is built only when this check returns true. Otherwise nothing is added and
            // only the cursor is restored.
            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
            {
                TabItemExt tabItem = new TabItemExt();
                tabItem.Name = nomeTabItem;
                // Filtering runs only inside the branch, so a click that creates no tab does no
                // filtering work.
                var lstMyBatch = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.BancoDeDados, eventoRequest.ListaArquivos);
                // Count() comes from System.Linq. An empty filtered list still yields a header,
                // built with a count of 0, and a tab with an empty grid.
                tabItem.Header = Validacoes.GetHeaderTabView(TreeViewItem, lstMyBatch.Count(), eventoRequest.Evidencia);

                // The grid gets the device ID at construction and is then bound to the same
                // filtered sequence whose count went into the header.
                var UCGrid = new UCGrid(eventoRequest.DispositivoID);
                UCGrid.dgDados.ItemsSource = lstMyBatch;
                tabItem.Content = UCGrid;

                eventoRequest.TabControl.Items.Add(tabItem);
                // Called after the Add, so it runs with the new tab already in the control.
                eventoRequest.ValidarExibicaoDeControle();
            }

            // Reached on both paths, whether or not a tab was created.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Handles the text-files node with the same steps as the database handler, filtering by
        /// ArquivoExplorador.Texto.
        /// </summary>
        private static void TviArquivosTexto_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)

        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            var TreeViewItem = (TreeViewItem)sender;
            var nomeTabItem = Validacoes.GetNomeTabView(TreeViewItem, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
            {
                TabItemExt tabItem = new TabItemExt();
                tabItem.Name = nomeTabItem;
                // Only this type argument differs from the other handlers.
                var lstMyBatch = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Texto, eventoRequest.ListaArquivos);
                tabItem.Header = Validacoes.GetHeaderTabView(TreeViewItem, lstMyBatch.Count(), eventoRequest.Evidencia);

                var UCGrid = new UCGrid(eventoRequest.DispositivoID);
                UCGrid.dgDados.ItemsSource = lstMyBatch;
                tabItem.Content = UCGrid;

                eventoRequest.TabControl.Items.Add(tabItem);
                eventoRequest.ValidarExibicaoDeControle();
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Handles the document-files node, filtering by ArquivoExplorador.Documento.
        /// </summary>
        private static void TviArquivosDocumentos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)

        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            var TreeViewItem = (TreeViewItem)sender;
            var nomeTabItem = Validacoes.GetNomeTabView(TreeViewItem, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
            {
                TabItemExt tabItem = new TabItemExt();
                tabItem.Name = nomeTabItem;
                // Only this type argument differs from the other handlers.
                var lstMyBatch = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Documento, eventoRequest.ListaArquivos);
                tabItem.Header = Validacoes.GetHeaderTabView(TreeViewItem, lstMyBatch.Count(), eventoRequest.Evidencia);

                var UCGrid = new UCGrid(eventoRequest.DispositivoID);
                UCGrid.dgDados.ItemsSource = lstMyBatch;
                tabItem.Content = UCGrid;

                eventoRequest.TabControl.Items.Add(tabItem);
                eventoRequest.ValidarExibicaoDeControle();
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Handles a double-click on the settings-files node, filtered to the settings type. The
        /// header carries the count of the filtered list.
        /// </summary>
        private static void TviArquivosConfiguracao_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)

        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            var TreeViewItem = (TreeViewItem)sender;
            var nomeTabItem = Validacoes.GetNomeTabView(TreeViewItem, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
            {
                TabItemExt tabItem = new TabItemExt();
                tabItem.Name = nomeTabItem;
                // Only this type argument differs from the other handlers.
                var lstMyBatch = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Configuracao, eventoRequest.ListaArquivos);
                tabItem.Header = Validacoes.GetHeaderTabView(TreeViewItem, lstMyBatch.Count(), eventoRequest.Evidencia);

                var UCGrid = new UCGrid(eventoRequest.DispositivoID);
                UCGrid.dgDados.ItemsSource = lstMyBatch;
                tabItem.Content = UCGrid;

                eventoRequest.TabControl.Items.Add(tabItem);
                eventoRequest.ValidarExibicaoDeControle();
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// Handles the application-files node, filtering by ArquivoExplorador.Aplicativo.
        /// </summary>
        private static void TviArquivosAplicativos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e, EventoRequesicao eventoRequest)

        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            var TreeViewItem = (TreeViewItem)sender;
            var nomeTabItem = Validacoes.GetNomeTabView(TreeViewItem, eventoRequest.Dispositivo);

            if (Validacoes.VerificaSeTabItemJaExiste(eventoRequest.TabControl, nomeTabItem))
            {
                TabItemExt tabItem = new TabItemExt();
                tabItem.Name = nomeTabItem;
                // Only this type argument differs from the other handlers.
                var lstMyBatch = ExploradorCelularesHelper.GetArquivosPorTipo(ArquivoExplorador.Aplicativo, eventoRequest.ListaArquivos);
                tabItem.Header = Validacoes.GetHeaderTabView(TreeViewItem, lstMyBatch.Count(), eventoRequest.Evidencia);

                var UCGrid = new UCGrid(eventoRequest.DispositivoID);
                UCGrid.dgDados.ItemsSource = lstMyBatch;
                tabItem.Content = UCGrid;

                eventoRequest.TabControl.Items.Add(tabItem);
                eventoRequest.ValidarExibicaoDeControle();
            }

            // Restores the arrow cursor set to wait at the start, whether or not a tab was
            // created.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
