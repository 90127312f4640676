using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A file found by the explorer, with its location, dates, GPS and metadata.
/// </summary>
public class ArquivosExplorador
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// The device name or identifier the file belongs to.
    /// </summary>
    public string Dispositivo { get; set; }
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
    /// Caminho no celular
    /// </summary>
    public string Caminho { get; set; }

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
    /// Caminho do thumbnail
    /// </summary>
    public string CaminhoThumb { get; set; }

    /// <summary>
    /// Hash of the file contents.
    /// </summary>
    public string Hash { get; set; }
    /// <summary>
    /// Metadata as a Newtonsoft JObject, so its keys are whatever the metadata reader produced.
    /// </summary>
    public JObject Metadados { get; set; }
}
