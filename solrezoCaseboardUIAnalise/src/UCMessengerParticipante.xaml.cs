/*
 * Shows a participant's name and identifier, taken from the ContatoExplorador passed to the
 * constructor, once the control has loaded. Each text block is set only when its value has text,
 * otherwise it keeps its XAML content. Any exception raised in the handler is caught and ignored,
 * so loading continues.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCMessengerParticipante.xaml
    /// </summary>
    public partial class UCMessengerParticipante : UserControl
    {
        public UCMessengerParticipante(Entities.ContatoExplorador participante)
        {
            this.InitializeComponent();
            this.Participante = participante;
        }

        private Entities.ContatoExplorador Participante { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.Participante.Nome))
                {
                    this.tbNome.Text = this.Participante.Nome;
                }

                if (!string.IsNullOrEmpty(this.Participante.Identificador))
                {
                    this.tbMessengerID.Text = this.Participante.Identificador;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
