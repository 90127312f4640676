/*
 * Base for entity and link definitions, holding names, table name, default label, semantic type,
 * color and the attribute list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities;

public class ObjetoModelo
{
    private string _nome;

    /// <summary>
    /// Read-only; assign through SetNome.
    /// </summary>
    public String Nome
    {
        get
        {
            return _nome;
        }

    }

    public String NomeExibicao { get; set; }
    public String NomeTabelaBanco { get; set; }
    public String EtiquetaPadrao { get; set; }
    public String TipoSemantico { get; set; }
    public String CorPadrao { get; set; }
    public Boolean AlteracaoPendente { get; set; }
    public List<AtributoModelo> Atributos { get; set; } = new List<AtributoModelo>();

    /// <summary>
    /// Builds a new filtered list on each read, in Atributos order; Objeto checks the same
    /// Discriminador flag to decide whether a link's hash takes in its endpoints.
    /// </summary>
    public List<AtributoModelo> AtributosDiscriminadores
    {
        get
        {
            return Atributos.Where(atr => atr.Discriminador).ToList();
        }
    }

    public Int32 VersaoUltimaAtualizacaoDiscriminadores { get; set; }

    public void SetNome(String nome)
    {
        _nome = nome;
    }
}
