/*
 * Horizontal placement on a chart: left is 0, right is 1.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoPosicaoHorizontal
    {
        Esquerda,
        Direita
    }
}
