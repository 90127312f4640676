/*
 * Describes an icon by a path or resource name and its kind, derives a lookup key from it, and
 * resolves a localized display name from that key through Lang.Icons.
 */
using System;
using System.IO;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities;

public class Icone
{
    public String Nome { get { return this.GetNome(); } }

    /// <summary>
    /// A key ending in _2D.png is looked up under its _3D name, so both variants share one label.
    /// </summary>
    private string GetNome()
    {
        if (this.Key.EndsWith("_2D.png")) 
        {
            String chaveSemantica = this.Key.Replace("_2D", "_3D");
            return Lang.Icons(chaveSemantica);
        }
        return Lang.Icons(this.Key);
    }

    /// <summary>
    /// Files use only the file name; resource names ending in _Mono or _Line map to a _3D.png key,
    /// e.g. Pessoa_Mono gives Pessoa_3D.png; other kinds give an empty string.
    /// </summary>
    public string Key
    {
        get
        {
            switch (TipoIcone)
            {
                case TipoIcone.Arquivo:
                    return System.IO.Path.GetFileName(this.Caminho);
                case TipoIcone.Recurso:
                    if (this.Caminho.EndsWith("_Mono"))
                        return this.Caminho.Replace("_Mono", "_3D.png");
                    if (this.Caminho.EndsWith("_Line"))
                        return this.Caminho.Replace("_Line", "_3D.png");
                    return this.Caminho;
                default:
                    return "";
            }
        }
    }

    public String Caminho { get; set; }
    public TipoIcone TipoIcone { get; set; }
}
