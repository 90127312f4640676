/*
 * Turns date strings of unknown regional format into DateTime values by trying four fixed cultures
 * in turn, and builds short month-year labels through the localisation layer.
 */
using _solrezo.Languages;
using System;
using System.Globalization;

namespace _solrezo.UTILS
{
    public static class DataHoraHelper
    {
        private static CultureInfo _culturePtBR { get; set; } = new CultureInfo("pt-BR");
		private static CultureInfo _cultureEnUS { get; set; } = new CultureInfo("en-US");
		private static CultureInfo _cultureEsES { get; set; } = new CultureInfo("es-ES");
		private static CultureInfo _culturePtPT { get; set; } = new CultureInfo("pt-PT");

		public static string GetDataAbreviadaPorMesAno(DateTime dataHora)
		{
			// The month name comes from StringHelper and is placed, with the year, into the
			// localised pattern keyed P0_P1_Data_Abreviada.
			return Lang.Label("P0_P1_Data_Abreviada", StringHelper.GetStringMes(dataHora.Month), dataHora.Year);
		}

		public static DateTime GetDataHoraFromJObject(string dataHora, CultureInfo cultureConversao)
		{
			DateTime dataHoraFormatada;

			// Cultures are tried in the order pt-BR, en-US, es-ES, pt-PT, and the first that
			// parses wins, so an ambiguous "03/04/2020" is read day-first as 3 April. If none
			// parses, the result is DateTime.MinValue.
			if (DateTime.TryParse(dataHora, _culturePtBR, DateTimeStyles.None, out dataHoraFormatada))
			{
				// Formats with cultureConversao, then parses back using the same culture.
				dataHoraFormatada = DateTime.Parse(Convert.ToDateTime(dataHora, _culturePtBR).ToString(cultureConversao), cultureConversao);
			}
			else if (DateTime.TryParse(dataHora, _cultureEnUS, DateTimeStyles.None, out dataHoraFormatada))
            {
				dataHoraFormatada = DateTime.Parse(Convert.ToDateTime(dataHora, _cultureEnUS).ToString(cultureConversao), cultureConversao);
            }
			else if (DateTime.TryParse(dataHora, _cultureEsES, DateTimeStyles.None, out dataHoraFormatada))
            {
				dataHoraFormatada = DateTime.Parse(Convert.ToDateTime(dataHora, _cultureEsES).ToString(cultureConversao), cultureConversao);
            }
			else if (DateTime.TryParse(dataHora, _culturePtPT, DateTimeStyles.None, out dataHoraFormatada))
			{
				dataHoraFormatada = DateTime.Parse(Convert.ToDateTime(dataHora, _culturePtPT).ToString(cultureConversao), cultureConversao);
			}
			// The round trip through cultureConversao text drops any sub-second part of the time.
			return dataHoraFormatada;
		}
	}
}
