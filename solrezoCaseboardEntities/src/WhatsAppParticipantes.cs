namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A WhatsApp participant with a profile photo and an admin flag.
/// </summary>
public class WhatsAppParticipantes
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Numero do contato no WhatsApp
    /// </summary>
    public string WhatsAppID { get; set; }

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

    /// <summary>
    /// Indica se o contato é administrador
    /// </summary>
    public bool Administrador { get; set; }
}
