/*
 * Displays one chat participant: the ContatoExplorador given to the constructor is kept in
 * Participante, and when the control loads, its photo, name and identifier fill imgContato, tbNome
 * and tbWhatsAppID.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucWhatsAppContato.xaml
    /// </summary>
    public partial class UCWhatsAppContato : UserControl
    {
        private ContatoExplorador Participante { get; set; }

        public UCWhatsAppContato(ContatoExplorador participante) 
        {
            Participante = participante;
            InitializeComponent();           
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The photo is loaded from CaminhoFoto only when both Foto and CaminhoFoto are
            // non-empty; otherwise imgContato keeps its default fill, and an empty name or
            // identifier likewise leaves that text block untouched.
            if(!string.IsNullOrEmpty(Participante.Foto) && !string.IsNullOrEmpty(Participante.CaminhoFoto))
            {
                var imagemBrush = new ImageBrush { ImageSource = ImagemHelper.imagemBitmapDeUriString(Participante.CaminhoFoto, 30, 30) };
                imgContato.Fill = imagemBrush;
            }

            if(!string.IsNullOrEmpty(Participante.Nome))
            {
                tbNome.Text = Participante.Nome;
            }

            if (!string.IsNullOrEmpty(Participante.Identificador))
            {
                tbWhatsAppID.Text = Participante.Identificador;
            }
        }
    }
}
