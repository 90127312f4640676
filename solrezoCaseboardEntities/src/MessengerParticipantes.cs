using _solrezo.UTILS;


namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A Messenger participant with a profile photo. Unlike the WhatsApp type it has no admin flag.
/// </summary>
public class MessengerParticipantes
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Numero do contato no Messenger
    /// </summary>
    public string MessengerID { get; set; }

    /// <summary>
    /// Nome do contato
    /// </summary>
    public string NomeContato { get; set; }

    /// <summary>
    /// Id da foto do perfil
    /// </summary>
    public string FotoPerfilID { get; set; }

    /// <summary>
    /// Caminho da foto do perfil
    /// </summary>
    public string FotoPerfilPath { get; set; }
}
