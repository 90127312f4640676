/*
 * Copies the contact picked in the grid into the detail text boxes and shows a fixed placeholder
 * picture for it.
 */
using System.Windows;
using System.Windows.Controls;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFacebookContacts : UserControl
    {
        public UCFacebookContacts()
        {
            InitializeComponent();
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FacebookContact item = dgDados.SelectedItem as FacebookContact;
            // A null selection returns early without clearing anything, so the previous contact's
            // details stay on screen.
            if (item == null) return;
            // The text boxes are written on the UCFacebookContacts that LocalizarParent returns
            // for the sending grid, not through this directly.
            var itemPai = ObjetoVisualHelper.LocalizarParent<UCFacebookContacts>(sender as DataGrid);
            itemPai.tbNome.Text = item.Nome;
            itemPai.tbTipoContato.Text = item.TipoContato;
            itemPai.tbUsuarioMessenger.Text = item.UsuarioMsgr;
            itemPai.tbMesAniversario.Text = item.MesAniversário;
            itemPai.tbDiaAniversario.Text = item.DiaAniversario;
            itemPai.tbCriado.Text = item.Criado;
            itemPai.tbFbID.Text = item.FbID;

            itemPai.imgContato.Source = ImagemHelper.imagemBitmapDeUriString("pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png");
        }
    }
}
