/*
 * Links one file found in a hash comparison to the Dispositivo it belongs to and its file-type
 * category.
 */
using System.IO;

namespace _solrezo.Caseboard.Entities;

public class ResultadoHashComparacao
{
    public Dispositivo Dispositivo { get; set; }
    public TiposArquivosExploradorCelulares Tipo { get; set; }
    public FileInfo Arquivo { get; set; }
    
}
