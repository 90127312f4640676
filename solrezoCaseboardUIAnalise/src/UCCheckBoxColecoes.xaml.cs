/*
 * Renders one collection as a checkbox row labelled with its name and backed by its color, keeping
 * the collection in a public property.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCheckBoxColecoes : UserControl
    {
        public Colecao Colecao { get; set; }

        public UCCheckBoxColecoes(Colecao colecao, RoutedEventHandler eventoChecked)
        {
            InitializeComponent();
            this.Colecao = colecao;
            tbTexto.Text = colecao.Nome;
            // The same handler gets both checking and unchecking, so it must read the box's state
            // itself.
            cbColecoes.Checked += eventoChecked;
            cbColecoes.Unchecked += eventoChecked;
            grdCor.Background = this.Colecao.Cor;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
