using System;
using System.Globalization;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A GPS location with a display string derived from its nullable date.
/// </summary>
public class GpsLocations
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome da localidade
    /// </summary>
    public string Descricao { get; set; }

    /// <summary>
    /// Data da informação
    /// </summary>
    public DateTime? Data { get; set; }
    /// <summary>
    /// Empty when there is no date, otherwise the current culture's "G" pattern, for example
    /// "31/12/2023 14:05:00".
    /// </summary>
    public string _data => Data == null ? string.Empty : Data.Value.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Altitude
    /// </summary>
    public string Altitude { get; set; }

    /// <summary>
    /// Latitude
    /// </summary>
    public string Latitude { get; set; }

    /// <summary>
    /// Longitude
    /// </summary>
    public string Longitude { get; set; }

    /// <summary>
    /// Driver que gerou
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Arquivo de origem
    /// </summary>        
    public string ArquivoOrigem { get; set; }

    /// <summary>
    /// "Hidden" leaves the point out of the filtered GPS export (EnviarDados)
    /// </summary>
    public string Visibility { get; set; }
}
