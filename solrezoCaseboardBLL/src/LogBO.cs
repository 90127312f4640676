/*
 * Turns audit and error log data from LogDAL into entity lists and forwards new log entries to it.
 * Every static method builds its own LogDAL on the conexao it is given, so calls share no state.
 * The query methods walk every DataTable of the returned DataSet row by row and map the same
 * twelve columns onto Log. The enrichment query does the same over a single DataTable. The three
 * lookup methods each collect one text column per row. Any exception from the DAL or from a
 * conversion reaches the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.BLL
{
    public class LogBO
    {
        /// <summary>
        /// Set once by the constructor for callers that hold an instance; the static methods below
        /// do not touch it and create a fresh LogDAL from their own conexao argument.
        /// </summary>
        public LogDAL logDAL;
        public LogBO(Conexao conexao)
        {
            logDAL = new LogDAL(conexao);
        }

        /// <summary>
        /// Forwards to LogDAL without checks; funcionalidadeID is nullable and is passed on as
        /// given, null included.
        /// </summary>
        public static void AdicionarLogErroNoSistema(int usuarioID, Int32? funcionalidadeID, string descricao, string codigoErro, Conexao conexao)
        {
            LogDAL logDal = new LogDAL(conexao);

            logDal.AdicionarLogErroNoSistema(usuarioID, funcionalidadeID, descricao, codigoErro);

        }

        /// <summary>
        /// Arguments reach LogDAL in the same order they arrive here, and conexao is handed both to
        /// the LogDAL constructor and to the call itself.
        /// </summary>
        public static void AdicionarLogAuditoria(Int32 usuarioID, string usuarioLogin, Int64? objetoID, string objetoTipo, string acao, string descricao, int ferramenta, string sucessoErro, string ip, string log, Conexao conexao)
        {
            LogDAL logDal = new LogDAL(conexao);
            logDal.AdicionarLogAuditoria(usuarioID, usuarioLogin, objetoID, objetoTipo, acao, descricao, ferramenta, sucessoErro, ip, log, conexao);
        }

        /// <summary>
        /// A null DataSet yields an empty list rather than null. Rows from several tables are
        /// appended in table order, so tables of 3 and 2 rows give 5 entries, the first table's 3
        /// ahead of the second's 2.
        /// </summary>
        public static List<Log> GetRegistrosDoPeriodo(DateTime dataPeriodo, Conexao conexao)
        {
            List<Log> logs = new List<Log>();
            try
            {
                LogDAL logDal = new LogDAL(conexao);

                DataSet novoDataSet = logDal.GetRegistrosDoPeriodo(dataPeriodo, conexao);

                if(novoDataSet != null)
                {
                    // Enumerating DataSet.Tables with var yields object, which is why each table
                    // is cast to DataTable before its Rows are read.
                    foreach(var table in novoDataSet.Tables)
                    {
                        foreach(DataRow row in ((DataTable)table).Rows)
                        {
                            // Column names must match the query's result. Convert.ToInt32 throws
                            // on DBNull, so objetoid is the only numeric column allowed to be
                            // null, giving a null ObjetoID. data is turned into text and read back
                            // with DateTime.Parse under the current culture. The ferramenta
                            // integer is cast to the enum without checking that the value is
                            // defined. The same mapping appears in the three other Log readers, so
                            // a column change must be made in all four.
                            Log log = new Log()
                            {
                                ID = Convert.ToInt32(row["id"]),
                                Data = DateTime.Parse(row["data"].ToString()),
                                UsuarioID = Convert.ToInt32(row["usuarioid"]),
                                UsuarioLogin = row["usuariologin"].ToString(),
                                ObjetoID = row.IsNull("objetoid") ? null : Convert.ToInt32(row["objetoid"]),
                                ObjetoTipo = row["objetotipo"].ToString(),
                                Acao = row["acao"].ToString(),
                                Descricao = row["descricao"].ToString(),
                                Ferramenta = (Ferramenta)Convert.ToInt32(row["ferramenta"]),
                                IP = row["ip"].ToString(),
                                SucessoErro = row["sucesso_erro"].ToString(),
                                TextoLog = row["log"].ToString()
                            };
                            logs.Add(log);
                        }
                    }
                }

                return logs;
            }
            catch (Exception)
            {

                // A bare throw keeps the original stack trace; the partly filled list is dropped.
                throw;
            }
        }

        /// <summary>
        /// Same shape and null handling as GetRegistrosDoPeriodo. The logFiltros list, usuario,
        /// ferramenta and ipMaquina all go to the DAL, which decides which rows come back.
        /// </summary>
        public static List<Log> RecuperaRegistrosFiltrados(List<LogFiltro> logFiltros,Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            List<Log> logs = new List<Log>();
            try
            {
                LogDAL logDal = new LogDAL(conexao);

                DataSet novoDataSet = logDal.RecuperarRegistrosFiltrados(logFiltros, usuario, ferramenta, ipMaquina, conexao);

                if (novoDataSet != null)
                {
                    foreach (var table in novoDataSet.Tables)
                    {
                        foreach (DataRow row in ((DataTable)table).Rows)
                        {
                            Log log = new Log()
                            {
                                ID = Convert.ToInt32(row["id"]),
                                Data = DateTime.Parse(row["data"].ToString()),
                                UsuarioID = Convert.ToInt32(row["usuarioid"]),
                                UsuarioLogin = row["usuariologin"].ToString(),
                                ObjetoID = row.IsNull("objetoid") ? null : Convert.ToInt32(row["objetoid"]),
                                ObjetoTipo = row["objetotipo"].ToString(),
                                Acao = row["acao"].ToString(),
                                Descricao = row["descricao"].ToString(),
                                Ferramenta = (Ferramenta)Convert.ToInt32(row["ferramenta"]),
                                IP = row["ip"].ToString(),
                                SucessoErro = row["sucesso_erro"].ToString(),
                                TextoLog = row["log"].ToString()
                            };
                            logs.Add(log);
                        }
                    }
                }

                return logs;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same mapping as the other readers, with usuario, ferramenta and ipMaquina passed through
        /// to LogDAL. The untyped catch rethrows exactly like the typed ones elsewhere in the
        /// class.
        /// </summary>
        public static List<Log> RecuperarTodosOsRegistros(Usuario usuario,Ferramenta ferramenta, string ipMaquina,Conexao conexao)
        {
            List<Log> logs = new List<Log> ();
            try
            {
                LogDAL logDal = new LogDAL (conexao);

                DataSet novoDataSet = logDal.RecuperarTodosOsRegistros(usuario, ferramenta, ipMaquina, conexao);

                if (novoDataSet != null)
                {
                    foreach (var table in novoDataSet.Tables)
                    {
                        foreach (DataRow row in ((DataTable)table).Rows)
                        {
                            Log log = new Log()
                            {
                                ID = Convert.ToInt32(row["id"]),
                                Data = DateTime.Parse(row["data"].ToString()),
                                UsuarioID = Convert.ToInt32(row["usuarioid"]),
                                UsuarioLogin = row["usuariologin"].ToString(),
                                ObjetoID = row.IsNull("objetoid") ? null : Convert.ToInt32(row["objetoid"]),
                                ObjetoTipo = row["objetotipo"].ToString(),
                                Acao = row["acao"].ToString(),
                                Descricao = row["descricao"].ToString(),
                                Ferramenta = (Ferramenta)Convert.ToInt32(row["ferramenta"]),
                                IP = row["ip"].ToString(),
                                SucessoErro = row["sucesso_erro"].ToString(),
                                TextoLog = row["log"].ToString()
                            };
                            logs.Add(log);
                        }
                    }
                }

                return logs;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Collects the objetotipo column of every row of every table, in the order the DAL returns
        /// them. Duplicates are not removed here, so any distinctness has to come from the query.
        /// </summary>
        public static List<string>RecuperarTiposDeObjeto(Conexao conexao)
        {
            List<string> tiposDeObjetos = new List<string>();
            try
            {
                LogDAL logDal = new LogDAL(conexao);

                DataSet novoDataSet = logDal.RecuperarTiposDeObjeto(conexao);

                if (novoDataSet != null)
                {
                    foreach (var table in novoDataSet.Tables)
                    {
                        foreach(DataRow row in ((DataTable)table).Rows)
                        {
                            tiposDeObjetos.Add(row["objetotipo"].ToString());
                        }
                    }
                }

                return tiposDeObjetos;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same walk as RecuperarTiposDeObjeto, reading the acao column of what
        /// LogDAL.RecuperarAcoesNoBanco returns.
        /// </summary>
        public static List<string>RecuperarAcoesDoBanco(Conexao conexao)
        {
            List<string> acoes = new List<string> ();
            try
            {
                LogDAL logDal = new LogDAL (conexao);

                DataSet novoDataSet = logDal.RecuperarAcoesNoBanco(conexao);

                if(novoDataSet != null)
                {
                    foreach(var table in novoDataSet.Tables)
                    {
                        foreach(DataRow row in ((DataTable)table).Rows)
                        {
                            acoes.Add(row["acao"].ToString());
                        }
                    }
                }

                return acoes;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the sucesso_erro column the same way; a null DataSet gives an empty list.
        /// </summary>
        public static List<string> RecuperaSucessoErroLog(Conexao conexao)
        {
            List<string> sucessoErro = new List<string>();
            try
            {
                LogDAL logDal = new LogDAL(conexao);

                DataSet novoDataSet = logDal.RecuperaSucessoErroLog(conexao);

                if (novoDataSet != null)
                {
                    foreach (var table in novoDataSet.Tables)
                    {
                        foreach (DataRow row in ((DataTable)table).Rows)
                        {
                            sucessoErro.Add(row["sucesso_erro"].ToString());
                        }
                    }
                }

                return sucessoErro;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other readers this gets one DataTable for usuario and reads its Rows
        /// directly. The DAL therefore has to return a table, empty when nothing matches, since
        /// there is no null branch.
        /// </summary>
        public static List<Log> GetRegistrosEnriquecimentoDeDados(Usuario usuario, Conexao conexao)
        {
            List<Log> logs = new List<Log>();
            try
            {
                LogDAL logDAL = new LogDAL(conexao);

                DataTable registros = logDAL.GetRegistrosEnriquecimentoDeDados(usuario);

                foreach (DataRow row in registros.Rows)
                {
                    Log log = new Log()
                    {
                        ID = Convert.ToInt32(row["id"]),
                        Data = DateTime.Parse(row["data"].ToString()),
                        UsuarioID = Convert.ToInt32(row["usuarioid"]),
                        UsuarioLogin = row["usuariologin"].ToString(),
                        ObjetoID = row.IsNull("objetoid") ? null : Convert.ToInt32(row["objetoid"]),
                        ObjetoTipo = row["objetotipo"].ToString(),
                        Acao = row["acao"].ToString(),
                        Descricao = row["descricao"].ToString(),
                        Ferramenta = (Ferramenta)Convert.ToInt32(row["ferramenta"]),
                        IP = row["ip"].ToString(),
                        SucessoErro = row["sucesso_erro"].ToString(),
                        TextoLog = row["log"].ToString()
                    };
                    logs.Add(log);
                }

                return logs;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
