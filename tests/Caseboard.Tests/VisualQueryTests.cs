using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The visual query, the scored visual query and the quick search, through the BOs the windows call, with
    /// the arguments they pass, on a PostgreSQL base the test makes (the scored query on MariaDB too). The two
    /// visual-query windows build their SQL in the UI (from the board and the condition grid, through App), which the
    /// tests cannot load; the tests hand the BO the SQL in the form those builders write it (PesquisaVisual.PesquisaBancoCaseboard/.CondicoesParaObjetos, PesquisaVisualPontuada.GerarColunaDePontuacaoParaObjetos).
    /// </summary>
    public class VisualQueryTests
    {
        const string Ip = "127.0.0.1";

        static EntidadeModelo Pessoa()
        {
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Icones = { "pessoa" } };
            foreach (var (nome, discriminador) in new[] { ("nome", true), ("cidade", false) })
            {
                var atributo = new AtributoModelo { Tipo = TipoDeDado.Memorando, Tamanho = 100, Visivel = true, Discriminador = discriminador };
                atributo.SetNome(nome);
                pessoa.Atributos.Add(atributo);
            }
            pessoa.SetNome("Pessoa");
            return pessoa;
        }

        /// <summary>An entity with its attributes typed as the quick-search window fills them from its text boxes.</summary>
        static Entidade Preencher(EntidadeModelo modelo, params string[] valores)
        {
            var entidade = new Entidade(modelo, 1, "pessoa");
            JObject j = entidade.GetJAtributos();
            var parametros = new AtributoHelperSetParametros { MascaraCustomizada = string.Empty, GerarHash = false };
            for (int i = 0; i < valores.Length; i++)
            {
                parametros.AtributoModelo = modelo.Atributos[i];
                parametros.ValorAtributo = valores[i];
                AtributoHelper.SetValorAtributo(j, parametros);
            }
            AtributoHelper.SetHashDiscriminadores(j, new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = modelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade) });
            entidade.SetJAtributos(j, true);
            return entidade;
        }

        static (DalBanco banco, EntidadeModelo pessoa, Usuario usuario) Base(BancoDeDados tipo = BancoDeDados.Postgre)
        {
            var banco = new DalBanco(tipo);
            EntidadeModelo pessoa = Pessoa();
            Usuario usuario = DalBanco.Usuario();
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            foreach (var (nome, cidade) in new[] { ("Ana", "Rio"), ("Alice", "Lima"), ("Liz", "Rio"), ("Bia", null) })
            {
                Entidade entidade = Preencher(pessoa, nome, cidade);
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, Ip, banco.Conexoes);
            }
            return (banco, pessoa, usuario);
        }

        static List<string> Nomes(IEnumerable<Entidade> entidades) =>
            entidades.Select(e => e.GetJAtributos()["AtributosEspecificos"]["nome"].ToString()).OrderBy(n => n).ToList();

        [Fact]
        public void PesquisaVisual_RunsTwoConditionsJoinedByOrInParenthesesAndByAnd_AndLoadsTheEntities()
        {
            var (banco, pessoa, usuario) = Base();
            using (banco)
            {
                // One entity on the board, aliased by its Guid; its conditions (nome starts with 'a' OR, closing the
                // parenthesis, nome contains 'z') AND cidade equals 'Rio', as PesquisaVisual.PesquisaBancoCaseboard/.CondicoesParaObjetos write them on PostgreSQL.
                string g = new Entidade(pessoa, 1, "pessoa").Guid;
                string sql = $"SELECT DISTINCT \"{g}\".ID FROM pessoa \"{g}\" WHERE  ( (\"{g}\".nome ILIKE 'a%' OR \"{g}\".nome ILIKE '%z%') AND \"{g}\".cidade = 'Rio' ) ";

                DataTable resultado = PesquisaVisualBO.ExecutarPesquisaVisual(sql, usuario, Ferramenta.PesquisaVisual, Ip, banco.Conexoes);
                List<long> ids = resultado.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt64(r[0])).Distinct().ToList();
                List<Entidade> entidades = EntidadeBO.RecuperaEntidadesPelosIDs(pessoa, ids, banco.Conexoes, usuario);

                Assert.Equal(new[] { "Ana", "Liz" }, Nomes(entidades));
            }
        }

        [Theory]
        [InlineData(BancoDeDados.Postgre, "ILIKE 'a%'", "ILIKE 'Rio'")]
        [InlineData(BancoDeDados.MySQL, "LIKE 'a%'", "= 'Rio'")]
        public void PesquisaVisualPontuada_RanksTheEntitiesByTheirPoints(BancoDeDados tipo, string comecaComA, string igualARio)
        {
            var (banco, pessoa, usuario) = Base(tipo);
            using (banco)
            {
                // One CASE column per condition (GerarColunaDePontuacaoParaObjetos), with that engine's operators, each
                // aliased by the Guid and the first condition's attribute object's text; the window adds every non-ID
                // column of an entity's row into its score (SomarPontuacaoEntidades).
                string g = new Entidade(pessoa, 1, "pessoa").Guid;
                string alias = g + pessoa.Atributos[0].ToString();
                string sql = $"SELECT DISTINCT \"{g}\".ID, CASE WHEN \"{g}\".nome {comecaComA} THEN 10 ELSE 0 END AS \"{alias}\", "
                           + $"CASE WHEN \"{g}\".cidade {igualARio} THEN 5 ELSE 0 END AS \"{alias}\" FROM pessoa \"{g}\"";

                DataTable resultado = PesquisaVisualPontuadaBO.ExecutarPesquisaVisual(sql, usuario, Ferramenta.PesquisaPontuada, Ip, banco.Conexoes);
                var pontos = resultado.Rows.Cast<DataRow>().ToDictionary(r => System.Convert.ToInt64(r[0]), r => System.Convert.ToDouble(r[1]) + System.Convert.ToDouble(r[2]));
                var ranking = EntidadeBO.RecuperaEntidadesPelosIDs(pessoa, pontos.Keys.ToList(), banco.Conexoes, usuario)
                    .Select(e => (nome: Nomes(new[] { e }).Single(), pontos: pontos[e.IdBanco]))
                    .OrderByDescending(p => p.pontos).ToList();

                Assert.Equal(new[] { ("Ana", 15d), ("Alice", 10d), ("Liz", 5d), ("Bia", 0d) }, ranking);
            }
        }

        [Theory]
        [InlineData(BancoDeDados.Postgre)]
        [InlineData(BancoDeDados.MySQL)]
        public void PesquisaVisualPontuada_SavedAsNew_GetsItsIdReadsBackAndIsAuditedUnderThatId(BancoDeDados tipo)
        {
            using var banco = new DalBanco(tipo);
            Usuario usuario = DalBanco.Usuario();
            // PesquisaVisualPontuada.Salvar: a new search (ID still 0) stored as bytes; the window keeps the returned id.
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Ranking", IDUsuarioCriacao = usuario.UsuarioID, DataCriacao = System.DateTime.Now, ArquivoBinario = new byte[] { 1, 2, 3 } };
            int id = PesquisaVisualPontuadaBO.InserirPesquisaVisual(arquivo, usuario, Ferramenta.PesquisaPontuada, Ip, banco.Conexoes);

            Assert.Equal(new byte[] { 1, 2, 3 }, PesquisaVisualPontuadaBO.GetPesquisa(id, banco.Conexoes));
            Assert.Contains(LogBO.RecuperarTodosOsRegistros(usuario, Ferramenta.Log, Ip, banco.Conexao), l => l.ObjetoID == id);
        }

        /// <summary>
        /// A set condition on a link, as the expansion's filter builds it (EntidadeBO on the Caseboard base,
        /// BancoTemporarioBO on a temporary one) and runs it (AplicarCondicoes' query, EntidadeDAL.Buscar) on the base
        /// that holds the sets: of the links in the model's table, only those the set holds stay.
        /// </summary>
        [Fact]
        public void SetConditionOnALink_KeepsOnlyTheLinksTheSetHolds()
        {
            var (banco, pessoa, usuario) = Base();
            using (banco)
            {
                var conhece = new LigacaoModelo { NomeTabelaBanco = "conhece" };
                conhece.SetNome("Conhece");
                banco.CriarTabelaDoModelo(conhece, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");
                Entidade ana = Preencher(pessoa, "Ana", "Recife"), bia = Preencher(pessoa, "Bia", "Natal");
                foreach (Entidade entidade in new[] { ana, bia })
                    EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, Ip, banco.Conexoes);
                Ligacao primeira = DalBanco.NovaLigacao(conhece, ana, bia, 1), segunda = DalBanco.NovaLigacao(conhece, bia, ana, 1);
                foreach (Ligacao ligacao in new[] { primeira, segunda })
                    LigacaoBO.Inserir(ligacao, usuario, Ferramenta.AnaliseDeVinculos, Ip, new DBHelper(banco.Conexao));
                var modelo = new Modelo { Entidades = { pessoa }, Ligacoes = { conhece } };
                int conjunto = ConjuntoBO.Inserir(modelo, new Conjunto { Nome = "Contatos", DataCriacao = System.DateTime.Now }, new List<Entidade>(), new List<Ligacao> { primeira }, usuario, Ferramenta.Conjuntos, Ip, banco.Conexoes);

                // The link drawn on the search board, aliased by its Guid plus "lig".
                Ligacao desenhada = DalBanco.NovaLigacao(conhece, ana, bia, 1);
                desenhada.Guid = "l1";
                var condicao = new PesquisaVisualCondicao(new List<AtributoModelo>(), new List<AtributoModelo>()) { Objeto = desenhada, Tipo = TipoCondicaoPesquisa.CondicaoConjunto, IdCondicao = conjunto, Selecionado = true };
                const BindingFlags privado = BindingFlags.NonPublic | BindingFlags.Static;
                foreach (object fragmento in new[] {
                    typeof(EntidadeBO).GetMethod("GerarCondicaoDeConjuntoParaObjetos", privado).Invoke(null, new object[] { condicao, "" }),
                    typeof(BancoTemporarioBO).GetMethod("GerarCondicaoDeConjuntoParaObjetos", privado).Invoke(null, new object[] { condicao }) })
                {
                    string query = string.Format("SELECT id FROM {0} {1} WHERE id IN ({2}) " + fragmento, "conhece", "\"l1lig\"", primeira.IdBanco + "," + segunda.IdBanco);
                    DataTable linhas = new EntidadeDAL(new DBHelper(banco.Conexao), usuario) { Conexoes = banco.Conexoes }.Buscar(query);
                    Assert.Equal(new[] { (long)primeira.IdBanco }, linhas.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt64(r["id"])));
                }
            }
        }

        [Fact]
        public void PesquisaRapida_FindsEntitiesByANameFragment_AndAnEmptyFieldFiltersNothing()
        {
            var (banco, pessoa, usuario) = Base();
            using (banco)
            {
                var modelo = new Modelo { Entidades = { pessoa } };

                List<Entidade> porFragmento = EntidadeBO.BuscaEntidadesPelosAtributos(Preencher(pessoa, "LI", ""), modelo, usuario, Ip, Ferramenta.PesquisaRapida, banco.Conexoes);
                Assert.Equal(new[] { "Alice", "Liz" }, Nomes(porFragmento));

                // A text box left empty adds no criterion for its attribute: every entity is found.
                List<Entidade> semCondicao = EntidadeBO.BuscaEntidadesPelosAtributos(Preencher(pessoa, "", ""), modelo, usuario, Ip, Ferramenta.PesquisaRapida, banco.Conexoes);
                Assert.Equal(new[] { "Alice", "Ana", "Bia", "Liz" }, Nomes(semCondicao));
            }
        }

        // Another user's proxies: one shares its configuration, the other its visual search; each public list holds its own one.
        [Fact]
        public void ProxyWS_PublicVisualSearchesAndPublicConfigurations_AreListedApart()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ProxyWSBO.Inserir(2, new byte[] { 1 }, "Configuracao", true, false, banco.Conexao);
            ProxyWSBO.Inserir(2, new byte[] { 2 }, "Busca", false, true, banco.Conexao);

            Assert.Equal(new[] { "Busca" }, ProxyWSBO.GetBuscasVisuaisProxysWSPublicas(1, banco.Conexao).Select(p => p.Nome));
            Assert.Equal(new[] { "Configuracao" }, ProxyWSBO.GetConfiguracoesProxysWSPublicas(1, banco.Conexao).Select(p => p.Nome));
        }
    }
}
