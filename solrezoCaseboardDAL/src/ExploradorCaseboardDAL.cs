/*
 * Inserts a folder row into cbpastasusuario for a user and returns the new folder key, picking one
 * of four SQL texts by database provider. The constructor requires a Conexao, and each insert
 * builds its own DBHelper from that connection's string and type. Under Oracle the key comes from
 * a sequence and is read back through an output parameter. Under the other providers it is read as
 * the scalar result of the insert batch.
 */
using System;
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Classe repositório para a caseboard
    /// </summary>
    public class ExploradorCaseboardDAL
    {
        /// <summary>
        /// Connection whose ConnectionString and Tipo feed every DBHelper this class creates;
        /// assigned once in the constructor.
        /// </summary>
        private Conexao _conexao;

        public ExploradorCaseboardDAL(Conexao conexao)
        {
            // A null connection is rejected here, so InserirPastaDoUsuario can read _conexao
            // without checking it.
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }
            _conexao = conexao;
        }

        public int InserirPastaDoUsuario(int usuarioID, string nomePasta, string idPastaPai)
        {
            // Returned unchanged, as 0, when helper.Provider matches none of the switch cases.
            int codigoPasta = 0;

            // Text used in the Oracle case: the sequence supplies the key, and RETURNING ... INTO
            // hands it back through the :pIDRetorno output parameter added below.
            string sqlMySQLPRO = @"
                INSERT INTO cbpastasusuario 
                (
                    pastaid,
                    pastapaiid, 
                    usuarioid, 
                    nome
               ) 
                    VALUES 
               (
                    SEQUENCE_CBPASTAUSUARIO.NextVal, 
                    :pPastaPaiId, 
                    :pUsuarioId, 
                    :pNome
               )
               RETURNING ID INTO :pIDRetorno 
            ";

            // Text used in the Postgre case: the key column is left to the database, and RETURNING
            // makes the insert yield a row that ExecuteScalar reads.
            string sqlMySQLMT = @"
                INSERT INTO cbpastasusuario 
                (
                    pastapaiid, 
                    usuarioid, 
                    nome
               ) 
                    VALUES 
               (                    
                    :pPastaPaiId, 
                    :pUsuarioId, 
                    :pNome
               )
               RETURNING ID;
            ";

            // Text shared by SqlServer and NETEZZA: @ placeholders, and SELECT @@IDENTITY after
            // the insert returns the generated identity as the scalar.
            string sqlTSQL = @"
                INSERT INTO cbpastasusuario 
                (
                    pastapaiid, 
                    usuarioid, 
                    nome
               ) 
                    VALUES 
               (
                    @pPastaPaiId, 
                    @pUsuarioId, 
                    @pNome
               )
               SELECT @@IDENTITY 
            ";

            // MySQL runs two statements in one batch, and LAST_INSERT_ID() supplies the scalar.
            string sqlMySql = @"
                INSERT INTO cbpastasusuario 
                (
                    pastapaiid, 
                    usuarioid, 
                    nome
               ) 
                    VALUES 
               (
                    @pPastaPaiId, 
                    @pUsuarioId, 
                    @pNome
               );

               SELECT LAST_INSERT_ID(); 
            ";


            // The same three names serve every dialect, because the ':' or '@' prefix appears only
            // in the SQL text; idPastaPai is bound as a string.
            List<DBHelper.Parametro> parms = new List<DBHelper.Parametro>() {
                new DBHelper.Parametro("pPastaPaiId", idPastaPai),
                new DBHelper.Parametro("pUsuarioId", usuarioID),
                new DBHelper.Parametro("pNome", nomePasta)
            };

            DBHelper helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            switch (helper.Provider)
            {
                case Entities.BancoDeDados.Oracle:
                    // Only Oracle gets the extra output parameter, so the other dialects see
                    // exactly the three placeholders in their text; its value is read from
                    // helper.cmd after execution and the command is then disposed.
                    parms.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                    helper.ExecuteNonQuery(sqlMySQLPRO, parms, false, false);
                    codigoPasta = Convert.ToInt32(helper.cmd.Parameters["pIDRetorno"].Value);
                    helper.cmd.Dispose();
                    break;
                case Entities.BancoDeDados.Postgre:
                    codigoPasta = Convert.ToInt32(helper.ExecuteScalar(sqlMySQLMT, parms, true));
                    break;
                case Entities.BancoDeDados.SqlServer:
                // NETEZZA falls through to the T-SQL text.
                case Entities.BancoDeDados.NETEZZA:
                    codigoPasta = Convert.ToInt32(helper.ExecuteScalar(sqlTSQL, parms, true));
                    break;
                case Entities.BancoDeDados.MySQL:
                    codigoPasta = Convert.ToInt32(helper.ExecuteScalar(sqlMySql, parms, true));
                    break;
            }

            return codigoPasta;
        }
    }
}
