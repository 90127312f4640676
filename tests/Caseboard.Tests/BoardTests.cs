using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The link-analysis board through the backend paths the window calls: saving and opening a board
    /// (BoardBO, Crypto4sec), exploding an entity into its linked ones (the temporary base's search) and the
    /// PageRank centrality. The board's visuals, its other centralities and the Word report are WPF code in
    /// the UI, which the tests can't run.
    /// </summary>
    public class BoardTests
    {
        static AtributoModelo Atributo(string nome)
        {
            var atributo = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Discriminador = true };
            atributo.SetNome(nome);
            return atributo;
        }

        static EntidadeModelo Modelo(string nome, string tabela)
        {
            var modelo = new EntidadeModelo { NomeTabelaBanco = tabela, Atributos = { Atributo("nome") }, Icones = { tabela } };
            modelo.SetNome(nome);
            return modelo;
        }

        static LigacaoModelo ModeloLigacao(string nome, string tabela)
        {
            var modelo = new LigacaoModelo { NomeTabelaBanco = tabela };
            modelo.SetNome(nome);
            return modelo;
        }

        static Entidade Nova(EntidadeModelo modelo, string nome)
        {
            var entidade = new Entidade(modelo, 1, modelo.NomeTabelaBanco);
            JObject j = entidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = modelo.Atributos[0], ValorAtributo = nome });
            entidade.SetJAtributos(j, true);
            return entidade;
        }

        static string Nome(Entidade entidade) =>
            AtributoHelper.GetValorAtributo(entidade.GetJAtributos(), new AtributoHelperGetParametros { AtributoModelo = entidade.EntidadeModelo.Atributos[0] })?.ToString();

        [Fact]
        public void Board_EntitiesAndLinksSavedThroughBoardBO_AreReadBack()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Modelo("Pessoa", "pessoa");
            Entidade ana = Nova(pessoa, "Ana"), bia = Nova(pessoa, "Bia");
            Ligacao conhece = DalBanco.NovaLigacao(ModeloLigacao("Conhece", "conhece"), ana, bia, usuario.UsuarioID);

            // The board as the window saves it (AnaliseDeVinculos.SalvarNoBanco): its JSON, ciphered with the board key.
            var jBoard = new JObject
            {
                ["EntidadesVisuais"] = new JArray(new[] { ana, bia }.Select(e => new JObject { ["Entidade"] = Json(e), ["RectImagemExibicao"] = "10;20;32;32" })),
                ["LigacoesVisuais"] = new JArray(new JObject { ["Ligacao"] = conhece.GetJAtributos(), ["GuidEntidadeA"] = ana.Guid, ["GuidEntidadeB"] = bia.Guid })
            };
            var arquivo = new ArquivoCaseboard
            {
                NomeArquivo = "Operacao", IDUsuarioCriacao = usuario.UsuarioID, DataCriacao = DateTime.Now, IDPasta = 0,
                ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jBoard.ToString(), "<CHAVE_CRIPTOGRAFIA_BOARD>"))
            };
            arquivo.ID = BoardBO.InserirBoard(arquivo, usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);

            // Opened again as the window opens a board from the database.
            ArquivoCaseboard lido = BoardBO.GetBoard(arquivo.ID, banco.Conexoes);
            JObject jLido = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(lido.ArquivoBinario), "<CHAVE_CRIPTOGRAFIA_BOARD>"));
            List<Entidade> entidades = jLido["EntidadesVisuais"].Select(j => new Entidade(j["Entidade"]) { EntidadeModelo = pessoa, Guid = j["Entidade"]["Guid"].ToString() }).ToList();
            Assert.Equal(new[] { "Ana", "Bia" }, entidades.Select(Nome));
            JToken jLigacao = jLido["LigacoesVisuais"].Single();
            Assert.Equal((ana.Guid, bia.Guid), (jLigacao["GuidEntidadeA"].ToString(), jLigacao["GuidEntidadeB"].ToString()));
            Assert.Equal(conhece.GetJAtributos().ToString(), jLigacao["Ligacao"].ToString());
            Assert.Equal("Operacao", BoardBO.GetBoardsDoUsuario(usuario.UsuarioID, banco.Conexoes).Single().NomeArquivo);
        }

        [Fact]
        public void Board_UpdatedWithoutAName_SavesTheCanvasAndKeepsTheName()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Operacao", IDUsuarioCriacao = 1, DataCriacao = DateTime.Now, ArquivoBinario = new byte[] { 1 } };
            arquivo.ID = BoardBO.InserirBoard(arquivo, usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);

            arquivo.NomeArquivo = null;
            arquivo.ArquivoBinario = new byte[] { 2 };
            arquivo.DataUltimaAlteracao = DateTime.Now;
            BoardBO.AlterarBoard(arquivo, usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);

            ArquivoCaseboard lido = BoardBO.GetBoard(arquivo.ID, banco.Conexoes);
            Assert.Equal("Operacao", lido.NomeArquivo);
            Assert.Equal(new byte[] { 2 }, lido.ArquivoBinario);
        }

        static JObject Json(Entidade entidade)
        {
            JObject j = entidade.GetJAtributos();
            j["Guid"] = entidade.Guid;
            return j;
        }

        /// <summary>A temporary base in a new file, with the model's tables as the board makes them.</summary>
        static (BancoTemporario banco, DBHelper helper) BaseTemporaria(Modelo modelo, string arquivo)
        {
            var banco = new BancoTemporario("Operacao", arquivo, null, modelo.GuID.ToString());
            BancoTemporarioBO.AplicarTabelas(banco, modelo);
            banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);
            return (banco, DalBanco.SQLite(arquivo));
        }

        /// <summary>
        /// A link's row as BancoTemporarioBO.InserirLigacao writes it in cbligacoes (its own code reads the links' WPF
        /// brushes, which don't load here).
        /// </summary>
        static void LigarNaBase(DBHelper helper, BancoTemporario banco, string tabela, Entidade a, Entidade b) => helper.ExecuteNonQuery(
            "INSERT INTO cbligacoes (idbancoorigem, nometabela, entidadeaid, entidadebid, hash) VALUES (0, :t, :a, :b, 'h')",
            new List<DBHelper.Parametro> { new("t", tabela), new("a", ObjetoHelper.GetIdBancoTemporario(a, banco.GuidBanco)), new("b", ObjetoHelper.GetIdBancoTemporario(b, banco.GuidBanco)) });

        [Fact]
        public void Explodir_FindsTheEntitiesLinkedToTheSelectedOne_InTheFilteredTables()
        {
            Usuario usuario = DalBanco.Usuario();
            string arquivo = Path.Combine(Path.GetTempPath(), "cbexplodir_" + Guid.NewGuid().ToString("N") + ".db");
            EntidadeModelo pessoa = Modelo("Pessoa", "pessoa"), veiculo = Modelo("Veiculo", "veiculo");
            LigacaoModelo conhece = ModeloLigacao("Conhece", "conhece"), possui = ModeloLigacao("Possui", "possui");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 3, GuID = Guid.NewGuid(), Entidades = { pessoa, veiculo }, Ligacoes = { conhece, possui } };
            try
            {
                var (banco, helper) = BaseTemporaria(modelo, arquivo);
                Entidade ana = Nova(pessoa, "Ana"), bia = Nova(pessoa, "Bia"), caio = Nova(pessoa, "Caio"), carro = Nova(veiculo, "ABC1234");
                foreach (Entidade entidade in new[] { ana, bia, caio, carro })
                    BancoTemporarioBO.InserirEntidade(entidade, banco, helper);
                void Ligar(string tabela, Entidade a, Entidade b) => LigarNaBase(helper, banco, tabela, a, b);
                Ligar("conhece", ana, bia);
                Ligar("possui", ana, carro);
                var dal = new BancoTemporarioDAL(helper);
                long idAna = ObjetoHelper.GetIdBancoTemporario(ana, banco.GuidBanco);

                // The search that Expandir runs for the selected entity: every link of Ana, then only people known to her.
                Assert.Equal(2, dal.BuscarEntidadesLigadas(idAna.ToString()).Rows.Count);
                DataRow linha = dal.BuscarEntidadesLigadas(idAna.ToString(), "'pessoa'", "'conhece'").Rows.Cast<DataRow>().Single();
                long idLigada = Convert.ToInt64(linha["entidadeaid"]) == idAna ? Convert.ToInt64(linha["entidadebid"]) : Convert.ToInt64(linha["entidadeaid"]);
                Entidade ligada = BancoTemporarioBO.GetEntidadePeloID((int)idLigada, pessoa, usuario, banco, helper);
                Assert.Equal("Bia", Nome(ligada));
                Assert.Empty(dal.BuscarEntidadesLigadas(ObjetoHelper.GetIdBancoTemporario(caio, banco.GuidBanco).ToString()).Rows);
            }
            finally
            {
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        /// <summary>
        /// Explodir with conditions (BancoTemporarioBO.Expandir): the rows its search returns are filtered by the
        /// conditions before the board loads them. Expandir then builds the links, whose constructor sets WPF brushes
        /// that don't load here, so the filter it runs (AplicarCondicoes) is called on those rows directly.
        /// </summary>
        [Fact]
        public void Explodir_WithConditions_DropsOnlyTheRowsThatFailThem()
        {
            Usuario usuario = DalBanco.Usuario();
            string arquivo = Path.Combine(Path.GetTempPath(), "cbexplodir_" + Guid.NewGuid().ToString("N") + ".db");
            var valor = new AtributoModelo { Tipo = TipoDeDado.NumeroInteiro, Visivel = true };
            valor.SetNome("valor");
            EntidadeModelo pessoa = Modelo("Pessoa", "pessoa"), veiculo = Modelo("Veiculo", "veiculo");
            veiculo.Atributos.Add(valor);
            LigacaoModelo conhece = ModeloLigacao("Conhece", "conhece"), possui = ModeloLigacao("Possui", "possui");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 3, GuID = Guid.NewGuid(), Entidades = { pessoa, veiculo }, Ligacoes = { conhece, possui } };
            try
            {
                var (banco, helper) = BaseTemporaria(modelo, arquivo);
                Entidade Veiculo(string placa, string v)
                {
                    Entidade entidade = Nova(veiculo, placa);
                    JObject j = entidade.GetJAtributos();
                    AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = valor, ValorAtributo = v });
                    entidade.SetJAtributos(j, true);
                    return entidade;
                }
                // Entity ids 1 to 5 in this order; link ids 1 to 5 in the order of Ligar.
                Entidade ana = Nova(pessoa, "Ana"), bia = Nova(pessoa, "Bia"), caio = Nova(pessoa, "Caio"), gol = Veiculo("GOL1234", "10"), uno = Veiculo("UNO1234", "100");
                foreach (Entidade entidade in new[] { ana, bia, caio, gol, uno })
                    BancoTemporarioBO.InserirEntidade(entidade, banco, helper);
                void Ligar(string tabela, Entidade a, Entidade b) => LigarNaBase(helper, banco, tabela, a, b);
                Ligar("conhece", ana, bia);
                Ligar("conhece", ana, caio);
                Ligar("possui", ana, gol);
                Ligar("possui", bia, gol);
                Ligar("possui", ana, uno);
                var dal = new BancoTemporarioDAL(helper);
                var aplicarCondicoes = typeof(BancoTemporarioBO).GetMethod("AplicarCondicoes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                List<long> Filtrar(Entidade[] selecionadas, PesquisaVisualCondicao condicao)
                {
                    List<long> ids = selecionadas.Select(e => (long)ObjetoHelper.GetIdBancoTemporario(e, banco.GuidBanco)).ToList();
                    DataTable linhas = dal.BuscarEntidadesLigadas(string.Join(",", ids), "pessoa,veiculo", "conhece,possui");
                    var filtradas = (DataTable)aplicarCondicoes.Invoke(null, new object[] { linhas, ids, new List<PesquisaVisualCondicao> { condicao }, usuario, banco });
                    return filtradas.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["id"])).OrderBy(id => id).ToList();
                }

                // People named Bia only: the link to Caio (entity 3) goes; the link with id 3, to the Gol, stays.
                var nomeBia = new PesquisaVisualCondicao(pessoa.Atributos, new List<AtributoModelo>()) { Objeto = Nova(pessoa, ""), Tipo = TipoCondicaoPesquisa.CondicaoCampo, Atributo = pessoa.Atributos[0], Operador = _solrezo.Languages.Lang.Label("Igual_a"), Valor1 = "Bia", Selecionado = true };
                Assert.Equal(new long[] { 1, 3, 5 }, Filtrar(new[] { ana }, nomeBia));
                // Vehicles worth more than 50 in all, per selected person: Ana's (110) pass, Bia's (10) don't, Caio has
                // none. Only Bia's link to the Gol goes; Ana's link to the same Gol stays.
                var somaValor = new PesquisaVisualCondicao(veiculo.Atributos, new List<AtributoModelo> { valor }) { Objeto = Nova(veiculo, ""), Tipo = TipoCondicaoPesquisa.CondicaoSoma, Atributo = valor, Operador = ">", Valor1 = "50", Selecionado = true };
                Assert.Equal(new long[] { 1, 2, 3, 5 }, Filtrar(new[] { ana, bia, caio }, somaValor));
            }
            finally
            {
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        /// <summary>
        /// Expandir with conditions on the Caseboard base (EntidadeBO.Expandir): as above, the filter it runs
        /// (AplicarCondicoes) is called on the rows of its search, whose ids the shipped schema holds as integers.
        /// </summary>
        [Fact]
        public void Expandir_WithConditionsOnTheCaseboardBase_DropsOnlyTheRowsThatFailThem()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Modelo("Pessoa", "pessoa");
            var nascimento = new AtributoModelo { Tipo = TipoDeDado.Data, Visivel = true };
            nascimento.SetNome("nascimento");
            pessoa.Atributos.Add(nascimento);
            LigacaoModelo conhece = ModeloLigacao("Conhece", "conhece");
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            banco.CriarTabelaDoModelo(conhece, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");
            Entidade ana = Nova(pessoa, "Ana"), bia = Nova(pessoa, "Bia"), caio = Nova(pessoa, "Caio");
            foreach (Entidade entidade in new[] { ana, bia, caio })
            {
                JObject j = entidade.GetJAtributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = nascimento, ValorAtributo = entidade == bia ? "2000-01-02" : "1990-05-06" });
                entidade.SetJAtributos(j, true);
            }
            foreach (Entidade entidade in new[] { ana, bia, caio })
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);
            Ligacao comBia = DalBanco.NovaLigacao(conhece, ana, bia, 1), comCaio = DalBanco.NovaLigacao(conhece, ana, caio, 1);
            foreach (Ligacao ligacao in new[] { comBia, comCaio })
                LigacaoBO.Inserir(ligacao, usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", new DBHelper(banco.Conexao));

            // People named Bia only: of Ana's links, the one to Caio goes.
            var helper = new DBHelper(banco.Conexao);
            DataTable linhas = new EntidadeDAL(helper, usuario) { Conexoes = banco.Conexoes }.BuscarEntidadesLigadas(ana.IdBanco.ToString(), "pessoa", "conhece", usuario);
            var nomeBia = new PesquisaVisualCondicao(pessoa.Atributos, new List<AtributoModelo>()) { Objeto = Nova(pessoa, ""), Tipo = TipoCondicaoPesquisa.CondicaoCampo, Atributo = pessoa.Atributos[0], Operador = _solrezo.Languages.Lang.Label("Igual_a"), Valor1 = "Bia", Selecionado = true };
            var filtradas = (DataTable)typeof(EntidadeBO).GetMethod("AplicarCondicoes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { linhas, new List<long> { ana.IdBanco }, new List<PesquisaVisualCondicao> { nomeBia }, usuario, banco.Conexoes, helper });
            Assert.Equal(new long[] { comBia.IdBanco }, filtradas.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["id"])));

            // People born on 2000-01-02 only: "equals" on a date column compares dates, as it does on text.
            DataTable linhasData = new EntidadeDAL(helper, usuario) { Conexoes = banco.Conexoes }.BuscarEntidadesLigadas(ana.IdBanco.ToString(), "pessoa", "conhece", usuario);
            var nascidaEm = new PesquisaVisualCondicao(pessoa.Atributos, new List<AtributoModelo>()) { Objeto = Nova(pessoa, ""), Tipo = TipoCondicaoPesquisa.CondicaoCampo, Atributo = nascimento, Operador = _solrezo.Languages.Lang.Label("Igual_a"), Valor1 = "2000-01-02", Selecionado = true };
            var filtradasData = (DataTable)typeof(EntidadeBO).GetMethod("AplicarCondicoes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { linhasData, new List<long> { ana.IdBanco }, new List<PesquisaVisualCondicao> { nascidaEm }, usuario, banco.Conexoes, helper });
            Assert.Equal(new long[] { comBia.IdBanco }, filtradasData.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["id"])));
        }

        [Fact]
        public void PageRank_OfASmallGraph_AsTheCentralitySidebarAsksForIt()
        {
            // A links to B and C, B to C, C to A; the sidebar's damping 0.85, tolerance 0.0001 and 10 rounds.
            var saidas = new System.Collections.ArrayList { new List<int> { 1, 2 }, new List<int> { 2 }, new List<int> { 0 } };
            double[] rank = new PageRank(saidas, 0.85, 0.0001, 10).ComputePageRank();
            Assert.Equal(new[] { 0.389, 0.214, 0.397 }, rank.Select(r => Math.Round(r, 3)));

            // A node that links nowhere shares its rank with all: the ranks still add up to 1, the hub first.
            var estrela = new System.Collections.ArrayList { new List<int>(), new List<int> { 0 }, new List<int> { 0 }, new List<int> { 0 } };
            double[] rankEstrela = new PageRank(estrela, 0.85, 0.0001, 100).ComputePageRank();
            Assert.Equal(1.0, rankEstrela.Sum(), 6);
            Assert.Equal(0.542, Math.Round(rankEstrela[0], 3));
        }
    }
}
