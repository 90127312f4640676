/*
 * Renders one evidence item as a checkbox row labelled with its name, with its identifying letter
 * tinted in the owning collection's color; only the evidence is kept, not the collection.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCheckBoxEvidencias : UserControl
    {
        public Evidencia Evidencia { get; set; }

        public UCCheckBoxEvidencias(Colecao colecao, Evidencia evidencia, RoutedEventHandler eventoChecked)
        {
            InitializeComponent();
            this.Evidencia = evidencia;
            tbTexto.Text = this.Evidencia.Nome;
            cbEvidencias.Checked += eventoChecked;
            cbEvidencias.Unchecked += eventoChecked;
            // Drawing the letter in the collection's brush ties the evidence visually to its
            // collection.
            this.txtLetra.Text = evidencia.LetraIdentificadora.ToString();
            this.txtLetra.Foreground = colecao.Cor;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
