using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A browser or app cookie with its creation, expiry and last-access dates.
/// </summary>
public class CookiesGrid
{
    /// <summary>
    /// Id Interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Data da Criacao
    /// </summary>
    public DateTime? DataCriacao { get; set; }

    /// <summary>
    /// Nome
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Valor do Cookie
    /// </summary>
    public string Valor { get; set; }

    /// <summary>
    ///  Dominio
    /// </summary>
    public string Dominio { get; set; }

    /// <summary>
    /// Data de Expiração
    /// </summary>
    public DateTime? DataExpiracao { get; set; }

    /// <summary>
    /// Data do último acesso
    /// </summary>
    public DateTime? DataUltimoAcesso { get; set; }

    /// <summary>
    /// Aplicacao
    /// </summary>
    public string Aplicacao { get; set; }

    /// <summary>
    /// Caminho de origem dos dados
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Caminho do arquivo do celular    
    /// </summary>
    public string ArquivoOrigem { get; set; }

}
