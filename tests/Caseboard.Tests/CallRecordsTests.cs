using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Phone-call records and temporal patterns through the backend paths the windows call. The windows'
    /// own analysis (calls per number, tower and period in AnaliseOperacoesTelefonicas, the pattern search of
    /// PadroesTemporais) is UI code over Ligacao objects, whose WPF brushes don't load here: the tests check what the
    /// backend hands those windows, read the way the windows read it.
    /// </summary>
    public class CallRecordsTests
    {
        static AtributoModelo Atributo(string nome, TipoDeDado tipo)
        {
            var atributo = new AtributoModelo { Tipo = tipo, Tamanho = 100, Visivel = true, Discriminador = tipo == TipoDeDado.Texto };
            atributo.SetNome(nome);
            return atributo;
        }

        static EntidadeModelo Modelo(string nome, params AtributoModelo[] atributos)
        {
            var modelo = new EntidadeModelo { NomeTabelaBanco = nome.ToLower(), Icones = { nome.ToLower() } };
            modelo.Atributos.AddRange(atributos);
            modelo.SetNome(nome);
            return modelo;
        }

        static Entidade Nova(EntidadeModelo modelo, params string[] valores)
        {
            var entidade = new Entidade(modelo, 1, modelo.NomeTabelaBanco);
            for (int i = 0; i < valores.Length; i++)
                AtributoHelper.SetValorAtributo(entidade, new AtributoHelperSetParametros(entidade) { AtributoModelo = modelo.Atributos[i], ValorAtributo = valores[i] });
            return entidade;
        }

        [Fact]
        public void CallRecords_ImportedAsTheWindowImportsThem_AreCountedAndReadPerNumberTowerAndDay()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            EntidadeModelo telefone = Modelo("Telefone", Atributo("numero", TipoDeDado.Texto)), erb = Modelo("ERB", Atributo("codigo", TipoDeDado.Texto));
            var chamada = new LigacaoModelo { NomeTabelaBanco = "chamadatelefonica", Atributos = { Atributo("datahora", TipoDeDado.DataHora) } };
            var usoErb = new LigacaoModelo { NomeTabelaBanco = "usoerb" };
            chamada.SetNome("Chamada Telefonica");
            usoErb.SetNome("Uso ERB");
            foreach (EntidadeModelo modelo in new[] { telefone, erb })
                banco.CriarTabelaDoModelo(modelo, AtributoHelper.GetAtributosPadraoEntidade(), "chavesbasesintegradas");
            foreach (LigacaoModelo modelo in new[] { chamada, usoErb })
                banco.CriarTabelaDoModelo(modelo, AtributoHelper.GetAtributosPadraoLigacao(), "direcao");

            // The records the importer checks in: three numbers, one tower, three calls over two days, two tower uses.
            Entidade a = Nova(telefone, "1199990001"), b = Nova(telefone, "1199990002"), c = Nova(telefone, "1199990003"), torre = Nova(erb, "ERB-17");
            foreach (Entidade entidade in new[] { a, b, c, torre })
                EntidadeBO.Inserir(entidade, entidade.GetJAtributos(), usuario, Ferramenta.OperacoesTelefonicas, "127.0.0.1", banco.Conexoes);
            var helper = new DBHelper(banco.Conexao);
            Ligacao Ligar(LigacaoModelo modelo, Entidade x, Entidade y, string quando = null)
            {
                Ligacao ligacao = DalBanco.NovaLigacao(modelo, x, y, usuario.UsuarioID);
                if (quando != null)
                {
                    JObject j = ligacao.GetJAtributos();
                    AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = chamada.Atributos[0], ValorAtributo = quando });
                    ligacao.SetJAtributos(j, true);
                }
                helper.TransacaoIniciar();
                new LigacaoDAL(helper, usuario).InserirNaCBLigacoes(ligacao, usuario);
                new LigacaoDAL(helper, usuario).InserirLigacaoNasTabelasEspecificas(ligacao, Ferramenta.OperacoesTelefonicas, "127.0.0.1", usuario);
                helper.TransacaoCommit();
                return ligacao;
            }
            var ligacoes = new List<Ligacao>
            {
                Ligar(chamada, a, b, "2024-03-01 09:10"), Ligar(chamada, a, c, "2024-03-01 21:00"), Ligar(chamada, b, a, "2024-03-02 10:30"),
                Ligar(usoErb, a, torre), Ligar(usoErb, b, torre)
            };

            // OperacaoTelefonicaMain.InserirDados: each id joined to the operation over the analysis base's helper, then that helper closed.
            var analise = new DBHelper(banco.Conexao);
            foreach (Entidade entidade in new[] { a, b, c, torre })
                OperacaoTelefonicaBO.InserirEntidadesImportadas(7, entidade.IdBanco, analise);
            foreach (Ligacao ligacao in ligacoes)
                OperacaoTelefonicaBO.InserirLigacoesImportadas(7, ligacao.IdBanco, analise);
            if (analise.ConexaoStatus != ConnectionState.Closed)
                analise.ConexaoFechar();

            // The window's totals per record model (tbChamadasTelefonicas / the tower uses), and nothing for another operation.
            Dictionary<string, int> contagem = OperacaoTelefonicaBO.GetContagemLigacoesImportadas(7, usuario, banco.Conexoes);
            Assert.Equal((3, 2), (contagem["chamadatelefonica"], contagem["usoerb"]));
            Assert.Empty(OperacaoTelefonicaBO.GetContagemLigacoesImportadas(8, usuario, banco.Conexoes));

            // The imported records read back per id: both ends and the call time, which the analysis groups by number, tower and day.
            var linhas = ligacoes.Select(l => new LigacaoDAL(banco.Conexoes, usuario).RecuperaPeloID(l.LigacaoModelo, l.IdBanco, usuario).Rows.Cast<DataRow>().Single()).ToList();
            IEnumerable<int> Pontas(DataRow r) => new[] { Convert.ToInt32(r["entidadeaid"]), Convert.ToInt32(r["entidadebid"]) };
            List<DataRow> chamadas = linhas.Take(3).ToList(), usos = linhas.Skip(3).ToList();
            Assert.Equal(new[] { 3, 2, 1 }, new[] { a, b, c }.Select(t => chamadas.Count(r => Pontas(r).Contains(t.IdBanco))));
            Assert.Equal(2, usos.Count(r => Pontas(r).Contains(torre.IdBanco)));
            Assert.Equal(new[] { 2, 1 }, chamadas.GroupBy(r => Convert.ToDateTime(r["datahora"]).Date).OrderBy(g => g.Key).Select(g => g.Count()));
        }

        [Fact]
        public void TemporalPatterns_EntityTimesStoredByTheImporter_ReadByHourAndWeekdayAsTheWindowReadsThem()
        {
            EntidadeModelo evento = Modelo("Evento", Atributo("nome", TipoDeDado.Texto), Atributo("datahora", TipoDeDado.DataHora));
            var entidades = new[] { Nova(evento, "e1", "2024-03-02 23:15"), Nova(evento, "e2", "2024-03-09 23:40"), Nova(evento, "e3", "2024-03-04 08:05") };

            // PadroesTemporais dates each object by its chosen field, read from the JSON with Value<DateTime>().
            List<DateTime> datas = entidades.Select(e => e.GetJAtributos()["AtributosEspecificos"]["datahora"].Value<DateTime>()).ToList();
            var porHoraEDia = datas.GroupBy(d => (d.DayOfWeek, d.Hour)).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(2, porHoraEDia[(DayOfWeek.Saturday, 23)]);
            Assert.Equal(1, porHoraEDia[(DayOfWeek.Monday, 8)]);
            Assert.Equal(new DateTime(2024, 3, 9, 23, 40, 0), datas[1]);
        }

        [Fact]
        public void CallRecord_WithAMalformedDate_IsRefusedAndLeftWithoutDate()
        {
            var chamada = new LigacaoModelo { NomeTabelaBanco = "chamadatelefonica", Atributos = { Atributo("datahora", TipoDeDado.DataHora) } };
            Ligacao ligacao = DalBanco.NovaLigacao(chamada, null, null, 1);
            JObject j = ligacao.GetJAtributos();

            Exception erro = Assert.ThrowsAny<Exception>(() =>
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros { AtributoModelo = chamada.Atributos[0], ValorAtributo = "31/31/2024 25:99" }));
            Assert.Contains("31/31/2024 25:99", erro.Message);
            Assert.Null(j["AtributosEspecificos"]["datahora"]);
        }
    }
}
