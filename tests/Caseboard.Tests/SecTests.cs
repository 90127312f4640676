using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

namespace Caseboard.Tests
{
    public class SecTests
    {
        [Fact]
        public void Crypto4secDecifrarLeOQueCifrarEscreveERecusaChaveErradaOuTextoDanificado()
        {
            const string conf = "{\"Idioma\":1,\"UsuarioLembrado\":\"joão\"}";
            string cifrado = Crypto4sec.Cifrar(conf, "<chave-de-criptografia>");

            Assert.Equal(conf, Crypto4sec.Decifrar(cifrado, "<chave-de-criptografia>"));
            Assert.ThrowsAny<CryptographicException>(() => Crypto4sec.Decifrar(cifrado, "<outra-chave>"));
            char[] danificado = cifrado.ToCharArray();
            danificado[30] = danificado[30] == 'A' ? 'B' : 'A';
            Assert.ThrowsAny<CryptographicException>(() => Crypto4sec.Decifrar(new string(danificado), "<chave-de-criptografia>"));
            // A decoy cell of the licence tables holds random text: it must throw, not decode.
            Assert.ThrowsAny<Exception>(() => Crypto4sec.Decifrar("Ab3$%&@=?x", "CHAVE_LICENCA_PLACEHOLDER"));
            // A stored web-service request whose board copy was never set holds empty text.
            Assert.Equal("", Crypto4sec.Decifrar("", "<chave-de-criptografia>"));
        }

        [Fact]
        public void GeraCodigoAtivacaoDaOMesmoCodigoNaMesmaMaquina()
        {
            string codigo = Licenca.GeraCodigoAtivacao();

            Assert.False(string.IsNullOrEmpty(codigo));
            Assert.Equal(codigo, Licenca.GeraCodigoAtivacao());
            // The offline-licence window accepts codes of at least six groups of five characters.
            Assert.All(codigo.Split('-'), g => Assert.Equal(5, g.Length));
            Assert.Equal(6, codigo.Split('-').Length);
        }

        [Fact]
        public void ChaveDeMaquinaInventadaERecusada()
        {
            Assert.Null(Licenca.TranscreveChaveParaLicenca("ABCDE-12345-FGHIJ"));
            Assert.False(Licenca.ValidarChaveMaquina(null));
            // A key naming this machine, as a settings file could hold it, without the issuer's
            // signature.
            var chave = new ChaveAtivacaoMaquina
            {
                ChaveID = "X7k2P",
                CodigoAtivacao = Licenca.GeraCodigoAtivacao(),
                DataCriacao = DateTime.Today,
                VersaoCaseboard = "E"
            };
            Assert.False(Licenca.ValidarChaveMaquina(chave));
            Assert.False(Licenca.ValidarLicencasDeUso());
        }

        [Fact]
        public void LicencaOfflineVencidaERecusada()
        {
            var licenca = new LicencaOffline
            {
                LicencaID = "ABCDEFGHIJ",
                CodigoAtivacao = Licenca.GeraCodigoAtivacao(),
                VersaoCaseboard = VersaoCaseboard.Premium,
                DataCriacao = DateTime.Today.AddMonths(-7),
                DataExpiracao = DateTime.Today.AddDays(-1),
                FerramentasDisponiveis = new string('1', 50),
                Usuario = "joao",
                ServidorID = "srv"
            };
            // The text AtivarLicencaOffline shows for a licence is read back field by field.
            var lida = Licenca.TranscreveChaveParaLicencaOffline(Crypto4sec.Cifrar(licenca.ToString(), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));

            Assert.Equal(licenca.CodigoAtivacao, lida.CodigoAtivacao);
            Assert.Equal(licenca.DataExpiracao, lida.DataExpiracao);
            Assert.False(Licenca.ValidarNovaLicencaOffline(lida));
        }

        [Fact]
        public void ChaveDoBancoDeLicencasEDeOutroServidorOuSemAssinaturaERecusada()
        {
            var conexao = new Conexao { Tipo = BancoDeDados.Postgre, Servidor = "licencas.local", Porta = "5432", BancoDeDados = "cblic" };
            var licenca = new LicencaBancoDeLicencas
            {
                ID = "made-up",
                Provider = conexao.Tipo.ToString(),
                Host = conexao.Servidor,
                Porta = conexao.Porta,
                Database = conexao.BancoDeDados,
                DataValidade = DateTime.Today.AddYears(1)
            };
            string codigo = Licenca.GeraCodigoAtivacaoBancoDeLicencas(conexao);

            Assert.Equal(("4", false), Licenca.ValidarChaveBancoDeLicencas(codigo, licenca));
            licenca.Host = "outro.local";
            Assert.Equal(("2", false), Licenca.ValidarChaveBancoDeLicencas(codigo, licenca));
            Assert.Equal(("1", false), Licenca.ValidarChaveBancoDeLicencas(codigo, Licenca.TranscreverChaveBancoDeLicencas("lixo")));
        }

        [Fact]
        public void CelulaDeLicencaTrazOCodigoDoTipoEOConteudoComoLicencasBOLe()
        {
            var rnd = new Random(1);
            string conteudo = Crypto4sec.Cifrar("{\"Login\":\"joao\"}", "CHAVE_LICENCA_PLACEHOLDER");

            var celula = JObject.Parse(Crypto4sec.Decifrar(Licenca.GetJsonLicencaCifrada(conteudo, TipoRegistroBDLic.io, rnd), "CHAVE_LICENCA_PLACEHOLDER"));
            var falsa = JObject.Parse(Crypto4sec.Decifrar(Licenca.GetJsonLicencaCifrada("x$y", TipoRegistroBDLic.om, rnd), "CHAVE_LICENCA_PLACEHOLDER"));

            Assert.Equal("0", celula.Properties().First(p => p.Name.StartsWith("value")).Value.ToString());
            Assert.Equal(conteudo, celula.Properties().First(p => p.Name.StartsWith("content")).Value.ToString());
            Assert.Equal("4", falsa.Properties().First(p => p.Name.StartsWith("value")).Value.ToString());
        }
    }
}
