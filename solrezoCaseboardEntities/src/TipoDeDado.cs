/*
 * Field data types with fixed values 0 to 20, from text and numbers through files, lists, links,
 * identifiers and coordinates; the explicit numbers mean reordering members changes no value.
 */
using System;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoDeDado : int
    {
        Texto = 0,
        Memorando = 1,
        Data = 2,
        Hora = 3,
        DataHora = 4,
        NumeroDecimal = 5,
        NumeroInteiro = 6,
        NumeroLongo = 7,
        Valor = 8,
        SimNao = 9,
        Arquivo = 10,
        FotoIdentificacao = 11,
        Lista = 12,
        ListaPadrao = 13,
        Hiperlink = 14,
        Binario = 15,
        Pasta = 16,
        Identificador = 17,
        Digital = 18,
        Latitude = 19,
        Longitude = 20
    }
}
