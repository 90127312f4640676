namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A Chrome browsing-history row for a grid. All values except Id are strings.
    /// </summary>
    public class ChromeHstGrid
    {
        /// <summary>
        /// Id Interno
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Url acessada
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Titulo do site
        /// </summary>
        public string Titulo { get; set; }

        /// <summary>
        ///  Data/Hroa do acesso
        /// </summary>
        public string Visited { get; set; }

        /// <summary>
        /// Última data/hora do acesso
        /// </summary>
        public string LastVisited { get; set; }

        /// <summary>
        /// Origem da Informação
        /// </summary>
        public string Origem { get; set; }

        /// <summary>
        /// Quantidade de visitas
        /// </summary>
        public string Visitas { get; set; }
    }
}
