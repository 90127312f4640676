using System;
using System.Collections.Generic;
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
    /// The start path's non-UI steps as App runs them (its Serializador is UI code, so the JSON is built here with
    /// the keys it writes), and Login's check of a user against the licence server.
    /// </summary>
    public class StartAndLoginTests
    {
        [Fact]
        public void Start_SavesAndLoadsConfigurationAndDefaultModelThroughCrypto4sec()
        {
            string pasta = Directory.CreateTempSubdirectory("cb-start").FullName;
            try
            {
                // SalvarArquivoConfiguracao / CarregarArquivoConfiguracao: conf.cb8 as UTF-8 bytes of the cipher.
                string conf = Path.Combine(pasta, "conf.cb8");
                var jConf = new JObject { ["Idioma"] = 1, ["LembrarUsuario"] = true, ["UsuarioLembrado"] = "analista" };
                File.WriteAllBytes(conf, Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jConf.ToString(), "<chave-de-criptografia>")));
                JObject lida = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(File.ReadAllBytes(conf)), "<chave-de-criptografia>"));
                Assert.Equal(("analista", 1), (lida["UsuarioLembrado"].ToString(), (int)lida["Idioma"]));

                // CarregarArquivoModelo with no file: a new Modelo saved under the model key, read back, and the
                // generic link added to its links.
                string arquivoModelo = Path.Combine(pasta, "modelo.cb8");
                var modelo = new Modelo();
                var jModelo = new JObject { ["Nome"] = modelo.Nome, ["Versao"] = modelo.Versao, ["GuID"] = modelo.GuID.ToString(), ["_proximoID"] = modelo.GetProximoIDAtual(), ["Entidades"] = new JArray(), ["Ligacoes"] = new JArray() };
                File.WriteAllBytes(arquivoModelo, Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jModelo.ToString(), "<CHAVE_MODELO>")));
                JObject modeloLido = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(File.ReadAllBytes(arquivoModelo)), "<CHAVE_MODELO>"));
                Assert.Empty((JArray)modeloLido["Ligacoes"]);
                modelo.Ligacoes.Add(modelo.LigacaoGenerica);
                Assert.Equal("tcb_lGenerica", modelo.Ligacoes.Single().NomeTabelaBanco);

                // The model file is not readable under the configuration's key.
                Assert.ThrowsAny<Exception>(() => Crypto4sec.Decifrar(Encoding.UTF8.GetString(File.ReadAllBytes(arquivoModelo)), "<chave-de-criptografia>"));
            }
            finally
            {
                Directory.Delete(pasta, true);
            }
        }

        [Fact]
        public void Login_AcceptsTheRegisteredPasswordAndRefusesAWrongOne()
        {
            using var licencas = new DalBanco(BancoDeDados.Postgre, "licencas");
            var db = new DBHelper(licencas.Conexao);
            // The licence tables hold decoy rows beside the real ones, as the server keeps them.
            var rnd = new Random(3);
            for (int i = 0; i < 3; i++)
            {
                var celulas = Enumerable.Range(0, 3).Select(_ => Licenca.GetJsonLicencaCifrada(StringHelper.retornaStringAleatoria(80, rnd), TipoRegistroBDLic.om, rnd)).ToList();
                db.ExecuteNonQuery(LicencasBO.CriarSQLInsertTabelaLicencas("value", celulas, licencas.Conexao.GetSchema()));
            }
            // The user is registered as the administration window does it.
            var registros = LicencasBO.GetRegistrosBanco(licencas.Conexao);
            var novo = new Usuario { UsuarioID = 7, Login = "analista", Senha = "S3nh@forte", NomeCompleto = "Analista", GruposUsuarioPertence = new System.Collections.ObjectModel.ObservableCollection<int> { 1 } };
            registros.Add(new RegistroServidorLicenca { Objeto = novo, Tipo = TipoRegistroBDLic.io, AcaoBanco = AcaoNoBanco.Inserir });
            LicencasBO.EfetivarAlteracoes(licencas.Conexao, registros);

            // Login: the users the licence server holds (RegistroServidorLicencaHelper.GetUsuario), the password
            // compared with the typed one, then the audit entry.
            Usuario usuario = LicencasBO.GetRegistrosBanco(licencas.Conexao).Select(r => r.Objeto).OfType<Usuario>().Single(u => u.Login == "analista");
            Assert.False(usuario.Senha == "senha errada");
            Assert.True(usuario.Senha == "S3nh@forte" && !usuario.Inativo);
            LogBO.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, usuario.UsuarioID, "Usuario", "Login", "Login de usuario", (int)Ferramenta.Logar, "Sucesso", "127.0.0.1", "", licencas.Conexao);
            Assert.Contains(LogBO.RecuperarTodosOsRegistros(usuario, Ferramenta.Log, "127.0.0.1", licencas.Conexao), l => l.Acao == "Login" && l.UsuarioID == 7);
        }
    }
}
