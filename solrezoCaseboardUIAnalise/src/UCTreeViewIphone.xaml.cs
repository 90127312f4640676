/*
 * A tree view control that is given, when created, the Syncfusion tab control it works with and
 * keeps it in a public field. Callers can also set a base path and a file list. ConversasSMSIphone
 * can only be assigned from inside the class.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Syncfusion.Windows.Tools.Controls;
using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using System.Text.Json;
using System.Security.Cryptography;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCTreeViewIphone.xaml
    /// </summary>
    public partial class UCTreeViewIphone : UserControl
    {
        #region Propriedades

        public Syncfusion.Windows.Tools.Controls.TabControlExt tbcontrol;
        public string pathBase { get; set; }        
        public ObservableCollection<FileInfo> listaArquivos;

        public object ConversasSMSIphone { get; private set; }
        #endregion

        #region Construtor
        public UCTreeViewIphone(TabControlExt tab)
        {
            InitializeComponent();
            tbcontrol = tab;
        }
        #endregion
    }
}
