/*
 * Extends ObjetoModelo with a link definition's default style, thickness and direction, lists of
 * entity names for each end, and flags for how its hash and discriminators are handled.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class LigacaoModelo : ObjetoModelo
{
    public String EstiloPadrao { get; set; }
    public Int32 EspessuraPadrao { get; set; }
    public String DirecaoPadrao { get; set; }
    public List<String> EntidadesDe { get; set; } = new List<String>();
    public List<String> EntidadesPara { get; set; } = new List<String>();
    public Int32 idTabelaIbase { get; set; }
    public Boolean HashSomenteDasEntidades { get; set; }
    public Boolean ValidaDiscriminadoresSomentePelasEntidades { get; set; }
}
