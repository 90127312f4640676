namespace _solrezo.Caseboard.Entities;

/// <summary>
/// One phone number of a contact, kept both as read and in its formatted form.
/// </summary>
public class ContatoTelefones
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Tipo de telefone Celular/ Trabalho/ Outro
    /// </summary>
    public string Tipo { get; set; }

    /// <summary>
    /// Número de telefone original
    /// </summary>
    public string NumeroOriginal { get; set; }

    /// <summary>
    /// Telefone formatado
    /// </summary>
    public string Numero { get; set; }

    /// <summary>
    /// Fonte de onde veio a informação
    /// </summary>
    public string Origem { get; set; }

    /// <summary>
    /// Caminho de onde veio a informação
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
