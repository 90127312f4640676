/*
 * Reads and writes the audit table CBLOG and the error table CBLOGERRO through DBHelper, choosing
 * SQL text by the BancoDeDados provider. Reads run one of three kinds of query: provider-specific
 * newest-100 queries, distinct-value lookups, or a WHERE clause assembled from a list of LogFiltro
 * entries. Two of the reads also record their own SQL as an audit row through a second LogDAL on
 * the same Conexao. Writes either run at once or are queued as LogCommand entries with suffixed
 * parameter names, and ExecutarLogAuditoria later sends the queue as one script. The Helper field
 * is shared state: the constructors set it, some reads create it when null, and
 * RecuperarRegistrosFiltrados replaces it on every call.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.
Collections;
using System.
Collections.
Concurrent;
using System.
Collections.Generic;
using System.
Data;
using System.
Diagnostics;
using System.
Linq;
using System.
Text;

namespace _solrezo.Caseboard.DAL
{
    public class LogDAL
    {
        #region Propriedades Globais
        /// <summary>
        /// Connection settings given at construction. The methods that open their own DBHelper from
        /// a connection string and a type read both values from here, not from Helper.
        /// </summary>
        private Conexao _conexao;
        /// <summary>
        /// Schema prefix with its trailing dot, ready to paste before a table or sequence name. For
        /// example, schema audit gives "audit.", and a null or empty schema gives "".
        /// </summary>
        private string Schema { get; set; }
        
        /// <summary>
        /// Insert commands queued by AddInsertSqlCommand and drained into one script by
        /// ExecutarLogAuditoria. A ConcurrentBag lets several threads queue at once and keeps no
        /// order.
        /// </summary>
        ConcurrentBag<LogCommand> logCommand;

        /// <summary>
        /// Counter for parameter-name suffixes. It changes only through Interlocked.Increment, so
        /// each queued command gets a distinct number starting at 1.
        /// </summary>
        private int sequenciaComando;

        /// <summary>
        /// Helper used by the reads and by both AdicionarLogAuditoria overloads. The constructors
        /// set it, several reads create it from their Conexao argument only when it is null, and
        /// RecuperarRegistrosFiltrados overwrites it on each call.
        /// </summary>
        private DBHelper Helper;

        #endregion

        #region Construtores Sobrecarregados

        /// <summary>
        /// Builds the instance from a connection. A null connection stops here with a
        /// NullReferenceException carrying the message, before any field is set.
        /// </summary>
        public LogDAL(Conexao conexao)
        {
            if (conexao is null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            _conexao = conexao;

            // Helper is built from the same Conexao, so reads and audit writes use this connection
            // unless a method later replaces Helper.
            Helper = new DBHelper(_conexao);
            // Computed once at construction. The first AdicionarLogAuditoria overload ignores this
            // value and recomputes the prefix from its own Conexao argument.
            Schema = string.IsNullOrEmpty(conexao.Schema) ? string.Empty : conexao.Schema + ".";
            logCommand = new ConcurrentBag<LogCommand>();
        }

        /// <summary>
        /// Reuses an existing helper and takes the Conexao from it, so reads and audit writes go
        /// through that same helper object. A null helper fails on the first line with
        /// NullReferenceException when Conexao is read.
        /// </summary>
        public LogDAL(DBHelper helper)
        {
            _conexao = helper.Conexao;

            Helper = helper;
            Schema = string.IsNullOrEmpty(_conexao.Schema) ? string.Empty : _conexao.Schema + ".";
            logCommand = new ConcurrentBag<LogCommand>();
        }


        #endregion

        /// <summary>
        /// Writes one CBLOGERRO row at once, stamped with the current local time. It passes true as
        /// the third ExecuteNonQuery argument, the position ExecutarLogAuditoria names
        /// fecharConexao.
        /// </summary>
        public void AdicionarLogErroNoSistema(int usuarioID
                                            , int? funcionalidadeID
                                            , string descricao
                                            , string codigoErro)
        {

            // The Oracle text fills ID from SEQUENCE_CBLOGERRO and binds colon-prefixed names; the
            // Postgre text below is written the same way. All three texts bind the same five
            // parameter names.
            string queryOracle = $@"
                INSERT INTO CBLOGERRO
                (
                    ID,
                    DATA,
                    USUARIOID,
                    FUNCIONALIDADEID,
                    DESCRICAO,
                    CODIGO
                ) 
                    VALUES 
                (
                    SEQUENCE_CBLOGERRO.NextVal,
                    :pDATA,
                    :pUSUARIOID,
                    :pFUNCIONALIDADEID,
                    :pDESCRICAO,
                    :pCODIGO
                ) 
            ";
            string queryPostgre = $@"
                INSERT INTO CBLOGERRO
                (
                    ID,
                    DATA,
                    USUARIOID,
                    FUNCIONALIDADEID,
                    DESCRICAO,
                    CODIGO
                ) 
                    VALUES 
                (
                    SEQUENCE_CBLOGERRO.NextVal,
                    :pDATA,
                    :pUSUARIOID,
                    :pFUNCIONALIDADEID,
                    :pDESCRICAO,
                    :pCODIGO
                ) 
            ";
            // This text leaves ID out, so the database has to supply it, and it binds @-prefixed
            // names.
            string queryMySql = $@"
                INSERT INTO CBLOGERRO
                (
                    DATA,
                    USUARIOID,
                    FUNCIONALIDADEID,
                    DESCRICAO,
                    CODIGO
                ) 
                    VALUES 
                (
                    @pDATA,
                    @pUSUARIOID,
                    @pFUNCIONALIDADEID,
                    @pDESCRICAO,
                    @pCODIGO
                ) 
            ";

            // Parameter names carry no prefix, so one list serves both the colon and the @ texts.
            // funcionalidadeID may be null and is handed to Parametro as null.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDATA", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUSUARIOID", usuarioID));
            parametros.Add(new DBHelper.Parametro("pFUNCIONALIDADEID", funcionalidadeID));
            parametros.Add(new DBHelper.Parametro("pDESCRICAO", descricao));
            parametros.Add(new DBHelper.Parametro("pCODIGO", codigoErro));

            // A new helper is built here from the stored connection string and type instead of
            // using Helper. This write therefore does not depend on what Helper currently holds.
            DBHelper helper = new(_conexao.ConnectionString, _conexao.Tipo);

            // Only three providers are listed. Any other value, MySQL included, reaches default,
            // writes nothing and raises no error.
            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    helper.ExecuteNonQuery(queryOracle, parametros, true);
                    break;
                case BancoDeDados.SqlServer:
                    helper.ExecuteNonQuery(queryMySql, parametros, true);
                    break;
                case BancoDeDados.Postgre:
                    helper.ExecuteNonQuery(queryPostgre, parametros, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns up to 100 CBLOG rows, highest id first. Only the MySQL and Postgre texts use
        /// dataPeriodo; Oracle and SqlServer return the latest 100 rows whatever the date.
        /// </summary>
        public DataSet GetRegistrosDoPeriodo(DateTime dataPeriodo, Conexao conexao)
        {
            try
            {
                // Creates the helper from the argument only when none exists. When Helper is
                // already set, the conexao argument is ignored.
                if (Helper == null)
                {
                    Helper = new DBHelper(conexao);
                }
                // Stays empty when the provider matches no case, and DataAdapter then receives
                // that empty text.
                string query = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        query = string.Format("SELECT * FROM {0}CBLOG ORDER BY id DESC FETCH FIRST 100 ROWS ONLY", Schema);
                        break;
                    case BancoDeDados.SqlServer:
                        // The SqlServer text has no Schema prefix and no date filter.
                        query = string.Format("SELECT TOP 100 * FROM cblog ORDER BY id DESC");
                        break;
                    case BancoDeDados.MySQL:
                        // The date goes into the SQL as a quoted literal in the yyyy-MM-dd
                        // HH:mm:ss pattern. The comparison is strict, so a row stamped at exactly
                        // that second is excluded.
                        query = string.Format("SELECT * FROM {0}CBLOG WHERE data > '{1}' ORDER BY id DESC LIMIT 100", Schema, dataPeriodo.ToString("yyyy-MM-dd HH:mm:ss"));
                        break;
                    case BancoDeDados.Postgre:
                        query = string.Format("SELECT * FROM {0}CBLOG WHERE data > '{1}' ORDER BY id DESC LIMIT 100", Schema, dataPeriodo.ToString("yyyy-MM-dd HH:mm:ss"));
                        break;
                    default:
                        break;
                }
                return Helper.DataAdapter(query);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the filter-built SELECT, then records the search as a Sucesso audit row whose log
        /// column holds the SQL text. If building or running the query throws, no audit row is
        /// written and the exception propagates unchanged.
        /// </summary>
        public DataSet RecuperarRegistrosFiltrados(List<LogFiltro> logFiltros, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            try
            {
                // Helper is replaced on every call here, unlike the other reads, which create it
                // only when it is null.
                Helper = new DBHelper(conexao);

                // The builder returns null when a filter after the first has FiltroAplicado false,
                // and that null is passed to DataAdapter as it is.
                string sql = MontaScriptSQLRegistrosFiltrados(logFiltros);

                DataSet sqlResult = Helper.DataAdapter(sql);

                // A second instance is used, so the audit insert runs through the helper its
                // constructor builds from conexao, not the one just used for the read.
                LogDAL logDAL = new(conexao);

                // objetoID is null. The stored labels and message are whatever Lang returns for
                // these keys, and the tool column gets Convert.ToInt32 of the Ferramenta argument.
                logDAL.AdicionarLogAuditoria(
                    usuario.UsuarioID,
                    usuario.Login,
                    null,
                    Lang.Label("Registro_Log"),
                    Lang.Label("Pesquisar"),
                    Lang.Message("Recuperando_registros_filtrados"),
                    Convert.ToInt32(ferramenta),
                    Lang.Label("Sucesso"),
                    ipMaquina,
                    sql, conexao);

                return sqlResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns any value into text and doubles each single quote, so it's becomes it''s and the
        /// value stays inside the quoted literal. Convert.ToString gives an empty string for a null
        /// object, and a DateTime is formatted with the current culture, which is the text the
        /// database must parse.
        /// </summary>
        private static string EscaparValor(object valor)
        {
            return Convert.ToString(valor)?.Replace("'", "''");
        }

        /// <summary>
        /// Query SQL para registros filtrados no log, de acordo com os filtros que se deseja pesquisar
        /// </summary>
        private string MontaScriptSQLRegistrosFiltrados(List<LogFiltro> logFiltros)
        {
            try
            {
                // The table name has no Schema prefix. The first filter opens "WHERE (". A later
                // filter on a column already in the text adds "OR ..." inside the open group, and
                // a new column closes the group with ") AND (". The final parenthesis comes at the
                // end. For example, users 7 and 9 then tool 3 give SELECT * FROM cblog WHERE
                // (usuarioid = '7' OR usuarioid = '9' ) AND (ferramenta = '3' ) ORDER BY data
                // DESC.
                string sql = string.Format("SELECT * FROM cblog ");

                // Each filter either ends its pass with continue after appending a full
                // comparison, or falls through to the operator switch below. That switch appends
                // an operator and ValorParametro1 after a bare column name (the IP branches) or
                // after whatever was last appended.
                foreach (LogFiltro filtro in logFiltros)
                {
                    // The first filter is the one equal to logFiltros.First(); only it opens the
                    // WHERE group, and its FiltroAplicado is not checked.
                    if(filtro == logFiltros.First())
                    {
                        //DATA
                        if (filtro.NomeFiltro == Lang.Label("Data"))// "Data"
                        {
                            switch (filtro.Operacao)
                            {
                                // Igual a
                                case OperadorPesquisa.IgualA:
                                    // data::date is PostgreSQL cast syntax that keeps only the
                                    // date part of the column, so equality matches any time on
                                    // that day.
                                    sql = sql + "WHERE (data::date = '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Diferente de
                                case OperadorPesquisa.DiferenteDe:
                                    sql = sql + "WHERE (data::date != '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Maior que
                                case OperadorPesquisa.MaiorQue:
                                    sql = sql + "WHERE (data::date > '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Menor que
                                case OperadorPesquisa.MenorQue:
                                    sql = sql + "WHERE (data::date < '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Maior igual que
                                case OperadorPesquisa.MaiorOuIgualA:
                                    sql = sql + "WHERE (data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Menor igual que
                                case OperadorPesquisa.MenorOuIgualA:
                                    sql = sql + "WHERE (data::date <= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    continue;

                                // Entre
                                case OperadorPesquisa.Entre:
                                    // Entre writes both bounds inclusively as two groups joined by
                                    // AND. For example, bounds A and B give WHERE (data::date >=
                                    // 'A' ) AND (data::date <= 'B' .
                                    sql = sql + "WHERE (data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    sql = sql + ") AND (data::date <= '" + EscaparValor(filtro.DataFinal) + "' ";
                                    continue;

                                // An operation not handled here, such as Contem, leaves the date
                                // branch with nothing written and reaches the operator switch
                                // below.
                                default:
                                    break;
                            }
                        }

                        //HORA
                        else if (filtro.NomeFiltro == Lang.Label("Hora"))// "Hora"
                        {
                            switch (filtro.Operacao)
                            {
                                // Igual a
                                case OperadorPesquisa.IgualA: // "Igual a"
                                    // A time of at most five characters is widened to a whole hour
                                    // or minute. For example, 14:00 contains :00, and Remove(3)
                                    // keeps 14:, so the range is 14:00 to 14:59:59. 14:30 gives
                                    // 14:30 to 14:30:59. 14:30:15 is longer and must match
                                    // exactly.
                                    if (filtro.HoraInicio.Length <= 5 && filtro.HoraInicio.Contains(":00"))
                                    {
                                        sql = sql + "WHERE (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                    }
                                    else if (filtro.HoraInicio.Length <= 5)
                                    {
                                        sql = sql + "WHERE (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio) + ":59' ";
                                    }
                                    else
                                    {
                                        sql = sql + "WHERE (data::time = '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                case OperadorPesquisa.DiferenteDe: // "Diferente de"
                                    // Here only exactly five characters take the widened path, and
                                    // the range is excluded with OR: 14:00 gives data::time <
                                    // '14:00' OR data::time > '14:59:59'. A shorter value such as
                                    // 9:00 falls to the exact != comparison.
                                    if (filtro.HoraInicio.Length == 5 && filtro.HoraInicio.Contains(":00"))
                                    {
                                        sql = sql + "WHERE (data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                    }
                                    else if (filtro.HoraInicio.Length == 5)
                                    {
                                        sql = sql + "WHERE (data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio) + ":59' ";
                                    }
                                    else
                                    {
                                        sql = sql + "WHERE (data::time != '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                // The remaining time comparisons use HoraInicio as given, with no
                                // widening to the minute or hour.
                                case OperadorPesquisa.MaiorQue: //"Maior que"
                                    sql = sql + "WHERE (data::time > '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    continue;

                                case OperadorPesquisa.MenorQue: //"Menor que"
                                    sql = sql + "WHERE (data::time < '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    continue;

                                case OperadorPesquisa.MaiorOuIgualA: //"Maior igual que"
                                    sql = sql + "WHERE (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    continue;

                                case OperadorPesquisa.MenorOuIgualA: //"Menor igual que"
                                    sql = sql + "WHERE (data::time <= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    continue;

                                // Both bounds are inclusive, as for dates, and are written as two
                                // groups joined by AND.
                                case OperadorPesquisa.Entre: // "Entre"
                                    sql = sql + "WHERE (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    sql = sql + ") AND (data::time <= '" + EscaparValor(filtro.HoraFinal) + "' ";
                                    continue;

                                default:
                                    break;
                            }

                        }

                        //USUARIO
                        else if (filtro.NomeFiltro == Lang.Label("Usuario")) //"Usuario"
                        {
                            // The id is written inside quotes as text, so 42 gives usuarioid =
                            // '42'. filtro.Usuario must not be null here, or reading UsuarioID
                            // throws.
                            sql = sql + "WHERE (usuarioid = '" + filtro.Usuario.UsuarioID.ToString() + "' ";
                            continue;
                        }

                        //FERRAMENTA
                        else if (filtro.NomeFiltro == Lang.Label("Ferramentas"))//"Ferramentas"
                        {
                            // Convert.ToInt32 turns the Ferramenta value into a number, which is
                            // then compared as a quoted literal.
                            sql = sql + "WHERE (ferramenta = '" + Convert.ToInt32(filtro.Ferramenta).ToString() + "' ";
                            continue;
                        }

                        //TIPO DO OBJETO
                        else if (filtro.NomeFiltro == Lang.Label("Tipo_do_Objeto"))//"Tipo do Objeto"
                        {
                            // ObjetoTipo?.ToString() gives null when ObjetoTipo is unset,
                            // EscaparValor turns that into an empty string, and the filter then
                            // looks for objetotipo = ''.
                            sql = sql + "WHERE (objetotipo = '" + EscaparValor(filtro.ObjetoTipo?.ToString()) + "' ";
                            continue;
                        }

                        //AÇÃO
                        else if (filtro.NomeFiltro == Lang.Label("Nome_da_Acao"))//"Nome da Ação"
                        {
                            sql = sql + "WHERE (acao = '" + EscaparValor(filtro.NomeAcao?.ToString()) + "' ";
                            continue;
                        }


                        //SUCESSO/ERRO
                        else if (filtro.NomeFiltro == Lang.Label("Sucesso_Erro"))//"Sucesso/Erro"
                        {
                            sql = sql + "WHERE (sucesso_erro = '" + EscaparValor(filtro.SucessoErro?.ToString()) + "' ";
                            continue;
                        }

                        //IP
                        else if (filtro.NomeFiltro == Lang.Label("IP"))//"IP"
                        {
                            // Only the column is written here. Since there is no continue, the
                            // operator switch below appends the comparison; for example, Contem
                            // with abc gives WHERE (ip  LIKE '%abc%' .
                            sql += "WHERE (ip ";
                        }

                    }
                    else
                    {
                        // Any later filter not marked FiltroAplicado abandons the whole query, and
                        // the method returns null instead of SQL.
                        if (!filtro.FiltroAplicado)
                        {
                            return null;
                        }

                        //DATA
                        if (filtro.NomeFiltro == Lang.Label("Data"))//"Data"
                        {
                            switch (filtro.Operacao)
                            {
                                // Igual a
                                case OperadorPesquisa.IgualA: // "Igual a"
                                    // The SQL built so far decides the join. If it already
                                    // mentions data::date, the new condition is ORed into the open
                                    // group; otherwise the group is closed and a new AND group
                                    // begins. For example, two IgualA date filters A and B give
                                    // WHERE (data::date = 'A' OR data::date = 'B' .
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date = '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date = '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Diferente de
                                case OperadorPesquisa.DiferenteDe: // "Diferente de"
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date != '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date != '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Maior que
                                case OperadorPesquisa.MaiorQue: // "Maior que"
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date > '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date > '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Menor que
                                case OperadorPesquisa.MenorQue: // "Menor que"
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date < '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date < '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Maior igual que
                                case OperadorPesquisa.MaiorOuIgualA: // "Maior igual que"
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Menor igual que
                                case OperadorPesquisa.MenorOuIgualA: // "Menor igual que"
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date <= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date <= '" + EscaparValor(filtro.DataInicio) + "' ";
                                    }
                                    continue;

                                // Entre
                                case OperadorPesquisa.Entre: // "Entre")
                                    // When a date group is already open, the lower bound is ORed
                                    // in and the upper bound opens its own AND group.
                                    if (sql.Contains("data::date"))
                                    {
                                        sql = sql + "OR data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                        sql = sql + ") AND (data::date <= '" + EscaparValor(filtro.DataFinal) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::date >= '" + EscaparValor(filtro.DataInicio) + "' ";
                                        sql = sql + ") AND (data::date <= '" + EscaparValor(filtro.DataFinal) + "' ";
                                    }
                                    continue;

                                default:
                                    break;
                            }
                        }
                        //HORA
                        else if(filtro.NomeFiltro == Lang.Label("Hora"))// "Hora"
                        {
                            switch (filtro.Operacao)
                            {
                                // Igual a
                                case OperadorPesquisa.IgualA: // "Igual a"
                                    // Same hour and minute widening as for the first filter. In
                                    // this OR branch values of up to five characters are widened,
                                    // while the AND branch below widens only values of exactly
                                    // five.
                                    if (sql.Contains("data::time"))
                                    {
                                        if (filtro.HoraInicio.Length <= 5 && filtro.HoraInicio.Contains(":00"))
                                        {
                                            sql = sql + "OR data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                        }
                                        else if (filtro.HoraInicio.Length <= 5)
                                        {
                                            sql = sql + "OR data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio) + ":59' ";
                                        }
                                        else
                                        {
                                            sql = sql + "OR data::time = '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        }
                                    }
                                    else
                                    {
                                        if (filtro.HoraInicio.Length == 5 && filtro.HoraInicio.Contains(":00"))
                                        {
                                            sql = sql + ") AND (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                        }
                                        else if (filtro.HoraInicio.Length == 5)
                                        {
                                            sql = sql + ") AND (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' AND data::time <= '" + EscaparValor(filtro.HoraInicio) + ":59' ";
                                        }
                                        else
                                        {
                                            sql = sql + ") AND (data::time = '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        }
                                    }
                                    continue;

                                // Diferente de
                                case OperadorPesquisa.DiferenteDe: // "Diferente de"
                                    // The DiferenteDe ranges put an OR inside the appended text,
                                    // so in the OR branch the open group becomes one chain of OR
                                    // conditions.
                                    if (sql.Contains("data::time"))
                                    {
                                        if (filtro.HoraInicio.Length == 5 && filtro.HoraInicio.Contains(":00"))
                                        {
                                            sql = sql + "OR data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                        }
                                        else if (filtro.HoraInicio.Length == 5)
                                        {
                                            sql = sql + "OR data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio) + ":59' ";
                                        }
                                        else
                                        {
                                            sql = sql + "OR data::time != '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        }
                                    }
                                    else
                                    {
                                        if (filtro.HoraInicio.Length == 5 && filtro.HoraInicio.Contains(":00"))
                                        {
                                            sql = sql + ") AND (data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio.Remove(3)) + "59:59' ";
                                        }
                                        else if (filtro.HoraInicio.Length == 5)
                                        {
                                            sql = sql + ") AND (data::time < '" + EscaparValor(filtro.HoraInicio) + "' OR data::time > '" + EscaparValor(filtro.HoraInicio) + ":59' ";                                            
                                        }
                                        else
                                        {
                                            sql = sql + ") AND (data::time != '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        }
                                    }
                                    continue;

                                // Maior que
                                case OperadorPesquisa.MaiorQue: // "Maior que"
                                    // The plain time comparisons follow the same rule: OR into an
                                    // open time group, otherwise close the group and start a new
                                    // AND group.
                                    if (sql.Contains("data::time"))
                                    {
                                        sql = sql + "OR data::time > '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::time > '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                // Menor que
                                case OperadorPesquisa.MenorQue: // "Menor que"
                                    if (sql.Contains("data::time"))
                                    {
                                        sql = sql + "OR data::time < '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::time < '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                // Maior igual que
                                case OperadorPesquisa.MaiorOuIgualA: // "Maior igual que"
                                    if (sql.Contains("data::time"))
                                    {
                                        sql = sql + "OR data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                // Menor igual que
                                case OperadorPesquisa.MenorOuIgualA: // "Menor igual que"
                                    if (sql.Contains("data::time"))
                                    {
                                        sql = sql + "OR data::time <= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::time <= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                    }
                                    continue;

                                // Entre
                                case OperadorPesquisa.Entre: // "Entre")
                                    if (sql.Contains("data::time"))
                                    {
                                        sql = sql + "OR data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        sql = sql + ") AND (data::time <= '" + EscaparValor(filtro.HoraFinal) + "' ";
                                    }
                                    else
                                    {
                                        sql = sql + ") AND (data::time >= '" + EscaparValor(filtro.HoraInicio) + "' ";
                                        sql = sql + ") AND (data::time <= '" + EscaparValor(filtro.HoraFinal) + "' ";
                                    }
                                    continue;

                                default:
                                    break;
                            }
                        }
                        //USUARIO
                        else if(filtro.NomeFiltro == Lang.Label("Usuario"))//"Usuario"
                        {
                            // A later Usuario filter is ORed into the group when usuarioid already
                            // appears in the text; otherwise it starts a new AND group.
                            if (sql.Contains("usuarioid"))
                            {
                                sql = sql + "OR usuarioid = '" + filtro.Usuario.UsuarioID.ToString() + "' ";
                            }
                            else
                            {
                                sql = sql + ") AND (usuarioid =  '" + filtro.Usuario.UsuarioID.ToString() + "' ";
                            }
                            continue;
                        }

                        //FERRAMENTAS
                        else if(filtro.NomeFiltro == Lang.Label("Ferramentas"))// "Ferramentas"
                        {
                            // Whether a tool group is open is decided by finding ferramenta
                            // anywhere in the text built so far.
                            if (sql.Contains("ferramenta"))
                            {
                                sql = sql + "OR ferramenta = '" + Convert.ToInt32(filtro.Ferramenta).ToString() + "' ";
                            }
                            else
                            {
                                sql = sql + ") AND (ferramenta = '" + Convert.ToInt32(filtro.Ferramenta).ToString() + "' ";
                            }
                            continue;
                        }

                        //TIPO DO OBJETO
                        else if(filtro.NomeFiltro == Lang.Label("Tipo_do_Objeto"))// "Tipo do Objeto"
                        {
                            // Object type, action and success/error filters follow the same
                            // OR-or-new-AND rule, keyed on their column names.
                            if (sql.Contains("objetotipo"))
                            {
                                sql = sql + "OR objetotipo = '" + EscaparValor(filtro.ObjetoTipo?.ToString()) + "' ";
                            }
                            else
                            {
                                sql = sql + ") AND (objetotipo = '" + EscaparValor(filtro.ObjetoTipo?.ToString()) + "' ";
                            }
                            continue;
                        }

                        //AÇÃO
                        else if(filtro.NomeFiltro == Lang.Label("Nome_da_Acao"))// "Nome da Ação"
                        {
                            if (sql.Contains("acao"))
                            {
                                sql = sql + "OR acao = '" + EscaparValor(filtro.NomeAcao?.ToString()) + "' ";
                            }
                            else
                            {
                                sql = sql + ")AND (acao = '" + EscaparValor(filtro.NomeAcao?.ToString()) + "' ";
                            }
                            continue;
                        }

                        //SUCESSO/ERRO
                        else if(filtro.NomeFiltro == Lang.Label("Sucesso_Erro"))// "Sucesso/Erro"
                        {
                            if (sql.Contains("sucesso_erro"))
                            {
                                sql = sql + "OR sucesso_erro = '" + EscaparValor(filtro.SucessoErro?.ToString()) + "' ";
                            }
                            else
                            {
                                sql = sql + ") AND (sucesso_erro = '" + EscaparValor(filtro.SucessoErro?.ToString()) + "' ";
                            }
                            continue;
                        }

                        //IP
                        else if(filtro.NomeFiltro == Lang.Label("IP"))// "IP"
                        {
                            // Looks for ip followed by a space, the text the IP branches write.
                            // The operator switch then appends the comparison after the column.
                            if (sql.Contains("ip "))
                            {
                                sql += "OR ip";
                            }
                            else
                            {
                                sql += ") AND (ip ";
                            }
                        }

                    }
                    // Runs for every filter that did not continue above and appends an operator
                    // plus ValorParametro1 after the last text added. Entre, EstaNaLista,
                    // EstaVazio and any unlisted operation add nothing.
                    switch (filtro.Operacao)
                    {
                        // Igual a
                        case OperadorPesquisa.IgualA: // "Igual a"
                            sql = sql + "= '" + EscaparValor(filtro.ValorParametro1) + "' ";
                            break;

                        // Contém
                        case OperadorPesquisa.Contem: // Contém
                            // Contem wraps the value in % on both sides, so abc becomes LIKE
                            // '%abc%'. ComecaCom puts % only after the value, and TerminaCom only
                            // before it.
                            sql = sql + " LIKE " + "'%" + EscaparValor(filtro.ValorParametro1) + "%' ";
                            break;

                        // Não Contém
                        case OperadorPesquisa.DiferenteDe: // "Não Contém"
                            // In this switch DiferenteDe produces NOT LIKE with % on both sides,
                            // which excludes any value that contains the text.
                            sql = sql + " NOT LIKE '%" + EscaparValor(filtro.ValorParametro1) + "%' ";
                            break;

                        // Começa com
                        case OperadorPesquisa.ComecaCom: // "Começa com"
                            sql = sql + " LIKE " + "'" + EscaparValor(filtro.ValorParametro1) + "%' ";
                            break;

                        // Termina com
                        case OperadorPesquisa.TerminaCom: // "Termina com"
                            sql = sql + " LIKE " + "'%" + EscaparValor(filtro.ValorParametro1) + "' ";
                            break;

                        // Entre
                        case OperadorPesquisa.Entre: // "Entre"
                            break;

                        // Em
                        case OperadorPesquisa.EstaNaLista: // "Em"
                            break;

                        // Nulo
                        case OperadorPesquisa.EstaVazio: // "Nulo"
                            break;

                        default:
                            break;
                    }
                }

                // With at least one filter a WHERE group is open and needs its closing
                // parenthesis. An empty list leaves the bare SELECT, giving SELECT * FROM cblog
                // ORDER BY data DESC.
                if(logFiltros.Count != 0)
                {
                    sql = sql + ") ORDER BY data DESC ";
                }
                else
                {
                    sql = sql + " ORDER BY data DESC ";
                }
                

                return sql;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists each distinct sucesso_erro value in cblog, one row per value, using GROUP BY. The
        /// table name has no Schema prefix.
        /// </summary>
        public DataSet RecuperaSucessoErroLog(Conexao conexao)
        {
            try
            {
                // As in the other lookups, conexao is used only when Helper is still null.
                if (Helper == null)
                {
                    Helper = new DBHelper(conexao);
                }
                string query = string.Format("SELECT sucesso_erro FROM cblog GROUP BY sucesso_erro");

                return Helper.DataAdapter(query);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same pattern as RecuperaSucessoErroLog, grouping on objetotipo.
        /// </summary>
        public DataSet RecuperarTiposDeObjeto(Conexao conexao)
        {
            try
            {
                if (Helper == null)
                {
                    Helper = new DBHelper(conexao);
                }
                string query = string.Format("SELECT objetotipo FROM cblog GROUP BY objetotipo");

                return Helper.DataAdapter(query);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same pattern again, grouping on acao, one row per distinct action.
        /// </summary>
        public DataSet RecuperarAcoesNoBanco(Conexao conexao)
        {
            try
            {
                if (Helper == null)
                {
                    Helper = new DBHelper(conexao);
                }
                string query = string.Format("SELECT acao FROM cblog GROUP BY acao");

                return Helper.DataAdapter(query);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the newest 100 rows by id and writes an audit row either way: Sucesso after the
        /// read, or Erro from the catch before the exception is rethrown unchanged.
        /// </summary>
        public DataSet RecuperarTodosOsRegistros( Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            // Declared outside the try so the catch can record whatever text was chosen, which is
            // empty if the failure came before the switch.
            string query = string.Empty;
            try
            {
                if (Helper == null)
                {
                    Helper = new DBHelper(conexao);
                }
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        query = string.Format("SELECT * FROM {0}CBLOG ORDER BY id DESC FETCH FIRST 100 ROWS ONLY", Schema);
                        break;
                    case BancoDeDados.SqlServer:
                        query = string.Format("SELECT TOP 100 * FROM cblog ORDER BY id DESC");
                        break;
                    // Postgre and MySQL share the LIMIT form with the Schema prefix.
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        query = string.Format("SELECT * FROM {0}CBLOG ORDER BY id DESC LIMIT 100", Schema);
                        break;
                    default:
                        break;
                }

                DataSet resultSelect = Helper.DataAdapter(query);

                // The audit row goes through a new LogDAL built on conexao, whose constructor
                // throws if conexao is null.
                LogDAL logDAL = new(conexao);

                logDAL.AdicionarLogAuditoria(
                    usuario.UsuarioID,
                    usuario.Login,
                    null,
                    Lang.Label("Registro_Log"),// "Registro Log"
                    Lang.Label("Pesquisar"),
                    Lang.Message("Recuperando_registros"),
                    Convert.ToInt32(ferramenta),
                    Lang.Label("Sucesso"),// "Sucesso"
                    ipMaquina,
                    query, conexao);

                return resultSelect;
            }
            catch (Exception)
            {

                // If the Sucesso audit insert itself threw, the catch writes an Erro row for the
                // same query as well.
                LogDAL logDAL = new(conexao);

                logDAL.AdicionarLogAuditoria(
                    usuario.UsuarioID,
                    usuario.Login,
                    null,
                    Lang.Label("Registro_Log"),// "Registro Log"
                    Lang.Label("Pesquisar"),
                    Lang.Message("Recuperando_registros"),
                    Convert.ToInt32(ferramenta),
                    Lang.Label("Erro"),// "Erro"
                    ipMaquina,
                    query, conexao);

                throw;
            }
        }
        /// <summary>
        /// Returns rows of cblog whose ferramenta column equals 19. Users for whom
        /// ValidarSeUsuarioEhAdministrador returns false see only rows with their own usuarioid. It
        /// uses Helper as currently set and returns only the first table of the DataSet.
        /// </summary>
        public DataTable GetRegistrosEnriquecimentoDeDados(Usuario usuario)
        {
            string query = $"SELECT * FROM {Schema}cblog WHERE ferramenta = 19 ";

            if (usuario.ValidarSeUsuarioEhAdministrador() == false)
            {
                // The base text already ends with a space, so user 42 gives ... WHERE ferramenta =
                // 19 AND usuarioid = 42.
                query += $"AND usuarioid = {usuario.UsuarioID}";
            }
            return Helper.DataAdapter(query).Tables[0];
        }

        /// <summary>
        /// Queues an insert into CBLOG instead of running it; nothing reaches the database until
        /// ExecutarLogAuditoria. The row carries only date, user, object id, object type, action
        /// and description.
        /// </summary>
        public void AddInsertSqlCommand(int usuarioID
                            , long? objetoID
                            , string objetoTipo
                            , string acao
                            , string descricao)
        {
            // The suffix makes each parameter name unique across queued commands; for example, the
            // third call binds pDATA3, pUSUARIOID3 and so on. Many inserts can then share one
            // script and one flat parameter list without name clashes, and Interlocked keeps two
            // threads from drawing the same number.
            int sufixo = System.Threading.Interlocked.Increment(ref sequenciaComando);
            // The Oracle text fills ID from SEQUENCE_CBLOG and binds colon-prefixed names with the
            // suffix appended.
            string query = string.Format(@"
                INSERT INTO CBLOG
                (
                    ID,
                    DATA,
                    USUARIOID,
                    OBJETOID,
                    OBJETOTIPO, 
                    ACAO, 
                    DESCRICAO
                ) 
                    VALUES 
                (
                    SEQUENCE_CBLOG.NextVal,
                    :pDATA{0},
                    :pUSUARIOID{0},
                    :pOBJETOID{0},
                    :pOBJETOTIPO{0}, 
                    :pACAO{0}, 
                    :pDESCRICAO{0}
                ) 
            ", sufixo);

            // These two texts omit ID, so the database must fill it. They differ only in the
            // parameter prefix, colon or @.
            string queryPostgreSql = string.Format(@"
                INSERT INTO CBLOG
                (
                    DATA,
                    USUARIOID,
                    OBJETOID,
                    OBJETOTIPO, 
                    ACAO, 
                    DESCRICAO
                ) 
                    VALUES 
                (
                    :pDATA{0},
                    :pUSUARIOID{0},
                    :pOBJETOID{0},
                    :pOBJETOTIPO{0}, 
                    :pACAO{0}, 
                    :pDESCRICAO{0}
                ) 
            ", sufixo);
            string queryMySql = string.Format(@"
                INSERT INTO CBLOG
                (
                    DATA,
                    USUARIOID,
                    OBJETOID,
                    OBJETOTIPO, 
                    ACAO, 
                    DESCRICAO
                ) 
                    VALUES 
                (
                    @pDATA{0},
                    @pUSUARIOID{0},
                    @pOBJETOID{0},
                    @pOBJETOTIPO{0}, 
                    @pACAO{0}, 
                    @pDESCRICAO{0}
                ) 
            ", sufixo);

            // Each name here must match a placeholder above apart from the prefix, so pDATA takes
            // the same suffix.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDATA" + sufixo, DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUSUARIOID" + sufixo, usuarioID));
            parametros.Add(new DBHelper.Parametro("pOBJETOID" + sufixo, objetoID));
            // Calling ToString on a null objetoTipo or acao throws NullReferenceException here, so
            // both must be set before anything is queued.
            parametros.Add(new DBHelper.Parametro("pOBJETOTIPO" + sufixo, objetoTipo.ToString()));
            parametros.Add(new DBHelper.Parametro("pACAO" + sufixo, acao.ToString()));
            parametros.Add(new DBHelper.Parametro("pDESCRICAO" + sufixo, descricao));

            // This helper is created only to read Provider; the command is stored, not executed.
            DBHelper helper = new(_conexao.ConnectionString, _conexao.Tipo);
            // MySQL and any other unlisted provider reach default, and the call queues nothing.
            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    logCommand.Add(new LogCommand(parametros, query));
                    break;
                case BancoDeDados.SqlServer:
                    logCommand.Add(new LogCommand(parametros, queryMySql));
                    break;
                case BancoDeDados.Postgre:
                    logCommand.Add(new LogCommand(parametros, queryPostgreSql));
                    break;
                default:
                    break;
            }
        }

        //AdicionarLogAuditoria
        public void AdicionarLogAuditoria(int usuarioID
                                            , string usuarioLogin
                                            , long? objetoID
                                            , string objetoTipo
                                            , string acao
                                            , string descricao
                                            , int ferramenta
                                            , string sucessoErro
                                            , string ip
                                            , string log, Conexao conexao)
        {
            try
            {
                // Writes one full audit row at once through Helper and passes false as the third
                // ExecuteNonQuery argument. The conexao argument supplies only the schema prefix;
                // the connection used is Helper's.
                DBHelper helper = Helper;

                // Recomputed from the argument rather than taken from Schema, with the same rule:
                // schema s gives "s." and an empty schema gives "". The Oracle text also puts this
                // prefix before the sequence name.
                string schema = !string.IsNullOrEmpty(conexao.Schema) ? (conexao.Schema + ".") : "";
                string queryOracle = string.Format(@"INSERT INTO {0}CBLOG (ID, DATA, USUARIOID, USUARIOLOGIN, OBJETOID, OBJETOTIPO, ACAO, DESCRICAO, FERRAMENTA, IP, SUCESSO_ERRO, LOG)" +
                                             "VALUES ({0}SEQUENCE_CBLOG.NextVal, :pDATA, :pUSUARIOID, :pUSUARIOLOGIN, :pOBJETOID, :pOBJETOTIPO,  :pACAO, :pDESCRICAO, :pFERRAMENTA, :pIP, :pSUCESSO_ERRO, :pLOG) ", schema);

                // The two @-prefixed texts differ only by one space, and both omit ID so the
                // database fills it.
                string queryMySql = string.Format(@"INSERT INTO {0}cblog (data, usuarioid, usuarioLogin, objetoid, objetotipo, acao, descricao, ferramenta, ip, sucesso_erro, log) " +
                                                                    "VALUES (@pDATA, @pUSUARIOID, @pUSUARIOLOGIN, @pOBJETOID, @pOBJETOTIPO,  @pACAO, @pDESCRICAO, @pFERRAMENTA, @pIP, @pSUCESSO_ERRO, @pLOG )", schema);
                string queryPostgreSql = string.Format(@"INSERT INTO {0}cblog (data, usuarioid, usuarioLogin, objetoid, objetotipo, acao, descricao, ferramenta, ip, sucesso_erro, log) " +
                                                                        "VALUES (@pDATA, @pUSUARIOID, @pUSUARIOLOGIN, @pOBJETOID, @pOBJETOTIPO,  @pACAO, @pDESCRICAO, @pFERRAMENTA, @pIP, @pSUCESSO_ERRO, @pLOG)", schema);

                // DateTime.Now is turned into text and parsed back with the current culture; the
                // default format has whole seconds, so the stored time loses its fraction. pLOG is
                // empty for a null or empty log, and also on Oracle when the log exceeds 4000
                // characters. For example, a 5000-character log is stored as '' on Oracle but in
                // full on Postgre.
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>()
                {
                    new DBHelper.Parametro("pDATA", Convert.ToDateTime(DateTime.Now.ToString())),
                    new DBHelper.Parametro("pUSUARIOID", usuarioID),
                    new DBHelper.Parametro("pUSUARIOLOGIN", usuarioLogin),
                    new DBHelper.Parametro("pOBJETOID", objetoID),
                    new DBHelper.Parametro("pOBJETOTIPO", objetoTipo),
                    new DBHelper.Parametro("pACAO", acao),
                    new DBHelper.Parametro("pDESCRICAO", descricao),
                    new DBHelper.Parametro("pFERRAMENTA", ferramenta),
                    new DBHelper.Parametro("pIP", ip),
                    new DBHelper.Parametro("pSUCESSO_ERRO", sucessoErro),
                    new DBHelper.Parametro("pLOG", (string.IsNullOrEmpty(log) ? string.Empty : log.Length > 4000 && Helper.Provider == BancoDeDados.Oracle ? string.Empty : log))
                };

                // Only Oracle uses the colon form and the sequence. Postgre, SqlServer and MySQL
                // all run @-prefixed text, and any other provider writes nothing.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        helper.ExecuteNonQuery(queryOracle, parametros, false);
                        break;
                    case BancoDeDados.Postgre:
                        helper.ExecuteNonQuery(queryMySql, parametros, false);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        helper.ExecuteNonQuery(queryPostgreSql, parametros, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the message. The original type, inner exception
                // and stack trace are not passed on, so callers can catch only Exception here.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Writes the same row as the overload above, but builds the text from the Schema field and
        /// passes fecharConexao through, defaulting to true. The log is stored as given, with no
        /// 4000-character check.
        /// </summary>
        public void AdicionarLogAuditoria(int usuarioID
                                            , string usuarioLogin
                                            , long? objetoID
                                            , string objetoTipo
                                            , string acao
                                            , string descricao
                                            , int ferramenta
                                            , string sucessoErro
                                            , string ip
                                            , string log, bool fecharConexao = true)
        {
            try
            {

                // Same parameter names and the same date round trip through text as the other
                // overload.
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>()
                {
                    new DBHelper.Parametro("pDATA", Convert.ToDateTime(DateTime.Now.ToString())),
                    new DBHelper.Parametro("pUSUARIOID", usuarioID),
                    new DBHelper.Parametro("pUSUARIOLOGIN", usuarioLogin),
                    new DBHelper.Parametro("pOBJETOID", objetoID),
                    new DBHelper.Parametro("pOBJETOTIPO", objetoTipo),
                    new DBHelper.Parametro("pACAO", acao),
                    new DBHelper.Parametro("pDESCRICAO", descricao),
                    new DBHelper.Parametro("pFERRAMENTA", ferramenta),
                    new DBHelper.Parametro("pIP", ip),
                    new DBHelper.Parametro("pSUCESSO_ERRO", sucessoErro),
                    new DBHelper.Parametro("pLOG", log)
                };
                // The text is built inside each case. Oracle alone uses the sequence and colon
                // names; the other three cases share the @ form without ID.
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        string queryOracle = $@"INSERT INTO {Schema}CBLOG (ID, DATA, USUARIOID, USUARIOLOGIN, OBJETOID, OBJETOTIPO, ACAO, DESCRICAO, FERRAMENTA, IP, SUCESSO_ERRO, LOG) " +
                                  $@"VALUES ({Schema}SEQUENCE_CBLOG.NextVal, :pDATA, :pUSUARIOID, :pUSUARIOLOGIN, :pOBJETOID, :pOBJETOTIPO,  :pACAO, :pDESCRICAO, :pFERRAMENTA, :pIP, " +
                                  $@":pSUCESSO_ERRO, :pLOG)";
                        Helper.ExecuteNonQuery(queryOracle, parametros, fecharConexao);
                        break;
                    case BancoDeDados.Postgre:
                        string queryMySql = "INSERT INTO " + Schema + @"cblog (data, usuarioid, usuarioLogin, objetoid, objetotipo, acao, descricao, ferramenta, ip, sucesso_erro, log) " +
                                                                    "VALUES (@pDATA, @pUSUARIOID, @pUSUARIOLOGIN, @pOBJETOID, @pOBJETOTIPO,  @pACAO, @pDESCRICAO, @pFERRAMENTA, @pIP, @pSUCESSO_ERRO, @pLOG )";
                        Helper.ExecuteNonQuery(queryMySql, parametros, fecharConexao);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        string queryPostgreSql = "INSERT INTO " + Schema + @"cblog (data, usuarioid, usuarioLogin, objetoid, objetotipo, acao, descricao, ferramenta, ip, sucesso_erro, log) " +
                                                                        "VALUES (@pDATA, @pUSUARIOID, @pUSUARIOLOGIN, @pOBJETOID, @pOBJETOTIPO,  @pACAO, @pDESCRICAO, @pFERRAMENTA, @pIP, @pSUCESSO_ERRO, @pLOG)";
                        Helper.ExecuteNonQuery(queryPostgreSql, parametros, fecharConexao);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends every queued insert in a single ExecuteNonQuery call with fecharConexao true. It
        /// returns at once when nothing is queued.
        /// </summary>
        public void ExecutarLogAuditoria()
        {
            if (logCommand.IsEmpty)
            {
                return;
            }

            StringBuilder query = new();

            // Parameters from all commands go into one collection. Because each command's names
            // carry its own suffix, no name repeats, and the order in which the bag yields them
            // does not change which value belongs to which placeholder.
            ConcurrentBag<DBHelper.Parametro> parametros = new();

            // The stopwatch only prints elapsed time to the console at three points: at the start,
            // after the script is built, and after it runs.
            System.Diagnostics.Stopwatch sw = new Stopwatch();
            sw.Start();
            Console.WriteLine("----" + sw.Elapsed.ToString());
            // ToList takes a snapshot of the bag, and each query is followed by a semicolon and a
            // space. For example, two queued inserts with suffixes 1 and 2 give INSERT ... :pDATA1
            // ...; INSERT ... :pDATA2 ...; together with twelve parameters.
            logCommand.ToList().ForEach(command => 
            {
                query.Append(command.Query + "; ");
                command.Parametros.ForEach(parametros.Add);
            });
            // Drops only the final space, so the script ends with a semicolon. The early return
            // above guarantees the builder is not empty, so Length - 1 is never negative.
            string scriptLogAuditoria = query.ToString().Remove(query.Length - 1);
            Console.WriteLine("----" + sw.Elapsed.ToString());
            // A fresh helper built from _conexao runs the batch, independent of Helper.
            DBHelper helper = new(_conexao.ConnectionString, _conexao.Tipo);
            helper.ExecuteNonQuery(scriptLogAuditoria, parametros.ToList(), fecharConexao: true);
            Console.WriteLine("----" + sw.Elapsed.ToString());

        }

    }
}
