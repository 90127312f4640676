/*
 * Shows one data enrichment log entry in a window. On load, its fields are written as paragraphs
 * into rtbDetalhes, and its stored response is shown in an XML or a JSON viewer depending on the
 * service. The same raw response string can be copied to the clipboard or written to a text file
 * the user picks. Failures in these steps are caught and shown in a message box.
 */
using _solrezo.Languages;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using System;
using System.IO;
using System.Windows;
using System.Xml;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class VisualizarResposta : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Set once by the constructor and read by every handler.
        /// </summary>
        private LogEnriquecimento Log { get; set; }

        #endregion

        #region Construtor

        /// <summary>
        /// Only stores the entry; nothing is rendered until the Loaded event.
        /// </summary>
        public VisualizarResposta(LogEnriquecimento log)
        {
            this.InitializeComponent();
            this.Log = log;
        }

        #endregion

        #region Métodos

        private void CarregarInformacoesDoRegistroLog()
        {
            // Clearing first means a second load does not duplicate the paragraphs.
            RichTextBoxHelper.LimparTexto(this.rtbDetalhes);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Data_Hora"), this.Log._dataHora, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Usuario"), this.Log.Usuario, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Servico"), this.Log.Servico, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Item_Pesquisado"), this.Log.ItemPesquisa, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Valor_Pesquisado"), this.Log.ParametroPesquisa, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Descricao"), this.Log.Descricao, 7);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("IP"), this.Log.IP, 7);

            // Runs after the fields are written, so a response that fails to parse still leaves
            // the fields in place behind the error message.
            this.PrepararControleDeVisualizacaoDaRespostaDaConsulta();
        }

        private void PrepararControleDeVisualizacaoDaRespostaDaConsulta()
        {
            // Responses from these three services are treated as XML. LoadXml throws on an empty
            // or malformed body, and the exception reaches the catch in ChromelessWindow_Loaded.
            if (this.Log.Servico == "DMDataminer" || this.Log.Servico == "PGMais" || this.Log.Servico == "UnitFour")
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(this.Log.EstruturaDeResposta);

                this.xmlViewer.xmlDocument = xmlDocument;

                this.xmlViewer.Visibility = Visibility.Visible;
                this.jsonViewer.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Any other service is shown as JSON; an empty response skips loading but still
                // shows the JSON viewer.
                if (!string.IsNullOrEmpty(this.Log.EstruturaDeResposta))
                {
                    this.jsonViewer.Load(this.Log.EstruturaDeResposta);
                }

                this.xmlViewer.Visibility = Visibility.Collapsed;
                this.jsonViewer.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Eventos

        private void btnCopiar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the raw response, not the formatted view; a failure here, such as a null
                // response, is shown in the message box.
                Clipboard.SetText(this.Log.EstruturaDeResposta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog
                {
                    Title = Lang.Label("Exportar_como"),
                    AddExtension = true,
                    Filter = Lang.Label("Arquivo_de_Texto")
                };

                // ShowDialog returns a nullable bool, so both a cancel and a null result stop
                // here.
                if (dialog.ShowDialog() != true)
                    return;

                // WriteAllText replaces any existing file at the chosen path with the raw
                // response.
                File.WriteAllText(dialog.FileName, this.Log.EstruturaDeResposta);

                CbMessageBox.Show(Lang.Message("Arquivo_exportado_com_sucesso"));
            }
            catch (Exception f)
            {
                CbMessageBox.Show(f.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CarregarInformacoesDoRegistroLog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
