using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A search term recorded on the device, with its address, its URL and an optional location.
/// </summary>
public class ItensPesquisados
{


    /// <summary>
    /// Id interno
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// Data e Hora de Acesso
    /// </summary>
    public DateTime? Data { get; set; }

    /// <summary>
    /// Valor da Pesquisa
    /// </summary>
    public string Valor { get; set; }

    /// <summary>
    /// Endereco
    /// </summary>
    public string Endereco { get; set; }

    /// <summary>
    /// Origem da informação
    /// </summary>
    public string URL { get; set; }

    /// <summary>
    /// Origem da informação
    /// </summary>
    public string Origem { get; set; }
    /// <summary>
    /// Coordinates as text. They may be empty when the search has no location.
    /// </summary>
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public string ArquivoOrigem { get; set; }
}
