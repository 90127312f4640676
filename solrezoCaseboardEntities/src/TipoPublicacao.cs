/*
 * Post kinds: image, video, reel, story or highlight, numbered from zero.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoPublicacao : int
    {
        Imagem,
        Video,
        Reels,
        Story,
        Destaque
    }
}
