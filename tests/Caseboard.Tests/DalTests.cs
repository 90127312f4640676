using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    public class DalTests
    {
        [Fact]
        public void DBHelper_BindsParametersAndKeepsTransactionsOnSQLite()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "cbteste_" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                DBHelper db = DalBanco.SQLite(arquivo);
                db.ExecuteNonQuery("CREATE TABLE itens (id INTEGER PRIMARY KEY, nome TEXT, valor TEXT)");
                var pars = new List<DBHelper.Parametro> { new("pid", 1), new("pnome", "Olá"), new("pvalor", null) };
                const string insert = "INSERT INTO itens (id, nome, valor) VALUES (:pid, :pnome, :pvalor)";

                // Inside a transaction the connection stays open whatever fecharConexao says; a rollback undoes and closes.
                db.TransacaoIniciar();
                db.ExecuteNonQuery(insert, pars, true);
                Assert.Equal(ConnectionState.Open, db.ConexaoStatus);
                // A reader closed inside the transaction leaves its connection, and so the transaction, open.
                using (var leitor = db.ExecuteReader("SELECT nome FROM itens"))
                    Assert.True(leitor.Read());
                Assert.Equal(ConnectionState.Open, db.ConexaoStatus);
                db.TransacaoRollback();
                Assert.Equal(ConnectionState.Closed, db.ConexaoStatus);
                Assert.Equal(0L, db.ExecuteScalar("SELECT COUNT(*) FROM itens"));

                db.TransacaoIniciar();
                db.ExecuteNonQuery(insert, pars, true);
                db.TransacaoCommit();

                DataRow linha = db.DataAdapter("SELECT * FROM itens WHERE nome = :pnome",
                    new List<DBHelper.Parametro> { new("pnome", "Olá") }).Tables[0].Rows.Cast<DataRow>().Single();
                Assert.Equal(1L, linha["id"]);
                Assert.Equal(DBNull.Value, linha["valor"]);
                Assert.Equal(ConnectionState.Closed, db.ConexaoStatus);
            }
            finally
            {
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        [Fact]
        public void UsuarioDAL_SavesUserWithGroupAndLogsIn_LogDALReadsAuditBack()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            var dal = new UsuarioDAL(banco.Conexao);

            dal.Inserir(1, "maria", "Maria Souza", "perita", "maria@caso.br", "61999990000", "s3nha!", true, new List<int> { 7 });

            Usuario usuario = dal.GetUsuario("maria", "s3nha!");
            Assert.Equal("Maria Souza", usuario.NomeCompleto);
            Assert.True(usuario.Administrador);
            Assert.NotEqual("s3nha!", usuario.Senha);
            Assert.Equal("maria", dal.GetUsuarios(7).Single().Login);
            Assert.ThrowsAny<Exception>(() => dal.GetUsuario("maria", "outra"));

            dal.Bloquear(usuario.UsuarioID, 1);
            Assert.True(dal.GetUsuario(usuario.UsuarioID).Inativo);
            Assert.ThrowsAny<Exception>(() => dal.GetUsuario("maria", "s3nha!"));

            var log = new LogDAL(banco.Conexao);
            log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, 42, "Entidade", "Inserir", "Inserindo entidade",
                (int)Ferramenta.AnaliseDeVinculos, "Sucesso", "127.0.0.1", "", true);
            DataTable registros = log.RecuperarTodosOsRegistros(usuario, Ferramenta.Log, "127.0.0.1", banco.Conexao).Tables[0];
            DataRow registro = registros.Rows.Cast<DataRow>().Single(r => Convert.ToInt64(r["objetoid"]) == 42);
            Assert.Equal("maria", registro["usuariologin"]);
            Assert.Equal((int)Ferramenta.AnaliseDeVinculos, Convert.ToInt32(registro["ferramenta"]));
        }

        [Fact]
        public void LogDAL_WritesTheQueuedAuditEntriesOfOneObjectTogether()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var log = new LogDAL(banco.Conexao);
            log.ExecutarLogAuditoria(); // nothing queued yet

            log.AddInsertSqlCommand(1, 42, "Pessoa", "Inserir", "inserida");
            log.AddInsertSqlCommand(1, 42, "Pessoa", "Alterar", "alterada");
            log.ExecutarLogAuditoria();

            DataTable linhas = new DBHelper(banco.Conexao).DataAdapter("SELECT acao, descricao FROM cblog WHERE objetoid = 42 ORDER BY acao").Tables[0];
            Assert.Equal(new[] { "Alterar alterada", "Inserir inserida" }, linhas.Rows.Cast<DataRow>().Select(r => r["acao"] + " " + r["descricao"]));
        }

        [Fact]
        public void EntidadeDAL_LigacaoDAL_SaveEntitiesAndLinkAndReadThemBack()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            var nome = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Discriminador = true };
            nome.SetNome("nome");
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Atributos = { nome }, Icones = { "pessoa" } };
            var conhece = new LigacaoModelo { NomeTabelaBanco = "conhece" };
            pessoa.SetNome("Pessoa");
            conhece.SetNome("Conhece");
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "etiquetapersonalizada", "icone", "imagemexibicao", "idsbancostemporarios", "chavesbasesintegradas");
            banco.CriarTabelaDoModelo(conhece, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");

            // As EntidadeBO/LigacaoBO join them: the cb* row first, then the model's table, in one transaction.
            var helper = new DBHelper(banco.Conexao);
            Entidade Salvar(string valor)
            {
                var entidade = new Entidade(pessoa, usuario.UsuarioID, "pessoa");
                JObject j = entidade.GetJAtributos();
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = nome, ValorAtributo = valor });
                entidade.SetJAtributos(j, true);
                helper.TransacaoIniciar();
                var dal = new EntidadeDAL(helper, usuario);
                dal.InserirNaCBEntidade(entidade);
                dal.InserirEntidadeNasTabelasEspecificas(entidade, entidade.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1");
                helper.TransacaoCommit();
                return entidade;
            }
            Entidade ana = Salvar("Ana"), bia = Salvar("Bia");

            Entidade lida = new EntidadeDAL(banco.Conexoes, usuario).RecuperarEntidadePeloID(pessoa, ana.IdBanco, usuario);
            Assert.Equal("Ana", AtributoHelper.GetValorAtributo(lida.GetJAtributos(), new AtributoHelperGetParametros { AtributoModelo = nome }));

            Ligacao ligacao = DalBanco.NovaLigacao(conhece, ana, bia, usuario.UsuarioID);
            helper.TransacaoIniciar();
            new LigacaoDAL(helper, usuario).InserirNaCBLigacoes(ligacao, usuario);
            new LigacaoDAL(helper, usuario).InserirLigacaoNasTabelasEspecificas(ligacao, Ferramenta.AnaliseDeVinculos, "127.0.0.1", usuario);
            helper.TransacaoCommit();

            DataRow linha = new LigacaoDAL(banco.Conexoes, usuario).RecuperaPeloID(conhece, ligacao.IdBanco, usuario).Rows.Cast<DataRow>().Single();
            Assert.Equal((ana.IdBanco, bia.IdBanco), (Convert.ToInt32(linha["entidadeaid"]), Convert.ToInt32(linha["entidadebid"])));

            // A link marked not visible for a group is hidden from that group's users only.
            new DBHelper(banco.Conexao).ExecuteNonQuery($"INSERT INTO cbsegmentacaoligacao (ligacaoid, grupoid, naovisualizar) VALUES ({ligacao.IdBanco}, 1, TRUE)");
            Assert.Empty(new LigacaoDAL(banco.Conexoes, usuario).RecuperaPeloID(conhece, ligacao.IdBanco, usuario).Rows);
            Usuario outroGrupo = DalBanco.Usuario(2);
            outroGrupo.GruposUsuarioPertence[0] = 2;
            Assert.Single(new LigacaoDAL(banco.Conexoes, outroGrupo).RecuperaPeloID(conhece, ligacao.IdBanco, outroGrupo).Rows);
            Assert.ThrowsAny<Exception>(() => new LigacaoDAL(banco.Conexoes, usuario).RecuperaPeloID(ligacao.IdBanco, usuario));

            // Deleting: the link hidden from the user stays; the other group's user deletes it with a second link of that table.
            new LigacaoDAL(banco.Conexoes, usuario).Excluir(ligacao.IdBanco.ToString(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1");
            Assert.Single(new LigacaoDAL(banco.Conexoes, outroGrupo).RecuperaPeloID(conhece, ligacao.IdBanco, outroGrupo).Rows);
            Ligacao outra = DalBanco.NovaLigacao(conhece, bia, ana, usuario.UsuarioID);
            helper.TransacaoIniciar();
            new LigacaoDAL(helper, usuario).InserirNaCBLigacoes(outra, usuario);
            new LigacaoDAL(helper, usuario).InserirLigacaoNasTabelasEspecificas(outra, Ferramenta.AnaliseDeVinculos, "127.0.0.1", usuario);
            helper.TransacaoCommit();
            new LigacaoDAL(banco.Conexoes, outroGrupo).Excluir($"{ligacao.IdBanco},{outra.IdBanco}", outroGrupo, Ferramenta.AnaliseDeVinculos, "127.0.0.1");
            Assert.Equal(0L, new DBHelper(banco.Conexao).ExecuteScalar("SELECT COUNT(*) FROM cbligacoes"));
        }

        [Fact]
        public void ConjuntoDAL_SavesSetWithMembersSeenByItsOwnerOnly()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario dono = DalBanco.Usuario(1);
            var modelo = new EntidadeModelo { NomeTabelaBanco = "pessoa" };
            var membros = new List<Entidade> { new(modelo, 1, "pessoa") { IdBanco = 10 }, new(modelo, 1, "pessoa") { IdBanco = 11 } };
            var conjunto = new Conjunto { Nome = "Suspeitos", DataCriacao = DateTime.Now, UsuarioIDCriacao = dono.UsuarioID };
            var dal = new ConjuntoDAL(banco.Conexoes, dono);

            int id = dal.Inserir(conjunto, membros, new List<Ligacao>(), dono, Ferramenta.Conjuntos, "127.0.0.1");

            Assert.Equal(id, conjunto.ID);
            Assert.Equal(new[] { 10, 11 }, dal.GetTodosIDSEntidadesDoConjunto(conjunto).OrderBy(x => x));
            Assert.Equal("Suspeitos", dal.GetConjuntos(dono).Rows[0]["nome"]);
            Assert.Empty(new ConjuntoDAL(banco.Conexoes, DalBanco.Usuario(2)).GetConjuntos(DalBanco.Usuario(2)).Rows);
        }

        [Theory]
        [InlineData(BancoDeDados.Postgre)]
        [InlineData(BancoDeDados.MySQL)]
        public void BuscaVisualProxyDAL_SavesRenamesListsAndDeletesASearch(BancoDeDados tipo)
        {
            using var banco = new DalBanco(tipo);
            var dal = new BuscaVisualProxyDAL(banco.Conexao);
            int id = dal.InserirBuscaVisual(1, new byte[] { 1 }, "Placas", true);
            Assert.Equal((id, "Placas", 1), dal.GetBuscasVisuaisDoUsuario(1).Select(b => (b.ID, b.NomeArquivo, b.IDUsuarioCriacao)).Single());
            dal.AlterarBuscaVisual(new byte[] { 2 }, "Veiculos", 1, id);

            Assert.Equal((id, "Veiculos", 1, true), dal.GetBuscasVisuaisPublicas(2).Select(b => (b.ID, b.NomeArquivo, b.IDUsuarioCriacao, b.Publico)).Single());
            dal.Excluir(1, id);
            Assert.Null(dal.GetBuscaVisual(id));
        }

        [Fact]
        public void WorkFlowDAL_SavesCaseFlowStatusAndTask()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var dal = new WorkFlowDAL(banco.Conexoes);
            byte[] fluxo = Encoding.UTF8.GetBytes("<fluxo><tarefa id=\"2\"/></fluxo>");

            dal.InserirFluxoDoCaso(fluxo, 5);
            dal.InserirStatusDoCaso(5, StatusCaso.Vencendo);
            dal.InserirTarefaDoCaso(new TarefaCaso { IdCaso = 5, IdTarefa = 2, Nome = "Ouvir testemunha", Prazo = 3, DataInicio = DateTime.Today }, 1);

            Assert.Equal(fluxo, dal.GetFluxoDoCaso(5));
            Assert.Equal((int)StatusCaso.Vencendo, dal.GetStatusDoCaso(5));
            Assert.Equal("Ouvir testemunha", dal.GetTarefaDoCaso(2, 5)["nome"]);
            // A case due soon (status 5) is a current case, not a finished one.
            Assert.Equal(5, Convert.ToInt32(dal.GetCasosPorStatus(FiltroCaso.Atuais).Rows.Cast<DataRow>().Single()["idcaso"]));
            Assert.Empty(dal.GetCasosPorStatus(FiltroCaso.Finalizados).Rows);
        }

        [Fact]
        public void WorkFlowDAL_ReadsEachCasesOwnMainFlow_AndNumbersTheFirstTaskOfAnEmptyCaseOne()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var dal = new WorkFlowDAL(banco.Conexoes);
            dal.InserirFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo caso=\"5\"/>"), 5);
            dal.InserirFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo caso=\"6\"/>"), 6);

            Assert.Equal("<fluxo caso=\"6\"/>", Encoding.UTF8.GetString(dal.GetFluxoPrincipalDoCaso(6)));
            Assert.Equal(1, dal.GetProximoIDDeTarefaNoCaso(6));
        }

        // The user's panel: user 7 holds task 1 of case 5 for team 3 (in progress) and task 2 for team 4 (finished).
        [Theory]
        [InlineData(BancoDeDados.Postgre)]
        [InlineData(BancoDeDados.MySQL)]
        public void WorkFlowDAL_CountsAUsersTasksByStatus(BancoDeDados tipo)
        {
            using var banco = new DalBanco(tipo);
            WorkFlowDAL dal = TarefasDoUsuario7(banco);
            Assert.Equal(1, dal.GetTarefasPorStatusDoUsuario(7, (int)StatusTarefa.EmDia));
            Assert.Equal(0, dal.GetTarefasPorStatusDoUsuario(7, (int)StatusTarefa.Atrasada));
        }

        [Fact]
        public void WorkFlowDAL_GivesTheUsersTeamForTheTaskOfTheCase()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            WorkFlowDAL dal = TarefasDoUsuario7(banco);
            Assert.Equal((3, 4), (dal.GetEquipeUsuario(7, 1, 5), dal.GetEquipeUsuario(7, 2, 5)));
        }

        static WorkFlowDAL TarefasDoUsuario7(DalBanco banco)
        {
            var dal = new WorkFlowDAL(banco.Conexoes);
            dal.InserirTarefaDoCaso(new TarefaCaso { IdCaso = 5, IdTarefa = 1, Nome = "Ouvir testemunha", Status = StatusTarefa.EmDia, DataInicio = DateTime.Today }, 1);
            dal.InserirTarefaDoCaso(new TarefaCaso { IdCaso = 5, IdTarefa = 2, Nome = "Laudo", Status = StatusTarefa.Finalizada, DataInicio = DateTime.Today }, 1);
            dal.InserirUsuarioPorTarefa(new TarefaUsuarios { TarefaID = 1, UsuarioID = 7, EquipeID = 3 }, 5);
            dal.InserirUsuarioPorTarefa(new TarefaUsuarios { TarefaID = 2, UsuarioID = 7, EquipeID = 4 }, 5);
            return dal;
        }
    }
}
