namespace _solrezo.Caseboard.UI.Analise.Controles
{
    /// <summary>Text sizes passed to RichTextBoxHelper.InserirParagrafo (DetalhesModelo).</summary>
    public static class SfFontSize
    {
        public const int Tamanho11 = 11;
    }
}
