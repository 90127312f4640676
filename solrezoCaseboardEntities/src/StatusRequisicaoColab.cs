/*
 * A Colab request is either open (0) or finished (1).
 */
namespace _solrezo.Caseboard.Entities
{
    public enum StatusRequisicaoColab
    {
        Aberta,
        Finalizada
    }
}
