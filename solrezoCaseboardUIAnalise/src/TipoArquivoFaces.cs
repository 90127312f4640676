/*
 * Face file types: image or video.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoArquivoFaces
    {
        Imagem,
        Video,
    }
}
