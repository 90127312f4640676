/*
 * Connection kinds: analysis, history, Colab or licence, numbered 0 to 3.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoConexao:int
    {
        Analise,
        Historico,
        Colab,
        Licenca
    }
}
