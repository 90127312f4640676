namespace _solrezo.Caseboard.Entities;

/// <summary>
/// One SMS row for a grid. Every value except Id is kept as source text.
/// </summary>
public class smsGrid
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Dta/Hora da mensagem
    /// </summary>
    public string Timestamp { get; set; }

    /// <summary>
    /// Tipo da mensagem, enviada ou recebida
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Telefone do contato
    /// </summary>
    public string Number { get; set; }

    /// <summary>
    /// Nome do contato
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Corpo da mensagem
    /// </summary>
    public string Body { get; set; }

    /// <summary>
    /// Caminho da origem
    /// </summary>
    public string Source { get; set; }
}
