namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One capture item of CapturarDados: the network ("Facebook", "Instagram", "Twitter") and the user name.
    /// Two items are equal when both are, so the window's duplicate check finds a repeated entry.
    /// </summary>
    public class FerramentaEUsuario
    {
        public string Ferramenta { get; set; }
        public string UserName { get; set; }

        public override bool Equals(object obj) =>
            obj is FerramentaEUsuario outro && outro.Ferramenta == Ferramenta && outro.UserName == UserName;

        public override int GetHashCode() => (Ferramenta + "\n" + UserName).GetHashCode();
    }
}
