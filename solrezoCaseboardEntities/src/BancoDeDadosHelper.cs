using System;
using System.Data;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Static helpers that hide the differences between the supported database engines: column
    /// types, aggregation, sequences, defaults and yes/no values. SqlServer and LocalDB are always
    /// handled alike.
    /// </summary>
    public static class BancoDeDadosHelper
    {
        /// <summary>
        /// Retorna o tipo mais adequado a ser usado na criação de tabelas no banco, de acordo com o Banco de Dados escolhido e o <see cref="TipoDeDado"/> do campo.
        /// </summary>
        /// <param name="banco"></param>
        /// <param name="tipoDado"></param>
        /// <returns>string</returns>
        /// <exception cref="Exception"></exception>
        public static string RetornaTipoDeDadoBancoEmString(BancoDeDados banco, TipoDeDado tipoDado)
        {
            // Any failure is rethrown as a plain Exception that keeps only the message, so the
            // original exception type and stack trace are lost to callers.
            try
            {
                switch (banco)
                {
                    case BancoDeDados.MySQL:
                        return RetornaTipoDeDadoBancoMySQL(tipoDado);
                    case BancoDeDados.Oracle:
                        return RetornaTipoDeDadoBancoOracle(tipoDado);
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.LocalDB:
                        return RetornaTipoDeDadoBancoSqlServer(tipoDado);
                    case BancoDeDados.Postgre:
                        return RetornaTipoDeDadoBancoPostgres(tipoDado);
                    case BancoDeDados.SQLite:
                        return RetornaTipoDeDadoBancoSQLite(tipoDado);
                    // An engine with no mapping yields an empty string rather than an exception,
                    // so the caller builds a column with no type.
                    default:
                        return string.Empty;
                }

            }
            catch (Exception ex)
            {
                // Wrapping in a new Exception here means callers cannot catch specific exception
                // types from the per-engine methods.
                throw new Exception(ex.Message);
            }

        }

        #region Retorna tipo de dado
        /// <summary>
        /// Returns null for any TipoDeDado without a case, so a newly added enum value must be
        /// mapped in every engine method.
        /// </summary>
        private static string RetornaTipoDeDadoBancoMySQL(TipoDeDado tipo)
        {
            switch (tipo)
            {
                // Plain varchar is returned without a length; the caller has to append one when
                // building the column.
                case TipoDeDado.Texto:
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    return "varchar";
                case TipoDeDado.Memorando:
                case TipoDeDado.Hiperlink:
                case TipoDeDado.Pasta:
                    return "text";
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    return "datetime";
                case TipoDeDado.NumeroDecimal:
                    // Decimal(25, 10) leaves 15 digits before the point and 10 after it.
                    return "Decimal(25, 10)";
                case TipoDeDado.NumeroInteiro:
                    return "int";
                case TipoDeDado.NumeroLongo:
                    return "bigint";
                case TipoDeDado.Valor:
                    return "real";
                case TipoDeDado.SimNao:
                    return "tinyint";
                case TipoDeDado.Arquivo:
                case TipoDeDado.FotoIdentificacao:
                case TipoDeDado.Binario:
                case TipoDeDado.Digital:
                    return "longblob";
                case TipoDeDado.Identificador:
                    // The identity clause is part of the returned type, so it must not be combined
                    // with a separate sequence for MySQL.
                    return "int AUTO_INCREMENT";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Retorna o tipo mais adequado a ser usado na criação de tabelas no banco (SQL SERVER), de acordo com o <see cref="TipoDeDado"/> do campo.
        /// </summary>
        /// <param name="tipo">Tipo de dado do campo</param>
        /// <returns>string</returns>
        public static string RetornaTipoDeDadoBancoSqlServer(TipoDeDado tipo)
        {
            switch (tipo)
            {
                case TipoDeDado.Texto:
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    return "varchar";
                case TipoDeDado.Memorando:
                case TipoDeDado.Hiperlink:
                case TipoDeDado.Pasta:
                    return "nvarchar(max)";
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    return "datetime";
                case TipoDeDado.NumeroDecimal:
                    return "Decimal(25, 10)";
                case TipoDeDado.NumeroInteiro:
                    return "int";
                case TipoDeDado.NumeroLongo:
                    return "bigint";
                case TipoDeDado.Valor:
                    return "real";
                case TipoDeDado.SimNao:
                    // Yes/no values are stored as bit, so literals for this column come from
                    // RetornaValorSimNao as 0 or 1.
                    return "bit";
                case TipoDeDado.Arquivo:
                case TipoDeDado.FotoIdentificacao:
                case TipoDeDado.Binario:
                case TipoDeDado.Digital:
                    return "varbinary(max)";
                case TipoDeDado.Identificador:
                    // IDENTITY(1,1) starts at 1 and steps by 1; SqlServer needs no sequence
                    // because of this clause.
                    return "int IDENTITY(1,1)";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Retorna o tipo mais adequado a ser usado na criação de tabelas no banco (Postgres), de acordo com o <see cref="TipoDeDado"/> do campo.
        /// </summary>
        /// <param name="tipoDadoObjeto">Tipo de dado do campo</param>
        /// <returns>string</returns>
        public static string RetornaTipoDeDadoBancoPostgres(TipoDeDado tipoDadoObjeto)
        {
            switch (tipoDadoObjeto)
            {
                case TipoDeDado.Texto:
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    // Postgres type names come from nameof on the TipoColunaPostgres members, so
                    // renaming a member changes the generated SQL.
                    return nameof(TipoColunaPostgres.varchar);
                case TipoDeDado.Memorando:
                case TipoDeDado.Hiperlink:
                case TipoDeDado.Pasta:
                    return nameof(TipoColunaPostgres.text);
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    return nameof(TipoColunaPostgres.timestamp);
                case TipoDeDado.Valor:
                    // Valor gets numeric(19,10) here: 9 integer digits and 10 decimal places.
                    // Other engines use real or number(19,10) for it.
                    return $"{nameof(TipoColunaPostgres.numeric)}(19,10)";
                case TipoDeDado.NumeroDecimal:
                    return "decimal";
                case TipoDeDado.NumeroInteiro:
                    return nameof(TipoColunaPostgres.integer);
                case TipoDeDado.NumeroLongo:
                    return nameof(TipoColunaPostgres.bigint);
                case TipoDeDado.SimNao:
                    // Postgres stores true boolean values, which is why the yes/no conversion
                    // methods treat Postgre differently.
                    return nameof(TipoColunaPostgres.boolean);
                case TipoDeDado.Arquivo:
                case TipoDeDado.FotoIdentificacao:
                case TipoDeDado.Binario:
                case TipoDeDado.Digital:
                    return nameof(TipoColunaPostgres.bytea);
                case TipoDeDado.Identificador:
                    return nameof(TipoColunaPostgres.bigserial);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the integrated-bases and web-service tool tables use configuracaopublica as their
        /// public flag column. Every other table name, including null, gets publico.
        /// </summary>
        public static string RetornaNomeColunaPublico(string nomeTabelaFerramenta)
        {
            if (nomeTabelaFerramenta == nameof(NomeTabelasFerramentasConhecidas.cbbasesintegradas)
                || nomeTabelaFerramenta == nameof(NomeTabelasFerramentasConhecidas.cbwebservice))
            {
                return nameof(NomesColunasConhecidas.configuracaopublica);
            }
            else
            {
                return nameof(NomesColunasConhecidas.publico);
            }
        }

        /// <summary>
        /// Retorna o tipo mais adequado a ser usado na criação de tabelas no banco (Oracle), de acordo com o <see cref="TipoDeDado"/> do campo.
        /// </summary>
        /// <param name="tipo">Tipo de dado do campo</param>
        /// <returns>string</returns>
        public static string RetornaTipoDeDadoBancoOracle(TipoDeDado tipo)
        {
            switch (tipo)
            {
                case TipoDeDado.Texto:
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    return nameof(TipoColunaOracle.varchar);
                case TipoDeDado.Memorando:
                case TipoDeDado.Hiperlink:
                case TipoDeDado.Pasta:
                    // Long text is capped at 4000 characters on Oracle, unlike the unbounded text
                    // types used by the other engines.
                    return $"{nameof(TipoColunaOracle.varchar2)}(4000)";
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    return nameof(TipoColunaOracle.timestamp);
                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    return $"{nameof(TipoColunaOracle.number)}(19,10)";
                case TipoDeDado.NumeroInteiro:
                // Oracle has no identity clause here, so Identificador is a plain number(9,0) and
                // gets its values from the sequence built by RetornaCreateSequence.
                case TipoDeDado.Identificador:
                    return $"{nameof(TipoColunaOracle.number)}(9,0)";
                case TipoDeDado.NumeroLongo:
                    return nameof(TipoColunaOracle.@float);
                case TipoDeDado.SimNao:
                    // NUMBER(1) holds the 0/1 values produced for Oracle by RetornaValorSimNao.
                    return $"{nameof(TipoColunaOracle.NUMBER)}(1)";
                case TipoDeDado.Arquivo:
                case TipoDeDado.FotoIdentificacao:
                case TipoDeDado.Binario:
                case TipoDeDado.Digital:
                    return "BLOB";
                default:
                    return null;
            }
        }

        /// <summary>
        /// In SQLite dates and times are stored as REAL. Any type without a case, including text
        /// types, falls through to TEXT instead of null.
        /// </summary>
        public static string RetornaTipoDeDadoBancoSQLite(TipoDeDado tipo)
        {
            switch (tipo)
            {
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    return nameof(TipoColunaSQLite.REAL);
                case TipoDeDado.NumeroInteiro:
                case TipoDeDado.NumeroLongo:
                case TipoDeDado.SimNao:
                    return nameof(TipoColunaSQLite.INTEGER);
                case TipoDeDado.Identificador:
                    // The identifier type carries its own primary key and autoincrement clause, so
                    // the caller must not declare another primary key for SQLite.
                    return $"{nameof(TipoColunaSQLite.INTEGER)} NOT NULL primary key autoincrement ";
                case TipoDeDado.Arquivo:
                case TipoDeDado.FotoIdentificacao:
                case TipoDeDado.Binario:
                case TipoDeDado.Digital:
                    return "blob";
                default:
                    return nameof(TipoColunaSQLite.TEXT);
            }
        }
        #endregion

        /// <summary>
        /// Centraliza a chamada da função agregadora de strings de acordo com o banco de dados passado.
        /// </summary>
        /// <param name="banco">Banco de dados que vai receber a string</param>
        /// <param name="campo">Campo que vai ser agregado</param>
        /// <returns></returns>
        public static string RetornaAgregadorStrings(BancoDeDados banco, string campo, int tamanho = 10)
        {
            switch (banco)
            {
                case BancoDeDados.MySQL:
                    // Only MySQL uses DISTINCT and its default comma separator, so duplicate
                    // values appear once there but repeat on the other engines.
                    return " GROUP_CONCAT(DISTINCT CAST(" + campo + " as CHARACTER)) ";
                case BancoDeDados.Oracle:
                    // Oracle sorts the joined values by the field. The other engines leave the
                    // order up to the database.
                    return $" LISTAGG(CAST({campo} AS VARCHAR({tamanho})), ',') WITHIN GROUP(ORDER BY {campo}) ";
                case BancoDeDados.SqlServer:
                case BancoDeDados.LocalDB:
                    return " STRING_AGG(CAST(" + campo + " AS NVARCHAR(MAX)), ',') ";
                case BancoDeDados.Postgre:
                    return " STRING_AGG(CAST(" + campo + " AS TEXT), ',') ";
                case BancoDeDados.SQLite:
                    return $" group_concat(CAST({campo} AS VARCHAR({tamanho})), ',') ";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Responsável por montar o objeto de conexão com o Banco de Dados SQLite.
        /// </summary>
        /// <param name="arquivo">Caminho completo do arquivo do banco de dados</param>
        /// <returns>Conexao</returns>
        public static Conexao CriarConexaoSQLite(string arquivo)
        {
            // Returns null when the path is null or empty or the file does not exist. The file is
            // never created here.
            Conexao conexao = null;
            if (!string.IsNullOrEmpty(arquivo))
            {
                System.IO.FileInfo dados = new System.IO.FileInfo(arquivo);
                if (dados.Exists)
                {
                    conexao = new Conexao();
                    conexao.Servidor = arquivo;
                    conexao.Tipo = BancoDeDados.SQLite;
                }
            }

            return conexao;
        }

        /// <summary>
        /// Responsável por montar o objeto de conexãi com o Banco de Dados SQLite.
        /// </summary>
        /// <param name="arquivo">Arquivo do banco de dados</param>
        /// <returns>Conexao</returns>
        public static Conexao CriarConexaoSQLite(System.IO.FileInfo arquivo) => CriarConexaoSQLite(arquivo.FullName);

        /// <summary>
        /// Centraliza o retorno de valores numéricos, como Yes(1)/No(0),True(1)/False(0) e outros valores true/false para os formatos aceitos por cada banco de dados:
        /// </summary>
        /// <param name="tipoBanco"></param>
        /// <param name="valor"> Texto do valor; "false" resulta em 0 e qualquer outro valor em 1 (Postgre recebe o próprio valor)</param>
        /// <returns></returns>
        public static string RetornaValorSimNao(BancoDeDados tipoBanco, string valor)
        {
            switch (tipoBanco)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.LocalDB:
                    // Only the exact lowercase text "false" becomes 0. "False", "0", empty or null
                    // all become "1".
                    return valor == "false" ? "0" : "1";
                case BancoDeDados.Postgre:
                    // Postgres and other engines get the text unchanged, so it has to already be a
                    // valid literal for them.
                    return valor;                
                default:
                    return valor;
            }
        }

        /// <summary>
        /// Centraliza o retorno de valores numéricos, como Yes(1)/No(0),True(1)/False(0) e outros valores true/false para os formatos aceitos por cada banco de dados:
        /// </summary>
        /// <param name="tipoBanco"></param>
        /// <param name="valor"> Valor booleano a ser convertido</param>
        /// <returns></returns>
        public static string RetornaValorSimNao(BancoDeDados tipoBanco, bool valor)
        {
            switch (tipoBanco)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.LocalDB:
                    return valor ? "1" : "0";
                case BancoDeDados.Postgre:
                    return valor ? "true" : "false";                
                default:
                    // Other engines get bool.ToString(), that is "True" or "False" with a capital
                    // letter.
                    return valor.ToString();
            }
        }

        /// <summary>
        /// Retorna a expressão NOT NULL com valor default (0 ou falso) de acordo com o banco
        /// </summary>
        /// <param name="tipoBanco"></param>
        /// <returns></returns>
        public static string RetornaExpressaoDefaultBanco(BancoDeDados tipoBanco, TipoDeDado tipoDeDado = TipoDeDado.SimNao)
        {
            // NumeroInteiro defaults to 0 and every other type to a false value. For Postgres that
            // gives the text false, which only suits boolean columns.
            string valorDefault = tipoDeDado == TipoDeDado.NumeroInteiro ?
                                            "0"
                                            : RetornaValorSimNao(tipoBanco, "false");

            // Postgres and Oracle get DEFAULT before NOT NULL and the rest get the reverse. Both forms yield
            // the same column rule.
            switch (tipoBanco)
            {
                case BancoDeDados.Postgre:
                case BancoDeDados.Oracle:
                    return " DEFAULT " + valorDefault + " NOT NULL";

                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.LocalDB:
                    return " NOT NULL DEFAULT " + valorDefault;

                default:
                    return " NOT NULL DEFAULT " + valorDefault;
            }
        }

        /// <summary>
        /// Retorna 1(true) ou 0(false) em qualquer caso enviado para o banco SqlServer, MySql e Oracle
        /// </summary>
        /// <param name="valor"></param>
        /// <returns></returns>
        public static int RetornaValorBooleanoSQLEOracle(bool valor)
        {
            return valor ? 1 : 0;
        }

        /// <summary>
        /// Retorna o valor do booleano para salvar no banco de dados:
        /// </summary>
        /// <param name="tipo"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public static object RetornaValorBooleanoParaInsert(BancoDeDados tipo, bool valor)
        {
            // The Postgres provider receives a real bool; the other engines receive the int 0 or 1
            // to match their bit, tinyint or number columns.
            if (tipo == BancoDeDados.Postgre)
            {
                return valor;
            }

            return valor ? 1 : 0;
        }

        /// <summary>
        /// Converte o valor booleano do banco de dado em acordo com o banco escolhido
        /// </summary>
        /// <param name="banco"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public static bool ConverterValorBooleanoDoBanco(BancoDeDados banco, object valor)
        {
            switch (banco)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.SqlServer:
                case BancoDeDados.LocalDB:
                case BancoDeDados.MySQL:
                case BancoDeDados.SQLite:
                    // Only exactly 1 counts as true. Null, DBNull or any non-numeric value throws
                    // in Convert.ToInt32, and values such as 2 become false.
                    if (Convert.ToInt32(valor) == 1)
                        return true;
                    break;
                case BancoDeDados.Postgre:
                    // The direct cast throws when Postgres returns null or DBNull.
                    return (bool)valor;
                default:
                    break;
            }

            // Other engines always come back false, whatever the stored value.
            return false;
        }

        /// <summary>
        /// Retorna comando create sequence para cada banco, exceto para o banco SqlServer.
        /// SqlServer cria outro formato usando IDENTITY.
        /// </summary>
        /// <param name="banco"></param>
        /// <param name="nomeTabela"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public static string RetornaCreateSequence(BancoDeDados banco, string nomeTabela, string schema)
        {
            // schema is put straight in front of the sequence name, so it must already end with
            // its separator, or be empty.
            switch (banco)
            {
                case BancoDeDados.Postgre:
                    // Postgres gets an explicit start of 1, step of 1 and minimum of 1; the other
                    // engines use their defaults.
                    return $"CREATE SEQUENCE {schema}SEQUENCE_{nomeTabela} INCREMENT BY 1 START WITH 1 MINVALUE 1";

                case BancoDeDados.MySQL:
                case BancoDeDados.Oracle:
                case BancoDeDados.SQLite:
                case BancoDeDados.LocalDB:
                    return $"CREATE sequence {schema}sequence_{nomeTabela}";

                default:
                    // SqlServer falls through to this CREATE sequence too, even though its
                    // identifier columns already use IDENTITY.
                    return $"CREATE sequence {schema}sequence_{nomeTabela}";
            }
        }

        /// <summary>
        /// Retorna o nome da tabela principal de cada ferramenta:
        /// </summary>
        /// <param name="ferramenta"></param>
        /// <returns></returns>
        public static string RetornaNomeTabelaDaFerramenta(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    // This table name is a literal rather than a NomeTabelasFerramentasConhecidas
                    // member, so renaming members does not affect it.
                    return "cbboard";
                case Ferramenta.PesquisaVisual:
                    return nameof(NomeTabelasFerramentasConhecidas.cbpesquisavisual);
                case Ferramenta.PesquisaPontuada:
                    return nameof(NomeTabelasFerramentasConhecidas.cbpesquisavisualpontuada);
                case Ferramenta.Conjuntos:
                    return nameof(NomeTabelasFerramentasConhecidas.cbconjunto);
                case Ferramenta.Mapa:
                    return nameof(NomeTabelasFerramentasConhecidas.cbmapa);
                case Ferramenta.Grafico:
                // The chart and chart-template tools share one table, just as the integrated-bases
                // configuration and tool do.
                case Ferramenta.GraficoModelo:
                    return nameof(NomeTabelasFerramentasConhecidas.cbgrafico);
                case Ferramenta.Workflow:
                    return nameof(NomeTabelasFerramentasConhecidas.cbworkflow);
                case Ferramenta.ConfiguracaoBasesIntegradas:
                case Ferramenta.BasesIntegradas:
                    return nameof(NomeTabelasFerramentasConhecidas.cbbasesintegradas);
                case Ferramenta.ConfiguracaoWebService:
                    return nameof(NomeTabelasFerramentasConhecidas.cbwebservice);
                // An unmapped tool yields an empty table name, so callers get no error.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Limpa da memória os datatables passados.
        /// </summary>
        /// <param name="dataTable"></param>
        public static void LimparDados(DataTable dataTable)
        {
            dataTable.Clear();
            dataTable.Dispose();
            // A full, blocking garbage collection runs on every call, so calling this in loops
            // adds pauses.
            GC.Collect();
        }

        /// <summary>
        /// Limpa da memória os datatables passados.
        /// </summary>
        /// <param name="dataTables"></param>
        public static void LimparDados(params DataTable[] dataTables)
        {
            // Throws if the array or any element is null. Tables before the null one have already
            // been disposed by then.
            foreach (var item in dataTables)
            {
                item.Clear();
                item.Dispose();
            }
            GC.Collect();
        }
    }
}
