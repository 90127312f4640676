using System.IO;
using System.Linq;
using System.Xml.Linq;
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
        public void OperatorsTheWindowsListReachTheirOwnOperator()
        {
            Lang.SetLocale("pt-BR");
            // The operator lists of the visual query's condition editor and of the phone-call filter, whose
            // code compares the chosen text with the same labels GetEnumOperadorPesquisa reads.
            string ui = Path.Combine(LangChavesTests.Raiz(), "solrezoCaseboardUIAnalise", "src");
            var listas = new[] { "PesquisaVisualParametros.xaml", "FiltroOperacaoTelefonica.xaml" }
                .SelectMany(f => XDocument.Load(Path.Combine(ui, f)).Descendants().Where(e => e.Name.LocalName == "ComboBox"))
                .Select(c => c.Elements().Select(i => (string)i.Attribute("Content") ?? i.Value).ToList())
                .Where(itens => itens.Count > 2); // not the two-item E/Ou lists
            foreach (var itens in listas)
                Assert.Equal(itens.Count, itens.Select(EnumsTransform.GetEnumOperadorPesquisa).Distinct().Count());
            Assert.Equal(OperadorPesquisa.Contem, EnumsTransform.GetEnumOperadorPesquisa("Contém"));
            Assert.Equal(OperadorPesquisa.EstaVazio, EnumsTransform.GetEnumOperadorPesquisa("Está vazio"));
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
