/*
 * Vertical watermark position on a chart: top, centre or bottom.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoPosicaoMarcaDaguaVertical
    {
        Acima,
        Centro,
        Abaixo
    }
}
