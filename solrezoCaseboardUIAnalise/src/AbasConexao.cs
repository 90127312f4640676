/*
 * Enumerates four connection tabs, numbered 0 to 3 in declaration order.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum AbasConexao
    {
        Caseboard,
        Licenca,
        Simba,
        Sittel
    }
}
