namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A calendar event row. Every value except Id is raw text, including the dates and the flags.
/// </summary>
public class CalendarGrid
{
    /// <summary>
    /// Id Interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Categoria do Evento
    /// </summary>
    public string Categoria { get; set; }

    /// <summary>
    /// Data Inicial do Evento
    /// </summary>
    public string DataIni { get; set; }

    /// <summary>
    /// Data Final do Evento
    /// </summary>
    public string DataFin { get; set; }

    /// <summary>
    /// Título do Evento
    /// </summary>
    public string Titulo { get; set; }

    /// <summary>
    /// Local do Evento
    /// </summary>
    public string Localizacao { get; set; }

    /// <summary>
    /// Descrição do Evento
    /// </summary>
    public string Descricao { get; set; }

    /// <summary>
    /// Duraçao do Evento
    /// </summary>
    public string Duracao { get; set; }

    /// <summary>
    /// Indica se é um evento para dia todo
    /// </summary>
    public string DiaTodo { get; set; }

    /// <summary>
    /// Indica se o evento possía alarme
    /// </summary>
    public string PossuiAlarme { get; set; }

    /// <summary>
    /// Quantidade de vezes que repete a data
    /// </summary>
    public string Repete { get; set; }

    /// <summary>
    /// Dias em que repete
    /// </summary>
    public string RepeteData { get; set; }
}
