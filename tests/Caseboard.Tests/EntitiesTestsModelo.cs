using System.Data;
using System.Globalization;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>ModeloHelper builds an entity model; EntidadeHelper builds an entity of it from a database row.</summary>
    public class EntitiesTestsModelo
    {
        [Fact]
        public void EntityIsBuiltFromItsModelAndARowWithTheDiscriminatorHash()
        {
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                EntidadeModelo pessoa = ModeloHelper.CriarEntidade("Pessoa Física", "pessoa", "#ffffff", "Circulo", "Circulo");
                pessoa.SetNome("Pessoa");
                Assert.Equal("tcb_oPessoa_Fisica", pessoa.NomeTabelaBanco);
                AtributoModelo nome = ModeloHelper.CriarAtributo(pessoa, "Nome", TipoDeDado.Texto, 50, "", "", true, false, true, false, "", "", "");
                AtributoModelo cpf = ModeloHelper.CriarAtributo(pessoa, "CPF", TipoDeDado.Texto, 20, "", "", true, true, true, true, "", "", "");
                AtributoModelo nascimento = ModeloHelper.CriarAtributo(pessoa, "Nascimento", TipoDeDado.Data, 0, "", "", true, false, false, false, "", "", "");
                Assert.Equal("dd/MM/yyyy", nascimento.Mascara);
                foreach (AtributoModelo atributo in new[] { nome, cpf, nascimento })
                {
                    atributo.SetNome(atributo.NomeAtributoBanco);
                    pessoa.Atributos.Add(atributo);
                }

                // A row as the DAL reads it: the model's columns, the default attributes' columns and id.
                var tabela = new DataTable();
                foreach (AtributoModelo atributo in pessoa.Atributos.Concat(AtributoHelper.GetAtributosPadraoEntidade()))
                    tabela.Columns.Add(atributo.Nome, typeof(object));
                tabela.Columns.Add("id", typeof(int));
                DataRow linha = tabela.NewRow();
                foreach (DataColumn coluna in tabela.Columns) linha[coluna] = DBNull.Value;
                linha["pNome"] = "Ana";
                linha["pCPF"] = "123";
                linha["pNascimento"] = new DateTime(1990, 5, 20);
                linha["Origem"] = "Base A";
                linha["id"] = 7;
                linha["Icone"] = "pessoa.png";

                Entidade entidade = EntidadeHelper.CriarEntidade(pessoa, 1, linha, "generico.png");

                Assert.Equal(7, entidade.IdBanco);
                Assert.Equal("pessoa.png", entidade.Icone);
                Assert.Equal("Pessoa;123", entidade.HashDiscriminadores);
                Assert.Equal("Ana", EntidadeHelper.GetValorAtributo(entidade, new AtributoHelperGetParametros { AtributoModelo = nome }));
                Assert.Equal(new DateTime(1990, 5, 20), EntidadeHelper.GetValorAtributo(entidade, new AtributoHelperGetParametros { AtributoModelo = nascimento }));
                Assert.Equal("Base A", AtributoHelper.GetFonte(entidade.GetJAtributos()));
            }
            finally { CultureInfo.CurrentCulture = anterior; }
        }

        [Fact]
        public void ARowThatCannotBeReadFailsInsteadOfGivingAnEmptyList()
        {
            EntidadeModelo pessoa = ModeloHelper.CriarEntidade("Pessoa Física", "pessoa", "#ffffff", "Circulo", "Circulo");
            pessoa.SetNome("Pessoa");
            AtributoModelo nome = ModeloHelper.CriarAtributo(pessoa, "Nome", TipoDeDado.Texto, 50, "", "", true, false, true, false, "", "", "");
            nome.SetNome(nome.NomeAtributoBanco);
            pessoa.Atributos.Add(nome);
            var tabela = new DataTable();
            tabela.Columns.Add("id", typeof(int));
            tabela.Rows.Add(7);
            Assert.ThrowsAny<Exception>(() => EntidadeHelper.CriarEntidades(pessoa, 1, tabela, "pessoa.png"));
        }
    }
}
