using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An Instagram conversation with its contact, its date range and its messages.
/// </summary>
public class InstagramConversas
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Id do contato - NÃO TEM CAMINHO
    /// </summary>
    public string IdContato { get; set; }

    /// <summary>
    /// Telefone do contato
    /// </summary>
    public string FoneContato { get; set; }

    /// <summary>
    /// Nome do Contato
    /// </summary>
    public string NomeContato { get; set; }

    /// <summary>
    /// Data da primeira mensagem
    /// </summary>
    public DateTime? DataPrimMensagem { get; set; }

    /// <summary>
    ///  Data da última mensagem
    /// </summary>
    public DateTime? DataUltMensagem { get; set; }

    /// <summary>
    /// Quantidade de mensagens
    /// </summary>
    public int QuantidadeMensagens { get; set; }

    /// <summary>
    /// Caminho da origem da extração
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Reuses ChatMensagens. It has no initializer, so it is null until assigned.
    /// </summary>
    public List<ChatMensagens> Mensagens { get; set; }
}
