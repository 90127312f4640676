/*
 * A tree view control that keeps the Syncfusion tab control passed to its constructor in a public
 * field. Callers can also set a base path and assign a file collection, which this class leaves
 * null until they do.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Syncfusion.Windows.Tools.Controls;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCTreeViewItens.xaml
    /// </summary>
    public partial class UCTreeViewItens : UserControl
    {
        #region Propriedades

        public Syncfusion.Windows.Tools.Controls.TabControlExt tbcontrol;
        public string pathBase { get; set; }
        public ObservableCollection<FileInfo> listaArquivos;
        #endregion

        #region Construtor
        public UCTreeViewItens(TabControlExt tab)
        {
            InitializeComponent();
            tbcontrol = tab;

        }

        #endregion

        
    }
}
