using System;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// An iPhone note with its creation and modification dates, its title, its body and its summary.
/// </summary>
public class IphoneNotas
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Data de criação
    /// </summary>
    public DateTime DataCriacao { get; set; }

    /// <summary>
    /// Data da modificação
    /// </summary>
    public DateTime DataModificacao { get; set; }

    /// <summary>
    /// Titulo da nota
    /// </summary>
    public string Titulo { get; set; }

    /// <summary>
    /// Corpo da nota
    /// </summary>
    public string Corpo { get; set; }

    /// <summary>
    /// Resumo
    /// </summary>
    public string Sumario { get; set; }

    /// <summary>
    /// Caminho de origem 
    /// </summary>
    public string Origem { get; set; }
}
