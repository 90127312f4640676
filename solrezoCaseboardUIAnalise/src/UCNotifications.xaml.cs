/*
 * Copies the date, content and source of the notification picked in the grid into three text
 * blocks on the control that owns the grid.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCNotifications.xaml
    /// </summary>
    public partial class UCNotifications : UserControl
    {
        public UCNotifications()
        {
            this.InitializeComponent();

        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Notifications registroSel = dgDados.SelectedItem as Notifications;
            // Returning on null without clearing leaves the previous notification's values shown.
            if (registroSel == null)
                return;

            // The target control is found by walking up from the sending grid, so writes go to the
            // UCNotifications that contains it.
            UCNotifications controlNotif = ObjetoVisualHelper.LocalizarParent<UCNotifications>(sender as DataGrid);

            controlNotif.tbData.Text = registroSel.Data;
            controlNotif.tbConteudo.Text = registroSel.Conteudo;
            controlNotif.tbOrigem.Text = registroSel.Source;
        }
    }
}
