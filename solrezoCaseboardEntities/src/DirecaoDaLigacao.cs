/*
 * Link direction with fixed values: none 0, source to target 1, reverse 2, both 3.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum DirecaoDaLigacao : int
    {
        SemDirecao = 0,
        OrigemParaDestino = 1,
        DestinoParaOrigem = 2,
        Bidirecional = 3
    }
}
