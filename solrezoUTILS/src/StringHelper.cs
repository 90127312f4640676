/*
 * Provides static helpers for text cleanup, fuzzy comparison, parsing and display formatting. Each
 * one takes its input as arguments and returns a new value. Accent removal comes in two forms: a
 * fixed character table and Unicode decomposition. A phonetic key and two edit distances support
 * comparing words that are spelled differently. Month, weekday, period and yes/no texts are not
 * stored here but fetched from Lang.Label by key. The only shared state is the
 * caracteresIndesejados list, which one check reads and no code here writes, so the methods need
 * no call order.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace _solrezo.UTILS
{
    /// <summary>
    /// Because the class is static, the methods taking `this` (IsEmpty, SomenteNumeros,
    /// FormatarTextoMonetario) are extension methods callable on string, StringBuilder and double
    /// values.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Characters whose presence makes VerificaSePossueCaracteresIndesejados return true. They
        /// are matched one at a time, so their order and any repeats do not change the result.
        /// </summary>
        private static string caracteresIndesejados = "ªº²³¤¡½¾‘’'¥×°/!@#$%¨&*()+-*?:{}][.";

        /// <summary>
        /// Metodo que utiliza a Substring de cada letra e verifica se é acentuada
        /// tendo encontrado é substituida pela letra sem acento...
        /// </summary>
        public static string TiraAcentosEspacoesCaracteresIndesejados(string texto)
        {
            // The two tables are paired by position: comAcento[i] is replaced by semAcento[i].
            // Symbols map to underscores, accented letters to plain ones, and the final space to
            // an underscore, so a character added to one table needs its partner at the same index
            // in the other.
            string comAcento = "¹²³£¢¬§.ª°+/!@#$%¨'&*()-?:{}][ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç ";
            string semAcento = "______________________________AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc_";
            for (int i = 0; i < comAcento.Length; i++)
            {
                // Trim runs on every pass, so leading and trailing spaces are removed on the first
                // pass, before the space entry at the end turns inner spaces into underscores: " a
                // b " gives "a_b". Characters not in the table pass through unchanged.
                texto = texto.Replace(comAcento[i].ToString(), semAcento[i].ToString()).Trim();
            }
            return texto;
        }

        /// <summary>
        /// Metodo que remove aceitos que podem vir como caracteres separados,
        /// util para converter strings formatadas em utf8 para ISO Western Europena Windows 1252
        /// </summary>
        public static string RemoverAcentos(string texto)
        {
            // FormD splits a precomposed letter into its base letter plus combining marks, for
            // example "ç" into "c" and a combining cedilla. The loop then keeps everything except
            // NonSpacingMark characters, so "ação" becomes "acao". Any letter whose decomposition
            // yields such marks is covered, not just a fixed list, and the result is not
            // recomposed.
            var normalize = texto.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < normalize.Length; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(normalize[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(normalize[i]);
                }
            }

            return stringBuilder.ToString();
        }
        /// <summary>
        /// Metodo que utiliza a Substring de cada letra e verifica se é acentuada
        /// tendo encontrado é substituida pela letra sem acento...
        /// </summary>
        public static string TiraAcentos(string texto)
        {
            // Uses the same index-paired letter table as TiraAcentosEspacoesCaracteresIndesejados,
            // but without symbols, spaces or trimming. Letters outside the table, such as ñ, are
            // returned unchanged.
            string comAcento = "ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç";
            string semAcento = "AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc";
            for (int i = 0; i < comAcento.Length; i++)
            {
                texto = texto.Replace(comAcento[i].ToString(), semAcento[i].ToString());
            }
            return texto;
        }
        /// <summary>
        /// Método que converte um valor monetarios de ponto para virgula
        /// </summary>
        public static string convertePontoParaVirgula(string valor)
        {

            string retorno = "";
            // Rebuilds the text with each '.' swapped for ',' and every other character copied, so
            // "1234.56" becomes "1234,56" and "1.234.56" becomes "1,234,56". An empty string
            // returns "".
            foreach (char letra in valor.ToCharArray())
            {

                if (letra.ToString() != ".")
                {
                    retorno += letra.ToString();
                }
                else if (letra.ToString() == ".")
                {
                    retorno += ",";
                }
            }
            return retorno;

        }

        public static string GetStringHora(int hour)
        {
            // The "hh" specifier shows only the hours part of the TimeSpan, so 24 and above wrap
            // into days that are not printed: 9 gives "09:00", 25 gives "01:00".
            return new TimeSpan(hour, 0, 0).ToString("hh\\:mm");
        }
        public static string GetStringDiaDoMes(DayOfWeek dayOfWeek)
        {
            // Values outside the DayOfWeek range return "". The Monday to Friday keys here use the
            // underscore form ("Segunda_feira"), which differs from the keys in
            // RetornaDiaDaSemana.
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return Lang.Label("Domingo");
                case DayOfWeek.Monday:
                    return Lang.Label("Segunda_feira");
                case DayOfWeek.Tuesday:
                    return Lang.Label("Terca_feira");
                case DayOfWeek.Wednesday:
                    return Lang.Label("Quarta_feira");
                case DayOfWeek.Thursday:
                    return Lang.Label("Quinta_feira");
                case DayOfWeek.Friday:
                    return Lang.Label("Sexta_feira");
                case DayOfWeek.Saturday:
                    return Lang.Label("Sabado");
                default:
                    return "";
            }
        }

        public static string GetStringMes(int mes)
        {
            // Months 1 to 12 map to full-name label keys and any other number returns "".
            // RetornaMes uses the same key list.
            switch (mes)
            {
                case 1:
                    return Lang.Label("Janeiro");
                case 2:
                    return Lang.Label("Fevereiro");
                case 3:
                    return Lang.Label("Marco");
                case 4:
                    return Lang.Label("Abril");
                case 5:
                    return Lang.Label("Maio");
                case 6:
                    return Lang.Label("Junho");
                case 7:
                    return Lang.Label("Julho");
                case 8:
                    return Lang.Label("Agosto");
                case 9:
                    return Lang.Label("Setembro");
                case 10:
                    return Lang.Label("Outubro");
                case 11:
                    return Lang.Label("Novembro");
                case 12:
                    return Lang.Label("Dezembro");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Método que retorna valor em SoundDex
        /// </summary>
        /// <param name="texto">String a ser convertida</param>
        /// <param name="_usarVogais">Flag que indica se vogais devem ser usadas no cálculo</param>
        public static string SounDex(string texto, bool _usarVogais)
        {
            // Builds a phonetic key by upper-casing the word and applying the replacements below
            // in order, each working on the output of the ones before. "CA" becomes "K" before the
            // general "C" rule runs, so "CASA" reaches the end of this list as "KSA". Only the
            // accented capitals listed are folded (Â and Ô, for example, are not), and a null text
            // throws on ToUpper.
            StringBuilder strPalavraAuxiliar = new StringBuilder(texto.ToUpper());
            strPalavraAuxiliar.Replace("Á", "A");
            strPalavraAuxiliar.Replace("À", "A");
            strPalavraAuxiliar.Replace("Ã", "A");
            strPalavraAuxiliar.Replace("Ê", "E");
            strPalavraAuxiliar.Replace("É", "E");
            strPalavraAuxiliar.Replace("Í", "I");
            strPalavraAuxiliar.Replace("Ó", "O");
            strPalavraAuxiliar.Replace("Õ", "O");
            strPalavraAuxiliar.Replace("Ú", "U");
            strPalavraAuxiliar.Replace("Y", "I");
            strPalavraAuxiliar.Replace("BR", "B");
            strPalavraAuxiliar.Replace("BL", "B");
            strPalavraAuxiliar.Replace("PH", "F");
            strPalavraAuxiliar.Replace("MG", "G");
            strPalavraAuxiliar.Replace("NG", "G");
            strPalavraAuxiliar.Replace("RG", "G");
            strPalavraAuxiliar.Replace("GE", "J");
            strPalavraAuxiliar.Replace("GI", "J");
            strPalavraAuxiliar.Replace("RJ", "J");
            strPalavraAuxiliar.Replace("MJ", "J");
            strPalavraAuxiliar.Replace("NJ", "J");
            strPalavraAuxiliar.Replace("GR", "G");
            strPalavraAuxiliar.Replace("GL", "G");
            strPalavraAuxiliar.Replace("CE", "S");
            strPalavraAuxiliar.Replace("CI", "S");
            strPalavraAuxiliar.Replace("CH", "S");
            strPalavraAuxiliar.Replace("CT", "T");
            strPalavraAuxiliar.Replace("CS", "S");
            strPalavraAuxiliar.Replace("Q", "K");
            strPalavraAuxiliar.Replace("CA", "K");
            strPalavraAuxiliar.Replace("CO", "K");
            strPalavraAuxiliar.Replace("CU", "K");
            strPalavraAuxiliar.Replace("CK", "K");
            strPalavraAuxiliar.Replace("C", "K");
            strPalavraAuxiliar.Replace("LH", "L");
            strPalavraAuxiliar.Replace("RM", "SM");
            strPalavraAuxiliar.Replace("N", "M");
            strPalavraAuxiliar.Replace("GM", "M");
            strPalavraAuxiliar.Replace("MD", "M");
            strPalavraAuxiliar.Replace("NH", "N");
            strPalavraAuxiliar.Replace("PR", "P");
            strPalavraAuxiliar.Replace("X", "S");
            strPalavraAuxiliar.Replace("TS", "S");
            strPalavraAuxiliar.Replace("C", "S");
            strPalavraAuxiliar.Replace("Z", "S");
            strPalavraAuxiliar.Replace("RS", "S");
            strPalavraAuxiliar.Replace("TR", "T");
            strPalavraAuxiliar.Replace("TL", "T");
            strPalavraAuxiliar.Replace("LT", "T");
            strPalavraAuxiliar.Replace("RT", "T");
            strPalavraAuxiliar.Replace("ST", "T");
            strPalavraAuxiliar.Replace("W", "V");
            // Drops one trailing S, Z, R, M, N or L. This runs before L is turned into R, so a
            // final L is removed rather than kept as R. "LUIS" becomes "LUI" here and "RUI" after
            // the L rule.
            int i = strPalavraAuxiliar.Length - 1;
            if (i > -1)
            {
                if ((strPalavraAuxiliar[i] == 'S') ||
                    (strPalavraAuxiliar[i] == 'Z') ||
                    (strPalavraAuxiliar[i] == 'R') ||
                    (strPalavraAuxiliar[i] == 'M') ||
                    (strPalavraAuxiliar[i] == 'N') ||
                    (strPalavraAuxiliar[i] == 'L')
                    )
                {
                    strPalavraAuxiliar.Remove(i, 1);
                }
            }
            // Removes a final "AO" pair. This runs after the Ã to A fold, so "JOÃO" gives "JO".
            // For a length of 0 or 1, i is negative and the check is skipped.
            i = strPalavraAuxiliar.Length - 2;
            if ((i > -1) && (strPalavraAuxiliar[i] == 'A'))
            {
                if (strPalavraAuxiliar[i + 1] == 'O')
                {
                    strPalavraAuxiliar.Remove(i, 2);
                }
            }
            // These two run after the trailing checks, so a final Ç is kept and becomes S, while
            // every L has already been through the trailing removal.
            strPalavraAuxiliar.Replace("Ç", "S");
            strPalavraAuxiliar.Replace("L", "R");

            // With _usarVogais false all vowels are stripped, so "KSA" becomes "KS" and "JOÃO"
            // ends as "J". A word made only of vowels and H then yields an empty key.
            if (!_usarVogais)
            {
                strPalavraAuxiliar.Replace("A", "");
                strPalavraAuxiliar.Replace("E", "");
                strPalavraAuxiliar.Replace("I", "");
                strPalavraAuxiliar.Replace("O", "");
                strPalavraAuxiliar.Replace("U", "");
            }

            strPalavraAuxiliar.Replace("H", "");
            // An empty builder here means the input was empty or everything was removed. Returning
            // early keeps strPalavraAuxiliar[0] from being read on an empty builder.
            if (strPalavraAuxiliar.Length == 0)
                return string.Empty;
            StringBuilder strSaida = new StringBuilder();
            strSaida.Append(strPalavraAuxiliar[0]);
            // Copies the key while collapsing runs of one letter, comparing each character with
            // the last one written, so "KSS" becomes "KS". Digits are always appended, so "11"
            // stays "11".
            for (int p = 1; p <= strPalavraAuxiliar.Length - 1; p++)
            {
                if ((strSaida[strSaida.Length - 1] != strPalavraAuxiliar[p]) || (char.IsDigit(strPalavraAuxiliar[p])))
                {
                    strSaida.Append(strPalavraAuxiliar[p]);
                }
            }
            return strSaida.ToString();
        }

        /// <summary>
        /// Método que retorna valor em Levenshtein Distance
        /// </summary>
        /// <param name="textoA">String a ser comparada</param>
        /// <param name="textoB">String a ser comparada</param>
        public static int LevenshteinDistance(string textoA, string textoB)
        {
            // An empty side costs one insertion per character of the other, which these shortcuts
            // return directly. Null arguments throw on Length.
            if (textoA.Length == 0)
                return textoB.Length;

            if (textoB.Length == 0)
                return textoA.Length;

            // matriz[x, y] holds the distance between the first x characters of textoA and the
            // first y of textoB, so memory grows with the product of the two lengths.
            int[,] matriz = new int[textoA.Length + 1, textoB.Length + 1];

            // These empty-bodied loops fill the first column and row: matriz[i, 0] = i++ stores i
            // before incrementing, giving the cost of deleting or inserting i characters.
            for (int i = 0; i <= textoA.Length; matriz[i, 0] = i++) ;
            for (int j = 0; j <= textoB.Length; matriz[0, j] = j++) ;

            for (int x = 1; x <= textoA.Length; x++)
            {
                for (int y = 1; y <= textoB.Length; y++)
                {
                    int custo = (textoB[y - 1] == textoA[x - 1]) ? 0 : 1;

                    // Each cell takes the cheapest of a deletion (cell above plus 1), an insertion
                    // (cell to the left plus 1), or a match or substitution (diagonal plus custo).
                    // For "gato" and "rato" only the first letters differ, so the final cell is 1.
                    matriz[x, y] = Min(matriz[x - 1, y] + 1, matriz[x, y - 1] + 1, matriz[x - 1, y - 1] + custo);
                }
            }
            return matriz[textoA.Length, textoB.Length];
        }

        /// <summary>
        /// Método auxiliar para cálculo do método LevenshteinDistance
        /// </summary>
        private static int Min(int a, int b, int c)
        {
            // Three-way minimum used by LevenshteinDistance to choose among the deletion,
            // insertion and substitution costs.
            return Math.Min(Math.Min(a, b), c);
        }

        public static int DamerauLevenshteinDistance(string textoA, string textoB)
        {
            // The matrix sizes come from size.Height and size.Width, built from the two lengths
            // plus one. Index i walks textoA and index j walks textoB.
            TupleList<int, int> size = new TupleList<int, int>(textoA.Length + 1, textoB.Length + 1);

            int[,] matriz = new int[size.Height, size.Width];

            // Fills the first column and row as in LevenshteinDistance, storing h and w before
            // each increment.
            for (int h = 0; h < size.Height; matriz[h, 0] = h++) ;
            for (int w = 0; w < size.Width; matriz[0, w] = w++) ;

            for (var i = 1; i < size.Height; i++)
            {
                for (var j = 1; j < size.Width; j++)
                {
                    var cost = (textoA[i - 1] == textoB[j - 1]) ? 0 : 1;

                    var custoInsercao = matriz[i, j - 1] + 1;
                    var custoRemocao = matriz[i - 1, j] + 1;
                    var custoSubstituicao = matriz[i - 1, j - 1] + cost;
                    var min = Math.Min(custoInsercao, Math.Min(custoRemocao, custoSubstituicao));

                    // When the last two characters appear swapped, the cell two rows and two
                    // columns back plus cost is also considered, so "ab" and "ba" give 1 instead
                    // of 2. Only that single earlier cell is consulted, which is the restricted
                    // form where a swapped pair is not edited again: "CA" to "ABC" gives 3.
                    if (i > 1 && j > 1 && textoA[i - 1] == textoB[j - 2] && textoA[i - 2] == textoB[j - 1])
                    {
                        min = Math.Min(min, matriz[i - 2, j - 2] + cost);
                    }
                    matriz[i, j] = min;
                }
            }
            // The bottom-right cell is the distance between the whole of both texts. With an empty
            // text the inner loops do not run, and the border value, which is the other text's
            // length, is returned.
            return matriz[size.Height - 1, size.Width - 1];
        }

        #region Métodos gerais
        public static bool IsEmpty(this string str)
        {
            // Null and "" count as empty, but whitespace such as " " does not. As an extension
            // method it can be called on a null reference without throwing.
            if (str == null)
                return true;

            return str.Length == 0;
        }

        public static bool IsEmpty(this StringBuilder stringBuilder)
        {
            if (stringBuilder == null)
                return true;

            // Converts the builder to a string and applies the string overload, so a non-null
            // builder holding no characters is empty.
            return IsEmpty(stringBuilder.ToString());
        }
        #endregion

        /// <summary>
        /// Método que verifica se uma string (texto) possue em sua composição
        /// os caracteres indesejados ou não definidos na variavel da classe
        /// </summary>
        public static bool VerificaSePossueCaracteresIndesejados(string texto)
        {
            // Tests each listed character with Contains and stops at the first hit. "a.b" returns
            // true because '.' is in the list, while "ação" returns false because accented letters
            // are not.
            for (int i = 0; i < caracteresIndesejados.Length; i++)
            {
                if (texto.Contains(caracteresIndesejados[i].ToString()))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Método que verifica se um caracter é um número
        /// </summary>
        public static bool VerificaSeNumero(char letra)
        {
            // Accepts only the ASCII digits '0' to '9', unlike char.IsDigit or the char.IsNumber
            // test in SomenteNumeros, which also accept other Unicode digits.
            switch (letra)
            {
                case '0':
                    return true;
                case '1':
                    return true;
                case '2':
                    return true;
                case '3':
                    return true;
                case '4':
                    return true;
                case '5':
                    return true;
                case '6':
                    return true;
                case '7':
                    return true;
                case '8':
                    return true;
                case '9':
                    return true;
                default:
                    return false;
            }

        }

        /// <summary>
        /// Método que cria uma string aleatória com o tamanho informado
        /// </summary>
        public static string retornaStringAleatoria(int tamanho, Random rand)
        {
            // Each of the tamanho positions draws an index with rand.Next(68) into this
            // 68-character set, so the output depends on the Random instance and seed passed in. A
            // tamanho of 0 gives "", and a negative one makes Enumerable.Repeat throw.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789=?$%&@";
            return new string(Enumerable.Repeat(chars, tamanho)
              .Select(s => s[rand.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Método que converte strings do tipo dd/MM/yyyy para o formato de datatetime..
        /// </summary>
        public static DateTime StringToDate(string dataString)
        {
            // Parts are read as day, month and year at indexes 0, 1 and 2. Fewer than three parts
            // throws IndexOutOfRangeException and extra parts are ignored. Non-numeric parts make
            // int.Parse throw, and an impossible day or month makes the DateTime constructor
            // throw.
            int[] dataConvertida = dataString.Split('/').Select(x => int.Parse(x)).ToArray();
            return new DateTime(dataConvertida[2], dataConvertida[1], dataConvertida[0]);
        }

        /// <summary>
        /// Metodo para comparar nomes sem diferenciar maiúsculas e minúsculas
        /// </summary>
        public static bool VerificaNome(string nomeA, string nomeB)
        {
            // ToLower uses the current culture, so the comparison follows that culture's casing
            // rules. A null argument throws.
            if (nomeA.ToLower() == nomeB.ToLower())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retornar o mês abreviado a partir do número do mês
        /// </summary>
        public static string RetornaMesAbreviado(int mes)
        {
            // Months 1 to 12 map to short label keys and other numbers return string.Empty.
            switch (mes)
            {
                case 1:
                    return Lang.Label("Jan");
                case 2:
                    return Lang.Label("Fev");
                case 3:
                    return Lang.Label("Mar");
                case 4:
                    return Lang.Label("Abr");
                case 5:
                    return Lang.Label("Mai");
                case 6:
                    return Lang.Label("Jun");
                case 7:
                    return Lang.Label("Jul");
                case 8:
                    return Lang.Label("Ago");
                case 9:
                    return Lang.Label("Set");
                case 10:
                    return Lang.Label("Out");
                case 11:
                    return Lang.Label("Nov");
                case 12:
                    return Lang.Label("Dez");
                default:
                    return string.Empty;

            }

        }

        /// <summary>
        /// Retornar o mês descrito por extenso
        /// </summary>
        public static string RetornaMes(int mes)
        {
            // Uses the same key list as GetStringMes, and out-of-range numbers return
            // string.Empty.
            switch (mes)
            {
                case 1:
                    return Lang.Label("Janeiro");
                case 2:
                    return Lang.Label("Fevereiro");
                case 3:
                    return Lang.Label("Marco");
                case 4:
                    return Lang.Label("Abril");
                case 5:
                    return Lang.Label("Maio");
                case 6:
                    return Lang.Label("Junho");
                case 7:
                    return Lang.Label("Julho");
                case 8:
                    return Lang.Label("Agosto");
                case 9:
                    return Lang.Label("Setembro");
                case 10:
                    return Lang.Label("Outubro");
                case 11:
                    return Lang.Label("Novembro");
                case 12:
                    return Lang.Label("Dezembro");
                default:
                    return string.Empty;

            }

        }

        /// <summary>
        /// Retornar o dia da semana a partir do seu número
        /// </summary>
        public static string RetornaDiaDaSemana(int dia)
        {
            // Numbering follows DayOfWeek, 0 for Sunday to 6 for Saturday, so (int)date.DayOfWeek
            // can be passed. Any other number returns the "Nao_informado" label rather than an
            // empty string. The Monday to Friday keys have no underscore, unlike those in
            // GetStringDiaDoMes.
            switch (dia)
            {
                case 0:
                    return Lang.Label("Domingo");
                case 1:
                    return Lang.Label("SegundaFeira");
                case 2:
                    return Lang.Label("TercaFeira");
                case 3:
                    return Lang.Label("QuartaFeira");
                case 4:
                    return Lang.Label("QuintaFeria");
                case 5:
                    return Lang.Label("SextaFeira");
                case 6:
                    return Lang.Label("Sabado");
                default:
                    return Lang.Label("Nao_informado");

            }

        }

        public static string GetStringBimestre(int bimestre)
        {
            // Two-month periods 1 to 6 map to month-pair label keys, and other values return "".
            switch (bimestre)
            {
                case 1:
                    return Lang.Label("Jan_Fev");
                case 2:
                    return Lang.Label("Mar_Abr");
                case 3:
                    return Lang.Label("Mai_Jun");
                case 4:
                    return Lang.Label("Jul_Ago");
                case 5:
                    return Lang.Label("Set_Out");
                case 6:
                    return Lang.Label("Nov_Dez");
                default:
                    return "";
            }
        }
        public static string GetStringTrimestre(int trimestre)
        {
            // Quarters 1 to 4 map to month-range label keys, and other values return "".
            switch (trimestre)
            {
                case 1:
                    return Lang.Label("Jan_Mar");
                case 2:
                    return Lang.Label("Abr_Jun");
                case 3:
                    return Lang.Label("Jul_Set");
                case 4:
                    return Lang.Label("Out_Dez");
                default:
                    return "";
            }
        }

        public static string GetStringSemestre(int semestre)
        {
            // Halves 1 and 2 map to month-range label keys, and other values return "".
            switch (semestre)
            {
                case 1:
                    return Lang.Label("Jan_Jun");
                case 2:
                    return Lang.Label("Jul_Dez");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Método que retorna somente as letras presentes em uma string
        /// </summary>
        public static string SomenteLetras(string texto)
        {
            // char.IsLetter keeps accented and non-Latin letters and drops spaces, digits and
            // punctuation: "São Paulo 1" gives "SãoPaulo".
            return new string(texto.Where(c => char.IsLetter(c)).ToArray());
        }
        /// <summary>
        /// Método que remove as letras da string deixando somente os números
        /// </summary>
        public static string SomenteNumeros(this string texto)
        {
            // char.IsNumber also keeps characters such as '²' and '½', so "x²1" gives "²1".
            // VerificaSeNumero gives a strict '0' to '9' test.
            return new string(texto.Where(c => char.IsNumber(c)).ToArray());
        }
        /// <summary>
        /// Método que converte um array de bytes em string
        /// </summary>
        public static string GetString(byte[] dados)
        {
            // A StreamReader built without an encoding reads UTF-8, or follows a byte order mark
            // at the start of the bytes. Both using blocks dispose the reader and the stream once
            // the text is returned.
            using (var stream = new MemoryStream(dados))
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static string FormatarTamanhoDoArquivo(long valor)
        {

            // Picks the largest 1024-based unit that keeps the value at least 1: 500 gives "500
            // b", 1536 gives 1.5 in "kb", and anything from 1024³ up is shown in "Gb". "N0" and
            // "N2" take separators from the current culture, and negative values always fall into
            // the "b" branch.
            double novoTamanho = Convert.ToDouble(valor);
            if ((novoTamanho / 1024) < 1)
            {
                return $"{novoTamanho.ToString("N0")} b";
            }
            else if ((novoTamanho / Math.Pow(1024, 2)) < 1)
            {
                return $"{(novoTamanho / 1024).ToString("N2")} kb";
            }
            else if ((novoTamanho / Math.Pow(1024, 3)) < 1)
            {
                return $"{(novoTamanho / Math.Pow(1024, 2)).ToString("N2")} Mb";
            }
            return $"{(novoTamanho / Math.Pow(1024, 3)).ToString("N2")} Gb";



        }

        public static string FormatarTamanhoDoArquivo(double valor)
        {
            // Applies the same 1024-based thresholds and units as the long overload, for sizes
            // already held as double.
            if ((valor / 1024) < 1)
            {
                return $"{valor.ToString("N0")} b";
            }
            else if ((valor / Math.Pow(1024, 2)) < 1)
            {
                return $"{(valor / 1024).ToString("N2")} kb";
            }
            else if ((valor / Math.Pow(1024, 3)) < 1)
            {
                return $"{(valor / Math.Pow(1024, 2)).ToString("N2")} Mb";
            }
            return $"{(valor / Math.Pow(1024, 3)).ToString("N2")} Gb";
        }

        /// <summary>
        /// Método que formata um valor monetario com base a cultura do pais atual do sistema computacional 
        /// </summary>
        public static string FormatarTextoMonetario(this double valor)
        {
            // Scales by powers of 1000 and appends a suffix: 2500 gives 2.5 as currency plus "
            // Mil", and 3,000,000 gives 3 plus " Mi". From 1000⁴ up, "Tri" is used. The currency
            // symbol and separators come from the current culture, and negative values always take
            // the first branch.
            string retorno = string.Empty;
            if ((valor / 1000) < 1)
            {
                retorno = valor.ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
            }
            else if ((valor / Math.Pow(1000, 2)) < 1)
            {
                string inicio = (valor / 1000).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                retorno = $"{inicio} Mil";
            }
            else if ((valor / Math.Pow(1000, 3)) < 1)
            {
                string inicio = (valor / Math.Pow(1000, 2)).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                retorno = $"{inicio} Mi";
            }
            else if ((valor / Math.Pow(1000, 4)) < 1)
            {
                string inicio = (valor / Math.Pow(1000, 3)).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                retorno = $"{inicio} Bi";
            }
            else
            {
                string inicio = (valor / Math.Pow(1000, 4)).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                retorno = $"{inicio} Tri";
            }

            return retorno;
        }

        /// <summary>
        /// Método que converte caracteres acentuados codificados em UTF-8 (formato %XX) para o texto correspondente
        /// </summary>
        public static string ConverterISO5581ParaUTF8(string original)
        {

            // Each replacement turns an upper-case percent-encoded two-byte UTF-8 sequence into
            // its letter, so "S%C3%A3o" becomes "São". Replace is case-sensitive, so "%c3%a3" is
            // left as it is, and other percent escapes pass through unchanged.
            original = original.Replace("%C3%80", "À");
            original = original.Replace("%C3%81", "Á");
            original = original.Replace("%C3%82", "Â");
            original = original.Replace("%C3%83", "Ã");
            original = original.Replace("%C3%84", "Ä");
            original = original.Replace("%C3%85", "Å");
            original = original.Replace("%C3%87", "Ç");
            original = original.Replace("%C3%88", "È");
            original = original.Replace("%C3%89", "É");
            original = original.Replace("%C3%8A", "Ê");
            original = original.Replace("%C3%8C", "Ì");
            original = original.Replace("%C3%8D", "Í");
            original = original.Replace("%C3%8E", "Î");
            original = original.Replace("%C3%91", "Ñ");
            original = original.Replace("%C3%92", "Ò");
            original = original.Replace("%C3%93", "Ó");
            original = original.Replace("%C3%94", "Ô");
            original = original.Replace("%C3%95", "Õ");
            original = original.Replace("%C3%99", "Ù");
            original = original.Replace("%C3%9A", "Ú");
            original = original.Replace("%C3%9B", "Û");
            original = original.Replace("%C3%A0", "à");
            original = original.Replace("%C3%A1", "á");
            original = original.Replace("%C3%A2", "â");
            original = original.Replace("%C3%A3", "ã");
            original = original.Replace("%C3%A7", "ç");
            original = original.Replace("%C3%A8", "è");
            original = original.Replace("%C3%A9", "é");
            original = original.Replace("%C3%AA", "ê");
            original = original.Replace("%C3%AC", "ì");
            original = original.Replace("%C3%AD", "í");
            original = original.Replace("%C3%AE", "î");
            original = original.Replace("%C3%B1", "ñ");
            original = original.Replace("%C3%B2", "ò");
            original = original.Replace("%C3%B3", "ó");
            original = original.Replace("%C3%B4", "ô");
            original = original.Replace("%C3%B5", "õ");
            original = original.Replace("%C3%B9", "ù");
            original = original.Replace("%C3%BA", "ú");
            original = original.Replace("%C3%BB", "û");
            return original;
        }
        /// <summary>
        /// Método que converte um objeto do tipo datetime em sua forma de string
        /// </summary>
        public static string GetStringData(DateTime data)
        {
            // default(DateTime) gives "", so an unset value is not displayed as a date. Other
            // values use the current culture's "G" pattern, which is short date plus long time.
            if (data == default(DateTime))
                return "";
            return data.ToString("G", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Método que retorna o texto do filtro para uma extensão de arquivo de imagem
        /// </summary>
        public static string GetTextoFiltroDeExtensao(string extensao)
        {

            // Matches exact lower-case extensions without the dot, so "JPG" and ".jpg" return "".
            if (extensao == "jpg" || extensao == "jpeg" || extensao == "png" || extensao == "bmp" || extensao == "jfif")
            {
                return Lang.Label("Arquivo_de_Imagem_jpg");
            }

            return "";
        }

        /// <summary>
        /// Método que retorna os booleanos em string
        /// </summary>
        public static string GetStringBoolean(bool administrador)
        {
            // Returns the yes or no label for any boolean, whatever the parameter name suggests.
            return administrador ? Lang.Label("Sim") : Lang.Label("Nao");
        }

        /// <summary>
        /// Método que converte latitude e longitude para decimal
        /// </summary>
        public static string ConverterLatitudeLongitudeParaDecimal(string valor)
        {
            string retorno = string.Empty;
            // A value that starts with a digit, optionally after a minus sign, and ends with five
            // digits is taken as already decimal and returned as it is.
            if (System.Text.RegularExpressions.Regex.IsMatch(valor, @"^-?[0-9]") && System.Text.RegularExpressions.Regex.IsMatch(valor, @"[0-9]{5}$"))
            {
                retorno = valor;
            }
            if (string.IsNullOrEmpty(retorno))
            {
                // The sign comes from the first character rather than the parsed degrees, so
                // "-0°30'0"" still comes out negative. Degrees are made positive, the fractions
                // added, and the sign restored at the end.
                bool negativo = (valor[0] == '-');
                double graus = Convert.ToDouble(valor.Split('°')[0]);
                double minuto = Convert.ToDouble(valor.Split('°')[1].Split('\'')[0]);
                double segundos = Convert.ToDouble(valor.Split('°')[1].Split('\'')[1].Replace("\"", ""));
                // For -23°30'36" this gives 23 + 30/60 + 36/3600 = 23.51, formatted with six
                // decimals. The negative branch parses that back and prints -23.51 in the default
                // format, so positive results keep six decimals and negative ones do not.
                retorno = ((negativo ? graus * -1 : graus) + (minuto / 60) + (segundos / 3600)).ToString("N6");
                retorno = negativo ? (Convert.ToDouble(retorno) * -1).ToString() : retorno;
            }

            return retorno;




        }
    }
}
