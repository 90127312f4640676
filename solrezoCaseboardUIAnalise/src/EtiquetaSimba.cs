namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One saved label: the item it applies to and its field combination.
    /// </summary>
    public class EtiquetaSimba
    {
        /// <summary>Título da etiqueta nos gráficos.</summary>
        public string NomeItem { get; set; }
        /// <summary>Combinação de campos que devem ser usados na conversão.</summary>        
        public string ConfiguracaoEtiqueta;
        /// <summary>
        /// Filled only when loading from XML; labels built from the defaults leave it null.
        /// </summary>
        public string GuidBanco { get; set; }
    }
}
