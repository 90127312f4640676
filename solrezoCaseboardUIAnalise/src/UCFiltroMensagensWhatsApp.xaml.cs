/*
 * Lets the user pick WhatsApp conversations across devices. CriarCheckboxConversas flattens a
 * device-to-chats dictionary into a master list of selectable rows and copies it into the bound
 * collection. The search box refilters that collection from the master list, and the combo box
 * sets the Selecionado flag in bulk on the rows currently shown.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Grid;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroMensagensWhatsApp.xaml
    /// </summary>
    public partial class UCFiltroMensagensWhatsApp : UserControl
    {
        /// <summary>
        /// Maps each device to its chats; only the keys are read here, never the bool values.
        /// </summary>
        public Dictionary<Dispositivo, Dictionary<Chat, bool>> DicionarioDispositivoConversas { get; set; } = new Dictionary<Dispositivo, Dictionary<Chat, bool>>();
        /// <summary>
        /// Master list of all rows; Conversas is the filtered, bound view holding the same row
        /// objects, so a flag set through one shows in the other.
        /// </summary>
        List<ConversasWhatsAppSelecionar> _listaConversas { get; set; } = new List<ConversasWhatsAppSelecionar>();
        public ObservableCollection<ConversasWhatsAppSelecionar> Conversas { get; set; } = new ObservableCollection<ConversasWhatsAppSelecionar>();

        public UCFiltroMensagensWhatsApp(Dictionary<Dispositivo, Dictionary<Chat, bool>> dicionarioDispositivoConversas = null)
        {
            InitializeComponent();

            DicionarioDispositivoConversas = dicionarioDispositivoConversas;
        }

        /// <summary>
        /// Needs DicionarioDispositivoConversas set to a dictionary; both lists are cleared first,
        /// so repeated calls rebuild rather than append.
        /// </summary>
        public void CriarCheckboxConversas()
        {
            _listaConversas.Clear();
            Conversas.Clear();

            foreach (KeyValuePair<Dispositivo, Dictionary<Chat, bool>> entry in DicionarioDispositivoConversas)
            {
                Dispositivo celular = entry.Key;
                Dictionary<Chat, bool> dictionaryConversas = entry.Value;

                foreach (Chat chat in dictionaryConversas.Keys)
                {
                    _listaConversas.Add(new ConversasWhatsAppSelecionar(chat, celular));
                }
            }

            foreach (ConversasWhatsAppSelecionar item in _listaConversas)
                Conversas.Add(item);
        }

        private void cbSelecionar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns early while the named combo box field is still unassigned, which can
                // happen if the event fires during InitializeComponent.
                if (cbSelecionar == null)
                    return;

                ComboBoxItem item = (sender as ComboBox).SelectedItem as ComboBoxItem;

                if (item.Content == null)
                    return;

                // Options are matched by their localized text, so item contents must equal these
                // Lang.Label values; an unmatched option changes nothing.
                if (item.Content.ToString() == Lang.Label("Todas"))
                {
                    // Only rows currently in Conversas are touched, so after a search, rows hidden
                    // by the filter keep their previous flag.
                    foreach (ConversasWhatsAppSelecionar conversa in Conversas)
                    {
                        conversa.Selecionado = true;
                    }
                }
                else if (item.Content.ToString() == Lang.Label("Nenhuma"))
                {
                    foreach (ConversasWhatsAppSelecionar conversa in Conversas)
                    {
                        conversa.Selecionado = false;
                    }
                }
                else if (item.Content.ToString() == Lang.Label("Grupos"))
                {
                    // Groups are selected and individual chats deselected, rather than groups
                    // being added to the current selection.
                    foreach (ConversasWhatsAppSelecionar conversa in Conversas)
                    {
                        conversa.Selecionado = conversa.Grupo ? true : false;
                    }
                }
                else if (item.Content.ToString() == Lang.Label("Individuais"))
                {
                    foreach (ConversasWhatsAppSelecionar conversa in Conversas)
                    {
                        conversa.Selecionado = !conversa.Grupo;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tbPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty term matches every row, since Contains("") is true, which restores the
                // full list.
                string pesquisa = (sender as TextBox).Text;

                Conversas.Clear();

                foreach (ConversasWhatsAppSelecionar conversa in _listaConversas)
                {
                    // Both Texto and the search term are lowercased, so the match is
                    // case-insensitive. For example, "Ana" becomes "ana" and matches a
                    // row whose text contains "ana".
                    if (conversa.Texto.ToLower().Contains(pesquisa.ToLower()))
                        Conversas.Add(conversa);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
