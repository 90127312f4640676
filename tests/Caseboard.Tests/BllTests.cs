using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>The BLL jobs, each through its BO as the program calls it, on a database the test makes (DalBanco).</summary>
    public class BllTests
    {
        static AtributoModelo Atributo(string nome, TipoDeDado tipo, bool discriminador = false)
        {
            var atributo = new AtributoModelo { Tipo = tipo, Tamanho = 100, Visivel = true, Discriminador = discriminador };
            atributo.SetNome(nome);
            return atributo;
        }

        /// <summary>The model "Pessoa", its table "pessoa" with the discriminating attribute "nome".</summary>
        static EntidadeModelo Pessoa()
        {
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Atributos = { Atributo("nome", TipoDeDado.Texto, discriminador: true) }, Icones = { "pessoa" } };
            pessoa.SetNome("Pessoa");
            return pessoa;
        }

        static Entidade Nova(EntidadeModelo modelo, string nome)
        {
            var entidade = new Entidade(modelo, 1, "pessoa");
            JObject j = entidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = modelo.Atributos[0], ValorAtributo = nome });
            entidade.SetJAtributos(j, true);
            return entidade;
        }

        [Theory]
        [InlineData(BancoDeDados.Postgre)]
        [InlineData(BancoDeDados.MySQL)]
        public void ConexaoBO_ABaseMadeFromTheShippedSchemaPassesTheLoginTableCheck(BancoDeDados tipo)
        {
            using var banco = new DalBanco(tipo);
            Assert.True(ConexaoBO.VerificaSeTabelasCBExistem(banco.Conexao));
        }

        [Fact]
        public void EntidadeBO_SavesEntitiesAndFindsThemByDiscriminator()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            Entidade Nova(string valor) => BllTests.Nova(pessoa, valor);
            Entidade ana = Nova("Ana"), bia = Nova("Bia");
            EntidadeBO.Inserir(ana, ana.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);
            EntidadeBO.Inserir(bia, bia.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);

            // Found again by its discriminating attribute: the saved row, not a new one.
            Entidade achada = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova("Ana"), usuario, banco.Conexoes);
            Assert.Equal(ana.IdBanco, achada.IdBanco);
            Assert.Null(EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(Nova("Caio"), usuario, banco.Conexoes));
        }

        [Fact]
        public void BancoTemporarioBO_CreatesBaseKeepsEntitiesAndSyncsMainBaseId()
        {
            Usuario usuario = DalBanco.Usuario();
            string arquivo = Path.Combine(Path.GetTempPath(), "cbtemp_" + Guid.NewGuid().ToString("N") + ".db");
            EntidadeModelo pessoa = Pessoa();
            var modelo = new Modelo { Nome = "Investigacao", Versao = 3, GuID = Guid.NewGuid(), Entidades = { pessoa } };
            var banco = new BancoTemporario("Operacao", arquivo, null, modelo.GuID.ToString());
            try
            {
                BancoTemporarioBO.AplicarTabelas(banco, modelo);
                banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);
                Assert.Equal(10, banco.GuidBanco.Length);

                var helper = DalBanco.SQLite(arquivo);
                Entidade ana = Nova(pessoa, "Ana");
                BancoTemporarioBO.InserirEntidade(ana, banco, helper);
                Entidade achada = BancoTemporarioBO.GetEntidadesPelosDiscriminadores(Nova(pessoa, "Ana"), usuario, banco, helper);
                Assert.Equal(ObjetoHelper.GetIdBancoTemporario(ana, banco.GuidBanco), ObjetoHelper.GetIdBancoTemporario(achada, banco.GuidBanco));

                // Synced: the row in the temporary base now carries the entity's id in the main base.
                ana.IdBanco = 4711;
                BancoTemporarioBO.EntidadeInserirIDBancoCaseboard(ana, banco);
                Assert.Equal(4711L, Convert.ToInt64(helper.DataAdapter("SELECT idbancoorigem FROM pessoa").Tables[0].Rows[0][0]));
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        static ArquivoCaseboard Arquivo(string nome, bool publico) => new ArquivoCaseboard
        {
            NomeArquivo = nome, ArquivoBinario = new byte[] { 1, 2, 3 }, IDPasta = 0, Publico = publico, Editavel = false, IDUsuarioCriacao = 1, DataCriacao = DateTime.Now
        };

        [Fact]
        public void MapaBO_SavesMapsAndListsOthersPublicOnes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario dono = DalBanco.Usuario(1);
            MapaBO.InserirMapa(Arquivo("Rotas", publico: true), dono, Ferramenta.Mapa, "127.0.0.1", banco.Conexoes);
            MapaBO.InserirMapa(Arquivo("Rascunho", publico: false), dono, Ferramenta.Mapa, "127.0.0.1", banco.Conexoes);

            Assert.Equal(new[] { "Rascunho", "Rotas" }, MapaBO.GetMapasDoUsuario(1, banco.Conexoes).Select(m => m.NomeArquivo).OrderBy(n => n));
            ArquivoCaseboard publico = MapaBO.GetMapasPublicos(2, banco.Conexoes).Single();
            Assert.Equal(("Rotas", Ferramenta.Mapa), (publico.NomeArquivo, publico.Tipo));
            Assert.Equal(new byte[] { 1, 2, 3 }, publico.ArquivoBinario);
            Assert.Empty(MapaBO.GetMapasPublicos(1, banco.Conexoes));
            Assert.Equal(new[] { 1 }, MapaBO.GetIDUsuariosMapasPublicos(2, banco.Conexoes));
        }

        [Fact]
        public void GraficoBO_SavesChartsAndListsOthersPublicOnes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario dono = DalBanco.Usuario(1);
            GraficoBO.InserirGrafico(Arquivo("Ligacoes por mes", publico: true), dono, Ferramenta.Grafico, "127.0.0.1", banco.Conexoes);

            Assert.Equal("Ligacoes por mes", GraficoBO.GetGraficosDoUsuario(1, banco.Conexoes).Single().NomeArquivo);
            Assert.Single(GraficoBO.GetGraficosPublicas(2, banco.Conexoes));
            Assert.Empty(GraficoBO.GetGraficosPublicas(1, banco.Conexoes));
        }

        [Fact]
        public void OperacaoTelefonicaBO_RecordsImportedEntitiesAndCountsThemPerModel()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            db.ExecuteNonQuery("INSERT INTO cbentidades (id, nometabela) VALUES (1, 'telefone'), (2, 'telefone'), (3, 'pessoa')");
            Usuario usuario = DalBanco.Usuario();
            foreach (int entidade in new[] { 1, 2, 3 })
                OperacaoTelefonicaBO.InserirEntidadesImportadas(9, entidade, banco.Conexoes);

            Dictionary<string, int> contagem = OperacaoTelefonicaBO.GetContagemEntidadesImportadas(9, usuario, banco.Conexoes);
            Assert.Equal((2, 1), (contagem["telefone"], contagem["pessoa"]));
            Assert.Empty(OperacaoTelefonicaBO.GetContagemEntidadesImportadas(10, usuario, banco.Conexoes));
        }

        [Fact]
        public void SimbaBO_ReadsCasesAndTheStatementOfTheirAccounts()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            // The SIMBA base (bank-secrecy data) as its tables are read: one case, one bank reply, one account, two statement lines.
            db.ExecuteNonQuery(@"CREATE SCHEMA simba;
                CREATE TABLE simba.caso (id INTEGER, numero INTEGER, nome TEXT, numero_processo TEXT, juiz_relator TEXT, vara_tribunal TEXT, data_cadastro TIMESTAMP, situacao TEXT, telefone_contato TEXT, data_ini_afastamento TIMESTAMP, data_fim_afastamento TIMESTAMP);
                CREATE TABLE simba.atendimento (id INTEGER, id_caso INTEGER, numero_banco TEXT, nome_banco TEXT);
                CREATE TABLE simba.agencia (id INTEGER, numero TEXT, nome TEXT);
                CREATE TABLE simba.conta (id INTEGER, id_agencia INTEGER, numero TEXT, tipo INTEGER, data_abertura TIMESTAMP, data_encerramento TIMESTAMP);
                CREATE TABLE simba.tipo_lancamento (codigo INTEGER, descricao TEXT);
                CREATE TABLE simba.extrato (id INTEGER, id_conta INTEGER, id_atendimento INTEGER, natureza TEXT, data TIMESTAMP, descricao TEXT, valor NUMERIC, local_transacao TEXT, numero_documento TEXT, valor_saldo NUMERIC, natureza_saldo TEXT, linha_arquivo INTEGER, id_extrato_arq INTEGER, tipo_lancamento INTEGER);
                CREATE TABLE simba.origem_destino (id INTEGER, id_extrato INTEGER, id_atendimento INTEGER, cpf_cnpj_pessoa TEXT, nome_pessoa TEXT, numero_banco TEXT, numero_agencia TEXT, numero_conta TEXT);
                INSERT INTO simba.caso VALUES (1, 2024001, 'Operacao Lastro', '0001', 'Relator', 'Vara 1', '2024-03-01', 'Ativo', '', '2023-01-01', '2023-12-31');
                INSERT INTO simba.atendimento VALUES (10, 1, '001', 'Banco A');
                INSERT INTO simba.agencia VALUES (20, '1234', 'Centro');
                INSERT INTO simba.conta VALUES (30, 20, '5678', 1, '2020-01-01', NULL);
                INSERT INTO simba.tipo_lancamento VALUES (110, 'PIX');
                INSERT INTO simba.extrato VALUES (40, 30, 10, 'C', '2023-05-02', 'PIX recebido', 250.00, '', 'D1', 100000, 'C', 1, 1, 110),
                                                 (41, 30, 10, 'D', '2023-05-03', 'Sem tipo', 10.00, '', 'D2', 99000, 'C', 2, 1, 999);");
            var simba = new Conexao { Tipo = BancoDeDados.Postgre, Servidor = banco.Conexao.Servidor, Porta = banco.Conexao.Porta, BancoDeDados = banco.Conexao.BancoDeDados, Usuario = "caseboard", Senha = "caseboard", Schema = "simba" };

            CasoSimba caso = SimbaBO.GetCasosSimba(simba).Single();
            Assert.Equal((1, 2024001, "Operacao Lastro"), (caso.IdCaso, caso.NumeroCaso, caso.NomeCaso));
            // A line whose type code is not in TIPO_LANCAMENTO is left out; the balance is kept in cents.
            DataRow linha = SimbaBO.GetExtrato(new List<long> { 30 }, caso.IdCaso, simba).Rows.Cast<DataRow>().Single();
            Assert.Equal(("PIX", 1000m, "CONTA CORRENTE"), (linha["tipo_lancamento"].ToString(), Convert.ToDecimal(linha["valor_saldo"]), linha["tipo_conta"].ToString()));

            // The counterparty counts of the selected cases: 0 while no statement has one, then both cases counted together.
            var dal = new SimbaDAL(simba);
            var casos = new List<CasoSimba> { caso, new CasoSimba { IdCaso = 2 } };
            (int, int) Contagem(DataRow contagem, string coluna) => (Convert.ToInt32(contagem["extrato"]), Convert.ToInt32(contagem[coluna]));
            Assert.Equal((0, 0), Contagem(dal.GetTotalOrigemDestinoNoCaso(casos, simba), "origem_destino"));
            Assert.Equal((0, 0), Contagem(dal.GetTransacoesOrigemDestinoDoCaso(casos, simba), "origem_destino_identificados"));
            db.ExecuteNonQuery(@"INSERT INTO simba.caso (id, numero) VALUES (2, 2024002);
                INSERT INTO simba.atendimento VALUES (11, 2, '001', 'Banco A');
                INSERT INTO simba.extrato (id, id_conta, id_atendimento, natureza, valor) VALUES (42, 30, 11, 'D', 5.00);
                INSERT INTO simba.origem_destino (id, id_extrato, id_atendimento, nome_pessoa) VALUES (60, 40, 10, 'Bia'), (61, 42, 11, 'Caio');");
            Assert.Equal((2, 2), Contagem(dal.GetTotalOrigemDestinoNoCaso(casos, simba), "origem_destino"));
            Assert.Equal((2, 2), Contagem(dal.GetTransacoesOrigemDestinoDoCaso(casos, simba), "origem_destino_identificados"));
        }

        [Fact]
        public void ConjuntoBO_CreatesSetInItsOwnFolder_AndMergesASecondOfTheSameName()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario dono = DalBanco.Usuario(1);
            EntidadeModelo pessoa = Pessoa();
            var modelo = new Modelo { Entidades = { pessoa } };
            List<Entidade> Membros(params int[] ids) => ids.Select(id => new Entidade(pessoa, 1, "pessoa") { IdBanco = id }).ToList();
            // As the sets window's "Novo conjunto" makes it: a name and a date, no creator and no folder.
            Conjunto Novo() => new Conjunto { Nome = "Suspeitos", DataCriacao = DateTime.Now };

            int id = ConjuntoBO.Inserir(modelo, Novo(), Membros(10, 11), new List<Ligacao>(), dono, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            Conjunto salvo = ConjuntoBO.GetConjuntosSemObjetos(modelo, dono, banco.Conexoes).Single();
            Assert.Equal((id, "Suspeitos"), (salvo.ID, salvo.Nome));
            Assert.Contains(PastaUsuarioBO.GetPastasUsuario(dono, banco.Conexoes), p => p.ID == salvo.PastaUsuarioID);

            // Same name in the same folder: the new members join the set, none twice.
            Conjunto outro = Novo();
            outro.ID = id;
            outro.PastaUsuarioID = salvo.PastaUsuarioID;
            ConjuntoBO.Inserir(modelo, outro, Membros(11, 12), new List<Ligacao>(), dono, Ferramenta.Conjuntos, "127.0.0.1", banco.Conexoes);
            Assert.Single(ConjuntoBO.GetConjuntosSemObjetos(modelo, dono, banco.Conexoes));
            Assert.Equal(new[] { 10, 11, 12 }, ConjuntoBO.GetTodosIDSEntidadesDoConjunto(salvo, new DBHelper(banco.Conexao), dono).OrderBy(x => x));

            // Sets the report tool saves with no folder chosen share one root "Conjuntos" folder.
            Conjunto relatorio1 = new Conjunto { Nome = "Relatorio 1", DataCriacao = DateTime.Now }, relatorio2 = new Conjunto { Nome = "Relatorio 2", DataCriacao = DateTime.Now };
            ConjuntoBO.Inserir(modelo, relatorio1, Membros(10), new List<Ligacao>(), dono, Ferramenta.Relatorio, "127.0.0.1", banco.Conexoes);
            ConjuntoBO.Inserir(modelo, relatorio2, Membros(11), new List<Ligacao>(), dono, Ferramenta.Relatorio, "127.0.0.1", banco.Conexoes);
            Assert.Equal(relatorio1.PastaUsuarioID, relatorio2.PastaUsuarioID);
            Assert.Single(PastaUsuarioBO.GetPastasUsuario(dono, banco.Conexoes), p => p.PastaPaiID == 0 && p.Nome == _solrezo.Languages.Lang.Label("Conjuntos"));
        }

        [Fact]
        public void PesquisaVisualBO_RunsAConditionalQueryAndAuditsIt()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo pessoa = Pessoa();
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            foreach (string nome in new[] { "Ana", "Alice", "Bia" })
            {
                Entidade entidade = Nova(pessoa, nome);
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);
            }
            // The program quotes its aliases; on PostgreSQL the quotes are taken out before it runs.
            string sql = "SELECT \"p\".nome FROM pessoa \"p\" WHERE \"p\".nome ILIKE 'a%' AND \"p\".nome <> 'Alice'";

            DataTable resultado = PesquisaVisualBO.ExecutarPesquisaVisual(sql, usuario, Ferramenta.PesquisaVisual, "127.0.0.1", banco.Conexoes);
            Assert.Equal("Ana", resultado.Rows.Cast<DataRow>().Single()["nome"]);
            Assert.Contains(LogBO.RecuperarTodosOsRegistros(usuario, Ferramenta.Log, "127.0.0.1", banco.Conexao), l => l.Ferramenta == Ferramenta.PesquisaVisual);
            Assert.ThrowsAny<Exception>(() => PesquisaVisualBO.ExecutarPesquisaVisual("SELECT nada FROM pessoa", usuario, Ferramenta.PesquisaVisual, "127.0.0.1", banco.Conexoes));
        }

        [Fact]
        public void VisualQueries_RunTheQuotedAliasesOnMariaDB()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            new DBHelper(banco.Conexao).ExecuteNonQuery("CREATE TABLE pessoa (id INTEGER PRIMARY KEY, nome VARCHAR(100)); INSERT INTO pessoa VALUES (1, 'Ana'), (2, 'Bia')");
            Usuario usuario = DalBanco.Usuario();
            // The program quotes its aliases, which MariaDB would read as strings.
            string sql = "SELECT \"p\".ID, \"p\".nome FROM pessoa \"p\" WHERE \"p\".nome = 'Ana'";

            Assert.Equal("Ana", PesquisaVisualBO.ExecutarPesquisaVisual(sql, usuario, Ferramenta.PesquisaVisual, "127.0.0.1", banco.Conexoes).Rows.Cast<DataRow>().Single()["nome"]);
            Assert.Equal("Ana", PesquisaVisualPontuadaBO.ExecutarPesquisaVisual(sql, usuario, Ferramenta.PesquisaPontuada, "127.0.0.1", banco.Conexoes).Rows.Cast<DataRow>().Single()["nome"]);
        }

        [Fact]
        public void SegmentacaoBO_KeepsRestrictionsOnOtherGroupsOnly()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            db.ExecuteNonQuery("INSERT INTO cbentidades (id, nometabela) VALUES (5, 'pessoa')");
            Usuario usuario = DalBanco.Usuario(); // in group 1
            var entidade = new Entidade(Pessoa(), 1, "pessoa") { IdBanco = 5 };
            var restricoes = new List<Segmentacao>
            {
                new Segmentacao { GrupoID = 1, NaoVisualizar = true, UsuarioIDCriacao = 1 },
                new Segmentacao { GrupoID = 2, NaoAlterar = true, UsuarioIDCriacao = 1 }
            };

            SegmentacaoBO.Inserir(restricoes, entidade, usuario, banco.Conexoes);

            // A user cannot restrict a group of their own: only group 2's restriction is kept.
            Segmentacao guardada = SegmentacaoBO.GetPermissoesEntidade(new List<int> { 5 }, banco.Conexoes).Single();
            Assert.Equal((2, true, false), (guardada.GrupoID, guardada.NaoAlterar, guardada.NaoVisualizar));
            Assert.Empty(SegmentacaoBO.GetPermissoesEntidade(new List<int>(), banco.Conexoes));
        }

        [Fact]
        public void SegmentacaoBO_ReadsLinkRestrictionsOnMariaDB()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            new DBHelper(banco.Conexao).ExecuteNonQuery("INSERT INTO cbligacoes (id, nometabela, entidadeaid, entidadebid) VALUES (4, 'usa', 1, 2); " +
                "INSERT INTO cbsegmentacaoligacao (ligacaoid, grupoid, naoalterar, datacriacao, usuarioidcriacao) VALUES (4, 2, 1, NOW(), 1)");

            Segmentacao guardada = SegmentacaoBO.GetPermissoesLigacao(new List<int> { 4 }, banco.Conexoes).Single();
            Assert.Equal((4, 2, true, false, false), (guardada.ObjetoID, guardada.GrupoID, guardada.NaoAlterar, guardada.NaoRemover, guardada.NaoVisualizar));
            // A subgroup of group 2 copies its restrictions (AdministrarUsuariosEGrupos).
            Assert.Equal(("Ligacao", 4, true), SegmentacaoBO.GetSegmentacoesDoGrupo(2, "Pai", banco.Conexoes).Select(s => (s.tipo, s.segmentacao.ObjetoID, s.segmentacao.NaoAlterar)).Single());
        }

        [Fact]
        public void EntidadeBO_MergeAndViewAreRefusedOnlyByARestrictionOfTheUsersGroups()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            // Group 1 has an ordinary row for entity 5 and may not remove entity 6; group 2 may not see object 5.
            db.ExecuteNonQuery("INSERT INTO cbsegmentacaoentidade (entidadeid, grupoid, naoalterar, naoremover) VALUES (5, 1, FALSE, FALSE), (6, 1, FALSE, TRUE)");
            db.ExecuteNonQuery("INSERT INTO cbsegmentacaoobjeto (objetoid, grupoid, naovisualizar) VALUES (5, 2, TRUE)");
            Usuario usuario = DalBanco.Usuario(); // in group 1
            Entidade cinco = new(Pessoa(), 1, "pessoa") { IdBanco = 5 }, seis = new(Pessoa(), 1, "pessoa") { IdBanco = 6 };

            Assert.True(EntidadeBO.UsuarioPodeMesclarEntidade(cinco, cinco, banco.Conexoes, usuario));
            Assert.False(EntidadeBO.UsuarioPodeMesclarEntidade(cinco, seis, banco.Conexoes, usuario));
            usuario.GruposUsuarioPertence.Add(2);
            Assert.False(new EntidadeDAL(banco.Conexoes, usuario).UsuarioPodeVisualizarEntidade(5, usuario));
        }

        [Fact]
        public void DigitalBO_StoresFingerprintsAndOffersForComparisonOnlyThoseTheUserMaySee()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var db = new DBHelper(banco.Conexao);
            Usuario usuario = DalBanco.Usuario(); // in group 1
            Digital Digital(int objeto) => new Digital { ObjetoID = objeto, TipoObjeto = TipoObjeto.Entidade, NomeAtributo = "polegar", Imagem = new byte[] { 9 }, Template = new byte[] { 1, (byte)objeto }, NomeArquivo = "d.png", CaminhoCompletoArquivo = "/d.png" };
            DigitalBO.Inserir(Digital(7), usuario, banco.Conexao);
            DigitalBO.Inserir(Digital(8), usuario, banco.Conexao);
            db.ExecuteNonQuery("INSERT INTO cbsegmentacaoentidade (entidadeid, grupoid, naovisualizar) VALUES (8, 1, TRUE)");

            Assert.Equal(2, DigitalBO.GetQuantidadeDigitaisNoBanco(usuario, banco.Conexao));
            Digital comparavel = DigitalBO.GetDigitaisComparacao(usuario, Ferramenta.ReconhecimentoDigitais, "127.0.0.1", banco.Conexao).Single();
            Assert.Equal(7, comparavel.ObjetoID);
            Assert.Equal(new byte[] { 1, 7 }, comparavel.Template);
        }

        [Fact]
        public void FotoFaceBO_StoresAFaceWithItsFeaturesAndReadsItBack()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            var face = new FotoFace { ObjetoID = 3, TipoObjeto = TipoObjeto.Entidade, NomeAtributo = "foto", Imagem = new byte[] { 5, 6 }, NomeArquivo = "rosto.jpg", Features = Enumerable.Range(0, 128).Select(i => i / 4f).ToArray() };

            FotoFaceBO.Inserir(face, DalBanco.Usuario(), new DBHelper(banco.Conexao));

            FotoFace lida = FotoFaceBO.Recuperar(1, banco.Conexoes);
            Assert.Equal((3, TipoObjeto.Entidade), (lida.ObjetoID, lida.TipoObjeto));
            Assert.Equal(face.Features, lida.Features);
            Assert.Null(FotoFaceBO.Recuperar(2, banco.Conexoes));
        }

        [Fact]
        public void FotoFaceBO_DeletesTheFacesOfTheObjectAndAttributeGivenOnly()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            var db = new DBHelper(banco.Conexao);
            FotoFace Face(int objeto) => new FotoFace { ObjetoID = objeto, TipoObjeto = TipoObjeto.Entidade, NomeAtributo = "foto", Imagem = new byte[] { 5 }, NomeArquivo = "rosto.jpg", Features = new float[128] };
            FotoFaceBO.Inserir(Face(7), usuario, db); // photo 1
            FotoFaceBO.Inserir(Face(1), usuario, db); // photo 2, of object 1

            // Entity 7's photo is replaced (EntidadeBO.Alterar); an attribute with no stored face is cleared.
            FotoFaceBO.Excluir(7, "foto", usuario, db);
            FotoFaceBO.Excluir(new FotoFace { ObjetoID = 9, NomeAtributo = "foto" }, usuario, banco.Conexoes);

            DataRow restante = db.DataAdapter("SELECT idobjeto, idfotoface FROM cbfaces").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal((1, 2), (Convert.ToInt32(restante["idobjeto"]), Convert.ToInt32(restante["idfotoface"])));
            Assert.Equal(2, Convert.ToInt32(db.ExecuteScalar("SELECT id FROM cbfotoface", false)));
        }

        [Fact]
        public void LogBO_WritesAuditAndReadsItBack()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            LogBO.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, 42, "Pessoa", "Inserir", "Entidade inserida", (int)Ferramenta.AnaliseDeVinculos, "Sucesso", "127.0.0.1", "", banco.Conexao);

            Log log = LogBO.RecuperarTodosOsRegistros(usuario, Ferramenta.Log, "127.0.0.1", banco.Conexao).Single(l => l.Acao == "Inserir");
            Assert.Equal((usuario.UsuarioID, 42, "Entidade inserida"), (log.UsuarioID, (int)log.ObjetoID, log.Descricao));
        }

        [Fact]
        public void WorkFlowBO_CreatesCaseWithTaskAndReadsItBack()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;
            const int caso = 7;

            WorkFlowBO.InserirStatusDoCaso(caso, StatusCaso.EmDia, conexao);
            var tarefa = new TarefaCaso { IdCaso = caso, IdTarefa = 1, Nome = "Ouvir testemunha", Status = StatusTarefa.EmDia, Prazo = 2, Periodo = TipoPeriodo.Dias, DataInicio = DateTime.Today };
            WorkFlowBO.InserirTarefaDoCaso(tarefa, 1, conexao);
            WorkFlowBO.InserirUsuarioPorTarefa(new TarefaUsuarios { TarefaID = 1, UsuarioID = 5, EquipeID = 3 }, caso, conexao);

            TarefaCaso lida = WorkFlowBO.GetTarefaDoCaso(1, caso, conexao);
            Assert.Equal(("Ouvir testemunha", StatusTarefa.EmDia, 3, DateTime.Today), (lida.Nome, lida.Status, lida.EquipeID, lida.DataInicio.Value.Date));
            Assert.Equal(StatusCaso.EmDia, WorkFlowBO.GetStatusDoCaso(caso, conexao));
            Assert.Equal(2, WorkFlowBO.GetProximoIDDeTarefaNoCaso(caso, conexao));
            // The task is not finished, so what follows it may not start yet.
            Assert.False(WorkFlowBO.GetStatusDaTarefa(1, caso, conexao));
            Assert.Equal(new[] { 5 }, WorkFlowBO.GetUsuariosDoCaso(caso, conexao));
        }

        [Fact]
        public void WorkFlowBO_KeepsOneValuePerCaseManagerSetting()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Assert.Null(WorkFlowBO.GetParametrosPadraoDeNomesGestorDeCasos(banco.Conexoes));

            WorkFlowBO.GravarParametrosPadraoNomesParaCaso("primeiro", banco.Conexoes);
            WorkFlowBO.GravarParametrosPadraoNomesParaCaso("segundo", banco.Conexoes);
            WorkFlowBO.GravarParametrosSequenciaNomesParaCaso("sequencia", banco.Conexoes);

            Assert.Equal("segundo", WorkFlowBO.GetParametrosPadraoDeNomesGestorDeCasos(banco.Conexoes));
            Assert.Equal("sequencia", WorkFlowBO.GetParametrosSequenciaDoPadraoDeNomosGestorDeCasos(banco.Conexoes));
        }

        [Fact]
        public void LicencaDinamicaBO_ReadsOnlyLicencesCipheredHere_AndFreesOnlyTheOneLoggedOut()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre, "licencas");
            // Every licence the helper makes carries the same PKBanco: a logout frees the row of its own machine and user.
            var licenca = new LicencaDinamica { PKBanco = "00000", Usuario = "analista", CodigoMaquina = "M1", GrupoDeLicencaID = 1, UltimaVerificacao = DateTime.Now };
            LicencaDinamicaBO.InserirLicencaDinamica(banco.Conexao, new LicencaDinamica { PKBanco = "00000", Usuario = "colega", CodigoMaquina = "M2", GrupoDeLicencaID = 1 });
            LicencaDinamicaBO.InserirLicencaDinamica(banco.Conexao, licenca);
            // A licence ciphered under another key was not issued here: it reads as a decoy.
            string deFora = Crypto4sec.Cifrar(JsonConvert.SerializeObject(new LicencaDinamica { PKBanco = "zzzzz", Usuario = "intruso" }), "outra chave");
            new DBHelper(banco.Conexao).ExecuteNonQuery("INSERT INTO validation (val01) VALUES (:pval)", new List<DBHelper.Parametro> { new DBHelper.Parametro("pval", deFora) });

            List<RegistroServidorLicenca> registros = LicencaDinamicaBO.GetRegistrosBanco(banco.Conexao);
            Assert.Equal(new[] { "analista", "colega" }, registros.Select(r => r.Objeto).OfType<LicencaDinamica>().Select(l => l.Usuario).OrderBy(u => u));
            Assert.Equal(TipoRegistroBDLic.om, registros.Single(r => r.ChavePrimaria == deFora).Tipo);

            LicencaDinamicaBO.FinalizarUsoLicenca(banco.Conexao, licenca, new List<string>());
            Assert.Equal("colega", LicencaDinamicaBO.GetRegistrosBanco(banco.Conexao).Select(r => r.Objeto).OfType<LicencaDinamica>().Single().Usuario);
        }

        [Fact]
        public void LicencasBO_ReadsTheExclusionCodeAnOfflineMachineShows_RefusesCodeNotIssuedHere()
        {
            // As AtivarLicencaOffline ciphers the code a machine shows when its offline licence is removed.
            var codigo = new CodigoExclusaoLicencaOffline { CodigoExclusaoID = "X1y2Z", LicencaMaquinaOfflineID = "L1", CodigoAtivacao = "AAAAA-BBBBB", DataHoraRequisicao = new DateTime(2025, 3, 4), Exclusao = "Exclusao" };
            Assert.Equal("L1", LicencasBO.TranscreveTextoParaCodigoExclusao(Crypto4sec.Cifrar(codigo.ToString(), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER")).LicencaMaquinaOfflineID);
            string deFora = Crypto4sec.Cifrar("1|2|ABC|01/01/2025|S|T", "outra chave");
            Assert.ThrowsAny<Exception>(() => LicencasBO.TranscreveTextoParaCodigoExclusao(deFora));
            Assert.ThrowsAny<Exception>(() => LicencasBO.TranscreveTextoParaCodigoExclusao("texto qualquer"));
        }
    }
}
