using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The case manager: the workflow (Workflow, IniciarCaso, UsuarioWorkFlow, DashBoardWorkFlow), a running case's flow
    /// edited in CasosEditar, the team administration (AdministrarAtores) and chat (JanelaChat); and the Colab requests.
    /// </summary>
    public class CaseManagerTests
    {
        [Theory]
        [InlineData(BancoDeDados.Postgre)]
        [InlineData(BancoDeDados.MySQL)]
        public void WorkFlow_ModelSaved_CaseStarted_TaskAssignedAndCompleted(BancoDeDados tipo)
        {
            using var banco = new DalBanco(tipo);
            ConexaoCaseboard conexao = banco.Conexoes;
            Usuario usuario = DalBanco.Usuario();

            // Workflow.Salvar: the model (with its diagram) is serialized, ciphered and stored as UTF-8 bytes.
            var modelo = new JObject { ["Nome"] = "Inquerito", ["Diagrama"] = Encoding.UTF8.GetBytes("<bpmn><tarefa id=\"1\"/><gateway id=\"2\"/></bpmn>"), ["Tipo"] = 0 };
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Inquerito", IDUsuarioCriacao = usuario.UsuarioID, DataCriacao = DateTime.Now,
                ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(modelo.ToString(), "CHAVE_DE_CIFRAGEM")) };
            arquivo.ID = WorkFlowBO.InserirModeloWorkFlow(arquivo, usuario, "127.0.0.1", conexao);

            // Workflow.Abrir / NovoCaso: the stored model reads back as it was saved.
            ModeloWorkFlow lido = WorkFlowBO.GetModelosWorkFlow(conexao).Single();
            Assert.Equal((arquivo.ID, "Inquerito"), (lido.IdBanco, lido.Nome));
            Assert.Equal(modelo.ToString(), Crypto4sec.Decifrar(Encoding.UTF8.GetString(WorkFlowBO.GetByteArrayDosModelos(new[] { arquivo.ID }, conexao)[arquivo.ID]), "CHAVE_DE_CIFRAGEM"));

            // IniciarCaso: the case's flow, status, the task and the gateway after it, and their sequence.
            const int caso = 11;
            WorkFlowBO.InserirFluxoDoCaso(lido.Diagrama, caso, conexao);
            WorkFlowBO.InserirStatusDoCaso(caso, StatusCaso.EmDia, conexao);
            var tarefa = new TarefaCaso { IdCaso = caso, IdTarefa = 1, Nome = "Ouvir testemunha", Tipo = TipoNode.Tarefa, Status = StatusTarefa.EmDia, Prazo = 1, Periodo = TipoPeriodo.Dias, DataInicio = DateTime.Today };
            var gateway = new TarefaCaso { IdCaso = caso, IdTarefa = 2, Nome = "Indiciar?", Tipo = TipoNode.Gateway, TipoGateway = TipoGateway.Exclusivo, Status = StatusTarefa.EmEspera };
            WorkFlowBO.InserirTarefaDoCaso(tarefa, usuario.UsuarioID, conexao);
            WorkFlowBO.InserirTarefaDoCaso(gateway, usuario.UsuarioID, conexao);
            WorkFlowBO.InserirSequenciaDaTarefa(new ItemSequencia { IdItem = 1, IdPosterior = 2 }, caso, conexao);
            WorkFlowBO.InserirSequenciaDaTarefa(new ItemSequencia { IdItem = 2, IdAnterior = 1 }, caso, conexao);

            // UsuarioWorkFlow: the task is given to user 5 of team 3; the dashboard then lists it under that user.
            WorkFlowBO.AlterarUsuariosDaTarefa(new Dictionary<int, bool> { [5] = true }, 3, 1, caso, conexao);
            TarefaCaso doUsuario = WorkFlowBO.GetTarefasPorUsuario(5, conexao).Single();
            Assert.Equal(("Ouvir testemunha", 3), (doUsuario.Nome, doUsuario.EquipeID));
            Assert.False(WorkFlowBO.GetStatusDaTarefa(1, caso, conexao));
            Assert.False(WorkFlowBO.GetStatusDoGatewayParalelo(2, caso, conexao));

            // JanelaTarefa: the task is finished; the gateway that follows it may now be decided.
            doUsuario.Status = StatusTarefa.Finalizada;
            doUsuario.DataFim = DateTime.Now;
            WorkFlowBO.AlterarStatusDaTarefa(doUsuario, conexao);
            Assert.True(WorkFlowBO.GetStatusDaTarefa(1, caso, conexao));
            Assert.Equal(new[] { 2 }, WorkFlowBO.GetIdTarefaPosterior(1, caso, conexao));
            Assert.Equal(TipoGateway.Exclusivo, WorkFlowBO.GetTipoDeGateway(2, caso, conexao));
            Assert.True(WorkFlowBO.GetStatusDoGatewayParalelo(2, caso, conexao));

            // JanelaGateway: the task chosen at the gateway is recorded and shows checked when the gateway is opened again.
            Assert.False(WorkFlowBO.GetTarefaSelecionada(1, 2, caso, conexao));
            WorkFlowBO.InserirTarefaSelecionada(tarefa, 2, caso, conexao);
            Assert.True(WorkFlowBO.GetTarefaSelecionada(1, 2, caso, conexao));
        }

        [Fact]
        public void Colab_TheNewestModelIsReadOnMariaDB()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            new DBHelper(banco.Conexao).ExecuteNonQuery("INSERT INTO cbmodelo (versao, nome) VALUES (2, 'antigo'), (3, 'atual')");

            Assert.Equal("atual", ColabBO.GetModeloColab(banco.Conexao).Rows.Cast<System.Data.DataRow>().Single()["nome"]);
        }

        [Fact]
        public void Colab_RequestCreatedAndAnswered_NotifiesTheListener()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre, "colab");
            Conexao colab = banco.Conexao;
            Usuario usuario = DalBanco.Usuario();

            // CaseboardColab: the user's key is stored and read back to authenticate him (ColabHelper); the model is read from the base.
            int chave = ColabBO.InserirChaveColab(0, "chave cifrada", usuario, "127.0.0.1", colab);
            Assert.Equal("chave cifrada", ColabBO.GetUsuariosColab(colab)[chave]);
            Assert.NotNull(ColabBO.GetModeloColab(colab));

            // App.TaskColab: one connection LISTENs on both channels.
            var avisos = new List<(string Canal, JObject Dados)>();
            using var escuta = new NpgsqlConnection(colab.ConnectionString);
            escuta.Open();
            escuta.Notification += (o, e) => { lock (avisos) avisos.Add((e.Channel, JObject.Parse(e.Payload))); };
            new NpgsqlCommand("LISTEN atualizarequisicao; LISTEN atualizaresposta;", escuta).ExecuteNonQuery();

            // NovaRequisicao -> ColabHelper.InserirRequisicaoColab: the request, then its addressees (users 7 and 8).
            var requisicao = new RequisicaoColab { UsuarioColabID = 1, Nome = "Placa ABC1234", Descricao = "Quem conhece?", DataCriacao = DateTime.Now,
                PesquisaVisual = new ArquivoCaseboard { ArquivoBinario = Encoding.UTF8.GetBytes("pesquisa") } };
            int id = ColabBO.InserirRequisicaoColab(requisicao, usuario, "127.0.0.1", colab);
            ColabBO.InserirRelacaoRequisicaoUsuario(new List<int> { 7, 8 }, id, requisicao.UsuarioColabID, colab);
            Esperar(escuta, avisos, 1);

            // App.NotificaColab: a new request is shown to its addressees.
            var (canal, dados) = avisos.First();
            Assert.Equal(("atualizarequisicao", "cbrequisicoes", "INSERT", id), (canal, (string)dados["cbrequisicoes"], (string)dados["action"], (int)dados["data"]));
            Assert.Equal(new[] { 7, 8 }, ColabBO.GetRemetentesRequisicao(id, colab).OrderBy(x => x));
            // CaseboardColab: the request is in the list of each addressee.
            Assert.Equal(id, ColabBO.GetRequisicoesDoUsuarioColab(7, colab).Values.Single().ID);

            // RequisicaoResponder -> ColabHelper.InserirResposta: user 7 answers; the request is then closed.
            int resposta = ColabBO.InserirRespostaColab(new RespostaColab { RequisicaoID = id, UsuarioRespostaID = 7, Resposta = "Veiculo do alvo", DataCriacao = DateTime.Now }, requisicao.UsuarioColabID, usuario, "127.0.0.1", colab);
            ColabBO.AlterarStatusRequisicaoColab(id, StatusRequisicaoColab.Finalizada, colab);
            Esperar(escuta, avisos, 3);

            Assert.Contains(avisos, a => a.Canal == "atualizaresposta" && a.Dados["cbrequisicoes"] == null && (int)a.Dados["data"] == id);
            Assert.Contains(avisos, a => a.Canal == "atualizarequisicao" && (string)a.Dados["action"] == "UPDATE" && (int)a.Dados["data"] == id);
            Assert.Equal(StatusRequisicaoColab.Finalizada, ColabBO.GetStatusRequisicaoColab(id, colab));
            RespostaColab lida = ColabBO.GetRespostasRequisicaoColab(id, 1, colab).Single();
            Assert.Equal((resposta, 7, "Veiculo do alvo"), (lida.ID, lida.UsuarioRespostaID, lida.Resposta));
        }

        static void Esperar(NpgsqlConnection escuta, List<(string, JObject)> avisos, int quantos)
        {
            for (int i = 0; i < 50 && avisos.Count < quantos; i++)
                escuta.Wait(100);
            Assert.Equal(quantos, avisos.Count);
        }

        [Fact]
        public void CasosEditar_FlowAndSubflowEdited_ReplaceTheStoredOnes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;
            WorkFlowBO.CorrigirEstruturaDoBancoDeDados(conexao);

            // ucDadosCaso / IniciarCaso: the case's main flow and the flow of its sub-flow task 4.
            const int caso = 21;
            var subFluxo = new TarefaCaso { IdCaso = caso, IdTarefa = 4, Tipo = TipoNode.Subfluxo };
            WorkFlowBO.InserirFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo v1/>"), caso, conexao);
            WorkFlowBO.InserirSubFluxoDoCaso(subFluxo, Encoding.UTF8.GetBytes("<subfluxo v1/>"), conexao);

            // JanelaCaso.Hyperlink_Click -> CasosEditar: the edited main flow replaces the stored one.
            WorkFlowBO.AlterarFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo v2/>"), caso, conexao);
            Assert.Equal("<fluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetFluxoDoCaso(caso, conexao)));
            Assert.Equal("<subfluxo v1/>", Encoding.UTF8.GetString(WorkFlowBO.GetSubfluxoDoCaso(caso, 4, conexao)));

            // JanelaCaso.EditarSubfluxo_Click -> CasosEditar: only the sub-flow's copy changes.
            WorkFlowBO.AlterarSubFluxoDoCaso(subFluxo, Encoding.UTF8.GetBytes("<subfluxo v2/>"), conexao);
            Assert.Equal("<subfluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetSubfluxoDoCaso(caso, 4, conexao)));
            Assert.Equal("<fluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetFluxoDoCaso(caso, conexao)));
        }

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
        public void AdministrarAtores_TeamWhoseSecondMemberCannotBeSaved_KeepsNoneOfItsMembers()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;

            // The second member's phone field holds more than its column takes, so that member's insert fails.
            var ator = new EquipeWorkFlow { Nome = "Equipe de campo", Tipo = TipoAtor.Externo, Integrantes = new List<Integrante>
            {
                new Integrante { UsuarioId = 7, Lider = true, Nome = "Ana", Tipo = TipoIntegrante.UsuarioCaseboard },
                new Integrante { Nome = "Bruno", Telefone = "(61) 99999-0000 / (61) 3333-0000 / (61) 98888-7777 ramal 12", Tipo = TipoIntegrante.Externo }
            } };
            Assert.ThrowsAny<Exception>(() => WorkFlowBO.InserirAtorWorkFlow(ator, conexao));
            Assert.Empty(WorkFlowBO.GetListaDeAtoresWorkFLow(conexao).Single().Integrantes);
        }

        [Fact]
        public void AdministrarAtores_TipoDeDocumento_ArquivoCaso_SavedOnMariaDBGetTheirIds()
        {
            using var banco = new DalBanco(BancoDeDados.MySQL);
            ConexaoCaseboard conexao = banco.Conexoes;

            var ator = new EquipeWorkFlow { Nome = "Equipe de campo", Descricao = "Diligencias", Tipo = TipoAtor.Externo, Integrantes = new List<Integrante>() };
            WorkFlowBO.InserirAtorWorkFlow(ator, conexao);
            Assert.Equal(ator.IdBanco, WorkFlowBO.GetListaDeAtoresWorkFLow(conexao).Single().IdBanco);

            var tipo = new TipoDeDocumento { Tipo = "Laudo", Extensao = ".pdf" };
            WorkFlowBO.InserirTipoDeDocumento(tipo, conexao);
            Assert.Equal(".pdf", WorkFlowBO.GetTipoDeDocumento(tipo.IdBanco, conexao));

            // ArquivoCasoHelper: a file attached to a task of case 4.
            var arquivo = new ArquivoTarefa { IdCaso = 4, IdTarefa = 1, IdDocumento = tipo.IdBanco, EntidadeArquivo = new Entidade(new EntidadeModelo { NomeTabelaBanco = "arquivo" }, 1, "arquivo") { IdBanco = 9 } };
            Assert.NotEqual(0, WorkFlowBO.InserirArquivoDaTarefa(arquivo, conexao));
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
