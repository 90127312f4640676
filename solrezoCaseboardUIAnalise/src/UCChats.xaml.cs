/*
 * Shows one chat at a time. The grid selection sets ChatSelecionado, which then drives a summary
 * in rtbDados, the participant list and the filtered message list.
 * MontarMensagensConversaSelecionada is the only place that rebuilds lbMensagens, applying the
 * search text in tbPesquisa and the filter chosen in cbFiltros. A selection change, a filter
 * change, the search button and the Enter key all lead to it. A new selection clears the search
 * box and moves the filter back to its first entry before rebuilding. Double-clicking a message
 * opens its attachment with an external program.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Path = System.IO.Path;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCChats.xaml
    /// </summary>
    public partial class UCChats : UserControl
    {
        /// <summary>
        /// Routed command whose only input gesture is Enter. The constructor binds it on this
        /// control to btnPesquisar_Click, so pressing Enter inside the control runs the same search
        /// as the button.
        /// </summary>
        RoutedCommand comandoIcones = new RoutedCommand();

        private Chat ChatSelecionado { get; set; }

        /// <summary>
        /// The constructor replaces this initial empty collection with the one the caller passes
        /// in, so the control works on the caller's collection rather than its own.
        /// </summary>
        public ObservableCollection<FileInfo> ListaArquivos { get; set; } = new ObservableCollection<FileInfo>();

        public UCChats(ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();

            ListaArquivos = listaArquivos;

            comandoIcones.InputGestures.Add(new KeyGesture(Key.Enter));
            this.CommandBindings.Add(new CommandBinding(comandoIcones, btnPesquisar_Click));
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                ChatSelecionado = dgDados.SelectedItem as Chat;

                // Setting SelectedIndex to 0 raises cbFiltros_SelectionChanged only when the index
                // actually changes, and that handler rebuilds the messages for the new
                // ChatSelecionado. The explicit rebuild further down covers the case where the
                // index was already 0.
                this.tbPesquisa.Text = string.Empty;
                this.cbFiltros.SelectedIndex = 0;

                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";

                Paragraph pID = new Paragraph();
                pID.LineHeight = 7;
                pID.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
                pID.Inlines.Add(new Run(ChatSelecionado.Id.ToString()));
                rtbDados.Document.Blocks.Add(pID);


                // These checks test the text form of each value and skip a field only when that
                // text is empty. Otherwise the value is written exactly as ToString produces it.
                if (!string.IsNullOrEmpty(ChatSelecionado.DataPrimeiraMensagem.ToString()))
                {
                    Paragraph pDataPrimeiraMensagem = new Paragraph();
                    pDataPrimeiraMensagem.LineHeight = 7;
                    pDataPrimeiraMensagem.Inlines.Add(new Bold(new Run(Lang.Label("Primeira_Atividade_Abv") + ": ")));
                    pDataPrimeiraMensagem.Inlines.Add(new Run(ChatSelecionado.DataPrimeiraMensagem.ToString()));
                    rtbDados.Document.Blocks.Add(pDataPrimeiraMensagem);
                }

                if (!string.IsNullOrEmpty(ChatSelecionado.DataUltimaMensagem.ToString()))
                {
                    Paragraph pDataUltimaMensagem = new Paragraph();
                    pDataUltimaMensagem.LineHeight = 7;
                    pDataUltimaMensagem.Inlines.Add(new Bold(new Run(Lang.Label("Ultima_Atividade_abv") + ": ")));
                    pDataUltimaMensagem.Inlines.Add(new Run(ChatSelecionado.DataUltimaMensagem.ToString()));
                    rtbDados.Document.Blocks.Add(pDataUltimaMensagem);
                }

                if (!string.IsNullOrEmpty(ChatSelecionado.QuantidadeParticipantes.ToString()))
                {
                    Paragraph pQntParticipante = new Paragraph();
                    pQntParticipante.LineHeight = 7;
                    pQntParticipante.Inlines.Add(new Bold(new Run(Lang.Label("Quantidade_de_participantes_ABV") + ": ")));
                    pQntParticipante.Inlines.Add(new Run(ChatSelecionado.QuantidadeParticipantes.ToString()));
                    rtbDados.Document.Blocks.Add(pQntParticipante);
                }

                if (!string.IsNullOrEmpty(ChatSelecionado.QuantidadeMensagens.ToString()))
                {
                    Paragraph pQntMensagens = new Paragraph();
                    pQntMensagens.LineHeight = 7;
                    pQntMensagens.Inlines.Add(new Bold(new Run(Lang.Label("Quantidade_de_mensagens_ABV") + ": ")));
                    pQntMensagens.Inlines.Add(new Run(ChatSelecionado.QuantidadeMensagens.ToString()));
                    rtbDados.Document.Blocks.Add(pQntMensagens);
                }

                // Each participant becomes a TextBlock with the bold name followed by the number
                // whose Tipo equals the localized ID_Usuario label. When no such number exists,
                // the null-conditional yields null and the line ends in an empty "()".
                lbParticipantes.Items.Clear();
                foreach (var item in ChatSelecionado.ListaParticipantes)
                {
                    var txtbParticipante = new TextBlock() { FontSize = 10 };
                    txtbParticipante.Inlines.Add(new Bold(new Run(item.Nome)));
                    txtbParticipante.Inlines.Add(new Run("(" + item.Numeros.FirstOrDefault(x => Languages.Lang.Label("ID_Usuario") == x.Tipo)?.Numero + ")"));
                    lbParticipantes.Items.Add(txtbParticipante);
                }

                MontarMensagensConversaSelecionada();

                // After the rebuild the list is scrolled to its first message. An empty result is
                // skipped because Items[0] would not exist.
                if (lbMensagens.Items.Count > 0)
                    lbMensagens.ScrollIntoView(lbMensagens.Items[0]);
            }
            catch (Exception ex)
            {
                // Any failure while filling the panels is shown to the user in a message box with
                // the exception text.
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Double-clicking a message opens its attachment file, if any.
        /// </summary>
        private void lbMensagens_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if ((sender as System.Windows.Controls.ListBox).SelectedItem == null)
                {
                    return;
                }

                // The items are ChatMensagens, so the attachment is looked up from the message
                // itself, as the message bubbles do for their image's Tag.
                var anexo = new ConverterArquivoMensagem().Convert((sender as ListBox).SelectedItem, typeof(FileInfo), this, null) as FileInfo;
                // The as cast leaves anexo null when the converter returns anything other than a
                // FileInfo, and then nothing is opened.
                if (anexo != null)
                {
                    ArquivoHelper.AbrirArquivosExternamente(anexo.FullName, false);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void cbFiltros_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Exceptions here are discarded without any message, unlike in
                // dgDados_SelectionChanged.
                MontarMensagensConversaSelecionada();
            }
            catch
            {

            }
        }

        private void MontarMensagensConversaSelecionada()
        {
            // Without a selected chat there is nothing to show. This also covers filter events
            // raised before any chat has been chosen.
            if (ChatSelecionado == null)
            {
                return;
            }

            // Copying the chat's messages into a new list means the filters below never alter
            // ChatSelecionado.ListaMensagens itself.
            List<ChatMensagens> listaMensagens = ChatSelecionado.ListaMensagens.ToList();

            if (!string.IsNullOrEmpty(tbPesquisa.Text))
            {
                // Matching lowercases both sides, so a search for "ola" finds a message whose text
                // is "Ola Mundo".
                listaMensagens = listaMensagens.Where(x => x.Texto.ToLower().Contains(tbPesquisa.Text.ToLower())).ToList();
            }

            // The filter is picked by comparing the selected ComboBoxItem's text with localized
            // labels, so the three filters apply only while the items carry those same Lang.Label
            // strings. An item matching none of them leaves the list unfiltered by direction or
            // attachment.
            if ((((ComboBoxItem)cbFiltros.SelectedItem).Content as string) == Lang.Label("Recebidas"))
            {
                listaMensagens = listaMensagens.Where(x => x.Enviada == false).ToList();
            }

            if ((((ComboBoxItem)cbFiltros.SelectedItem).Content as string) == Lang.Label("Enviadas"))
            {
                listaMensagens = listaMensagens.Where(x => x.Enviada == true).ToList();
            }

            if ((((ComboBoxItem)cbFiltros.SelectedItem).Content as string) == Lang.Label("Com_anexos"))
            {
                listaMensagens = listaMensagens.Where(x => string.IsNullOrEmpty(x.Anexo) == false).ToList();
            }

            // Setting ItemsSource to null before assigning the new list makes the ListBox drop its
            // old items before binding the filtered ones.
            lbMensagens.ItemsSource = null;
            lbMensagens.ItemsSource = listaMensagens;
            lbMensagens.UpdateLayout();
            lbMensagens.InvalidateMeasure();
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs the same rebuild as a filter change. The Enter-key command also lands here,
                // and any error is discarded.
                MontarMensagensConversaSelecionada();
            }

            catch
            {

            }
        }

        private void imgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
