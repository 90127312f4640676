/*
 * Holds a label paired with a file, with no behavior of its own.
 */
using System.IO;

namespace _solrezo.Caseboard.UI.Analise;

public class IdentificacaoDeObjetos_EA
{
    public string Label { get; set; }
    public FileInfo Arquivo { get; set; }
}
