/*
 * Turns Simba query results from SimbaDAL into either raw DataTables or entity objects for case
 * lists, dashboards and case loading. Each public method builds its own SimbaDAL, from either a
 * Conexao or a caller's DBHelper, runs one or two queries, and then returns the table as is or
 * walks its rows. The row walkers merge duplicates in different ways: by document and name for
 * investigated totals, by adjacent person rows for origin and destination counts, by bank code, by
 * account number and type, and by person document. Only GetResumoDosCasosSelecionados opens and
 * closes a connection itself. It runs its two summary queries on one helper and hands each
 * single-row result to a private builder. All members are static, so no state is kept between
 * calls through instances.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Static facade over SimbaDAL. Callers never create an instance, and each method gets the
    /// connection or helper it needs as an argument.
    /// </summary>
    public class SimbaBO
    {
        static DataTable Extrato;
        /// <summary>
        /// Every method in this class follows the same pattern: it logs only the exception message
        /// to the console and rethrows with "throw;", so the original stack trace reaches the
        /// caller.
        /// </summary>
        public static DataTable GetAtendimentos(int idCaso, Conexao conexao)
        {
            try
            {
                // A fresh data layer object is built on every call from the given connection, so
                // calls in this class never share a DAL instance.
                SimbaDAL simbaDal = new(conexao);
                // The DAL's table is handed back untouched, with no column mapping or filtering
                // here.
                return simbaDal.GetAtendimentos(idCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Single-case variant. GetTitularidadesSimba calls the DAL overload that takes a list of
        /// case ids instead of this one.
        /// </summary>
        public static DataTable GetDadosRelacionamentos(int idCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                return simbaDal.GetDadosRelacionamentos(idCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Single-case variant. GetPessoasSimba calls the DAL overload that takes a list of case
        /// ids to mark who is investigated.
        /// </summary>
        public static DataTable GetInvestigados(int idCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                return simbaDal.GetInvestigados(idCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Takes no case or filter argument, so the result depends only on the connection. The
        /// table is returned as the DAL builds it.
        /// </summary>
        public static DataTable GetTipoLancamento(Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                return simbaDal.GetTipoLancamento();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// The flag is passed through unchanged. GetContasSimba calls the same DAL method with
        /// false, so it also gets accounts without movement.
        /// </summary>
        public static DataTable GetDadosContas(List<string> idAtendimentos, bool somenteContasComMovimentacao, Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                // The id list is passed as strings, the same shape GetContasSimba uses for its
                // request ids.
                return simbaDal.GetDadosContas(idAtendimentos, somenteContasComMovimentacao);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Both id lists are forwarded in the same order. The second one narrows the result to the
        /// agencies of the given accounts.
        /// </summary>
        public static DataTable GetDadosAgencias(List<string> idAtendimentos, List<string> idAgenciasDasContas, Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                return simbaDal.GetDadosAgencias(idAtendimentos, idAgenciasDasContas);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same DAL query that GetPessoasSimba merges by document, but here the rows come back raw,
        /// with no de-duplication.
        /// </summary>
        public static DataTable GetDadosPessoas(List<string> idAtendimentos, List<string> idContas, Conexao conexao)
        {
            try
            {
                SimbaDAL simbaDal = new(conexao);
                return simbaDal.GetDadosPessoas(idAtendimentos, idContas);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Maps each case row to one CasoSimba in row order, with no merging or filtering.
        /// </summary>
        public static List<CasoSimba> GetCasosSimba(Conexao conexao)
        {
            try
            {
                var casos = new List<CasoSimba>();
                SimbaDAL simbaDal = new(conexao);
                // The connection is given both to the DAL constructor and to the query call
                // itself.
                var dataTable = simbaDal.GetCasosSimba(conexao);
                // DateTime columns are converted without a null check, so a case with no leave
                // period dates throws here. The catch logs it and rethrows.
                foreach (DataRow dr in dataTable.Rows)
                {
                    // Text columns go through ToString, and DBNull.ToString gives an empty string,
                    // so null text becomes "" rather than null. ID, NUMERO and DATA_CADASTRO go
                    // through Convert instead and throw on a database null.
                    var caso = new CasoSimba
                    {
                        IdCaso = Convert.ToInt32(dr["ID"]),
                        NumeroCaso = Convert.ToInt32(dr["NUMERO"]),
                        NomeCaso = dr["NOME"].ToString(),
                        NumeroProcesso = dr["NUMERO_PROCESSO"].ToString(),
                        JuizRelator = dr["JUIZ_RELATOR"].ToString(),
                        VaraTribunal = dr["VARA_TRIBUNAL"].ToString(),
                        DataCadastro = Convert.ToDateTime(dr["DATA_CADASTRO"]),
                        Situacao = dr["SITUACAO"].ToString(),
                        TelefoneContato = dr["TELEFONE_CONTATO"].ToString(),
                        DataInicio_Afastamento = Convert.ToDateTime(dr["DATA_INI_AFASTAMENTO"]),
                        DataFim_Afastamento = Convert.ToDateTime(dr["DATA_FIM_AFASTAMENTO"])
                    };
                    casos.Add(caso);
                }
                // With no rows the loop does nothing and an empty list is returned, not null.
                return casos;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        #region Dashboard

        /// <summary>
        /// The DAL is built from the Conexao, but the count query receives the caller's helper too.
        /// The integer is returned exactly as the DAL computes it.
        /// </summary>
        public static int GetQuantidadeDeCasos(DBHelper helper, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetQuantidadeDeCasos(helper);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same shape as the case count: the helper is forwarded, and the DAL's integer is returned
        /// unchanged.
        /// </summary>
        public static int GetQuantidadeDeInvestigados(DBHelper helper, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetQuantidadeDeInvestigados(helper);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// One SimbaCasos per row, so a year repeated by the query shows up twice. Only Ano and
        /// Casos are filled; the other SimbaCasos properties keep their defaults.
        /// </summary>
        public static List<SimbaCasos> GetCasosPorAno(DBHelper helper, Conexao conexao)
        {
            try
            {
                var Lista = new List<SimbaCasos>();
                SimbaDAL dao = new(conexao);
                var dataTable = dao.GetCasosPorAno(helper);
                // Ano is kept as text via ToString, while CASOS must be numeric and non-null or
                // Convert.ToInt32 throws.
                foreach (DataRow dr in dataTable.Rows)
                {
                    var simbaCaso = new SimbaCasos
                    {
                        Ano = dr["ANO"].ToString(),
                        Casos = Convert.ToInt32(dr["CASOS"])
                    };
                    Lista.Add(simbaCaso);
                }
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the case grid as an ObservableCollection, so a bound view can observe later
        /// additions. The DAL call takes no arguments beyond the connection given to the
        /// constructor.
        /// </summary>
        public static ObservableCollection<CasoSimbaDataGrid> GetCasosSimbaDataGrid(Conexao conexao, BackgroundWorker worker)
        {
            try
            {
                var Lista = new ObservableCollection<CasoSimbaDataGrid>();
                SimbaDAL dao = new(conexao);
                var dataTable = dao.GetCasosSimbaDataGrid();

                foreach (DataRow dr in dataTable.Rows)
                {
                    // Cases with a null credit or debit total are left out of the grid entirely. A
                    // case with both totals present but a null origin or destination is still
                    // listed, just without OrigemDestino or VolumeIdentificado.
                    if (!dr.IsNull("CREDITO") && !dr.IsNull("DEBITO"))
                    {
                        // CASO and PESSOAS are read as integers and must not be null, unlike
                        // CREDITO and DEBITO, which are checked above.
                        var caso = new CasoSimbaDataGrid
                        {
                            NumeroCaso = Convert.ToInt32(dr["CASO"]),
                            Investigados = Convert.ToInt32(dr["PESSOAS"]),
                            Entrada = Convert.ToDouble(dr["CREDITO"]),
                            Saida = Convert.ToDouble(dr["DEBITO"])
                        };

                        if (!dr.IsNull("ORIGEM") && !dr.IsNull("DESTINO"))
                        {
                            // ORIGEM and DESTINO are each converted twice, once for the
                            // one-element list and once for the sum on the next line.
                            caso.OrigemDestino = GetIdentificacaoOrigemDestidoDoCaso(Convert.ToDouble(dr["ORIGEM"]), Convert.ToDouble(dr["DESTINO"]));
                            // The identified volume is origin plus destination. Example: origin
                            // 300 and destination 200 give 500.
                            caso.VolumeIdentificado = Convert.ToDouble(dr["ORIGEM"]) + Convert.ToDouble(dr["DESTINO"]);
                        }
                        Lista.Add(caso);
                    }
                }
                // Rows skipped by the null check leave no trace, so the collection can be shorter
                // than the DAL table.
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Wraps the two volumes in a one-element list, which is the shape the grid's OrigemDestino
        /// property takes.
        /// </summary>
        private static List<CasoOrigemDestino> GetIdentificacaoOrigemDestidoDoCaso(double origem, double destino)
        {
            // A new list is built per call, so no two grid rows share the same OrigemDestino list.
            var Lista = new List<CasoOrigemDestino>();
            var OrigemDestino = new CasoOrigemDestino();
            OrigemDestino.VolumeOrigem = origem;
            OrigemDestino.VolumeDestino = destino;
            Lista.Add(OrigemDestino);

            return Lista;
        }

        public static List<SimbaCasos> GetMovimentacoesPorBanco(DBHelper helper, Conexao conexao)
        {
            try
            {
                var Lista = new List<SimbaCasos>();
                SimbaDAL dao = new(conexao);
                var dataTable = dao.GetMovimentacoesPorBanco(helper);
                foreach (DataRow dr in dataTable.Rows)
                {
                    var simbaCaso = new SimbaCasos
                    {
                        Banco = dr["BANCO"].ToString(),
                        NomeBanco = dr["NOME_BANCO"].ToString(),
                        Credito = Convert.ToDouble(dr["CREDITO"]),
                        Debito = Convert.ToDouble(dr["DEBITO"])
                    };
                    Lista.Add(simbaCaso);
                }
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static SimbaResumo GetResumoDeExtrato(DBHelper helper, Conexao conexaoSimba)
        {
            try
            {
                SimbaDAL dao = new(conexaoSimba);
                // The DAL result is indexed by column name directly, so it is read as a single
                // summary record rather than looped over as rows.
                var datatable = dao.GetResumoDeExtrato(helper);

                // ENTRADA, SAIDA and TOTAL are read independently. TotalExtrato is taken from the
                // query, not computed here from the other two.
                var simbaResumo = new SimbaResumo
                {
                    TotalEntradas = Convert.ToDouble(datatable["ENTRADA"]),
                    TotalSaidas = Convert.ToDouble(datatable["SAIDA"]),
                    TotalExtrato = Convert.ToDouble(datatable["TOTAL"])
                };
                return simbaResumo;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static int GetQuantidadeDePessoasSemIdentificacaoNoCaso(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                // The whole case list is forwarded. The count comes back from the DAL unchanged.
                return dao.GetQuantidadeDePessoasSemIdentificacaoNoCaso(casoSimba);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static List<SimbaCasoSelecionado> GetVolumeDeTransacoesCreditoDebitoContas(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                var Lista = new List<SimbaCasoSelecionado>();
                SimbaDAL dao = new(conexao);
                // The case list and the connection are both passed to the DAL. Each row becomes
                // one account entry with no merging.
                var dataTable = dao.GetVolumeDeTransacoesCreditoDebitoContas(casoSimba, conexao);
                foreach (DataRow dr in dataTable.Rows)
                {
                    // Conta is stored as a double converted from NUMERO, so an account number is
                    // compared and shown as a number, not as text.
                    var simbaCaso = new SimbaCasoSelecionado
                    {
                        Conta = Convert.ToDouble(dr["NUMERO"]),
                        Credito = Convert.ToDouble(dr["CREDITO"]),
                        Debito = Convert.ToDouble(dr["DEBITO"])
                    };
                    Lista.Add(simbaCaso);
                }
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds one credit and debit total per investigated person across the selected cases. The
        /// DAL only gets the cases' IdCaso values.
        /// </summary>
        public static List<SimbaCasoSelecionado> GetVolumeTransacoesCreditoDebitoInvestigados(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                var Lista = new List<SimbaCasoSelecionado>();
                SimbaDAL dao = new(conexao);
                // This local table hides the static field of the same name, so this method only
                // reads and writes the local one.
                var Extrato = dao.GetExtratoComOrigemDestinoInvestigados(casoSimba.Select(x => x.IdCaso).ToList());

                // The loop decides only who gets an entry. The amounts come from the full-table
                // sums inside, not from the current row.
                foreach (DataRow dr in Extrato.Rows)
                {
                    // A row starts a new entry only when neither its document nor its name is
                    // already in the list. Later rows for a person already seen are skipped here,
                    // because their values are counted by the sums below.
                    if (!Lista.Select(x => x.Investigado).Contains(dr["CPF_CNPJ_PESSOA"].ToString()))
                    {
                        // Both checks must pass. A row whose document is new but whose name is
                        // already listed opens no entry, so every entry is unique in both document
                        // and name.
                        if (!Lista.Select(x => x.Nome).Contains(dr["NOME_PESSOA"].ToString()))
                        {
                            // Each total scans the whole statement table. A row counts toward this
                            // person when its document matches numerically or its name matches
                            // exactly, and its nature is "C" or "D". Rows with a null document are
                            // never counted. Example: rows for one person of 100 C, 40 C and 25 D
                            // give Credito 140 and Debito 25.
                            var simbaCaso = new SimbaCasoSelecionado
                            {
                                Investigado = dr["CPF_CNPJ_PESSOA"].ToString(),
                                Nome = dr["NOME_PESSOA"].ToString(),
                                Credito = Extrato.AsEnumerable()
                                            .Where(drExtrato => !drExtrato.IsNull("CPF_CNPJ_PESSOA") && (Convert.ToDouble(drExtrato["CPF_CNPJ_PESSOA"]) == Convert.ToDouble(dr["CPF_CNPJ_PESSOA"]) || drExtrato["NOME_PESSOA"].ToString() == dr["NOME_PESSOA"].ToString()) && drExtrato["NATUREZA"].ToString() == "C")
                                            .Select(drExtrato => Convert.ToDouble(drExtrato["VALOR"])).Sum(),
                                Debito = Extrato.AsEnumerable()
                                            .Where(drExtrato => !drExtrato.IsNull("CPF_CNPJ_PESSOA") && (Convert.ToDouble(drExtrato["CPF_CNPJ_PESSOA"]) == Convert.ToDouble(dr["CPF_CNPJ_PESSOA"]) || drExtrato["NOME_PESSOA"].ToString() == dr["NOME_PESSOA"].ToString()) && drExtrato["NATUREZA"].ToString() == "D")
                                            .Select(drExtrato => Convert.ToDouble(drExtrato["VALOR"])).Sum()
                            };
                            // Each entry costs two full scans of the statement table, so the work
                            // grows with the number of people times the number of rows.
                            Lista.Add(simbaCaso);
                        }
                    }
                }
                // Entries come out in the order each person first appears in the statement table.
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Folds the DAL's per-person, per-nature rows into one entry per person, with Destino
        /// coming from credit rows and Origem from the others.
        /// </summary>
        public static List<SimbaCasoSelecionado> GetOrigemDestinoInvestigados(List<CasoSimba> casoSimba, Conexao conexao)
        {
            try
            {
                var Lista = new List<SimbaCasoSelecionado>();
                SimbaDAL dao = new(conexao);
                var dataTable = dao.GetOrigemDestinoInvestigados(casoSimba, conexao);
                // Example: rows (P1, C, 3), (P1, D, 5), (P2, D, 2) give P1 with Destino 3 and
                // Origem 5, and P2 with Origem 2 and Destino at its default.
                foreach (DataRow dr in dataTable.Rows)
                {
                    // This object only carries the person value for the comparison below. It is
                    // never added; every added entry is built anew.
                    var simbaCaso = new SimbaCasoSelecionado();
                    simbaCaso.Investigado = dr["PESSOA"].ToString();

                    // Rows are merged into the last entry only, so the query must return all rows
                    // of a person next to each other. If they are not adjacent, the same person
                    // gets a second entry.
                    if (Lista.Count != 0)
                    {
                        // Only the person value is compared. When rows are merged, Nome and Tipo
                        // keep the values from the person's first row.
                        if (Lista.Last().Investigado == simbaCaso.Investigado)
                        {
                            // A credit row fills Destino and any other nature fills Origem. A
                            // second credit row for the same person overwrites the first value
                            // instead of adding to it.
                            if (dr["NATUREZA"].ToString() == "C")
                            {
                                // ORIGEM_DESTINO_IDENTIFICADOS is converted with Convert.ToInt32,
                                // so it is treated as a count and a null value throws.
                                Lista.Last().Destino = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]);
                            }
                            else
                            {
                                Lista.Last().Origem = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]);
                            }
                        }
                        else
                        {
                            // A change of person opens a new entry, filling either Destino or
                            // Origem from this row and leaving the other at its default until a
                            // later adjacent row sets it.
                            if (dr["NATUREZA"].ToString() == "C")
                            {
                                Lista.Add(
                                    new SimbaCasoSelecionado
                                    {
                                        Investigado = dr["PESSOA"].ToString(),
                                        Nome = dr["NOME"].ToString(),
                                        Destino = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]),
                                        Tipo = dr["TIPO"].ToString()
                                    }
                                );
                            }
                            else
                            {
                                Lista.Add(
                                    new SimbaCasoSelecionado
                                    {
                                        Investigado = dr["PESSOA"].ToString(),
                                        Nome = dr["NOME"].ToString(),
                                        Origem = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]),
                                        Tipo = dr["TIPO"].ToString()
                                    }
                                );
                            }
                        }
                    }
                    else
                    {
                        // The first row always opens a new entry, following the same credit/debit
                        // split as the branch above.
                        if (dr["NATUREZA"].ToString() == "C")
                        {
                            Lista.Add(
                                new SimbaCasoSelecionado
                                {
                                    Investigado = dr["PESSOA"].ToString(),
                                    Nome = dr["NOME"].ToString(),
                                    Destino = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]),
                                    Tipo = dr["TIPO"].ToString()
                                }
                            );
                        }
                        else
                        {
                            Lista.Add(
                                new SimbaCasoSelecionado
                                {
                                    Investigado = dr["PESSOA"].ToString(),
                                    Nome = dr["NOME"].ToString(),
                                    Origem = Convert.ToInt32(dr["ORIGEM_DESTINO_IDENTIFICADOS"]),
                                    Tipo = dr["TIPO"].ToString()
                                }
                            );
                        }
                    }
                }
                // Entries keep the row order of the query, and people with only one nature keep a
                // default value for the other side.
                return Lista;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Statement rows for one case, limited to the given account ids. A new DAL is built from
        /// the Conexao.
        /// </summary>
        public static DataTable GetExtrato(List<long> idContas, int idCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetExtrato(idContas, idCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// Same query as the Conexao overload, but it runs on an existing helper, so it can share
        /// that helper's open connection.
        /// </summary>
        public static DataTable GetExtrato(List<long> idContas, int idCaso, DBHelper helper)
        {
            try
            {
                SimbaDAL dao = new SimbaDAL(helper);
                return dao.GetExtrato(idContas, idCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Statement rows for several cases with no account filter. The DAL overload is picked by
        /// the List&lt;int&gt; argument.
        /// </summary>
        public static DataTable GetExtrato(List<int> idsCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetExtrato(idsCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// Same case-list query as the Conexao overload, but it runs on the caller's helper and
        /// does not open or close it here.
        /// </summary>
        public static DataTable GetExtrato(List<int> idsCaso, DBHelper helper)
        {
            try
            {
                SimbaDAL dao = new SimbaDAL(helper);
                return dao.GetExtrato(idsCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Filters by both account ids and case ids in one query. The DAL decides how the two lists
        /// combine.
        /// </summary>
        public static DataTable GetExtratoContas(List<long> idContas, List<int> idsCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetExtratoContas(idContas, idsCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Multi-case variant, with cases first and account ids second. This parameter order and
        /// the list types tell it apart from the single-case overload below.
        /// </summary>
        public static DataTable GetExtratoComOrigemDestino(List<int> idsCasos, List<long> idContasFilhas, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new SimbaDAL(conexao);
                return dao.GetExtratoComOrigemDestino(idsCasos, idContasFilhas);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Single-case variant that also takes entry type codes and a flag for leaving out rows
        /// with a null origin or destination. All four are forwarded unchanged.
        /// </summary>
        public static DataTable GetExtratoComOrigemDestino(List<long> idContasFilhas, int idCaso, List<long> codigosTipoLancamento, bool filtrarOrigemDestinoNulos, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new SimbaDAL(conexao);
                return dao.GetExtratoComOrigemDestino(idContasFilhas, idCaso, codigosTipoLancamento, filtrarOrigemDestinoNulos);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Export variant. The two flags are forwarded unchanged, and the second one decides in the
        /// DAL whether the account list is replaced by all of the case's accounts.
        /// </summary>
        public static DataTable GetExtratoComOrigemDestinoParaExportar(int idCaso, List<long> idContasFilhas, bool filtrarOrigemDestinoNulos, bool enviarTodasAsContasDoCaso, Conexao conexao)
        {
            try
            {
                SimbaDAL dao = new(conexao);
                return dao.GetExtratoComOrigemDestinoParaExportar(idCaso, idContasFilhas, filtrarOrigemDestinoNulos, enviarTodasAsContasDoCaso);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static SimbaResumoCaso GetResumoDosCasosSelecionados(List<CasoSimba> casosSelecionados, Conexao conexaoSimba)
        {
            // Created outside the try. Only Envolvidos and Contas are filled here; other
            // SimbaResumoCaso members keep their defaults.
            SimbaResumoCaso simbaResumo = new();
            // Built before the try so the finally block can reach it. If this constructor throws,
            // neither the catch nor the finally runs.
            DBHelper helperNovoCaso = new(conexaoSimba);

            try
            {
                // The DAL is built from the Conexao, but both summary queries below are handed
                // helperNovoCaso explicitly so they share its opened connection.
                SimbaDAL dataLayer = new(conexaoSimba);

                // The connection is opened once so both summary queries run on the same helper.
                // The finally block closes it if an exception skips the close call.
                helperNovoCaso.ConexaoAbrir();
                // Each summary query yields one row, which goes straight to its builder. The
                // people summary runs first, and if it throws the accounts query never runs.
                simbaResumo.Envolvidos = MontarResumoDeAlvosDosCasos(dataLayer.GetResumoDeAlvosDosCasosSelecionados(helperNovoCaso, casosSelecionados));
                simbaResumo.Contas = MontarResumoDeContasDosCasos(dataLayer.GetResumoDeContasDosCasosSelecionados(helperNovoCaso, casosSelecionados));
                helperNovoCaso.ConexaoFechar();
                return simbaResumo;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                // Guards against closing twice after the normal close call above.
                if (helperNovoCaso.ConexaoStatus != ConnectionState.Closed)
                    helperNovoCaso.ConexaoFechar();
            }
        }

        /// <summary>
        /// Builds a statement summary from one row: TOTAL and TOTAL_COUNT at the top level, plus a
        /// credit part and a debit part, both read by MontarCreditoDebitoExtrato from the same row.
        /// </summary>
        private static SimbaExtrato MOntarResumoDeExtratoDosCasos(DataRow drExtrato)
        {
            var extrato = new SimbaExtrato
            {
                VolumeTotal = Convert.ToDouble(drExtrato["TOTAL"]),
                ContagemTotal = Convert.ToInt32(drExtrato["TOTAL_COUNT"]),
                Credito = MontarCreditoDebitoExtrato(drExtrato),
                Debito = MontarCreditoDebitoExtrato(drExtrato, credito: false)
            };

            return extrato;
        }

        /// <summary>
        /// Reads the same column family for either nature by prefixing "CREDITO" or "DEBITO". For
        /// example, credit reads CREDITO_IDENTIFICADO_COUNT, so the query must supply all six
        /// columns for both prefixes.
        /// </summary>
        private static SimbaNaturezaExtrato MontarCreditoDebitoExtrato(DataRow drExtrato, bool credito = true)
        {
            // The prefix picks the column family. Example: credit false reads DEBITO,
            // DEBITO_IDENTIFICADO, DEBITO_ENTREINV and their three _COUNT columns.
            var naturezaExtrato = credito ? "CREDITO" : "DEBITO";

            var extrato = new SimbaNaturezaExtrato
            {
                VolumeTotal = Convert.ToDouble(drExtrato[naturezaExtrato ?? ""]),
                Identificado = Convert.ToDouble(drExtrato[$"{naturezaExtrato}_IDENTIFICADO"]),
                EntreInvestigados = Convert.ToDouble(drExtrato[$"{naturezaExtrato}_ENTREINV"]),
                ContagemTotal = Convert.ToInt32(drExtrato[$"{naturezaExtrato}_COUNT"]),
                ContagemIdentificado = Convert.ToInt32(drExtrato[$"{naturezaExtrato}_IDENTIFICADO_COUNT"]),
                ContagemEntreInvestigados = Convert.ToInt32(drExtrato[$"{naturezaExtrato}_ENTREINV_COUNT"])
            };

            return extrato;
        }

        /// <summary>
        /// Reads four counts from one row: individuals and companies under investigation, the
        /// overall TOTAL, and companies not under investigation. The other figures are derived from
        /// these.
        /// </summary>
        private static SimbaEnvolvidos MontarResumoDeAlvosDosCasos(DataRow drAlvos)
        {
            int investigadosPF = Convert.ToInt32(drAlvos["FISICA_INVEST"]);
            int investigadosPJ = Convert.ToInt32(drAlvos["JURIDICA_INVEST"]);
            // Investigated targets are people plus companies. Everyone else in the total counts as
            // not investigated.
            int investigadosTotal = investigadosPF + investigadosPJ;

            int alvosTotal = Convert.ToInt32(drAlvos["TOTAL"]);
            // Individuals who are not investigated are derived rather than read. Example: TOTAL
            // 50, 10 individuals and 5 companies investigated, 8 companies not investigated gives
            // 35 not investigated, of which 27 are individuals and 8 are companies.
            int naoInvestigadosTotal = alvosTotal - investigadosTotal;

            // Unlike the individuals count, the companies count not under investigation comes
            // straight from the query.
            int naoInvestigadosPJ = Convert.ToInt32(drAlvos["JURIDICA_NAO_INVESTIGADAS"]);

            var alvos = new SimbaEnvolvidos
            {
                Total = alvosTotal,
                Investigados = new SimbaInvestigados
                {
                    PessoaFisica = investigadosPF,
                    PessoaJuridica = investigadosPJ,
                    Total = investigadosTotal
                },
                NaoInvestigados = new SimbaInvestigados
                {
                    PessoaFisica = naoInvestigadosTotal - naoInvestigadosPJ,
                    PessoaJuridica = naoInvestigadosPJ,
                    Total = naoInvestigadosTotal
                }
            };

            return alvos;
        }

        /// <summary>
        /// Builds the account summary from one row with ten columns: BANCOS, AGENCIAS, and a total
        /// plus a _MOV count for each of the four account types.
        /// </summary>
        private static SimbaContas MontarResumoDeContasDosCasos(DataRow drContas)
        {
            var contas = new SimbaContas
            {
                Bancos = Convert.ToInt32(drContas["BANCOS"]),
                Agencias = Convert.ToInt32(drContas["AGENCIAS"]),
                Corrente = new SimbaTipoDeConta
                {
                    Total = Convert.ToInt32(drContas["CORRENTE"]),
                    Ativa = Convert.ToInt32(drContas["CORRENTE_MOV"])
                },
                Poupanca = new SimbaTipoDeConta
                {
                    Total = Convert.ToInt32(drContas["POUPANCA"]),
                    Ativa = Convert.ToInt32(drContas["POUPANCA_MOV"])
                },
                Investimentos = new SimbaTipoDeConta
                {
                    Total = Convert.ToInt32(drContas["INVESTIMENTOS"]),
                    Ativa = Convert.ToInt32(drContas["INVESTIMENTOS_MOV"])
                },
                Outros = new SimbaTipoDeConta
                {
                    Total = Convert.ToInt32(drContas["OUTROS"]),
                    Ativa = Convert.ToInt32(drContas["OUTROS_MOV"])
                }
            };

            return contas;
        }

        /// <summary>
        /// Returns banks and requests from one query. It has no try/catch, so exceptions reach the
        /// caller without the console message the other methods write.
        /// </summary>
        public static (List<BancoSimba>, List<AtendimentoSimba>) GetBancosSimba(IEnumerable<int> idCasos, DBHelper helper)
        {
            var bancos = new List<BancoSimba>();
            var atendimentos = new List<AtendimentoSimba>();

            // Uses the DAL overload that takes many case ids, on the caller's helper. The helper
            // is not opened or closed here.
            var dataTable = new SimbaDAL(helper).GetAtendimentos(idCasos);

            foreach (DataRow dr in dataTable.Rows)
            {
                // NUMERO_BANCO must be numeric and non-null, because the code is used both to
                // de-duplicate banks and to link each request to its bank.
                int codigoBanco = Convert.ToInt32(dr["NUMERO_BANCO"]);

                // Banks are de-duplicated by code. The first name read for a code wins.
                if (!bancos.Any(x => x.CodigoBanco == codigoBanco))
                {
                    var banco = new BancoSimba
                    {
                        CodigoBanco = codigoBanco,
                        Nome = dr["NOME_BANCO"].ToString()
                    };
                    bancos.Add(banco);
                }

                // Every row becomes a request even when its bank was already listed. Only banks
                // are de-duplicated.
                var atendimento = new AtendimentoSimba
                {
                    ID = Convert.ToInt32(dr["ID"]),
                    CodigoBanco = codigoBanco,
                    NomeBanco = bancos.FirstOrDefault(b => b.CodigoBanco == codigoBanco).Nome,
                    Descricao = dr["DESCRICAO_CONTEUDO"]?.ToString(),
                    NomeFuncionarioResponsavel = dr["NOME_FUNC_RESPONSAVEL"]?.ToString(),
                    TelefoneFuncionarioResponsavel = dr["TELEFONE_FUNC_RESPONSAVEL"]?.ToString(),
                    EmailFuncionarioResponsavel = dr["EMAIL_FUNC_RESPONSAVEL"]?.ToString(),
                    DataInicioAfastamento = (DateTime)dr["DATA_INICIO_AFASTAMENTO"],
                    DataFimAfastamento = (DateTime)dr["DATA_FIM_AFASTAMENTO"],
                    NumeroOficio = dr["NUMERO_OFICIO"]?.ToString(),
                    NumeroProcesso = dr["NUMERO_PROCESSO"]?.ToString(),
                    NomeTribunal = dr["NOME_TRIBUNAL"]?.ToString(),
                    NumeroVara = dr["NUMERO_VARA"]?.ToString(),
                    NomeMagistrado = dr["NOME_MAGISTRADO"]?.ToString(),
                    CargoMagistrado = dr["CARGO_MAGISTRADO"]?.ToString(),
                    Hash = dr["CODIGO_HASH"].ToString(),
                    DataRecebimento = (DateTime)dr["DATA_INICIO_CARGA"],
                };

                atendimentos.Add(atendimento);
            }

            // Banks are listed in first-seen order, and requests in row order.
            return (bancos, atendimentos);
        }

        /// <summary>
        /// Merges account rows from several requests into one ContaSimba per number and type. Each
        /// kept account lists every request it appeared in.
        /// </summary>
        public static List<ContaSimba> GetContasSimba(List<string> idAtendimentos, DBHelper helper)
        {
            var contasResult = new List<ContaSimba>();
            // Example: rows (1234, checking, request 7) and (1234, checking, request 9) give one
            // account with IdsAtendimentos [7, 9], while its AtendimentoID stays 7 from the first
            // row.
            var idAtendimentosPorConta = new Dictionary<string, List<int>>();

            // false asks the DAL for every account, so accounts without movement are included and
            // marked through ComMovimentacao.
            var dataTable = new SimbaDAL(helper).GetDadosContas(idAtendimentos, somenteContasComMovimentacao: false);

            foreach (DataRow dr in dataTable.Rows)
            {
                // ComMovimentacao is true only when the text matches exactly. Any other value,
                // including an empty one from a null column, gives false.
                var conta = new ContaSimba
                {
                    ID = Convert.ToInt64(dr["CONTA_ID"]),
                    AtendimentoID = Convert.ToInt32(dr["ATEND_CONTA"]),
                    CodigoBanco = Convert.ToInt32(dr["NUMERO_BANCO"]),
                    Agencia = Convert.ToInt32(dr["AG_CONTA"]),
                    NomeAgencia = dr["NOME_AGENCIA"].ToString(),
                    Numero = Convert.ToDouble(dr["NUMERO_CONTA"]),
                    Tipo = dr["TIPO_CONTA"].ToString(),
                    ComMovimentacao = dr["MOVIMENTACAO_CONTA"].ToString() == "COM MOVIMENTAÇÃO NO PERÍODO"
                };

                // Accounts are identified by number and type together, so the same number with two
                // types gives two accounts. Example: number 1234 as both checking and savings
                // becomes the keys "1234-<checking type>" and "1234-<savings type>".
                var chaveUnica = $"{conta.Numero}-{conta.Tipo}";

                // A request id is added once per key, so duplicate rows for the same request and
                // account do not repeat it.
                if (idAtendimentosPorConta.ContainsKey(chaveUnica))
                {
                    if (!idAtendimentosPorConta[chaveUnica].Contains(conta.AtendimentoID))
                        idAtendimentosPorConta[chaveUnica].Add(conta.AtendimentoID);
                }
                else
                    idAtendimentosPorConta.Add(chaveUnica, new List<int> { conta.AtendimentoID });

                // Only the first row for each number and type pair is kept. It shares the same
                // list object as the dictionary, so ids of later request rows are still added to
                // that kept account.
                if (!contasResult.Any(x => x.Numero == conta.Numero) || !contasResult.Where(x => x.Numero == conta.Numero).Any(x => x.Tipo == conta.Tipo))
                {
                    // The list is shared by reference rather than copied, so this is why later
                    // additions to the dictionary show up on the account.
                    conta.IdsAtendimentos = idAtendimentosPorConta[chaveUnica];
                    contasResult.Add(conta);
                }
            }

            // Accounts keep the order in which each number and type pair first appeared.
            return contasResult;
        }

        /// <summary>
        /// Merges person rows into one PessoaSimba per document and flags the investigated ones.
        /// Both queries run on one DAL that wraps the caller's helper.
        /// </summary>
        public static List<PessoaSimba> GetPessoasSimba(List<int> idsCasos, List<string> idsAtentimentos, List<string> idsContas, DBHelper helper)
        {
            var pessoasResult = new List<PessoaSimba>();
            var idAtendimentosPorPessoa = new Dictionary<double, List<int>>();

            var simbaDal = new SimbaDAL(helper);
            var dtPessoas = simbaDal.GetDadosPessoas(idsAtentimentos, idsContas);
            // The investigated list comes from the case ids, not the request ids, so anyone in it
            // is matched regardless of which request the person row came from.
            var dtInvestigados = simbaDal.GetInvestigados(idsCasos);

            foreach (DataRow dr in dtPessoas.Rows)
            {
                var pessoa = new PessoaSimba
                {
                    ID = Convert.ToInt32(dr["ID"]),
                    AtendimentoID = Convert.ToInt32(dr["ID_ATENDIMENTO"]),
                    Documento = Convert.ToDouble(dr["CPF_CNPJ_PESSOA"]),
                    Nome = dr["NOME"].ToString(),
                    Tipo = dr["TIPO_PESSOA"].ToString(),
                    Endereco = MontarObjetoEndereco(dr),
                    Telefone = MontarObjetoTelefone(dr)
                };

                // People are merged by document number, compared as a double. Every request they
                // appear in is collected under that one document.
                if (idAtendimentosPorPessoa.ContainsKey(pessoa.Documento))
                {
                    // A request is recorded once per document, even if the person appears in
                    // several rows of that request.
                    if (!idAtendimentosPorPessoa[pessoa.Documento].Contains(pessoa.AtendimentoID))
                        idAtendimentosPorPessoa[pessoa.Documento].Add(pessoa.AtendimentoID);
                }
                else
                    idAtendimentosPorPessoa.Add(pessoa.Documento, new List<int> { pessoa.AtendimentoID });

                // Only the first row per document becomes a PessoaSimba. Its name, address and
                // phone come from that row.
                if (!pessoasResult.Any(x => x.Documento == pessoa.Documento))
                {
                    // The same list object is shared with the dictionary, so requests met in later
                    // rows for this document are added to this person too.
                    pessoa.IdsAtendimentos = idAtendimentosPorPessoa[pessoa.Documento];

                    // A person is marked as investigated when any investigated row has the same
                    // document, again compared as a double.
                    if (dtInvestigados.AsEnumerable().Where(drInvestigado => Convert.ToDouble(drInvestigado["CPF_CNPJ"]) == pessoa.Documento).Count() != 0)
                        pessoa.Investigado = true;

                    pessoasResult.Add(pessoa);
                }
            }

            // People are returned in the order each document first appears.
            return pessoasResult;
        }

        /// <summary>
        /// Only the number is set. A null TELEFONE becomes an empty string, not null.
        /// </summary>
        private static TelefoneSimba MontarObjetoTelefone(DataRow dr)
        {
            return new TelefoneSimba
            {
                Numero = dr["TELEFONE"].ToString()
            };
        }

        /// <summary>
        /// Each address part is read with ToString, so null columns become empty strings rather
        /// than null.
        /// </summary>
        private static EnderecoSimba MontarObjetoEndereco(DataRow dr)
        {
            return new EnderecoSimba
            {
                Logradouro = dr["ENDERECO_LOGRADOURO"].ToString(),
                Cidade = dr["ENDERECO_CIDADE"].ToString(),
                CEP = dr["ENDERECO_CEP"].ToString(),
                Pais = dr["ENDERECO_PAIS"].ToString(),
            };
        }

        /// <summary>
        /// Maps each relationship row to one Titularidade, with no de-duplication, so repeated
        /// account and person pairs stay repeated.
        /// </summary>
        public static List<Titularidade> GetTitularidadesSimba(IEnumerable<int> idsCasos, DBHelper helper)
        {
            var titularidades = new List<Titularidade>();

            // The case ids are materialized into a list for the DAL overload that takes many
            // cases.
            var dataTable = new SimbaDAL(helper).GetDadosRelacionamentos(idsCasos.ToList());

            foreach (DataRow dr in dataTable.Rows)
            {
                // ContaID is read as a 32-bit integer, while PessoaID takes CPF_CNPJ as a 64-bit
                // integer. A null in either column throws.
                var atendimento = new Titularidade
                {
                    ContaID = Convert.ToInt32(dr["CONTA"]),
                    PessoaID = Convert.ToInt64(dr["CPF_CNPJ"]),
                    TipoTitularidade = dr["TITULARIDADE"].ToString()
                };

                titularidades.Add(atendimento);
            }

            // Entries keep the row order returned by the DAL.
            return titularidades;
        }

        #endregion
    }
}
