/*
 * Shows the browsing-history row selected in the grid in detail fields: on each selection change,
 * the ChromeHstGrid row's origin, visit count, title, URL and last-visit value are copied into the
 * matching text boxes, and a null selection leaves them unchanged.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucWebHistoric.xaml
    /// </summary>
    public partial class UCWebHistoric : UserControl
    {
        
        public UCWebHistoric() 
        {
            InitializeComponent();           
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = (sender as DataGrid).SelectedItem as ChromeHstGrid;

            if (item == null) return;

            var wa = (sender as DataGrid).LocalizarParent<UCWebHistoric>();

            wa.tbOrigem.Text = item.Origem;
            wa.tbQtdVisitas.Text = item.Visitas;
            wa.tbTitulo.Text = item.Titulo;
            wa.tbURL.Text = item.Url;
            wa.tbUltVisita.Text = item.LastVisited;
        }
    }
}
