/*
 * A chromeless window whose code-behind only loads its XAML; the Loaded handler is empty, so
 * nothing is added at runtime.
 */
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class RemoverListaRegex : ChromelessWindow
    {
        public RemoverListaRegex()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
