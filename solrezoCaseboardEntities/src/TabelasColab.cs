/*
 * Colab table names as members; ToString gives the name, the implicit value its position.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TabelasColab : int
    {
        cbanexos,
        cbcolaboradores,
        cbleitura,
        cbparceiros,
        cbrequisicoes,
        cbrespostas,
        cbrelacaorequisicoes,
        cbusuarios
    }
}
