using System;
using System.Globalization;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A file row for the explorer grid. Display strings are derived from the typed dates.
/// </summary>
public class GridExplorador
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome do arquivo
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Caminho 
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// tamanho do arquivo
    /// </summary>
    public string Tamanho { get; set; }

    /// <summary>
    /// Extenção do arquivo
    /// </summary>
    public string Extensao { get; set; }

    /// <summary>
    /// Data de criação
    /// </summary>
    public DateTime DataCriacao { get; set; }
    /// <summary>
    /// Formatted at each read with the "G" pattern of the current culture, for example "31/12/2023
    /// 14:05:00" under pt-BR.
    /// </summary>
    public string CriadoEm => DataCriacao.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Data da Alteração
    /// </summary>
    public DateTime? DataAlteracao { get; set; }

    /// <summary>
    /// Null when there is no modification date, so the cell stays empty.
    /// </summary>
    public string ModificadoEm => DataAlteracao == null ? null : DataAlteracao.Value.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Tipo de Arquivo
    /// </summary>
    
    public string Tipo { get; set; }

}
