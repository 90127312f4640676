/*
 * Maps a system's and provider's default items onto caseboard definitions, pairing the name shown
 * in the interface with the name used in the caseboard for entities, links and their attributes.
 * Modelo looks an item up by its Provedor value. Every list starts empty, so callers can add
 * without null checks.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;
public class ItemPadrao
{
    public String Sistema { get; set; }
    public String Provedor { get; set; }
    public List<EntidadePadrao> Entidades { get; set; } = new List<EntidadePadrao>();
    public List<LigacaoPadrao> Ligacoes { get; set; } = new List<LigacaoPadrao>();
    public Boolean AlteracaoPendente { get; set; }
}
public class EntidadePadrao
{
    public String NomeNaInterface { get; set; }
    public String Icone { get; set; }
    public String NomeNoCaseboard { get; set; }
    public List<AtributoPadrao> Atributos { get; set; } = new List<AtributoPadrao>();
}

public class LigacaoPadrao
{
    public String NomeNaInterface { get; set; }
    public String NomeNoCaseboard { get; set; }
    public List<String> EntidadeA { get; set; } = new List<String>();
    public List<String> EntidadeB { get; set; } = new List<String>();
    public List<AtributoPadrao> Atributos { get; set; } = new List<AtributoPadrao>();
}

public class AtributoPadrao
{
    public String NomeNaInterface { get; set; }
    public String NomeNoCaseboard { get; set; }
}
