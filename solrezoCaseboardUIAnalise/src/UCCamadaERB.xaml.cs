/*
 * Tree-view entry for one ERB layer: a label plus a checkbox whose Tag holds the ERB object, which
 * every handler reads back to reach that ERB's map shapes. Checking or unchecking the box shows or
 * collapses the ERB's markers and polygon on the map. With the constructor that takes the MapaMain
 * window, a double-click or the context menu's edit item opens the CamadaERB dialog modally and
 * then copies its name and colour back to the label and the polygon. The delete item removes the
 * ERB from the window's list, map and tree.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using GMap.NET.WindowsPresentation;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCamadaERB : UserControl
    {
        /// <summary>
        /// Set only by the first constructor, which is also the only one that hooks the mouse
        /// handlers leading to every use of this field.
        /// </summary>
        MapaMain MainWindow;
        public UCCamadaERB(string nome, MapaMain window, ERB erb)
        {
            InitializeComponent();
            MainWindow = window;
            txtTreeviewLabel.Text = nome;
            cbTreeview.Tag = erb;

            this.MouseDoubleClick += UCCamada_MouseDoubleClick;
            this.MouseRightButtonUp += UCCamada_RightMouseUp;

        }

        /// <summary>
        /// Label-only variant: MainWindow stays null and no mouse handlers are hooked, so
        /// double-click and right-click do nothing on this entry.
        /// </summary>
        public UCCamadaERB(string nome, ERB erb)
        {
            InitializeComponent();
            txtTreeviewLabel.Text = nome;
            cbTreeview.Tag = erb;
        }

        private void UCCamada_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The menu is a shared resource of grdMain, so PlacementTarget is reset on every
                // right-click to anchor it at this entry.
                ContextMenu contexMenu = this.grdMain.FindResource("ItemContextMenu") as ContextMenu;
                contexMenu.PlacementTarget = (sender as UCCamadaERB);
                contexMenu.IsOpen = true;

                // Each menu item gets this control in its Tag, which is how Editar_Click and
                // Excluir_Click reach the ERB through cbTreeview.Tag.
                foreach (var item in contexMenu.Items)
                {
                    (item as MenuItem).Tag = (sender as UCCamadaERB);
                }
            }
            catch { }
        }
        
        private void UCCamada_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Path polyERB = null;
                ERB erbSelecionada = ((sender as UCCamadaERB).cbTreeview.Tag as ERB);
                var win = new CamadaERB(MainWindow.lstErbs, erbSelecionada, MainWindow);

                win.Owner = MainWindow.Owner;
                // ShowDialog blocks until the dialog closes, so the name and colour below are read
                // from erbParametro after editing is finished.
                win.ShowDialog();

                (sender as UCCamadaERB).txtTreeviewLabel.Text = win.erbParametro.Nome;
                // Only a polygon whose shape is a Path is recoloured; the markers keep their look.
                if (win.erbParametro.ERBPolygon != null)
                {
                    polyERB = win.erbParametro.ERBPolygon.Shape as Path;
                    if (polyERB != null)
                    {
                        polyERB.Stroke = ImagemHelper.GetBrushFromHex(Convert.ToString(win.erbParametro.Cor.Cor));
                        // The fill is the stroke colour with alpha hex 59 in place of FF, e.g.
                        // #FF3366CC becomes #593366CC; a colour not starting with #FF keeps its
                        // own alpha in the fill.
                        polyERB.Fill = ImagemHelper.GetBrushFromHex(Convert.ToString(win.erbParametro.Cor.Cor).Replace("#FF", "#59"));
                    }
                }
            }
            catch { }
        }

        private void cbChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var cb = sender as CheckBox;

                if (cb.Tag != null)
                {
                    ERB erb = ((ERB)cb.Tag);

                    if (erb.MarcadoresERB.Count > 0)
                    {
                        foreach (var m in erb.MarcadoresERB)
                        {
                            m.Shape.Visibility = Visibility.Visible;
                        }
                    }
                    if (erb.ERBPolygon != null && erb.ERBPolygon.Shape != null)
                    {
                        erb.ERBPolygon.Shape.Visibility = Visibility.Visible;
                    }

                }

            }
            catch { }
        }

        private void cbUnchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var cb = sender as CheckBox;

                if (cb.Tag != null)
                {
                    ERB erb = ((ERB)cb.Tag);
                    if (erb.MarcadoresERB.Count > 0)
                    {
                        foreach (var m in erb.MarcadoresERB)
                        {
                            m.Shape.Visibility = Visibility.Collapsed;
                        }
                    }
                    if (erb.ERBPolygon != null && erb.ERBPolygon.Shape != null)
                    {
                        erb.ERBPolygon.Shape.Visibility = Visibility.Collapsed;
                    }

                }
            }
            catch { }
        }

        private void Editar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Path polyERB = null;

                // The sender's Tag is the UCCamadaERB stored when the context menu opened; from
                // here on the steps match the double-click handler.
                ERB erbSelecionada = ((((MenuItem)sender).Tag as UCCamadaERB)).cbTreeview.Tag as ERB;
                var win = new CamadaERB(MainWindow.lstErbs, erbSelecionada, MainWindow);

                win.Owner = MainWindow.Owner;
                win.ShowDialog();

                ((((MenuItem)sender).Tag as UCCamadaERB)).txtTreeviewLabel.Text = win.erbParametro.Nome;
                if (win.erbParametro.ERBPolygon != null)
                {
                    polyERB = win.erbParametro.ERBPolygon.Shape as Path;
                    if (polyERB != null)
                    {
                        polyERB.Stroke = ImagemHelper.GetBrushFromHex(Convert.ToString(win.erbParametro.Cor.Cor));
                        polyERB.Fill = ImagemHelper.GetBrushFromHex(Convert.ToString(win.erbParametro.Cor.Cor).Replace("#FF", "#59"));
                    }
                }
            }
            catch { }
        }

        private void Duplicar_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Excluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ERB erbSelecionada = ((((MenuItem)sender).Tag as UCCamadaERB)).cbTreeview.Tag as ERB;

                // The ERB leaves the window's list even when no matching tree item is found below.
                MainWindow.lstErbs.Remove(erbSelecionada);

                foreach (TreeViewItem item in MainWindow.tvCamadas.Items)
                {
                    // Tree items are matched by ERB ID rather than by reference, so an item tagged
                    // with another ERB object with the same ID also matches.
                    if ((item.Tag is ERB) && ((item.Tag as ERB).ID == erbSelecionada.ID))
                    {
                        // Map shapes are removed through the selected ERB object, not through the
                        // matched item's Tag.
                        MainWindow.mapView.Markers.Remove(erbSelecionada.ERBPolygon);
                        foreach (var marcador in erbSelecionada.MarcadoresERB)
                        {
                            MainWindow.mapView.Markers.Remove(marcador);
                        }

                        // The tree is changed while its Items are being enumerated, so the loop
                        // stops here and MapaAlterado below is still set.
                        MainWindow.tvCamadas.Items.Remove(item);
                        break;

                    }
                }

                MainWindow.MapaAlterado = true;

            }
            catch { }
        }
    }
}
