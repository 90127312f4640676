using _solrezo.Languages;
using Xunit;

namespace Caseboard.Tests
{
    public class LanguagesTests
    {
        [Fact]
        public void LabelAndMessageAreReadFromTheResourcesOfTheSetCulture()
        {
            Lang.SetLocale("pt-BR");
            Assert.Equal("Bloco Horizontal", Lang.Label("Bloco_Horizontal"));
            Assert.Equal("A tarefa Coleta foi criada em Caso 7", Lang.Label("A_tarefa_P0_foi_criada_em_P1", "Coleta", "Caso 7"));
            Assert.Equal("Falha ao converter o valor 31/02 no formato Data",
                Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", "31/02", Lang.Label("Data")));
            Assert.Equal("Barco_3D.png", Lang.Icons("Barco_3D.png"));
        }
    }
}
