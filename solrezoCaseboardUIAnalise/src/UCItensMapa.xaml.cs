/*
 * Clickable list item for a map marker: it shows a label and an icon, keeps the marker in
 * stk_Item's Tag, and on left-click centres the main map on that marker at zoom 18.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCItensMapa : UserControl
    {
        MapaMain MainWindow;
        public UCItensMapa(MapaMain mapa, string label, string icone, GMapMarker marcador, bool entidade = false)
        {
            InitializeComponent();
            MainWindow = mapa;
            lblNome.Text = label;
            stk_Item.Tag = marcador;


            // entidade chooses the icon source: IconeHelper for an entity icon, otherwise an
            // application resource looked up by the icon key.
            imgCamada.Source = entidade ? IconeHelper.GetIcone(icone) : Application.Current.Resources[icone] as ImageSource;

        }



        private void Item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var marcador = stk_Item.Tag as GMapMarker;
           
            
            MainWindow.mapView.Position = marcador.Position;
            MainWindow.mapView.Zoom = 18;
        }
    }
}
