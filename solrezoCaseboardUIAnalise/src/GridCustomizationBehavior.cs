/*
 * Customises the grid half of a Syncfusion GanttControl once the control has loaded. The load
 * handler makes the grid read-only and unselectable, then centres and bolds the headers. It hooks
 * a cell-query handler that flattens cell borders and redraws the cells. It then localises the
 * column headers through Lang.Label, and the column count decides which of two header layouts is
 * applied.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Syncfusion.Windows.Controls.Gantt;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Implementation of custom behavior for grid.
    /// </summary>
    public class GridCustomizationBehavior : Behavior<GanttControl>
    {
        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            // Setup waits for Loaded rather than running here, and GanttGrid is still null-checked
            // inside the handler.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        /// <summary>
        /// Called when [AssociatedObject is loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.GanttGrid is not null)
            {
                AssociatedObject.GanttGrid.ReadOnly = true;
                AssociatedObject.GanttGrid.EnableSelections = false;
                AssociatedObject.GanttGrid.EnableNodeSelection = false;
                AssociatedObject.GanttGrid.ShowRowHeader = false;
                AssociatedObject.GanttGrid.Model.HeaderStyle.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                AssociatedObject.GanttGrid.Model.HeaderStyle.Font.FontWeight = FontWeights.Black;

                // The handler runs for each cell the grid queries, so the border styling reaches
                // every cell it renders.
                AssociatedObject.GanttGrid.Model.QueryCellInfo += Model_QueryCellInfo;
                // Invalidating makes cells that are already drawn be queried again, so the new
                // handler and header style show at once rather than only after a later redraw.
                AssociatedObject.GanttGrid.InternalGrid.InvalidateCells();
                // Exactly four columns means the layout with a case column at index 1, shown as
                // plain text and centred, with the start and end dates at indexes 2 and 3.
                if (AssociatedObject.GanttGrid.Columns.Count == 4)
                {
                    AssociatedObject.GanttGrid.Columns[0].HeaderText = Lang.Label("Usuario_Tarefa");
                    AssociatedObject.GanttGrid.Columns[1].HeaderText = Lang.Label("Caso");
                    AssociatedObject.GanttGrid.Columns[1].StyleInfo.CellType = "Text";
                    AssociatedObject.GanttGrid.Columns[1].StyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    AssociatedObject.GanttGrid.Columns[2].HeaderText = Lang.Label("Inicio");
                    AssociatedObject.GanttGrid.Columns[2].StyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    AssociatedObject.GanttGrid.Columns[3].HeaderText = Lang.Label("Previsao_de_Fim");
                    AssociatedObject.GanttGrid.Columns[3].StyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                }
                else
                {
                    // Any count other than four lands here, and columns 0 to 2 are indexed
                    // directly, so the grid must have at least three columns or this throws.
                    AssociatedObject.GanttGrid.Columns[0].HeaderText = Lang.Label("Equipe_Tarefa");
                    AssociatedObject.GanttGrid.Columns[1].HeaderText = Lang.Label("Inicio");
                    AssociatedObject.GanttGrid.Columns[1].StyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    AssociatedObject.GanttGrid.Columns[2].HeaderText = Lang.Label("Previsao_de_Fim");
                    AssociatedObject.GanttGrid.Columns[2].StyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                }
            }
        }

        private void Model_QueryCellInfo(object sender, Syncfusion.Windows.Controls.Grid.GridQueryCellInfoEventArgs e)
        {
            // A zero-width white pen on the right, left and top edges leaves those lines
            // invisible; the bottom border is not touched and keeps the grid's own style.
            System.Windows.Media.Pen separador = new(System.Windows.Media.Brushes.White, 0);
            e.Style.Borders.Right = e.Style.Borders.Left = e.Style.Borders.Top = separador;
        }

        protected override void OnDetaching()
        {

        }
    }
}
