namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Janela para seleção de conexões de Bases Integradas
    /// </summary>
    public partial class ListaConexoesBasesIntegradas : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public ListaConexoesBasesIntegradas()
        {
            // InitializeComponent loads the window's XAML layout; named controls are null before
            // it runs.
            InitializeComponent();
        }
    }
}
