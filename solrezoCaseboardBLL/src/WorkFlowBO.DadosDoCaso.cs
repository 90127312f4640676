using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.BLL
{
    public static partial class WorkFlowBO
    {
        #region Caso

        public static string GetNomeDoCaso(int idCaso, string nomeColuna, string nomeTabela, ConexaoCaseboard conexao) => Dal(conexao).GetNomeDoCaso(idCaso, nomeColuna, nomeTabela);

        public static StatusCaso GetStatusDoCaso(int idCaso, ConexaoCaseboard conexao) => (StatusCaso)Dal(conexao).GetStatusDoCaso(idCaso);

        public static void InserirStatusDoCaso(int idCaso, StatusCaso status, ConexaoCaseboard conexao) => Dal(conexao).InserirStatusDoCaso(idCaso, status);

        public static void AlterarStatusDoCaso(int idCaso, StatusCaso status, ConexaoCaseboard conexao) => Dal(conexao).AlterarStatusDoCaso(idCaso, status);

        public static DateTime GetDataFimPrevistoDoCaso(int idCaso, string nomeColuna, string nomeTabela, ConexaoCaseboard conexao) => Dal(conexao).GetDataFimPrevistoDoCaso(idCaso, nomeColuna, nomeTabela);

        public static void AlterarDataInicioDoCaso(int idCaso, string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) => Dal(conexao).AlterarDataInicioDoCaso(idCaso, nomeTabela, nomeColuna);

        public static void AlterarDataFimDoCaso(int idCaso, string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) => Dal(conexao).AlterarDataFimDoCaso(idCaso, nomeTabela, nomeColuna);

        public static void AlterarDataFimPrevistoDoCaso(DateTime fimPrevisto, int idCaso, string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) => Dal(conexao).AlterarDataFimPrevistoDoCaso(fimPrevisto, idCaso, nomeTabela, nomeColuna);

        public static void InserirPendenciaDeConclusaoDoCaso(int idCaso, int equipeID, ConexaoCaseboard conexao) => Dal(conexao).InserirPendenciaDeConclusaoDoCaso(idCaso, equipeID);

        public static void RemoverPendenciaDeConclusaoDoCaso(int idCaso, int equipeID, ConexaoCaseboard conexao) => Dal(conexao).RemoverPendenciaDeConclusaoDoCaso(idCaso, equipeID);

        public static List<long> GetIDsCasosPendentesConclusao(int idEquipe, ConexaoCaseboard conexao) =>
            Dal(conexao).GetIDsCasosPendentesConclusao(idEquipe).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["idcaso"])).ToList();

        #endregion

        #region Fluxo, subfluxos e sequencia

        public static byte[] GetFluxoDoCaso(int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetFluxoDoCaso(idCaso);

        public static void InserirFluxoDoCaso(byte[] fluxoCaso, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirFluxoDoCaso(fluxoCaso, idCaso);

        public static void AlterarFluxoDoCaso(byte[] fluxoCaso, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).AlterarFluxoDoCaso(fluxoCaso, idCaso);

        public static void AlterarSubFluxoDoCaso(TarefaCaso subFluxoCaso, byte[] fluxo, ConexaoCaseboard conexao) => Dal(conexao).AlterarSubFluxoDoCaso(fluxo, subFluxoCaso.IdTarefa, subFluxoCaso.IdCaso);

        /// <summary>The diagram of the subflow that task idSubfluxo opened in the case.</summary>
        public static byte[] GetSubfluxoDoCaso(int idCaso, int idSubfluxo, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            DataTable dt = dal.Helper.DataAdapter(string.Format("SELECT fluxocaso FROM {0}cbworkflow_fluxocaso WHERE idcaso = :pidcaso AND idsubfluxo = :pidsubfluxo", dal.ConexaoAnalise.GetSchema()),
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pidcaso", idCaso), new DBHelper.Parametro("pidsubfluxo", idSubfluxo) }).Tables[0];
            return dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value ? null : (byte[])dt.Rows[0][0];
        }

        /// <summary>Stores the diagram of a subflow of the case beside its main flow (subfluxo set, keyed by the task).</summary>
        public static void InserirSubFluxoDoCaso(int idCaso, int idSubfluxo, byte[] fluxo, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.InserirFluxoDoCaso(fluxo, idCaso);
            dal.Helper.ExecuteNonQuery(string.Format("UPDATE {0}cbworkflow_fluxocaso SET subfluxo = :psubfluxo, idsubfluxo = :pidsubfluxo WHERE idcaso = :pidcaso AND idsubfluxo IS NULL AND subfluxo = :pprincipal AND id = (SELECT MAX(id) FROM {0}cbworkflow_fluxocaso WHERE idcaso = :pidcaso)", dal.ConexaoAnalise.GetSchema()),
                new List<DBHelper.Parametro> { new DBHelper.Parametro("psubfluxo", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dal.Helper.Provider, true)), new DBHelper.Parametro("pidsubfluxo", idSubfluxo),
                    new DBHelper.Parametro("pidcaso", idCaso), new DBHelper.Parametro("pprincipal", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dal.Helper.Provider, false)) });
        }

        public static void InserirSubFluxoDoCaso(TarefaCaso subFluxoCaso, byte[] fluxo, ConexaoCaseboard conexao) => InserirSubFluxoDoCaso(subFluxoCaso.IdCaso, subFluxoCaso.IdTarefa, fluxo, conexao);

        public static List<byte[]> GetEstruturasSubfluxosDoCaso(int idCaso, List<int> idsSubFluxosParaIgnorar, ConexaoCaseboard conexao) =>
            Dal(conexao).GetEstruturasSubfluxosDoCaso(idCaso, idsSubFluxosParaIgnorar).Rows.Cast<DataRow>().Where(r => r[0] != DBNull.Value).Select(r => (byte[])r[0]).ToList();

        public static List<ItemSequencia> GetSequenciaDoCaso(int idCaso, ConexaoCaseboard conexao)
        {
            return Dal(conexao).GetSequenciaDoCaso(idCaso).Rows.Cast<DataRow>().Select(r => new ItemSequencia
            {
                IdItem = Convert.ToInt32(r["idtarefa"]),
                IdAnterior = r["idnodeantecessor"] == DBNull.Value ? null : Convert.ToInt32(r["idnodeantecessor"]),
                IdPosterior = r["idnodesucessor"] == DBNull.Value ? null : Convert.ToInt32(r["idnodesucessor"])
            }).ToList();
        }

        public static void InserirSequenciaDaTarefa(ItemSequencia item, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirSequenciaDaTarefa(item, idCaso);

        #endregion

        #region Envolvimento

        public static List<int> GetEntidadesEnvolvimentoDoCaso(int idCaso, TipoEnvolvimento tipo, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetEntidadesEnvolvimentoDoCaso(idCaso, tipo));

        public static List<int> GetEnvolvimentoDoCaso(int idCaso, TipoEnvolvimento tipo, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetEnvolvimentoDoCaso(idCaso, tipo));

        public static void InserirEnvolvimentoDoCaso(int idCaso, int entidadeId, int ligacaoId, TipoEnvolvimento tipo, ConexaoCaseboard conexao) => Dal(conexao).InserirEnvolvimentoDoCaso(idCaso, entidadeId, ligacaoId, tipo);

        public static void AlterarTipoDeEnvolvimento(int entidadeId, int idCaso, TipoEnvolvimento tipo, ConexaoCaseboard conexao) => Dal(conexao).AlterarTipoDeEnvolvimento(entidadeId, idCaso, tipo);

        public static void ExcluirRelacaoDoCaso(int entidadeId, int idCaso, TipoEnvolvimento tipo, ConexaoCaseboard conexao) => Dal(conexao).ExcluirRelacaoDoCaso(entidadeId, idCaso, tipo);

        public static int GetIDLigacaoEnvolvimento(int idCaso, int idEntidade, ConexaoCaseboard conexao) => Dal(conexao).GetIDLigacaoEnvolvimento(idCaso, idEntidade);

        #endregion

        #region Modelos

        /// <summary>A model row: its diagram is the stored estrutura_xaml, its folder pastaid.</summary>
        private static ModeloWorkFlow LerModelo(DataRow row)
        {
            ModeloWorkFlow modelo = Ler<ModeloWorkFlow>(row);
            if (row.Table.Columns.Contains("estrutura_xaml") && row["estrutura_xaml"] is byte[] diagrama)
                modelo.Diagrama = diagrama;
            if (row.Table.Columns.Contains("pastaid") && row["pastaid"] != DBNull.Value)
                modelo.IdPasta = Convert.ToInt32(row["pastaid"]);
            return modelo;
        }

        public static List<ModeloWorkFlow> GetModelosWorkFlow(ConexaoCaseboard conexao) => Dal(conexao).GetModelosWorkFlow().Rows.Cast<DataRow>().Select(LerModelo).ToList();

        public static ModeloWorkFlow GetModeloWorkFlowPorID(int idModelo, ConexaoCaseboard conexao) => LerModelo(Dal(conexao).GetModeloWorkFlowPorID(idModelo));

        public static Dictionary<int, string> GetNomeComIDModelosWorkflow(ConexaoCaseboard conexao) =>
            Dal(conexao).GetNomeComIDModelosWorkflow().Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r["id"]), r => r["nome"].ToString());

        public static Dictionary<int, byte[]> GetByteArrayDosModelos(int[] idsModelos, ConexaoCaseboard conexao) =>
            Dal(conexao).GetByteArrayDosModelos(idsModelos).Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r["id"]), r => (byte[])r["estrutura_xaml"]);

        /// <summary>Each case (id) with the name of the model it follows.</summary>
        public static Dictionary<int, string> GetModeloPorCaso(string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) =>
            Dal(conexao).GetModeloPorCaso(nomeTabela, nomeColuna).Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r[0]), r => r[2].ToString());

        public static int InserirModeloWorkFlow(ArquivoCaseboard arquivoModelo, Usuario usuario, string ipMaquina, ConexaoCaseboard conexao) => Dal(conexao).InserirModeloWorkFlow(arquivoModelo, usuario);

        public static void AlterarModeloWorkFlow(ArquivoCaseboard arquivoModelo, Usuario usuario, string ipMaquina, ConexaoCaseboard conexao) => Dal(conexao).AlterarModeloWorkFlow(arquivoModelo);

        public static void AlterarBinarioDoModelo(byte[] byteModelo, int idModelo, Usuario usuarioLogado, string ipMaquina, ConexaoCaseboard conexao) => Dal(conexao).AlterarBinarioDoModelo(byteModelo, idModelo, usuarioLogado, ipMaquina);

        /// <summary>Checks the case-manager tables and, where the subflow columns are missing, adds them.</summary>
        public static void CorrigirEstruturaDoBancoDeDados(ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            if (dal.VerificarIntegridadeDaEstruturaDeBanco())
                return;
            string schema = dal.ConexaoAnalise.GetSchema();
            string inteiro = dal.Helper.Provider == BancoDeDados.Oracle ? "NUMBER" : "INTEGER";
            // GetFluxoDoCaso reads subfluxo as a boolean on PostgreSQL and as 0/1 elsewhere.
            string logico = dal.Helper.Provider == BancoDeDados.Postgre ? "BOOLEAN DEFAULT FALSE" : inteiro + " DEFAULT 0";
            foreach (string alteracao in new[] { $"{schema}cbworkflow_fluxocaso ADD subfluxo {logico}", $"{schema}cbworkflow_fluxocaso ADD idsubfluxo {inteiro}",
                $"{schema}cbworkflow_processos ADD definicaosubfluxo {inteiro}", $"{schema}cbworkflow_processos ADD idmodelosubfluxo {inteiro}" })
            {
                try { dal.Helper.ExecuteNonQuery("ALTER TABLE " + alteracao); }
                catch (Exception) { } // the column is already there
            }
        }

        #endregion

        #region Documentos e arquivos

        /// <summary>The documents a task asks for; each one's folder is the case's folder (nomeColuna of its row).</summary>
        public static List<DocumentoWorkFlow> GetDocumentosDaTarefa(int idTarefa, int idCaso, string nomeColuna, string nomeTabela, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            string pasta = dal.GetCaminhoDocumento(idCaso, nomeColuna, nomeTabela);
            List<DocumentoWorkFlow> documentos = Lista<DocumentoWorkFlow>(dal.GetDocumentosDaTarefa(idTarefa, idCaso));
            documentos.ForEach(d => d.Diretorio = pasta);
            return documentos;
        }

        public static void InserirDocumentoTarefaDoCaso(DocumentoWorkFlow documento, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirDocumentoTarefaDoCaso(documento, idCaso);

        public static string GetTipoDeDocumento(int idTipo, ConexaoCaseboard conexao) => Dal(conexao).GetTipoDeDocumento(idTipo);

        public static List<TipoDeDocumento> GetListaDeTiposDeDocumento(ConexaoCaseboard conexao) => Lista<TipoDeDocumento>(Dal(conexao).GetListaDeTiposDeDocumento());

        public static OutputDTO<bool> InserirTipoDeDocumento(TipoDeDocumento tipo, ConexaoCaseboard conexao)
        {
            Dal(conexao).InserirTipoDeDocumento(tipo);
            return new OutputDTO<bool> { Resultado = true };
        }

        public static OutputDTO<bool> AlterarTipoDeDocumento(int tipoIdBanco, TipoDeDocumento tipoAlterado, ConexaoCaseboard conexao)
        {
            Dal(conexao).AlterarTipoDeDocumento(tipoIdBanco, tipoAlterado);
            return new OutputDTO<bool> { Resultado = true };
        }

        public static OutputDTO<bool> ExcluirTipoDeDocumento(TipoDeDocumento tipo, ConexaoCaseboard conexao)
        {
            Dal(conexao).ExcluirTipoDeDocumento(tipo);
            return new OutputDTO<bool> { Resultado = true };
        }

        private static List<ArquivoTarefa> Arquivos(DataTable tabela) => Lista<ArquivoTarefa>(tabela);

        public static ArquivoTarefa GetArquivoDaTarefa(string caminho, string nomeColuna, string nomeTabela, int idCaso, ConexaoCaseboard conexao)
        {
            DataTable dt = Dal(conexao).GetArquivoDaTarefa(caminho, idCaso, nomeColuna, nomeTabela);
            if (dt.Rows.Count == 0)
                return null;
            ArquivoTarefa arquivo = Ler<ArquivoTarefa>(dt.Rows[0]);
            arquivo.NomeArquivo = caminho;
            return arquivo;
        }

        public static List<ArquivoTarefa> GetArquivosCaso(int idCaso, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosDoCaso(idCaso));

        public static List<ArquivoTarefa> GetArquivosDaTarefa(int idCaso, int idTarefa, int idDocumento, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosDaTarefa(idCaso, idTarefa, idDocumento));

        public static List<ArquivoTarefa> GetArquivosDeConclusaoDoCaso(int idCaso, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosDeConclusaoDoCaso(idCaso));

        public static List<ArquivoTarefa> GetArquivosOutrosDaTarefa(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosOutrosDaTarefa(idTarefa, idCaso));

        public static List<ArquivoTarefa> GetArquivosPublicosDoCaso(int idCaso, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosPublicosDoCaso(idCaso));

        public static List<ArquivoTarefa> GetArquivosVinculadosAEntidade(int entidadeid, int idCaso, ConexaoCaseboard conexao) => Arquivos(Dal(conexao).GetArquivosVinculadosAEntidade(entidadeid, idCaso));

        public static int InserirArquivoDaTarefa(ArquivoTarefa arquivoTarefa, ConexaoCaseboard conexao) => Dal(conexao).InserirArquivoDaTarefa(arquivoTarefa);

        public static void InserirRelacaoArquivoComEntidadeDoCaso(int idArquivo, int entidadeid, int idCaso, int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).InserirRelacaoArquivoComEntidadeDoCaso(idArquivo, entidadeid, idCaso, usuarioID);

        public static void RemoverArquivoVinculadoAoCaso(int idArquivo, ConexaoCaseboard conexao) => Dal(conexao).RemoverArquivoVinculadoAoCaso(idArquivo);

        #endregion

        #region Mensagens, notificacoes e solicitacoes

        private static List<MensagemWorkFlow> Mensagens(DataTable tabela)
        {
            return tabela.Rows.Cast<DataRow>().Select(r =>
            {
                MensagemWorkFlow mensagem = Ler<MensagemWorkFlow>(r);
                mensagem.idBanco = Convert.ToInt32(r["id"]);
                mensagem.Mensagem = Crypto4sec.Decifrar(mensagem.Mensagem, ChaveMensagens);
                mensagem.UsuarioDestinatario = r["usuarioiddestinatario"] == DBNull.Value ? null : Convert.ToInt32(r["usuarioiddestinatario"]);
                return mensagem;
            }).ToList();
        }

        public static (List<MensagemWorkFlow>, string) GetMensagensDoUsuario(int usuarioID, int usuarioDestinatario, ConexaoCaseboard conexao)
        {
            var (tabela, stringConexao) = Dal(conexao).GetMensagensDoUsuario(usuarioID, usuarioDestinatario);
            return (Mensagens(tabela), stringConexao);
        }

        public static (List<MensagemWorkFlow>, string) GetMensagensDoGrupo(int? idCaso, ConexaoCaseboard conexao)
        {
            var (tabela, stringConexao) = Dal(conexao).GetMensagensDoGrupo(idCaso);
            return (Mensagens(tabela), stringConexao);
        }

        public static void InserirMensagemDoUsuario(string mensagem, int usuarioID, int usuarioDestinatario, ConexaoCaseboard conexao) => Dal(conexao).InserirMensagemDoUsuario(mensagem, usuarioID, usuarioDestinatario);

        public static void InserirMensagemDoUsuarioNoGrupo(string mensagem, int usuarioID, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirMensagemDoUsuarioNoGrupo(mensagem, usuarioID, idCaso);

        public static void AlterarLeituraDasMensagens(IEnumerable<MensagemWorkFlow> mensagensNaoLidas, ConexaoCaseboard conexao) => Dal(conexao).AlterarLeituraDasMensagens(mensagensNaoLidas);

        public static int GetMensagensNaoLidasDaConversa(int usuarioID, int usuarioIDDestinatario, ConexaoCaseboard conexao) => Dal(conexao).GetMensagensNaoLidasDaConversa(usuarioID, usuarioIDDestinatario);

        public static int GetMensagensNaoLidasDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).GetMensagensNaoLidasDoUsuario(usuarioID);

        /// <summary>The users the given user has a direct conversation with.</summary>
        public static List<int> GetConversasAtivasDoUsuario(int usuarioID, ConexaoCaseboard conexao)
        {
            return Dal(conexao).GetConversasAtivasDoUsuario(usuarioID).Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r["usuarioid"]) == usuarioID ? Convert.ToInt32(r["usuarioiddestinatario"]) : Convert.ToInt32(r["usuarioid"])).Distinct().ToList();
        }

        public static List<int> GetConversasAtivasDosGrupos(List<int> casosUsuario, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetConversasAtivasDosGrupos(casosUsuario));

        public static void InserirNotificacaoDoUsuario(NotificacaoWorkFlow notificacao, ConexaoCaseboard conexao) => Dal(conexao).InserirNotificacaoDoUsuario(notificacao);

        public static List<NotificacaoWorkFlow> GetNotificacoesDoUsuario(int usuarioID, TipoNotificacao tipo, ConexaoCaseboard conexao)
        {
            return Dal(conexao).GetNotificacoesDoUsuario(usuarioID, tipo).Rows.Cast<DataRow>().Select(r =>
            {
                NotificacaoWorkFlow notificacao = Ler<NotificacaoWorkFlow>(r);
                notificacao.UsuarioIDNotificado = Convert.ToInt32(r["usuarioid"]);
                notificacao.Notificacao = r["descricao"].ToString();
                notificacao.Leitura = r["datahoraleitura"] != DBNull.Value;
                return notificacao;
            }).ToList();
        }

        public static void AlterarLeituraNotificacao(int idBanco, bool leitura, ConexaoCaseboard conexao) => Dal(conexao).AlterarLeituraNotificacao(idBanco, leitura);

        public static void InserirSolicitacaoWorkFlow(SolicitacaoWorkFlow solicitacao, ConexaoCaseboard conexao) => Dal(conexao).InserirSolicitacaoWorkFlow(solicitacao);

        public static List<SolicitacaoWorkFlow> GetSolicitacoesWorkFlow(ConexaoCaseboard conexao)
        {
            return Dal(conexao).GetSolicitacoesWorkFlow().Rows.Cast<DataRow>().Select(r =>
            {
                SolicitacaoWorkFlow solicitacao = Ler<SolicitacaoWorkFlow>(r);
                solicitacao.UsuarioIDSolicitacao = Convert.ToInt32(r["usuarioid"]);
                solicitacao.TipoSolicitacao = (TipoSolicitacao)Convert.ToInt32(r["tipo"]);
                if (r.Table.Columns.Contains("periodo") && r["periodo"] != DBNull.Value)
                    solicitacao.TipoPeriodo = (TipoPeriodo)Convert.ToInt32(r["periodo"]);
                return solicitacao;
            }).ToList();
        }

        public static int GetSolicitacoesNaoLidasWorkFlow(ConexaoCaseboard conexao) => Dal(conexao).GetSolicitacoesNaoLidasWorkFlow();

        public static void AlterarSolicitacaoWorkFlow(int idBanco, int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).AlterarSolicitacaoWorkFlow(idBanco, usuarioID);

        public static void AlterarLeituraSolicitacao(int idBanco, bool leitura, ConexaoCaseboard conexao) => Dal(conexao).AlterarLeituraSolicitacao(idBanco, leitura);

        public static void ExcluirSolicitacoesWorkFlow(int idCaso, int idTarefa, ConexaoCaseboard conexao) => Dal(conexao).ExcluirSolicitacoesWorkFlow(idCaso, idTarefa);

        #endregion

        #region Parametros do Gestor de Casos (cbparametros)

        private const string ParametrosPadraoDeAtributos = "WorkFlow Padrao de Atributos";
        private const string ParametrosSequenciasEmAtributos = "WorkFlow Sequencias em Atributos";
        private const string ParametrosPadraoDeNomes = "WorkFlow Padrao de Nomes";
        private const string ParametrosSequenciaDeNomes = "WorkFlow Sequencia de Nomes";

        /// <summary>The value kept under nome in cbparametros, or null.</summary>
        private static string GetParametro(string nome, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            DataTable dt = dal.Helper.DataAdapter(string.Format("SELECT valor FROM {0}cbparametros WHERE nome = :pnome", dal.ConexaoAnalise.GetSchema()),
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pnome", nome) }).Tables[0];
            if (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value)
                return null;
            return dt.Rows[0][0] is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes) : dt.Rows[0][0].ToString();
        }

        /// <summary>Keeps valor under nome in cbparametros, replacing what was there.</summary>
        private static void GravarParametro(string nome, string valor, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            string schema = dal.ConexaoAnalise.GetSchema();
            dal.Helper.ExecuteNonQuery($"DELETE FROM {schema}cbparametros WHERE nome = :pnome", new List<DBHelper.Parametro> { new DBHelper.Parametro("pnome", nome) });
            dal.Helper.ExecuteNonQuery($"INSERT INTO {schema}cbparametros (nome, valor) VALUES (:pnome, :pvalor)",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pnome", nome), new DBHelper.Parametro("pvalor", valor) });
        }

        public static string GetParametrosPadraoDeAtributosTarefa(ConexaoCaseboard conexao) => GetParametro(ParametrosPadraoDeAtributos, conexao);

        public static void InserirParametrosPadroesEmAtributos(string parametros, ConexaoCaseboard conexao) => GravarParametro(ParametrosPadraoDeAtributos, parametros, conexao);

        public static string GetParametrosSequeiciasEmAtributos(ConexaoCaseboard conexao) => GetParametro(ParametrosSequenciasEmAtributos, conexao);

        public static void GravarParametrosSequenciasEmAtributos(string parametros, ConexaoCaseboard conexao) => GravarParametro(ParametrosSequenciasEmAtributos, parametros, conexao);

        public static string GetParametrosPadraoDeNomesGestorDeCasos(ConexaoCaseboard conexao) => GetParametro(ParametrosPadraoDeNomes, conexao);

        public static void GravarParametrosPadraoNomesParaCaso(string parametros, ConexaoCaseboard conexao) => GravarParametro(ParametrosPadraoDeNomes, parametros, conexao);

        public static string GetParametrosSequenciaDoPadraoDeNomosGestorDeCasos(ConexaoCaseboard conexao) => GetParametro(ParametrosSequenciaDeNomes, conexao);

        public static void GravarParametrosSequenciaNomesParaCaso(string parametros, ConexaoCaseboard conexao) => GravarParametro(ParametrosSequenciaDeNomes, parametros, conexao);

        #endregion

        #region Paineis

        public static DataTable GetTabelaStatusCaso(ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            return dal.Helper.DataAdapter($"SELECT * FROM {dal.ConexaoAnalise.GetSchema()}cbworkflow_statuscaso").Tables[0];
        }

        public static DataTable GetCasosStatusPorPeriodo(string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) => Dal(conexao).GetCasosStatusPorPeriodo(nomeTabela, nomeColuna);

        /// <summary>Cases a month: count and month, by position (the engines name the columns differently).</summary>
        public static List<CasosPorMes> GetCasosPorMes(string nomeTabela, string nomeColuna, string colunaGestorDeCasos, ConexaoCaseboard conexao) =>
            Dal(conexao).GetCasosPorMes(nomeTabela, nomeColuna, colunaGestorDeCasos).Rows.Cast<DataRow>().Where(r => r[1] != DBNull.Value)
                .Select(r => new CasosPorMes { Casos = Convert.ToInt32(r[0]), Mes = Convert.ToDateTime(r[1]) }).ToList();

        /// <summary>Cases per model: count, model id and model name, by position.</summary>
        public static List<Casos> GetCasosPorModelo(string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) =>
            Dal(conexao).GetCasosPorModelo(nomeTabela, nomeColuna).Rows.Cast<DataRow>().Select(r => new Casos { EmAndamento = Convert.ToInt32(r[0]), Modelo = r[2].ToString() }).ToList();

        /// <summary>Cases per model and status (count, model id, model name, StatusCaso), counted into the status columns.</summary>
        public static List<Casos> GetCasosStatusPorModelo(string nomeTabela, string nomeColuna, ConexaoCaseboard conexao)
        {
            var casos = new Dictionary<string, Casos>();
            foreach (DataRow r in Dal(conexao).GetCasosEmDiaPorModelo(nomeTabela, nomeColuna).Rows)
            {
                string modelo = r[2].ToString();
                if (!casos.TryGetValue(modelo, out Casos c))
                    casos[modelo] = c = new Casos { Modelo = modelo };
                int quantidade = Convert.ToInt32(r[0]);
                switch ((StatusCaso)Convert.ToInt32(r[3]))
                {
                    case StatusCaso.Atrasado: c.Atrasadas += quantidade; break;
                    case StatusCaso.Vencendo: c.Vencendo += quantidade; break;
                    case StatusCaso.Finalizado:
                    case StatusCaso.FinalizadoComAtraso: c.Finalizados += quantidade; break;
                    default: c.EmAndamento += quantidade; break;
                }
            }
            return casos.Values.ToList();
        }

        /// <summary>Per model, the cases of every status ever reached: the status counts over the case history.</summary>
        public static List<Casos> GetCasosHistoricoPorModelo(string nomeTabela, string nomeColuna, ConexaoCaseboard conexao) => GetCasosStatusPorModelo(nomeTabela, nomeColuna, conexao);

        public static List<int> GetCasosPorStatus(FiltroCaso filtro, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetCasosPorStatus(filtro));

        private static object Celula(DataRow row, EntidadePadrao entidade, string atributo)
        {
            string coluna = entidade.Atributos.FirstOrDefault(a => a.NomeNaInterface == atributo)?.NomeNoCaseboard;
            return coluna != null && row.Table.Columns.Contains(coluna) && row[coluna] != DBNull.Value ? row[coluna] : null;
        }

        /// <summary>
        /// Every case of the case manager (the rows of the Caso entity whose "Gestor de Casos" flag is
        /// set), with its dates, status and the given tasks that belong to it.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<CasosDataGrid> GetCasosWorkFlow(EntidadeModelo entidadeModelo, EntidadePadrao entidade, List<TarefaCaso> tarefas, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            string gestor = entidade.Atributos.First(a => a.NomeNaInterface == "Gestor de Casos").NomeNoCaseboard;
            var casos = new System.Collections.ObjectModel.ObservableCollection<CasosDataGrid>();
            foreach (DataRow row in dal.GetCasosWorkFlow(entidadeModelo.NomeTabelaBanco, gestor).Rows)
            {
                int idCaso = Convert.ToInt32(row["id"]);
                casos.Add(new CasosDataGrid
                {
                    Nome = Celula(row, entidade, "Nome")?.ToString(),
                    CasoWorkFlow = new CasoWorkFlow { IdBanco = idCaso, Nome = Celula(row, entidade, "Nome")?.ToString() },
                    DataInicio = Convert.ToDateTime(Celula(row, entidade, "Data Hora Início") ?? DateTime.MinValue),
                    DataFimPrevisto = Convert.ToDateTime(Celula(row, entidade, "Data Hora Fim Previsto") ?? DateTime.MinValue),
                    DataFim = Celula(row, entidade, "Data Hora Fim") is object fim ? Convert.ToDateTime(fim) : null,
                    TarefasCaso = tarefas.Where(t => t.IdCaso == idCaso).ToList(),
                    ConclusaoDoCaso = (StatusCaso)dal.GetStatusDoCaso(idCaso)
                });
            }
            return casos;
        }

        /// <summary>
        /// The cases the user has tasks in that are still open (not finished, cancelled or archived),
        /// named and dated from the Caso entity's columns given by atributos (interface name -> column).
        /// </summary>
        public static List<CasoGestor> GetCasosAtivos(EntidadeModelo entidadeModelo, Dictionary<string, string> atributos, int usuarioID, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            string schema = dal.ConexaoAnalise.GetSchema();
            var fechados = new[] { StatusCaso.Finalizado, StatusCaso.FinalizadoComAtraso, StatusCaso.Cancelado, StatusCaso.Arquivado };
            var casos = new List<CasoGestor>();
            DataTable idsCasos = dal.Helper.DataAdapter($"SELECT DISTINCT id_caso FROM {schema}cbworkflow_tarefausuario WHERE usuarioid = :pusuarioid",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pusuarioid", usuarioID) }).Tables[0];
            foreach (int idCaso in Ids(idsCasos))
            {
                if (fechados.Contains((StatusCaso)dal.GetStatusDoCaso(idCaso)))
                    continue;
                DataTable caso = dal.Helper.DataAdapter($"SELECT * FROM {schema}{entidadeModelo.NomeTabelaBanco} WHERE id = :pid", new List<DBHelper.Parametro> { new DBHelper.Parametro("pid", idCaso) }).Tables[0];
                if (caso.Rows.Count == 0)
                    continue;
                object Valor(string atributo) => atributos.TryGetValue(atributo, out string coluna) && caso.Columns.Contains(coluna) && caso.Rows[0][coluna] != DBNull.Value ? caso.Rows[0][coluna] : null;
                casos.Add(new CasoGestor
                {
                    IdBanco = idCaso,
                    Nome = Valor("Nome")?.ToString(),
                    DataHoraInicio = Convert.ToDateTime(Valor("Data Hora Início") ?? DateTime.MinValue),
                    DataHoraPrevistaFim = Valor("Data Hora Fim Previsto") is object fim ? Convert.ToDateTime(fim) : null,
                    CaminhoPasta = Valor("Pasta do Caso")?.ToString()
                });
            }
            return casos;
        }

        #endregion
    }
}
