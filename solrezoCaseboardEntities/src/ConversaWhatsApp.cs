using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A WhatsApp conversation with its summary counts and its participant and message lists.
/// </summary>
public class ConversaWhatsApp
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome da conversa
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Data da primeira mensagem
    /// </summary>       
    public DateTime? PrimeiraMensagem { get; set; }

    /// <summary>
    /// Data da última mensagem
    /// </summary>       
    public DateTime? UltimaMensagem { get; set; }

    /// <summary>
    /// Quantidade de participantes
    /// </summary>
    public int QuantidadeParticipantes { get; set; }

    /// <summary>
    /// Quantidade de mensagens
    /// </summary>
    public int QuantidadeMensagens { get; set; }

    /// <summary>
    /// Lista dos canais
    /// </summary>
    public string Participantes { get; set; }

    /// <summary>
    /// Caminho da origem do extrator
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Caminho do arquivo do celular
    /// </summary>
    public string ArquivoOrigem { get; set; }

    /// <summary>
    /// Id da conversa
    /// </summary>
    public string WhatsID { get; set; }

    /// <summary>
    /// Indica se é grupo
    /// </summary>
    public bool Grupo { get; set; }

    /// <summary>
    /// Número da sessão do celular
    /// </summary>
    public int Sessao { get; set; }

    /// <summary>
    /// Caminho da imagem do grupo
    /// </summary>
    public string Imagem { get; set; }

    /// <summary>
    /// Lista de participantes
    /// </summary>
    public List<WhatsAppParticipantes> ListaParticipantes { get; set; }

    /// <summary>
    /// Lista de mensagens
    /// </summary>
    public List<WhatsAppMensagens> ListaMensagens { get; set; }
}
