/*
 * Check box entry for a tree view; the same Tag goes on the check box and on the control, so
 * either can be read.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeViewItemCheckBox : UserControl
    {
        public UCTreeViewItemCheckBox(object Content, bool isChecked ,object Tag = null)
        {
            InitializeComponent();

            ckSelecionar.Tag = Tag;
            ckSelecionar.Content = Content;
            ckSelecionar.IsChecked = isChecked;
            this.Tag = Tag;
        }

    }
}
