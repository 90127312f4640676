/*
 * Code-behind for a ribbon button-group grid; it does nothing beyond loading its XAML markup in
 * the constructor.
 */
using System.Windows.Controls;

#pragma warning restore CA1416

namespace _solrezo.Caseboard.UI.Analise
{
    //----------------------------------------------------------------
    /// <summary>
    /// Interaction logic for UCRibbonGridGrupoBotoes.xaml
    /// </summary>
    //----------------------------------------------------------------
    public partial class UCRibbonGridGrupoBotoes : UserControl
    {
        //----------------------------------------------------------------
        public UCRibbonGridGrupoBotoes()
        {
            InitializeComponent();
        }
    }
}
