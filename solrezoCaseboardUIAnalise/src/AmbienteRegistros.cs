/*
 * Record environment filters: all, licenses only or analysis only.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum AmbienteRegistros
    {
        Todos,
        Licencas,
        Analise,
    }
}
