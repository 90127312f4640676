using System;

namespace _solrezo.Caseboard.Entities;
/// <summary>
/// A browsing-history entry with a nullable access date.
/// </summary>
public class HistoricoWeb
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Titulo da página
    /// </summary>
    public string Titulo { get; set; }

    /// <summary>
    /// URL acessada
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Data do acesso
    /// </summary>
    public DateTime? Data { get; set; }

    /// <summary>
    /// The source that produced the entry.
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// The file on the device the entry was read from.
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
