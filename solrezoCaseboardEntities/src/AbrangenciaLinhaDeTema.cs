/*
 * Names how far a theme line reaches, with fixed values 0 to 3.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum AbrangenciaLinhaDeTema : int
    {
        Tudo = 0,
        TudoAEsquerda = 1,
        TudoADireita = 2,
        SomenteLigacoesDiretas = 3
    }
}
