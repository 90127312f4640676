/*
 * Holds one email: sender, recipient, type, subject, body, optional send and receive times, and
 * its source.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class Emails
{
    public int Id { get; set; }
    public string De { get; set; }
    public string Para { get; set; }
    public string Tipo { get; set; }
    public string Corpo { get; set; }
    public string Titulo { get; set; }
    public DateTime? DataEnvio { get; set; }
    public DateTime? DataRecebimento { get; set; }
    public string Origem { get; set; }
    public string ArquivoOrigem { get; set; }
}
