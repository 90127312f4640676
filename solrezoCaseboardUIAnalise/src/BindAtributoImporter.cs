/*
 * Serializable settings that tie one attribute name to a source-data column and describe how date
 * and time text in that column is laid out: whether date and time parts exist, their separators,
 * zero padding, year width, 12- or 24-hour clock and how the two parts are joined.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class BindAtributoImporter
    {
        /// <summary>
        /// A new instance has both date and time parts enabled and is not fixed text.
        /// </summary>
        public BindAtributoImporter()
        {
            PossuiData = true;
            PossuiHora = true;
            TextoFixo = false;
        }

        #region Properties

        public bool TextoFixo { get; set; }
        public string NomeAtributo { get; set; }
        public string NomeColunaFonteDeDados { get; set; }
        public string FormatoDataHora { get; set; }
        public string FormatoData { get; set; }
        public string FormatoHora { get; set; }
        public bool Padrao { get; set; }
        public bool DataHoraConfiguradaPeloUsuario { get; set; }
        public bool PossuiData { get; set; } = true;
        /// <summary>
        /// Date defaults: "/" between parts, a four-digit year, and zero-padded day and month.
        /// </summary>
        public string SeparadorData { get; set; } = "/";
        public bool Ano4Digitos { get; set; } = true;
        public bool DiaComZero { get; set; } = true;
        public bool MesComZero { get; set; } = true;
        
        public bool PossuiHora { get; set; } = true;
        public string SeparadorHora { get; set; } = ":";
        public int FormatoDataSelecionada { get; set; }
        public int FormatoHoraSelecionada { get; set; }
        /// <summary>
        /// Time defaults: a 24-hour clock with zero-padded hour, no AM/PM marker, and one space
        /// between date and time.
        /// </summary>
        public bool Hora24 { get; set; } = true;
        public bool HoraComZero { get; set; } = true;
        public string SeparadorDataHora { get; set; } = " ";
        public bool AMPM { get; set; } = false;
        public int OrdemDataHora { get; set; }

        #endregion
    }
}
