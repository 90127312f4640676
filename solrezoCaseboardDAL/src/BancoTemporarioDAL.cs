using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.DAL
{

    /// <summary>
    /// Holds one Conexao and a DBHelper built on it. All three constructors leave Helper and
    /// ConexaoDB pointing at the same connection description, and every method works against that
    /// one database file.
    /// </summary>
    public class BancoTemporarioDAL : IDisposable
    {
        /// <summary>
        ///     Conexao com o banco de dados
        /// </summary>
        public Conexao ConexaoDB { get; set; }

        /// <summary>
        ///     Usuario que está excutando a respectiva ação
        /// </summary>
        public Usuario UsuarioCaseboard { get; set; }


        /// <summary>
        ///     Helper do banco de dados
        /// </summary>
        public DBHelper Helper { get; set; }


        /// <summary>
        ///     Construtor da classe
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="bancoTemporario"></param>
        public BancoTemporarioDAL(Usuario usuario, BancoTemporario bancoTemporario)
        {
            // Builds a SQLite connection description in which Servidor carries the file path and
            // Senha carries the password of the temporary database.
            this.ConexaoDB = new Conexao() { Tipo = BancoDeDados.SQLite, Servidor = bancoTemporario.Path, Senha = bancoTemporario.Senha };
            this.UsuarioCaseboard = usuario;
            // Helper is built after ConexaoDB, so it shares the same Conexao instance. The methods
            // that create their own DBHelper(ConexaoDB) therefore open the same file.
            Helper = new DBHelper(ConexaoDB);
        }

        /// <summary>
        ///     Construtor da classe para abertura de banco temporario
        /// </summary>
        /// <param name="bancoTemporario"></param>
        public BancoTemporarioDAL(BancoTemporario bancoTemporario)
        {
            // With a null argument, ConexaoDB and Helper both stay null, so any later call that
            // touches Helper throws NullReferenceException. UsuarioCaseboard is never set by this
            // constructor.
            if (bancoTemporario != null)
            {

                // Unlike the two-argument constructor, this one sets no Senha, so it only opens
                // files that the connection layer can open without a password.
                this.ConexaoDB = new Conexao() { Tipo = BancoDeDados.SQLite, Servidor = bancoTemporario.Path };
                Helper = new DBHelper(ConexaoDB);
            }
        }

        /// <summary>
        ///     Construtor da classe para abertura de banco temporario
        /// </summary>
        /// <param name="dbHelper"></param>
        public BancoTemporarioDAL(DBHelper dbHelper)
        {
            // Reuses the caller's helper and its Conexao. Connection state such as an already
            // opened connection is therefore shared with the caller rather than owned by this
            // instance.
            this.ConexaoDB = dbHelper.Conexao;
            Helper = dbHelper;
        }


        /// <summary>
        ///     Aplciar tabelas padrões
        /// </summary>
        /// <param name="modelo"></param>
        public void AplicarTabelas(Modelo modelo)
        {
            // A dedicated helper runs the schema statements. The finally block below closes it,
            // and it is kept separate from Helper.
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);

            string stSQL = string.Empty;

            //Daqui pra baixo a estrutura é comum para todos os bancos
            try
            {
                // cbmodelo keeps the model itself. Column types come from BancoDeDadosHelper for
                // ConexaoDB.Tipo, so the same text produces SQLite types here. The single row
                // inserted further down is what GetVersaoModelo reads back.
                stSQL = "CREATE TABLE cbmodelo( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador)
                + " , versao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro)
                + " NOT NULL, nome " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + " NOT NULL, descricao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + ", arquivo " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario)
                + ",icones " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario)
                + ",idguid " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " )";
                // Each CREATE runs as its own statement with no surrounding transaction. If a
                // later statement fails, the tables already created stay in the file.
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbparametros is a name/value store. The GuidBanco and GuidBancoOrigem rows
                // inserted below are looked up by nome in GetGuidBanco and GetGuidBancoOrigem.
                stSQL = "CREATE TABLE cbparametros( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador) + ", pai " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro)
                + ", nome " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + ", valor " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + ", descricao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " )";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbentidades is the catalog of every stored entity. nometabela names the model
                // table holding its attributes, hash holds the MD5 of its discriminator string
                // (matched in GetEntidadesPelosDiscriminadores), and id is reused as the id in the
                // model table.
                stSQL = "CREATE TABLE cbentidades( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador)
                + ", nometabela " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " NOT NULL, hash " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + ", idbancoorigem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL )";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbligacoes is the catalog of links. entidadeaid and entidadebid hold cbentidades
                // ids of the two endpoints, and nometabela names the link model table whose row
                // shares this id.
                stSQL = "CREATE TABLE cbligacoes( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador) + ", idbancoorigem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, nometabela "  + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " NOT NULL, entidadeaid " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, entidadebid " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, hash " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " NOT NULL, direcao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                + ", corlinha " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " )";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbfotoface stores one row per face photo. InserirFotoface reads its new id back
                // with MAX(id) right after inserting.
                stSQL = "CREATE TABLE cbfotoface( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador) + ", datacriacao "
                + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, usuarioidcriacao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro)
                +   " NOT NULL, dataalteracao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + ", usuarioidalteracao "
                + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + ", foto " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario) + " NOT NULL, nomearquivo "
                + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + " NOT NULL)";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbfaces holds, for each detected face, the photo id, the owning object and
                // attribute, and the object type, followed by the feature columns added in the
                // loop.
                stSQL = "CREATE TABLE cbfaces( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador) + ", idfotoface "
                    + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, idobjeto " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro)
                    + " NOT NULL, nomeatributo " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + "  NOT NULL, tipoobjeto " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, foto " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario) + " NOT NULL";

                // Appends 128 decimal columns named f001 to f128: i runs from 1 to 128, and the
                // "000" format pads to three digits, so 7 becomes f007. InserirFotoface fills
                // exactly these names, so the count and format must stay in step with it.
                for (int i = 1; i < 129; i++)
                {
                    stSQL += ", f" + i.ToString("000") + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroDecimal);
                }
                // Closes the column list that was left open so the feature columns could be
                // appended.
                stSQL += ")";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // cbdigital links a fingerprint template to an object attribute. The "(255)"
                // suffix is appended directly after the text type string, so that type string must
                // accept a length suffix.
                stSQL = "CREATE TABLE cbdigital( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador)
                  + " NOT NULL, idtemplate " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroLongo) + " NOT NULL, idobjeto "
                  + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroLongo) + " NOT NULL, nomeatributo " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto)
                  + "(255) NOT NULL, tipoobjeto " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, imagem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario) + " NOT NULL)";

                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);
                // cbdigital_templates keeps the fingerprint image, file name, full path and
                // template bytes. InserirDigital inserts here first and then reads the new id with
                // MAX(id).
                stSQL = "CREATE TABLE cbdigital_templates( id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador)
                    + " NOT NULL, datacriacao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Data) + " NOT NULL, usuarioidcriacao "
                    + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + " NOT NULL, dataalteracao "
                    + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Data) + ", usuarioidalteracao " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro) + ", imagem "
                     + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario) + " NOT NULL, nomearquivo " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + "(150) NOT NULL, caminhocompleto "
                     + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Texto) + "(255) NOT NULL, template " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Binario) + " NOT NULL)";

                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);

                // vwligacoes adds the table names of both endpoint entities to each catalog link.
                // LEFT JOIN keeps a link whose endpoint is missing from cbentidades, with a null
                // table name. Several read methods select from this view.
                stSQL = "CREATE VIEW vwligacoes AS SELECT a.*, b.nometabela AS tabelaentidadea, c.nometabela AS tabelaentidadeb FROM cbligacoes a LEFT JOIN cbentidades b ON a.entidadeaid = b.id LEFT JOIN cbentidades c ON a.entidadebid = c.id";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL);
                // The model is serialised to JSON and passed through Crypto4sec.Cifrar with a
                // fixed key string. The resulting string is what gets stored in cbmodelo.arquivo.
                string p = Crypto4sec.Cifrar(JsonConvert.SerializeObject(modelo), "ENCRYPTION_KEY_PLACEHOLDER");

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pVersao", modelo.Versao));
                parametros.Add(new DBHelper.Parametro("pNome", modelo.Nome));
                parametros.Add(new DBHelper.Parametro("pDescricao", modelo.Descricao));
                // Encoding.Default turns the string into bytes with the platform's default
                // encoding. Whatever reads arquivo back must decode with the same encoding before
                // reversing the cipher.
                parametros.Add(new DBHelper.Parametro("pArquivo", System.Text.Encoding.Default.GetBytes(p)));
                parametros.Add(new DBHelper.Parametro("pIdguid", modelo.GuID));
                // Parameters are referenced with a ':' prefix throughout this class. The icones
                // column is not filled and stays null.
                stSQL = "INSERT INTO cbmodelo (versao, nome, descricao, arquivo, idguid) VALUES (:pVersao, :pNome, :pDescricao, :pArquivo, :pIdguid)";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL, parametros);

                parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pPai", 0));
                parametros.Add(new DBHelper.Parametro("pNome", "GuidBanco"));
                // The GuidBanco value is a fresh ShortID generated with a length argument of 10.
                // It is not derived from the model, so each database created here gets its own
                // value.
                parametros.Add(new DBHelper.Parametro("pValor", ShortID.Generate(10, false, false)));
                parametros.Add(new DBHelper.Parametro("pDescricao", "Guid do Banco"));
                stSQL = "INSERT INTO cbparametros (pai, nome,  valor, descricao) VALUES (:pPai, :pNome,  :pValor, :pDescricao)";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL, parametros);

                parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pPai", 0));
                parametros.Add(new DBHelper.Parametro("pNome", "GuidBancoOrigem"));
                // GuidBancoOrigem copies the model's GuID as text, recording which source database
                // this temporary file was built from.
                parametros.Add(new DBHelper.Parametro("pValor", modelo.GuID.ToString()));
                parametros.Add(new DBHelper.Parametro("pDescricao", "Guid do Banco de Dados Origem"));
                stSQL = "INSERT INTO cbparametros (pai, nome,  valor, descricao) VALUES (:pPai, :pNome,  :pValor, :pDescricao)";
                dbHelperCriarTabelas.ExecuteNonQuery(stSQL, parametros);
            }

            catch (Exception ex)
            {
                // The message is written to the console, and the bare throw rethrows the same
                // exception with its original stack trace.
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // Closes the connection only when it is open. This runs on both success and
                // failure, before the model tables are created on a helper of their own.
                if (dbHelperCriarTabelas.ConexaoStatus == ConnectionState.Open)
                {
                    dbHelperCriarTabelas.ConexaoFechar();
                }
            }
            // The per-model tables are created only after the catalog step succeeded, because an
            // exception above is rethrown and ends the method before reaching here.
            this.CriarTabelasEntidades(modelo);

            this.CriarTabelasLigacoes(modelo);
        }

        /// <summary>
        /// Criar tabelas de entidades
        /// </summary>
        /// <param name="modelo"></param>
        private void CriarTabelasEntidades(Modelo modelo)
        {
            // Creates one table per entity model. Every statement runs on this helper, and the
            // connection is not closed in this method.
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);

            try
            {
                string stSQL = string.Empty;
                foreach (EntidadeModelo entidadeModelo in modelo.Entidades)
                {
                    List<string> campos = new List<string>();
                    // The first three columns of every entity table are id (sharing its value with
                    // cbentidades.id), idbancoorigem and chavesbasesintegradas, the last one typed
                    // as Hiperlink.
                    campos.Add("id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador));
                    campos.Add("idbancoorigem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro));
                    campos.Add("chavesbasesintegradas " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Hiperlink));

                    foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos) 
                    {
                        // Each model attribute becomes a column whose name is the attribute Nome
                        // as it stands. Inserts and updates later use the same names, so a renamed
                        // attribute no longer matches its column.
                        campos.Add(atributoModelo.Nome + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, atributoModelo.Tipo));
                    }

                    // The standard entity attributes are appended with the same (false, false)
                    // arguments that MontarScriptInsertEntidade uses. That keeps the inserted
                    // column set within the created one.
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false, false))
                    {
                        campos.Add(atributoModelo.Nome + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, atributoModelo.Tipo));
                    }

                    // Example: a model with NomeTabelaBanco "TCB_Pessoa" and one text attribute
                    // "nome" produces CREATE TABLE tcb_pessoa (id ..., idbancoorigem ...,
                    // chavesbasesintegradas ..., nome ..., followed by the standard columns).
                    // Other methods use NomeTabelaBanco without lowercasing, which works because
                    // SQLite table names are case-insensitive.
                    stSQL = $"CREATE TABLE {entidadeModelo.NomeTabelaBanco.ToLower()} ({string.Join(",", campos)})";
                    dbHelperCriarTabelas.ExecuteNonQuery(stSQL);
                }
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Criar tabelas de ligações
        /// </summary>
        /// <param name="modelo"></param>
        private void CriarTabelasLigacoes(Modelo modelo)
        {
            // Creates one table per link model, with the same layout rules as the entity tables.
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);
            try
            {
                string stSQL = string.Empty;
                foreach (LigacaoModelo ligacaoModelo in modelo.Ligacoes)
                {
                    List<string> campos = new List<string>();
                    // id here receives the cbligacoes id that MontarScriptInserirLigacao takes
                    // from ligacao.Tag.
                    campos.Add("id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador));
                    campos.Add("idbancoorigem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro));
                    campos.Add("chavesbasesintegradas " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Hiperlink));

                    foreach (AtributoModelo atributoModelo in ligacaoModelo.Atributos)
                    {
                        campos.Add(atributoModelo.Nome + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, atributoModelo.Tipo));
                    }

                    // The standard link attributes are appended with the same (false, false)
                    // arguments that MontarScriptInserirLigacao and MontarScriptAlterarLigacao
                    // iterate, so those scripts only name columns created here.
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false))
                    {
                        campos.Add(atributoModelo.Nome + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, atributoModelo.Tipo));
                    }

                    // The table name is lowercased, and the columns are joined with ", ".
                    stSQL = $"CREATE TABLE {ligacaoModelo.NomeTabelaBanco.ToLower()} ({string.Join(", ", campos)})";
                    dbHelperCriarTabelas.ExecuteNonQuery(stSQL);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Builds a single table, tcb_lgenerica, with id, idbancoorigem and the standard link
        /// attributes. Unlike the per-model tables, it has no chavesbasesintegradas column, and it
        /// runs on the shared Helper.
        /// </summary>
        private void CriarTabelaLigacaoGenerica(Modelo modelo)
        {
            try
            {
                string stSQL = string.Empty;
                List<string> campos = new List<string>();
                campos.Add("id " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.Identificador));
                campos.Add("idbancoorigem " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, TipoDeDado.NumeroInteiro));

                foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false))
                {
                    campos.Add(atributoModelo.Nome + " " + BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(ConexaoDB.Tipo, atributoModelo.Tipo));
                }
                stSQL = "CREATE TABLE tcb_lgenerica (" + string.Join(", ", campos) + ")";
                Helper.ExecuteNonQuery(stSQL);
            }
            catch
            {
                throw;
            }
        }

     

        /// <summary>
        /// Retorna o Guid do banco temporario
        /// </summary>
        /// <returns></returns>
        public string GetGuidBanco()
        {
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);
            try
            {
                // Reads the GuidBanco value written by AplicarTabelas and converts the scalar to a
                // string.
                return dbHelperCriarTabelas.ExecuteScalar("SELECT valor FROM cbparametros WHERE nome = 'GuidBanco'").ToString();
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retorna o Guid do banco de origem
        /// </summary>
        /// <returns></returns>
        public string GetGuidBancoOrigem()
        {
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);
            try
            {
                // Reads the GuidBancoOrigem parameter, which holds the model GuID recorded when
                // the tables were built.
                return dbHelperCriarTabelas.ExecuteScalar("SELECT valor FROM cbparametros WHERE nome = 'GuidBancoOrigem'").ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retornar a versão do modelo
        /// </summary>
        /// <returns></returns>
        public string GetVersaoModelo()
        {
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);
            try
            {
                // Takes the versao of the row with the highest id, so if more rows were ever added
                // to cbmodelo, the latest one would win. AplicarTabelas inserts a single row.
                return dbHelperCriarTabelas.ExecuteScalar("SELECT versao FROM cbmodelo WHERE id = (select max(id) from cbmodelo)").ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna um dataset com a quantidade de entidades e ligações
        /// </summary>
        /// <returns></returns>
        public DataSet GetQuantidades()
        {
            DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);
            try
            {
                // Counts catalog rows per model table, sorted by table name. For example, three
                // rows for tcb_pessoa and one for tcb_carro give (1, tcb_carro) and (3,
                // tcb_pessoa).
                string stSQLEntidades = "SELECT count(*) as cnt, nometabela FROM cbentidades GROUP BY nometabela ORDER BY nometabela";
                string stSQLLigacoes = "SELECT count(*) as cnt, nometabela FROM cbligacoes GROUP BY nometabela ORDER BY nometabela";
                DataSet dsQuantidades = new DataSet();

                DataTable dtEntidades = dbHelperCriarTabelas.DataAdapter(stSQLEntidades).Tables[0];
                dtEntidades.TableName = "Entidades";
                // Copy is needed because the adapter's table already belongs to the adapter's
                // DataSet. A DataTable can belong to only one DataSet, so adding it directly would
                // throw.
                dsQuantidades.Tables.Add(dtEntidades.Copy());

                DataTable dtLigacoes = dbHelperCriarTabelas.DataAdapter(stSQLLigacoes).Tables[0];
                dtLigacoes.TableName = "Ligacoes";
                // The result always holds exactly two tables, named Entidades and Ligacoes, either
                // of which may have no rows.
                dsQuantidades.Tables.Add(dtLigacoes.Copy());

                return dsQuantidades;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Pacth para pesquisar no formulario de Inserir Entidade
        /// </summary>
        /// <param name="scriptSQL"></param>
        /// <returns></returns>
        public DataTable Pesquisar(string scriptSQL)
        {
            try
            {
                // Runs the caller's SQL text as given and returns the first result table.
                return Helper.DataAdapter(scriptSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pacth para  entidades ligadas
        /// </summary>
        /// <param name="idsEntidades"></param>
        /// <returns></returns>
        public DataTable BuscarEntidadesLigadas(string idsEntidades)
        {
            // The comma-separated ids are turned into numbered parameters. MontarListaParametros
            // throws FormatException if any item is not a whole number.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            string listaIds = MontarListaParametros(idsEntidades, "pIdEnt", parametros, true);
            // The same parameter list text appears twice, so each :pIdEnt name is referenced by
            // both IN clauses while the parameter collection holds it once. A link matches when
            // either endpoint is in the list.
            string stSQL = $"SELECT a.*, b.nometabela as tabelaentidadea, c.nometabela as tabelaentidadeb " +
                $"FROM cbligacoes a " +
                $"LEFT JOIN cbentidades b ON a.entidadeaid = b.id " +
                $"LEFT JOIN cbentidades c ON a.entidadebid = c.id " +
                $"WHERE a.entidadeaid IN({listaIds}) OR a.entidadebid IN({listaIds})";
            return Helper.DataAdapter(stSQL, parametros).Tables[0];
        }

        /// <summary>
        /// Monta a lista de parametros para uma clausula IN a partir de valores separados por virgula
        /// </summary>
        private static string MontarListaParametros(string valores, string prefixo, List<DBHelper.Parametro> parametros, bool numerico)
        {
            // Collects the placeholder names. The index comes from this list's count, so the
            // prefix is what keeps names distinct when several calls fill one shared parameter
            // list.
            List<string> nomes = new List<string>();
            // A null input is treated as empty, and RemoveEmptyEntries drops the pieces produced
            // by doubled or trailing commas.
            foreach (string item in (valores ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Strips surrounding spaces, then single or double quotes, then spaces again.
                // Example: " 'abc' " becomes abc.
                string valor = item.Trim().Trim('\'', '"').Trim();
                // An item that was only quotes or spaces, such as '' or " ", is skipped and
                // consumes no index.
                if (valor.Length == 0)
                {
                    continue;
                }
                string nome = prefixo + nomes.Count.ToString();
                nomes.Add(":" + nome);
                // Numeric lists parse each item as a long with the invariant culture, so "12"
                // works and "1.5" or "x" throws FormatException. Text lists bind the stripped
                // string itself.
                parametros.Add(new DBHelper.Parametro(nome, numerico ? long.Parse(valor, System.Globalization.CultureInfo.InvariantCulture) : valor));
            }
            // Example: valores "'A', B,,'' " with prefix pTab gives ":pTab0, :pTab1" and binds A
            // and B. When nothing is left, the literal NULL is returned, so IN(NULL) matches no
            // rows.
            return nomes.Count > 0 ? string.Join(", ", nomes) : "NULL";
        }

        /// <summary>
        /// Pacth para  entidades ligadas
        /// </summary>
        /// <param name="idsEntidades"></param>
        /// <param name="tabelasFiltradasEntidades"></param>
        /// <param name="tabelasFiltradasLigacoes"></param>
        /// <returns></returns>
        public DataTable BuscarEntidadesLigadas(string idsEntidades, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            string listaIds = MontarListaParametros(idsEntidades, "pIdEnt", parametros, true);
            // All three lists fill the same parameter collection, and the distinct prefixes
            // pIdEnt, pTabEnt and pTabLig keep their names apart.
            string listaTabelasEntidades = MontarListaParametros(tabelasFiltradasEntidades, "pTabEnt", parametros, false);
            string listaTabelasLigacoes = MontarListaParametros(tabelasFiltradasLigacoes, "pTabLig", parametros, false);
            // Both endpoint tables must be in the entity list, and the link table in the link
            // list. A link whose endpoint has no catalog row gets a null table name and fails the
            // IN test, and an empty filter string produces IN(NULL), which returns no rows.
            string stSQL = $"SELECT a.*, b.nometabela as tabelaentidadea, c.nometabela as tabelaentidadeb " +
                $"FROM cbligacoes a " +
                $"LEFT JOIN cbentidades b ON a.entidadeaid = b.id " +
                $"LEFT JOIN cbentidades c ON a.entidadebid = c.id " +
                $"WHERE (a.entidadeaid IN({listaIds}) OR a.entidadebid IN({listaIds})) " +
                $"AND b.nometabela IN({listaTabelasEntidades}) AND c.nometabela IN({listaTabelasEntidades}) AND a.nometabela IN({listaTabelasLigacoes})";
            return Helper.DataAdapter(stSQL, parametros).Tables[0];
        }

        /// <summary>
        /// Pacth para pesquisar no formulario de Inserir Entidade
        /// </summary>
        /// <param name="scriptSQL"></param>
        /// <returns></returns>
        public DataTable Buscar(string scriptSQL)
        {
            try
            {
                // Same query path as Pesquisar, except that the message is printed before
                // rethrowing.
                return Helper.DataAdapter(scriptSQL).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Buscar Ligações em comum
        /// </summary>
        /// <param name="identidadeA"></param>
        /// <param name="idEntidadeB"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        public DataTable BuscarLigacoesEmComum(string identidadeA, string idEntidadeB, Usuario usuario)
        {
            try
            {
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // Both ids are trimmed and parsed as longs with the invariant culture. A
                // non-numeric value throws FormatException, which the catch prints and rethrows.
                parametros.Add(new DBHelper.Parametro("pIdA", long.Parse(identidadeA.Trim(), System.Globalization.CultureInfo.InvariantCulture)));
                parametros.Add(new DBHelper.Parametro("pIdB", long.Parse(idEntidadeB.Trim(), System.Globalization.CultureInfo.InvariantCulture)));
                // Matches a link in either direction, so A→B and B→A links are both returned.
                string stSQL = $"SELECT a.* FROM cbligacoes a " +
                    $"WHERE (a.entidadeaid = :pIdA AND a.entidadebid = :pIdB) " +
                    $"OR (a.entidadeaid = :pIdB AND a.entidadebid = :pIdA)";

                return Helper.DataAdapter(stSQL, parametros).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Recupera o registro pelo id e nome da tabela
        /// </summary>
        /// <param name="idLigacao"></param>
        /// <param name="nomeTabela"></param>
        /// <returns></returns>
        public DataRow RecuperaPeloID(int idLigacao, string nomeTabela)
        {
            try
            {
                // The table name and id are placed directly into the text. Rows[0] throws
                // IndexOutOfRangeException when no row has that id.
                string stSQL = $"SELECT a.* FROM {nomeTabela} a WHERE a.id = {idLigacao}";
                return Helper.DataAdapter(stSQL).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Recugera as Entidades pelo nome da tabela
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <returns></returns>
        public List<Entidade> RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(EntidadeModelo entidadeModelo, Usuario usuario, BancoTemporario banco, System.Windows.Point topLeft, System.Windows.Point bottomRight)
        {
            // Coordinates are formatted with the invariant culture, so -23.5 is written with a
            // dot. A comma-decimal culture would otherwise split the number inside the SQL text.
            string minLatitude = topLeft.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string maxLatitude = bottomRight.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string minLongitude = topLeft.X.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string maxLongitude = bottomRight.X.ToString(System.Globalization.CultureInfo.InvariantCulture);


            string stSQL = String.Format("SELECT * FROM {0} WHERE latitude >= {1} And latitude <= {2} And longitude <= {3} And longitude >= {4} ", entidadeModelo.NomeTabelaBanco, maxLongitude, minLongitude, maxLatitude, minLatitude);
            // The whole result is loaded into memory before being turned into Entidade objects.
            DataTable dtEntidades = Helper.DataAdapter(stSQL).Tables[0];

            List< Entidade> entidades= new List<Entidade>();
            foreach (DataRow dr in dtEntidades.Rows)
            {
                // Each row becomes an Entidade through EntidadeHelper, given the user id, the
                // database and the row's Icone value. The DataRow indexer throws ArgumentException
                // if the table has no Icone column.
                entidades.Add(EntidadeHelper.CriarEntidadeBancoTemporario(entidadeModelo, usuario.UsuarioID, banco, dr, dr["Icone"].ToString()));
            }
            return entidades;
        }

        /// <summary>
        /// Retorna Entidade pelo id
        /// </summary>
        /// <param name="idEntidade"></param>
        /// <param name="fecharConexao"></param>
        /// <returns></returns>
        public DataTable GetEntidadePeloID(int idEntidade, bool fecharConexao = true)
        {
            try
            {
                // Two steps: the catalog gives the model table name for the id, and then the row
                // is read from that table. fecharConexao is forwarded to both calls so a caller
                // can keep the connection open across several lookups.
                string nometabela = Helper.ExecuteScalar($"SELECT nometabela FROM cbentidades WHERE id = {idEntidade}", fecharConexao).ToString();
                DataTable dt = Helper.DataAdapter($"SELECT * FROM {nometabela} WHERE id = {idEntidade}", fecharConexao).Tables[0];
                // The table is named after the model table, so callers can tell which model the
                // row belongs to.
                dt.TableName = nometabela;
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna Entidade pelo id
        /// </summary>
        /// <param name="idEntidade"></param>
        /// <param name="entidadeModelo"></param>
        /// <returns></returns>
        public DataTable GetEntidadePeloID(int idEntidade, EntidadeModelo entidadeModelo)
        {
            // Skips the catalog lookup because the caller already knows the model. The id is
            // concatenated into the text.
            return Helper.DataAdapter("SELECT * FROM " + entidadeModelo.NomeTabelaBanco + " WHERE id = " + idEntidade).Tables[0];
        }


        /// <summary>
        ///     Faz a sincronismo do banco temporario com o banco do caseboard
        /// </summary>
        public void Sincronizar(Modelo modelo)
        {
            try
            {
                DBHelper dbHelper = new DBHelper(ConexaoDB);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///     Recupera todas as entidades
        /// </summary>
        /// <returns></returns>
        public DataSet GetEntidadesTodas()
        {
            try
            {
                // Builds one DataTable per model table name found in cbentidades, in alphabetical
                // order.
                DataSet dsEntidades = new DataSet();

                //Pegando todas as entidades por tabela
                foreach (DataRow rowEntidade in Helper.DataAdapter("SELECT nometabela FROM cbentidades GROUP BY nometabela ORDER BY nometabela").Tables[0].Rows)
                {
                    // Only a.* is selected, so each table carries the catalog columns (id,
                    // nometabela, hash, idbancoorigem) of the entities in that model table. The
                    // join to the model table adds no columns.
                    string stSQL = $"SELECT a.* FROM cbentidades a LEFT JOIN {rowEntidade["nometabela"]} b ON a.id = b.id " +
                        $"WHERE a.nometabela = '{rowEntidade["nometabela"]}'";

                    DataTable dtEntidade = Helper.DataAdapter(stSQL).Tables[0];

                    dtEntidade.TableName = rowEntidade["nometabela"].ToString();
                    // The table is renamed to the model table name and copied, because a DataTable
                    // cannot join a second DataSet.
                    dsEntidades.Tables.Add(dtEntidade.Copy());
                }
                return dsEntidades;
            }
            catch
            {
                throw;
            }
        }

        public void EntidadeInserirIDBancoCaseboard(Entidade entidade, BancoTemporario banco)
        {
            try
            {
                // Writes the entity's IdBanco into idbancoorigem of its row in the model table,
                // not in cbentidades. The row is located through GetIdBancoTemporario with the
                // database GUID.
                string stSQL = $"UPDATE {entidade.EntidadeModelo.NomeTabelaBanco} SET idbancoorigem = {entidade.IdBanco} WHERE id = {ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco)}";
                Helper.ExecuteNonQuery(stSQL);
            }
            catch
            {
                throw;
            }
        }


        public void LigacaoInserirIDBancoCaseboard(Ligacao ligacao, BancoTemporario banco)
        {
            try
            {
                // Same write-back for a link: IdBanco goes into idbancoorigem of the link model
                // table row that shares the temporary id.
                string stSQL = $"UPDATE {ligacao.LigacaoModelo.NomeTabelaBanco} SET idbancoorigem = {ligacao.IdBanco} WHERE id = {ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco)}";
                Helper.ExecuteNonQuery(stSQL);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///     Recupera todas as ligações
        /// </summary>
        /// <returns></returns>
        public DataSet GetLigacoesTodas(Modelo modelo)
        {
            try
            {
                // Builds one table per link model name found in cbligacoes, combining the view's
                // catalog columns with the model table's columns.
                DataSet dsEntidades = new DataSet();

                //Pegando todas as ligações por tabela
                foreach (DataRow rowEntidade in Helper.DataAdapter("SELECT nometabela FROM cbligacoes GROUP BY nometabela ORDER BY nometabela").Tables[0].Rows)
                {
                    // The view supplies the endpoint ids and table names, and b.* adds the link's
                    // own attribute columns. A link with no row in its model table still appears,
                    // with those columns null.
                    string stSQL = $"SELECT a.*, b.* FROM vwligacoes a LEFT JOIN {rowEntidade["nometabela"]} b ON a.id = b.id " +
                        $"WHERE a.nometabela = '{rowEntidade["nometabela"]}'";

                    DataTable dtEntidade = Helper.DataAdapter(stSQL).Tables[0];

                    dtEntidade.TableName = rowEntidade["nometabela"].ToString();
                    dsEntidades.Tables.Add(dtEntidade.Copy());
                }
                return dsEntidades;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna as entidades pelos discriminadores
        /// </summary>
        /// <param name="entidade"></param>
        /// <returns></returns>
        public DataTable GetEntidadesPelosDiscriminadores(Entidade entidade, bool fecharConexao = true)
        {
            try
            {
                // The model table name is used both to filter the catalog and as the joined table.
                string nomeTabela = entidade.EntidadeModelo.NomeTabelaBanco;

                /*
                 Se não existir atributos marcados com discriminadores no banco temporario
                 */
                if (!entidade.EntidadeModelo.Atributos.Any(atr => atr.Discriminador))
                {
                    // When the model marks no attribute as a discriminator, nothing can identify a
                    // duplicate, so an empty table is returned without querying.
                    return new DataTable();
                }
                
                // Fills entidade.HashDiscriminadores from the discriminator values, and the check
                // below relies on it. The same hash is computed before insert in
                // InserirEntidadeNaCBEntidades.
                AtributoHelper.SetHashDiscriminadores(entidade);

                /*
                 Verifica de a entidade tem discriminador
                 */
                if (string.IsNullOrEmpty(entidade.HashDiscriminadores))
                {
                    // An entity whose discriminator values produce an empty hash string cannot be
                    // matched and returns an empty table.
                    return new DataTable();
                }

                // Matches on the MD5 of the discriminator string, so this lookup only finds rows
                // whose hash was stored through the same HashHelper.RetornaHashMD5 call. Results
                // come in id order, oldest first.
                string stSQL = $"SELECT a.*, b.* FROM cbentidades a " +
                    $"LEFT JOIN {nomeTabela} b ON a.id = b.id " +
                    $"WHERE a.nometabela = '{nomeTabela}' and a.hash = '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' ORDER BY a.id";

                DataSet ds = Helper.DataAdapter(stSQL, fecharConexao);
                // The hash query's result is returned whenever the adapter produced a table, even
                // one with no rows. The fallback below runs only when no table came back.
                if (ds.Tables.Count > 0)
                {
                    return ds.Tables[0];
                }
                else
                {
                    // The fallback compares each discriminator column directly. Example: cpf =
                    // "123" and rg without a value give SELECT * FROM t WHERE cpf = :cpf AND rg is
                    // null.
                    List<string> lisCampos = new List<string>();
                    List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                    AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros(entidade);

                    JObject jAtributos = entidade.GetJAtributos();

                    foreach (AtributoModelo atributoDiscriminador in EntidadeHelper.GetAtributosDiscriminadores(entidade))
                    {
                        aParametros.AtributoModelo = atributoDiscriminador;
                        // The value is read in the form used for the temporary database. A null
                        // value turns into an IS NULL test instead of a parameter.
                        object valorTemp = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);

                        if (valorTemp == null)
                        {
                            lisCampos.Add(atributoDiscriminador.Nome + " is null");                           
                        }
                        else
                        {
                            // The parameter is named after the attribute itself, with no prefix.
                            lisCampos.Add(atributoDiscriminador.Nome + " = :" + atributoDiscriminador.Nome);
                            parametros.Add(new DBHelper.Parametro(atributoDiscriminador.Nome, valorTemp));
                        }
                    }

                    stSQL = "SELECT * FROM " + nomeTabela + " WHERE " + String.Join(" AND ", lisCampos);
                    // The same fecharConexao flag is forwarded, so the connection handling matches
                    // the first query.
                    ds = Helper.DataAdapter(stSQL, parametros, fecharConexao);
                    if (ds.Tables.Count > 0)
                    {
                        return ds.Tables[0];
                    }
                    else
                    {
                        return new DataTable();
                    }
                    
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///     Verificar se existe alguma entidade identica a entidade passada, efetuando a busca pelos valores dos atributos
        /// </summary>
        /// <param name="entidade"></param>
        /// <returns></returns>
        public DataSet BuscarEntidadesPelosAtributos(Entidade entidade)
        {
            // Searches the entity's model table for rows whose filled attributes match, using a
            // helper of its own.
            DBHelper dbHelper = new DBHelper(ConexaoDB);
            try
            {
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                (stSQL, parametros) = MontaScriptSQLBusca(entidade);
                // The script and its parameters come from MontaScriptSQLBusca, so only attributes
                // with a value take part in the filter.
                DataSet ds = dbHelper.DataAdapter(stSQL, parametros);

                /*
                Setando o nome da tabela para o dataset
                 */
                ds.Tables[0].TableName = entidade.EntidadeModelo.NomeTabelaBanco;

                // The first table of the set has been renamed to the model table name before the
                // set is returned.
                return ds;
            }
            catch
            {
                // Any failure, including one unrelated to the search, is replaced by a localised
                // "no results" message, and the original exception is discarded.
                throw new Exception(Lang.Message("Nenhum_resultado_para_os_parametros_informados"));
            }
        }


        /// <summary>
        ///  Montar scritSQL baseado nos atributos alimentados da entidade
        /// </summary>
        /// <param name="entidade"></param>
        /// <returns></returns>
        private static (string scriptSQl, List<DBHelper.Parametro>) MontaScriptSQLBusca(Entidade entidade)
        {
            // Builds a WHERE clause from the entity's filled attributes. With no filled attribute
            // there is no WHERE, and every row of the model table is returned.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            List<String> campos = new List<String>();
            JObject jatributos = entidade.GetJAtributos();

            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros();
            // Values are read without mask and in their typed form, so they compare against stored
            // values rather than display text.
            aParametros.AplicarMascara = false;
            aParametros.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                aParametros.AtributoModelo = atributoModelo;
                // Only non-null values add a condition. Attributes of a type not listed in the
                // switch, such as files or photos, are ignored even when filled.
                object valorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(jatributos, aParametros);
                if (valorAtributo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Hiperlink:
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Lista:
                            // Text-like types use a substring match built with SQLite's ||
                            // concatenation. Example: nome = "Ana" matches "Mariana" through
                            // a.nome LIKE '%' || :nome || '%'.
                            campos.Add($"a.{atributoModelo.Nome} LIKE '%' || :{atributoModelo.Nome} || '%'");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                            // Yes/no, time and date values must match exactly.
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Valor:
                            // Numbers, date-times and currency values must match exactly as bound
                            // parameters.
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            /*
             Atributos padrao da entidde que podem ser filtrados
             */
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                // The standard entity attributes selected with (true, true) are filtered with the
                // same type rules as the model attributes.
                aParametros.AtributoModelo = atributoModelo;
                object valorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(jatributos, aParametros);
                if (valorAtributo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Hiperlink:
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Lista:
                            // Same substring rule as for model text attributes.
                            campos.Add($"a.{atributoModelo.Nome} LIKE '%' || :{atributoModelo.Nome} || '%'");    
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Valor:
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            // Example: nome = "Ana" and idade = 30 give SELECT a.* FROM tcb_pessoa a WHERE a.nome
            // LIKE '%' || :nome || '%' AND a.idade = :idade.
            string stSQL = "SELECT a.* FROM " + entidade.EntidadeModelo.NomeTabelaBanco + " a";

            if (campos.Any())
            {
                // The conditions are joined with AND, so a row must satisfy every filled
                // attribute.
                stSQL += " WHERE " + String.Join(" AND ", campos);
            }

            return (stSQL, parametros);
        }

        public void AtualizarIDObjetoFotoFace(FotoFace fotoFace, int idBanco)
        {
            // Points every cbfaces row of this photo at the object id given. The ids are written
            // straight into the text.
            string stSQL = $"UPDATE cbfaces SET idobjeto = {idBanco} WHERE idfotoface = {fotoFace.ID}";
            Helper.ExecuteNonQuery(stSQL);
        }

        /// <summary>
        /// Inserir FotoFace
        /// </summary>
        /// <param name="fotoFace"></param>
        /// <returns></returns>
        public void InserirFotoface(FotoFace fotoFace)
        {
            try
            {
                int idFotoFace = 0;

                // The photo row is inserted with its creation time and file name; usuarioidcriacao
                // is named in the text without a matching entry in the list.
                string stSQL = "INSERT INTO cbfotoface (foto, datacriacao, usuarioidcriacao, nomearquivo) VALUES " +
                    "(:pFoto, :pdatacriacao, :pusuarioidcriacao, :pnomearquivo)";

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pFoto", fotoFace.Imagem));
                parametros.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                parametros.Add(new DBHelper.Parametro("pnomearquivo", fotoFace.NomeArquivo));
                // The insert goes through ExecuteScalar with the trailing false, and its return
                // value is not used.
                Helper.ExecuteScalar(stSQL, parametros, false);

                stSQL = "SELECT MAX(id) FROM cbfotoface";
                // The new photo id is taken as MAX(id) right after the insert. This assumes no
                // other insert into cbfotoface happens between the two statements. The id is
                // stored back on fotoFace.
                fotoFace.ID = Convert.ToInt32(Helper.ExecuteScalar(stSQL, false));

                string stCamposFaces = "idfotoface, idobjeto, nomeatributo, tipoobjeto, foto";
                string stCamposFacesValores = ":pidfotoface, :pidobjeto, :pnomeatributo, :ptipoobjeto, :pfoto";
                // A new list for the cbfaces insert: five fixed values, then 128 feature values.
                parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pidfotoface", idFotoFace));
                parametros.Add(new DBHelper.Parametro("pidobjeto", fotoFace.ObjetoID));
                parametros.Add(new DBHelper.Parametro("pnomeatributo", fotoFace.NomeAtributo));
                parametros.Add(new DBHelper.Parametro("ptipoobjeto", fotoFace.TipoObjeto));
                parametros.Add(new DBHelper.Parametro("pfoto", fotoFace.Imagem));

                // Extends both lists with f001..f128 and :pf001..:pf128, matching the columns
                // created in AplicarTabelas.
                for (int i = 1; i < 129; i++)
                {
                    stCamposFaces += ", f" + i.ToString("000");
                    stCamposFacesValores += ", :pf" + i.ToString("000");
                }

                stSQL = $"INSERT INTO cbfaces ({stCamposFaces}) VALUES ({stCamposFacesValores})";

                for (int i = 0; i < 128; i++)
                {
                    // Parameter pf001 takes Features[0], and pf128 takes Features[127]. Features
                    // must hold at least 128 values, or indexing past its end throws.
                    parametros.Add(new DBHelper.Parametro("pf" + (i + 1).ToString("000"), fotoFace.Features[i]));
                }
                Helper.ExecuteNonQuery(stSQL, parametros, false);
            }
            catch (Exception ex)
            {
                // The exception is rewrapped as a plain Exception carrying only the message, so
                // its type and stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserir Digital
        /// </summary>
        /// <param name="digital"></param>
        public void InserirDigital(Digital digital)
        {
            try
            {
                string stSQL = "INSERT INTO cbdigital_templates (datacriacao, imagem, nomearquivo, caminhocompleto, template) VALUES " +
                    "(:pdatacriacao, :pimagem, :pnomearquivo, :pcaminhocompleto, :ptemplate)";

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // The creation date is stored as DateTime ticks (a long), not as a DateTime, even
                // though the column was created with the Data type.
                parametros.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now.Ticks));
                parametros.Add(new DBHelper.Parametro("pimagem", digital.Imagem));
                parametros.Add(new DBHelper.Parametro("pnomearquivo", digital.NomeArquivo));
                parametros.Add(new DBHelper.Parametro("pcaminhocompleto", digital.CaminhoCompletoArquivo));
                parametros.Add(new DBHelper.Parametro("ptemplate", digital.Template));
                // The template insert uses ExecuteScalar with false, and its result is ignored.
                Helper.ExecuteScalar(stSQL, parametros, false);

                // The template id is read back as MAX(id), under the same no-interleaving
                // assumption as the photo insert.
                int idTemplate = Convert.ToInt32(Helper.ExecuteScalar("SELECT MAX(id) FROM cbdigital_templates", false));

                parametros = new List<DBHelper.Parametro>();
                // The cbdigital row ties the template to the owning object, attribute and object
                // type, and copies the image again.
                stSQL = "INSERT INTO cbdigital (idtemplate, idobjeto, nomeatributo, tipoobjeto, imagem) VALUES (:pidtemplate, :pidobjeto, :pnomeatributo, :ptipoobjeto, :pimagem)";
                parametros.Add(new DBHelper.Parametro("pidtemplate", idTemplate));
                parametros.Add(new DBHelper.Parametro("pidobjeto", digital.ObjetoID));
                parametros.Add(new DBHelper.Parametro("pnomeatributo", digital.NomeAtributo));
                parametros.Add(new DBHelper.Parametro("ptipoobjeto", digital.TipoObjeto));
                parametros.Add(new DBHelper.Parametro("pimagem", digital.Imagem));

                Helper.ExecuteNonQuery(stSQL, parametros, false);
                // digital.ID receives the id of the new cbdigital row, not the template id.
                digital.ID = Convert.ToInt32(Helper.ExecuteScalar("SELECT MAX(id) FROM cbdigital", false));
            }
            catch (Exception ex)
            {
                // Rewraps the failure as a plain Exception with only the message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Trazer ligações que tenha idbancoorigem null
        /// </summary>
        /// <param name="ligacaoModelo"></param>
        /// <returns></returns>
        public DataTable RecuperarLigacoesSemIDPeloNomeDaTabela(LigacaoModelo ligacaoModelo)
        {
            try
            {
                // Returns the links of one model that have no source id yet (null or 0) from the
                // view, so the endpoint table names come along.
                string stSQL = String.Format("SELECT * FROM vwligacoes WHERE nometabela = '{0}' AND (idbancoorigem IS NULL or idbancoorigem = 0)", ligacaoModelo.NomeTabelaBanco);
                return Helper.DataAdapter(stSQL, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Trazer entidades que tenha idbancoorigem null
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <returns></returns>
        public DataTable RecuperarEntidadesSemIDPelaTabela(EntidadeModelo entidadeModelo)
        {
            try
            {
                // Returns the entities of one model table whose idbancoorigem is still null or 0,
                // meaning they have not been matched to a source id.
                string stSQL = String.Format("SELECT * FROM {0} WHERE (idbancoorigem IS NULL or idbancoorigem = 0)", entidadeModelo.NomeTabelaBanco);
                return Helper.DataAdapter(stSQL, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retornar tabela de entidades com dados
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <returns></returns>
        public DataTable GetEntidadePeloNomeDoBanco(EntidadeModelo entidadeModelo)
        {
            // Returns every row of the entity model table, with nothing filtered.
            return Helper.DataAdapter("SELECT * FROM " + entidadeModelo.NomeTabelaBanco).Tables[0];
        }

        /// <summary>
        /// Retornar tabela de ligações com dados
        /// </summary>
        /// <param name="ligacaoModelo"></param>
        /// <returns></returns>
        public DataTable GetLigacaoPeloNomeDaTabela(LigacaoModelo ligacaoModelo)
        {
            // Returns the catalog rows from cbligacoes for one link model, not the rows of the
            // link's own table.
            return Helper.DataAdapter("SELECT * FROM cbligacoes WHERE nometabela = '" + ligacaoModelo.NomeTabelaBanco + "'").Tables[0];
        }

        /// <summary>
        ///     Insere a entidade
        /// </summary>
        /// <param name="entidade">Entidade</param>
        /// <param name="banco"></param>
        public int InserirEntidadeNaCBEntidades(Entidade entidade, BancoTemporario banco)
        {
            try{
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                JObject jAtributos = entidade.GetJAtributos();
                // The parameter object is tied to this entity and is used by
                // SetHashDiscriminadores to read its discriminator values.
                AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros(entidade);
                // Computes the discriminator hash into the attribute JSON. SetJAtributos then
                // stores the changed JSON back on the entity before HashDiscriminadores is hashed
                // below.
                AtributoHelper.SetHashDiscriminadores(jAtributos, aParametros);
                entidade.SetJAtributos(jAtributos);
                

                parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pNome", entidade.EntidadeModelo.NomeTabelaBanco));
                parametros.Add(new DBHelper.Parametro("pIdbancoorigem", entidade.IdBanco));
                // Stores the MD5 of the discriminator string. GetEntidadesPelosDiscriminadores
                // searches with the same hash, so both must keep using HashHelper.RetornaHashMD5.
                parametros.Add(new DBHelper.Parametro("phash", HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)));

                List<string> campos = new List<string>();
                campos.Add("nometabela");
                campos.Add("idbancoorigem");
                campos.Add("hash");
                List<string> camposValores = new List<string>();
                camposValores.Add(":pNome");
                camposValores.Add(":pIdbancoorigem");
                camposValores.Add(":phash");
                stSQL = $"INSERT INTO cbentidades ({String.Join(", ", campos)}) VALUES ({string.Join(", ", camposValores)})";
                // The catalog row is inserted with the trailing false, the same flag as the
                // MAX(id) read that follows.
                Helper.ExecuteNonQuery(stSQL, parametros, false);

                // The catalog id is taken as MAX(id) straight after the insert. It becomes the id
                // of the entity's row in its model table.
                int idBancoTemporario = Convert.ToInt32(Helper.ExecuteScalar("SELECT MAX(id) FROM cbentidades", false));

                // IdsBancosTemporarios is a "|"-separated list of "guid:id" pairs. Example: empty,
                // then GuidBanco abc and id 42 give "abc:42". A later database def with id 7 makes
                // it "abc:42|def:7".
                if (string.IsNullOrEmpty(entidade.IdsBancosTemporarios))
                {
                    entidade.IdsBancosTemporarios = banco.GuidBanco + ":" + idBancoTemporario.ToString();
                }
                else
                {
                    entidade.IdsBancosTemporarios += "|" + banco.GuidBanco + ":" + idBancoTemporario.ToString();
                }

                // Returns the new catalog id so the caller can use it directly.
                return idBancoTemporario;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }


        /// <summary>
        ///     Insere a entidade
        /// </summary>
        /// <param name="entidade">Entidade</param>
        /// <param name="banco"></param>
        public void InserirEntidadeNasTabelasEspecificas(Entidade entidade, BancoTemporario banco)
        {
            try
            {
                // Gets this entity's catalog id for this database, which the insert into the model
                // table reuses.
                int idBancoTemporario = ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco);
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                string stSQL = string.Empty;
                (stSQL, parametros) = MontarScriptInsertEntidade(entidade, banco);
                // An extra id parameter is added after the script is built.
                parametros.Add(new DBHelper.Parametro("pId", idBancoTemporario));

                // The INSERT goes into the entity's model table and runs with the trailing false.
                Helper.ExecuteNonQuery(stSQL, parametros, false);
            }
            catch (Exception ex)
            {
                // Rewraps the failure as a plain Exception with only the message.
                throw new Exception(ex.Message);
            }
        }

        private (string scriptSQL, List<DBHelper.Parametro>) MontarScriptInsertEntidade(Entidade entidade, BancoTemporario banco)
        {
            // Builds the INSERT for the model table. The four fixed columns come first, then the
            // specific attributes present in the JSON, then the standard attributes with a value.
            JObject jAtributos = entidade.GetJAtributos();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            List<string> lisCampos = new List<string>();
            List<string> lisCamposValores = new List<string>();
            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros(entidade);

            lisCampos.Add("id");
            lisCamposValores.Add(":pid");
            // id is the catalog id for this database, which keeps the model row and its
            // cbentidades row under the same id.
            parametros.Add(new DBHelper.Parametro("pid", ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco)));

            lisCampos.Add("idbancoorigem");
            lisCamposValores.Add(":pidbancoorigem");
            parametros.Add(new DBHelper.Parametro("pidbancoorigem", entidade.IdBanco));

            lisCampos.Add("icone");
            lisCamposValores.Add(":picone");
            parametros.Add(new DBHelper.Parametro("picone", entidade.Icone));

            lisCampos.Add("EtiquetaPersonalizada");
            lisCamposValores.Add(":pEtiquetaPersonalizada");
            parametros.Add(new DBHelper.Parametro("pEtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            
            // Iterates the keys of the JSON's AtributosEspecificos object. The cast throws if that
            // member is not a JSON object, and keys that name no model attribute are skipped.
            foreach (var jAtributoEspecifico in (JObject)jAtributos["AtributosEspecificos"])
            {
                AtributoModelo aModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == jAtributoEspecifico.Key);
                if (aModelo != null)
                {
                    aParametros.AtributoModelo = aModelo;
                    object valor = null;

                    // A key whose value is an empty string adds no column, so the column keeps its
                    // default.
                    if (!String.IsNullOrEmpty(jAtributoEspecifico.Value.ToString()))
                    {
                        switch (aModelo.Tipo)
                        {
                            // File attributes are never written to the model table.
                            case TipoDeDado.Arquivo:
                                break;

                            case TipoDeDado.FotoIdentificacao:
                                // Photo-identification values are read as a string, encoded to
                                // Base64 over their UTF-8 bytes, and then RetornarComoString is
                                // reset. Later attributes in the loop therefore get typed values
                                // again.
                                aParametros.RetornarComoString = true;
                                valor = Convert.ToBase64String(Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, aParametros).ToString()));
                                aParametros.RetornarComoString = false;
                                break;
                            default:
                                valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);
                                break;
                        }

                        // Only non-null values add a column. The parameter is named with a "p"
                        // prefix, for example :pnome for the attribute nome.
                        if (valor != null)
                        {
                            lisCampos.Add(aModelo.Nome);
                            lisCamposValores.Add(":p" + aModelo.Nome);
                            parametros.Add(new DBHelper.Parametro("p" + aModelo.Nome, valor));
                        }

                    }
                }
            }
            
            // Standard entity attributes with a value are added with the same "p"-prefixed naming.
            // These are the (false, false) set used when the tables were created.
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false, false))
            {
                aParametros.AtributoModelo = atributoModelo;
                object valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);
                if (valor != null)
                {
                    lisCampos.Add(atributoModelo.Nome);
                    lisCamposValores.Add(":p" + atributoModelo.Nome);
                    parametros.Add(new DBHelper.Parametro("p" + atributoModelo.Nome, valor));

                }
            }
            // Example: icone, EtiquetaPersonalizada and one attribute nome give INSERT INTO
            // tcb_pessoa (id, idbancoorigem, icone, EtiquetaPersonalizada, nome) VALUES (:pid,
            // :pidbancoorigem, :picone, :pEtiquetaPersonalizada, :pnome).
            string stSQL = $"INSERT INTO {entidade.EntidadeModelo.NomeTabelaBanco} ({String.Join(", ", lisCampos)}) VALUES ({String.Join(", ", lisCamposValores)})";
            return (stSQL, parametros);
        }


        public void AlterarEntidade(Entidade entidade, string guidBanco)
        {
            try
            {
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                (stSQL, parametros) = MontaScriptSQLAlterarEntidade(entidade, guidBanco);
                // Runs the UPDATE with the trailing false. Failures are printed and rethrown
                // unchanged.
                Helper.ExecuteNonQuery(stSQL, parametros, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds an UPDATE that writes every model attribute, so a value missing from the object
        /// clears the stored column.
        /// </summary>
        private (string scriptSQL, List<DBHelper.Parametro> parametros) MontaScriptSQLAlterarEntidade(Entidade entidade, string guidBanco)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            List<string> lisCampos = new List<string>();

            JObject jAtributos = entidade.GetJAtributos();

            // Each attribute is read in the form used for the temporary database, with the
            // parameter object tied to this entity.
            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros(entidade);
            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                object valor = null;
                aParametros.AtributoModelo = atributoModelo;

                switch (atributoModelo.Tipo)
                {
                    // File attributes get no value, so the null branch below sets their column to
                    // NULL on every update.
                    case TipoDeDado.Arquivo:
                        break;

                    case TipoDeDado.FotoIdentificacao:
                        // Photo-identification values are Base64 of their UTF-8 string form,
                        // matching the encoding used on insert.
                        aParametros.RetornarComoString = true;
                        valor = Convert.ToBase64String(Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros).ToString()));
                        aParametros.RetornarComoString = false;
                        break;
                    default:
                        valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);
                        break;
                }

                if (valor != null)
                {
                    // An empty string is stored as NULL rather than as "", so cleared text fields
                    // read back as null.
                    if (valor.ToString() == "")
                    {
                        parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));
                    }
                    else
                    {
                        parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    }
                    lisCampos.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                }
                else
                {
                    // A null value still adds the column, set to NULL. Parameter names are the
                    // attribute names without a prefix.
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));
                    lisCampos.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                }
            }

            // Standard attributes from the (true, false) set are written only when they have a
            // value. A missing one leaves its column unchanged.
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                aParametros.AtributoModelo = atributoModelo;
                object valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);
                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    lisCampos.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                }
            }

            // The custom label and icon are always written, even when null.
            lisCampos.Add($"EtiquetaPersonalizada =:EtiquetaPersonalizada");
            parametros.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            lisCampos.Add($"Icone =:Icone");
            parametros.Add(new DBHelper.Parametro("Icone", entidade.Icone));

            // The row is located by this entity's temporary id for the given database GUID.
            parametros.Add(new DBHelper.Parametro("id", ObjetoHelper.GetIdBancoTemporario(entidade, guidBanco)));

            // Example: attributes nome and idade give UPDATE tcb_pessoa SET nome=:nome,
            // idade=:idade, ..., EtiquetaPersonalizada =:EtiquetaPersonalizada, Icone =:Icone
            // WHERE id =:id.
            string stSQL = $"UPDATE {entidade.EntidadeModelo.NomeTabelaBanco} SET {string.Join(", ", lisCampos)} WHERE id =:id";

            return (stSQL, parametros);
        }


        /// <summary>
        ///     Excluir a entidade
        /// </summary>
        /// <param name="entidade">Entidade</param>
        /// <param name="guidBanco">Guid do banco temporario</param>
        public void ExcluirEntidade(Entidade entidade, string guidBanco)
        {

            // Deletes an entity and every link that touches it, using a helper of its own and no
            // transaction. A failure partway leaves some deletes applied.
            DBHelper dbHelperBancoTemporario = new DBHelper(ConexaoDB);

            try
            {
                int idBancoTemporario = ObjetoHelper.GetIdBancoTemporario(entidade, guidBanco);
                // Groups the ids of every link touching the entity by link table. Example: entity
                // 5 with links 8 and 9 in tcb_a and link 12 in tcb_b gives ("8,9", tcb_a) and
                // ("12", tcb_b).
                string stSQL = string.Format("SELECT group_concat(id, ',') as ids, nometabela FROM cbligacoes WHERE entidadeaid = {0} OR entidadebid = {0} GROUP BY nometabela ", idBancoTemporario);
                
                DataTable dsLigacoes = dbHelperBancoTemporario.DataAdapter(stSQL).Tables[0];
                // The link model rows go first, because their ids are only known through
                // cbligacoes, which is deleted next.
                foreach (DataRow dr in dsLigacoes.Rows)
                {
                    stSQL = string.Format("DELETE FROM {0} WHERE id IN ({1})", dr["nometabela"].ToString(), dr["ids"].ToString());
                    dbHelperBancoTemporario.ExecuteNonQuery(stSQL);
                }

                // Then the catalog links in either direction are removed.
                stSQL = string.Format("DELETE FROM cbligacoes WHERE entidadeaid = {0} OR entidadebid = {0}", idBancoTemporario);
                dbHelperBancoTemporario.ExecuteNonQuery(stSQL);

                // Then the entity's own row in its model table is deleted.
                stSQL = string.Format("DELETE FROM {0} WHERE id = {1}", entidade.EntidadeModelo.NomeTabelaBanco, idBancoTemporario);
                dbHelperBancoTemporario.ExecuteNonQuery(stSQL);

                // Finally the catalog row is deleted. The fixed order leaves no link or model row
                // pointing at a removed catalog id.
                stSQL = string.Format("DELETE FROM cbentidades WHERE id = {0}", idBancoTemporario);
                dbHelperBancoTemporario.ExecuteNonQuery(stSQL);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Recupera as Ligações pelo nome da tabela
        /// </summary>
        /// <param name="ligacaoModelo"></param>
        /// <returns></returns>
        public DataTable RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(LigacaoModelo ligacaoModelo, System.Windows.Point topLeft, System.Windows.Point bottomRight)
        {
            try
            {
                // The coordinates are written with the invariant culture so the SQL text always
                // uses a dot as the decimal separator.
                string minLatitude = topLeft.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string maxLatitude = bottomRight.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string minLongitude = topLeft.X.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string maxLongitude = bottomRight.X.ToString(System.Globalization.CultureInfo.InvariantCulture);

                DBHelper dbHelperCriarTabelas = new DBHelper(ConexaoDB);

                // Joins each link model row to the view so the result carries both endpoint ids
                // and table names. A row missing from the view still appears, with nulls.
                string stSQL = String.Format("SELECT a.*, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb FROM {0} a LEFT JOIN vwligacoes b ON a.id = b.id WHERE latitude >= {1} And latitude <= {2} And longitude <= {3} And longitude >= {4} ", ligacaoModelo.NomeTabelaBanco, maxLongitude, minLongitude, maxLatitude, minLatitude);
                return dbHelperCriarTabelas.DataAdapter(stSQL).Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Excluir Fotoface da entidade
        /// </summary>
        /// <param name="idEntidade"></param>
        /// <param name="nomeAtributo"></param>
        public void ExcluirFotofaceEntidade(int idEntidade, string nomeAtributo)
        {
            // The attribute name and object type are bound as parameters, while the object id goes
            // directly into the text.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pnomeatributo", nomeAtributo));
            parametros.Add(new DBHelper.Parametro("ptipoobjeto", (int)TipoObjeto.Entidade));

            string stSQL = string.Empty;
            // BancoDeDadosHelper builds, for the helper's provider, an expression that aggregates
            // the matching idfotoface values into one string, which the scalar call returns.
            stSQL = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "idfotoface", 10)} as ids " +
                $"FROM cbfaces " +
                $"WHERE idobjeto = {idEntidade} and nomeatributo = :pnomeatributo and tipoobjeto = :ptipoobjeto";
            string stIds = Helper.ExecuteScalar(stSQL, parametros, false).ToString();
            // An empty result string skips both deletes. Otherwise the aggregated ids are placed
            // directly into the IN lists.
            if (!String.IsNullOrEmpty(stIds))
            {
                //Delete da fotoface
                stSQL = "DELETE FROM cbfotoface WHERE id in (" + stIds + ")";
                // The photo rows are removed first. This delete takes no parameters.
                Helper.ExecuteNonQuery(stSQL, false);

                //Delete das feature
                stSQL = $"DELETE FROM cbfaces WHERE idobjeto in ({stIds}) and nomeatributo = :pnomeatributo and tipoobjeto = :ptipoobjeto";
                // Then the face rows are removed, filtered by the same attribute name and object
                // type.
                Helper.ExecuteNonQuery(stSQL, parametros, false);
            }
        }


        /// <summary>
        /// Excluir Fotoface da ligação
        /// </summary>
        /// <param name="idLigacao"></param>
        /// <param name="nomeAtributo"></param>
        public void ExcluirFotofaceLigacao(int idLigacao, string nomeAtributo)
        {
            // Same procedure as the entity version, with the object type fixed to Ligacao.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pnomeatributo", nomeAtributo));
            parametros.Add(new DBHelper.Parametro("ptipoobjeto", (int)TipoObjeto.Ligacao));

            string stSQL = string.Empty;
            stSQL = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "idfotoface", 10)} as ids " +
                $"FROM cbfaces " +
                $"WHERE idobjeto = {idLigacao} and nomeatributo = :pnomeatributo and tipoobjeto = :ptipoobjeto";
            // The aggregated ids come back as one string. An empty string means there is nothing
            // to delete.
            string stIds = Helper.ExecuteScalar(stSQL, parametros, false).ToString();
            if (!String.IsNullOrEmpty(stIds))
            {
                //Delete da fotoface
                stSQL = "DELETE FROM cbfotoface WHERE id in (" + stIds + ")";
                Helper.ExecuteNonQuery(stSQL, false);

                //Delete das feature
                stSQL = $"DELETE FROM cbfaces WHERE idobjeto in ({stIds}) and nomeatributo = :pnomeatributo and tipoobjeto = :ptipoobjeto";
                Helper.ExecuteNonQuery(stSQL, parametros, false);
            }
        }

        /// <summary>
        /// Retornar ligação pelo id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetLigacaoPeloID(int id)
        {
            // Two lookups: the catalog gives the model table name, then the model row is joined to
            // the view for the endpoint data.
            DBHelper dbHelper = new DBHelper(ConexaoDB);
            try
            {
                string stSQLNomeTabela = $"SELECT nometabela FROM cbligacoes WHERE id = {id}";
                // Rows[0] throws IndexOutOfRangeException when no catalog link has this id.
                string nomeTabela = dbHelper.DataAdapter(stSQLNomeTabela).Tables[0].Rows[0]["nometabela"].ToString();

                string stSQL = $"SELECT a.*, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb " +
                    $"FROM {nomeTabela} a " +
                    $"LEFT JOIN vwligacoes b ON a.id = b.id " +
                    $"WHERE a.id = {id}";

                DataTable dt = dbHelper.DataAdapter(stSQL).Tables[0];
                // The table is named after the link model table, so callers know which model the
                // row belongs to.
                dt.TableName = nomeTabela;
                return dt;
            }
            catch
            {
                throw;
            }
        }

        public DataTable RecuperaLigacoesPelosIds(string ids)
        {
            try
            {
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // The ids become :pId0, :pId1, ... through MontarListaParametros. An empty or null
                // string gives IN (NULL), which returns no rows.
                string stSQL = $"SELECT * FROM vwligacoes WHERE id IN (" + MontarListaParametros(ids, "pId", parametros, true) + ")";

                DataTable dt = Helper.DataAdapter(stSQL, parametros).Tables[0];
                
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna ligacao pelo id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ligacaoModelo"></param>
        /// <returns></returns>
        public DataTable GetLigacaoPeloID(int id, LigacaoModelo ligacaoModelo)
        {
            DBHelper dbHelper = new DBHelper(ConexaoDB);
            try
            {
                // Skips the catalog lookup because the caller supplies the model. It returns the
                // same columns as the single-argument overload.
                string stSQL = String.Format("SELECT a.*, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb FROM {0} a LEFT JOIN vwligacoes b ON a.id = b.id WHERE a.id = {1}", ligacaoModelo.NomeTabelaBanco, id);

                return dbHelper.DataAdapter(stSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna as ligações pelo discriminador
        /// </summary>
        /// <param name="ligacao"></param>
        /// <param name="banco"></param>
        /// <returns></returns>
        public DataTable GetLigacoesPelosDiscriminadores(Ligacao ligacao, BancoTemporario banco)
        {
            try
            {
                DataTable dtLigacao = new DataTable();

                /*
                 Se não existir atributos marcados com discriminadores no banco temporario
                 */
                if (!ligacao.LigacaoModelo.Atributos.Any(atr => atr.Discriminador))
                {
                    return dtLigacao;
                }

                string stSQL = string.Empty;
                // Fills ligacao.HashDiscriminadores, whose MD5 is compared against the hash stored
                // in cbligacoes when the link was inserted.
                AtributoHelper.SetHashDiscriminadores(ligacao);

                stSQL = String.Format("SELECT count(*) FROM cbligacoes WHERE nometabela = '{0}' and hash = '{1}'",
                    ligacao.LigacaoModelo.NomeTabelaBanco, HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores));

                // A count runs first, so the row lookups below only run when a catalog link with
                // this model and hash exists.
                if (Convert.ToInt32(Helper.ExecuteScalar(stSQL, false)) > 0)
                {
                    // LIMIT 1 with ORDER BY ID picks the oldest matching link when several share
                    // the hash.
                    stSQL = $"SELECT * FROM cbligacoes " +
                        $"WHERE nometabela = '{ligacao.LigacaoModelo.NomeTabelaBanco}' " +
                        $"and hash = '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}' ORDER BY ID LIMIT 1";
                    dtLigacao = Helper.DataAdapter(stSQL, false).Tables[0];

                    // Reads that link's model row together with its endpoint ids and endpoint
                    // table names, built from the catalog tables rather than the view.
                    stSQL = $"SELECT a.*, b.entidadeaid, c.nometabela as tabelaentidadea, b.entidadebid, d.nometabela as tabelaentidadeb " +
                        $"FROM {ligacao.LigacaoModelo.NomeTabelaBanco} a " +
                        $"LEFT JOIN cbligacoes b ON a.id = b.id " +
                        $"LEFT JOIN cbentidades c ON b.entidadeaid = c.id " +
                        $"LEFT JOIN cbentidades d ON b.entidadebid = d.id " +
                        $"WHERE a.id = {dtLigacao.Rows[0]["id"]}";

                    dtLigacao = Helper.DataAdapter(stSQL, false).Tables[0];

                    if(dtLigacao != null)
                    {
                        return dtLigacao;
                    }    
                }

                // Returned when no catalog link matches.
                return new DataTable();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna as ligações pelo nome da tabela e os ids das entidades
        /// </summary>
        /// <param name="ligacao"></param>
        /// <returns></returns>
        public DataTable GetLigacoesPelasEntidades(Ligacao ligacao, Entidade entidadeA, Entidade entidadeB, string guidBanco)
        {
            DBHelper dbHelper = new DBHelper(ConexaoDB);
            try
            {
                // Matches only links stored from A to B. A link stored as B→A is not found. Both
                // endpoint ids are the temporary ids for the given database GUID.
                string stSQL = String.Format("SELECT a.* FROM {0} a, cbligacoes b WHERE a.id = b.id and b.entidadeaid = {1} and b.entidadebid = {2}", ligacao.LigacaoModelo.NomeTabelaBanco, ObjetoHelper.GetIdBancoTemporario(entidadeA, guidBanco), ObjetoHelper.GetIdBancoTemporario(entidadeB, guidBanco));
                return dbHelper.DataAdapter(stSQL, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///     Verificar se existe alguma ligação identica a ligação passada, efetuando a busca pelos valores dos atributos
        /// </summary>
        /// <param name="ligacao"></param>
        /// <returns></returns>
        public DataTable RecuperaPelosAtributos(Ligacao ligacao)
        {
            DBHelper dbHelper = new DBHelper(ConexaoDB);
            try
            {
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                (stSQL, parametros) = MontaScriptSQLBuscaLigacao(ligacao);
                // The script from MontaScriptSQLBuscaLigacao filters on the filled attributes and
                // joins the endpoint data.
                DataTable dt = dbHelper.DataAdapter(stSQL, parametros).Tables[0];

                /*
                Setando o nome da tabela para o dataset
                 */
                dt.TableName = ligacao.LigacaoModelo.NomeTabelaBanco;

                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  Montar scritSQL baseado nos atributos alimentados da ligacao
        /// </summary>
        /// <param name="ligacao"></param>
        /// <returns></returns>
        private static (string, List<DBHelper.Parametro>) MontaScriptSQLBuscaLigacao(Ligacao ligacao)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            List<String> campos = new List<String>();
            JObject jatributos = ligacao.GetJAtributos();

            // The parameter object is tied to this link and set to return raw, typed values.
            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros(ligacao);
            aParametros.AplicarMascara = false;
            aParametros.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                aParametros.AtributoModelo = atributoModelo;
                object valorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(jatributos, aParametros);
                if (valorAtributo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Hiperlink:
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Lista:
                            // Text-like types use a substring match built with ||. For example,
                            // :descricao = "rua" matches "Rua Nova" when SQLite's LIKE is
                            // case-insensitive for ASCII.
                            campos.Add($"a.{atributoModelo.Nome} LIKE '%' || :{atributoModelo.Nome} || '%'");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                            // Yes/no, time and date values must match exactly.
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Valor:
                            // Numbers, date-times and currency values must match exactly.
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            /*
             Atributos padrao da ligação que podem ser filtrados
             */
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(true, true))
            {
                aParametros.AtributoModelo = atributoModelo;
                object valorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(jatributos, aParametros);
                if (valorAtributo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Hiperlink:
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Lista:
                            campos.Add($"a.{atributoModelo.Nome} LIKE '%' || :{atributoModelo.Nome} || '%'");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Valor:
                            campos.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                            parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            // Every result row carries both endpoint ids and their table names. With no filled
            // attribute there is no WHERE, and the whole link table comes back.
            string stSQL = $"SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb " +
                $"FROM {ligacao.LigacaoModelo.NomeTabelaBanco} a LEFT JOIN cbligacoes b ON a.id = b.id " +
                $"LEFT JOIN cbentidades c ON b.entidadeaid = c.id " +
                $"LEFT JOIN cbentidades d ON b.entidadebid = d.id ";

            if (campos.Any())
            {
                stSQL += " WHERE " + String.Join(" AND ", campos);
            }
            return (stSQL, parametros);
        }

        /// <summary>
        ///     Isere a Ligacao
        /// </summary>
        /// <param name="ligacao"></param>
        /// <param name="banco"></param>
        public void InserirLigacaoNaCBLigacoes(Ligacao ligacao, BancoTemporario banco)
        {

            try
            {
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                // The discriminator hash must be computed before the catalog insert, since its MD5
                // is stored with the row.
                AtributoHelper.SetHashDiscriminadores(ligacao);

                //Inserir somente na tabela cbligacoes para ter os ids que as ligações terão no banco temporario
                parametros = new List<DBHelper.Parametro>();

                List<string> lisCampos = new List<string>();
                List<string> lisCamposParametros = new List<string>();

                lisCampos.Add("idbancoOrigem");
                lisCamposParametros.Add(":pidbancoOrigem");
                parametros.Add(new DBHelper.Parametro("pidbancoOrigem", ligacao.IdBanco));

                lisCampos.Add("nometabela");
                lisCamposParametros.Add(":pnometabela");
                parametros.Add(new DBHelper.Parametro("pnometabela", ligacao.LigacaoModelo.NomeTabelaBanco));

                lisCampos.Add("entidadeaid");
                lisCamposParametros.Add(":pentidadeaid");
                // The endpoint ids are the entities' temporary ids in this database, so both
                // entities must already have catalog rows here.
                parametros.Add(new DBHelper.Parametro("pentidadeaid", ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeA, banco.GuidBanco)));

                lisCampos.Add("entidadebid");
                lisCamposParametros.Add(":pentidadebid");
                parametros.Add(new DBHelper.Parametro("pentidadebid", ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeB, banco.GuidBanco)));

                lisCampos.Add("hash");
                lisCamposParametros.Add(":phash");
                parametros.Add(new DBHelper.Parametro("phash", HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)));

                lisCampos.Add("direcao");
                lisCamposParametros.Add(":pdirecao");
                parametros.Add(new DBHelper.Parametro("pdirecao", ligacao.Direcao));

                lisCampos.Add("corlinha");
                lisCamposParametros.Add(":pcorlinha");
                parametros.Add(new DBHelper.Parametro("pcorlinha", ligacao.Cor));

                stSQL = $"INSERT INTO cbligacoes ({String.Join(", ", lisCampos)}) VALUES " +
                    $"({String.Join(", ", lisCamposParametros)})";
                // The catalog insert runs with the trailing false, while the MAX(id) read that
                // follows passes true.
                Helper.ExecuteNonQuery(stSQL, parametros, false);

                // The new id is taken as MAX(id) right after the insert, assuming no other insert
                // into cbligacoes happens in between.
                int idTemp = Convert.ToInt32(Helper.ExecuteScalar("SELECT MAX(id) FROM cbligacoes", true));
                if(!string.IsNullOrEmpty(ligacao.IdsBancosTemporarios))
                {
                    // The "|" separator is added only when pairs already exist, so the list never
                    // starts with one.
                    ligacao.IdsBancosTemporarios = ligacao.IdsBancosTemporarios + "|";
                }
                // Tag carries the new id. MontarScriptInserirLigacao uses it as the id of the link
                // model row, so Tag must be set before that script is built.
                ligacao.Tag = idTemp;
                // Appends a "guid:id" pair, for example "abc:42" or "abc:42|def:7".
                ligacao.IdsBancosTemporarios = ligacao.IdsBancosTemporarios + banco.GuidBanco + ":" + idTemp.ToString();
            }
        
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        ///     Inserir Ligação nas tabelas especificas
        /// </summary>
        /// <param name="ligacao"></param>
        /// <param name="banco"></param>
        public void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, BancoTemporario banco)
        {
            try
            {
                // Recomputes the discriminator hash before building the model row insert.
                AtributoHelper.SetHashDiscriminadores(ligacao);

                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                int idBancoTemporario = ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco);

                /*
                 Inserir ligação na tabela especifica
                 */
                if (ligacao.LigacaoModelo != null)
                {
                    // The INSERT takes its id from ligacao.Tag, so this call expects
                    // InserirLigacaoNaCBLigacoes to have run on the same object first.
                    parametros = new List<DBHelper.Parametro>();
                    (stSQL, parametros) = MontarScriptInserirLigacao(ligacao);
                    Helper.ExecuteNonQuery(stSQL, parametros, false);
                }
            }
            catch (Exception ex)
            {
                // Rewraps the failure as a plain Exception with only the message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        ///     Insere a ligação
        /// </summary>
        /// <param name="ligacao"></param>
        /// <param name="banco"></param>
        public void InserirLigacao(Ligacao ligacao, BancoTemporario banco)
        {
            // Does both inserts in one call, the catalog row and then the model row, on a helper
            // of its own.
            DBHelper dbHelperBancoTemporario = new DBHelper(ConexaoDB);

            try
            {
                AtributoHelper.SetHashDiscriminadores(ligacao);

                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                //Inserir somente na tabela cbligacoes para ter os ids que as ligações terão no banco temporario
                parametros = new List<DBHelper.Parametro>();
                
                // CommaDelimitedStringCollection from System.Configuration joins its items with
                // commas in ToString, which produces the column and placeholder lists.
                CommaDelimitedStringCollection lisCampos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection lisCamposParametros = new CommaDelimitedStringCollection();

                lisCampos.Add("idbancoOrigem");
                lisCamposParametros.Add(":pidbancoOrigem");
                parametros.Add(new DBHelper.Parametro("pidbancoOrigem", ligacao.IdBanco));

                lisCampos.Add("nometabela");
                lisCamposParametros.Add(":pnometabela");
                parametros.Add(new DBHelper.Parametro("pnometabela", ligacao.LigacaoModelo.NomeTabelaBanco));

                lisCampos.Add("entidadeaid");
                lisCamposParametros.Add(":pentidadeaid");
                parametros.Add(new DBHelper.Parametro("pentidadeaid", ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeA, banco.GuidBanco)));

                lisCampos.Add("entidadebid");
                lisCamposParametros.Add(":pentidadebid");
                parametros.Add(new DBHelper.Parametro("pentidadebid", ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeB, banco.GuidBanco)));

                lisCampos.Add("hash");
                lisCamposParametros.Add(":phash");
                parametros.Add(new DBHelper.Parametro("phash", HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)));

                lisCampos.Add("direcao");
                lisCamposParametros.Add(":pdirecao");
                parametros.Add(new DBHelper.Parametro("pdirecao", ligacao.Direcao));

                lisCampos.Add("corlinha");
                lisCamposParametros.Add(":pcorlinha");
                parametros.Add(new DBHelper.Parametro("pcorlinha", ligacao.Cor));

                stSQL = String.Format("INSERT INTO cbligacoes ({0}) VALUES ({1})", lisCampos.ToString(), lisCamposParametros.ToString());
                // These statements pass true as the trailing flag, where the split methods pass
                // false.
                dbHelperBancoTemporario.ExecuteNonQuery(stSQL, parametros, true);

                // Reads the new id as MAX(id) and records it in Tag and IdsBancosTemporarios
                // exactly like InserirLigacaoNaCBLigacoes.
                int idCBLigacoes = Convert.ToInt32(dbHelperBancoTemporario.ExecuteScalar("SELECT MAX(id) FROM cbligacoes", true));
                if (!string.IsNullOrEmpty(ligacao.IdsBancosTemporarios))
                {
                    ligacao.IdsBancosTemporarios = ligacao.IdsBancosTemporarios + "|";
                }

                ligacao.Tag = idCBLigacoes;
                ligacao.IdsBancosTemporarios = ligacao.IdsBancosTemporarios + banco.GuidBanco + ":" + idCBLigacoes.ToString();

                /*
                 Inserir ligação na tabela especifica
                 */
                if (ligacao.LigacaoModelo != null)
                {
                    // The model row insert reuses the id just stored in Tag.
                    parametros = new List<DBHelper.Parametro>();
                    (stSQL, parametros) = MontarScriptInserirLigacao(ligacao);
                    dbHelperBancoTemporario.ExecuteNonQuery(stSQL, parametros, true);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Montar o script SQL para inserir ligação na tabela especifica da ligação
        /// </summary>
        /// <param name="ligacao"></param>
        /// <returns></returns>
        private (string scriptSQL, List<DBHelper.Parametro> parametros) MontarScriptInserirLigacao(Ligacao ligacao)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            List<string> campos = new List<string>();
            List<string> camposParametros = new List<string>();
            JObject jAtributos = ligacao.GetJAtributos();

            campos.Add("id");
            camposParametros.Add(":id");
            // Convert.ToInt32 on a null Tag returns 0, so without a preceding catalog insert the
            // row would be written with id 0.
            parametros.Add(new DBHelper.Parametro("id", Convert.ToInt32(ligacao.Tag)));

            campos.Add("idBancoOrigem");
            camposParametros.Add(":idBancoOrigem");
            parametros.Add(new DBHelper.Parametro("idBancoOrigem", ligacao.IdBanco));

            // Values are read raw and typed, with no mask.
            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros();
            aParametros.AplicarMascara = false;
            aParametros.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                aParametros.AtributoModelo = atributoModelo;
                // Only attributes with a value become columns. Parameter names are the attribute
                // names without a prefix.
                object valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    campos.Add(atributoModelo.Nome);
                    camposParametros.Add(":" + atributoModelo.Nome);
                }
            }


            // Standard link attributes from the (false, false) set, the same set used to create
            // the table, follow the same rule.
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false))
            {
                aParametros.AtributoModelo = atributoModelo;
                object valor = AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros);
                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    campos.Add(atributoModelo.Nome);
                    camposParametros.Add(":" + atributoModelo.Nome);
                }
            }
            // Example: Tag 15, IdBanco 3 and attribute tipo give INSERT INTO tcb_ligacao (id,
            // idBancoOrigem, tipo) VALUES (:id, :idBancoOrigem, :tipo).
            string stSQL = $"INSERT INTO {ligacao.LigacaoModelo.NomeTabelaBanco} ({String.Join(", ", campos)}) VALUES ({String.Join(", ", camposParametros)})";
            return (stSQL, parametros);
        }

        public void AlterarLigacao(Ligacao ligacao, string guidBanco)
        {
            try
            {
                string stSQL = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                (stSQL, parametros) = MontarScriptAlterarLigacao(ligacao, guidBanco);
                // Runs the UPDATE with the trailing false, and rethrows unchanged.
                Helper.ExecuteNonQuery(stSQL, parametros, false);
                
            }
            catch
            {
                throw;
            }
        }

        private (string scriptSQL, List<DBHelper.Parametro> parametros) MontarScriptAlterarLigacao(Ligacao ligacao, string guidBanco)
        {
            // Builds an UPDATE that treats model attributes and standard attributes differently
            // when they have no value.
            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelperGetParametros aParametros = new AtributoHelperGetParametros();
            aParametros.AplicarMascara = false;
            aParametros.RetornarComoString = false;

            List<string> campos = new List<string>();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                aParametros.AtributoModelo = atributoModelo;
                // A model attribute without a value is left out and keeps its stored value. The
                // value is read twice, once for the test and once for the parameter.
                if (AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros) != null)
                {
                    // Parameters carry a "p" prefix here, for example nome=:pnome.
                    campos.Add(atributoModelo.Nome + "=:p" + atributoModelo.Nome);
                    parametros.Add(new DBHelper.Parametro("p" + atributoModelo.Nome, AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros)));
                }
            }

            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false))
            {
                aParametros.AtributoModelo = atributoModelo;
                if (AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros) != null)
                {
                    campos.Add(atributoModelo.Nome + "=:p" + atributoModelo.Nome);
                    parametros.Add(new DBHelper.Parametro("p" + atributoModelo.Nome, AtributoHelper.GetValorAtributoBancoTemporario(jAtributos, aParametros)));
                }
                else
                {
                    // A standard attribute without a value is written as NULL literally, so those
                    // columns are cleared.
                    campos.Add(atributoModelo.Nome + " = null");
                }
            }
            // The row is located by the link's temporary id for the given GUID, and the id is
            // placed directly into the text.
            string stSQL = $"UPDATE {ligacao.LigacaoModelo.NomeTabelaBanco} SET " +
                $"{string.Join(", ", campos)} WHERE id = {ObjetoHelper.GetIdBancoTemporario(ligacao, guidBanco)}";

            return (stSQL, parametros);
        }

        /// <summary>
        ///     Excluir a ligação
        /// </summary>
        /// <param name="ligacao">Ligação</param>
        /// <param name="guidBanco">Guid do banco temporario</param>
        public void ExcluirLigacao(Ligacao ligacao, string guidBanco)
        {
            try
            {
                // Removes the catalog row first and then the model row with the same temporary id.
                // The two deletes run separately, with no transaction.
                Helper.ExecuteNonQuery($"DELETE FROM cbligacoes WHERE id = {ObjetoHelper.GetIdBancoTemporario(ligacao, guidBanco)}");
                Helper.ExecuteNonQuery($"DELETE FROM {ligacao.LigacaoModelo.NomeTabelaBanco} WHERE id = {ObjetoHelper.GetIdBancoTemporario(ligacao, guidBanco)}");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the cleanup below and tells the garbage collector not to call a finalizer for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only clears ConexaoDB and UsuarioCaseboard. Helper keeps its reference, and disposing
        /// has the same effect for either value of the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.ConexaoDB = null;
            this.UsuarioCaseboard = null;
        }
    }
}
