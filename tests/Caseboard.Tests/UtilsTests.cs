using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using _solrezo.UTILS;
using Xunit;

namespace Caseboard.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void StringHelperKeepsDigitsFormatsSizesAndConvertsCoordinates()
        {
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("11987654321", StringHelper.SomenteNumeros("(11) 98765-4321"));
                Assert.Equal("Fevereiro", StringHelper.RetornaMes(2));
                Assert.Equal("1,023 b", StringHelper.FormatarTamanhoDoArquivo(1023L));
                Assert.Equal("1.50 kb", StringHelper.FormatarTamanhoDoArquivo(1536L));
                Assert.Equal("3.00 Mb", StringHelper.FormatarTamanhoDoArquivo(3L * 1024 * 1024));
                Assert.Equal("23.500000", StringHelper.ConverterLatitudeLongitudeParaDecimal("23° 30' 0\""));
                Assert.Equal("-46.625", StringHelper.ConverterLatitudeLongitudeParaDecimal("-46° 37' 30\""));
                Assert.Equal("23.55052", StringHelper.ConverterLatitudeLongitudeParaDecimal("23.55052"));
            }
            finally
            {
                CultureInfo.CurrentCulture = anterior;
            }
        }

        [Fact]
        public void NegativeDecimalCoordinateIsKeptAndDateIsConvertedToTheChosenCulture()
        {
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Assert.Equal("-23.55052", StringHelper.ConverterLatitudeLongitudeParaDecimal("-23.55052"));
                Assert.Equal(new DateTime(2020, 12, 25, 10, 0, 0), DataHoraHelper.GetDataHoraFromJObject("25/12/2020 10:00:00", new CultureInfo("en-US")));
            }
            finally
            {
                CultureInfo.CurrentCulture = anterior;
            }
        }

        [Fact]
        public void Md5OfTheDiscriminatorsIsUpperHexOfTheirAsciiBytes()
        {
            string esperado = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes("Jo?o|123")));
            Assert.Equal(esperado, HashHelper.RetornaHashMD5("João|123"));
            Assert.Equal(esperado, Convert.ToHexString(HashHelper.RetornaHashMD5ByteArray("João|123")));
        }
    }
}
