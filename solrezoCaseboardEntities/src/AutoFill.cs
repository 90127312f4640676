using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A captured autofill entry, made of a key, its value and when it was captured.
/// </summary>
public class AutoFill
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Data da captura
    /// </summary>
    public DateTime? Data { get; set; }

    /// <summary>
    ///  Chave
    /// </summary>
    public string Chave { get; set; }

    /// <summary>
    /// Valor capturado
    /// </summary>
    public string Valor { get; set; }

    /// <summary>
    /// The source the entry came from.
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// The file on the device the entry was read from.
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
