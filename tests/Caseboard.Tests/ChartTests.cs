using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The charts (GraficoMain): the Entities and BLL paths the window calls, with the arguments it passes.
    /// The grouping of the values (GraficoMain.AgrupamentoValor) is UI code: for a text attribute it keeps the value
    /// itself as the category, which is what these tests group by.
    /// </summary>
    public class ChartTests
    {
        static readonly EntidadeModelo Pessoa = NovaPessoa();

        static EntidadeModelo NovaPessoa()
        {
            var cidade = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Editavel = true };
            cidade.SetNome("cidade");
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Atributos = { cidade }, Icones = { "pessoa" } };
            pessoa.SetNome("Pessoa");
            return pessoa;
        }

        static Entidade Nova(string cidade)
        {
            var entidade = new Entidade(Pessoa, 1, "pessoa");
            JObject j = entidade.GetJAtributos();
            if (cidade != null)
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = Pessoa.Atributos[0], ValorAtributo = cidade });
            entidade.SetJAtributos(j, true);
            return entidade;
        }

        /// <summary>
        /// GraficoMain.DesserializarObjetos for the entities it was given, then one point per value of the X attribute
        /// with the count of its entities (ValorYContagem).
        /// </summary>
        static Dictionary<string, int> ContagemPorAtributo(List<Entidade> entidades, string atributo)
        {
            var desserializadas = new List<EntidadeAtributosDesserializados>();
            List<AtributoModelo> padrao = AtributoHelper.GetAtributosPadraoEntidade(true, true);
            foreach (EntidadeModelo modelo in entidades.GroupBy(x => x.EntidadeModelo).Select(x => x.Key))
            {
                List<AtributoModelo> editaveis = modelo.Atributos.Where(x => x.Editavel && x.Visivel).ToList();
                foreach (Entidade entidade in entidades.Where(x => x.EntidadeModelo.Nome == modelo.Nome))
                {
                    JObject j = entidade.GetJAtributos();
                    var ent = new EntidadeAtributosDesserializados { Entidade = entidade, AtributosDesserializados = AtributoHelper.GetAtributosDesserializados(j, editaveis) };
                    ent.AtributosDesserializados.AddRange(AtributoHelper.GetAtributosDesserializados(j, padrao));
                    desserializadas.Add(ent);
                }
            }
            return desserializadas
                .GroupBy(e => e.AtributosDesserializados.FirstOrDefault(a => a.AtributoModelo.Nome == atributo)?.Valor?.ToString() ?? "")
                .ToDictionary(g => g.Key, g => g.Count());
        }

        [Fact]
        public void Grafico_CountsEntitiesPerValueOfTheGroupingAttribute_AndNoneForAnEmptySelection()
        {
            var entidades = new List<Entidade> { Nova("Recife"), Nova("Natal"), Nova("Recife"), Nova(null) };

            Dictionary<string, int> serie = ContagemPorAtributo(entidades, "cidade");

            Assert.Equal(2, serie["Recife"]);
            Assert.Equal(1, serie["Natal"]);
            Assert.Equal(4, serie.Values.Sum());
            // An empty selection (the chart window opened from the launcher) gives no point at all.
            Assert.Empty(ContagemPorAtributo(new List<Entidade>(), "cidade"));
        }

        [Fact]
        public void GraficoBO_ChartSavedToTheBaseIsReadBackAsSaved()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario(1);
            const string chave = "chave de teste";
            byte[] Conteudo(string json) => Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, chave));

            // btnSalvarNoBanco: a new chart set is inserted, a second save of the same set alters it.
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Pessoas por cidade", Publico = false, Editavel = true, IDPasta = 0, IDUsuarioCriacao = 1, DataCriacao = DateTime.Now, ArquivoBinario = Conteudo("{\"ListaConfiguracoes\":[]}") };
            arquivo.ID = GraficoBO.InserirGrafico(arquivo, usuario, Ferramenta.Grafico, "127.0.0.1", banco.Conexoes);
            // The audit entry of the insert names the new chart.
            Assert.Equal(arquivo.ID, Convert.ToInt32(new DBHelper(banco.Conexao).ExecuteScalar("SELECT objetoid FROM cblog")));
            arquivo.DataUltimaAlteracao = DateTime.Now;
            arquivo.IDUsuarioAlteracao = 1;
            arquivo.ArquivoBinario = Conteudo("{\"ListaConfiguracoes\":[{\"TipoGrafico\":1}]}");
            GraficoBO.AlterarGrafico(arquivo, usuario, Ferramenta.Grafico, "127.0.0.1", banco.Conexoes);

            // btnAbrirDoBanco / GraficoMain(ArquivoCaseboard): the chosen record, its bytes deciphered and parsed.
            ArquivoCaseboard lido = GraficoBO.GetGraficosDoUsuario(1, banco.Conexoes).Single();
            Assert.Equal(arquivo.ID, lido.ID);
            JObject json = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(lido.ArquivoBinario), chave));
            Assert.Equal(1, (int)json["ListaConfiguracoes"][0]["TipoGrafico"]);
            // A save with no content is refused.
            arquivo.ArquivoBinario = Array.Empty<byte>();
            Assert.ThrowsAny<Exception>(() => GraficoBO.AlterarGrafico(arquivo, usuario, Ferramenta.Grafico, "127.0.0.1", banco.Conexoes));
        }
    }
}
