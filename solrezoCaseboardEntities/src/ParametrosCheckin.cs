/*
 * Check-in settings: one option plus segmentation and set lists, both starting empty.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class ParametrosCheckin
{
    public OpcoesCheckin OpcaoCheckin { get; set; }
    public List<Segmentacao> Segmentacoes { get; set; } = new List<Segmentacao>();
    public List<Conjunto> Conjuntos { get; set; } = new List<Conjunto>();
}
