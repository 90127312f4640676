/*
 * Represents an icon folder for one visual style, building its path from a base path, style key
 * and folder name, and filling a list of Icone objects from file or resource names. SetKey turns a
 * localized style label into a fixed key, and that key decides both the path and, for resource
 * icons, the suffix swapped in for _3D.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities;

public class PastaIcone
{
    public List<Icone> ListaIcones { get; set; } = new List<Icone>();

    public PastaIcone(string nomePasta, string caminhoBase)
    {
        this.Nome = Lang.Label(nomePasta);
        this.NomePasta = nomePasta;
        this.CaminhoBase = caminhoBase;
    }

    public String Nome { get; set; }
    public String NomePasta { get; set; }
    public String Key { get; private set; }

    /// <summary>
    /// Any label other than the first three, including null, maps to Linha.
    /// </summary>
    public void SetKey(string chave)
    {
        if (chave == Lang.Label("Perspectiva"))
        {
            this.Key = "Perspectiva";
        }
        else if (chave == Lang.Label("Plano"))
        {
            this.Key = "Plano";
        }
        else if (chave == Lang.Label("Monocromatico"))
        {
            this.Key = "Monocromatico";
        }
        else
        {
            this.Key = "Linha";
        }
    }

    public void SetListaIcones(List<string> icones, TipoIcone tipo = TipoIcone.Arquivo, string nomeIcone = "")
    {
        this.ListaIcones.Clear();
        foreach (var icone in icones)
        {
            // Resource names become the file name without extension with _3D swapped for the style
            // suffix, e.g. Pessoa_3D.png becomes Pessoa_Mono; Icone.Key maps it back for the name
            // lookup.
            var arquivoIcone = (tipo == TipoIcone.Arquivo) ? icone : System.IO.Path.GetFileNameWithoutExtension(icone).Replace("_3D", this.GetStringIcon()) ?? "";
            var icon = new Icone() { Caminho = arquivoIcone, TipoIcone = tipo };
            // The filter matches against the lowercased localized name, so nomeIcone matches only
            // when given in lowercase; an empty filter keeps every icon.
            if (String.IsNullOrEmpty(nomeIcone) || icon.Nome.ToLower().Contains(nomeIcone))
                this.ListaIcones.Add(icon);
        }
    }

    private string GetStringIcon()
    {
        if (this.Key == "Monocromatico")
        {
            return "_Mono";
        }
        return "_Line";
    }

    public String CaminhoPasta
    {
        get
        {
            // Plain concatenation: CaminhoBase needs its own trailing separator, and a null Key
            // before SetKey adds nothing.
            return CaminhoBase + Key + "\\" + NomePasta;
        }
    }

    public String CaminhoBase { get; set; }

}
