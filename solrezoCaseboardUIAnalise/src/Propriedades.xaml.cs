/*
 * Shows the latitude and longitude of the map marker passed to the constructor in read-only detail
 * fields with an empty name, and closes with true or false. Nothing the user types is written back
 * to the marker here.
 */
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Propriedades : ChromelessWindow
    {
        #region Propriedades
        public bool mtAlterado;
        public GMapMarker _marcador;
        #endregion

        #region Construtor
        public Propriedades(GMapMarker marker)
        {
            InitializeComponent();
            _marcador = marker;
        }

        #endregion

        #region Eventos
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtNome.Text = "";
                // Coordinates are formatted with the current culture, so the decimal separator
                // follows the user's settings.
                txtLatitude.Text = _marcador.Position.Lat.ToString();
                txtLongitude.Text = _marcador.Position.Lng.ToString();
            }
            catch (Exception)
            {
                // Any failure while filling the fields is rethrown unchanged to the caller of the
                // Loaded event.
                throw;
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes with true without reading the text boxes; only the dialog result reaches
                // the caller.
                DialogResult = true;
                Close();
            }
            catch { } // nao implementar
        }
        #endregion
    }
}
