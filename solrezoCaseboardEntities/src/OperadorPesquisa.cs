/*
 * Search comparison operators with implicit values, so ComecaCom is 0 and ComparacaoSemantica, the
 * last, is 16.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum OperadorPesquisa : int
    {
        ComecaCom,
        Contem,
        DiferenteDe,
        Entre,
        EstaNaLista,
        EstaVazio,
        IgualA,
        MaiorQue,
        MenorQue,
        MaiorOuIgualA,
        MenorOuIgualA,
        NaoComecaCom,
        NaoContem,
        NaoEstaVazio,
        NaoTerminaCom,
        TerminaCom,
        ComparacaoSemantica
    }
}
