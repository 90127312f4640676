using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Case management (Gestor de Casos): the BO layer over WorkFlowDAL. Each member opens the DAL on
    /// the caller's connection and hands its rows back as the entities the screens read.
    /// </summary>
    public static partial class WorkFlowBO
    {
        /// <summary>Key WorkFlowDAL.InserirTarefaDoCaso ciphers the task's "atributos" column with.</summary>
        private const string ChaveAtributosTarefa = "CHAVE_CIFRAGEM_PLACEHOLDER";

        /// <summary>Key WorkFlowDAL ciphers the "mensagem" column of the chat with.</summary>
        private const string ChaveMensagens = "<CHAVE_DE_CRIPTOGRAFIA>";

        private static WorkFlowDAL Dal(ConexaoCaseboard conexao) => new WorkFlowDAL(conexao);

        #region Leitura das linhas

        /// <summary>
        /// Fills a T from a row: each writable property takes the column of the same name, read
        /// without case or underscores ("id_tarefa" is IdTarefa); "id" fills IdBanco and a
        /// "data_hora..." column fills the "Data..." property (data_horainicio is DataInicio).
        /// </summary>
        private static T Ler<T>(DataRow row) where T : new()
        {
            var obj = new T();
            foreach (var prop in typeof(T).GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0))
            {
                DataColumn col = Coluna(row.Table, prop.Name);
                if (col == null || row[col] == DBNull.Value)
                    continue;
                Type tipo = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                object valor = row[col];
                if (tipo.IsEnum)
                    valor = Enum.ToObject(tipo, Convert.ToInt32(valor));
                else if (tipo == typeof(bool))
                    valor = valor is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("S", StringComparison.OrdinalIgnoreCase)) : Convert.ToBoolean(valor);
                else if (tipo != typeof(byte[]) && !tipo.IsInstanceOfType(valor))
                {
                    if (!(valor is IConvertible))
                        continue;
                    valor = Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
                }
                prop.SetValue(obj, valor);
            }
            return obj;
        }

        private static DataColumn Coluna(DataTable tabela, string propriedade)
        {
            string nome = propriedade.ToLower();
            DataColumn aproximada = null;
            foreach (DataColumn col in tabela.Columns)
            {
                string n = col.ColumnName.Replace("_", "").ToLower();
                if (n == nome)
                    return col;
                if ((n == "id" && nome == "idbanco") || (n.StartsWith("datahora") && "data" + n.Substring(8) == nome))
                    aproximada = col;
            }
            return aproximada;
        }

        private static List<T> Lista<T>(DataTable tabela) where T : new() => tabela.Rows.Cast<DataRow>().Select(Ler<T>).ToList();

        /// <summary>The first column of each row as ints; empty cells are left out.</summary>
        private static List<int> Ids(DataTable tabela) => tabela.Rows.Cast<DataRow>().Where(r => r[0] != DBNull.Value).Select(r => Convert.ToInt32(r[0])).ToList();

        /// <summary>A task row with its team and the attribute settings kept ciphered in "atributos".</summary>
        private static TarefaCaso LerTarefa(DataRow row, WorkFlowDAL dal)
        {
            TarefaCaso tarefa = Ler<TarefaCaso>(row);
            if (row.Table.Columns.Contains("atributos") && row["atributos"] is byte[] atributos && atributos.Length > 0)
                tarefa.DesserializarConfiguracoes(Crypto4sec.Decifrar(Encoding.UTF8.GetString(atributos), ChaveAtributosTarefa));
            tarefa.EquipeID = dal.GetEquipeDaTarefa(tarefa.IdTarefa, tarefa.IdCaso);
            return tarefa;
        }

        #endregion

        #region Tarefas

        public static TarefaCaso GetTarefaDoCaso(int? idTarefa, int idCaso, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            return LerTarefa(dal.GetTarefaDoCaso(idTarefa, idCaso), dal);
        }

        public static void InserirTarefaDoCaso(TarefaCaso tarefaCaso, int usuarioId, ConexaoCaseboard conexao) => Dal(conexao).InserirTarefaDoCaso(tarefaCaso, usuarioId);

        public static void AlterarStatusDaTarefa(TarefaCaso tarefaCaso, ConexaoCaseboard conexao) => Dal(conexao).AlterarStatusDaTarefa(tarefaCaso);

        public static void AlterarDatasDaTarefa(TarefaCaso tarefaCaso, ConexaoCaseboard conexao) => Dal(conexao).AlterarDatasDaTarefa(tarefaCaso);

        public static void AlterarStatusDaTarefaPausada(int idTarefa, StatusTarefa status, ConexaoCaseboard conexao) => Dal(conexao).AlterarStatusDaTarefaPausada(idTarefa, status);

        public static void AlterarPrazoDaTarefa(int idBanco, double prazo, TipoPeriodo periodo, DateTime? dataFimPrevisto, ConexaoCaseboard conexao) => Dal(conexao).AlterarPrazoDaTarefa(idBanco, prazo, periodo, dataFimPrevisto);

        public static void AlterarPrioridadeDaTarefa(int idBanco, ConexaoCaseboard conexao) => Dal(conexao).AlterarPrioridadeDaTarefa(idBanco);

        public static void AlterarIDDeModeloDoSubfluxo(TarefaCaso subFluxoCaso, int modeloID, ConexaoCaseboard conexao) => Dal(conexao).AlterarIDDeModeloDoSubfluxo(subFluxoCaso, modeloID);

        /// <summary>Sets (or clears, with null) the entity a task of the case is about.</summary>
        public static void AlterarIdEntidadeDaTarefa(int? idEntidade, int idCaso, int idTarefa, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.Helper.ExecuteNonQuery(string.Format("UPDATE {0}cbworkflow_processos SET identidade = :pidentidade WHERE idcaso = :pidcaso AND idtarefa = :pidtarefa", dal.ConexaoAnalise.GetSchema()),
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pidentidade", (object)idEntidade ?? DBNull.Value), new DBHelper.Parametro("pidcaso", idCaso), new DBHelper.Parametro("pidtarefa", idTarefa) });
        }

        /// <summary>StatusTarefa of the task (WorkFlowDAL.GetStatusDaTarefa).</summary>
        public static StatusTarefa GetStatusTarefa(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetStatusDaTarefa(idTarefa, idCaso);

        /// <summary>True when the task is finished (on time or late), so what follows it may start.</summary>
        public static bool GetStatusDaTarefa(int idTarefa, int idCaso, ConexaoCaseboard conexao)
        {
            StatusTarefa status = GetStatusTarefa(idTarefa, idCaso, conexao);
            return status == StatusTarefa.Finalizada || status == StatusTarefa.FinalizadaComAtraso;
        }

        /// <summary>True when every task before the parallel gateway is finished.</summary>
        public static bool GetStatusDoGatewayParalelo(int idGateway, int idCaso, ConexaoCaseboard conexao)
        {
            return GetIdTarefaAnterior(idGateway, idCaso, conexao).All(id => GetStatusDaTarefa(id, idCaso, conexao));
        }

        public static List<int> GetStatusTarefas(List<int> idsTarefas, int idCaso, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetStatusTarefas(idsTarefas, idCaso));

        public static TipoNode GetTipoNodePeloID(int? idTarefa, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetTipoNodePeloID(idTarefa, idCaso);

        public static TipoGateway GetTipoDeGateway(int idItem, int idCaso, ConexaoCaseboard conexao) => (TipoGateway)Dal(conexao).GetTipoDeGateway(idItem, idCaso);

        public static List<int> GetIdTarefaAnterior(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetIdTarefaAnterior(idTarefa, idCaso));

        public static List<int> GetIdTarefaPosterior(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetIdTarefaPosterior(idTarefa, idCaso));

        public static List<int> GetTarefasAnteriores(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetTarefasAnteriores(idTarefa, idCaso));

        /// <summary>The tasks that follow idTarefa in the case.</summary>
        public static List<TarefaCaso> GetProximasTarefasDoCaso(int idTarefa, int idCaso, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            return Ids(dal.GetIDProximasTarefasDoCaso(idTarefa, idCaso)).Select(id => LerTarefa(dal.GetTarefaDoCaso(id, idCaso), dal)).ToList();
        }

        public static int GetProximoIDDeTarefaNoCaso(int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetProximoIDDeTarefaNoCaso(idCaso);

        public static DateTime GetDataFimPrevistoDaTarefa(int idTarefa, int idCaso, ConexaoCaseboard conexao) => GetTarefaDoCaso(idTarefa, idCaso, conexao).DataFimPrevisto.GetValueOrDefault();

        public static bool VerificaSeTarefaExisteNoBanco(int idTarefa, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetStatusTarefas(new List<int> { idTarefa }, idCaso).Rows.Count > 0;

        public static string GetNomeDaTarefa(int idCaso, int idTarefa, ConexaoCaseboard conexao) => Dal(conexao).GetNomeDaTarefa(idCaso, idTarefa);

        public static List<TarefaCaso> GetTarefasCaso(ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            return dal.GetDataTableTarefas().Rows.Cast<DataRow>().Select(r => LerTarefa(r, dal)).ToList();
        }

        public static List<TarefaCaso> GetTarefasPorUsuario(int usuarioID, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            return dal.GetTarefasDoUsuario(usuarioID).Rows.Cast<DataRow>().Select(r => LerTarefa(r, dal)).ToList();
        }

        public static List<TarefaCalendario> GetTarefasDoUsuario(int usuarioID, ConexaoCaseboard conexao) => GetTarefasPorUsuario(usuarioID, conexao).Select(t => new TarefaCalendario { TarefaCaso = t }).ToList();

        public static List<int> GetIDTarefasDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetIDTarefasDoUsuario(usuarioID));

        public static bool GetTarefaSelecionada(int idTarefa, int idGateway, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).GetTarefaSelecionada(idTarefa, idGateway, idCaso).Rows.Count > 0;

        public static void InserirTarefaSelecionada(TarefaCaso tarefa, int idGateway, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirTarefaSelecionada(tarefa, idGateway, idCaso);

        public static DataTable GetQuantidadeDeTarefasPorUsuario(ConexaoCaseboard conexao) => Dal(conexao).GetQuantidadeDeTarefasPorUsuario();

        public static DataTable GetTabelaTarefasPorUsuario(ConexaoCaseboard conexao) => Dal(conexao).GetTabelaTarefasPorUsuario();

        public static string GetTotalDeTarefasDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).GetTotalDeTarefasDoUsuario(usuarioID);

        public static string GetTotalDeCasosDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).GetTotalDeCasosDoUsuario(usuarioID);

        public static int GetTotalDeNotificacoesDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).GetTotalDeNotificacoesDoUsuario(usuarioID);

        #endregion

        #region Usuarios e equipes da tarefa

        /// <summary>The team's members, each with whether it is assigned to this task of the case.</summary>
        public static IDictionary<int, bool> GetUsuariosDaTarefa(int idTarefa, int idCaso, int equipeID, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            var usuarios = new Dictionary<int, bool>();
            foreach (Integrante integrante in Lista<Integrante>(dal.GetUsuariosDaTarefa(equipeID)))
                usuarios[integrante.UsuarioId] = dal.GetUsuarioEhDesignado(integrante.UsuarioId, idTarefa, idCaso).Rows.Count > 0;
            return usuarios;
        }

        public static void InserirUsuarioPorTarefa(TarefaUsuarios item, int idCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirUsuarioPorTarefa(item, idCaso);

        /// <summary>Replaces the users of a task of the case by the checked ones (user id -> checked), as TrocarUsuario and JanelaSolicitacao give them.</summary>
        public static void AlterarUsuariosDaTarefa(IDictionary<int, bool> usuarios, int equipeID, int idTarefa, int idCaso, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.ExcluirUsuariosDaTarefa(idTarefa, idCaso);
            foreach (int usuarioID in usuarios.Where(u => u.Value).Select(u => u.Key))
                dal.InserirUsuarioPorTarefa(new TarefaUsuarios { UsuarioID = usuarioID, EquipeID = equipeID, TarefaID = idTarefa }, idCaso);
        }

        public static List<int> GetUsuariosDoCaso(int idCaso, ConexaoCaseboard conexao) => Ids(Dal(conexao).GetUsuariosDoCaso(idCaso));

        public static List<EquipeWorkFlow> GetListaDeAtoresWorkFLow(ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            List<EquipeWorkFlow> atores = Lista<EquipeWorkFlow>(dal.GetListaDeAtoresWorkFLow());
            atores.ForEach(a => a.Integrantes = Lista<Integrante>(dal.GetListaDeIntegrantesDoAtor(a.IdBanco)));
            return atores;
        }

        public static List<Integrante> GetListaDeIntegrantesDoAtor(int idAtor, ConexaoCaseboard conexao) => Lista<Integrante>(Dal(conexao).GetListaDeIntegrantesDoAtor(idAtor));

        public static List<Integrante> GetLideresDaEquipe(int idEquipe, ConexaoCaseboard conexao) => Lista<Integrante>(Dal(conexao).GetLideresDaEquipe(idEquipe));

        public static List<EquipeWorkFlow> GetEquipesDoUsuario(int usuarioID, ConexaoCaseboard conexao) => Lista<EquipeWorkFlow>(Dal(conexao).GetEquipesDoUsuario(usuarioID));

        public static void InserirAtorWorkFlow(EquipeWorkFlow ator, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.InserirAtorWorkFlow(ator);
            dal.InserirIntegrantes(ator);
        }

        public static void AlterarAtorWorkFlow(EquipeWorkFlow ator, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.AlterarAtorWorkFlow(ator);
            dal.AlterarIntegrantes(ator);
        }

        public static void ExcluirAtorWorkFlow(EquipeWorkFlow ator, ConexaoCaseboard conexao)
        {
            var dal = Dal(conexao);
            dal.ExcluirIntegrantes(ator);
            dal.ExcluirAtorWorkFlow(ator);
        }

        #endregion

        #region Historico, comentarios e anotacoes

        public static List<LogTarefa> GetHistoricoDeAcoesDaTarefa(int idCaso, int idTarefa, ConexaoCaseboard conexao) => Lista<LogTarefa>(Dal(conexao).GetHistoricoDeAcoesDaTarefa(idCaso, idTarefa));

        public static void InserirRegistroLogDaTarefa(LogTarefa registro, ConexaoCaseboard conexao) => Dal(conexao).InserirRegistroLogDaTarefa(registro);

        public static void InserirRegistroLogDoCaso(LogCaso logCaso, ConexaoCaseboard conexao) => Dal(conexao).InserirRegistroLogDoCaso(logCaso);

        public static List<LogCaso> GetRegistrosDoCaso(int idCaso, ConexaoCaseboard conexao) => Lista<LogCaso>(Dal(conexao).GetRegistrosDoCaso(idCaso));

        public static List<ComentarioTarefa> GetComentariosDaTarefa(int idCaso, int idTarefa, ConexaoCaseboard conexao) => Lista<ComentarioTarefa>(Dal(conexao).GetComentariosDaTarefa(idCaso, idTarefa));

        public static void InserirComentarioDaTarefa(ComentarioTarefa comentario, int usuarioID, ConexaoCaseboard conexao) => Dal(conexao).InserirComentarioDaTarefa(comentario, usuarioID);

        /// <summary>A case's notes are the comments kept on the case itself (task 0), as its public files are.</summary>
        public static List<AnotacaoCaso> GetAnotacoesDoCaso(int idCaso, ConexaoCaseboard conexao)
        {
            return GetComentariosDaTarefa(idCaso, 0, conexao).Select(c => new AnotacaoCaso
            {
                ID = c.ID, IdCaso = c.IdCaso, Anotacao = c.Comentario, DataCriacao = c.DataCriacao, UsuarioIdCriacao = c.UsuarioIdCriacao,
                DataAlteracao = c.DataAlteracao, UsuarioIdAlteracao = c.UsuarioIdAlteracao
            }).ToList();
        }

        public static void InserirAnotacaoDoCaso(AnotacaoCaso anotacao, ConexaoCaseboard conexao)
        {
            InserirComentarioDaTarefa(new ComentarioTarefa { IdCaso = anotacao.IdCaso, IdTarefa = 0, Comentario = anotacao.Anotacao }, anotacao.UsuarioIdCriacao, conexao);
        }

        #endregion
    }

    /// <summary>Answer of a workflow change: whether it was done.</summary>
    public class OutputDTO<T>
    {
        public T Resultado { get; set; }
    }
}
