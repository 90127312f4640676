namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// String checks that the file explorer's windows call as extension methods.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string valor) => string.IsNullOrWhiteSpace(valor);
    }
}
