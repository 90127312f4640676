using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using MetadataExtractor;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Windows through the backend they call: the file explorer (its hash and metadata logic lives
    /// in the UI: ForenseHelper; here the metadata reader it calls, MetadataExtractor, as it reads it), the
    /// temporary-base admin (BancoTemporarioBO), the summary (SumarioBO) and the audit log (LogBO).
    /// </summary>
    public class ExplorerSummaryAndLogTests
    {
        /// <summary>A 3x2 24-bit BMP, written byte by byte.</summary>
        static byte[] Bmp()
        {
            const int largura = 3, altura = 2, linha = 12, dados = linha * altura;
            var b = new List<byte> { (byte)'B', (byte)'M' };
            void I32(int v) => b.AddRange(BitConverter.GetBytes(v));
            void I16(short v) => b.AddRange(BitConverter.GetBytes(v));
            I32(54 + dados); I32(0); I32(54);
            I32(40); I32(largura); I32(altura); I16(1); I16(24); I32(0); I32(dados); I32(2835); I32(2835); I32(0); I32(0);
            b.AddRange(new byte[dados]);
            return b.ToArray();
        }

        [Fact]
        public void ExploradorDeArquivos_ReadsTheImageMetadataItShows()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "cbea_" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(pasta);
            try
            {
                File.WriteAllBytes(Path.Combine(pasta, "foto.bmp"), Bmp());

                // The files' MD5 (ForenseHelper.GetHashArquivo -> HashHelper.GetHashArquivo) can't run here: that method's
                // body names WPF's MessageBox, which doesn't load on Linux.
                // The image's metadata by tag name (ForenseHelper.GetMetadados), read by the explorer as "H x W".
                var tags = ImageMetadataReader.ReadMetadata(Path.Combine(pasta, "foto.bmp"))
                    .SelectMany(d => d.Tags).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First().Description);
                string dimensoes = tags["Image Height"].Replace("pixels", "") + " x " + tags["Image Width"].Replace("pixels", "");
                Assert.Equal("2 x 3", dimensoes.Replace("  ", " ").Trim());
                Assert.True(tags.ContainsKey("Compression"));
            }
            finally
            {
                System.IO.Directory.Delete(pasta, true);
            }
        }

        [Fact]
        public void BancoTemporarioAdministrar_CreatesBaseReopensItAndListsItsCounts()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "cbbt_" + Guid.NewGuid().ToString("N") + ".cbbt");
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Atributos = { BllAtributo("nome") }, Icones = { "pessoa" } };
            pessoa.SetNome("Pessoa");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 7, GuID = Guid.NewGuid(), Entidades = { pessoa } };
            var helper = DalBanco.SQLite(arquivo);
            try
            {
                // btnNovo: an empty SQLite file, the model's tables, the base's own guid read back.
                System.Data.SQLite.SQLiteConnection.CreateFile(arquivo);
                var banco = new BancoTemporario { ID = 1, Nome = "Operacao", Path = arquivo, DataCriacao = DateTime.Now,
                    VersaoModelo = modelo.Versao.ToString(), GuidBancoOrigem = modelo.GuID.ToString() };
                BancoTemporarioBO.AplicarTabelas(banco, modelo);
                banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);

                // btnAdicionar: the same file added again reads its origin, model version and guid from the file.
                var aberto = new BancoTemporario { ID = 2, Nome = "Operacao", Path = arquivo };
                Assert.Equal(modelo.GuID.ToString(), BancoTemporarioBO.GetGuidBancoOrigem(aberto));
                Assert.Equal("7", BancoTemporarioBO.GetVersaoModelo(aberto));
                Assert.Equal(banco.GuidBanco, BancoTemporarioBO.GetGuidBanco(aberto));

                // The selected base's summary: one row per model entity with its count.
                BancoTemporarioBO.InserirEntidade(BllNova(pessoa, "Ana"), banco, helper);
                BancoTemporarioBO.InserirEntidade(BllNova(pessoa, "Bia"), banco, helper);
                var sumario = BancoTemporarioBO.GetSumario(modelo, aberto);
                Assert.Equal(2, sumario.Single(s => s.ObjetoModelo == pessoa).Quantidade);
            }
            finally
            {
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        [Fact]
        public void SumarioEntidadesLigacoes_CountsEntitiesAndLinksOfTheBase()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Atributos = { BllAtributo("nome") }, Icones = { "pessoa" } };
            pessoa.SetNome("Pessoa");
            var conhece = new LigacaoModelo { NomeTabelaBanco = "conhece" };
            conhece.SetNome("Conhece");
            banco.CriarTabelaDoModelo(pessoa, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            banco.CriarTabelaDoModelo(conhece, AtributoHelper.GetAtributosPadraoLigacao(), "chavesbasesintegradas");
            var modelo = new Modelo { Nome = "Investigacao", Versao = 1, GuID = Guid.NewGuid(), Entidades = { pessoa }, Ligacoes = { conhece } };
            Entidade ana = BllNova(pessoa, "Ana"), bia = BllNova(pessoa, "Bia");
            EntidadeBO.Inserir(ana, ana.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);
            EntidadeBO.Inserir(bia, bia.GetJAtributos(), usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);

            var sumario = SumarioBO.ListarQuantidades(modelo, usuario, banco.Conexoes);
            Assert.Equal(2, sumario.Single(s => s.Tabela == "pessoa").Quantidade);
            Assert.Equal(0, sumario.Single(s => s.Tabela == "conhece").Quantidade);
        }

        [Fact]
        public void LogAdministrar_FiltersAuditByUserAndPeriod()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario ana = DalBanco.Usuario(1), bia = DalBanco.Usuario(2);
            LogBO.AdicionarLogAuditoria(ana.UsuarioID, ana.Login, 1, "Pessoa", "Inserir", "por Ana", (int)Ferramenta.AnaliseDeVinculos, "Sucesso", "127.0.0.1", "", banco.Conexao);
            LogBO.AdicionarLogAuditoria(bia.UsuarioID, bia.Login, 2, "Pessoa", "Excluir", "por Bia", (int)Ferramenta.Mapa, "Sucesso", "127.0.0.1", "", banco.Conexao);

            // The filters as the window fills them: the filter's name is its item in LogAdministrar.xaml's list.
            LogFiltro Usuario(Usuario u) => new LogFiltro { NomeFiltro = "Usuário", Usuario = u, FiltroAplicado = true };
            LogFiltro Periodo(DateTime de, DateTime ate) => new LogFiltro
            {
                NomeFiltro = "Data", Operacao = OperadorPesquisa.Entre, FiltroAplicado = true,
                DataInicio = de.ToString("yyyy-MM-dd"), DataFinal = ate.ToString("yyyy-MM-dd")
            };
            List<Log> Filtrar(params LogFiltro[] f) => LogBO.RecuperaRegistrosFiltrados(f.ToList(), ana, Ferramenta.Log, "127.0.0.1", banco.Conexao);

            var hoje = Filtrar(Usuario(bia), Periodo(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)));
            Assert.Equal("por Bia", Assert.Single(hoje).Descricao);
            // A period before the entries: nothing.
            Assert.Empty(Filtrar(Usuario(bia), Periodo(DateTime.Today.AddDays(-10), DateTime.Today.AddDays(-5))));
        }

        static AtributoModelo BllAtributo(string nome)
        {
            var atributo = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Discriminador = true };
            atributo.SetNome(nome);
            return atributo;
        }

        static Entidade BllNova(EntidadeModelo modelo, string nome)
        {
            var entidade = new Entidade(modelo, 1, modelo.NomeTabelaBanco);
            var j = entidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(entidade) { AtributoModelo = modelo.Atributos[0], ValorAtributo = nome });
            entidade.SetJAtributos(j, true);
            return entidade;
        }
    }
}
