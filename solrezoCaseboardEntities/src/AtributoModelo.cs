/*
 * Describes one attribute of a model object: its names, data type, size, mask, flags and defaults.
 * The Boolean flags Visivel, Discriminador, Obrigatorio and Indexado each have an
 * underscore-prefixed companion that turns the flag into a localized yes or no label through
 * Lang.Label. GetTipo maps the TipoDeDado to the .NET type used for the attribute's values.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class AtributoModelo
{
    private string _nome;

    /// <summary>
    /// Read-only from outside; SetNome is the only way to assign it.
    /// </summary>
    public String Nome
    {
        get
        {
            return _nome;
        }

    }

    public String NomeExibicao { get; set; }
    public String NomeAtributoBanco { get; set; }
    public TipoDeDado Tipo { get; set; }
    public Int32 Tamanho { get; set; }
    public String Mascara { get; set; }
    public String Descricao { get; set; }
    public Boolean Visivel { get; set; }
    /// <summary>
    /// Recomputed on every read, so it follows Visivel and the current language; the three
    /// companions below work the same way.
    /// </summary>
    public String _visivel
    {
        get
        {
            if (!Visivel)
                return Lang.Label("Nao");
            return Lang.Label("Sim");
        }
    }
    public Boolean Discriminador { get; set; }
    public String _discriminador
    {
        get
        {
            if (!Discriminador)
                return Lang.Label("Nao");
            return Lang.Label("Sim");
        }
    }
    public Boolean Obrigatorio { get; set; }
    public String _obrigatorio
    {
        get
        {
            if (!Obrigatorio)
                return Lang.Label("Nao");
            return Lang.Label("Sim");
        }
    }
    public Boolean Indexado { get; set; }
    public String _indexado
    {
        get
        {
            if (!Indexado)
                return Lang.Label("Nao");
            return Lang.Label("Sim");
        }
    }
    public String ListaDeSelecao { get; set; }
    public String ValorPadrao { get; set; }
    public Boolean ImagemExibicao { get; set; }
    public String TipoSemantico { get; set; }
    public Boolean AlteracaoPendente { get; set; }
    public Boolean Padrao { get; set; }
    /// <summary>
    /// Starts true, so a new attribute is editable unless a caller clears it.
    /// </summary>
    public bool Editavel { get; set; } = true;

    public void SetNome(String nome)
    {
        _nome = nome;
    }

    /// <summary>
    /// Several data types share one .NET type: Data, Hora and DataHora all yield DateTime, and
    /// NumeroDecimal and Valor both yield Decimal.
    /// </summary>
    public Type GetTipo()
    {
        switch (this.Tipo)
        {
            case TipoDeDado.Texto:
            case TipoDeDado.Memorando:
            case TipoDeDado.Pasta:
                return typeof(String);
            case TipoDeDado.Data:
            case TipoDeDado.Hora:
            case TipoDeDado.DataHora:
                return typeof(DateTime);
            case TipoDeDado.NumeroDecimal:
            case TipoDeDado.Valor:
                return typeof(Decimal);
            case TipoDeDado.NumeroInteiro:
                return typeof(Int32);
            case TipoDeDado.NumeroLongo:
                return typeof(Int64);
            case TipoDeDado.SimNao:
                return typeof(Boolean);
            case TipoDeDado.Arquivo:
                return typeof(Arquivo);
            case TipoDeDado.FotoIdentificacao:
                return typeof(FotoFace);
            case TipoDeDado.Lista:
                return typeof(Lista);
            // Any TipoDeDado value not listed above falls back to String.
            default:
                return typeof(String);
        }
    }

    /// <summary>
    /// Declared inside AtributoModelo, so it is a separate type from the namespace-level
    /// EntidadeModelo even though the members match.
    /// </summary>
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
}
