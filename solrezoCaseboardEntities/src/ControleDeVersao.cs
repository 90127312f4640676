/*
 * Carries a version number and an ID, with type, action and new value as strings.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class ControleDeVersao
{
    public Int32 Versao { get; set; }
    public Int32 ID { get; set; }
    public String Tipo { get; set; }
    public String Acao { get; set; }
    public String NovoValor { get; set; }
}
