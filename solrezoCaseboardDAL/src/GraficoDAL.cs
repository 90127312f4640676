/*
 * Stores and reads chart files in the CBGRAFICO table of the analysis database, with SQL for
 * Oracle, Postgre, SQL Server, Azure SQL and MySQL. Each constructor resolves the analysis
 * connection and a schema prefix that every statement puts in front of its table name. Most
 * statements are written with colon parameter markers and, for SQL Server and Azure SQL, rewritten
 * to @ markers just before execution, while the insert carries one hand-written statement per
 * provider. InserirGrafico, AlterarGrafico and ExcluirGrafico write an audit entry through LogDAL
 * after their statement runs, and both reads map rows to ArquivoCaseboard through PopulaGrafico.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    public class GraficoDAL
    {
        /// <summary>
        /// Holds the connection set passed in or built by a constructor; the methods below read
        /// only ConexaoAnalise.
        /// </summary>
        ConexaoCaseboard Conexoes { get; set; }
        /// <summary>
        /// Analysis connection used to build per-call DBHelper and LogDAL instances, and whose Tipo
        /// selects the parameter-marker rewrite and boolean conversion.
        /// </summary>
        Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// Shared helper whose Provider picks the insert dialect and whose command InserirGrafico
        /// reads the Oracle output parameter from.
        /// </summary>
        DBHelper Helper { get; set; }
        /// <summary>
        /// Prefix placed directly before table and sequence names, so whatever GetSchema returns,
        /// including any separator, becomes part of each name.
        /// </summary>
        String Schema = string.Empty;

        /// <summary>
        /// Both the analysis and history connections must be set, although only the analysis one is
        /// kept for use; a null conexoes itself fails on the first property access.
        /// </summary>
        public GraficoDAL(ConexaoCaseboard conexoes)
        {
            if (conexoes.ConexaoServidorAnalise == null || conexoes.ConexaoServidorHistorico == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }
            this.Conexoes = conexoes;
            this.ConexaoAnalise = conexoes.ConexaoServidorAnalise;

            this.Helper = new DBHelper(conexoes.ConexaoServidorAnalise);
            Schema = Helper.Conexao.GetSchema();
        }
        /// <summary>
        /// Builds a ConexaoCaseboard holding only the helper's connection as the analysis server,
        /// leaving the history connection unset.
        /// </summary>
        public GraficoDAL(DBHelper helper)
        {
            this.Helper = helper;
            this.Conexoes = new ConexaoCaseboard();
            this.Conexoes.ConexaoServidorAnalise = helper.Conexao;
            this.ConexaoAnalise = helper.Conexao;
            this.Schema = Helper.Conexao.GetSchema();
        }
        /// <summary>
        /// The dictionary must contain a TipoConexao.Analise entry, otherwise the indexer throws
        /// KeyNotFoundException; other entries are ignored.
        /// </summary>
        public GraficoDAL(Dictionary<TipoConexao, DBHelper> helpers)
        {
            this.Helper = helpers[TipoConexao.Analise];
            this.Conexoes = new ConexaoCaseboard();
            this.Conexoes.ConexaoServidorAnalise = helpers[TipoConexao.Analise].Conexao;
            this.ConexaoAnalise = helpers[TipoConexao.Analise].Conexao;
            this.Schema = Helper.Conexao.GetSchema();
        }

        /// <summary>
        /// Inserts a chart row, obtains its generated ID in the way each provider supports, audits
        /// the insert and returns that ID.
        /// </summary>
        public Int32 InserirGrafico(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            int IDRetorno = 0;
            List<DBHelper.Parametro> Parametros = new List<DBHelper.Parametro>();
            Parametros.Add(new DBHelper.Parametro("pDataCriacao", arquivo.DataCriacao));
            Parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", arquivo.IDUsuarioCriacao));
            Parametros.Add(new DBHelper.Parametro("pNome", arquivo.NomeArquivo));
            Parametros.Add(new DBHelper.Parametro("pGrafico", arquivo.ArquivoBinario));
            Parametros.Add(new DBHelper.Parametro("pPastaId", arquivo.IDPasta));
            // Booleans go through a provider-specific helper before binding, as the flag columns
            // may be stored differently per database.
            Parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, arquivo.Publico)));
            Parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, arquivo.Editavel)));

            string sql = string.Empty;
            // A provider not listed here runs no statement, so IDRetorno stays 0 and that 0 is
            // both audited and returned.
            switch (Helper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Oracle fills ID from the SEQUENCE_CBGRAFICO sequence and hands the new value
                    // back through RETURNING INTO an output parameter.
                    sql = $"INSERT INTO {Schema}cbGrafico (ID, DataCriacao, UsuarioIDCriacao, Nome, Grafico, PastaId, Publico, Editavel)  " +
                               $"VALUES ({Schema}SEQUENCE_CBGRAFICO.NextVal, :pDataCriacao, :pUsuarioIdCriacao, :pNome, :pGrafico, :pPastaId, :pPublico, :pEditavel) " +
                               $"RETURNING ID INTO :pIDRetorno";

                    // The output parameter is added only in this branch, after the shared
                    // parameters, so other providers never see it.
                    Parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));

                    Helper.ExecuteNonQuery(sql, Parametros, false, false);

                    // The value is read from the helper's current command after execution, and
                    // that command is disposed only afterwards.
                    IDRetorno = Convert.ToInt32(Helper.cmd.Parameters["pIDRetorno"].Value);
                    Helper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    // Postgre leaves ID to the table and returns it as a single-value result read
                    // by ExecuteScalar.
                    sql = $"INSERT INTO {Schema}cbgrafico (DataCriacao, UsuarioIDCriacao, Nome, Grafico,PastaId, Publico, Editavel) " +
                               $"VALUES (:pDataCriacao, :pUsuarioIdCriacao, :pNome, :pGrafico, :pPastaId, :pPublico, :pEditavel) " +
                               $"RETURNING ID";

                    IDRetorno = Convert.ToInt32(Helper.ExecuteScalar(sql, Parametros, true));
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.AzureSQL:
                    // The insert and SELECT @@IDENTITY run as one batch, so ExecuteScalar returns
                    // the identity value produced by the insert.
                    sql = $"INSERT INTO {Schema}cbGrafico (DataCriacao, UsuarioIDCriacao, Nome, Grafico, PastaId, Publico, Editavel) " +
                               $"VALUES (@pDataCriacao, @pUsuarioIdCriacao, @pNome, @pGrafico, @pPastaId, @pPublico, @pEditavel) " +
                               $"SELECT @@IDENTITY";
                    IDRetorno = Convert.ToInt32(Helper.ExecuteScalar(sql, Parametros, true));
                    break;
                case BancoDeDados.MySQL:
                    // The insert and SELECT LAST_INSERT_ID() are sent as two statements, and
                    // ExecuteScalar returns the value from the select.
                    sql = $"INSERT INTO {Schema}cbGrafico (DataCriacao, UsuarioIDCriacao, Nome, Grafico, PastaId, Publico, Editavel) " +
                               $"VALUES (@pDataCriacao, @pUsuarioIdCriacao, @pNome, @pGrafico, @pPastaId, @pPublico, @pEditavel); " +
                               $"SELECT LAST_INSERT_ID();";
                    IDRetorno = Convert.ToInt32(Helper.ExecuteScalar(sql, Parametros, true));
                    break;
            }


            // The audit entry uses IDRetorno, so it records the newly generated ID.
            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID,
                                         usuario.Login,
                                         IDRetorno,
                                         EnumsTransform.RetornaStringTipoDeArquivo(arquivo.Tipo),
                                         Lang.Label("Inserir"),
                                         Lang.Message("Inserir_Arquivo_Grafico"),
                                         (int)ferramenta,
                                         Lang.Label("Sucesso"),
                                         ipMaquina,
                                         "",
                                         this.ConexaoAnalise);

            return IDRetorno;
        }

        /// <summary>
        /// Changes the public and editable flags of a chart, stamping the change time and user; no
        /// audit entry is written.
        /// </summary>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int graficoID)
        {
            // The creator filter means only the chart's creator changes it; for anyone else no row
            // matches and the flags stay as they were.
            var sql = $@"
                UPDATE {Schema}CBGRAFICO SET 
                    PUBLICO = :pPublico,
                    EDITAVEL = :pEditavel,
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
            ";
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, publico)));
            parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, editavel)));
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", graficoID));
            // The same usuarioID is bound twice, as the user recorded for the change and as the
            // required creator.
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            // Replace rewrites every colon in the text, so the statement must contain colons only
            // as parameter markers.
            helper.ExecuteNonQuery((ConexaoAnalise.Tipo == BancoDeDados.SqlServer || ConexaoAnalise.Tipo == BancoDeDados.AzureSQL) ? sql.Replace(':', '@') : sql, parametros, true);
        }

        /// <summary>
        /// Overwrites a chart's content, folder and optionally name, then audits the change; unlike
        /// the flag update, the WHERE clause has no creator filter.
        /// </summary>
        public void AlterarGrafico(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {

            // Only negative IDs are rejected, so an ID of 0 passes and simply matches whatever row
            // has ID 0.
            if (arquivo.ID < 0)
            {
                throw new Exception(Lang.Message("ID_do_p0_nao_pode_ser_menor_que_Zero", Lang.Label("Grafico")));
            }
            if (arquivo.IDUsuarioCriacao < 0)
            {
                throw new Exception(Lang.Message("ID_do_p0_nao_pode_ser_menor_que_Zero", Lang.Label("Usuario")));
            }
            // A null ArquivoBinario throws NullReferenceException here instead of the localized
            // message.
            if (arquivo.ArquivoBinario.Length == 0)
            {
                throw new Exception(Lang.Message("O_p0_nao_pode_estar_vazio", Lang.Label("Grafico")));
            }

            string updateSql;
            // A null name selects the statement without NOME, keeping the stored name; an empty
            // string still overwrites it.
            if (arquivo.NomeArquivo == null)
            {
                updateSql = $@"
                UPDATE {Schema}CBGRAFICO SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    GRAFICO = :pGrafico,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ";
            }
            else
            {
                updateSql = $@"
                UPDATE {Schema}CBGRAFICO SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    NOME = :pNome, 
                    GRAFICO = :pGrafico,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ";
            }

            List<DBHelper.Parametro> Parametros = new List<DBHelper.Parametro>();
            Parametros.Add(new DBHelper.Parametro("pDataAlteracao", arquivo.DataUltimaAlteracao));
            Parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivo.IDUsuarioAlteracao));
            // pNome is bound only when the statement contains :pNome, keeping the parameter list
            // matched to the chosen SQL.
            if (arquivo.NomeArquivo != null)
            {
                Parametros.Add(new DBHelper.Parametro("pNome", arquivo.NomeArquivo));
            }
            Parametros.Add(new DBHelper.Parametro("pGrafico", arquivo.ArquivoBinario));
            Parametros.Add(new DBHelper.Parametro("pPastaId", arquivo.IDPasta));
            Parametros.Add(new DBHelper.Parametro("pID", arquivo.ID));

            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            // The audit entry below is written after this call returns, whether or not a row
            // matched the ID.
            helper.ExecuteNonQuery((ConexaoAnalise.Tipo == BancoDeDados.SqlServer || ConexaoAnalise.Tipo == BancoDeDados.AzureSQL) ? updateSql.Replace(':', '@') : updateSql, Parametros, true);

            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID,
                                         usuario.Login,
                                         arquivo.ID,
                                         EnumsTransform.RetornaStringTipoDeArquivo(arquivo.Tipo),
                                         Lang.Label("Alterar"),
                                         Lang.Message("Alterar_Arquivo_Grafico"),
                                         (int)ferramenta,
                                         Lang.Label("Sucesso"),
                                         ipMaquina,
                                         "",
                                         this.ConexaoAnalise);
        }
        /// <summary>
        /// Deletes a chart only if the given user created it, then audits the deletion under a
        /// fixed chart-model label, since no file object is passed.
        /// </summary>
        public void ExcluirGrafico(Usuario usuario, int graficoID, Ferramenta ferramenta,string ipMaquina)
        {
            var sql = $@"
                DELETE FROM {Schema}CBGRAFICO
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
              ";
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", graficoID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            // The audit entry is written after the delete runs, without checking how many rows
            // were removed.
            helper.ExecuteNonQuery((ConexaoAnalise.Tipo == BancoDeDados.SqlServer || ConexaoAnalise.Tipo == BancoDeDados.AzureSQL) ? sql.Replace(':', '@') : sql, parametros, true);

            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID,
                                         usuario.Login,
                                         graficoID,
                                         Lang.Label("Modelo_de_Grafico"),
                                         Lang.Label("Excluir"),
                                         Lang.Message("Excluir_Arquivo_Grafico"),
                                         (int)ferramenta,
                                         Lang.Label("Sucesso"),
                                         ipMaquina,
                                         "",
                                         this.ConexaoAnalise);
        }
        /// <summary>
        /// Maps the current reader row to an ArquivoCaseboard, relying on the uppercase column
        /// aliases used by both queries and forcing Tipo to Ferramenta.Grafico.
        /// </summary>
        ArquivoCaseboard PopulaGrafico(DbDataReader dr)
        {
            ArquivoCaseboard arquivo = new ArquivoCaseboard();

            arquivo.Tipo = Ferramenta.Grafico;
            arquivo.ID = Convert.ToInt32(dr["ID"]);
            arquivo.NomeArquivo = dr["NOME"].ToString();
            arquivo.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            // Flag columns are converted according to the analysis connection's provider,
            // mirroring the conversion used when writing them.
            arquivo.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(ConexaoAnalise.Tipo, dr["PUBLICO"]);
            arquivo.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(ConexaoAnalise.Tipo, dr["EDITAVEL"]);
            arquivo.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            arquivo.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            // The cast requires GRAFICO to hold bytes; a null column would make it throw
            // InvalidCastException.
            arquivo.ArquivoBinario = (byte[])dr["GRAFICO"];
            // A database null turns into an empty string through ToString, so unset alteration
            // columns are skipped and the properties keep their defaults.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                arquivo.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }
            if (dr["USUARIOIDALTERACAO"].ToString() != "")
            {
                arquivo.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);
            }

            return arquivo;
        }
        /// <summary>
        /// Returns public charts made by other users, ordered by name; the caller's own charts are
        /// excluded even when public.
        /// </summary>
        public List<ArquivoCaseboard> GetGraficosPublicas(int usuarioLogadoID)
        {
            var arquivos = new List<ArquivoCaseboard>();

            // Public rows are matched by comparing PUBLICO with the text '1', so this finds only
            // rows whose stored flag compares equal to that literal.
            var sql = $@"
                SELECT A.ID AS ID, 
                       A.PASTAID AS PASTAID, 
                       A.NOME AS NOME, 
                       A.DATACRIACAO AS DATACRIACAO, 
                       A.DATAALTERACAO AS DATAALTERACAO, 
                       A.PUBLICO AS PUBLICO, 
                       A.EDITAVEL AS EDITAVEL, 
                       A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, 
                       A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, 
                       A.GRAFICO AS GRAFICO
                FROM {Schema}CBGRAFICO A 
                WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
            ";

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            // Rows are read one at a time and mapped in reader order, so the list keeps the ORDER
            // BY A.NOME sequence.
            var dr = helper.ExecuteReader((ConexaoAnalise.Tipo == BancoDeDados.SqlServer || ConexaoAnalise.Tipo == BancoDeDados.AzureSQL) ? sql.Replace(':', '@') : sql, parametros);
            while (dr.Read())
            {
                arquivos.Add(PopulaGrafico(dr));
            }
            // The reader is disposed only after every row has been mapped, as PopulaGrafico reads
            // from the live row.
            dr.Dispose();
            return arquivos;
        }
        /// <summary>
        /// Returns every chart the given user created, public or not, ordered by name.
        /// </summary>
        public List<ArquivoCaseboard> GetGraficosDoUsuario(int usuarioLogadoID)
        {
            var arquivos = new List<ArquivoCaseboard>();

            var sql = $@"
                SELECT A.ID AS ID,
                A.PASTAID AS PASTAID, 
                A.NOME AS NOME,
                A.DATACRIACAO AS DATACRIACAO, 
                A.DATAALTERACAO AS DATAALTERACAO, 
                A.PUBLICO AS PUBLICO, 
                A.EDITAVEL AS EDITAVEL, 
                A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, 
                A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, 
                A.GRAFICO AS GRAFICO
                FROM {Schema}CBGRAFICO A
                WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
            ";

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            // The dialect check here uses the new helper's Provider instead of
            // ConexaoAnalise.Tipo, which the other methods use.
            var dr = helper.ExecuteReader((helper.Provider == BancoDeDados.SqlServer || helper.Provider == BancoDeDados.AzureSQL) ? sql.Replace(':', '@') : sql, parametros);

            while (dr.Read())
            {
                arquivos.Add(PopulaGrafico(dr));
            }
            dr.Dispose();
            return arquivos;
        }
    }
}
