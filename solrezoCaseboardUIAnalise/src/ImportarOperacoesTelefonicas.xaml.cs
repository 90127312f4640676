/*
 * Code-behind for the window that imports telephone operations; it only builds the XAML-defined
 * interface.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MathNet.Numerics.Statistics.Mcmc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ImportarOperacoesTelefonicas.xaml
    /// </summary>
    public partial class ImportarOperacoesTelefonicas
    {
        public ImportarOperacoesTelefonicas()
        {
            // Loads the window's XAML; there is no other setup.
            InitializeComponent();
        }
    }
}
