/*
 * Carries the filter criteria chosen for a file listing: optional creation and modification date
 * ranges, lower and upper size bounds, and one flag per file category. All values come in through
 * the constructor, whose optional parameters default to no dates, zero sizes and every category
 * off.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class FiltrosSelecionadosEA
    {
        public DateTime? DataCriacaoInicial { get; set; } = null;
        public DateTime? DataCriacaoFinal { get; set; } = null;
        public DateTime? DataModificacaoInicial { get; set; } = null;
        public DateTime? DataModificacaoFinal { get; set; } = null;
        /// <summary>
        /// Nullable, but the constructor always stores a number here, 0 when omitted, so only a
        /// later assignment can make it null.
        /// </summary>
        public long? TamanhoMaiorQue { get; set; }
        public long? TamanhoMenorQue { get; set; }
        public bool Imagens { get; set; } = false;
        public bool Videos { get; set; } = false;
        public bool Audios { get; set; } = false;
        public bool BancoDeDados { get; set; } = false;
        public bool Documentos { get; set; } = false;
        public bool Programas { get; set; } = false;
        public bool Outros { get; set; } = false;

        public FiltrosSelecionadosEA(DateTime? dataCriacaoInicial = null, DateTime? dataCriacaoFinal = null,
                                   DateTime? dataModificacaoInicial = null, DateTime? dataModificacaoFinal = null,
                                   long tamanhoMaiorQue = 0, long tamanhoMenorQue = 0,
                                   bool imagens = false, bool videos = false, bool audios = false,
                                   bool bancoDeDados = false, bool documentos = false, bool programas = false,
                                   bool outros = false)
        {
            DataCriacaoInicial = dataCriacaoInicial;
            DataCriacaoFinal = dataCriacaoFinal;
            DataModificacaoInicial = dataModificacaoInicial;
            DataModificacaoFinal = dataModificacaoFinal;
            // The constructor body runs after the property initializers, so these assignments
            // replace the defaults declared above.
            TamanhoMaiorQue = tamanhoMaiorQue;
            TamanhoMenorQue = tamanhoMenorQue;
            Imagens = imagens;
            Videos = videos;
            Audios = audios;
            BancoDeDados = bancoDeDados;
            Documentos = documentos;
            Programas = programas;
            Outros = outros;
        }
    }
}
