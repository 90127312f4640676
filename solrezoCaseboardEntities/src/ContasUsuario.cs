using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A saved user account with its captured password and the service it belongs to.
/// </summary>
public class ContasUsuario
{
    /// <summary>
    /// Id do registro na base
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome de usuário/ email
    /// </summary>
    public string Usuario { get; set; }

    /// <summary>
    /// Senha capturada
    /// </summary>
    public string Senha { get; set; }

    /// <summary>
    /// Descrição da conta
    /// </summary>
    public string Descricao { get; set; }

    /// <summary>
    /// Servico a qual a conta pertence
    /// </summary>
    public string TipoServico { get; set; }

    /// <summary>
    /// Data de modificação
    /// </summary>
    public DateTime? Data { get; set; }

    /// <summary>
    /// Caminho de origem do processamento
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// The file on the device the account was read from.
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
