/*
 * Describes default items as a named tree of providers, each with entities and links whose
 * attributes carry a type name, size, hint and required and read-only flags; link endpoints are
 * lists of EntidadeAB names. None of the lists is initialized, so each stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class ModeloItensPadrao
{
    public String Nome { get; set; }
    public List<ProvedoresItemPadrao> Provedores { get; set; }
}

public class ProvedoresItemPadrao
{
    public String Nome { get; set; }
    public List<EntidadeItemPadrao> Entidades { get; set; }
    public List<LigacaoItemPadrao> Ligacoes { get; set; }
}
public class EntidadeItemPadrao
{
    public String Nome { get; set; }
    public String Icone { get; set; }
    public List<AtributoItemPadrao> Atributos { get; set; }
}
public class LigacaoItemPadrao
{
    public String Nome { get; set; }
    public List<AtributoItemPadrao> Atributos { get; set; }
    public List<EntidadeAB> EntidadeA { get; set; }
    public List<EntidadeAB> EntidadeB { get; set; }
}
public class AtributoItemPadrao
{
    public String Nome { get; set; }
    public String Tipo { get; set; }
    public Int32 Tamanho { get; set; }
    public String Dica { get; set; }
    public Boolean Obrigatorio { get; set; }
    public Boolean SomenteLeitura { get; set; }
}
public class EntidadeAB
{
    public String Nome { get; set; }
}
