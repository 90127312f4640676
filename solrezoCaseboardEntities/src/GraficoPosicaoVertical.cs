/*
 * Vertical chart placement, inside or outside at top or bottom, or hidden.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoPosicaoVertical
    {
        AcimaInterno,
        AcimaExterno,
        AbaixoInterno,
        AbaixoExterno,
        Oculto
    }
}
