namespace _solrezo.Caseboard.Entities;


/// <summary>
/// An audio file listed for display in a grid. Dates and size are display strings.
/// </summary>
public class AudioGrid
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome do arquivo
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Caminho do arquivo
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// Data de criação do arquivo
    /// </summary>
    public string Criado { get; set; }

    /// <summary>
    /// Data de alteração do arquivo
    /// </summary>
    public string Alterado { get; set; }

    /// <summary>
    /// Tamanho do arquivo
    /// </summary>
    public string Tamanho { get; set; }

    /// <summary>
    /// Extensão do arquivo
    /// </summary>
    public string Formato { get; set; }
}
