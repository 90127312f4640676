// Stand-ins for Syncfusion.Pdf.Base and Syncfusion.DocIO: reading the text of a PDF (through PdfPig) and of a Word
// .docx document (through the Open XML SDK), the only uses the UI makes of them.
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;

namespace Syncfusion.Pdf
{
    public class PdfLoadedPage
    {
        private readonly UglyToad.PdfPig.Content.Page page;
        internal PdfLoadedPage(UglyToad.PdfPig.Content.Page page) { this.page = page; }
        public string ExtractText() => page.Text;
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : IDisposable
    {
        private readonly Stream stream;
        private readonly PdfDocument document;

        public PdfLoadedDocument(Stream stream)
        {
            this.stream = stream;
            document = PdfDocument.Open(stream);
            Pages = document.GetPages().Select(p => new PdfLoadedPage(p)).ToList();
        }

        public IList<PdfLoadedPage> Pages { get; }

        /// <summary>Closes the document; with completely set, also the stream it was read from.</summary>
        public void Close(bool completely)
        {
            document.Dispose();
            if (completely) stream.Dispose();
        }

        public void Dispose() => Close(true);
    }
}

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        private readonly Stream stream;
        private readonly WordprocessingDocument document;

        public WordDocument(Stream stream)
        {
            this.stream = stream;
            document = WordprocessingDocument.Open(stream, false);
        }

        /// <summary>The document's paragraphs as text, one line each.</summary>
        public string GetText() => string.Join(Environment.NewLine,
            document.MainDocumentPart?.Document?.Body?.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText) ?? Enumerable.Empty<string>());

        public void Close() => Dispose();

        public void Dispose()
        {
            document.Dispose();
            stream.Dispose();
        }
    }
}
