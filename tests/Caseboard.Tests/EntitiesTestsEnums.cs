using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>EnumsTransform and the licence letters: stored or shown text read back to the same enum value.</summary>
    public class EntitiesTestsEnums
    {
        [Fact]
        public void SearchOperatorsReadBackFromTheirLabels()
        {
            Lang.SetLocale("pt-BR");
            foreach (OperadorPesquisa operador in Enum.GetValues<OperadorPesquisa>())
                Assert.Equal(operador, EnumsTransform.GetEnumOperadorPesquisa(EnumsTransform.RetornaStringOperadorPesquisa(operador)));
            Assert.Equal(OperadorPesquisa.IgualA, EnumsTransform.GetEnumOperadorPesquisa("?"));
        }

        [Fact]
        public void StoredNamesAndCodesReadBackToTheSameValue()
        {
            // The engines of the first commit are stored by name (Serializador) and read back here.
            foreach (BancoDeDados banco in Enum.GetValues<BancoDeDados>().Where(b => b <= BancoDeDados.Athena))
                Assert.Equal(banco, EnumsTransform.GetEnumBancoDeDados(banco.ToString()));
            Assert.Equal(BancoDeDados.Postgre, EnumsTransform.GetEnumBancoDeDados("postgres"));

            foreach (AcaoColuna acao in Enum.GetValues<AcaoColuna>())
                Assert.Equal(acao, EnumsTransform.GetEnumAcaoColuna(EnumsTransform.GetEnumAcaoColuna(acao)));

            foreach (TipoCondicaoPesquisa tipo in Enum.GetValues<TipoCondicaoPesquisa>())
                Assert.Equal(tipo, EnumsTransform.GetEnumTipoCondicaoBusca(tipo.ToString()));
            Assert.Equal(TipoCondicaoPesquisa.CondicaoCampo, EnumsTransform.GetEnumTipoCondicaoBusca(null));

            foreach (TipoDadoAtividade tipo in Enum.GetValues<TipoDadoAtividade>())
                Assert.Equal(tipo, EnumsTransform.GetTipoDadoAtividade(((int)tipo).ToString()));
        }

        [Fact]
        public void LicenceEditionsTravelAsOneLetter()
        {
            foreach (var versao in new[] { VersaoCaseboard.Enterprise, VersaoCaseboard.Standard, VersaoCaseboard.Pro, VersaoCaseboard.Light, VersaoCaseboard.Premium })
                Assert.Equal(versao, LicencaBancoDeLicencas.GetEnumVersaoCaseboard(LicencaBancoDeLicencas.GetStringVersaoCaseboard(versao)));
            Assert.Equal("D", LicencaBancoDeLicencas.GetStringVersaoCaseboard(VersaoCaseboard.Premium));
            Assert.ThrowsAny<Exception>(() => LicencaBancoDeLicencas.GetEnumVersaoCaseboard("X"));
        }
    }
}
