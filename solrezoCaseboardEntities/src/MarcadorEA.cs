/*
 * Marker with a guid, name, hex color string, creation date and image icon; the full constructor
 * sets all five, while the empty one leaves them at their defaults.
 */
using System;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities;

public class MarcadorEA
{
    public String Guid { get; set; }
    public String Nome { get; set; }
    public String HexColor { get; set; }
    public DateTime DataCriacao { get; set; }
    public ImageSource Icone { get; set; }

    public MarcadorEA(String guid, String nome, ImageSource icone, DateTime dataCriacao, String hexColor)
    {
        Guid = guid;
        Nome = nome;
        Icone = icone;
        DataCriacao = dataCriacao;
        HexColor = hexColor;
    }
    public MarcadorEA() { }
}
