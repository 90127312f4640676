/*
 * Records an integer status for an operation, with a timestamp and the changing user's ID.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class StatusOperacoes
{
    public int ID { get; set; }
    public int OperacaoID { get; set; }
    public int Status { get; set; }
    public DateTime DataHora { get; set; }
    public int UsuarioIdAlteracao { get; set; }
}
