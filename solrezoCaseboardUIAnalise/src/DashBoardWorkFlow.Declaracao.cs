using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
    }
}
