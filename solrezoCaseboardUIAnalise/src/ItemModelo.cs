namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A row of CompararModelos' list of current-model entities and links with no shared-model
    /// counterpart.
    /// </summary>
    public class ItemModelo
    {
        public object Objeto { get; set; }
        public string Item { get; set; }
        public string Icone { get; set; }
        public string TipoSemantico { get; set; }
    }
}
