using System;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An Instagram message. Sent or received is kept as text.
/// </summary>
public class InstagramMensagens
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Id do contato que enviou a mensagem --- não tem caminho
    /// </summary>
    public string ContatoId { get; set; }

    /// <summary>
    /// Data da mensagem
    /// </summary>
    public DateTime? DataMensagem { get; set; }

    /// <summary>
    /// Tipo Mensagem
    /// </summary>
    public string TipoMensagem { get; set; }

    /// <summary>
    /// Texto da Mensagem
    /// </summary>
    public string Mensagem { get; set; }

    /// <summary>
    /// Enviada ou Recebida
    /// </summary>
    public string EnviadaRecebida { get; set; }
}
