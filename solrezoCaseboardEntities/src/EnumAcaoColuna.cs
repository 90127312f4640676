/*
 * Defines the column transformation actions and the option sets some of them take (capitalisation,
 * padding side, trim side and truncation direction), plus the row change a database write
 * performs. Every column option enum keeps Nenhum at 0 as its default value.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum AcaoColuna : int
    {
        /// <summary>
        /// Actions are numbered without gaps from 0 to 20.
        /// </summary>
        Nenhum = 0,
        AdicionarPrefixo = 1,
        AdicionarSufixo = 2,
        AlterarMaiusculaMinuscula = 3,
        SubstituirTexto = 4,
        SubstituirTextoArquivo = 5,
        SubstituirVazios = 6,
        SuprimirCaracteresDuplicados = 7,
        RemoverPrefixo = 8,
        RemoverSufixo = 9,
        RemoverPrefixoTamanhoFixo = 10,
        RemoverSufixoTamanhoFixo = 11,
        Truncar = 12,
        Completar = 13,
        AplicarTrim = 14,
        AplicarMascara = 15,
        DuplicarColuna = 16,
        DividirColuna = 17,
        UnirColunas = 18,
        ExcluirColuna = 19,
        ConverterParaGrauDecimal = 20
    };

    [Serializable]
    public enum AcaoColunaCapitalizar : int
    {
        Nenhum = 0,
        Maiusculas = 1,
        Minusculas = 2,
        PrimeiraMaiusculaPalavras = 3,
        PrimeiraMaiusculaTexto = 4
    };

    [Serializable]
    public enum AcaoColunaCompletar : int
    {
        Nenhum = 0,
        Esquerda = 1,
        Direita = 2
    };

    [Serializable]
    public enum AcaoColunaTrim : int
    {
        Nenhum = 0,
        Esquerda = 1,
        Direita = 2,
        Ambos = 3
    };

    [Serializable]
    public enum AcaoColunaTruncar : int
    {
        Nenhum = 0,
        DireitaParaEsquerda = 1,
        EsquerdaParaDireita = 2
    };

    /// <summary>
    /// Implicit values, unlike the enums above: None 0, Inserir 1, Deletar 2, Atualizar 3.
    /// </summary>
    [Serializable]
    public enum AcaoNoBanco : int
    {
        None,
        Inserir,
        Deletar,
        Atualizar
    };
}
