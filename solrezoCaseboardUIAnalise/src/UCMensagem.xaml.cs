/*
 * Message card built in code: the constructor fills in the text and date, can tint the card, and
 * can show a sender name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCMensagem.xaml
    /// </summary>
    public partial class UCMensagem : UserControl
    {
        public UCMensagem(string mensagem, DateTime dataHora, bool alterarCor = false, string? nome = null)
        {
            InitializeComponent();

            txtMensagem.Text = mensagem;
            // "g" is the current culture's short date plus short time pattern, giving a date with
            // hours and minutes.
            txtData.Text = dataHora.ToString("g", CultureInfo.CurrentCulture);

            if (alterarCor) this.card.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e9f3f5");

            // The name row is only filled and made visible when a name is passed.
            if(nome != null)
            {
                txtNomeUsuario.Text = nome;
                txtNomeUsuario.Visibility = Visibility.Visible;
            }
        }
    }
}
