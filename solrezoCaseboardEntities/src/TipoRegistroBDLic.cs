using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoRegistroBDLic
    {
        /// <summary>
        /// Two-letter codes keep the meanings given on each line; io and ca carry the same note.
        /// </summary>
        io, // identificador do caso
        ca, // identificador do caso
        po, // pessoa envolviemnto pessoa
        gl, // licença
        om, // pessoa envolviemnto pessoas, envolvimento caso
        ne, // envenovimento caso
        ld, // logs
        ps, // palavras
        pa, // parametros
        pf  // padrões temporais
    }
}
