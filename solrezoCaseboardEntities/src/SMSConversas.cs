using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An SMS conversation whose message count always equals its list size.
/// </summary>
public class SMSConversas
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome do Contato na Conversa
    /// </summary>
    public string NomeContato { get; set; }

    /// <summary>
    /// Telefone
    /// </summary>
    public string TelefoneContato { get; set; }

    /// <summary>
    /// Data da primeira mensagem
    /// </summary>
    public DateTime? DataPrimeiraMensagem { get; set; }

    /// <summary>
    /// Data da última mensagem
    /// </summary>
    public DateTime? DataUltimaMensagem { get; set; }

    /// <summary>
    /// Quantidade de mensagens
    /// </summary>
    public int QuantidadeMensagens
    {
        // Throws if Mensagens is set to null, because the count reads the list directly.
        get { return Mensagens.Count; }
    }

    /// <summary>
    /// Mensagens da conversa
    /// </summary>
    public List<SMSMensagens> Mensagens { get; set; } = new();
    /// <summary>
    /// The matched contact. It is null when the number has no contact.
    /// </summary>
    public ContatoExplorador Contato { get; set; }

    /// <summary>
    /// Origem da Informação
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Arquivo de Origem
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
