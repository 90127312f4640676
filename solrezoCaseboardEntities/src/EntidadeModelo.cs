/*
 * Extends ObjetoModelo with an entity definition's three event-box labels, highlight and
 * simplified shape names, and two icon lists that start empty.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class EntidadeModelo : ObjetoModelo
{
    public String EtiquetaSuperiorCaixaDeEvento { get; set; }
    public String EtiquetaCentralCaixaDeEvento { get; set; }
    public String EtiquetaInferiorCaixaDeEvento { get; set; }
    public String FormaDestaque { get; set; }
    public String FormaSimplificada { get; set; }
    public List<String> Icones { get; set; } = new List<String>();
    public List<String> IconesExternos { get; set; } = new List<String>();
}
