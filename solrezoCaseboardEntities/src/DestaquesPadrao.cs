/*
 * Standard highlight shapes; Nenhum comes first, so its value 0 is the default.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum DestaquesPadrao
    {
        Nenhum,
        Alvo,
        Brasao,
        Circulo,
        Engrenagem,
        Escudo,
        Estrela,
        Poligono,
        Quadrado,
        Triangulo
    }
}
