using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SimbaExplorador.xam
    /// </summary>
    public partial class SimbaExplorador : ChromelessWindow
    {
    }
}
