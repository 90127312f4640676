/*
 * Search condition kinds: on a field, a sum, a count or a set.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoCondicaoPesquisa
    {
        CondicaoCampo,
        CondicaoSoma,
        CondicaoContagem,
        CondicaoConjunto
    }
}
