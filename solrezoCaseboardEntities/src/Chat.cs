using System;
using System.Collections.Generic;
using System.Globalization;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A chat from any source, with display strings derived from the first and last message dates.
/// </summary>
public class Chat
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Id do chat
    /// </summary>
    public string Identificador { get; set; }

    /// <summary>
    /// Nome do chat
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Participants as a single string. ListaParticipantes holds the same participants as objects.
    /// </summary>
    public string Participantes { get; set; }

    /// <summary>
    /// Datra/Hora da primeira mensagem
    /// </summary>
    public DateTime? DataPrimeiraMensagem { get; set; }

    /// <summary>
    /// Empty string, not null, when there is no date, so the bound cell shows blank. Otherwise
    /// formatted with the culture's "G" pattern.
    /// </summary>
    public string _dataPrimeiraMensagem => DataPrimeiraMensagem == null ? "" : DataPrimeiraMensagem.Value.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Data/Hora da última mensagem
    /// </summary>
    public DateTime? DataUltimaMensagem { get; set; }
    /// <summary>
    /// Same rule as the first-message date: empty when null, otherwise "G" in the current culture.
    /// </summary>
    public string _dataUltimaMensagem => DataUltimaMensagem == null ? "" : DataUltimaMensagem.Value.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Quantidade de participantes
    /// </summary>
    public int QuantidadeParticipantes { get; set; }

    /// <summary>
    /// Quantidade de mensagens
    /// </summary>
    public int QuantidadeMensagens { get; set; }

    /// <summary>
    /// Indica se é grupo
    /// </summary>
    public bool Grupo { get; set; }

    /// <summary>
    /// The session number on the device the chat belongs to.
    /// </summary>
    public int Sessao { get; set; }

    /// <summary>
    /// Caminho da imagem do grupo
    /// </summary>
    public string Imagem { get; set; }

    /// <summary>
    /// All lists start empty, so callers can add to them without a null check.
    /// </summary>
    public List<ContatoExplorador> ListaParticipantes { get; set; } = new();
    public List<ContatoExplorador> Administradores { get; set; } = new();
    public List<ChatMensagens> ListaMensagens { get; set; } = new();
    public string Origem { get; set; }
    public string ArquivoOrigem { get; set; }
}
