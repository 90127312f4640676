using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// The dates of a native (contacts2.db) contact, looked up for a contact read from another app.
/// </summary>
public class ContatoDatas
{
    /// <summary>
    /// Último contato
    /// </summary>
    public DateTime? UltContato { get; set; }

    /// <summary>
    /// Última atualização
    /// </summary>
    public DateTime? UltAtualizacao { get; set; }
}
