/*
 * Runs read-only SQL queries against tables under one database schema and hands the results back
 * as ADO.NET DataTables, single DataRows or integers. The tables cover cases, atendimentos,
 * agencies, accounts, account holders, persons, statements (EXTRATO), counterparties
 * (ORIGEM_DESTINO) and investigated persons. Each public method builds its statement by
 * interpolating Schema and comma-joined id lists into the SQL text, then runs it through
 * DBHelper.DataAdapter or ExecuteScalar. Some methods create a DBHelper from ConexaoSimba for each
 * call, and others use a helper or connection the caller passes in. The private Monta* methods
 * return SQL fragments, which the public summary methods embed as CTEs or scalar subqueries, so
 * the column aliases in those fragments must stay in step with the queries that read them.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Both constructors set ConexaoSimba and Schema and leave Schema equal to that connection's
    /// Schema, so every query addresses the same schema as the connection it runs on.
    /// </summary>
    public class SimbaDAL
    {
        /// <summary>
        /// Pasted before every table name, so a Schema of "S" turns CASO into "S.CASO". It is read
        /// at each call, so a later change applies to every query built after it.
        /// </summary>
        public string Schema { get; set; }
        /// <summary>
        /// Most query methods build a new DBHelper from this connection for each call instead of
        /// keeping one open.
        /// </summary>
        public Conexao ConexaoSimba { get; set; }
        public DBHelper Helper { get; set; }

        /// <summary>
        /// Assigns ConexaoSimba before it reads conexao.Schema, so a null conexao throws at that
        /// read.
        /// </summary>
        public SimbaDAL(Conexao conexao)
        {
            ConexaoSimba = conexao;
            Schema = conexao.Schema;
            Helper = new DBHelper(conexao);
        }

        /// <summary>
        /// Takes the connection from helper.Conexao, so the schema always belongs to the helper's
        /// own connection.
        /// </summary>
        public SimbaDAL(DBHelper helper)
        {
            ConexaoSimba = helper.Conexao;
            Schema = ConexaoSimba.Schema;
            Helper = helper;
        }

        /// <summary>
        /// Keeps only the strings that long.TryParse accepts and joins them unchanged with commas:
        /// ["12","x","34"] gives "12,34". If no string parses, the result is empty and the IN list
        /// it fills has no members, so callers need at least one numeric id in each list.
        /// </summary>
        private static string JuntaIdsNumericos(IEnumerable<string> ids)
        {
            return string.Join(",", ids.Where(id => long.TryParse(id, out _)));
        }

        /// <summary>
        /// Returns every column of the ATENDIMENTO rows that belong to one case. Tables[0] is the
        /// only result set the query produces.
        /// </summary>
        public DataTable GetAtendimentos(int idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.ATENDIMENTO WHERE ID_CASO = {idCaso}";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                // A bare throw rethrows with the original stack trace, and every method here
                // follows this pattern, so database errors reach the caller unchanged.
                throw;
            }
        }

        public DataTable GetAtendimentos(IEnumerable<int> idCasos)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // The ids are joined with commas, so [3,5,8] gives "ID_CASO IN (3,5,8)". An empty
                // sequence leaves the IN list with no members.
                string SQL = $@"SELECT * FROM {Schema}.ATENDIMENTO WHERE ID_CASO IN ({String.Join(',', idCasos)})";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gives one row per atendimento, agency, account and holder combination for a case, with
        /// account type, person type and holder role turned into text labels.
        /// </summary>
        public DataTable GetDadosRelacionamentos(int idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // Although the joins are LEFT JOINs, the WHERE test on CONT.MOVIMENTACAO_CONTA
                // drops every row with no matching account, because a NULL fails both comparisons.
                // A holder with no PESSOA row keeps NULL person columns. CAST to INTEGER drops
                // leading zeros, so '00123' becomes 123. Any P.TIPO other than 1 or 2 gives a NULL
                // TIPO_PESSOA.
                string SQL = $@"SELECT ATEND.ID AS ATENDIMENTO, AG.ID AS AGENCIA, CONT.ID AS CONTA, P.ID AS PESSOA, CASE WHEN CONT.TIPO = 1 THEN 'CONTA CORRENTE' WHEN CONT.TIPO = 2 THEN 'POUPANÇA' WHEN CONT.TIPO = 3 THEN 'INVESTIMENTO' ELSE 'OUTROS' END AS TIPO_CONTA, P.NOME AS NOME_PESSOA, CAST(P.CPF_CNPJ AS INTEGER) AS CPF_CNPJ, CASE WHEN P.TIPO = 1 THEN 'PF' WHEN P.TIPO = 2 THEN 'PJ' END AS TIPO_PESSOA, CASE WHEN TIT.TIPO = 'T' THEN 'TITULAR' WHEN TIT.TIPO = '1' THEN '1º CO-TITULAR' WHEN TIT.TIPO = '2' THEN '2º CO-TITULAR' WHEN TIT.TIPO = 'R' THEN 'REPRESENTANTE' WHEN TIT.TIPO = 'L' THEN 'REPRESENTANTE LEGAL' WHEN TIT.TIPO = 'P' THEN 'PROCURADOR' WHEN TIT.TIPO = 'O' THEN 'OUTROS' ELSE 'OUTROS' END AS TITULARIDADE, ATEND.NOME_BANCO AS BANCO, ATEND.NUMERO_BANCO AS NUMERO_BANCO, AG.NUMERO AS NUMERO_AGENCIA, CAST(CONT.NUMERO AS INTEGER) AS NUMERO_CONTA FROM {Schema}.ATENDIMENTO ATEND LEFT JOIN {Schema}.AGENCIA AG ON AG.ID_ATENDIMENTO = ATEND.ID LEFT JOIN {Schema}.CONTA CONT ON CONT.ID_ATENDIMENTO = ATEND.ID AND CONT.ID_AGENCIA = AG.ID LEFT JOIN {Schema}.TITULARIDADE TIT ON TIT.ID_ATENDIMENTO = ATEND.ID AND TIT.ID_CONTA = CONT.ID LEFT JOIN {Schema}.PESSOA P ON P.ID = TIT.ID_PESSOA AND P.ID_ATENDIMENTO = ATEND.ID WHERE ATEND.ID_CASO = {idCaso} AND (CONT.MOVIMENTACAO_CONTA = 1 OR CONT.MOVIMENTACAO_CONTA = 2) ";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same query as the single-case overload but over several cases. Rows from all
        /// the cases come back in one table, with no column that identifies the case.
        /// </summary>
        public DataTable GetDadosRelacionamentos(List<int> idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT ATEND.ID AS ATENDIMENTO, AG.ID AS AGENCIA, CONT.ID AS CONTA, P.ID AS PESSOA, CASE WHEN CONT.TIPO = 1 THEN 'CONTA CORRENTE' WHEN CONT.TIPO = 2 THEN 'POUPANÇA' WHEN CONT.TIPO = 3 THEN 'INVESTIMENTO' ELSE 'OUTROS' END AS TIPO_CONTA, P.NOME AS NOME_PESSOA, CAST(P.CPF_CNPJ AS INTEGER) AS CPF_CNPJ, CASE WHEN P.TIPO = 1 THEN 'PF' WHEN P.TIPO = 2 THEN 'PJ' END AS TIPO_PESSOA, CASE WHEN TIT.TIPO = 'T' THEN 'TITULAR' WHEN TIT.TIPO = '1' THEN '1º CO-TITULAR' WHEN TIT.TIPO = '2' THEN '2º CO-TITULAR' WHEN TIT.TIPO = 'R' THEN 'REPRESENTANTE' WHEN TIT.TIPO = 'L' THEN 'REPRESENTANTE LEGAL' WHEN TIT.TIPO = 'P' THEN 'PROCURADOR' WHEN TIT.TIPO = 'O' THEN 'OUTROS' ELSE 'OUTROS' END AS TITULARIDADE, ATEND.NOME_BANCO AS BANCO, ATEND.NUMERO_BANCO AS NUMERO_BANCO, AG.NUMERO AS NUMERO_AGENCIA, CAST(CONT.NUMERO AS INTEGER) AS NUMERO_CONTA FROM {Schema}.ATENDIMENTO ATEND LEFT JOIN {Schema}.AGENCIA AG ON AG.ID_ATENDIMENTO = ATEND.ID LEFT JOIN {Schema}.CONTA CONT ON CONT.ID_ATENDIMENTO = ATEND.ID AND CONT.ID_AGENCIA = AG.ID LEFT JOIN {Schema}.TITULARIDADE TIT ON TIT.ID_ATENDIMENTO = ATEND.ID AND TIT.ID_CONTA = CONT.ID LEFT JOIN {Schema}.PESSOA P ON P.ID = TIT.ID_PESSOA AND P.ID_ATENDIMENTO = ATEND.ID WHERE ATEND.ID_CASO IN ({string.Join(',', idCaso)}) AND (CONT.MOVIMENTACAO_CONTA = 1 OR CONT.MOVIMENTACAO_CONTA = 2) ";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every TIPO_LANCAMENTO row, ordered by CODIGO. The statement queries join on
        /// CODIGO to fetch the description of each entry type.
        /// </summary>
        public DataTable GetTipoLancamento()
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.TIPO_LANCAMENTO ORDER BY CODIGO";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one row per person and holding pair, so a person who holds two of the listed
        /// accounts appears twice. Both id lists go through JuntaIdsNumericos, which drops any
        /// entry that is not numeric.
        /// </summary>
        public DataTable GetDadosPessoas(List<string> idAtendimentos, List<string> idContas)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // TIPO_PESSOA and CPF_CNPJ_PESSOA are derived columns added beside P.* and TIT.*.
                // The result is ordered by person name.
                string SQL = $@"SELECT P.*, TIT.*, CASE WHEN P.TIPO = 1 THEN 'PF' WHEN P.TIPO = 2 THEN 'PJ' END AS TIPO_PESSOA, CAST(P.CPF_CNPJ AS INTEGER) AS CPF_CNPJ_PESSOA FROM {Schema}.PESSOA P INNER JOIN {Schema}.TITULARIDADE TIT ON TIT.ID_PESSOA = P.ID WHERE TIT.ID_CONTA IN ({JuntaIdsNumericos(idContas)}) AND P.ID_ATENDIMENTO IN ({JuntaIdsNumericos(idAtendimentos)}) ORDER BY P.NOME";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// An agency is returned only when its id is in the agency list and its atendimento is in
        /// the atendimento list.
        /// </summary>
        public DataTable GetDadosAgencias(List<string> idAtendimentos, List<string> idAgenciasDasContas)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.AGENCIA WHERE AGENCIA.ID IN ({JuntaIdsNumericos(idAgenciasDasContas)}) AND AGENCIA.ID_ATENDIMENTO IN ({JuntaIdsNumericos(idAtendimentos)})";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the accounts of the given atendimentos together with their agency and bank data,
        /// and labels account type and movement status as text.
        /// </summary>
        public DataTable GetDadosContas(List<string> idAtendimentos, bool somenteContasComMovimentacao)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // The "<> 3" test leaves out MOVIMENTACAO_CONTA 3, and it also leaves out NULLs,
                // because a NULL comparison is never true.
                string SQL = $@"SELECT CONTA.ID AS CONTA_ID, CONTA.ID_ATENDIMENTO AS ATEND_CONTA, CONTA.ID_AGENCIA AS AG_CONTA,CAST(CONTA.NUMERO AS INTEGER) AS NUMERO_CONTA, CONTA.DATA_ABERTURA AS DATA_ABERTURA, CONTA.DATA_ENCERRAMENTO AS DATA_ENCERRAMENTO, CASE WHEN CONTA.TIPO = 1 THEN 'CONTA CORRENTE' WHEN CONTA.TIPO = 2 THEN 'POUPANÇA' WHEN CONTA.TIPO = 3 THEN 'INVESTIMENTO' ELSE 'OUTROS' END AS TIPO_CONTA, CASE WHEN CONTA.MOVIMENTACAO_CONTA = 1 THEN 'COM MOVIMENTAÇÃO NO PERÍODO' WHEN CONTA.MOVIMENTACAO_CONTA = 2 THEN 'SEM MOVIMENTAÇÃO NO PERÍODO' ELSE 'OUTROS' END AS MOVIMENTACAO_CONTA, AG.NUMERO AS NUMERO_AGENCIA, AG.NOME AS NOME_AGENCIA, ATEND.NUMERO_BANCO AS NUMERO_BANCO, ATEND.NOME_BANCO AS NOME_BANCO FROM {Schema}.CONTA CONTA LEFT JOIN {Schema}.AGENCIA AG ON AG.ID = CONTA.ID_AGENCIA LEFT JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = CONTA.ID_ATENDIMENTO WHERE CONTA.ID_ATENDIMENTO IN ({JuntaIdsNumericos(idAtendimentos)}) AND CONTA.MOVIMENTACAO_CONTA <> 3";

                // Narrows the result to MOVIMENTACAO_CONTA 1, so with the flag on, accounts
                // labelled 'SEM MOVIMENTAÇÃO NO PERÍODO' (2) drop out.
                if (somenteContasComMovimentacao)
                {
                    SQL += $@" AND CONTA.MOVIMENTACAO_CONTA = 1";
                }
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns all INVESTIGADO columns for one case.
        /// </summary>
        public DataTable GetInvestigados(int idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.INVESTIGADO WHERE ID_CASO = {idCaso}";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns INVESTIGADO rows for several cases, with the ids joined as "1,2,3". An empty
        /// list leaves the IN list with no members.
        /// </summary>
        public DataTable GetInvestigados(List<int> idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.INVESTIGADO WHERE ID_CASO IN ({string.Join(',', idCaso)})";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every CASO row in the schema.
        /// </summary>
        public DataTable GetCasosSimba(Conexao conexao)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                string SQL = $@"SELECT * FROM {Schema}.CASO";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs on the caller's helper rather than on a new one.
        /// </summary>
        public int GetQuantidadeDeCasos(DBHelper helper)
        {
            try
            {
                string SQL = $@"SELECT COUNT(*) AS CASO FROM {Schema}.CASO";
                var result = helper.ExecuteScalar(SQL, false);

                // COUNT(*) always yields a value, so an empty CASO table gives 0 here.
                return Convert.ToInt32(result);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts investigated persons by document number rather than by row.
        /// </summary>
        public int GetQuantidadeDeInvestigados(DBHelper helper)
        {
            try
            {
                // The CAST to INTEGER makes '0123' and '123' count as one person. NULL CPF_CNPJ
                // values are not counted.
                string SQL = $@"SELECT COUNT(DISTINCT CAST(P.CPF_CNPJ AS INTEGER)) AS INVESTIGADOS FROM {Schema}.INVESTIGADO P ";
                var result = helper.ExecuteScalar(SQL, false);

                return Convert.ToInt32(result);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one row per bank number with its total debits, total credits and a single bank
        /// name. Banks that have no statements still appear, with 0 in both totals.
        /// </summary>
        public DataTable GetMovimentacoesPorBanco(DBHelper helper)
        {
            try
            {
                string atendimentoEExtrato = MontaScriptTotalPorBancoNoExtrato();
                string nomesDeBanco = MontaScriptNomesDeBanco();
                // NOMES drives the query, so a bank with no 'D' sum gets DEBITO 0 through the
                // CASE. Grouping by bank collapses the different spellings of a bank's name, and
                // MIN ... KEEP (DENSE_RANK FIRST ORDER BY NOME_BANCO) keeps the alphabetically
                // first spelling. For example, bank 1 seen as "B" and "A" gives a single row named
                // "A".
                string SQL = $@"WITH EXTRATOX AS ({atendimentoEExtrato}), NOMES AS ({nomesDeBanco}) " +
                $"SELECT CASE WHEN D.MOVIMENTACAO IS NULL THEN 0 ELSE D.MOVIMENTACAO END AS DEBITO, " +
                $"CASE WHEN C.MOVIMENTACAO IS NULL THEN 0 ELSE C.MOVIMENTACAO END AS CREDITO, " +
                $"NOMES.BANCO, " +
                $"MIN(NOMES.NOME_BANCO) " +
                $"keep(dense_rank first order by NOMES.NOME_BANCO) " +
                $"AS NOME_BANCO FROM NOMES NOMES " +
                $"LEFT JOIN EXTRATOX D ON D.BANCO = NOMES.BANCO AND D.NATUREZA_TRANSACAO = 'D' " +
                $"LEFT JOIN EXTRATOX C ON C.BANCO = NOMES.BANCO AND C.NATUREZA_TRANSACAO = 'C' " +
                $"GROUP BY CASE WHEN D.MOVIMENTACAO IS NULL THEN 0 ELSE D.MOVIMENTACAO END, CASE WHEN C.MOVIMENTACAO IS NULL THEN 0 ELSE C.MOVIMENTACAO END, NOMES.BANCO " +
                $"ORDER BY NOMES.BANCO";
                var result = helper.DataAdapter(SQL, false);
                return result.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the EXTRATOX CTE that GetMovimentacoesPorBanco uses. It sums VALOR per nature and
        /// bank number, counting only 'D' and 'C' statements. The aliases MOVIMENTACAO,
        /// NATUREZA_TRANSACAO and BANCO are the names the outer query joins and reads on.
        /// </summary>
        private string MontaScriptTotalPorBancoNoExtrato()
        {
            string SQL = $"SELECT " +
                $"SUM(EXT.VALOR) AS MOVIMENTACAO, " +
                $"EXT.NATUREZA AS NATUREZA_TRANSACAO, " +
                $"ATEND.NUMERO_BANCO AS BANCO " +
                $"FROM " + Schema + $".EXTRATO EXT " +
                $"INNER JOIN " + Schema + $".ATENDIMENTO ATEND ON ATEND.ID = EXT.ID_ATENDIMENTO " +
                $"WHERE(EXT.NATUREZA = 'D' OR EXT.NATUREZA = 'C') " +
                $"GROUP BY EXT.NATUREZA, ATEND.NUMERO_BANCO " +
                $"ORDER BY ATEND.NUMERO_BANCO";
            return SQL;
        }

        /// <summary>
        /// Gives one row per distinct bank number and name pair, so a bank recorded under two names
        /// yields two rows, which the outer query then merges.
        /// </summary>
        private string MontaScriptNomesDeBanco()
        {
            string SQL = $"SELECT ATEND.NUMERO_BANCO AS BANCO, " +
                $"ATEND.NOME_BANCO AS NOME_BANCO FROM " + Schema + ".ATENDIMENTO ATEND " +
                $"GROUP BY ATEND.NUMERO_BANCO, ATEND.NOME_BANCO " +
                $"ORDER BY ATEND.NUMERO_BANCO";
            return SQL;
        }

        /// <summary>
        /// Counts cases per year taken from DATA_CADASTRO, ordered by year from oldest to newest.
        /// </summary>
        public DataTable GetCasosPorAno(DBHelper helper)
        {
            try
            {
                string SQL = $"SELECT COUNT(ID) CASOS, EXTRACT(YEAR FROM DATA_CADASTRO) ANO FROM {Schema}.CASO GROUP BY EXTRACT(YEAR FROM DATA_CADASTRO) ORDER BY EXTRACT(YEAR FROM DATA_CADASTRO) ASC ";
                var query = helper.DataAdapter(SQL, false);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a single row with the debit total (SAIDA), the credit total (ENTRADA) and their
        /// sum (TOTAL) across all statements.
        /// </summary>
        public DataRow GetResumoDeExtrato(DBHelper helper)
        {
            try
            {
                string entradaSaida = MontaScriptTotalDoExtrato();

                // TOTAL adds both natures together instead of netting them: 'D' values 100 and 50
                // with a 'C' value 30 give SAIDA 150, ENTRADA 30, TOTAL 180. Each row of TOTAL
                // carries the same three scalars, so DISTINCT collapses them into one row.
                string SQL = "WITH TOTAL AS (" + entradaSaida + ") " +
                    "SELECT DISTINCT " +
                    "(SELECT SUM(VALOR) FROM TOTAL WHERE NATUREZA = 'D') AS " +
                    "SAIDA, " +
                    "(SELECT SUM(VALOR) FROM TOTAL WHERE NATUREZA = 'C') AS " +
                    "ENTRADA, " +
                    "(SELECT SUM(VALOR) FROM TOTAL) AS " +
                    "TOTAL " +
                    "FROM TOTAL";

                var query = helper.DataAdapter(SQL, false);
                // When EXTRATO has no 'C' or 'D' rows, the FROM clause yields no rows and Rows[0]
                // throws.
                return query.Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Selects ID, VALOR and NATUREZA for every credit and debit statement. Because ID is part
        /// of the row, DISTINCT only removes rows that repeat the same statement.
        /// </summary>
        private string MontaScriptTotalDoExtrato()
        {
            string SQL = "SELECT DISTINCT ID, VALOR AS VALOR, NATUREZA FROM " + Schema + ".EXTRATO WHERE NATUREZA = 'C' OR NATUREZA = 'D'";
            return SQL;
        }

        /// <summary>
        /// Counts counterparties that have a name but no CPF_CNPJ across the given cases. The count
        /// is taken client-side from the number of rows returned.
        /// </summary>
        public int GetQuantidadeDePessoasSemIdentificacaoNoCaso(List<CasoSimba> casosSimba)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // LTRIM with '0 ' strips leading zeros and spaces, so a name made only of zeros
                // and spaces is left out. Because CPF_CNPJ must be NULL, DISTINCT in effect counts
                // distinct names.
                string SQL = $@"SELECT DISTINCT OD.CPF_CNPJ_PESSOA AS PESSOA, OD.NOME_PESSOA FROM {Schema}.ORIGEM_DESTINO OD INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = OD.ID_ATENDIMENTO WHERE ATEND.ID_CASO IN ({string.Join(",", casosSimba.Select(x => x.IdCaso))}) AND LENGTH(LTRIM(OD.NOME_PESSOA, '0 ')) > 0 AND OD.CPF_CNPJ_PESSOA IS NULL";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0].Rows.Count;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns credit and debit totals per account number for accounts with MOVIMENTACAO_CONTA
        /// 1 in the given cases. Only statements on accounts held by a person who matches an
        /// INVESTIGADO row add to the totals.
        /// </summary>
        public DataTable GetVolumeDeTransacoesCreditoDebitoContas(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // EXTRATOX joins persons to INVESTIGADO on both numeric CPF_CNPJ and exact name.
                // Each statement is summed once for every matching combination of ORIGEM_DESTINO,
                // holder and INVESTIGADO rows, so one with two ORIGEM_DESTINO rows adds its VALOR
                // twice. CONTAS drives the output, so an account with no such statements shows 0
                // and 0. Accounts are keyed by numeric number, so two account ids that share a
                // number merge into one row.
                string SQL = $@"WITH EXTRATOX AS (SELECT CAST(CONTA.NUMERO AS INTEGER) AS CONTA, SUM(EXTRATO.VALOR) AS VALOR, EXTRATO.NATUREZA AS NATUREZA FROM {Schema}.EXTRATO EXTRATO INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXTRATO.ID_ATENDIMENTO INNER JOIN {Schema}.PESSOA P ON P.ID_ATENDIMENTO = ATEND.ID INNER JOIN {Schema}.TITULARIDADE TIT ON(TIT.ID_PESSOA = P.ID AND TIT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.ORIGEM_DESTINO OD ON EXTRATO.ID = OD.ID_EXTRATO AND EXTRATO.ID_ATENDIMENTO = OD.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA CONTA ON CONTA.ID = EXTRATO.ID_CONTA AND(CONTA.ID = TIT.ID_CONTA AND CONTA.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.INVESTIGADO INVEST ON(CAST(INVEST.CPF_CNPJ AS INTEGER) = CAST(P.CPF_CNPJ AS INTEGER) AND INVEST.NOME = P.NOME) WHERE ATEND.ID_CASO IN ({string.Join(',', casoSimba.Select(x => x.IdCaso))}) AND(EXTRATO.NATUREZA = 'C' OR EXTRATO.NATUREZA = 'D') AND CONTA.MOVIMENTACAO_CONTA = 1 GROUP BY CAST(CONTA.NUMERO AS INTEGER), EXTRATO.NATUREZA), CONTAS AS (SELECT CONTA.ID, CAST(CONTA.NUMERO AS INTEGER) AS NUMERO FROM {Schema}.CONTA CONTA INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = CONTA.ID_ATENDIMENTO WHERE ATEND.ID_CASO IN ({string.Join(',', casoSimba.Select(x => x.IdCaso))}) AND CONTA.MOVIMENTACAO_CONTA = 1) SELECT CASE WHEN CREDITO.VALOR IS NULL THEN 0 ELSE CREDITO.VALOR END AS CREDITO, CASE WHEN DEBITO.VALOR IS NULL THEN 0 ELSE DEBITO.VALOR END AS DEBITO,  CONTA.NUMERO  FROM CONTAS CONTA  LEFT JOIN EXTRATOX CREDITO ON CREDITO.CONTA = CONTA.NUMERO AND CREDITO.NATUREZA = 'C'  LEFT JOIN EXTRATOX DEBITO ON DEBITO.CONTA = CONTA.NUMERO AND DEBITO.NATUREZA = 'D'  GROUP BY CASE WHEN CREDITO.VALOR IS NULL THEN 0 ELSE CREDITO.VALOR END, CASE WHEN DEBITO.VALOR IS NULL THEN 0 ELSE DEBITO.VALOR END,  CONTA.NUMERO ";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns credit and debit totals for each investigated person, keyed by numeric CPF_CNPJ,
        /// along with name and PF/PJ type.
        /// </summary>
        public DataTable GetVolumeTransacoesCreditoDebitoInvestigados(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoSimba);
                // INVESTIGADOS lists matched holders of accounts with movement status 1 or 2.
                // EXTRATOX sums statements only for status 1, so a person whose accounts are all
                // status 2 appears with 0 and 0. The final GROUP BY drops the account column,
                // which gives one row for each distinct CPF, name and type.
                string SQL = $@"WITH EXTRATOX AS (SELECT CAST(P.CPF_CNPJ AS INTEGER) AS CPFCNPJ, P.NOME AS NOME, SUM(EXTRATO.VALOR) AS VALOR, EXTRATO.NATUREZA AS NATUREZA FROM {Schema}.EXTRATO EXTRATO INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXTRATO.ID_ATENDIMENTO INNER JOIN {Schema}.PESSOA P ON P.ID_ATENDIMENTO = ATEND.ID INNER JOIN {Schema}.TITULARIDADE TIT ON(TIT.ID_PESSOA = P.ID AND TIT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.ORIGEM_DESTINO OD ON EXTRATO.ID = OD.ID_EXTRATO AND EXTRATO.ID_ATENDIMENTO = OD.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA CONTA ON CONTA.ID = EXTRATO.ID_CONTA AND(CONTA.ID = TIT.ID_CONTA AND CONTA.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.INVESTIGADO INVEST ON(CAST(INVEST.CPF_CNPJ AS INTEGER) = CAST(P.CPF_CNPJ AS INTEGER) AND INVEST.NOME = P.NOME) WHERE ATEND.ID_CASO IN ({string.Join(',', casoSimba.Select(x => x.IdCaso))}) AND(EXTRATO.NATUREZA = 'C' OR EXTRATO.NATUREZA = 'D') AND CONTA.MOVIMENTACAO_CONTA = 1 GROUP BY P.NOME, EXTRATO.NATUREZA, CAST(P.CPF_CNPJ AS INTEGER)), INVESTIGADOS AS (SELECT DISTINCT CAST(P.CPF_CNPJ AS INTEGER) AS PESSOAS, P.NOME, CASE WHEN P.TIPO = '1' THEN 'PF' WHEN P.TIPO = '2' THEN 'PJ' END AS TIPO, CAST(CONT.NUMERO AS INTEGER) AS CONTA FROM {Schema}.PESSOA P INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = P.ID_ATENDIMENTO INNER JOIN {Schema}.TITULARIDADE TIT ON(TIT.ID_PESSOA = P.ID AND TIT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.CONTA CONT ON(CONT.ID = TIT.ID_CONTA AND CONT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.INVESTIGADO INVEST ON(CAST(INVEST.CPF_CNPJ AS INTEGER) = CAST(P.CPF_CNPJ AS INTEGER) AND INVEST.NOME = P.NOME) WHERE ATEND.ID_CASO IN ({string.Join(',', casoSimba.Select(x => x.IdCaso))}) AND(CONT.MOVIMENTACAO_CONTA = 1 OR CONT.MOVIMENTACAO_CONTA = 2)) SELECT CASE WHEN CREDITO.VALOR IS NULL THEN 0 ELSE CREDITO.VALOR END AS CREDITO, CASE WHEN DEBITO.VALOR IS NULL THEN 0 ELSE DEBITO.VALOR END AS DEBITO, INVESTIGADO.PESSOAS AS CPF_CNPJ, INVESTIGADO.NOME AS NOME, INVESTIGADO.TIPO AS TIPO FROM INVESTIGADOS INVESTIGADO LEFT JOIN EXTRATOX CREDITO ON CREDITO.CPFCNPJ = INVESTIGADO.PESSOAS AND CREDITO.NATUREZA = 'C' LEFT JOIN EXTRATOX DEBITO ON DEBITO.CPFCNPJ = INVESTIGADO.PESSOAS AND DEBITO.NATUREZA = 'D' GROUP BY CASE WHEN CREDITO.VALOR IS NULL THEN 0 ELSE CREDITO.VALOR END, CASE WHEN DEBITO.VALOR IS NULL THEN 0 ELSE DEBITO.VALOR END, INVESTIGADO.PESSOAS, INVESTIGADO.NOME, INVESTIGADO.TIPO ";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the export rows for one case. Each row pairs a statement with its counterparty
        /// and with the account's titular holder, and NUMERO_CASO is built as
        /// NOME_COMPUTADOR-NUMERO-DV_CASO, so 'PC1', 15 and 3 give 'PC1-15-3'.
        /// </summary>
        public DataTable GetExtratoComOrigemDestinoParaExportar(int idCaso, List<long> idContasFilhas, bool filtrarOrigemDestinoNulos, bool enviarTodasAsContasDoCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoSimba);
                // The join on TIT.TIPO = 'T' keeps only titular holders, and an account with two
                // titular rows repeats each of its statements. VALOR_TRANSACAO is VALOR_OPERACAO
                // divided by 100.
                string SQL = $@"SELECT CA.NOME_COMPUTADOR || '-' || CA.NUMERO || '-' || CA.DV_CASO AS NUMERO_CASO, ATEND.NUMERO_BANCO AS NUMERO_BANCO, ATEND.NOME_BANCO AS NOME_BANCO, AG.NUMERO AS NUMERO_AGENCIA, CONT.ID AS ID_CONTA, CONT.NUMERO AS NUMERO_CONTA, CONT.TIPO AS TIPO, P.NOME AS NOME_TITULAR, EXT.DESCRICAO AS DESCRICAO_LANCAMENTO,EXT.DATA AS DATA_LANCAMENTO, EXT.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, OD.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO_TRANSACAO, OD.VALOR_OPERACAO/100 AS VALOR_TRANSACAO, EXT.NATUREZA AS NATUREZA_LANCAMENTO, CAST(OD.CPF_CNPJ_PESSOA AS INTEGER) AS CPF_CNPJ_OD, OD.NOME_PESSOA AS NOME_PESSOA_OD, OD.NUMERO_BANCO AS NUMERO_BANCO_OD, OD.NUMERO_AGENCIA AS NUMERO_AGENCIA_OD, OD.NUMERO_CONTA AS NUMERO_CONTA_OD, OD.OBSERVACAO AS OBSERVACAO, OD.NOME_ENDOSSANTE_CHEQUE AS NOME_ENDOSSANTE_CHEQUE, OD.DOC_ENDOSSANTE_CHEQUE AS DOC_ENDOSSANTE_CHEQUE FROM {Schema}.EXTRATO EXT INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXT.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA CONT ON CONT.ID = EXT.ID_CONTA INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CONT.ID_AGENCIA INNER JOIN {Schema}.ORIGEM_DESTINO OD ON (OD.ID_EXTRATO = EXT.ID AND OD.ID_ATENDIMENTO = EXT.ID_ATENDIMENTO) INNER JOIN {Schema}.TITULARIDADE TIT ON (TIT.ID_CONTA = CONT.ID AND TIT.TIPO = 'T') INNER JOIN {Schema}.PESSOA P ON P.ID = TIT.ID_PESSOA INNER JOIN {Schema}.CASO CA ON CA.ID = ATEND.ID_CASO WHERE ATEND.ID_CASO = {idCaso}";

                // When every account of the case is requested, idContasFilhas is not read at all.
                // Otherwise the list must hold at least one id for the IN clause to have members.
                if (enviarTodasAsContasDoCaso == false)
                {
                    SQL += $@" AND EXT.ID_CONTA IN ({string.Join(",", idContasFilhas)})";
                }

                // Keeps a counterparty only if it can be identified: it has a non-blank name, or a
                // non-blank CPF_CNPJ, or all three of bank, agency and account. A counterparty
                // with only bank and agency is dropped.
                if (filtrarOrigemDestinoNulos)
                {
                    SQL += $@" AND (LENGTH(LTRIM(OD.NOME_PESSOA, '0 ')) > 0 OR LENGTH(LTRIM(OD.CPF_CNPJ_PESSOA, '0 ')) > 0 OR (LENGTH(LTRIM(OD.NUMERO_BANCO, '0 ')) > 0 AND LENGTH(LTRIM(OD.NUMERO_AGENCIA, '0 ')) > 0 AND LENGTH(LTRIM(OD.NUMERO_CONTA, '0 ')) > 0)) ";
                }

                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns statement lines for the listed accounts of one case, with entry type, account,
        /// agency and bank details. The INNER JOIN on TIPO_LANCAMENTO drops lines whose code has no
        /// TIPO_LANCAMENTO row.
        /// </summary>
        public DataTable GetExtrato(List<long> idContas, int idCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // VALOR_SALDO is divided by 100 but VALOR is not. Account type 3 is labelled
                // 'INVESTIMENTOS', with a final S, unlike the 'INVESTIMENTO' label in
                // GetDadosContas.
                string SQL = $@"SELECT EXT.ID, EXT.ID_CONTA, EXT.ID_ATENDIMENTO, EXT.NATUREZA, EXT.DATA AS DATA, EXT.DESCRICAO AS DESCRICAO, EXT.VALOR AS VALOR, EXT.LOCAL_TRANSACAO AS LOCAL_TRANSACAO, EXT.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, EXT.VALOR_SALDO/100 AS VALOR_SALDO, EXT.NATUREZA_SALDO AS NATUREZA_SALDO, EXT.LINHA_ARQUIVO, EXT.ID_EXTRATO_ARQ, TL.DESCRICAO AS TIPO_LANCAMENTO, CAST(C.NUMERO AS INTEGER) AS NUMERO_CONTA, C.DATA_ABERTURA AS DATA_ABERTURA, C.DATA_ENCERRAMENTO AS DATA_ENCERRAMENTO, CASE WHEN C.TIPO = 1 THEN 'CONTA CORRENTE' WHEN C.TIPO = 2 THEN 'POUPANÇA' WHEN C.TIPO = 3 THEN 'INVESTIMENTOS' ELSE 'OUTROS' END AS TIPO_CONTA, AG.NUMERO AS NUMERO_AGENCIA, AG.NOME AS NOME_AGENCIA, ATEND.NUMERO_BANCO, ATEND.NOME_BANCO FROM {Schema}.EXTRATO EXT INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXT.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA C ON EXT.ID_CONTA = C.ID INNER JOIN {Schema}.AGENCIA AG ON AG.ID = C.ID_AGENCIA INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = EXT.TIPO_LANCAMENTO WHERE ATEND.ID_CASO = {idCaso} AND EXT.ID_CONTA IN ({string.Join(',', idContas)})";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns credit and debit lines of several cases, one row per ORIGEM_DESTINO row, with
        /// the counterparty's details.
        /// </summary>
        public DataTable GetExtrato(List<int> idsCaso)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // REGEXP_REPLACE with '\D' removes every non-digit before the CAST, so '12.345-6'
                // becomes 123456. The verbatim string passes the backslash through unchanged.
                string SQL = $@"SELECT A.ID, A.VALOR AS VALOR, A.DATA AS DATA, A.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, CO.NUMERO CASO, CO.ID AS id_CASO, CO.ID AS ID_CONTA, CO.NUMERO AS NUMERO_CONTA, B.ID AS ID_ATENDIMENTO, A.NATUREZA NATUREZA, A.DESCRICAO DESCRICAO, TL.DESCRICAO AS TIPO_LANCAMENTO, OD.NUMERO_BANCO AS NUMERO_BANCO_OD, OD.NUMERO_AGENCIA AS NUMERO_AGENCIA_OD, CAST(REGEXP_REPLACE(OD.NUMERO_CONTA, '\D') AS INTEGER) AS NUMERO_CONTA_OD, OD.TIPO_PESSOA AS TIPO_PESSOA_OD, CAST(REGEXP_REPLACE(OD.CPF_CNPJ_PESSOA, '\D') AS INTEGER) AS CPF_CNPJ, OD.NOME_PESSOA AS NOME FROM {Schema}.EXTRATO A INNER JOIN {Schema}.ATENDIMENTO B ON B.ID = A.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA CO ON A.ID_CONTA = CO.ID INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CO.ID_AGENCIA INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = A.TIPO_LANCAMENTO INNER JOIN {Schema}.ORIGEM_DESTINO OD ON A.ID = OD.ID_EXTRATO AND A.ID_ATENDIMENTO = OD.ID_ATENDIMENTO WHERE(A.NATUREZA = 'C' OR A.NATUREZA = 'D') AND B.ID_CASO IN ({string.Join(',', idsCaso)}) ";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works like GetExtrato(idContas, idCaso) but across several cases. Here VALOR_SALDO is
        /// returned undivided and the entry-type description is named DESC_TIPO_LANC.
        /// </summary>
        public DataTable GetExtratoContas(List<long> idContas, List<int> idsCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoSimba);
                string SQL = $@"SELECT EXT.ID, EXT.ID_CONTA, EXT.ID_ATENDIMENTO, EXT.NATUREZA, EXT.DATA AS DATA, EXT.DESCRICAO AS DESCRICAO, EXT.VALOR AS VALOR, EXT.LOCAL_TRANSACAO AS LOCAL_TRANSACAO, EXT.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, EXT.VALOR_SALDO AS VALOR_SALDO, EXT.NATUREZA_SALDO AS NATUREZA_SALDO, EXT.LINHA_ARQUIVO, EXT.ID_EXTRATO_ARQ, TL.DESCRICAO AS DESC_TIPO_LANC, CAST(C.NUMERO AS INTEGER) AS NUMERO_CONTA, C.DATA_ABERTURA AS DATA_ABERTURA, C.DATA_ENCERRAMENTO AS DATA_ENCERRAMENTO, CASE WHEN C.TIPO = 1 THEN 'CONTA CORRENTE' WHEN C.TIPO = 2 THEN 'POUPANÇA' WHEN C.TIPO = 3 THEN 'INVESTIMENTOS' ELSE 'OUTROS' END AS TIPO_CONTA, AG.NUMERO AS NUMERO_AGENCIA, AG.NOME AS NOME_AGENCIA, ATEND.NUMERO_BANCO, ATEND.NOME_BANCO FROM {Schema}.EXTRATO EXT INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXT.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA C ON EXT.ID_CONTA = C.ID INNER JOIN {Schema}.AGENCIA AG ON AG.ID = C.ID_AGENCIA INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = EXT.TIPO_LANCAMENTO WHERE ATEND.ID_CASO IN ({string.Join(',', idsCaso)}) AND EXT.ID_CONTA IN ({string.Join(',', idContas)})";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the lines of the listed accounts in one case, restricted to the given
        /// TIPO_LANCAMENTO codes, with counterparty columns cleaned down to digits. All three lists
        /// must be non-empty for their IN clauses to have members.
        /// </summary>
        public DataTable GetExtratoComOrigemDestino(List<long> idContasFilhas, int idCaso, List<long> codigosTipoLancamento, bool filtrarOrigemDestinoNulos)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoSimba);
                string SQL = $@"SELECT EXT.ID AS ID, EXT.ID_CONTA AS ID_CONTA, EXT.ID_ATENDIMENTO AS ID_ATENDIMENTO, EXT.NATUREZA AS NATUREZA, EXT.DATA AS DATA, EXT.DESCRICAO AS DESCRICAO, EXT.VALOR AS VALOR, EXT.LOCAL_TRANSACAO AS LOCAL_TRANSACAO, EXT.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, EXT.VALOR_SALDO/100 AS VALOR_SALDO, EXT.NATUREZA_SALDO AS NATUREZA_SALDO, EXT.TIPO_LANCAMENTO AS TIPO_LANCAMENTO, EXT.LINHA_ARQUIVO AS LINHA_ARQUIVO, EXT.ID_EXTRATO_ARQ AS ID_EXTRATO_ARQ, TL.DESCRICAO AS DESC_TIPO_LANC, CAST(REGEXP_REPLACE(C.NUMERO, '\D') AS INTEGER) AS NUMERO_CONTA, C.DATA_ABERTURA AS DATA_ABERTURA, C.DATA_ENCERRAMENTO AS DATA_ENCERRAMENTO,CASE WHEN C.TIPO = 1 THEN 'CONTA CORRENTE' WHEN C.TIPO = 2 THEN 'POUPANÇA' WHEN C.TIPO = 3 THEN 'INVESTIMENTO' ELSE 'OUTROS' END AS TIPO_CONTA, AG.NUMERO AS NUMERO_AGENCIA,AG.NOME AS NOME_AGENCIA, ATEND.NUMERO_BANCO AS NUMERO_BANCO, ATEND.NOME_BANCO AS NOME_BANCO, OD.NUMERO_BANCO AS NUMERO_BANCO_OD, OD.NUMERO_AGENCIA AS NUMERO_AGENCIA_OD, CAST(REGEXP_REPLACE(OD.NUMERO_CONTA, '\D') AS INTEGER) AS NUMERO_CONTA_OD, OD.TIPO_PESSOA AS TIPO_PESSOA_OD, CAST(REGEXP_REPLACE(OD.CPF_CNPJ_PESSOA, '\D') AS INTEGER) AS CPF_CNPJ, OD.NOME_PESSOA AS NOME FROM {Schema}.EXTRATO EXT INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXT.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA C ON EXT.ID_CONTA = C.ID INNER JOIN {Schema}.AGENCIA AG ON AG.ID = C.ID_AGENCIA INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON EXT.TIPO_LANCAMENTO = TL.CODIGO INNER JOIN {Schema}.ORIGEM_DESTINO OD ON EXT.ID = OD.ID_EXTRATO AND EXT.ID_ATENDIMENTO = OD.ID_ATENDIMENTO WHERE ATEND.ID_CASO = {idCaso} AND EXT.ID_CONTA IN ({string.Join(',', idContasFilhas)}) AND TL.CODIGO IN ({string.Join(',', codigosTipoLancamento)})";
                // The appended text begins with AND and no space, and it follows the closing
                // parenthesis of the codes list. The identifiable-counterparty test is the same as
                // the one in GetExtratoComOrigemDestinoParaExportar.
                if (filtrarOrigemDestinoNulos)
                {
                    SQL += "AND (LENGTH(LTRIM(OD.NOME_PESSOA, '0 ')) > 0 OR LENGTH(LTRIM(OD.CPF_CNPJ_PESSOA, '0 ')) > 0 OR (LENGTH(LTRIM(OD.NUMERO_BANCO, '0 ')) > 0 AND LENGTH(LTRIM(OD.NUMERO_AGENCIA, '0 ')) > 0 AND LENGTH(LTRIM(OD.NUMERO_CONTA, '0 ')) > 0)) ";
                }
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns distinct credit and debit lines that have an identifiable counterparty, for the
        /// listed accounts and cases.
        /// </summary>
        public DataTable GetExtratoComOrigemDestino(List<int> idsCasos, List<long> idContasFilhas)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // This version always applies the identifiable-counterparty test; there is no flag
                // to turn it off. DISTINCT removes repeated rows that arise when one statement has
                // several counterparty rows with the same person data.
                string SQL = $@"SELECT DISTINCT A.ID, A.VALOR VALOR, " +
                    $@"C.ID_CASO AS ID_CASO, " +
                    $@"A.NATUREZA NATUREZA, " +
                    $@"CONT.ID ID_CONTA, " +
                    $@"CAST(CONT.NUMERO AS INTEGER) CONTA, " +
                    $@"B.CPF_CNPJ_PESSOA, " +
                    $@"B.NOME_PESSOA, " +
                    $@"A.DESCRICAO, " +
                    $@"TL.DESCRICAO TIPO_TRANSACAO " +
                    $@"FROM {Schema}.EXTRATO A " +
                    $@"INNER JOIN {Schema}.ORIGEM_DESTINO B ON (B.ID_EXTRATO = A.ID AND B.ID_ATENDIMENTO = A.ID_ATENDIMENTO) " +
                    $@"INNER JOIN {Schema}.CONTA CONT ON CONT.ID = A.ID_CONTA " +
                    $@"INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CONT.ID_AGENCIA " +
                    $@"INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID " +
                    $@"INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = A.TIPO_LANCAMENTO " +
                    $@"INNER JOIN {Schema}.CASO D ON D.ID = C.ID_CASO " +
                    $@"WHERE (A.NATUREZA = 'C' " +
                    $@"OR A.NATUREZA = 'D') " +
                    $@"AND (LENGTH(LTRIM(B.CPF_CNPJ_PESSOA, '0 ')) > 0 " +
                    $@"OR LENGTH(LTRIM(B.NOME_PESSOA, '0 ')) > 0 " +
                    $@"OR (LENGTH(LTRIM(B.NUMERO_BANCO, '0 ')) > 0 " +
                    $@"AND LENGTH(LTRIM(B.NUMERO_AGENCIA, '0 ')) > 0 " +
                    $@"AND LENGTH(LTRIM(B.NUMERO_CONTA, '0 ')) > 0)) " +

                    $@"AND A.ID_CONTA IN ({string.Join(',', idContasFilhas)})" +
                    $@"AND C.ID_CASO IN ({string.Join(',', idsCasos)})";

                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns credit and debit lines whose counterparty matches an INVESTIGADO row, for the
        /// given cases.
        /// </summary>
        public DataTable GetExtratoComOrigemDestinoInvestigados(List<int> idsCasos)
        {
            try
            {
                DBHelper helper = new(ConexaoSimba);
                // The INVESTIGADO join compares CPF_CNPJ and name after LTRIM of zeros and spaces,
                // so '00123' matches '123'. A row is kept only when both the CPF_CNPJ and the name
                // match.
                string SQL = $@"SELECT DISTINCT A.ID, " +
                    $@"A.VALOR VALOR, " +
                    $@"C.ID_CASO AS ID_CASO, " +
                    $@"A.NATUREZA NATUREZA, " +
                    $@"CONT.ID ID_CONTA, " +
                    $@"CAST(CONT.NUMERO AS INTEGER) CONTA, " +
                    $@"CASE WHEN B.CPF_CNPJ_PESSOA IS NULL THEN '0' " +
                    $@"ELSE B.CPF_CNPJ_PESSOA END AS CPF_CNPJ_PESSOA, " +
                    $@"B.NOME_PESSOA, " +
                    $@"A.DESCRICAO, " +
                    $@"TL.DESCRICAO TIPO_TRANSACAO " +
                    $@"FROM {Schema}.EXTRATO A " +
                    $@"INNER JOIN {Schema}.ORIGEM_DESTINO B ON (B.ID_EXTRATO = A.ID AND B.ID_ATENDIMENTO = A.ID_ATENDIMENTO) " +
                    $@"INNER JOIN {Schema}.CONTA CONT ON CONT.ID = A.ID_CONTA " +
                    $@"INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CONT.ID_AGENCIA " +
                    $@"INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID " +
                    $@"INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = A.TIPO_LANCAMENTO " +
                    $@"INNER JOIN {Schema}.CASO D ON D.ID = C.ID_CASO " +
                    $@"INNER JOIN {Schema}.INVESTIGADO INVEST ON (LTRIM(INVEST.CPF_CNPJ, '0 ') = LTRIM(B.CPF_CNPJ_PESSOA, '0 ') AND LTRIM(INVEST.NOME, '0 ') = LTRIM(B.NOME_PESSOA, '0 ')) " +
                    $@"WHERE (A.NATUREZA = 'C' OR A.NATUREZA = 'D') AND " +
                    $@"(LENGTH(LTRIM(B.CPF_CNPJ_PESSOA, '0 ')) > 0 OR " +
                    $@"LENGTH(LTRIM(B.NOME_PESSOA, '0 ')) > 0 OR " +
                    $@"(LENGTH(LTRIM(B.NUMERO_BANCO, '0 ')) > 0 AND " +
                    $@"LENGTH(LTRIM(B.NUMERO_AGENCIA, '0 ')) > 0 AND " +
                    $@"LENGTH(LTRIM(B.NUMERO_CONTA, '0 ')) > 0)) AND " +
                    $@"C.ID_CASO IN ({string.Join(',', idsCasos)})";

                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one summary row for the given cases, built on the caller's connection.
        /// </summary>
        public DataRow GetTransacoesOrigemDestinoDoCaso(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                // Unlike most queries here, ORIGEM_DESTINO is joined on ID_EXTRATO alone, without
                // also matching ID_ATENDIMENTO.
                DBHelper helper = new(conexao);
                // EXTRATO counts joined rows, so a statement with two ORIGEM_DESTINO rows counts
                // twice. ORIGEM_DESTINO_IDENTIFICADOS counts distinct identifiable counterparty
                // rows. The counts cover all the given cases together in one row, which holds 0
                // when none of the cases has an identified transaction.
                string SQL = $@"SELECT COUNT(A.ID) EXTRATO, COUNT(DISTINCT B.ID) ORIGEM_DESTINO_IDENTIFICADOS FROM {Schema}.EXTRATO A INNER JOIN {Schema}.ORIGEM_DESTINO B ON B.ID_EXTRATO = A.ID INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID INNER JOIN {Schema}.CASO D ON D.ID = C.ID_CASO WHERE D.ID IN ({string.Join(",", casoSimba.Select(x => x.IdCaso))}) AND (A.NATUREZA = 'D' OR A.NATUREZA = 'C') AND (LENGTH(LTRIM(B.NOME_PESSOA, '0 ')) > 0 OR LENGTH(LTRIM(B.CPF_CNPJ_PESSOA, '0 ')) > 0 OR (LENGTH(LTRIM(B.NUMERO_BANCO, '0 ')) > 0 AND LENGTH(LTRIM(B.NUMERO_AGENCIA, '0 ')) > 0 AND LENGTH(LTRIM(B.NUMERO_CONTA, '0 ')) > 0))";

                var query = helper.DataAdapter(SQL, true);
                if (query.Tables[0].Rows.Count != 0)
                    return query.Tables[0].Rows[0];
                else
                    return null;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the conexao parameter for its DBHelper.
        /// </summary>
        public DataRow GetTotalOrigemDestinoNoCaso(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                DBHelper helper = new(conexao);
                // Same count as GetTransacoesOrigemDestinoDoCaso without the identifiability
                // filter: one row for all the given cases, with 0 when none of them has a 'C' or
                // 'D' statement with an ORIGEM_DESTINO row.
                string SQL = $"SELECT COUNT(A.ID) EXTRATO, COUNT(DISTINCT B.ID) ORIGEM_DESTINO FROM {Schema}.EXTRATO A INNER JOIN {Schema}.ORIGEM_DESTINO B ON B.ID_EXTRATO = A.ID INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID INNER JOIN {Schema}.CASO D ON D.ID = C.ID_CASO WHERE D.ID IN ({string.Join(",", casoSimba.Select(x => x.IdCaso))}) AND(A.NATUREZA = 'D' OR A.NATUREZA = 'C')";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts distinct counterparty rows that match each investigated holder, per nature.
        /// Holders are flagged by TITULARIDADE.PESSOA_INVESTIGADA = 1, not through the INVESTIGADO
        /// table.
        /// </summary>
        public DataTable GetOrigemDestinoInvestigados(List<CasoSimba> casoSimba, Conexao conexao)
        { // radicalmente = OR o certo seria And, porém podermos pegar pessoas pelo nome e não apenas pelo cpf
            try
            {
                DBHelper helper = new(conexao);
                // ORIGEM_DESTINO is linked to the person only through CPF_CNPJ or name, with no
                // condition on its atendimento, so matching statements count no matter which
                // atendimento they belong to. Grouping is by numeric CPF, name, nature and type,
                // so a person yields up to one 'C' row and one 'D' row.
                string SQL = $@"SELECT COUNT(DISTINCT D.ID) ORIGEM_DESTINO_IDENTIFICADOS, B.NATUREZA NATUREZA, CAST(A.CPF_CNPJ AS INTEGER) AS PESSOA, A.NOME AS NOME, CASE WHEN A.TIPO = '1' THEN 'PF' WHEN A.TIPO = '2' THEN 'PJ' END AS TIPO FROM {Schema}.PESSOA A INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID INNER JOIN {Schema}.ORIGEM_DESTINO D ON (D.CPF_CNPJ_PESSOA = A.CPF_CNPJ OR D.NOME_PESSOA = A.NOME) INNER JOIN {Schema}.EXTRATO B ON B.ID = D.ID_EXTRATO INNER JOIN {Schema}.TITULARIDADE E ON A.ID = E.ID_PESSOA INNER JOIN {Schema}.CASO F ON F.ID = C.ID_CASO WHERE F.ID IN ({string.Join(",", casoSimba.Select(x => x.IdCaso))}) AND(B.NATUREZA = 'D' OR B.NATUREZA = 'C') AND E.PESSOA_INVESTIGADA = 1 GROUP BY CAST (A.CPF_CNPJ AS INTEGER), A.NOME, B.NATUREZA, A.TIPO ORDER BY CAST (A.CPF_CNPJ AS INTEGER)";
                var query = helper.DataAdapter(SQL, true);
                return query.Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the case grid: one row per case number with a person count, credit and debit
        /// volumes, and identified-counterparty volumes split by nature.
        /// </summary>
        public DataTable GetCasosSimbaDataGrid()
        {
            try
            {
                DBHelper dBHelper = new DBHelper(ConexaoSimba);
                string investigadosPorCaso = MontaScriptInvestigadosPorCaso();
                string extratoPorCaso = MontaScriptExtratoPorCaso();
                string origemDestinoPorCaso = MontaScriptOrigemDestinoPorCaso();

                // INVESTIGADOS drives the query, so a case that has no holders of status 1 or 2
                // accounts does not appear. All three CTEs expose CASO as the case NUMERO, which
                // is the join key. Missing volumes stay NULL. DESTINO reads the 'C' totals and
                // ORIGEM reads the 'D' totals.
                string SQL = $"WITH EXTRATOX AS ({extratoPorCaso}), ORIGEMDESTINO AS ({origemDestinoPorCaso}), INVESTIGADOS AS ({investigadosPorCaso}) " +
                $"SELECT INVEST.CASO, INVEST.PESSOAS, EXT1.VOLUME AS CREDITO, EXT2.VOLUME AS DEBITO, OD.EXTRATO AS DESTINO, OD1.EXTRATO AS ORIGEM " +
                $"FROM INVESTIGADOS INVEST " +
                $"LEFT JOIN EXTRATOX EXT1 ON EXT1.CASO = INVEST.CASO AND EXT1.NATUREZA = 'C' " +
                $"LEFT JOIN EXTRATOX EXT2 ON EXT2.CASO = INVEST.CASO AND EXT2.NATUREZA = 'D' " +
                $"LEFT JOIN ORIGEMDESTINO OD ON OD.CASO = INVEST.CASO AND OD.NATUREZA = 'C' " +
                $"LEFT JOIN ORIGEMDESTINO OD1 ON OD1.CASO = INVEST.CASO AND OD1.NATUREZA = 'D' " +
                $"GROUP BY INVEST.CASO, INVEST.PESSOAS, EXT1.VOLUME, EXT2.VOLUME, OD.EXTRATO, OD1.EXTRATO ORDER BY INVEST.CASO";

                return dBHelper.DataAdapter(SQL, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sums VALOR per case and nature, counting only lines with an identifiable counterparty. A
        /// line with two such counterparty rows adds its value twice. The aliases EXTRATO, CASO and
        /// NATUREZA are the names the grid query reads.
        /// </summary>
        private string MontaScriptOrigemDestinoPorCaso()
        {
            string SQL = $@"SELECT SUM(A.VALOR) EXTRATO, D.NUMERO CASO, C.ID_CASO AS id_CASO, A.NATUREZA NATUREZA FROM {Schema}.EXTRATO A INNER JOIN {Schema}.ORIGEM_DESTINO B ON (B.ID_EXTRATO = A.ID AND B.ID_ATENDIMENTO = A.ID_ATENDIMENTO) INNER JOIN {Schema}.CONTA CONT ON CONT.ID = A.ID_CONTA INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CONT.ID_AGENCIA INNER JOIN {Schema}.ATENDIMENTO C ON A.ID_ATENDIMENTO = C.ID INNER JOIN {Schema}.TIPO_LANCAMENTO TL ON TL.CODIGO = A.TIPO_LANCAMENTO INNER JOIN {Schema}.CASO D ON D.ID = C.ID_CASO WHERE (A.NATUREZA = 'C' OR A.NATUREZA = 'D') AND (LENGTH(LTRIM(B.CPF_CNPJ_PESSOA, '0 ')) > 0 OR LENGTH(LTRIM(B.NOME_PESSOA, '0 ')) > 0 OR (LENGTH(LTRIM(B.NUMERO_BANCO, '0 ')) > 0 AND LENGTH(LTRIM(B.NUMERO_AGENCIA, '0 ')) > 0 AND LENGTH(LTRIM(B.NUMERO_CONTA, '0 ')) > 0)) GROUP BY C.ID_CASO, D.NUMERO, A.NATUREZA ORDER BY C.ID_CASO ";
            return SQL;
        }

        /// <summary>
        /// Counts distinct numeric CPF_CNPJ values of every holder of status 1 or 2 accounts per
        /// case number. The INVESTIGADO table is not involved.
        /// </summary>
        private string MontaScriptInvestigadosPorCaso()
        {
            string SQL = $@"SELECT COUNT(DISTINCT CAST(P.CPF_CNPJ AS INTEGER)) AS PESSOAS, CASO.NUMERO AS CASO FROM {Schema}.PESSOA P INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = P.ID_ATENDIMENTO INNER JOIN {Schema}.TITULARIDADE TIT ON (TIT.ID_PESSOA = P.ID AND TIT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.CONTA CONT ON (CONT.ID = TIT.ID_CONTA AND CONT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.CASO CASO ON CASO.ID = ATEND.ID_CASO WHERE (CONT.MOVIMENTACAO_CONTA = 1 OR CONT.MOVIMENTACAO_CONTA = 2) GROUP BY CASO.NUMERO ORDER BY CASO.NUMERO";
            return SQL;
        }

        /// <summary>
        /// Sums VALOR per case and nature. The INNER JOIN on ORIGEM_DESTINO leaves out lines that
        /// have no counterparty row and repeats lines that have several.
        /// </summary>
        private string MontaScriptExtratoPorCaso()
        {
            string SQL = $@"SELECT SUM(A.VALOR) VOLUME, C.NUMERO CASO, C.ID AS id_CASO, A.NATUREZA NATUREZA FROM {Schema}.EXTRATO A INNER JOIN {Schema}.ATENDIMENTO B ON A.ID_ATENDIMENTO = B.ID INNER JOIN {Schema}.CONTA CO ON A.ID_CONTA = CO.ID INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CO.ID_AGENCIA INNER JOIN {Schema}.CASO C ON C.ID = B.ID_CASO INNER JOIN {Schema}.ORIGEM_DESTINO OD ON A.ID = OD.ID_EXTRATO AND A.ID_ATENDIMENTO = OD.ID_ATENDIMENTO WHERE(A.NATUREZA = 'C' OR A.NATUREZA = 'D')GROUP BY C.ID, C.NUMERO, A.NATUREZA ORDER BY C.ID";
            return SQL;
        }

        /// <summary>
        /// Returns one row with person counts for the selected cases, always on the caller's
        /// helper.
        /// </summary>
        public DataRow GetResumoDeAlvosDosCasosSelecionados(DBHelper helper, List<CasoSimba> casosSelecionados)
        {
            try
            {
                // PP holds the investigated CPF, or NULL when no INVESTIGADO row matches on both
                // numeric CPF and name. For example, ENVOLVIDOS (111,1,111), (222,2,NULL) and
                // (333,2,333) give TOTAL 3, FISICA_INVEST 1, JURIDICA_INVEST 1 and
                // JURIDICA_NAO_INVESTIGADAS 1. FISICA_INVEST and JURIDICA_INVEST count joined rows
                // without DISTINCT.
                string SQL = $@"WITH ENVOLVIDOS AS (SELECT DISTINCT CAST(P.CPF_CNPJ AS INTEGER) AS PESSOAS, P.TIPO, CAST(INVEST.CPF_CNPJ AS INTEGER) AS PP FROM {Schema}.PESSOA P INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = P.ID_ATENDIMENTO INNER JOIN {Schema}.TITULARIDADE TIT ON(TIT.ID_PESSOA = P.ID AND TIT.ID_ATENDIMENTO = ATEND.ID) INNER JOIN {Schema}.CONTA CONT ON(CONT.ID = TIT.ID_CONTA AND CONT.ID_ATENDIMENTO = ATEND.ID) LEFT JOIN {Schema}.INVESTIGADO INVEST ON(CAST(INVEST.CPF_CNPJ AS INTEGER) = CAST(P.CPF_CNPJ AS INTEGER) AND INVEST.NOME = P.NOME) WHERE ATEND.ID_CASO IN ({String.Join(',', casosSelecionados.Select(x => x.IdCaso))}) AND(CONT.MOVIMENTACAO_CONTA = 1 OR CONT.MOVIMENTACAO_CONTA = 2)) SELECT COUNT(DISTINCT PESSOA.PESSOAS) TOTAL,  COUNT(FISICA.PP) FISICA_INVEST,  COUNT(JURIDICA.PP) JURIDICA_INVEST,  COUNT(DISTINCT NAOJURIDICA.PESSOAS) AS JURIDICA_NAO_INVESTIGADAS FROM ENVOLVIDOS PESSOA LEFT JOIN ENVOLVIDOS FISICA ON FISICA.PESSOAS = PESSOA.PESSOAS AND FISICA.TIPO = 1 AND PESSOA.PP IS NOT NULL LEFT JOIN ENVOLVIDOS JURIDICA ON JURIDICA.PESSOAS = PESSOA.PESSOAS AND JURIDICA.TIPO = 2 AND PESSOA.PP IS NOT NULL LEFT JOIN ENVOLVIDOS NAOJURIDICA ON NAOJURIDICA.PESSOAS = PESSOA.PESSOAS AND NAOJURIDICA.TIPO = 2 AND PESSOA.PP IS NULL";
                var query = helper.DataAdapter(SQL, false);
                return query.Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one row that counts the accounts of the selected cases by type, with and without
        /// movement, together with distinct agency numbers and bank numbers.
        /// </summary>
        public DataRow GetResumoDeContasDosCasosSelecionados(DBHelper helper, List<CasoSimba> casosSelecionados)
        {
            try
            {
                // Counts are distinct by account NUMERO, so the same number in two banks counts
                // once. Only TIPO 4 counts as OUTROS. For example, accounts 100 (type 1, status
                // 1), 200 (type 1, status 2) and 300 (type 2, status 1) give CORRENTE 2,
                // CORRENTE_MOV 1, POUPANCA 1 and POUPANCA_MOV 1.
                string SQL = $@"WITH CONTAS AS (SELECT DISTINCT CAST(A.ID AS INTEGER) CONTA, A.NUMERO, A.TIPO, A.MOVIMENTACAO_CONTA, AG.NUMERO AGENCIA, AG.ID ID_AGENCIA, B.NUMERO_BANCO FROM {Schema}.CONTA A INNER JOIN {Schema}.ATENDIMENTO B ON B.ID = A.ID_ATENDIMENTO INNER JOIN {Schema}.AGENCIA AG ON AG.ID = A.ID_AGENCIA AND AG.ID_ATENDIMENTO = B.ID WHERE(A.MOVIMENTACAO_CONTA = 1 OR A.MOVIMENTACAO_CONTA = 2) AND B.ID_CASO IN ({string.Join(',', casosSelecionados.Select(x => x.IdCaso))})) SELECT COUNT(DISTINCT CORRENTE.NUMERO) AS CORRENTE, COUNT(DISTINCT CORRENTE_MOV.NUMERO) AS CORRENTE_MOV, COUNT(DISTINCT POUPANCA.NUMERO) AS POUPANCA, COUNT(DISTINCT POUPANCA_MOV.NUMERO) AS POUPANCA_MOV, COUNT(DISTINCT INVESTIMENTOS.NUMERO) AS INVESTIMENTOS, COUNT(DISTINCT INVESTIMENTOS_MOV.NUMERO) AS INVESTIMENTOS_MOV, COUNT(DISTINCT OUTROS.NUMERO) AS OUTROS, COUNT(DISTINCT OUTROS_MOV.NUMERO) AS OUTROS_MOV, COUNT(DISTINCT CONTAS.AGENCIA) AS AGENCIAS, COUNT(DISTINCT CONTAS.NUMERO_BANCO) AS BANCOS FROM CONTAS CONTAS LEFT JOIN CONTAS CORRENTE ON CORRENTE.NUMERO = CONTAS.NUMERO AND CORRENTE.TIPO = 1 LEFT JOIN CONTAS CORRENTE_MOV ON CORRENTE_MOV.NUMERO = CONTAS.NUMERO AND CORRENTE_MOV.TIPO = 1 AND CORRENTE_MOV.MOVIMENTACAO_CONTA = 1 LEFT JOIN CONTAS POUPANCA ON POUPANCA.NUMERO = CONTAS.NUMERO AND POUPANCA.TIPO = 2 LEFT JOIN CONTAS POUPANCA_MOV ON POUPANCA_MOV.NUMERO = CONTAS.NUMERO AND POUPANCA_MOV.TIPO = 2 AND POUPANCA_MOV.MOVIMENTACAO_CONTA = 1 LEFT JOIN CONTAS INVESTIMENTOS ON INVESTIMENTOS.NUMERO = CONTAS.NUMERO AND INVESTIMENTOS.TIPO = 3 LEFT JOIN CONTAS INVESTIMENTOS_MOV ON INVESTIMENTOS_MOV.NUMERO = CONTAS.NUMERO AND INVESTIMENTOS_MOV.TIPO = 3 AND INVESTIMENTOS_MOV.MOVIMENTACAO_CONTA = 1 LEFT JOIN CONTAS OUTROS ON OUTROS.NUMERO = CONTAS.NUMERO AND OUTROS.TIPO = 4 LEFT JOIN CONTAS OUTROS_MOV ON OUTROS_MOV.NUMERO = CONTAS.NUMERO AND OUTROS_MOV.TIPO = 4 AND OUTROS_MOV.MOVIMENTACAO_CONTA = 1";
                var query = helper.DataAdapter(SQL, false);
                return query.Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Combines fourteen scalar subqueries over one statements CTE into a single summary row of
        /// sums and counts.
        /// </summary>
        public DataRow GetResumoDeExtratoDosCasosSelecionados(DBHelper helper, List<CasoSimba> casosSelecionados)
        {
            try
            {
                // This fragment becomes the EXTRATOX CTE, and every subquery built below reads its
                // columns by alias.
                string extratoPorCaso = MontaScriptExtratoDosCasos(casosSelecionados);
                string totalCount = MontaScriptDeSomaContagemDoExtratoDosCasos();
                // The arguments are: sum or count, whether to filter by nature, the nature letter,
                // whether the counterparty must be identifiable, and whether to exclude lines
                // where the account number equals the counterparty's account number. For example,
                // (true,true,"D",true) sums identified debits.
                string creditoSoma = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true);
                string debitoSoma = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true, "D");
                string creditoIdentificado = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true, "C", true);
                string debitoIdentificado = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true, "D", true);
                string creditoEntreInvestigados = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true, "C", true, true);
                string debitoEntreInvestigados = MontaScriptDeSomaContagemDoExtratoDosCasos(true, true, "D", true, true);

                // With filtrarNatureza false, no filter applies, so this is COUNT(VALOR) over
                // every line and feeds TOTAL_COUNT.
                string creditoCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false);
                string creditoSomaCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true);
                string debitoSomaCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true, "D");
                string creditoIdentificadoCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true, "C", true);
                string debitoIdentificadoCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true, "D", true);
                string creditoEntreInvestigadosCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true, "C", true, true);
                string debitoEntreInvestigadosCount = MontaScriptDeSomaContagemDoExtratoDosCasos(false, true, "D", true, true);

                // Every subquery reads the EXTRATOX CTE and gives one scalar. The FROM is a COUNT
                // over EXTRATOX, which gives exactly one row even when the CTE is empty, so there
                // is always a single row. When no rows match, the sums come back NULL and the
                // counts come back 0.
                string SQL = $@"WITH EXTRATOX AS ({extratoPorCaso}) " +
                    $@"SELECT DISTINCT ({totalCount}) AS TOTAL, " +
                    $@"({creditoCount}) AS TOTAL_COUNT, " +
                    $@"({creditoSoma}) AS CREDITO," +
                    $@"({debitoSoma}) AS DEBITO, " +
                    $@"({creditoSomaCount}) AS CREDITO_COUNT, " +
                    $@"({debitoSomaCount}) AS DEBITO_COUNT, " +
                    $@"({creditoIdentificado}) AS CREDITO_IDENTIFICADO, " +
                    $@"({debitoIdentificado}) AS DEBITO_IDENTIFICADO, " +
                    $@"({creditoIdentificadoCount}) AS CREDITO_IDENTIFICADO_COUNT, " +
                    $@"({debitoIdentificadoCount}) AS DEBITO_IDENTIFICADO_COUNT, " +
                    $@"({creditoEntreInvestigados}) AS CREDITO_ENTREINV, " +
                    $@"({debitoEntreInvestigados}) AS DEBITO_ENTREINV, " +
                    $@"({creditoEntreInvestigadosCount}) AS CREDITO_ENTREINV_COUNT, " +
                    $@"({debitoEntreInvestigadosCount}) AS DEBITO_ENTREINV_COUNT " +
                    $"FROM (SELECT COUNT(*) AS LINHAS FROM EXTRATOX) RESUMO";
                var query = helper.DataAdapter(SQL, false);
                return query.Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a single-value subquery over the alias EXTRATOX, so it only works inside a query
        /// that defines that CTE.
        /// </summary>
        private string MontaScriptDeSomaContagemDoExtratoDosCasos(bool soma = true, bool filtrarNatureza = false, string natureza = "C", bool filtrarOrigemDestino = false, bool filtrarEntreInvestigados = false)
        {
            string operacao = soma ? "SUM" : "COUNT";

            // COUNT(EXTRATO.VALOR) skips NULL values, while SUM returns NULL when no line matches.
            string SQL = $"SELECT " + operacao + "(EXTRATO.VALOR) FROM EXTRATOX EXTRATO ";

            if (filtrarNatureza)
            {
                // The nature letter is pasted inside quotes, so "D" gives WHERE EXTRATO.NATUREZA =
                // 'D'.
                SQL += $"WHERE EXTRATO.NATUREZA = '{natureza}' ";
            }

            // Both later clauses begin with AND and rely on the WHERE added above. That is why
            // each is gated on filtrarNatureza: without it they would not be added at all.
            if (filtrarNatureza && filtrarOrigemDestino)
            {
                SQL += $"AND (LENGTH(LTRIM(EXTRATO.CPF_CNPJ, '0 ')) > 0 OR LENGTH(LTRIM(EXTRATO.NOME, '0 ')) > 0 OR(LENGTH(LTRIM(EXTRATO.NUMERO_BANCO_OD, '0 ')) > 0 AND LENGTH(LTRIM(EXTRATO.NUMERO_AGENCIA_OD, '0 ')) > 0 AND LENGTH(LTRIM(EXTRATO.NUMERO_CONTA_OD, '0 ')) > 0)) ";
            }

            // Only lines whose account number differs from the counterparty's account number pass.
            // A NULL on either side fails the != test.
            if (filtrarNatureza && filtrarOrigemDestino && filtrarEntreInvestigados)
            {
                SQL += $"AND EXTRATO.NUMERO_CONTA != EXTRATO.NUMERO_CONTA_OD ";
            }

            return SQL;
        }

        /// <summary>
        /// Returns one row per statement line and ORIGEM_DESTINO row for the credit and debit lines
        /// of the selected cases.
        /// </summary>
        private string MontaScriptExtratoDosCasos(List<CasoSimba> casosSelecionados)
        {
            // TRANSLATE blanks '0' and removes the digits 1 to 9, so only non-digit characters
            // survive TRIM. An all-digit account such as '12345' passes the IS NULL test and is
            // kept, while '123-4' leaves '-' and becomes '0'. CPF_CNPJ gets the same test, and
            // values that pass are cast to INTEGER.
            string SQL = $"SELECT EXTRATO.ID AS ID, EXTRATO.ID_CONTA AS ID_CONTA, CAST(CONTA.NUMERO AS INTEGER) AS NUMERO_CONTA, EXTRATO.VALOR AS VALOR, EXTRATO.NATUREZA AS NATUREZA, EXTRATO.LOCAL_TRANSACAO AS LOCAL_TRANSACAO, EXTRATO.TIPO_LANCAMENTO AS TIPO_LANCAMENTO, OD.NUMERO_BANCO AS NUMERO_BANCO_OD, OD.NUMERO_AGENCIA AS NUMERO_AGENCIA_OD, CASE WHEN(LENGTH(TRIM(TRANSLATE(OD.NUMERO_CONTA, '0123456789', ' '))) IS NULL) THEN OD.NUMERO_CONTA ELSE '0' END AS NUMERO_CONTA_OD, CASE WHEN(LENGTH(TRIM(TRANSLATE(OD.CPF_CNPJ_PESSOA, '0123456789', ' '))) IS NULL) THEN CAST(OD.CPF_CNPJ_PESSOA AS INTEGER) ELSE 0 END AS CPF_CNPJ, OD.NOME_PESSOA AS NOME FROM {Schema}.EXTRATO EXTRATO INNER JOIN {Schema}.ATENDIMENTO ATEND ON ATEND.ID = EXTRATO.ID_ATENDIMENTO INNER JOIN {Schema}.ORIGEM_DESTINO OD ON EXTRATO.ID = OD.ID_EXTRATO AND EXTRATO.ID_ATENDIMENTO = OD.ID_ATENDIMENTO INNER JOIN {Schema}.CONTA CONTA ON CONTA.ID = EXTRATO.ID_CONTA INNER JOIN {Schema}.AGENCIA AG ON AG.ID = CONTA.ID_AGENCIA WHERE ATEND.ID_CASO IN ({string.Join(',', casosSelecionados.Select(x => x.IdCaso))}) AND(EXTRATO.NATUREZA = 'C' OR EXTRATO.NATUREZA = 'D')";
            return SQL;
        }
    }
}
