/*
 * Pairs one hash value with a file-type category and the files that share it.
 */
using System.Collections.Generic;
using System.IO;

namespace _solrezo.Caseboard.Entities;

public class HashComparacao
{
    public string Hash { get; set; }
    public TiposArquivosExploradorCelulares Tipo { get; set; }
    public List<FileInfo> Arquivos { get; set; }
}
