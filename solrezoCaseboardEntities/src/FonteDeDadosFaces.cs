/*
 * Where face data comes from: a database, a folder, video or search.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum FonteDeDadosFaces : int
    {
        BancoDeDados,
        Pasta,
        Video,
        Pesquisa
    }
}
