/*
 * Only loads its XAML-defined content and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class UCInserirFormas : UserControl
    {
        public UCInserirFormas()
        {
            InitializeComponent();
        }
    }
}
