/*
 * Lists audio recordings. Selecting one fills a details panel and shows an icon for its file type.
 * The open button resolves the recording's stored path to one of the known files and hands it to
 * an external opener. The path is matched by file name only, against the file list passed to the
 * constructor.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGravacoes : UserControl
    {
        #region Propriedades

        private ObservableCollection<FileInfo> Arquivos { get; set; }

        #endregion Propriedades

        public UCGravacoes(ObservableCollection<FileInfo> arquivos)
        {
            InitializeComponent();
            Arquivos = arquivos;
        }

        #region Metodos

        /// <summary>
        /// The icon is chosen from the extension alone, so recordings sharing an extension get the
        /// same image.
        /// </summary>
        private ImageSource GetIconeGravacaoSelecionada(string arquivo) => ImagemHelper.FindIconForFilename(Path.GetExtension(arquivo), true);

        /// <summary>
        /// Takes the text after the last '/' and returns the full path of the first known file with
        /// exactly that name; for "a/b/rec01.amr" it looks up "rec01.amr". With no match,
        /// FirstOrDefault yields null and reading FullName throws, which the click handler catches
        /// and reports.
        /// </summary>
        private string TratarCaminhoDoArquivoDeAudio(string arquivo)
        {
            var nomeArquivo = arquivo.Split('/').Last();
            return Arquivos.FirstOrDefault(x => x.Name == nomeArquivo)!.FullName;
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Gravacao dados = dgDados.SelectedItem as Gravacao;

            // Cleared before the null check so deselecting a row empties the panel; the play panel
            // and icon keep their last state, since this handler only sets them on a selection.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";

            if (dados == null)
                return;

            stkReproduzirArquivo.Visibility = System.Windows.Visibility.Visible;
            imgArquivo.Source = GetIconeGravacaoSelecionada(dados.Arquivo);

            // ID is always written; the other fields appear only when non-empty, each as a bold
            // localized label and its value at line height 7.
            Paragraph paraID = new Paragraph();
            paraID.LineHeight = 7;
            paraID.Inlines.Add(new Bold(new Run(Languages.Lang.Label("ID") + ": ")));
            paraID.Inlines.Add(new Run(dados.Id.ToString()));
            rtbDados.Document.Blocks.Add(paraID);

            if (!string.IsNullOrEmpty(dados.Titulo))
            {
                Paragraph paraTitulo = new Paragraph();
                paraTitulo.LineHeight = 7;
                paraTitulo.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Titulo") + ": ")));
                paraTitulo.Inlines.Add(new Run(dados.Titulo));
                rtbDados.Document.Blocks.Add(paraTitulo);
            }

            if (!string.IsNullOrEmpty(dados.Arquivo))
            {
                Paragraph paraArquivo = new Paragraph();
                paraArquivo.LineHeight = 7;
                paraArquivo.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Arquivo") + ": ")));
                paraArquivo.Inlines.Add(new Run(dados.Arquivo));
                rtbDados.Document.Blocks.Add(paraArquivo);
            }

            if (!string.IsNullOrEmpty(dados.Data))
            {
                Paragraph paraData = new Paragraph();
                paraData.LineHeight = 7;
                paraData.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Data") + ": ")));
                paraData.Inlines.Add(new Run(dados.Data));
                rtbDados.Document.Blocks.Add(paraData);
            }

            if (!string.IsNullOrEmpty(dados.Duracao))
            {
                Paragraph paraDuracao = new Paragraph();
                paraDuracao.LineHeight = 7;
                paraDuracao.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Duracao") + ": ")));
                paraDuracao.Inlines.Add(new Run(dados.Duracao));
                rtbDados.Document.Blocks.Add(paraDuracao);
            }
        }

        private void btnAbrirGravacao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // With no row selected, dados is null and the next call throws; the catch shows
                // any such error in a message box instead of letting it escape the handler.
                Gravacao dados = dgDados.SelectedItem as Gravacao;

                var caminhoDoArquivo = TratarCaminhoDoArquivoDeAudio(dados.Arquivo);

                ArquivoHelper.AbrirArquivosExternamente(caminhoDoArquivo, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion Metodos
    }
}
