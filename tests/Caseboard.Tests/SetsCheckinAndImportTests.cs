using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using ExcelDataReader;
using GenericParsing;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Sets and check-in, SIMBA, data import and quick entry through the BLL/DAL calls their windows
    /// make, with the arguments the windows pass; the windows are WPF and don't run here.
    /// </summary>
    public class SetsCheckinAndImportTests
    {
        static AtributoModelo Atributo(string nome, bool discriminador = false, bool obrigatorio = false)
        {
            var atributo = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Discriminador = discriminador, Obrigatorio = obrigatorio };
            atributo.SetNome(nome);
            return atributo;
        }

        static EntidadeModelo Modelo(string nome, string tabela, params AtributoModelo[] atributos)
        {
            var modelo = new EntidadeModelo { NomeTabelaBanco = tabela, Icones = { tabela } };
            modelo.Atributos.AddRange(atributos);
            modelo.SetNome(nome);
            return modelo;
        }

        /// <summary>Pessoa: "nome" is the required discriminator; "apelido", "cidade", "profissao" are plain text.</summary>
        static EntidadeModelo Pessoa() => Modelo("Pessoa", "pessoa", Atributo("nome", true, true), Atributo("apelido"), Atributo("cidade"), Atributo("profissao"));

        static void CriarTabela(DalBanco banco, EntidadeModelo modelo) =>
            banco.CriarTabelaDoModelo(modelo, AtributoHelper.GetAtributosPadraoEntidade(), "etiquetapersonalizada", "icone", "imagemexibicao", "idsbancostemporarios", "chavesbasesintegradas");

        /// <summary>An entity with the given values set as the windows set them (AtributoHelper.SetValorAtributo); null leaves one out.</summary>
        static Entidade Nova(EntidadeModelo modelo, Usuario usuario, params string[] valores)
        {
            var entidade = new Entidade(modelo, usuario.UsuarioID, modelo.NomeTabelaBanco);
            JObject j = entidade.GetJAtributos();
            for (int i = 0; i < valores.Length; i++)
                if (valores[i] != null)
                    AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = modelo.Atributos[i], ValorAtributo = valores[i] });
            entidade.SetJAtributos(j, true);
            return entidade;
        }

        static string Valor(Entidade entidade, string atributo) =>
            AtributoHelper.GetValorAtributo(entidade.GetJAtributos(), new AtributoHelperGetParametros { AtributoModelo = entidade.EntidadeModelo.Atributos.First(a => a.Nome == atributo), RetornarComoString = true })?.ToString() ?? "";

        // Stored: apelido A, no cidade, profissao X. Checked in: apelido B, cidade Rio, no profissao.
        // Mesclar fills the target's gaps, Atualizar writes the source's non-empty values, Substituir writes the source whole;
        // the check-in options take the item as source and the stored record as target, the database options the reverse.
        // An empty value is never written (AtributoHelper.SetValorAtributo leaves the JSON, EntidadeDAL.Alterar skips it), so
        // what Substituir would empty keeps the target's value.
        [Theory]
        [InlineData(OpcoesCheckin.checkinMesclar, "A", "Rio", "X")]
        [InlineData(OpcoesCheckin.checkinAtualizar, "B", "Rio", "X")]
        [InlineData(OpcoesCheckin.checkinSubstituir, "B", "Rio", "X")]
        [InlineData(OpcoesCheckin.bancoMesclar, "B", "Rio", "X")]
        [InlineData(OpcoesCheckin.bancoAtualizar, "A", "Rio", "X")]
        [InlineData(OpcoesCheckin.bancoSubstituir, "A", "Rio", "X")]
        public void Checkin_EachOptionTheWindowOffers_UpdatesTheStoredEntity_AndTheSetHoldsIt(OpcoesCheckin opcao, string apelido, string cidade, string profissao)
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            CriarTabela(banco, pessoa);
            Entidade guardada = Nova(pessoa, usuario, "Ana", "A", null, "X");
            EntidadeBO.Inserir(guardada, guardada.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);

            // Checkin.Executar: an item with no id is looked up by its discriminators, then AlterarEntidade.
            var helper = new DBHelper(banco.Conexao);
            using var historico = new DalBanco(BancoDeDados.Postgre);
            CriarTabela(historico, pessoa);
            new DBHelper(historico.Conexao).ExecuteNonQuery("ALTER TABLE pessoa DROP CONSTRAINT pessoa_pkey");
            var conexoes = new Dictionary<string, DBHelper> { ["Analise"] = helper, ["Historico"] = new DBHelper(historico.Conexao) };
            Entidade item = Nova(pessoa, usuario, "Ana", "B", "Rio", null);
            Entidade doBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(item, usuario, helper);
            item.IdBanco = doBanco.IdBanco;
            bool checkin = opcao <= OpcoesCheckin.checkinSubstituir;
            Assert.True(checkin
                ? EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(opcao, item, doBanco, usuario, Ferramenta.Conjuntos, "127.0.0.1", conexoes)
                : EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(opcao, doBanco, item, usuario, Ferramenta.Conjuntos, "127.0.0.1", conexoes));
            if (checkin) item = doBanco;

            // The set of all checked-in items (ConjuntoTipo.Tudo), as the window makes it at the end.
            var modelo = new Modelo { Entidades = { pessoa } };
            var conjunto = new Conjunto { Nome = "Checkin", DataCriacao = DateTime.Now, UsuarioIDCriacao = usuario.UsuarioID, Tipo = ConjuntoTipo.Tudo };
            ConjuntoBO.InserirCheckin(modelo, conjunto, new List<Entidade> { item }, new List<Ligacao>(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);

            Conjunto salvo = ConjuntoBO.GetConjuntosSemObjetos(modelo, usuario, banco.Conexoes).Single();
            Entidade lida = ConjuntoBO.GetEntidadesConjunto(modelo, salvo, usuario, banco.Conexoes).Single();
            Assert.Equal(guardada.IdBanco, lida.IdBanco);
            Assert.Equal(("Ana", apelido, cidade, profissao), (Valor(lida, "nome"), Valor(lida, "apelido"), Valor(lida, "cidade"), Valor(lida, "profissao")));
        }

        // A new set (no id yet) named as a set already in that folder: the check-in (InserirCheckin), the "add to a
        // new set" window (Inserir) and InserirConjuntoMesmaPastaPai add their items to that set and give back its id.
        [Fact]
        public void NewSetNamedAsAnExistingOneInItsFolder_AddsTheItemsToThatSet()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            CriarTabela(banco, pessoa);
            var modelo = new Modelo { Entidades = { pessoa } };
            List<Entidade> Membro(string nome)
            {
                Entidade entidade = Nova(pessoa, usuario, nome);
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
                return new List<Entidade> { entidade };
            }
            Conjunto Novo(int pasta) => new Conjunto { Nome = "Checkin", PastaUsuarioID = pasta, DataCriacao = DateTime.Now, UsuarioIDCriacao = usuario.UsuarioID, Tipo = ConjuntoTipo.Tudo };

            int id = ConjuntoBO.InserirCheckin(modelo, Novo(-1), Membro("Ana"), new List<Ligacao>(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            Conjunto salvo = ConjuntoBO.GetConjuntosSemObjetos(modelo, usuario, banco.Conexoes).Single();

            Assert.Equal(id, ConjuntoBO.InserirCheckin(modelo, Novo(salvo.PastaUsuarioID), Membro("Bia"), new List<Ligacao>(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes));
            Assert.Equal(id, ConjuntoBO.Inserir(modelo, Novo(salvo.PastaUsuarioID), Membro("Caio"), new List<Ligacao>(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes));
            Assert.Equal(id, ConjuntoBO.InserirConjuntoMesmaPastaPai(modelo, Novo(salvo.PastaUsuarioID), Membro("Davi"), new List<Ligacao>(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes));
            Assert.Single(ConjuntoBO.GetConjuntosSemObjetos(modelo, usuario, banco.Conexoes));
            Assert.Equal(new[] { "Ana", "Bia", "Caio", "Davi" }, ConjuntoBO.GetEntidadesConjunto(modelo, salvo, usuario, banco.Conexoes).Select(e => Valor(e, "nome")).OrderBy(n => n));
        }

        // The same check-in into a temporary base (Checkin.AlterarEntidadeBancoTemporario, BancoTemporarioBO), the item
        // (made by another user) also bringing a standard attribute (Origem) that the stored record lacks: Mesclar fills
        // that gap too, Substituir writes it with the rest of the item; the record keeps who created it.
        [Theory]
        [InlineData(OpcoesCheckin.checkinMesclar, "A")]
        [InlineData(OpcoesCheckin.checkinSubstituir, "B")]
        public void CheckinIntoATemporaryBase_UpdatesTheStoredEntity_StandardAttributesIncluded(OpcoesCheckin opcao, string apelido)
        {
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            string arquivo = Path.Combine(Path.GetTempPath(), "cbcheckin_" + Guid.NewGuid().ToString("N") + ".db");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 1, GuID = Guid.NewGuid(), Entidades = { pessoa } };
            var banco = new BancoTemporario("Checkin", arquivo, null, modelo.GuID.ToString());
            try
            {
                BancoTemporarioBO.AplicarTabelas(banco, modelo);
                banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);
                DBHelper helper = DalBanco.SQLite(arquivo);
                BancoTemporarioBO.InserirEntidade(Nova(pessoa, usuario, "Ana", "A", null, "X"), banco, helper);

                Entidade item = Nova(pessoa, DalBanco.Usuario(2), "Ana", "B", "Rio", null);
                JObject j = item.GetJAtributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(item) { AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().First(a => a.Nome == "Origem"), ValorAtributo = "Delegacia" });
                item.SetJAtributos(j, true);
                Entidade doBanco = BancoTemporarioBO.GetEntidadesPelosDiscriminadores(item, usuario, banco, helper);
                Assert.True(BancoTemporarioBO.AlteraEntidadeComAcoesParaRegistrosDuplicados(opcao, item, doBanco, usuario, banco, helper));

                Entidade lida = BancoTemporarioBO.GetEntidadePeloID(ObjetoHelper.GetIdBancoTemporario(doBanco, banco.GuidBanco), pessoa, usuario, banco, helper);
                Assert.Equal(("Ana", apelido, "Rio", "X"), (Valor(lida, "nome"), Valor(lida, "apelido"), Valor(lida, "cidade"), Valor(lida, "profissao")));
                JToken padrao = lida.GetJAtributos()["AtributosPadrao"];
                Assert.Equal(("Delegacia", "1"), (padrao["Origem"]?.ToString(), padrao["UsuarioIdCriacao"]?.ToString()));
            }
            finally
            {
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        // CheckinHelper/CadastroRapido check in through the overload that takes the connection object: the item's
        // standard attribute (Origem), which the stored record lacks, is merged (Mesclar) or written (Substituir).
        [Theory]
        [InlineData(OpcoesCheckin.checkinMesclar)]
        [InlineData(OpcoesCheckin.checkinSubstituir)]
        public void Checkin_ThroughTheConnectionObject_WritesTheItemsStandardAttributes(OpcoesCheckin opcao)
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            using var historico = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            CriarTabela(banco, pessoa);
            CriarTabela(historico, pessoa);
            new DBHelper(historico.Conexao).ExecuteNonQuery("ALTER TABLE pessoa DROP CONSTRAINT pessoa_pkey");
            Entidade guardada = Nova(pessoa, usuario, "Ana", "A");
            EntidadeBO.Inserir(guardada, guardada.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);

            Entidade item = Nova(pessoa, usuario, "Ana", "B", "Rio");
            JObject j = item.GetJAtributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(item) { AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().First(a => a.Nome == "Origem"), ValorAtributo = "Delegacia" });
            item.SetJAtributos(j, true);
            Entidade doBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(item, usuario, new DBHelper(banco.Conexao));
            item.IdBanco = doBanco.IdBanco;
            var conexoes = new ConexaoCaseboard { ConexaoServidorAnalise = banco.Conexao, ConexaoServidorHistorico = historico.Conexao };
            Assert.True(EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(opcao, item, doBanco, usuario, Ferramenta.Conjuntos, "127.0.0.1", conexoes));

            Assert.Equal("Delegacia", new DBHelper(banco.Conexao).ExecuteScalar($"SELECT origem FROM pessoa WHERE id = {guardada.IdBanco}", false)?.ToString());
        }

        // Checkin.Executar on a link with Substituir: the item's standard attributes are written over the stored link's.
        [Fact]
        public void Checkin_SubstituirOnALink_WritesTheItemsStandardAttributes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            var usa = new LigacaoModelo { NomeTabelaBanco = "usa" };
            usa.SetNome("Usa");
            CriarTabela(banco, pessoa);
            banco.CriarTabelaDoModelo(usa, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");
            using var historico = new DalBanco(BancoDeDados.Postgre);
            historico.CriarTabelaDoModelo(usa, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");
            new DBHelper(historico.Conexao).ExecuteNonQuery("ALTER TABLE usa DROP CONSTRAINT usa_pkey");
            Entidade ana = Nova(pessoa, usuario, "Ana"), bia = Nova(pessoa, usuario, "Bia");
            EntidadeBO.Inserir(ana, ana.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            EntidadeBO.Inserir(bia, bia.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            Ligacao ComOrigem(string origem)
            {
                Ligacao ligacao = DalBanco.NovaLigacao(usa, ana, bia, usuario.UsuarioID);
                JObject j = ligacao.GetJAtributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao().First(a => a.Nome == "Origem"), ValorAtributo = origem });
                ligacao.SetJAtributos(j, true);
                return ligacao;
            }
            Ligacao guardada = ComOrigem("Fonte A");
            LigacaoBO.Inserir(guardada, usuario, Ferramenta.Conjuntos, "127.0.0.1", new DBHelper(banco.Conexao));

            var helpers = new Dictionary<TipoConexao, DBHelper> { [TipoConexao.Analise] = new DBHelper(banco.Conexao), [TipoConexao.Historico] = new DBHelper(historico.Conexao) };
            Assert.True(LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin.checkinSubstituir, ComOrigem("Fonte B"), guardada, usuario, Ferramenta.Conjuntos, "127.0.0.1", helpers));

            Assert.Equal("Fonte B", new DBHelper(banco.Conexao).ExecuteScalar($"SELECT origem FROM usa WHERE id = {guardada.IdBanco}", false).ToString());
        }

        // CheckinColab with a check-in option: the local item (its own id) is written over its shared duplicate's row.
        [Theory]
        [InlineData(OpcoesCheckin.checkinAtualizar)]
        [InlineData(OpcoesCheckin.checkinSubstituir)]
        public void CheckinColab_TheOverwriteOptions_UpdateTheSharedRow(OpcoesCheckin opcao)
        {
            using var banco = new DalBanco(BancoDeDados.Postgre, "colab");
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            CriarTabela(banco, pessoa);
            Entidade compartilhada = Nova(pessoa, usuario, "Ana", "A", null, "X");
            ColabBO.InserirEntidade(compartilhada, usuario, "127.0.0.1", banco.Conexao);
            Entidade local = Nova(pessoa, usuario, "Ana", "B", "Rio", "X");
            local.IdBanco = compartilhada.IdBanco + 10;

            Assert.True(ColabBO.AlteraComAcoesParaRegistrosDuplicadosEntidade(opcao, local, compartilhada, 1, usuario, "127.0.0.1", banco.Conexao));

            DataRow linha = new DBHelper(banco.Conexao).DataAdapter("SELECT id, apelido, cidade FROM pessoa").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal((compartilhada.IdBanco, "B", "Rio"), (Convert.ToInt32(linha["id"]), linha["apelido"].ToString(), linha["cidade"].ToString()));

            // The same for a link: its shared row takes the local item's value; a save that fails (the shared base has
            // no table for the link's type) is reported to CheckinColab, not counted as updated.
            var usa = new LigacaoModelo { NomeTabelaBanco = "usa", Atributos = { Atributo("meio") } };
            usa.SetNome("Usa");
            banco.CriarTabelaDoModelo(usa, AtributoHelper.GetAtributosPadraoLigacao(), "direcao", "etiquetapersonalizada");
            Entidade bia = Nova(pessoa, usuario, "Bia");
            ColabBO.InserirEntidade(bia, usuario, "127.0.0.1", banco.Conexao);
            Ligacao ligacaoColab = DalBanco.NovaLigacao(usa, compartilhada, bia, usuario.UsuarioID);
            ColabBO.InserirLigacao(ligacaoColab, usuario, "127.0.0.1", banco.Conexao);
            Ligacao LigacaoLocal(LigacaoModelo modelo)
            {
                Ligacao ligacao = DalBanco.NovaLigacao(modelo, compartilhada, bia, usuario.UsuarioID);
                JObject j = ligacao.GetJAtributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = usa.Atributos[0], ValorAtributo = "Telefone" });
                ligacao.SetJAtributos(j, true);
                return ligacao;
            }
            Assert.True(ColabBO.AlteraComAcoesParaRegistrosDuplicadosLigacao(opcao, LigacaoLocal(usa), ligacaoColab, 1, usuario, "127.0.0.1", banco.Conexao));
            Assert.Equal("Telefone", new DBHelper(banco.Conexao).ExecuteScalar("SELECT meio FROM usa", false)?.ToString());

            var conhece = new LigacaoModelo { NomeTabelaBanco = "conhece", Atributos = { usa.Atributos[0] } };
            conhece.SetNome("Conhece");
            Ligacao semTabela = DalBanco.NovaLigacao(conhece, compartilhada, bia, usuario.UsuarioID);
            semTabela.IdBanco = ligacaoColab.IdBanco;
            Assert.ThrowsAny<Exception>(() => ColabBO.AlteraComAcoesParaRegistrosDuplicadosLigacao(opcao, LigacaoLocal(conhece), semTabela, 1, usuario, "127.0.0.1", banco.Conexao));
        }

        [Fact]
        public void Simba_TheTransactionsOfTheBaseTheTestWrites_AreSummarisedForTheDashboard()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            // The SIMBA base as the banks' files land in it: two cases, their investigated people and statement lines.
            db.ExecuteNonQuery(@"CREATE SCHEMA simba;
                CREATE TABLE simba.caso (id INTEGER, data_cadastro TIMESTAMP);
                CREATE TABLE simba.investigado (id INTEGER, cpf_cnpj TEXT);
                CREATE TABLE simba.extrato (id INTEGER, natureza TEXT, valor NUMERIC);
                INSERT INTO simba.caso VALUES (1, '2023-02-01'), (2, '2024-03-01'), (3, '2024-07-09');
                INSERT INTO simba.investigado VALUES (1, '0123'), (2, '123'), (3, '456');
                INSERT INTO simba.extrato VALUES (1, 'C', 250.00), (2, 'D', 40.00), (3, 'D', 10.00), (3, 'D', 10.00), (4, 'X', 99.00);");
            var simba = new Conexao { Tipo = BancoDeDados.Postgre, Servidor = banco.Conexao.Servidor, Porta = banco.Conexao.Porta, BancoDeDados = banco.Conexao.BancoDeDados, Usuario = "caseboard", Senha = "caseboard", Schema = "simba" };

            // Simba's dashboard: counts, the statement summary (a repeated line counted once, other natures left out), cases per year.
            Assert.Equal(3, SimbaBO.GetQuantidadeDeCasos(db, simba));
            Assert.Equal(2, SimbaBO.GetQuantidadeDeInvestigados(db, simba));
            SimbaResumo resumo = SimbaBO.GetResumoDeExtrato(db, simba);
            Assert.Equal((250d, 50d, 300d), (resumo.TotalEntradas, resumo.TotalSaidas, resumo.TotalExtrato));
            Assert.Equal(new[] { ("2023", 1), ("2024", 2) }, SimbaBO.GetCasosPorAno(db, simba).Select(c => (c.Ano, c.Casos)));
        }

        // Simba's case dashboard (Simba.xaml.cs): the summary of the selected cases counts their people and accounts.
        [Fact]
        public void Simba_TheSummaryOfTheSelectedCases_CountsTheirPeopleAndAccounts()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            // One case, one bank reply, a current account of an investigated person and a savings account of a company.
            new DBHelper(banco.Conexao).ExecuteNonQuery(@"CREATE SCHEMA simba;
                CREATE TABLE simba.atendimento (id INTEGER, id_caso INTEGER, numero_banco TEXT);
                CREATE TABLE simba.agencia (id INTEGER, id_atendimento INTEGER, numero TEXT);
                CREATE TABLE simba.conta (id INTEGER, id_atendimento INTEGER, id_agencia INTEGER, numero TEXT, tipo INTEGER, movimentacao_conta INTEGER);
                CREATE TABLE simba.pessoa (id INTEGER, id_atendimento INTEGER, cpf_cnpj TEXT, nome TEXT, tipo INTEGER);
                CREATE TABLE simba.titularidade (id_pessoa INTEGER, id_atendimento INTEGER, id_conta INTEGER);
                CREATE TABLE simba.investigado (cpf_cnpj TEXT, nome TEXT);
                INSERT INTO simba.atendimento VALUES (10, 1, '001');
                INSERT INTO simba.agencia VALUES (20, 10, '1234');
                INSERT INTO simba.conta VALUES (30, 10, 20, '5678', 1, 1), (31, 10, 20, '9999', 2, 2);
                INSERT INTO simba.pessoa VALUES (50, 10, '123', 'Ana', 1), (51, 10, '456', 'Lastro SA', 2);
                INSERT INTO simba.titularidade VALUES (50, 10, 30), (51, 10, 31);
                INSERT INTO simba.investigado VALUES ('123', 'Ana');");
            var simba = new Conexao { Tipo = BancoDeDados.Postgre, Servidor = banco.Conexao.Servidor, Porta = banco.Conexao.Porta, BancoDeDados = banco.Conexao.BancoDeDados, Usuario = "caseboard", Senha = "caseboard", Schema = "simba" };

            SimbaResumoCaso resumo = SimbaBO.GetResumoDosCasosSelecionados(new List<CasoSimba> { new CasoSimba { IdCaso = 1 } }, simba);

            Assert.Equal((2, 1, 0, 1, 1), (resumo.Envolvidos.Total, resumo.Envolvidos.Investigados.PessoaFisica, resumo.Envolvidos.Investigados.PessoaJuridica, resumo.Envolvidos.NaoInvestigados.Total, resumo.Envolvidos.NaoInvestigados.PessoaJuridica));
            Assert.Equal((1, 1, 1, 1, 1, 0), (resumo.Contas.Bancos, resumo.Contas.Agencias, resumo.Contas.Corrente.Total, resumo.Contas.Corrente.Ativa, resumo.Contas.Poupanca.Total, resumo.Contas.Poupanca.Ativa));
        }

        /// <summary>
        /// Importador/ImportarEmLote read a file through ImportadorHelper (GenericParsing for text, ExcelDataReader's
        /// AsDataSet for sheets, with these settings) and map each row as ImportadorHelper.CriarEntidade does: each bound
        /// column set on a new entity of the bound model, a required attribute left empty dropping the row. That
        /// mapping lives in the UI project, so it is repeated here; the entities and link then go to EntidadeBO/LigacaoBO.
        /// </summary>
        static Entidade Mapear(DataRow linha, EntidadeModelo modelo, Usuario usuario, params string[] colunas)
        {
            var entidade = new Entidade(modelo, usuario.UsuarioID, modelo.NomeTabelaBanco);
            JObject j = entidade.GetJAtributos();
            var parametros = new AtributoHelperSetParametros { NomeObjeto = modelo.Nome, AtributosDiscriminadores = modelo.AtributosDiscriminadores, GerarHash = false };
            for (int i = 0; i < colunas.Length; i++)
            {
                parametros.AtributoModelo = modelo.Atributos[i];
                parametros.ValorAtributo = linha[colunas[i]].ToString();
                if (parametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(parametros.ValorAtributo)) return null;
                AtributoHelper.SetValorAtributo(j, parametros);
            }
            AtributoHelper.SetHashDiscriminadores(j, new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true, AtributosDiscriminadores = modelo.AtributosDiscriminadores, NomeObjeto = modelo.Nome });
            entidade.SetJAtributos(j);
            return entidade;
        }

        [Fact]
        public void Importador_ACsvAndAnXlsx_BecomeEntitiesAndLinks_AndARowMissingARequiredFieldIsDropped()
        {
            string pasta = Directory.CreateTempSubdirectory("importador").FullName;
            string csv = Path.Combine(pasta, "pessoas.csv"), xlsx = Path.Combine(pasta, "pessoas.xlsx");
            File.WriteAllText(csv, "Nome;Telefone\n\"Silva; Ana\";5551\n;5552\nBia;5553\n", Encoding.UTF8);
            var livro = new XSSFWorkbook();
            var folha = livro.CreateSheet("Dados");
            string[][] linhas = { new[] { "Nome", "Telefone" }, new[] { "Caio", "5554" }, new[] { "", "5555" } };
            for (int i = 0; i < linhas.Length; i++)
            {
                var linha = folha.CreateRow(i);
                for (int c = 0; c < 2; c++) if (linhas[i][c] != "") linha.CreateCell(c).SetCellValue(linhas[i][c]);
            }
            using (var arquivo = File.Create(xlsx)) livro.Write(arquivo);

            DataTable tabelaCsv, tabelaXlsx;
            using (var leitor = new GenericParserAdapter(csv) { ColumnDelimiter = ';', FirstRowHasHeader = true, TextQualifier = '"' })
                tabelaCsv = leitor.GetDataSet().Tables[0];
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using (var fluxo = new FileStream(xlsx, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var leitor = ExcelReaderFactory.CreateReader(fluxo))
                tabelaXlsx = leitor.AsDataSet(new ExcelDataSetConfiguration
                {
                    UseColumnDataType = false,
                    ConfigureDataTable = _ => new ExcelDataTableConfiguration { UseHeaderRow = true, MaxRows = 0 }
                }).Tables[0];

            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Modelo("Pessoa", "pessoa", Atributo("nome", true, true));
            EntidadeModelo telefone = Modelo("Telefone", "telefone", Atributo("numero", true));
            var usa = new LigacaoModelo { NomeTabelaBanco = "usa" };
            usa.SetNome("Usa");
            CriarTabela(banco, pessoa);
            CriarTabela(banco, telefone);
            banco.CriarTabelaDoModelo(usa, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");

            var importadas = new List<string>();
            foreach (DataRow linha in tabelaCsv.Rows.Cast<DataRow>().Concat(tabelaXlsx.Rows.Cast<DataRow>()))
            {
                Entidade p = Mapear(linha, pessoa, usuario, "Nome"), t = Mapear(linha, telefone, usuario, "Telefone");
                if (p == null) continue;
                EntidadeBO.Inserir(p, p.GetJAtributos(), usuario, Ferramenta.Importador, "127.0.0.1", banco.Conexoes);
                EntidadeBO.Inserir(t, t.GetJAtributos(), usuario, Ferramenta.Importador, "127.0.0.1", banco.Conexoes);
                LigacaoBO.Inserir(DalBanco.NovaLigacao(usa, p, t, usuario.UsuarioID), usuario, Ferramenta.Importador, "127.0.0.1", new DBHelper(banco.Conexao));
                importadas.Add(Valor(p, "nome"));
            }

            // The quoted name keeps its delimiter; the two rows without a name (one per file) are left out.
            Assert.Equal(new[] { "Silva; Ana", "Bia", "Caio" }, importadas);
            Entidade caio = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova(pessoa, usuario, "Caio"), usuario, banco.Conexoes);
            Assert.Equal("5554", Valor(EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova(telefone, usuario, "5554"), usuario, banco.Conexoes), "numero"));
            Assert.Equal(3L, Convert.ToInt64(new DBHelper(banco.Conexao).ExecuteScalar("SELECT COUNT(*) FROM usa", false)));
            Assert.Null(EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova(telefone, usuario, "5552"), usuario, banco.Conexoes));
            Assert.NotNull(caio);
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void CadastroRapido_AnEntityEntered_IsSavedOnce()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            CriarTabela(banco, pessoa);

            // CheckinHelper.GravarEntidadeNoBanco, as btnInserirEntidadePrincipal calls it: not found by its
            // discriminators, so inserted, with the window's (empty) segmentation.
            Entidade entrada = Nova(pessoa, usuario, "Davi", "D", "Recife", null);
            var analise = new DBHelper(banco.Conexao);
            Assert.Null(EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(entrada, usuario, analise));
            EntidadeBO.Inserir(entrada, entrada.GetJAtributos(), usuario, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            SegmentacaoBO.Inserir(new ParametrosCheckin().Segmentacoes, entrada, usuario, banco.Conexoes);

            Entidade lida = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova(pessoa, usuario, "Davi"), usuario, analise);
            Assert.Equal((entrada.IdBanco, "D", "Recife"), (lida.IdBanco, Valor(lida, "apelido"), Valor(lida, "cidade")));
        }
    }
}
