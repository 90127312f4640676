using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The social-network capture store: a temporary base (SQLite file) made by RedesSociaisBO.CriarTabelas, as the
    /// explorer does, filled and read back through RedesSociaisBO.
    /// </summary>
    public class RedesSociaisTests : IDisposable
    {
        readonly BancoTemporario banco = new BancoTemporario { Path = Path.Combine(Path.GetTempPath(), "redes-" + Guid.NewGuid() + ".db") };

        public RedesSociaisTests()
        {
            DbProviderFactories.RegisterFactory("SQLite_Factory", SQLiteFactory.Instance);
            RedesSociaisBO.CriarTabelas(banco);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { File.Delete(banco.Path); } catch (IOException) { }
        }

        [Fact]
        public void FacebookTargetWithPostCommentAndFriendIsStoredReadBackAndRemoved()
        {
            var perfil = new PerfilFacebook { IDFacebook = "fb1", Nome = "Ana", Usuario = "ana", FotoPerfil = new byte[] { 1, 2 }, FotoCapa = new byte[] { 3 } };
            perfil.Amigos.Add(new PerfilFacebook { IDFacebook = "fb2", Nome = "Bia" });
            var publicacao = new PublicacaoFacebook { IDPublicacao = "p1", IDFacebook = "fb1", Descricao = "praia" };
            publicacao.Comentarios.Add(new ComentarioFacebook { IDPublicacao = "p1", IDFacebook = "fb2", Nome = "Bia", Descricao = "linda", DataComentario = "ontem" });
            perfil.Publicacoes.Add(publicacao);
            RedesSociaisBO.InserirDadosFacebook(new List<PerfilFacebook> { perfil }, banco, 7);

            PerfilFacebook lido = RedesSociaisBO.GetAlvosRedesSociais(banco).perfisFacebook.Single();
            Assert.Equal("linda", lido.Publicacoes.Single().Comentarios.Single().Descricao);
            Assert.Equal("Bia", lido.Amigos.Single().Nome);
            Assert.Equal(new byte[] { 1, 2 }, ((PerfilFacebook)RedesSociaisBO.GetAlvoById(banco, "fb1", "Facebook")).FotoPerfil);

            var dal = new RedesSociaisDAL(banco);
            Assert.Equal("Ana", RedesSociaisBO.MontarPerfilFacebook(dal.GetPerfilFacebookById("fb1")).Nome);
            Assert.Equal("Bia", dal.GetPerfilFacebookById("fb2").Rows[0]["nome"]);
            Assert.Equal("linda", dal.GetComentarioFacebook("p1").Rows[0]["descricao"]);

            RedesSociaisBO.RemoverPerfilFacebook("fb1", banco);
            Assert.Null(RedesSociaisBO.GetAlvosRedesSociais(banco).perfisFacebook);
            Assert.Equal(0, dal.GetComentarioFacebook("p1").Rows.Count);
            Assert.Equal(0, dal.GetPerfilFacebookById("fb1").Rows.Count);
        }

        [Fact]
        public void InstagramTargetWithPostAndCommentIsStoredReadBackAndRemoved()
        {
            var perfil = new PerfilInstagram { InstagramID = "ig1", Nome = "Caio", Usuario = "caio", Alvo = true, NumeroSeguidores = 12, FotoPerfil = new byte[] { 9 } };
            perfil.PerfilSeguidores.Add(new PerfilInstagram { InstagramID = "ig2", Usuario = "duda", FotoPerfil = new byte[0] });
            var publicacao = new PublicacaoInstagram { IDPublicacao = "q1", IDInstagram = "ig1", NumeroLikes = 3, DataPublicacao = new DateTime(2021, 3, 4, 5, 6, 7) };
            publicacao.Comentarios.Add(new ComentarioInstagram { IDPublicacao = "q1", IDComentario = "c1", Usuario = "duda", Descricao = "top", Data = new DateTime(2021, 3, 5) });
            perfil.Publicacoes.Add(publicacao);
            RedesSociaisBO.InserirDadosInstagram(new List<PerfilInstagram> { perfil }, banco, 7);

            PerfilInstagram lido = RedesSociaisBO.GetAlvosRedesSociais(banco).perfisInstagram.Single();
            Assert.Equal("top", lido.Publicacoes.Single().Comentarios.Single().Descricao);
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), lido.Publicacoes.Single().DataPublicacao);

            var dal = new RedesSociaisDAL(banco);
            PerfilInstagram linha = RedesSociaisBO.MontarPerfilInstagram(dal.GetPerfilInstagramById("ig1"));
            Assert.Equal(12, linha.NumeroSeguidores);
            Assert.True(linha.Alvo);
            Assert.Equal("duda", dal.GetPerfilInstagramById("ig2").Rows[0]["usuario"]);
            Assert.Equal("c1", dal.GetComentarioInstagram("q1").Rows[0]["id_comentario"]);

            RedesSociaisBO.RemoverPerfilInstagram("ig1", banco);
            Assert.Null(RedesSociaisBO.GetAlvoById(banco, "ig1", "Instagram"));
            Assert.Equal(0, dal.GetComentarioInstagram("q1").Rows.Count);
        }

        [Fact]
        public void TargetFileIsStoredEncryptedAndAnUpdateReplacesIt()
        {
            RedesSociaisBO.InserirDadosTwitter(new List<PerfilTwitter> { new PerfilTwitter { IDTwitter = "tw1", Nome = "Edu" } }, banco, 7);
            RedesSociaisBO.AtualizarDadosTwitter(new PerfilTwitter { IDTwitter = "tw1", Nome = "Eduardo" }, banco, 7);

            DataTable alvos = new RedesSociaisDAL(banco).GetAlvosTwitter();
            Assert.Equal(1, alvos.Rows.Count);
            Assert.DoesNotContain("Eduardo", alvos.Rows[0]["arquivo"].ToString());
            Assert.Equal("Eduardo", ((PerfilTwitter)RedesSociaisBO.GetAlvoById(banco, "tw1", "Twitter")).Nome);
        }

        [Fact]
        public void FoldersAndTheProfilesFiledInThemAreKept()
        {
            RedesSociaisBO.InserirDadosPasta("Suspeitos", true, "tvPessoas", "", banco, 7);
            RedesSociaisBO.InserirDadosPasta("fb1", false, "Suspeitos", "Facebook", banco, 7);
            RedesSociaisBO.InserirDadosPasta("fb1", false, "tvOperacoes", "Facebook", banco, 7);

            DataRow pasta = RedesSociaisBO.GetPastas(banco).Rows.Cast<DataRow>().Single();
            Assert.Equal(("Suspeitos", "tvPessoas"), (pasta["id_item"].ToString(), pasta["pasta_pai"].ToString()));
            Assert.Equal(2, RedesSociaisBO.GetPerfisPasta(banco).Rows.Count);

            RedesSociaisBO.RemoverDadosPasta("fb1", "Suspeitos", banco);
            DataRow restante = RedesSociaisBO.GetPerfisPastaById(banco, "fb1").Rows.Cast<DataRow>().Single();
            Assert.Equal(("tvOperacoes", "Facebook"), (restante["pasta_pai"].ToString(), restante["ferramenta"].ToString()));
        }
    }
}
