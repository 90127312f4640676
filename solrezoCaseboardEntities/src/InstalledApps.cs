namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An installed application, identified by its package name.
/// </summary>
public class InstalledApps
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Package Name
    /// </summary>
    public string Identificador { get; set; }

    /// <summary>
    /// Data Instalacao
    /// </summary>
    public string Instalacao { get; set; }
}
