/*
 * List entry for a document: its name, extension and icon, plus a count added to the label given
 * in the XAML.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDocumentoItem : UserControl
    {
        public UCDocumentoItem(string nome, string extensao, ImageSource icone,int quantidade)
        {
            InitializeComponent();
            this.tbNome.Text = nome;
            this.tbExtensao.Text = extensao;
            this.imgIcone.Source = icone;
            // Appends to the XAML text rather than replacing it; a count of 3 adds ": 3".
            this.tbQuantidade.Text += ": " + quantidade;
        }

    }
}
