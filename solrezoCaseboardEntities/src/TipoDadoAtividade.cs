/*
 * Activity data kinds with explicit values that have gaps; stored numbers must be matched against
 * these, not against member position.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoDadoAtividade : int
    {
        Altura = 2,
        Peso = 3,
        BatimentoCardiaco = 5,
        Passos = 7,
        Distancia = 8,
        EnergiaResistencia = 9,
        EnergiaAtiva = 10,
        LancesDeEscada = 12,
        DePe = 75,
        Treino = 79
    }
}
