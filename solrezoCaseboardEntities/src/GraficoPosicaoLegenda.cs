/*
 * Chart legend placements: four sides, floating, and the four corners.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoPosicaoLegenda
    {
        Acima,
        Abaixo,
        Direita,
        Esquerda,
        Flutuante,
        EsquerdaInferior,
        DireitaInferior,
        DireitaSuperior,
        EsquerdaSuperior
    }
}
