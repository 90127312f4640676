namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An image row for a grid. Sizes, dates and coordinates are all text.
/// </summary>
public class ImagesGrid
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// The device the image belongs to.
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
    /// Latitude do metadado
    /// </summary>
    public string Latitude { get; set; }

    /// <summary>
    /// Longitude do metadado
    /// </summary>
    public string Longitude { get; set; }

    /// <summary>
    /// Hash of the image file.
    /// </summary>
    public string Hash { get; set; }
}
