using System.Globalization;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>AtributoHelper: an attribute value of each TipoDeDado written to and read from the attribute JObject.</summary>
    public class EntitiesTestsAtributos
    {
        private static AtributoModelo Atributo(TipoDeDado tipo, bool visivel = true)
        {
            var atributo = new AtributoModelo { Tipo = tipo, Tamanho = 5, Visivel = visivel };
            atributo.SetNome("Campo");
            return atributo;
        }

        private static JObject Atributos() => new JObject { ["AtributosPadrao"] = new JObject(), ["AtributosEspecificos"] = new JObject() };

        private static object GravarELer(TipoDeDado tipo, string valor, bool comoString)
        {
            JObject j = Atributos();
            Assert.True(AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = Atributo(tipo), ValorAtributo = valor }));
            return AtributoHelper.GetValorAtributo(j, new AtributoHelperGetParametros { AtributoModelo = Atributo(tipo), RetornarComoString = comoString });
        }

        [Theory]
        [InlineData(TipoDeDado.Texto, "Ana", "Ana")]
        [InlineData(TipoDeDado.Memorando, "texto longo", "texto longo")]
        [InlineData(TipoDeDado.Lista, "A", "A")]
        [InlineData(TipoDeDado.Hiperlink, "http://x", "http://x")]
        [InlineData(TipoDeDado.NumeroInteiro, "42", "42")]
        [InlineData(TipoDeDado.NumeroLongo, "9000000000", "9000000000")]
        [InlineData(TipoDeDado.NumeroDecimal, "1.5", "1.5")]
        [InlineData(TipoDeDado.Valor, "2.25", "2.25")]
        [InlineData(TipoDeDado.SimNao, "true", "True")]
        [InlineData(TipoDeDado.Data, "03/25/2024 10:00:00", "03/25/2024")]
        [InlineData(TipoDeDado.Hora, "14:05:00", "14:05:00")]
        [InlineData(TipoDeDado.DataHora, "03/25/2024 14:05:00", "03/25/2024 14:05:00")]
        public void EachTypeIsWrittenAndReadBackAsText(TipoDeDado tipo, string valor, string lido)
        {
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try { Assert.Equal(lido, GravarELer(tipo, valor, true)); }
            finally { CultureInfo.CurrentCulture = anterior; }
        }

        [Fact]
        public void TypedReadsGiveTheClrTypeAndDatesAreStoredInvariant()
        {
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Assert.Equal(42, GravarELer(TipoDeDado.NumeroInteiro, "42", false));
                Assert.Equal(9000000000L, GravarELer(TipoDeDado.NumeroLongo, "9000000000", false));
                Assert.Equal(1.5m, GravarELer(TipoDeDado.NumeroDecimal, "1,5", false));
                Assert.Equal(true, GravarELer(TipoDeDado.SimNao, "True", false));
                Assert.Equal(new DateTime(2024, 3, 25), GravarELer(TipoDeDado.Data, "25/03/2024", false));
                Assert.Equal(new DateTime(2024, 3, 25, 14, 5, 0), GravarELer(TipoDeDado.DataHora, "25/03/2024 14:05:00", false));

                JObject j = Atributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = Atributo(TipoDeDado.Data), ValorAtributo = "25/03/2024" });
                Assert.Equal("03/25/2024", j["AtributosEspecificos"]["Campo"].ToString());
            }
            finally { CultureInfo.CurrentCulture = anterior; }
        }

        [Fact]
        public void FileValuesAreNestedObjects()
        {
            var arquivo = new Arquivo { NomeArquivoCompleto = "/tmp/a.txt", NomeArquivo = "a.txt", Extensao = ".txt" };
            var lido = (Arquivo)GravarELer(TipoDeDado.Arquivo, arquivo.ToJObject(false).ToString(), false);
            Assert.Equal("a.txt", lido.NomeArquivo);
            Assert.Equal(".txt", lido.Extensao);
        }

        [Fact]
        public void FileContentComesBackAsWritten()
        {
            var arquivo = new Arquivo { NomeArquivoCompleto = "/tmp/a.bin", NomeArquivo = "a.bin", Extensao = ".bin", Binario = new byte[] { 1, 2, 3 } };
            var lido = (Arquivo)GravarELer(TipoDeDado.Arquivo, arquivo.ToJObject().ToString(), false);
            Assert.Equal(new byte[] { 1, 2, 3 }, lido.Binario);
        }

        [Fact]
        public void LongBeyondIntIsReadForTheTemporaryBaseAndShortTextTakesTheMask()
        {
            JObject j = Atributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = Atributo(TipoDeDado.NumeroLongo), ValorAtributo = "9000000000" });
            Assert.Equal(9000000000L, AtributoHelper.GetValorAtributoBancoTemporario(j, new AtributoHelperGetParametros { AtributoModelo = Atributo(TipoDeDado.NumeroLongo) }));
            Assert.Equal("12", AtributoHelper.AplicarMascara(TipoDeDado.Texto, "12", "#####-###"));
        }

        [Fact]
        public void BadValuesThrowAndEmptyOrHiddenValuesReadAsNothing()
        {
            Assert.ThrowsAny<Exception>(() => GravarELer(TipoDeDado.Texto, "longo demais", true));
            Assert.ThrowsAny<Exception>(() => GravarELer(TipoDeDado.NumeroInteiro, "x", true));
            Assert.ThrowsAny<Exception>(() => GravarELer(TipoDeDado.SimNao, "1", true));

            JObject j = Atributos();
            j["AtributosEspecificos"]["Campo"] = "Ana";
            Assert.Null(AtributoHelper.GetValorAtributo(j, new AtributoHelperGetParametros { AtributoModelo = Atributo(TipoDeDado.Texto, visivel: false) }));
            Assert.Equal("", AtributoHelper.GetValorAtributo(Atributos(), new AtributoHelperGetParametros { AtributoModelo = Atributo(TipoDeDado.Texto), RetornarComoString = true }));
            Assert.Null(AtributoHelper.GetValorAtributo(Atributos(), new AtributoHelperGetParametros { AtributoModelo = Atributo(TipoDeDado.Texto) }));
        }
    }
}
