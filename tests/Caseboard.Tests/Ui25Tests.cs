using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>Issue 25: the case manager's team administration (AdministrarAtores) and chat (JanelaChat).</summary>
    public class Ui25Tests
    {
        [Fact]
        public void AdministrarAtores_TeamSavedRenamedAndDeleted()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;

            // AdministrarAtores: the second combo entry (index 1) is Externo; a Caseboard user leads, an outsider follows.
            var ator = new EquipeWorkFlow { Nome = "Equipe de campo", Descricao = "Diligencias", Tipo = TipoAtor.Externo, Integrantes = new List<Integrante>
            {
                new Integrante { UsuarioId = 7, Lider = true, Nome = "Ana", Email = "ana@caso", Funcao = "Delegada", Tipo = TipoIntegrante.UsuarioCaseboard },
                new Integrante { Nome = "Bruno", Email = "bruno@fora", Funcao = "Perito", Tipo = TipoIntegrante.Externo }
            } };
            WorkFlowBO.InserirAtorWorkFlow(ator, conexao);

            EquipeWorkFlow lido = WorkFlowBO.GetListaDeAtoresWorkFLow(conexao).Single();
            Assert.Equal((ator.IdBanco, "Equipe de campo", TipoAtor.Externo), (lido.IdBanco, lido.Nome, lido.Tipo));
            Assert.Equal(new[] { ("Ana", true, TipoIntegrante.UsuarioCaseboard), ("Bruno", false, TipoIntegrante.Externo) },
                lido.Integrantes.Select(i => (i.Nome, i.Lider, i.Tipo)));

            ator.Nome = "Equipe de apoio";
            ator.Integrantes.RemoveAt(1);
            WorkFlowBO.AlterarAtorWorkFlow(ator, conexao);
            lido = WorkFlowBO.GetListaDeAtoresWorkFLow(conexao).Single();
            Assert.Equal(("Equipe de apoio", 1), (lido.Nome, lido.Integrantes.Count));

            WorkFlowBO.ExcluirAtorWorkFlow(ator, conexao);
            Assert.Empty(WorkFlowBO.GetListaDeAtoresWorkFLow(conexao));
        }

        [Fact]
        public void JanelaChat_MessageSentReadAndMarkedAsRead()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;

            // JanelaChat.btnEnviar: user 1 writes to user 2; the conversation lists it and it counts as unread.
            WorkFlowBO.InserirMensagemDoUsuario("Reuniao as 14h", 1, 2, conexao);
            var (mensagens, _) = WorkFlowBO.GetMensagensDoUsuario(1, 2, conexao);
            MensagemWorkFlow mensagem = mensagens.Single();
            Assert.Equal((1, (int?)2, "Reuniao as 14h"), (mensagem.UsuarioID, mensagem.UsuarioDestinatario, mensagem.Mensagem));
            Assert.Equal(1, WorkFlowBO.GetMensagensNaoLidasDaConversa(1, 2, conexao));

            // The receiver opens the chat: the unread messages are marked as read.
            WorkFlowBO.AlterarLeituraDasMensagens(mensagens, conexao);
            Assert.Equal(0, WorkFlowBO.GetMensagensNaoLidasDaConversa(1, 2, conexao));

            // The case's group chat is stored ciphered the same way and read back as written.
            WorkFlowBO.InserirMensagemDoUsuarioNoGrupo("Laudo anexado", 2, 5, conexao);
            Assert.Equal("Laudo anexado", WorkFlowBO.GetMensagensDoGrupo(5, conexao).Item1.Single().Mensagem);
        }
    }
}
