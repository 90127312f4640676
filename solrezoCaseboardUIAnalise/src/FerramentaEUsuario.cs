namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A social-network user to capture: the network (tool) and the user name. Two items with the same network and
    /// user are equal, which is how the capture window finds a user already in its list.
    /// </summary>
    public record FerramentaEUsuario
    {
        public string Ferramenta { get; set; }
        public string UserName { get; set; }
    }
}
