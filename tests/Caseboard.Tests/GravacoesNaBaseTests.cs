using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Saves the tools make in the Caseboard base, on the engine each one failed on: a file's sharing, a board and its
    /// links, a user's folder, a case notice.
    /// </summary>
    public class GravacoesNaBaseTests
    {
        [Fact]
        public void FileSharingIsStoredOnPostgreSQL()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            // A board shared with group 3 and user 5, as ExploradorCaseboard hands it to the tool that saves it.
            var arquivo = new ArquivoCaseboard { ID = 7, Tipo = Ferramenta.AnaliseDeVinculos, SegementacoesArquivo = new List<SegmentacaoArquivo>
            {
                new SegmentacaoArquivo { Tipo = TipoSegmentacao.Grupo, UsuarioGrupoID = 3 },
                new SegmentacaoArquivo { Tipo = TipoSegmentacao.Usuario, UsuarioGrupoID = 5 }
            } };

            ArquivoBO.InserirSegmantacaoDoArquivo(arquivo, Ferramenta.AnaliseDeVinculos, banco.Conexao);

            Assert.Equal(new[] { (TipoSegmentacao.Grupo, 3), (TipoSegmentacao.Usuario, 5) },
                ArquivoBO.GetSegmentacoesDoArquivo(7, Ferramenta.AnaliseDeVinculos, banco.Conexoes).Select(s => (s.Tipo, s.UsuarioGrupoID)).OrderBy(s => s.Item2));

            // Its sharing changed to user 5 alone: the given rules replace the stored ones.
            ArquivoBO.AlterarSegmentacaoDoArquivo(arquivo, new List<SegmentacaoArquivo> { new SegmentacaoArquivo { Tipo = TipoSegmentacao.Usuario, UsuarioGrupoID = 5 } }, banco.Conexao);
            Assert.Equal(new[] { (TipoSegmentacao.Usuario, 5) },
                ArquivoBO.GetSegmentacoesDoArquivo(7, Ferramenta.AnaliseDeVinculos, banco.Conexoes).Select(s => (s.Tipo, s.UsuarioGrupoID)));
        }

        [Fact]
        public void BoardAndLinksAreSavedOnMariaDB()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            Usuario usuario = DalBanco.Usuario();

            var board = new ArquivoCaseboard { NomeArquivo = "Operacao", DataCriacao = DateTime.Now, IDUsuarioCriacao = 1, ArquivoBinario = new byte[] { 1, 2, 3 } };
            int id = BoardBO.InserirBoard(board, usuario, Ferramenta.AnaliseDeVinculos, "127.0.0.1", banco.Conexoes);
            Assert.Equal(new byte[] { 1, 2, 3 }, BoardBO.GetBoard(id, banco.Conexoes).ArquivoBinario);

            var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa" };
            var conhece = new LigacaoModelo { NomeTabelaBanco = "conhece" };
            Entidade ana = new(pessoa, 1, "pessoa") { IdBanco = 10 }, bia = new(pessoa, 1, "pessoa") { IdBanco = 11 };
            Ligacao primeira = DalBanco.NovaLigacao(conhece, ana, bia, 1), segunda = DalBanco.NovaLigacao(conhece, bia, ana, 1);
            var helper = new DBHelper(banco.Conexao);
            new LigacaoDAL(helper, usuario).InserirNaCBLigacoes(primeira, usuario, true);
            new LigacaoDAL(helper, usuario).InserirNaCBLigacoes(segunda, usuario, true);
            Assert.Equal(new[] { primeira.IdBanco, segunda.IdBanco },
                helper.DataAdapter("SELECT id FROM cbligacoes ORDER BY id").Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])));
        }

        [Fact]
        public void NewFolderIsSavedUnderItsParentOnPostgreSQL()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            // ExploradorCaseboard's "Nova pasta": a folder of the logged user, under the selected one.
            int pai = PastaUsuarioBO.Inserir(new PastaUsuario { Nome = "Casos", PastaPaiID = 0, UsuarioID = 1 }, banco.Conexoes);
            int id = PastaUsuarioBO.Inserir(new PastaUsuario { Nome = "Provas", PastaPaiID = pai, UsuarioID = 1 }, banco.Conexoes);

            Assert.Equal(("Provas", pai), PastaUsuarioBO.GetPastasUsuario(usuario, banco.Conexoes).Where(p => p.ID == id).Select(p => (p.Nome, p.PastaPaiID)).Single());
        }

        [Fact]
        public void CaseOpenedNoticeIsListedCountedAndSentToTheListener()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            // App LISTENs on the base for new notices.
            using var escuta = new Npgsql.NpgsqlConnection(banco.Conexao.ConnectionString);
            escuta.Open();
            string recebido = null;
            escuta.Notification += (o, e) => recebido = e.Payload;
            new Npgsql.NpgsqlCommand("LISTEN datanotificacao", escuta).ExecuteNonQuery();
            // The notice GestorHelper stores for each user of a case that opens.
            WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
            {
                IdCaso = 3, IdTarefa = 0, UsuarioIDNotificado = 1, Tipo = TipoNotificacao.Notificacao,
                Notificacao = "O caso Lastro foi aberto", DataHora = DateTime.Now
            }, banco.Conexoes);

            // UsuarioWorkFlow lists the notices of that type; the main window's badge counts the unread ones.
            Assert.Equal("O caso Lastro foi aberto", WorkFlowBO.GetNotificacoesDoUsuario(1, TipoNotificacao.Notificacao, banco.Conexoes).Single().Notificacao);
            Assert.Equal(1, WorkFlowBO.GetTotalDeNotificacoesDoUsuario(1, banco.Conexoes));
            // It reaches the listener as App.NotificaMudanca reads it: the table first, then the new row.
            escuta.Wait(5000);
            var aviso = Newtonsoft.Json.Linq.JObject.Parse(recebido);
            Assert.Equal("cbworkflow_notificacao", aviso.First.First.ToString());
            Assert.Equal("O caso Lastro foi aberto", (string)aviso["data"]["descricao"]);
            // UCItemNotificacao marks it read: listed again it reads back read and the badge drops it; marked unread, it reads back unread.
            int id = WorkFlowBO.GetNotificacoesDoUsuario(1, TipoNotificacao.Notificacao, banco.Conexoes).Single().IdBanco;
            WorkFlowBO.AlterarLeituraNotificacao(id, true, banco.Conexoes);
            Assert.True(WorkFlowBO.GetNotificacoesDoUsuario(1, TipoNotificacao.Notificacao, banco.Conexoes).Single().Leitura);
            Assert.Equal(0, WorkFlowBO.GetTotalDeNotificacoesDoUsuario(1, banco.Conexoes));
            WorkFlowBO.AlterarLeituraNotificacao(id, false, banco.Conexoes);
            Assert.False(WorkFlowBO.GetNotificacoesDoUsuario(1, TipoNotificacao.Notificacao, banco.Conexoes).Single().Leitura);
        }
    }
}
