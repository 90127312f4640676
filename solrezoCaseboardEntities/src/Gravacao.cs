namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An audio recording row. The duration and the date are display text.
/// </summary>
public class Gravacao
{
    /// <summary>
    /// Id interno para o Grid
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Titulo da gravação
    /// </summary>
    public string Titulo { get; set; }


    /// <summary>
    /// caminho do arquivo
    /// </summary>
    public string Arquivo { get; set; }


    /// <summary>
    /// Duração da gravação
    /// </summary>
    public string Duracao { get; set; }

    /// <summary>
    /// Data da gravação
    /// </summary>
    public string Data { get; set; }
}
