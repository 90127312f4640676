using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A Messenger message. In group chats the ContatoMessenger fields identify the sender.
/// </summary>
public class MessengerMensagens
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Usado em grupo para indicar o contato
    /// </summary>
    public string ContatoMessengerId { get; set; }

    /// <summary>
    /// Usado em grupo para indicar o nome do contato
    /// </summary>
    public string ContatoMessengerNome { get; set; }

    /// <summary>
    /// Nome do Contato
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Data da mensagem
    /// </summary>       
    public DateTime? DataMensagem { get; set; }

    /// <summary>
    /// Tipo da mensagem - Enviada/ Recebida
    /// </summary>
    public string Tipo { get; set; }

    /// <summary>
    /// Conteudo da Mensagem
    /// </summary>
    public string Texto { get; set; }

    /// <summary>
    /// Url da mensagem 
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Caminho da midia
    /// </summary>
    public string Midia { get; set; }

    /// <summary>
    /// Mostra se a msg foi enviada ou recebida
    /// </summary>
    public bool Enviada { get; set; }

    /// <summary>
    /// Indica se a mensagem foi enviada ou recebida, usando em escolhas
    /// </summary>
    public string IsFromMe { get; set; }

    /// <summary>
    /// Campo interno
    /// </summary>
    public string Card { get; set; }

    /// <summary>
    /// The thumbnail as text and as raw bytes. byteThumb is null when no bytes were loaded.
    /// </summary>
    public string Thumb { get; set; }
    public string key { get; set; }
    public byte[] byteThumb { get; set; }

}
