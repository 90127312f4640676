/*
 * Fills the detail text boxes from the dictionary entry picked in the grid: on each selection
 * change, the selected UserDictionary row's Palavra, Frequencia and Locale are copied into
 * tbPalavra, tbFrequencia and tbLocale.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucUserDictionary.xaml
    /// </summary>
    public partial class UCUserDictionary : UserControl
    {
        

        public UCUserDictionary() 
        {
            InitializeComponent();           
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = (sender as DataGrid).SelectedItem as Caseboard.Entities.UserDictionary;

            // A cleared selection, or a row of another type, gives null here, and the text boxes
            // keep their previous values.
            if (item == null) return;

            var wa = (sender as DataGrid).LocalizarParent<UCUserDictionary>();

            wa.tbPalavra.Text = item.Palavra;
            wa.tbFrequencia.Text = item.Frequencia;
            wa.tbLocale.Text = item.Locale;

        }
    }
}
