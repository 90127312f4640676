/*
 * Stores, deletes and searches face photos kept in two tables: CBFOTOFACE holds the image, and
 * CBFACES holds the object link, attribute name, face crop and 128 feature columns f001..f128,
 * joined through idfotoface. Each instance fixes an analysis connection, a schema prefix taken
 * from GetSchema and a shared DBHelper; some methods use that shared Helper, while others open a
 * fresh DBHelper on the same connection. Inserir writes the photo row first, because its generated
 * ID is written literally into the face row. The Excluir methods gather the matching idfotoface
 * values into one comma-separated string with a database aggregate and then delete from both
 * tables. GetComparacaoComBancoDeFotos passes a feature vector to fnfotoface_calcula_metrica for a
 * ranked search, and Recuperar rebuilds a FotoFace from the joined rows.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using System.Data.Common;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    public class FotoFaceDAL
    {
        /// <summary>
        /// Every constructor sets this, and Schema is derived from it right after.
        /// </summary>
        private Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// Prepended directly to table and function names, for example Schema + "cbfotoface", so
        /// any separator must already be part of the value.
        /// </summary>
        private string Schema { get; set; }
        /// <summary>
        /// Shared by the methods that don't create their own helper; the Oracle branch reads
        /// Helper.cmd after executing, so the last command's parameters are reachable there.
        /// </summary>
        public DBHelper Helper { get; set; }

        public FotoFaceDAL(Conexao conexao)
        {
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            this.ConexaoAnalise = conexao;
            this.Schema = ConexaoAnalise.GetSchema();
            Helper = new DBHelper(ConexaoAnalise);
        }

        /// <summary>
        /// Passing null makes the property access throw NullReferenceException, since this overload
        /// has no explicit check.
        /// </summary>
        public FotoFaceDAL(ConexaoCaseboard conexao)
        {
            this.ConexaoAnalise = conexao.ConexaoServidorAnalise;
            this.Schema = ConexaoAnalise.GetSchema();
            Helper = new DBHelper(ConexaoAnalise);
        }

        /// <summary>
        /// Adopts an existing helper, so this instance works on that helper's connection and takes
        /// its Conexao and schema from it.
        /// </summary>
        public FotoFaceDAL(DBHelper dbHelper)
        {
            Helper = dbHelper;
            ConexaoAnalise = Helper.Conexao;
            Schema = ConexaoAnalise.GetSchema();
        }

        public void Inserir(FotoFace fotoFace, Usuario usuario, bool fecharConexao = false)
        {
            try
            {
                string sql = string.Empty;

                // The dialect comes from Helper.Conexao.Tipo, and NETEZZA has no case in this
                // switch.
                switch (Helper.Conexao.Tipo)
                {
                    case BancoDeDados.SqlServer:
                        sql = "INSERT INTO " + Schema + "cbfotoface (foto, datacriacao, usuarioidcriacao, nomearquivo) VALUES (@pFoto, @pdatacriacao, @pusuarioidcriacao, @pnomearquivo) SELECT @@IDENTITY";
                        break;
                    case BancoDeDados.MySQL:
                        sql = "INSERT INTO " + Schema + "cbfotoface (foto, datacriacao, usuarioidcriacao, nomearquivo) VALUES (@pFoto, @pdatacriacao, @pusuarioidcriacao, @pnomearquivo); SELECT LAST_INSERT_ID();";
                        break;
                    case BancoDeDados.Oracle:
                        // Oracle takes the ID from the schema's sequence and returns it through
                        // the :pIDRetorno output parameter.
                        sql = $"INSERT INTO {Schema}CBFOTOFACE (ID, foto, datacriacao, usuarioidcriacao, nomearquivo) " +
                                $"VALUES ({Schema}SEQUENCE_CBFOTOFACE.NextVal, :pFoto, :pdatacriacao, :pusuarioidcriacao, :pnomearquivo) " +
                                "RETURNING ID INTO :pIDRetorno";
                        break;
                    case BancoDeDados.Postgre:
                        sql = "INSERT INTO " + Schema + "CBFOTOFACE (foto, datacriacao, usuarioidcriacao, nomearquivo) VALUES (:pFoto, :pdatacriacao, :pusuarioidcriacao, :pnomearquivo) returning id";
                        break;
                }
                List<DBHelper.Parametro> lstParametrosBanco = new List<DBHelper.Parametro>();
                lstParametrosBanco.Add(new DBHelper.Parametro("pFoto", fotoFace.Imagem));
                // The creation date is taken from the local clock.
                lstParametrosBanco.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                lstParametrosBanco.Add(new DBHelper.Parametro("pusuarioidcriacao", usuario.UsuarioID));
                lstParametrosBanco.Add(new DBHelper.Parametro("pnomearquivo", fotoFace.NomeArquivo));

                switch (Helper.Conexao.Tipo)
                {
                    case BancoDeDados.Oracle:
                        lstParametrosBanco.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        // The statement is upper-cased before execution, placeholder names
                        // included.
                        Helper.ExecuteNonQuery(sql.ToUpper(), lstParametrosBanco, fecharConexao);
                        fotoFace.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRetorno"].Value);
                        Helper.cmd.Dispose();
                        break;

                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        // The ID is the first value returned by the insert batch: @@IDENTITY,
                        // LAST_INSERT_ID() or the RETURNING row.
                        fotoFace.ID = Convert.ToInt32(Helper.ExecuteScalar(sql, lstParametrosBanco, fecharConexao));
                        break;
                }

                StringBuilder sqlBuilder = new StringBuilder();

                sqlBuilder.Append($"INSERT INTO {Schema}CBFACES(idfotoface, idobjeto, nomeatributo, tipoobjeto, foto");
                // Appends the 128 feature column names: i = 0 gives ", f001" and i = 127 gives ",
                // f128", because the "000" format pads to three digits.
                for (int i = 0; i < 128; i++)
                {
                    sqlBuilder.Append(", f" + (i + 1).ToString("000"));
                }
                // The photo ID, ObjetoID and TipoObjeto (cast to int) are written into the text as
                // literals; only the attribute name and the face image are bound as parameters.
                sqlBuilder.Append($") VALUES ({fotoFace.ID}, {fotoFace.ObjetoID}, :pnomeatributo, {(int)fotoFace.TipoObjeto}, :pfoto");
                // Features are joined with '|' first, so culture decimal commas can become dots
                // before '|' turns into the column separator; for example, {0,5; -1,25} under a
                // comma culture gives "0,5|-1,25", then "0.5|-1.25", then "0.5,-1.25". Features
                // must hold 128 values to match the column list.
                sqlBuilder.Append(", " + String.Join("|", fotoFace.Features).Replace(',', '.').Replace('|', ','));
                sqlBuilder.Append(")");

                lstParametrosBanco = new List<DBHelper.Parametro>();
                lstParametrosBanco.Add(new DBHelper.Parametro("pnomeatributo", fotoFace.NomeAtributo));
                lstParametrosBanco.Add(new DBHelper.Parametro("pfoto", fotoFace.Imagem));
                if (Helper.Provider == BancoDeDados.Oracle)
                {
                    sql = sql.ToUpper();
                }
                
                Helper.ExecuteNonQuery(sqlBuilder.ToString(), lstParametrosBanco, fecharConexao);
            }
            catch (Exception e)
            {
                // The exception is rethrown as a plain Exception that carries only the message, so
                // the original type and stack trace are lost.
                throw new Exception(e.Message);
            }

        }

        public void ExcluirPorAtributoDoObjeto(Entidade entidade, AtributoModelo atributoModelo, Usuario usuario)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            string sql = string.Empty;
            if (ConexaoAnalise.Tipo == BancoDeDados.Oracle)
            {
                sql = string.Format("SELECT LISTAGG(CAST(idfotoface AS VARCHAR(10)), ',') as ids FROM {0}CBFACES WHERE idobjeto = {1} and nomeatributo = {2} ", Schema, entidade.IdBanco, atributoModelo.Nome);
            }
            else
            {
                sql = string.Format("SELECT string_agg(CAST(idfotoface AS VARCHAR(10)), ',') as ids FROM {0}cbfaces WHERE idobjeto = {1} and nomeatributo = {2}", Schema, entidade.IdBanco, atributoModelo.Nome);
            }
        }

        public DataTable GetFacesDoBanco()
        {
            try
            {
                string sql = @"SELECT * FROM cbfaces";
                // Returns every row and column of cbfaces as the first table filled by
                // DataAdapter.
                return Helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        public void Excluir(FotoFace fotoface, Usuario usuario)
        {
            // Runs on its own DBHelper rather than the shared Helper.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            string sql = string.Empty;

            // Oracle aggregates with LISTAGG and every other provider with string_agg; both
            // produce a string such as "12,15" that is spliced into the IN lists below.
            if (ConexaoAnalise.Tipo == BancoDeDados.Oracle)
            {
                sql = string.Format("SELECT LISTAGG(CAST(idfotoface AS VARCHAR(10)), ',') as ids FROM {0}CBFACES WHERE idobjeto = {1} and nomeatributo = :pNomeAtributo ", Schema, fotoface.ObjetoID);
            }
            else
            {
                sql = string.Format("SELECT string_agg(CAST(idfotoface AS VARCHAR(10)), ',') as ids FROM {0}cbfaces WHERE idobjeto = {1} and nomeatributo = :pNomeAtributo", Schema, fotoface.ObjetoID);
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pNomeAtributo", fotoface.NomeAtributo) };
            // An aggregate over no matching rows yields SQL NULL; if that reaches here as DBNull,
            // its ToString is empty and the method returns without deleting.
            string ids = helper.ExecuteScalar(sql, parametros, false).ToString();
            if (string.IsNullOrEmpty(ids))
            {
                return;
            }
            // Photo rows are deleted by ID first; the face rows are then deleted by idfotoface,
            // limited to the same attribute name.
            sql = string.Format("DELETE FROM {0}CBFOTOFACE WHERE id in ({1})", Schema, ids);
            helper.ExecuteNonQuery(sql);

            sql = string.Format("DELETE FROM {0}CBFACES WHERE idfotoface in ({1}) and nomeatributo = :pNomeAtributo", Schema, ids);
            parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pNomeAtributo", fotoface.NomeAtributo) };
            helper.ExecuteNonQuery(sql, parametros, false);
        }

        public void Excluir(int idObjeto, string nomeAtributo, Usuario usuario, bool fecharConexao = false)
        {
            // Same sequence as the overload above, but on the shared Helper, with the aggregate
            // expression chosen per provider by BancoDeDadosHelper.RetornaAgregadorStrings.
            string sql = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "idfotoface", 10)} as ids " +
                $"FROM {Schema}CBFACES WHERE idobjeto = {idObjeto} and nomeatributo = :pNomeAtributo ";
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pNomeAtributo", nomeAtributo) };
            // fecharConexao is handed to the lookup and to both deletes.
            string ids = Helper.ExecuteScalar(sql, parametros, fecharConexao).ToString();

            if (!string.IsNullOrEmpty(ids))
            {
                sql = $"DELETE FROM {Schema}CBFOTOFACE WHERE id in ({ids})";
                Helper.ExecuteNonQuery(sql, fecharConexao);

                sql = $"DELETE FROM {Schema}CBFACES WHERE idfotoface in ({ids}) and nomeatributo = :pNomeAtributo";
                parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pNomeAtributo", nomeAtributo) };
                Helper.ExecuteNonQuery(sql, parametros, fecharConexao);
            }
        }

        public void ExcluirPeloIdDoObjeto(int idEntidade, Usuario usuario, DBHelper helper)
        {
        }

        public DataTable GetComparacaoComBancoDeFotos(FotoFace foto, double tolerancia, double corte, int limite, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                // Features are joined with '|' and culture decimal commas become dots; only the
                // SqlServer/NETEZZA branch changes '|' to ','.
                string features = String.Join("|", foto.Features).Replace(',', '.');

                string sql = String.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle passes the '|'-separated string, and corte is scaled to a
                        // fraction: corte 85 becomes 0.85, with any decimal comma replaced by a
                        // dot. FETCH FIRST caps the rows at limite.
                        sql = "SELECT * FROM " + Schema + "fnfotoface_calcula_metrica('" + features + "', " + (corte / 100).ToString().Replace(',', '.') + ") FETCH FIRST " + limite.ToString() + " ROWS ONLY";
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.NETEZZA:
                        features = features.Replace('|', ',');
                        // SQL Server and NETEZZA cap the rows with TOP limite.
                        sql = "SELECT TOP " + limite + " * FROM " + Schema + "fnfotoface_calcula_metrica(" + "'" + features + "', " + (corte / 100).ToString().Replace(',', '.') + ")";
                        break;
                    case BancoDeDados.Postgre:
                        sql = "SELECT * FROM " + Schema + "fnfotoface_calcula_metrica(" + "'" + features + "', " + (corte / 100).ToString().Replace(',', '.') + $") LIMIT {limite}";
                        break;
                    case BancoDeDados.MySQL:
                        // MySQL first calls a procedure of that name, then reads
                        // caseboard.tblResults by that fixed name, aliasing its Temp columns to
                        // idFace, metrica, distancia, soma and fotoFace, the result shape this
                        // branch returns.
                        sql = "CALL " + Schema + "fnfotoface_calcula_metrica(" + "'" + features + "', " + (corte / 100).ToString().Replace(',', '.') + ")";
                        Helper.ExecuteNonQuery(sql, false);

                        sql = $"SELECT idFaceTemp as idFace, metricaTemp as metrica, distanciaTemp as distancia, somaTemp as soma, fotoFaceTemp as fotoFace FROM caseboard.tblResults LIMIT {limite}";
                        break;
                }

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable GetImagensParaReprocessar()
        {
            string sql = string.Empty;
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);

                // Oracle gets upper-case identifiers; the other three providers share identical
                // lower-case text.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = "SELECT ID, IDOBJETO, FOTO FROM " + Schema + "CBFACES";
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql = "SELECT id, idobjeto, foto FROM " + Schema + "cbfaces";
                        break;
                    case BancoDeDados.Postgre:
                        sql = "SELECT id, idobjeto, foto FROM " + Schema + "cbfaces";
                        break;
                }

                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        public int GetContagemDeFaces()
        {
            string sql = string.Empty;

            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);

                sql = "SELECT COUNT(*) FROM " + Schema + "CBFACES";

                // Returns the total number of CBFACES rows as an int.
                return Convert.ToInt32(helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// item.Key is the CBFACES row id, and item.Value.Features supplies one SET assignment per
        /// element.
        /// </summary>
        public void Alterar(KeyValuePair<int, FotoFace> item)
        {
            string sql = string.Empty;

            try
            {
                sql = "UPDATE " + Schema + "cbfaces SET ";

                for (int x = 0; x < item.Value.Features.Length; x++)
                {
                    // Builds "f001 = 0.1,f002 = 0.2," for {0.1, 0.2}; the Replace turns culture
                    // decimal commas into dots.
                    sql += $"f{(x + 1).ToString("000")} = {item.Value.Features[x].ToString().Replace(",", ".")},";
                }

                // Drops the trailing comma left by the loop before the WHERE clause is added.
                sql = sql.Remove(sql.Length - 1);

                sql += $" WHERE id = {item.Key}";

                Helper.ExecuteNonQuery(sql);
            }
            catch
            {
                // On failure the shared helper's connection is closed unless it is already Closed,
                // and the original exception is rethrown with its stack intact.
                if (Helper.ConexaoStatus != ConnectionState.Closed)
                {
                    Helper.ConexaoFechar();
                }
                throw;
            }
        }

        public void AtualizarIDObjeto(_solrezo.Caseboard.Entities.FotoFace fotoFace, int idEntidade, _solrezo.Caseboard.Entities.Usuario usuario)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            // Moves a face row to another object, matched by photo ID and attribute name, on a
            // fresh helper that is told to close.
            string sql = string.Format("UPDATE {0}CBFACES SET idobjeto = {1} WHERE idfotoface = {2} and nomeatributo = :pNomeAtributo", Schema, idEntidade, fotoFace.ID);
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pNomeAtributo", fotoFace.NomeAtributo) };
            helper.ExecuteNonQuery(sql, parametros, true);
        }

        public void ExcluirPelosIdsDosObjetos(string objeosIDS, Usuario usuario, bool fecharConexao = true)
        {
            try
            {
                // The caller's comma-separated object IDs are normalized by FormatarListaDeIds
                // before being placed in the IN list.
                string sql = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "idfotoface", 10)} as ids FROM {Schema}CBFACES WHERE idobjeto IN ({FormatarListaDeIds(objeosIDS)})";
                string ids = Helper.ExecuteScalar(sql, fecharConexao).ToString();

                if (!string.IsNullOrEmpty(ids))
                {
                    sql = $"DELETE FROM {Schema}CBFOTOFACE WHERE ID IN ({ids})";
                    Helper.ExecuteNonQuery(sql, fecharConexao);

                    // Like the other Excluir methods, this one matches face rows by idfotoface.
                    sql = $"DELETE FROM {Schema}CBFACES WHERE idfotoface IN ({ids})";
                    Helper.ExecuteNonQuery(sql, fecharConexao);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private static string FormatarListaDeIds(string ids)
        {
            // Splits on commas, drops empty entries and parses each piece as a long with the
            // invariant culture; NumberStyles.Integer accepts surrounding spaces and a sign, so "
            // 4, 9,,12" becomes "4,9,12", while a non-numeric piece throws FormatException.
            return string.Join(",", ids.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => long.Parse(s, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture)));
        }

        public FotoFace Recuperar(int idFotoface)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                // The argument is matched against the CBFACES row id (b.id), with the photo row
                // joined through b.idfotoface; a.foto is aliased as imagem so it doesn't clash
                // with b.foto.
                string sql = string.Format("SELECT a.id, a.datacriacao, a.usuarioidcriacao, a.dataalteracao, a.usuarioidalteracao, a.foto as imagem, b.* FROM {0}CBFOTOFACE a, {0}CBFACES b WHERE a.id = b.idfotoface AND b.id = {1}", Schema, idFotoface);

                // Returns null when no row matches; the query is run once for this check and again
                // to read the first row.
                if (helper.DataAdapter(sql).Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                DataRow dr = helper.DataAdapter(sql).Tables[0].Rows[0];

                FotoFace fotoFace = new FotoFace();
                // ID is set to the argument passed in, not to a.id.
                fotoFace.ID = idFotoface;
                fotoFace.Imagem = (Byte[])dr["imagem"];
                fotoFace.ObjetoID = Convert.ToInt32(dr["idobjeto"]);
                fotoFace.TipoObjeto = (TipoObjeto)Convert.ToInt32(dr["tipoobjeto"]);
                fotoFace.ImagemFace = (Byte[])dr["foto"];
                fotoFace.Features = new float[128];

                for (int x = 0; x < 128; x++)
                {
                    // Each value is converted with ToString and parsed back with float.Parse, both
                    // under the current culture.
                    fotoFace.Features[x] = float.Parse(dr["f" + (x + 1).ToString("000")].ToString());
                }

                return fotoFace;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
