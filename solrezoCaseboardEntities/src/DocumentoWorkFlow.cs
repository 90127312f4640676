/*
 * Plain data records for documents in a workflow: one links a document to a task and a document
 * type with a count and a directory, the other describes a document type by its extension and
 * icon.
 */
using _solrezo.Languages;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    public class DocumentoWorkFlow
    {
        public int IdBanco { get; set; }
        public int IdTarefa { get; set; }
        public int IdTipoDocumento { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
        public string Diretorio { get; set; }
    }

    public class TipoDeDocumento
    {
        public int IdBanco { get; set; }
        public string Tipo { get; set; }
        public string Extensao { get; set; }
        public ImageSource Icone { get; set; }
    }
}
