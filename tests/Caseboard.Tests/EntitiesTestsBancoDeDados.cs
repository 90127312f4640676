using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>BancoDeDadosHelper: the SQL text it gives for PostgreSQL.</summary>
    public class EntitiesTestsBancoDeDados
    {
        [Theory]
        [InlineData(TipoDeDado.Texto, "varchar")]
        [InlineData(TipoDeDado.Memorando, "text")]
        [InlineData(TipoDeDado.DataHora, "timestamp")]
        [InlineData(TipoDeDado.Valor, "numeric(19,10)")]
        [InlineData(TipoDeDado.NumeroDecimal, "decimal")]
        [InlineData(TipoDeDado.NumeroInteiro, "integer")]
        [InlineData(TipoDeDado.NumeroLongo, "bigint")]
        [InlineData(TipoDeDado.SimNao, "boolean")]
        [InlineData(TipoDeDado.Arquivo, "bytea")]
        [InlineData(TipoDeDado.Identificador, "bigserial")]
        public void ColumnTypes(TipoDeDado tipo, string sql)
        {
            Assert.Equal(sql, BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(BancoDeDados.Postgre, tipo));
        }

        [Fact]
        public void BooleansDefaultsAggregatesSequencesAndToolTables()
        {
            Assert.Equal("true", BancoDeDadosHelper.RetornaValorSimNao(BancoDeDados.Postgre, true));
            Assert.Equal(" DEFAULT false NOT NULL", BancoDeDadosHelper.RetornaExpressaoDefaultBanco(BancoDeDados.Postgre));
            Assert.Equal(" DEFAULT 0 NOT NULL", BancoDeDadosHelper.RetornaExpressaoDefaultBanco(BancoDeDados.Postgre, TipoDeDado.NumeroInteiro));
            Assert.Equal(true, BancoDeDadosHelper.RetornaValorBooleanoParaInsert(BancoDeDados.Postgre, true));
            Assert.True(BancoDeDadosHelper.ConverterValorBooleanoDoBanco(BancoDeDados.Postgre, true));
            Assert.Equal(" STRING_AGG(CAST(nome AS TEXT), ',') ", BancoDeDadosHelper.RetornaAgregadorStrings(BancoDeDados.Postgre, "nome"));
            Assert.Equal("CREATE SEQUENCE cb.SEQUENCE_cbmapa INCREMENT BY 1 START WITH 1 MINVALUE 1",
                BancoDeDadosHelper.RetornaCreateSequence(BancoDeDados.Postgre, "cbmapa", "cb."));
            Assert.Equal("cbmapa", BancoDeDadosHelper.RetornaNomeTabelaDaFerramenta(Ferramenta.Mapa));
            Assert.Equal("configuracaopublica", BancoDeDadosHelper.RetornaNomeColunaPublico("cbwebservice"));
            Assert.Equal("publico", BancoDeDadosHelper.RetornaNomeColunaPublico("cbmapa"));
        }

        [Fact]
        public void SqliteTrueIsReadAndOracleTakesTheDefaultBeforeNotNull()
        {
            Assert.True(BancoDeDadosHelper.ConverterValorBooleanoDoBanco(BancoDeDados.SQLite, 1L));
            Assert.Equal(" DEFAULT 0 NOT NULL", BancoDeDadosHelper.RetornaExpressaoDefaultBanco(BancoDeDados.Oracle));
        }
    }
}
