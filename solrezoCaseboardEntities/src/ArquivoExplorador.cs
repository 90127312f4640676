/*
 * Six file categories for an explorer, numbered implicitly from zero in order.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum ArquivoExplorador : int
    {
        BancoDeDados,
        Texto,
        Documento,
        Configuracao,
        Aplicativo,
        Audio
    }
}
