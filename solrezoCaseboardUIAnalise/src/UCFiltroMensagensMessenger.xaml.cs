/*
 * Holds a per-device map of Messenger conversations to flags, handed in by the constructor, and
 * drives the UCCheckboxConversasWhatsAppSelecionar rows stacked in stkConversas. The combo box
 * handler ticks or unticks rows by comparing the selected item's text with localized labels for
 * all, none, groups and individuals. The search box hides rows whose label lacks the typed text.
 * Other child types in the stack are left untouched. Any exception in either handler is shown in a
 * message box instead of leaving the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroMensagensMessenger.xaml
    /// </summary>
    public partial class UCFiltroMensagensMessenger : UserControl
    {
        /// <summary>
        /// The empty initializer is replaced in the constructor; if the caller passes null, the
        /// property ends up null.
        /// </summary>
        public Dictionary<Entities.Dispositivo, Dictionary<Entities.ConversaMessenger, bool>> DicionarioDispositivoConversas { get; set; }
            = new Dictionary<Entities.Dispositivo, Dictionary<Entities.ConversaMessenger, bool>>();

        public UCFiltroMensagensMessenger(Dictionary<Entities.Dispositivo, Dictionary<Entities.ConversaMessenger, bool>> dicionarioDispositivoConversa)
        {
            InitializeComponent();

            // This is a reference assignment, so the caller and this control share one dictionary
            // and see each other's changes.
            DicionarioDispositivoConversas = dicionarioDispositivoConversa;
        }

        private void cbSelecionar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged can fire while InitializeComponent is still running, before the
                // named field is assigned.
                if (cbSelecionar == null)
                {
                    return;
                }

                ComboBoxItem comboBoxItem = cbSelecionar.SelectedItem as ComboBoxItem;
                if (comboBoxItem.Content == null)
                {
                    return;
                }

                // The match is on translated text, so combo items must carry the same
                // Languages.Lang.Label values. A text matching none of the four leaves every
                // checkbox as it was.
                if (comboBoxItem.Content.ToString() == Languages.Lang.Label("Todas"))
                {
                    var listaUcs = stkConversas.Children.OfType<UCCheckboxConversasWhatsAppSelecionar>();
                    foreach (var uc in listaUcs)
                    {
                        uc.ckSelecionado.IsChecked = true;
                    }
                }
                else if (comboBoxItem.Content.ToString() == Languages.Lang.Label("Nenhuma"))
                {
                    var listaUcs = stkConversas.Children.OfType<UCCheckboxConversasWhatsAppSelecionar>();
                    foreach (var uc in listaUcs)
                    {
                        uc.ckSelecionado.IsChecked = false;
                    }
                }
                else if (comboBoxItem.Content.ToString() == Languages.Lang.Label("Grupos"))
                {
                    var listaUcs = stkConversas.Children.OfType<UCCheckboxConversasWhatsAppSelecionar>();
                    foreach (var uc in listaUcs)
                    {
                        // For example, a group chat becomes checked and an individual chat
                        // unchecked; "Individuais" below does the reverse.
                        uc.ckSelecionado.IsChecked = uc.Grupo ? true : false;
                    }
                }
                else if (comboBoxItem.Content.ToString() == Languages.Lang.Label("Individuais"))
                {
                    var listaUcs = stkConversas.Children.OfType<UCCheckboxConversasWhatsAppSelecionar>();
                    foreach (var uc in listaUcs)
                    {
                        uc.ckSelecionado.IsChecked = uc.Grupo ? false : true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty search string matches every row, because Contains("") is true, so
                // clearing the box shows all rows again.
                string s = (sender as TextBox).Text;
                var listaUcs = stkConversas.Children.OfType<UCCheckboxConversasWhatsAppSelecionar>();
                foreach (var uc in listaUcs)
                {
                    // Lower-casing both sides makes the match case-insensitive. The label holds
                    // both name and identifier, so either can be searched.
                    if (!uc.tbContato.Text.ToLower().Contains(s.ToLower()))
                    {
                        uc.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        uc.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
