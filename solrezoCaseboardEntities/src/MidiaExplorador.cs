/*
 * Media kinds in an explorer: Imagem is 0, Video is 1.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum MidiaExplorador : int
    {
        Imagem,
        Video
    }
}
