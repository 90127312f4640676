/*
 * Shows a map pin for a GMap.NET marker and lets the user open Street View at the pin's position.
 * The constructor stores the marker and wires the right-click handler, which opens the pin's
 * context menu. The menu's Street View item then uses the stored marker to build a Google Maps
 * address and hands it to the shell. The marker must be passed in before any menu action runs,
 * because the click handler reads its position.
 */
using GMap.NET.WindowsPresentation;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPinGps.xaml
    /// </summary>
    public partial class UCPinGps : UserControl
    {
        #region Construtor
        public GMapMarker Marcador;

        public UCPinGps(GMapMarker marker)
        {
            InitializeComponent();
            Marcador = marker;
            this.MouseRightButtonUp += UCPin_RightMouseUp;
        }
        #endregion

        #region Eventos
        private void UCPin_RightMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The menu is looked up as a resource of the pin's grid, so the XAML must define
                // it under this key.
                ContextMenu contextMenu = this.grdPin.FindResource("ItemContextMenuPin") as ContextMenu;
                contextMenu.PlacementTarget = sender as UCPin;
                contextMenu.IsOpen = true;
            }
            catch(Exception)
            {
                throw;
            }
        }

        private void MarcadorStreetView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ToString follows the current culture, so a latitude of -23.5 becomes "-23,5"
                // under a comma-decimal culture, and the Replace turns it back into "-23.5" for
                // the query string. UseShellExecute lets the default browser open the address. Any
                // exception from the launch is caught below and ignored.
                Process.Start(new ProcessStartInfo("http://maps.google.com/maps?q=&layer=c&cbll=" + this.Marcador.Position.Lat.ToString().Replace(",", ".")
                + "," + this.Marcador.Position.Lng.ToString().Replace(",", ".")
                + "&cbp=11,0,0,0,0")
                {
                    UseShellExecute = true
                });
            }
            catch
            {

            }
        }
        #endregion
    }
}
