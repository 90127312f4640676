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

        [Fact]
        public void ImportErrorsNameTheAttributeAndTheEntity()
        {
            Lang.SetLocale("pt-BR");
            // As the importer reports a row (ImportadorHelper): the model's display name is the argument.
            Assert.Contains("CPF", Lang.Message("O_atributo_obrigatorio_po_nao_pode_estar_vazio", new object[] { "CPF" }));
            Assert.Contains("Pessoa", Lang.Message("A_entidade_po_nao_foi_criada_pois_todos_os_atributos_estavam_em_branco", new object[] { "Pessoa" }));
        }
    }
}
