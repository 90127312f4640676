namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A video row for a grid. Unlike the image row it carries a thumbnail path instead of coordinates.
/// </summary>
public class VideosGrid
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// The device the video belongs to.
    /// </summary>
    public string Device { get; set; }
    /// <summary>
    /// Caminho de origem do arquivo
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Nome do arquivo
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Tamanho do arquivo
    /// </summary>
    public string Tamanho { get; set; }

    /// <summary>
    /// Caminho do arquivo
    /// </summary>
    public string ImagePath { get; set; }

    /// <summary>
    /// Extensão do arquivo
    /// </summary>
    public string Extensao { get; set; }

    /// <summary>
    /// Data de criação do arquivo
    /// </summary>
    public string Criado { get; set; }

    /// <summary>
    /// Data de alteração do arquivo
    /// </summary>
    public string Alterado { get; set; }

    /// <summary>
    /// Caminho do thumbnail
    /// </summary>
    public string thumbPath { get; set; }
}
