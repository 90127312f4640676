using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An SMS message. Direction and read state are text rather than bools.
/// </summary>
public class SMSMensagens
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
    /// Data da mensagem
    /// </summary>
    public DateTime? DataMensagem { get; set; }

    /// <summary>
    /// Enviada ou Recebida 
    /// </summary>
    public string EnviadaRecebida { get; set; }

    /// <summary>
    /// Corpo da mensagem
    /// </summary>
    public string TextoMensagem { get; set; }

    /// <summary>
    /// Identifica se a mensagem foi lida ou não
    /// </summary>
    public string MensagemLida { get; set; }

    /// <summary>
    /// Contato do Countato Explorador
    /// </summary>
    public ContatoExplorador Contato { get; set; }

    /// <summary>
    /// Origem do Processamento
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Arquivo de origem processamento
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
