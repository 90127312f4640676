/*
 * Data holder pairing a hash and a file category with a list of files.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    public class HashComparacaoExploradorArquivos
    {
        public string Hash { get; set; }
        public Categoria Tipo { get; set; }
        public List<FileInfo> Arquivos { get; set; }
    }
}
