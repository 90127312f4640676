/*
 * Converts hexadecimal text to an int; for example, "1A" parses to 26.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public static class Conversoes
    {
        public static int ConverteStringHexaParaInteiro(string hex)
        {
            return int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
