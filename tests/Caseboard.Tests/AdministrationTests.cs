using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Administration: the BO calls of the users and groups, integrated bases and web services windows and of
    /// the licence records they read, on databases the tests make.
    /// </summary>
    public class AdministrationTests
    {
        /// <summary>
        /// A licence server made from its shipped schema, with the decoy rows that LicencasBO deletes and rewrites on each
        /// change (a row of three decoy cells per table).
        /// </summary>
        static DalBanco BancoDeLicencas()
        {
            var banco = new DalBanco(BancoDeDados.Postgre, "licencas");
            var db = new DBHelper(banco.Conexao);
            var rnd = new Random(7);
            foreach (string tabela in new[] { "definition", "location", "value", "definition", "location", "value" })
                db.ExecuteNonQuery($"INSERT INTO {tabela} VALUES (:p1, :p2, :p3)", Enumerable.Range(1, 3)
                    .Select(i => new DBHelper.Parametro("p" + i, Licenca.GetJsonLicencaCifrada(Crypto4sec.Cifrar("decoy" + rnd.Next(), "x"), TipoRegistroBDLic.om, rnd))).ToList());
            return banco;
        }

        [Fact]
        public void UsuarioEGrupoCriadosEVinculadosComoAsJanelasGravam()
        {
            using var banco = BancoDeLicencas();
            // AdministrarUsuariosEGrupos.AdicionarGrupo: a new id, the record added for insertion, the changes committed.
            List<RegistroServidorLicenca> registros = LicencasBO.GetRegistrosBanco(banco.Conexao);
            var grupo = new Grupo { GrupoID = LicencasBO.GetNovoID(banco.Conexao), Nome = "Analistas", DataCriacao = DateTime.Now, UsuarioIDCriacao = 0, IDGrupoPai = 0 };
            registros.Add(new RegistroServidorLicenca { Tipo = TipoRegistroBDLic.po, Objeto = grupo, AcaoBanco = AcaoNoBanco.Inserir });
            LicencasBO.EfetivarAlteracoes(banco.Conexao, registros);

            // UsuariosEditor: the user gets the next id and the groups marked for him, then is added for insertion.
            registros = LicencasBO.GetRegistrosBanco(banco.Conexao);
            var usuario = DalBanco.Usuario(LicencasBO.GetNovoID(banco.Conexao));
            usuario.GruposUsuarioPertence.Clear();
            usuario.GruposUsuarioPertence.Add(grupo.GrupoID);
            registros.Add(new RegistroServidorLicenca { Tipo = TipoRegistroBDLic.io, Objeto = usuario, AcaoBanco = AcaoNoBanco.Inserir });
            LicencasBO.EfetivarAlteracoes(banco.Conexao, registros);

            var lidos = LicencasBO.GetRegistrosBanco(banco.Conexao).Select(r => r.Objeto).ToList();
            Grupo grupoLido = lidos.OfType<Grupo>().Single();
            Usuario usuarioLido = lidos.OfType<Usuario>().Single();
            Assert.Equal(("Analistas", "analista"), (grupoLido.Nome, usuarioLido.Login));
            Assert.NotEqual(grupoLido.GrupoID, usuarioLido.UsuarioID);
            Assert.Equal(new[] { grupoLido.GrupoID }, usuarioLido.GruposUsuarioPertence);
        }

        [Fact]
        public void RegistroDeLicencaNaoEmitidoAquiERecusado()
        {
            using var banco = BancoDeLicencas();
            var rnd = new Random(1);
            string licenca = JsonConvert.SerializeObject(new LicencaBancoDeLicencas { ID = "srv-1", QuantidadeLicencas = 50 });
            // The cell has the licence server's form, but its content was ciphered under another key.
            string[] celulas = { Licenca.GetJsonLicencaCifrada(Crypto4sec.Cifrar(licenca, "outra chave"), TipoRegistroBDLic.ca, rnd),
                Licenca.GetJsonLicencaCifrada("x", TipoRegistroBDLic.om, rnd), Licenca.GetJsonLicencaCifrada("y", TipoRegistroBDLic.om, rnd) };
            new DBHelper(banco.Conexao).ExecuteNonQuery("INSERT INTO definition VALUES (:p1, :p2, :p3)",
                celulas.Select((c, i) => new DBHelper.Parametro("p" + (i + 1), c)).ToList());

            // What AdministradorLicencas totals (RegistroServidorLicencaHelper.GetLicencaBancoDeLicencas): no licence, one decoy row.
            var registros = LicencasBO.GetRegistrosBanco(banco.Conexao);
            Assert.Empty(registros.Select(r => r.Objeto).OfType<LicencaBancoDeLicencas>());
            Assert.All(registros, r => Assert.Equal(TipoRegistroBDLic.om, r.Tipo));
        }

        [Fact]
        public void LicencaDinamicaDerrubadaAvisaQuemEscutaELidaRevogada()
        {
            using var banco = BancoDeLicencas();
            var licenca = new LicencaDinamica { PKBanco = "00000", Usuario = "analista", CodigoMaquina = "M1", GrupoDeLicencaID = 1, UltimaVerificacao = DateTime.Now };
            LicencaDinamicaBO.InserirLicencaDinamica(banco.Conexao, licenca);
            // App.ThreadLicenca listening on the licence server.
            using var ouvinte = new Npgsql.NpgsqlConnection(banco.Conexao.ConnectionString);
            ouvinte.Open();
            new Npgsql.NpgsqlCommand("LISTEN datachange", ouvinte).ExecuteNonQuery();

            // AdministradorLicencas' Derrubar: the licence flagged revoked and rewritten (LicencaDinamicaHelper.AtualizarLicenca).
            licenca.revogada = true;
            LicencaDinamicaBO.AtualizarLicencaDinamica(banco.Conexao, licenca, null);

            Assert.True(ouvinte.Wait(5000));
            // What NotificaLicenca then reads (LicencaDinamicaHelper.GetLicencaDinamica): this machine's and user's licence, revoked.
            Assert.True(LicencaDinamicaBO.GetRegistrosBanco(banco.Conexao).Select(r => r.Objeto).OfType<LicencaDinamica>().Single(l => l.CodigoMaquina == "M1" && l.Usuario == "analista").revogada);
        }

        [Fact]
        public void ConexaoDeBaseIntegradaGravadaESuasTabelasListadas()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            string arquivo = Path.Combine(Path.GetTempPath(), "cbintegrada_" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                DalBanco.SQLite(arquivo).ExecuteNonQuery("CREATE TABLE pessoas (nome TEXT NOT NULL, cpf TEXT)");
                var integrada = new Conexao { Tipo = BancoDeDados.SQLite, Servidor = arquivo };

                // ConfiguradorBasesIntegradas saving: the configuration ciphered into the file, inserted in the analysis base.
                var salvo = new ArquivoCaseboard
                {
                    NomeArquivo = "Cadastro", IDUsuarioCriacao = 1, DataCriacao = DateTime.Now,
                    ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(JsonConvert.SerializeObject(integrada), "chave"))
                };
                int id = BasesIntegradasBO.Inserir(salvo, DalBanco.Usuario(), Ferramenta.BasesIntegradas, "127.0.0.1", banco.Conexao);
                Assert.True(id > 0);

                // Saved again by another user, listed for its creator (the explorer) and, once public, among the others' configurations.
                salvo.ID = id;
                salvo.NomeArquivo = "Cadastro 2";
                salvo.IDUsuarioAlteracao = 2;
                BasesIntegradasBO.Alterar(salvo, DalBanco.Usuario(), Ferramenta.BasesIntegradas, "127.0.0.1", banco.Conexao);
                Assert.Equal("Cadastro 2", BasesIntegradasBO.GetBasesIntegradasDoUsuario(1, banco.Conexao).Single().NomeArquivo);
                Assert.Equal(2, BasesIntegradasBO.GetBasesIntegradasDoUsuario(1, banco.Conexao).Single().IDUsuarioAlteracao);
                // Saved again without a name: the stored name stays.
                salvo.NomeArquivo = string.Empty;
                BasesIntegradasBO.Alterar(salvo, DalBanco.Usuario(), Ferramenta.BasesIntegradas, "127.0.0.1", banco.Conexao);
                Assert.Equal("Cadastro 2", BasesIntegradasBO.GetBasesIntegradasDoUsuario(1, banco.Conexao).Single().NomeArquivo);
                salvo.Publico = true;
                BasesIntegradasBO.AlteraAcessibilidade(salvo, banco.Conexao);
                Assert.Equal(id, BasesIntegradasBO.GetConfiguracoesBasesIntegradasPublicas(2, banco.Conexao).Single().ID);

                ArquivoCaseboard lido = BasesIntegradasBO.getBaseIntegrada(id, 1, banco.Conexao);
                var conexao = JsonConvert.DeserializeObject<Conexao>(Crypto4sec.Decifrar(Encoding.UTF8.GetString(lido.ArquivoBinario), "chave"));
                // CarregaListaTabelas on a SQLite base: one row per column of each table.
                var tabelas = BasesIntegradasBO.GetTabelasSQLite(new DBHelper(conexao));
                Assert.Equal(new[] { ("pessoas", "cpf", "0"), ("pessoas", "nome", "1") }, tabelas.Select(t => (t.NomeTabela, t.NomeColuna, t.Nullable)));
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        [Fact]
        public void DefinicaoDeWebServiceGravadaELidaDeVolta()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            // WebServicesMain saving: the services ciphered into the file, a new row the first time, then that row.
            byte[] conteudo = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar("{\"Servicos\":[{\"Nome\":\"CEP\"}]}", "<SENHA_ARQUIVOS_WEB_SERVICES>"));
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Web Services", IDUsuarioCriacao = 1, DataCriacao = DateTime.Now, ArquivoBinario = conteudo };
            arquivo.ID = WebServicesBO.InserirWebServices(arquivo, DalBanco.Usuario(), Ferramenta.ConfiguracaoWebService, "127.0.0.1", banco.Conexoes);
            arquivo.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar("{\"Servicos\":[{\"Nome\":\"CNPJ\"}]}", "<SENHA_ARQUIVOS_WEB_SERVICES>"));
            arquivo.DataUltimaAlteracao = DateTime.Now;
            arquivo.IDUsuarioAlteracao = 1;
            WebServicesBO.AlterarWebServices(arquivo, DalBanco.Usuario(), Ferramenta.ConfiguracaoWebService, "127.0.0.1", banco.Conexoes);

            ArquivoCaseboard lido = WebServicesBO.GetWebServicesDoUsuario(1, banco.Conexoes).Single();
            Assert.Equal((arquivo.ID, "Web Services", Ferramenta.ConfiguracaoWebService), (lido.ID, lido.NomeArquivo, lido.Tipo));
            Assert.Equal("{\"Servicos\":[{\"Nome\":\"CNPJ\"}]}", Crypto4sec.Decifrar(Encoding.UTF8.GetString(lido.ArquivoBinario), "<SENHA_ARQUIVOS_WEB_SERVICES>"));
            // Another user sees it only once it is public.
            Assert.Empty(WebServicesBO.GetWebServicesPublicas(2, banco.Conexoes));
        }
    }
}
