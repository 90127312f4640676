/*
 * Shows the messenger conversation picked in a grid in three areas: a details document with one
 * bold-label paragraph per chat attribute, a panel of participant controls, and a panel of message
 * bubbles in date order. The constructor takes the file list and base path from the request, and
 * the device whose file list is handed to each message control. Every selection change rebuilds
 * all three areas from scratch.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCConversasMessenger.xaml
    /// </summary>
    public partial class UCConversasMessenger : UserControl
    {
        public UCConversasMessenger(EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            InitializeComponent();

            // Matching is exact and case-sensitive on FileInfo.Extension, which includes the dot:
            // "a.png" gives ".png" and is kept, while "a.PNG" gives ".PNG" and is not.
            string[] FormatosImagens = { ".jpg", ".jpeg", ".jif", ".jfif", ".jfi", ".webp", ".gif", ".png", ".apng", ".bmp", ".dib", ".tiff", ".tif", ".svg", ".svgz", ".thumb", ".heic"};

            ListaArquivos = eventoRequest.ListaArquivos;
            ListaImagens = ListaArquivos.Where(x => FormatosImagens.Contains(x.Extension)).ToList();
            PathBase = eventoRequest.PathBase;
            DispositivoInvestigado = dispositivo;
        }

        private ObservableCollection<FileInfo> ListaArquivos { get; set; }
        private List<FileInfo> ListaImagens { get; set; }
        private string PathBase { get; set; }
        private Dispositivo DispositivoInvestigado { get; set; }

        /// <summary>
        /// Everything is cleared before the null check, so deselecting a row leaves the document
        /// and both panels empty.
        /// </summary>
        private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Chat conversa = (dgDados.SelectedItem as Chat);

                // carrega documento
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";

                stkParticipantes.Children.Clear();
                stkMensagens.Children.Clear();

                if (conversa == null)
                    return;

                // ID, thread identifier and the two counts are always written; name, dates, origin
                // and source file appear only when present.
                InserirParagrafo(Lang.Label("ID"),conversa.Id.ToString());
                InserirParagrafo(Lang.Label("Identificador_da_Thread"), conversa.Identificador);                

                if (!string.IsNullOrEmpty(conversa.Nome))
                {
                    InserirParagrafo(Lang.Label("Nome_do_Contato"), conversa.Nome);
                }
                if (conversa.DataPrimeiraMensagem != null)
                {
                    // "G" is the general date with long time in the current culture, so the text
                    // follows the user's regional settings.
                    InserirParagrafo(Lang.Label("Primeira_Mensagem"), conversa.DataPrimeiraMensagem.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                }
                if (conversa.DataUltimaMensagem != null)
                {
                    InserirParagrafo(Lang.Label("Ultima_Mensagem"), conversa.DataUltimaMensagem.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                }
                InserirParagrafo(Lang.Label("Quantidade_de_mensagens"), conversa.QuantidadeMensagens.ToString());
                InserirParagrafo(Lang.Label("Quantidade_de_participantes"), conversa.QuantidadeParticipantes.ToString());

                if (!string.IsNullOrEmpty(conversa.Origem))
                {
                    InserirParagrafo(Lang.Label("Origem"), conversa.Origem);
                }
                if (!string.IsNullOrEmpty(conversa.ArquivoOrigem))
                {
                    InserirParagrafo(Lang.Label("Arquivo_de_Origem"), conversa.ArquivoOrigem);
                }

                // Participants are listed only when the count is positive; the count and the list
                // are separate properties of the chat.
                if (conversa.QuantidadeParticipantes > 0)
                {
                    foreach(var item in conversa.ListaParticipantes)
                    {
                        UCMessengerParticipante ucParticipante = new UCMessengerParticipante(item);
                        stkParticipantes.Children.Add(ucParticipante);
                    }
                }

                // OrderBy is stable, so messages with equal dates keep their original relative
                // order.
                var orderListMsg = conversa.ListaMensagens.OrderBy(x => x.Data);

                foreach (ChatMensagens item in orderListMsg)
                {
                    // Enviada picks the bubble type; both kinds get the investigated device's file
                    // list.
                    if (item.Enviada)
                    {
                        UCChat_MensagemEnviada ucChatMsgEnviada = new UCChat_MensagemEnviada(item, DispositivoInvestigado.ListaArquivos);
                        stkMensagens.Children.Add(ucChatMsgEnviada);
                    }
                    else
                    {
                        UCChat_MensagemRecebida ucChatMsgRecebida = new UCChat_MensagemRecebida(item, DispositivoInvestigado.ListaArquivos);
                        stkMensagens.Children.Add(ucChatMsgRecebida);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while rebuilding is shown in a message box titled with the cell
                // phone explorer label; whatever was already added stays on screen.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Appends a paragraph with a bold "label: " then the plain value, e.g. "ID: 42";
        /// paragraphs accumulate, so the caller clears the document first.
        /// </summary>
        private void InserirParagrafo(string atributo, string valor)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.LineHeight = 7d;
            paragraph.Inlines.Add(new Bold(new Run(atributo + ": ")));
            paragraph.Inlines.Add(new Run(valor));
            rtbDados.Document.Blocks.Add(paragraph);
        }
    }
}
