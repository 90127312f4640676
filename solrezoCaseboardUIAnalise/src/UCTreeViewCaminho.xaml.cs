/*
 * Shows the distance and time strings it is given in two text elements. The caller supplies them
 * already formatted; this control only copies them in.
 */
using _solrezo.Caseboard.Entities;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeViewCaminho.xaml
    /// </summary>
    public partial class UCTreeViewCaminho : UserControl
    {
        public UCTreeViewCaminho(string distancia, string tempo)
        {
            InitializeComponent();
            txtDistancia.Text = distancia;
            txtTempo.Text = tempo;
        }
    }
}
