/*
 * Builds a tree-view row for a workflow document, showing its name and an icon matched to its file
 * extension, and keeps the document on the row so callers can read it back.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTreeViewItemDocumentacao.xam
    /// </summary>
    public partial class UCTreeViewItemDocumentacao : UserControl
    {
        public DocumentoWorkFlow DocumentoWorkFlow { get; set; }
        public UCTreeViewItemDocumentacao(string texto, string extensao, DocumentoWorkFlow documento)
        {
            InitializeComponent();
            DocumentoWorkFlow = documento;

            tbNome.Text = texto;
            // The lookup receives the extension with a dot in front, e.g. "pdf" is passed as
            // ".pdf".
            imgIcone.Source = ImagemHelper.FindIconForFilename("." + extensao, true);
        }
    }
}
