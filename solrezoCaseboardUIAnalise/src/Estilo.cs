namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Paragraph styles of the file explorer's text panes: the value is the line height that
    /// RichTextBoxHelper.InserirParagrafo takes (7, its default, for plain text).
    /// </summary>
    public enum Estilo
    {
        Texto = 7
    }
}
