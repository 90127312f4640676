/*
 * Names a chart's border zones: move handle, four corners, four sides, maximise, or none.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoTipoBorda
    {
        Movimentacao,
        SuperiorEsquerda,
        SuperiorDireita,
        InferiorEsquerda,
        InferiorDireita,
        Superior,
        Inferior,
        Direita,
        Esquerda,
        Maximizar,
        Nenhuma
    }
}
