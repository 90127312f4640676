/*
 * Reads and writes case-board entities in SQL databases. Each entity has a registry row in
 * cbentidades holding its id, its type table name and an MD5 hash of its discriminators. It also
 * has a row with the same id in a type table named by its EntidadeModelo, and its links live in
 * cbligacoes. Inserts run in two steps: InserirNaCBEntidade obtains the id, then
 * InserirEntidadeNasTabelasEspecificas writes the type row under that id. The constructors store
 * the analysis helper, a schema prefix and two group-based subqueries whose ids most reads and
 * deletes exclude with NOT IN.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Configuration;
using System.Data;
using System.Text;
using System.Linq;
using System.IO;
using _solrezo.Languages;
using System.Reflection;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using static _solrezo.Caseboard.Entities.EntidadeHelper;
using System.Threading;
using System.Windows;
using System.Globalization;
using Newtonsoft.Json;
using System.Text.Json.Nodes;
using System.Data.SqlTypes;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Holds segmentation subqueries built once in the constructor from one user's groups, so an
    /// instance is tied to that user. The Usuario passed to later methods never rebuilds those
    /// subqueries. Methods that open their own DBHelper from Conexoes work only on an instance
    /// built with the first constructor, the only one that sets it.
    /// </summary>
    public class EntidadeDAL
    {
        #region Atributos
        /// <summary>
        /// Set only by the first constructor. Any method that reads
        /// Conexoes.ConexaoServidorAnalise, Conexoes.ConexaoServidorHistorico or Conexoes.Token
        /// throws NullReferenceException on an instance built with the DBHelper or dictionary
        /// constructor.
        /// </summary>
        public ConexaoCaseboard Conexoes { get; set; }

        /// <summary>
        /// Analysis connection. Its Schema and Tipo feed several queries that build their own table
        /// prefix or provider literal instead of reading the Schema field or Helper.Provider.
        /// </summary>
        private Conexao ConexaoAnalise { get; set; }
        private Conexao ConexaoHistorico { get; set; }
        /// <summary>
        /// Main analysis helper, shared by insert, update, delete and most read methods. Its
        /// Provider selects the SQL dialect in the switch statements below.
        /// </summary>
        private DBHelper Helper { get; set; }
        /// <summary>
        /// History-database helper. Excluir(string) and ExcluirLigacoes use it to delete the
        /// matching history rows, and the DBHelper-only constructor leaves it null.
        /// </summary>
        private DBHelper HelperHistorico { get; set; }
        /// <summary>
        /// Prefix written directly before table names: "cb." + "cbentidades" gives
        /// "cb.cbentidades", and an empty prefix leaves names unqualified. The first constructor
        /// adds the dot itself, while the other two use ConexaoAnalise.GetSchema() as it comes.
        /// </summary>
        private string Schema = string.Empty;
        /// <summary>
        /// Filled only by the dictionary constructor. With the other two it stays empty, so history
        /// deletes then use unqualified table names.
        /// </summary>
        private string SchemaHistorico = string.Empty;
        /// <summary>
        /// Subquery text listing entity ids that any of the user's groups may not view. Queries
        /// embed it as "id NOT IN (...)" to hide those entities.
        /// </summary>
        private string ScriptSegmentacaoEntidade = string.Empty;
        /// <summary>
        /// Same as the entity subquery but over cbsegmentacaoligacao, yielding the link ids hidden
        /// from the user's groups.
        /// </summary>
        private string ScriptSegmentacaoLigacao = string.Empty;
        #endregion Atributos

        #region Construtores
        /// <summary>
        /// Construtor padrão para pegar informacoes de acesso aos bancos de dados
        /// </summary>
        public EntidadeDAL(ConexaoCaseboard conexoes, Usuario usuario)
        {
            // Both server connections are required before any field is assigned. The test reads
            // properties of conexoes, so a null conexoes fails with its own NullReferenceException
            // before the localized one.
            if (conexoes.ConexaoServidorAnalise == null
                || conexoes.ConexaoServidorHistorico == null)
            {
                throw new NullReferenceException(Lang.Message("Conexao_nao_pode_ser_nula"));
            }

            Conexoes = conexoes;
            ConexaoAnalise = Conexoes.ConexaoServidorAnalise;
            ConexaoHistorico = Conexoes.ConexaoServidorHistorico;
            // Only the analysis helper receives the cancellation token, so history statements run
            // without it.
            Helper = new DBHelper(ConexaoAnalise, Conexoes.Token);
            HelperHistorico = new DBHelper(ConexaoHistorico);
            // With Schema "cb" this gives "cb.". An empty or null Schema gives "", and tables stay
            // unqualified.
            Schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? $"{ConexaoAnalise.Schema}." : string.Empty;
                        
            // Group ids are joined for an IN list. For example, groups 3 and 8 give "3,8", and the
            // subquery then reads "WHERE grupoid IN(3,8)".
            var grupos = string.Join(",", usuario.GruposUsuarioPertence);
            // The literal for true comes from BancoDeDadosHelper for the analysis provider. That
            // lets the same subquery text work on providers whose flag columns differ in type.
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                        $"WHERE grupoid IN({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                                        $"WHERE grupoid IN({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";
        }

        /// <summary>
        /// Construtor para pegar informacoes de uma conexao
        /// </summary>
        /// <param name="dbHelper">Helper da conexão de análise</param>
        public EntidadeDAL(DBHelper dbHelper, Usuario usuario)
        {
            // Builds on an existing helper. Conexoes, ConexaoHistorico and HelperHistorico stay
            // null, so merges, history deletes and methods that open their own DBHelper cannot be
            // used with this instance.
            Helper = dbHelper;
            ConexaoAnalise = Helper.Conexao;
            Schema = ConexaoAnalise.GetSchema();

            var grupos = string.Join(",", usuario.GruposUsuarioPertence);
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                        $"WHERE grupoid IN ({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                            $"WHERE grupoid IN ({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";
        }

        public EntidadeDAL(Dictionary<TipoConexao, DBHelper> dbHelpers, Usuario usuario)
        {
            // Both the TipoConexao.Analise and TipoConexao.Historico keys must be present. A
            // missing key makes the dictionary indexer throw KeyNotFoundException.
            Helper = dbHelpers[TipoConexao.Analise];
            ConexaoAnalise = Helper.Conexao;
            Schema = ConexaoAnalise.GetSchema();

            HelperHistorico = dbHelpers[TipoConexao.Historico];
            ConexaoHistorico = HelperHistorico.Conexao;
            // Only this constructor fills SchemaHistorico, so only here are history deletes
            // qualified with the history schema.
            SchemaHistorico = ConexaoHistorico.GetSchema();

            var grupos = string.Join(",", usuario.GruposUsuarioPertence);
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                $"WHERE grupoid IN ({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                            $"WHERE grupoid IN ({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";
        }
        #endregion Construtores

        #region Métodos

        /// <summary>
        /// Builds a parameterised INSERT for the entity's type table without executing it. It walks
        /// the model attributes, then the default entity attributes, then a set of fixed columns.
        /// An attribute whose value resolves to null gets no column, so the table default applies.
        /// The id column takes entidade.IdBanco, so InserirNaCBEntidade must already have set it.
        /// By the time this returns, jAtributos has been emptied by RemoveAll.
        /// </summary>
        public (string strSQL, List<DBHelper.Parametro> parametros) MontaScriptSQLInserirNovaEntidade(Entidade entidade, JObject jAtributos)
        {
            List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

            List<string> campos = new List<string>();
            List<string> valores = new List<string>();

            campos.Add("id");
            // Each placeholder is ":" plus the parameter name. campos, valores and param grow
            // together, so the nth column always lines up with the nth placeholder.
            valores.Add(":id");
            param.Add(new DBHelper.Parametro("id", entidade.IdBanco));

            // One options object is reused for every attribute. AtributoModelo is overwritten on
            // each pass, and RetornarComoString is switched on only for binary types and switched
            // back right after, so no later attribute inherits string mode.
            AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            #region Montar lista de atributos dinâmicos da entidade
            foreach (AtributoModelo atributo in entidade.EntidadeModelo.Atributos)
            {
                parametrosGet.AtributoModelo = atributo;
                object valorAtributo = null;

                switch (atributo.Tipo)
                {
                    // Binary-like types are read as strings. A non-empty string is stored as its
                    // UTF-8 bytes; an empty one leaves valorAtributo null, so the column is left
                    // out.
                    case TipoDeDado.Digital:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.FotoIdentificacao:
                        parametrosGet.RetornarComoString = true;
                        if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString()))
                            valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString());
                        parametrosGet.RetornarComoString = false;
                        break;
                    default:
                        valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);
                        break;
                }

                // A null value adds neither a column nor a parameter, so the column keeps its
                // database default.
                if (valorAtributo != null)
                {
                    param.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                    campos.Add(atributo.Nome);
                    valores.Add(":" + atributo.Nome);
                }
            }
            #endregion Montar lista de atributos dinâmicos da entidade

            #region Montar lista de atributos padrão de uma entidade
            // Among the default attributes, only Arquivo is treated as binary. Every other default
            // type goes through GetValorAtributo unchanged.
            foreach (AtributoModelo atrModelo in AtributoHelper.GetAtributosPadraoEntidade(true))
            {
                parametrosGet.AtributoModelo = atrModelo;

                object valorAtributo = null;
                if (atrModelo.Tipo == TipoDeDado.Arquivo)
                {
                    parametrosGet.RetornarComoString = true;
                    if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString()))
                        valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString());
                    parametrosGet.RetornarComoString = false;
                }
                else
                {
                    valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);
                }

                if (valorAtributo != null)
                {
                    param.Add(new DBHelper.Parametro(atrModelo.Nome, valorAtributo));

                    campos.Add(atrModelo.Nome);
                    valores.Add(":" + atrModelo.Nome);
                }
            }
            #endregion Montar lista de atributos padrão de uma entidade

            #region Outros atributos
            // These columns are written even when the entity's values are null, unlike the
            // attribute loops above.
            campos.Add("EtiquetaPersonalizada");
            valores.Add(":EtiquetaPersonalizada");
            param.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            campos.Add("Icone");
            valores.Add(":Icone");
            param.Add(new DBHelper.Parametro("Icone", entidade.Icone));

            // The display image is serialised through ToJObject(true) to JSON text and stored as
            // UTF-8 bytes. When the image is null, the column is omitted.
            if (entidade.ImagemExibicao != null)
            {
                campos.Add("ImagemExibicao");
                valores.Add(":ImagemExibicao");
                param.Add(new DBHelper.Parametro("ImagemExibicao", Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject(true).ToString())));
            }

            campos.Add("idsbancostemporarios");
            valores.Add(":idsbancostemporarios");
            param.Add(new DBHelper.Parametro("idsbancostemporarios", entidade.IdsBancosTemporarios));
            #endregion Outros atributos

            // Example: Schema "cb.", table "tcb_pessoa" and one attribute nome give "INSERT INTO
            // cb.tcb_pessoa (id, nome, EtiquetaPersonalizada, Icone, idsbancostemporarios) VALUES
            // (:id, :nome, :EtiquetaPersonalizada, :Icone, :idsbancostemporarios)".
            string scriptSQL = $"INSERT INTO {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} ({string.Join(", ", campos)}) VALUES ({string.Join(", ", valores)})";

            campos.Clear(); campos = null;            
            valores.Clear(); valores = null;

            // Empties the caller's JObject, so it cannot be read again after this call.
            jAtributos.RemoveAll();

            return new(scriptSQL, param);
        }

        /// <summary>
        /// Variant that walks the keys present in the JSON rather than the model. Each key of the
        /// "AtributosEspecificos" and "AtributosPadrao" sections is matched by exact name to a
        /// model or default attribute, and unmatched keys are ignored. The caller supplies the
        /// options object. ChavesBasesIntegradas is written as well. Like the other builder, it
        /// empties jAtributos before returning.
        /// </summary>
        public (string strSQL, List<DBHelper.Parametro> parametros) MontarScriptSQLInserirNovaEntidadeJAtributos(Entidade entidade, JObject jAtributos, AtributoHelperGetParametros parametrosGet)
        {
            List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

            List<string> campos = new();
            List<string> valores = new();

            campos.Add("id");
            valores.Add(":id");
            param.Add(new DBHelper.Parametro("id", entidade.IdBanco));

            #region Montar lista de atributos dinâmicos da entidade
            // Both sections must exist as JSON objects. A missing section casts to null, and the
            // foreach then throws NullReferenceException.
            foreach (var jAtributosEspecifico in (JObject)jAtributos["AtributosEspecificos"])
            {
                // The string comparison is case-sensitive, so a key "Nome" does not match an
                // attribute named "nome".
                AtributoModelo atributo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == jAtributosEspecifico.Key);

                if (atributo is not null)
                {
                    parametrosGet.AtributoModelo = atributo;

                    object valorAtributo = null;

                    switch (atributo.Tipo)
                    {
                        case TipoDeDado.Digital:
                        case TipoDeDado.Arquivo:
                        case TipoDeDado.FotoIdentificacao:
                            parametrosGet.RetornarComoString = true;
                            // Emptiness is tested on the raw JSON value of the key. The stored
                            // bytes, however, come from GetValorAtributo over the whole object for
                            // the current AtributoModelo.
                            if (!string.IsNullOrEmpty(jAtributosEspecifico.Value.ToString()))
                                valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString());
                            parametrosGet.RetornarComoString = false;
                            break;
                        default:
                            valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);
                            break;
                    }

                    if (valorAtributo != null)
                    {
                        param.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                        campos.Add(atributo.Nome);
                        valores.Add(":" + atributo.Nome);
                    }
                }
            }
            #endregion Montar lista de atributos dinâmicos da entidade


            #region Montar lista de atributos padrão de uma entidade
            foreach (var jAtributosPadrao in (JObject)jAtributos["AtributosPadrao"])
            {
                // The default attribute list is fetched again for every JSON key in this section.
                AtributoModelo atrModelo = AtributoHelper.GetAtributosPadraoEntidade(true)
                                                          .FirstOrDefault(atr => atr.Nome == jAtributosPadrao.Key);

                if (atrModelo is not null)
                {
                    parametrosGet.AtributoModelo = atrModelo;

                    object valorAtributo = null;
                    if (atrModelo.Tipo == TipoDeDado.Arquivo)
                    {
                        parametrosGet.RetornarComoString = true;
                        if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString()))
                            valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parametrosGet).ToString());
                        parametrosGet.RetornarComoString = false;
                    }
                    else
                    {
                        valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);
                    }

                    if (valorAtributo != null)
                    {
                        param.Add(new DBHelper.Parametro(atrModelo.Nome, valorAtributo));

                        campos.Add(atrModelo.Nome);
                        valores.Add(":" + atrModelo.Nome);
                    }
                }
            }
            #endregion Montar lista de atributos padrão de uma entidade

            #region Outros atributos
            campos.Add("EtiquetaPersonalizada");
            valores.Add(":EtiquetaPersonalizada");
            param.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            campos.Add("Icone");
            valores.Add(":Icone");
            param.Add(new DBHelper.Parametro("Icone", entidade.Icone));

            if (entidade.ImagemExibicao != null)
            {
                campos.Add("ImagemExibicao");
                valores.Add(":ImagemExibicao");
                param.Add(new DBHelper.Parametro("ImagemExibicao", Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject(true).ToString())));
            }

            campos.Add("idsbancostemporarios");
            valores.Add(":idsbancostemporarios");
            param.Add(new DBHelper.Parametro("idsbancostemporarios", entidade.IdsBancosTemporarios));

            // ChavesBasesIntegradas receives entidade.FonteBasesIntegradas, a column the
            // model-driven builder never writes.
            campos.Add("ChavesBasesIntegradas");
            valores.Add(":ChavesBasesIntegradas");
            param.Add(new DBHelper.Parametro("ChavesBasesIntegradas", entidade.FonteBasesIntegradas));
            #endregion Outros atributos

            string scriptSQL = $"INSERT INTO {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} ({string.Join(", ", campos)}) VALUES ({string.Join(", ", valores)})";

            campos.Clear();
            valores.Clear();

            campos = null;            
            valores = null;

            jAtributos.RemoveAll();

            return new(scriptSQL, param);
        }

        /// <summary>
        /// Registers the entity in cbentidades with its type table name and the MD5 of
        /// HashDiscriminadores, then stores the generated id in entidade.IdBanco. It must run
        /// before the type-table insert, which uses IdBanco as the row id. Each provider returns
        /// the new id in its own way. For a provider missing from the switch, nothing runs and
        /// IdBanco keeps its previous value.
        /// </summary>
        public void InserirNaCBEntidade(Entidade entidade, bool fecharConexao = false)
        {
            try
            {
                string strSQL = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the id from the schema's SEQUENCE_CBENTIDADES and returns
                        // it through the RETURNING clause into an output parameter.
                        strSQL = $"INSERT INTO {Schema}cbentidades (ID, NOMETABELA, HASH) " + 
                                 $"VALUES ({Schema}SEQUENCE_CBENTIDADES.NextVal, '{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') " +
                                 $"RETURNING ID INTO :pIDRetorno";

                        List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output) };
                        Helper.ExecuteNonQuery(strSQL, param, fecharConexao);
                        // The output value is read from Helper.cmd after execution, and that
                        // command is then disposed.
                        entidade.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();

                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.LocalDB:
                        // SQL Server and LocalDB send the insert and SELECT @@IDENTITY in one
                        // batch, and the scalar result is taken as the new id.
                        strSQL = $"INSERT INTO {Schema}cbentidades (NOMETABELA, HASH) " +
                                 $"VALUES ('{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') " + 
                                 $"SELECT @@IDENTITY";
                        entidade.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(strSQL, fecharConexao));
                        break;
                    // MySQL sends two statements separated by ";" and reads the id from
                    // LAST_INSERT_ID().
                    case BancoDeDados.MySQL:                       
                        //Se houver erro neste script, rodar esse comando "SET GLOBAL sql_mode = '';", mas adicionar no começo do meu.ini tbm
                        strSQL = $"INSERT INTO {Schema}cbentidades (NOMETABELA, HASH) " +
                                 $"VALUES ('{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}'); " +
                                 $"SELECT LAST_INSERT_ID();";
                        entidade.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(strSQL, fecharConexao));
                        break;
                    // PostgreSQL returns the id directly through "returning id", read as the
                    // scalar result.
                    case BancoDeDados.Postgre:
                        strSQL = $"INSERT INTO {Schema}cbentidades (nometabela, hash) " +
                                 $"VALUES ('{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') " + 
                                 $"returning id";
                        entidade.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(strSQL,fecharConexao));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message. The original
                // exception type, stack and inner exception are not passed along.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Insere um registro no banco de dados
        /// </summary>
        /// <param name="entidade">Entidade a ser inserida</param>
        /// <param name="jAtributos">Json com todos os atributos do Metadado e valores correspondentes</param>
        /// <param name="usuario">Usuário que está realizando a operação</param>
        public void InserirEntidadeNasTabelasEspecificas(Entidade entidade, JObject jAtributos, Usuario usuario, Ferramenta ferramenta, string ipMaquina, bool fecharConexao = false)
        {
            // Writes the type-table row and an audit entry. The audit is written on success, and
            // also on failure with the error message before the original exception is rethrown.
            // jAtributos must be in the sectioned form that
            // MontarScriptSQLInserirNovaEntidadeJAtributos reads.
            LogDAL logDAL = new LogDAL(Helper);

            try
            {
                string strSQL = string.Empty;
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

                // The builder empties jAtributos, so the caller's object is blank once this method
                // returns.
                var dados = MontarScriptSQLInserirNovaEntidadeJAtributos(entidade, jAtributos, new AtributoHelperGetParametros()
                {
                    AplicarMascara = false,
                    RetornarComoString = false
                });

                strSQL = dados.strSQL;
                param = dados.parametros;
                Helper.ExecuteNonQuery(strSQL, param, fecharConexao);

                // The audit row carries the id that InserirNaCBEntidade already set, and
                // ferramenta is stored as its integer value.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco, Lang.Label("Entidade"), Lang.Label("Inserir"), Lang.Message("Inserir_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco, Lang.Label("Entidade"), Lang.Label("Inserir"), Lang.Message("Inserir_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, ex.Message, fecharConexao);
                // A bare throw keeps the original exception and its stack for the caller.
                throw;
            }
        }

        /// <summary>
        /// Altera um registro já existente no banco de dados
        /// </summary>
        public void Alterar(Entidade entidade, Usuario usuario, Ferramenta ferramenta, string ipMaquina, bool fecharConexao = true)
        {
            // Updates the type-table row from the entity's current attributes. It then refreshes
            // the MD5 hash in cbentidades so discriminator lookups match the new values, and
            // writes an audit entry. The audit is written only on success; any failure becomes a
            // plain Exception with the original message. MesclarEntidades calls this with
            // fecharConexao false.
            try
            {
                string strSQL = string.Empty;
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

                // The builder reads entidade.GetJAtributos() itself, so no JSON is passed in here.
                var dados = MontaScriptSQLAlterarEntidade(entidade);

                strSQL = dados.strSQL;
                param = dados.parametros;
                Helper.ExecuteNonQuery(strSQL, param, fecharConexao);

                // The hash is computed the same way as in InserirNaCBEntidade, so
                // RecuperaPrimeiraPelosDiscriminadores and RecuperaPelosDiscriminadores compare
                // matching values.
                strSQL = $"UPDATE {Schema}cbentidades SET hash='{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' WHERE id={entidade.IdBanco}";
                Helper.ExecuteNonQuery(strSQL, fecharConexao);

                LogDAL logDAL = new(Helper);
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco, Lang.Label("Entidade"), Lang.Label("Alterar"), 
                                                      Lang.Message("Alterar_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary> 
        /// Monta o script SQL para alterar um registro já existente no banco de dados 
        /// </summary>
        private (string strSQL, List<DBHelper.Parametro> parametros) MontaScriptSQLAlterarEntidade(Entidade entidade)
        {
            // Builds "UPDATE table SET col=:col, ... WHERE id =:id". Specific attributes with an
            // empty JSON value are left out, so those columns keep their stored data. A value that
            // resolves to null or to "" is written as DBNull. Default attributes are included
            // whenever their value is non-null. The fixed columns are always set, and
            // ImagemExibicao only when present.
            List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();
            List<string> campos = new List<string>();
            JObject jAtributo = entidade.GetJAtributos();

            AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            #region Montar lista de atributos dinâmicos da entidade
            foreach (var jAtributoEspecifico in (JObject)jAtributo["AtributosEspecificos"])
            {
                AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == jAtributoEspecifico.Key);

                // A missing model attribute or an empty JSON value skips the attribute entirely,
                // leaving its column untouched.
                if (atributoModelo is not null && !string.IsNullOrEmpty(jAtributoEspecifico.Value.ToString()))
                {
                    parametrosGet.AtributoModelo = atributoModelo;

                    object valorAtributo = null;

                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Digital:
                        case TipoDeDado.Arquivo:
                        case TipoDeDado.FotoIdentificacao:
                            parametrosGet.RetornarComoString = true;
                            valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributo, parametrosGet).ToString());
                            parametrosGet.RetornarComoString = false;
                            break;
                        default:
                            valorAtributo = AtributoHelper.GetValorAtributo(jAtributo, parametrosGet);
                            break;
                    }

                    if (valorAtributo != null)
                    {
                        // Example: a text attribute whose resolved value is "" gets DBNull, which
                        // clears the column instead of storing an empty string.
                        if (valorAtributo.ToString() == "") 
                        {
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));
                        }
                        else
                        {
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                        }

                        campos.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                    }
                    else
                    {
                        param.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));

                        campos.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                    }
                }
            }
            #endregion Montar lista de atributos dinâmicos da entidade

            #region Montar lista de atributos padrão de uma entidade
            foreach (AtributoModelo atrModelo in AtributoHelper.GetAtributosPadraoEntidade(true))
            {
                parametrosGet.AtributoModelo = atrModelo;

                object valorAtributo = null;

                if (atrModelo.Tipo == TipoDeDado.Arquivo)
                {
                    parametrosGet.RetornarComoString = true;
                    // Unlike the specific loop, a default Arquivo attribute is converted without
                    // an emptiness test, so an empty string becomes a zero-length byte array.
                    valorAtributo = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributo, parametrosGet).ToString());
                    parametrosGet.RetornarComoString = false;
                }
                else
                {
                    valorAtributo = AtributoHelper.GetValorAtributo(jAtributo, parametrosGet);
                }

                if (valorAtributo != null)
                {
                    param.Add(new DBHelper.Parametro(atrModelo.Nome, valorAtributo));

                    campos.Add(atrModelo.Nome + "=:" + atrModelo.Nome);
                }
            }
            #endregion Montar lista de atributos padrão de uma entidade

            campos.Add("EtiquetaPersonalizada =:EtiquetaPersonalizada");
            param.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            campos.Add("IdsBancosTemporarios =:IdsBancosTemporarios");
            param.Add(new DBHelper.Parametro("IdsBancosTemporarios", entidade.IdsBancosTemporarios));

            campos.Add("Icone =:Icone");
            param.Add(new DBHelper.Parametro("Icone", entidade.Icone));

            if (entidade.ImagemExibicao != null)
            {
                campos.Add("ImagemExibicao =:ImagemExibicao");
                param.Add(new DBHelper.Parametro("ImagemExibicao", Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject(true).ToString())));
            }
            // The id parameter feeds only the WHERE clause, so it gets no SET entry.
            param.Add(new DBHelper.Parametro("id", entidade.IdBanco));

            // Example: "UPDATE cb.tcb_pessoa SET nome=:nome, EtiquetaPersonalizada
            // =:EtiquetaPersonalizada, IdsBancosTemporarios =:IdsBancosTemporarios, Icone =:Icone
            // WHERE id =:id".
            return ($"UPDATE {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} SET {string.Join(", ", campos)} WHERE id =:id", param);
        }

        /// <summary>
        /// Recupera os IDs das entidades que não podem ser excluídas
        /// </summary>
        /// <param name="idsEntidades">IDs das entidades a verificar</param>
        public DataTable GetIDSRestritosParaExclusao(IEnumerable<int> idsEntidades)
        {
            // Returns the ids from idsEntidades that appear in cbconjunto_entidade or in
            // cbworkflow_envolvimento. The RIGHT JOIN combined with the WHERE on ent.id keeps only
            // ids present in both joined tables. UNION removes duplicates, so an id found in both
            // a set and a workflow is listed once.
            try
            {
                //Entidades que possuem envolvimentos ou estão em conjuntos não podem ser Excluídas.
                string script = $"(SELECT ent.id FROM {Schema}cbentidades ent "+
                                $"RIGHT JOIN {Schema}cbconjunto_entidade conj ON conj.entidadeid = ent.id "+
                                $"WHERE ent.id IN({string.Join(',', idsEntidades)})) "+
                                $"UNION "+
                                $"(SELECT ent.id FROM {Schema}cbentidades ent "+
                                $"RIGHT JOIN {Schema}cbworkflow_envolvimento envolv ON envolv.entidadeid = ent.id "+
                                $"WHERE ent.id IN({string.Join(',', idsEntidades)}))";

                // The result is the first table of the DataSet, with a single "id" column.
                return Helper.DataAdapter(script).Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Exclui entidades através de seus Ids.
        /// </summary>
        /// <param name="entidadesIDS">IDs das entidades separados por vírgula</param>
        public void Excluir(string entidadesIDS, Usuario usuario, Ferramenta ferramenta, string ipMaquina, HistoricoDAL historicoDAL, bool fecharConexao = true)
        {

            // Deletes entities grouped by type table. One query returns, for each nometabela, the
            // aggregated ids of the requested entities that segmentation does not hide. Each group
            // then triggers deletes in this order: the analysis type table, the history type
            // table, cbentidades and cbconjunto_entidade, followed by audit entries. Ids hidden
            // from the user are skipped without notice.
            try
            {
                // Each id is parsed as a long and rewritten, so " 5, 012" becomes "5,12". A
                // non-numeric entry throws FormatException before any SQL is built.
                entidadesIDS = NormalizarListaIds(entidadesIDS);

                // The aggregate expression comes from BancoDeDadosHelper for the provider.
                // Example: ids 5 and 12 in tcb_pessoa and 9 in tcb_veiculo yield two rows,
                // ("5,12", tcb_pessoa) and ("9", tcb_veiculo). Each ids string is placed inside IN
                // (...), so it must be a comma-separated list.
                string strSQL = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "id", 10)} as ids, nometabela " +
                                $"FROM {Schema}cbentidades WHERE id IN ({entidadesIDS}) " +
                                $"AND id NOT IN ({ScriptSegmentacaoEntidade}) GROUP BY nometabela";

                foreach (DataRow row in Helper.DataAdapter(strSQL, false).Tables[0].Rows)

                {
                    string nomeTabela = row["nometabela"].ToString();
                    string ids = row["ids"].ToString();

                    Helper.ExecuteNonQuery($"DELETE FROM {Schema}{nomeTabela} WHERE id IN ({ids})", fecharConexao);
                    // The history row is removed through HelperHistorico and SchemaHistorico. With
                    // the first constructor SchemaHistorico is empty, so the history table name is
                    // unqualified.
                    HelperHistorico.ExecuteNonQuery($"DELETE FROM {SchemaHistorico}{nomeTabela} WHERE id IN ({ids})", fecharConexao);
                    Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbentidades WHERE id IN ({ids})", fecharConexao);
                    Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbconjunto_entidade WHERE entidadeid IN ({ids})", fecharConexao);

                    LogDAL logDAL = new(Helper);

                    string[] arrIds = entidadesIDS.Split(',');
                    foreach (var strid in arrIds)
                    {
                        // Each id of the input list goes through Convert.ToInt32. An id above the
                        // int range therefore throws OverflowException here, even though
                        // normalisation accepted it as a long.
                        logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, Convert.ToInt32(strid), Lang.Label("Entidade"), Lang.Label("Excluir"), 
                                                              Lang.Message("Excluir_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
                    }
                }
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Exclui em cascata as ligações das entidades informadas
        /// </summary>
        /// <param name="entidadesIDS">IDs das entidades separados por vírgula</param>
        public void ExcluirLigacoes(string entidadesIDS, Usuario usuario, Ferramenta ferramenta, string ipMaquina, HistoricoDAL historicoDAL, bool fecharConexao = true)
        {
            // Deletes every link that has any of the given entities at either end, except links
            // hidden from the user's groups. Links are grouped by link table as in Excluir. For
            // each group it clears the analysis link table, the history link table, cbligacoes and
            // cbconjunto_ligacao, then audits each link id. A null or empty id list does nothing.
            try
            {
                if (!string.IsNullOrEmpty(entidadesIDS))
                {
                    entidadesIDS = NormalizarListaIds(entidadesIDS);

                    string strSQL = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "id", 10)} as ids, nometabela " +
                                   $"FROM {Schema}cbligacoes WHERE (entidadeaid IN ({entidadesIDS}) OR entidadebid IN ({entidadesIDS})) " +
                                   $"AND id NOT IN ({ScriptSegmentacaoLigacao}) GROUP BY nometabela";

                    foreach (DataRow row in Helper.DataAdapter(strSQL, fecharConexao).Tables[0].Rows)
                    {

                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}{row["nometabela"]} WHERE id IN ({row["ids"]})", fecharConexao);
                        HelperHistorico.ExecuteNonQuery($"DELETE FROM {SchemaHistorico}{row["nometabela"]} WHERE id IN ({row["ids"]})", fecharConexao);
                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbligacoes WHERE id IN ({row["ids"]})", fecharConexao);
                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbconjunto_ligacao WHERE ligacaoid IN ({row["ids"]})", fecharConexao);

                        LogDAL logDAL = new(Helper);
                        
                        // The aggregated string holds one id or several. Several ids are split on
                        // commas and audited one by one, while a single id is converted directly;
                        // "21,34" yields two entries and "21" yields one.
                        if (row["ids"].ToString().Contains(','))
                        {
                            string[] arrIds = row["ids"].ToString().Split(',');
                            foreach (var strid in arrIds)
                            {
                                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, Convert.ToInt32(strid), Lang.Label("Ligacao"), Lang.Label("Excluir"), 
                                                                 Lang.Message("Excluir_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
                            }
                        }
                        else
                        {
                            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, Convert.ToInt32(row["ids"]), Lang.Label("Ligacao"), Lang.Label("Excluir"),
                                 Lang.Message("Excluir_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Verifica se as entidades podem ser excluidas
        /// </summary>
        /// <param name="ids">Ids das entidades para validação</param>
        /// <param name="usuario">Usuário para validação</param>
        public bool ValidarSegmentacaoExclusao(string ids, Usuario usuario)
        {
            // Returns false when any of the user's groups marks any of the given entities with
            // naoremover, and true otherwise. The count comes from ExecuteScalar, except on
            // Oracle, where it is read from the "cnt" column of a DataAdapter result. For a
            // provider not in the switch, nCount stays 0 and the method returns true.
            DBHelper dbCaseboard = new DBHelper(ConexaoAnalise);
            try
            {
                // Builds the qualified table name from ConexaoAnalise.Schema rather than the
                // Schema field, so "cb" gives "cb.cbsegmentacaoentidade".
                string tabela_cbsegmentacaoentidade = (!string.IsNullOrEmpty(ConexaoAnalise.Schema)) ? $"{ConexaoAnalise.Schema}.cbsegmentacaoentidade" : "cbsegmentacaoentidade";

                // The flag literal comes from RetornaValorSimNao for ConexaoAnalise.Tipo. Other
                // segmentation queries here use RetornaValorBooleanoParaInsert or inline literals
                // instead. The ids are normalised inline, so bad input throws before the query
                // runs.
                string scriptValidarSegmentacao = string.Format("SELECT COUNT(*) AS cnt FROM {0} WHERE grupoid IN({1}) AND entidadeid IN({2}) AND naoremover = {3}",
                                                                 tabela_cbsegmentacaoentidade, string.Join(",", usuario.GruposUsuarioPertence), NormalizarListaIds(ids), BancoDeDadosHelper.RetornaValorSimNao(ConexaoAnalise.Tipo, true));

                int nCount = 0;
                switch (dbCaseboard.Provider)
                {
                    case BancoDeDados.LocalDB:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        nCount = Convert.ToInt32(dbCaseboard.ExecuteScalar(scriptValidarSegmentacao, true));
                        break;

                    case BancoDeDados.Oracle:
                        nCount = Convert.ToInt32(dbCaseboard.DataAdapter(scriptValidarSegmentacao, true).Tables[0].Rows[0]["cnt"]);
                        // On the Oracle path, dbCaseboard.cmd is disposed after the count is read.
                        dbCaseboard.cmd.Dispose();
                        break;
                }
                if (nCount > 0)
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Verifica se as entidades podem ser alteradas
        /// </summary>
        /// <param name="ids">Ids das entidades para validação</param> 
        /// <param name="usuario">Usuário para validação</param>
        public bool ValidarSegmentacaoAlteracao(string ids, Usuario usuario)
        {
            // Same check as ValidarSegmentacaoExclusao but on the naoalterar flag, with the
            // literal chosen here: TRUE for PostgreSQL and 1 for the other listed providers. The
            // count is read the same way per provider, and an unlisted provider yields true.
            DBHelper dbCaseboard = new DBHelper(ConexaoAnalise);
            try
            {
                string tabela_cbsegmentacaoentidade = (!string.IsNullOrEmpty(ConexaoAnalise.Schema)) ? $"{ConexaoAnalise.Schema}.cbsegmentacaoentidade" : "cbsegmentacaoentidade";

                ids = NormalizarListaIds(ids);

                //Query para consultar segmentacao da entidade para validar alteração
                string scriptValidarSegmentacao = string.Empty;

                switch (dbCaseboard.Provider)
                {
                    case BancoDeDados.Oracle:
                    case BancoDeDados.LocalDB:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:

                        // Oracle, LocalDB, SQL Server and MySQL share the numeric literal 1 for
                        // the flag.
                        scriptValidarSegmentacao = string.Format("SELECT COUNT(*) AS cnt FROM {0} WHERE grupoid IN({1}) AND entidadeid IN({2}) AND naoalterar = 1",
                                                                 tabela_cbsegmentacaoentidade, string.Join(",", usuario.GruposUsuarioPertence), ids);
                        break;
                    case BancoDeDados.Postgre:
                        scriptValidarSegmentacao = string.Format("SELECT COUNT(*) AS cnt FROM {0} WHERE grupoid IN({1}) AND entidadeid IN({2}) AND naoalterar = TRUE",
                                                                 tabela_cbsegmentacaoentidade, string.Join(",", usuario.GruposUsuarioPertence), ids);
                        break;
                }

                int nCount = 0;
                switch (dbCaseboard.Provider)
                {
                    case BancoDeDados.LocalDB:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        nCount = Convert.ToInt32(dbCaseboard.ExecuteScalar(scriptValidarSegmentacao, true));
                        break;

                    case BancoDeDados.Oracle:

                        nCount = Convert.ToInt32(dbCaseboard.DataAdapter(scriptValidarSegmentacao, true).Tables[0].Rows[0]["cnt"]);
                        dbCaseboard.cmd.Dispose();
                        break;
                }

                if (nCount > 0)
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Usuário pode visualizar a entidade
        /// </summary>
        /// <param name="entidadeId"></param>
        /// <param name="usuario"></param>
        public bool UsuarioPodeVisualizarEntidade(long entidadeId, Usuario usuario)
        {
            // Counts cbSegmentacaoObjeto rows for the object where one of the user's groups has
            // naoVisualizar set; any match returns false. A null group list returns false without
            // querying. The table name carries no schema prefix, and Conexoes must be set.
            bool usuarioPodeVisualizar = true;
            DBHelper dbCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            //Monta query para pesquisar se existe alguma segmentação para o objeto
            StringBuilder scriptValidarSegmentacao = new StringBuilder();
            scriptValidarSegmentacao.Append("select count(*) from cbSegmentacaoObjeto where objetoid = ");
            scriptValidarSegmentacao.Append(entidadeId.ToString());

            if (usuario.GruposUsuarioPertence != null)
            {
                // The chain opens with "1 = 0" so each group can append " or (...)" the same way.
                // With an empty group list the filter is just "(1 = 0)", nothing matches, and the
                // result is true. Example for groups 3 and 8 on SQL Server: "where objetoid = 42
                // and (1 = 0 or (grupoid = 3 and naoVisualizar = 1) or (grupoid = 8 and
                // naoVisualizar = 1))".
                scriptValidarSegmentacao.Append(" and (1 = 0");
                foreach (int grupoid in usuario.GruposUsuarioPertence)
                {
                    scriptValidarSegmentacao.Append(" or (grupoid = ");
                    scriptValidarSegmentacao.Append(grupoid.ToString());

                    if (dbCaseboard.Provider == BancoDeDados.Oracle || dbCaseboard.Provider == BancoDeDados.SqlServer ||
                        dbCaseboard.Provider == BancoDeDados.LocalDB)
                    {
                        // Oracle, SQL Server and LocalDB compare the flag with 1, and every other
                        // provider compares it with True.
                        scriptValidarSegmentacao.Append(" and naoVisualizar = 1)");
                    }
                    else
                    {
                        scriptValidarSegmentacao.Append(" and naoVisualizar = True)");
                    }
                }

                scriptValidarSegmentacao.Append(")");

                //Pesquisa se existe alguma segmentação para o objeto
                if (int.Parse(dbCaseboard.ExecuteScalar(scriptValidarSegmentacao.ToString(), true).ToString()) > 0)
                {
                    usuarioPodeVisualizar = false;
                }

                return usuarioPodeVisualizar;
            }

            return false;
        }

        /// <summary>
        /// Usuário pode excluir a entidade
        /// </summary>
        /// <param name="entidade"></param>
        /// <param name="usuario"></param>
        public bool UsuarioPodeExcluirEntidade(Entidade entidade, Usuario usuario)
        {
            // Returns false when cbSegmentacaoEntidade has a row for this entity with one of the
            // user's groups and naoRemover set. Example for groups 3 and 8 on PostgreSQL: "select
            // count(*) from cbSegmentacaoEntidade where entidadeid = 42 and (grupoid in (3,8) and
            // naoRemover = True)".
            bool usuarioPodeExcluir = true;
            DBHelper dbCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            string listaGrupos = string.Join(",", usuario.GruposUsuarioPertence);

            //Monta query para pesquisar se existe alguma segmentação para a entidade
            StringBuilder scriptValidarSegmentacao = new StringBuilder();
            scriptValidarSegmentacao.Append("select count(*) from cbSegmentacaoEntidade where entidadeid = ");
            scriptValidarSegmentacao.Append(entidade.IdBanco.ToString());
            scriptValidarSegmentacao.Append(" and (grupoid in (");
            scriptValidarSegmentacao.Append(listaGrupos);

            if (dbCaseboard.Provider == BancoDeDados.Oracle || dbCaseboard.Provider == BancoDeDados.SqlServer ||
                dbCaseboard.Provider == BancoDeDados.LocalDB)
            {
                scriptValidarSegmentacao.Append(") and naoRemover = 1)");
            }
            else
            {
                scriptValidarSegmentacao.Append(") and naoRemover = True)");
            }

            //Pesquisa se existe alguma segmentação para a entidade
            if (int.Parse(dbCaseboard.ExecuteScalar(scriptValidarSegmentacao.ToString(), true).ToString()) > 0)
            {
                usuarioPodeExcluir = false;
            }

            return usuarioPodeExcluir;
        }

        /// <summary>
        /// Usuário pode alterar a entidade
        /// </summary>
        /// <param name="entidade"></param>
        /// <param name="usuario"></param>
        public bool UsuarioPodeAlterarEntidade(Entidade entidade, Usuario usuario)
        {
            // Same query shape as UsuarioPodeExcluirEntidade but on naoAlterar. Example on SQL
            // Server: "... entidadeid = 42 and (grupoid in (3,8) and naoAlterar = 1)".
            bool usuarioPodeAlterar = true;
            DBHelper dbCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            string listaGrupos = string.Join(",", usuario.GruposUsuarioPertence);

            //Monta query para pesquisar se existe alguma segmentação para a entidade
            StringBuilder scriptValidarSegmentacao = new StringBuilder();
            scriptValidarSegmentacao.Append("select count(*) from cbSegmentacaoEntidade where entidadeid = ");
            scriptValidarSegmentacao.Append(entidade.IdBanco.ToString());
            scriptValidarSegmentacao.Append(" and (grupoid in (");
            scriptValidarSegmentacao.Append(listaGrupos);

            if (dbCaseboard.Provider == BancoDeDados.Oracle || dbCaseboard.Provider == BancoDeDados.SqlServer ||
                dbCaseboard.Provider == BancoDeDados.LocalDB)
            {
                scriptValidarSegmentacao.Append(") and naoAlterar = 1)");
            }
            else
            {
                scriptValidarSegmentacao.Append(") and naoAlterar = True)");
            }

            //Pesquisa se existe alguma segmentação para a entidade
            if (int.Parse(dbCaseboard.ExecuteScalar(scriptValidarSegmentacao.ToString(), true).ToString()) > 0)
            {
                usuarioPodeAlterar = false;
            }
            return usuarioPodeAlterar;
        }

        /// <summary>
        /// Usuário pode mesclar as entidades
        /// </summary>
        /// <param name="entidadeA"></param>
        /// <param name="entidadeB"></param>
        /// <param name="usuario"></param>
        public bool UsuarioPodeMesclarEntidade(Entidade entidadeA, Entidade entidadeB, Usuario usuario)
        {
            // A merge keeps A and deletes B, so A must be alterable and B removable. The && stops
            // after the first false, so B is not queried when A fails.
            if (UsuarioPodeAlterarEntidade(entidadeA, usuario)
                && UsuarioPodeExcluirEntidade(entidadeB, usuario))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public Entidade RecuperarEntidadePeloID(EntidadeModelo entidadeModelo, int idEntidade, Usuario usuario, bool fecharConexao = false)
        {
            // Reads one row from the model's table by id and builds the entity with CriarEntidade,
            // passing the row's icone value. Returns null when no row exists. Segmentation of
            // hidden entities is not applied here.
            string strSQL = $"SELECT * FROM {Schema}{entidadeModelo.NomeTabelaBanco} WHERE id = {idEntidade}";
            DataTable tabelaEntidade = Helper.DataAdapter(strSQL, fecharConexao).Tables[0];

            if (tabelaEntidade.Rows.Count.Equals(0))
            {
                return null;
            }

            DataRow rowDados = tabelaEntidade.Rows[0];

            return CriarEntidade(entidadeModelo, usuario.UsuarioID, rowDados, rowDados["icone"].ToString(), false, "", default);
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public Entidade RecuperarEntidadePeloID(int idEntidade, Modelo modelo, Usuario usuario)
        {
            // Resolves the type table through cbentidades first, then reads the type row and
            // matches the EntidadeModelo by table name. Returns null when cbentidades has no row.
            // If the type table lacks the row, Rows[0] throws IndexOutOfRangeException. A table
            // missing from modelo passes a null model to CriarEntidade.
            DBHelper dbCaseboard = new DBHelper(ConexaoAnalise);

            try
            {

                string strSQL = $"SELECT * FROM {Schema}cbentidades WHERE id = {idEntidade}";
                DataTable tableCBEntidadesComTipo = dbCaseboard.DataAdapter(strSQL, true).Tables[0];

                if (tableCBEntidadesComTipo.Rows.Count.Equals(0))
                {
                    return null;
                }

                DataRow rowcbEntidades = tableCBEntidadesComTipo.Rows[0];
                var entidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == rowcbEntidades["nometabela"].ToString());

                strSQL = $"SELECT * FROM {Schema}{rowcbEntidades["nometabela"].ToString()} WHERE id = {idEntidade}";
                var row = dbCaseboard.DataAdapter(strSQL, true).Tables[0].Rows[0];

                return CriarEntidade(entidadeModelo, usuario.UsuarioID, row, row["icone"].ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public List<Entidade> RecuperarEntidadesPelosIDs(EntidadeModelo entidadeModelo, string idsEntidade, Usuario usuario)
        {
            // Loads several rows of one model's table with a single IN query, on a fresh helper
            // carrying Conexoes.Token, and blocks on the task's Result. Every entity is built with
            // the model's first icon; a model without icons makes First throw
            // InvalidOperationException.
            DBHelper DAL = new(Conexoes.ConexaoServidorAnalise, Conexoes.Token);
            string strSQL = $"SELECT * FROM {Schema}{entidadeModelo.NomeTabelaBanco} WHERE id in ({NormalizarListaIds(idsEntidade)})";
            
            DataTable tabelaEntidade = DAL.DataAdapterAsync(strSQL, true).Result;

            return CriarEntidades(entidadeModelo, usuario.UsuarioID, tabelaEntidade, entidadeModelo.Icones.First(), false, "", Conexoes.Token).ToList();
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public async Task<List<Entidade>> RecuperarEntidadesPelosIDs(Modelo modelo, string idsEntidades, Usuario usuario)
        {
            // One registry query returns the entities' table names, and each entity is then read
            // from its own type table. Cancellation through Conexoes.Token is checked before every
            // row and raises OperationCanceledException. Entities missing from their type table,
            // or whose table has no model in modelo, are skipped, so the list can be shorter than
            // the id list.
            DataTable dtEntidades = new(), dt = new();

            try
            {
                List<Entidade> entidades = new();

                //Busca entidades na cbentidades
                string strSQL = $"SELECT * FROM {Schema}cbentidades WHERE id in ({NormalizarListaIds(idsEntidades)})";
                dtEntidades = await Helper.DataAdapterAsync(strSQL, true);

                //Recupera dados de cada entidade
                foreach (DataRow row in dtEntidades.Rows)
                {
                    Conexoes.Token.ThrowIfCancellationRequested();

                    string nomeTabelaEntidade = row["nometabela"].ToString();

                    strSQL = $"SELECT * FROM {Schema}{nomeTabelaEntidade} WHERE id = {row["id"]}";
                    dt = await Helper.DataAdapterAsync(strSQL, true);

                    if (!dt.Rows.Count.Equals(0))
                    {
                        var entidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == nomeTabelaEntidade);
                        if (entidadeModelo != null)
                            entidades.Add(CriarEntidade(entidadeModelo, usuario.UsuarioID, dt.Rows[0], dt.Rows[0]["icone"].ToString(), false, "", Conexoes.Token));
                    }
                }

                return entidades;
            }
            catch (Exception)
            {
                // On failure both tables are cleared through LimparDados before the exception is
                // rethrown.
                BancoDeDadosHelper.LimparDados(dtEntidades, dt);
               
                throw;
            }
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public List<Entidade> RecuperarEntidadesPelosIDs(string idsEntidade, Modelo modelo, Usuario usuario)
        {
            // Same flow as the async overload, but synchronous and without skipping. An absent
            // type row throws IndexOutOfRangeException, and an unmatched table passes a null model
            // to CriarEntidade.
            List<Entidade> entidades = new();

            try
            {
                string strSQL = $"SELECT * FROM {Schema}cbentidades WHERE id IN ({NormalizarListaIds(idsEntidade)})";
                foreach (DataRow row in Helper.DataAdapter(strSQL, false).Tables[0].Rows)
                {
                    strSQL = $"SELECT * FROM {Schema}{row["nometabela"].ToString()} WHERE id = {Convert.ToInt32(row["id"])}";

                    var entidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == row["nometabela"].ToString());
                    var dtEntidade = Helper.DataAdapter(strSQL).Tables[0].Rows[0];

                    entidades.Add(CriarEntidade(entidadeModelo, usuario.UsuarioID, dtEntidade, dtEntidade["icone"].ToString()));
                }

                return entidades;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Recupera a entidade pelo ID
        /// </summary>        
        public Dictionary<int, Entidade> RecuperarEntidadesPelosIDsDicionario(string idsEntidade, Modelo modelo, Usuario usuario)
        {
            // Same as the list version, but the result is keyed by registry id. Dictionary.Add
            // throws ArgumentException if an id appears twice in the registry result.
            Dictionary<int, Entidade> entidades = new();

            try
            {
                string strSQL = $"SELECT * FROM {Schema}cbentidades WHERE id IN ({NormalizarListaIds(idsEntidade)})";
                foreach (DataRow row in Helper.DataAdapter(strSQL, false).Tables[0].Rows)
                {
                    int id = Convert.ToInt32(row["id"]);

                    strSQL = $"SELECT * FROM {Schema}{row["nometabela"].ToString()} WHERE id = {id}";

                    var entidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == row["nometabela"].ToString());
                    var dtEntidade = Helper.DataAdapter(strSQL).Tables[0].Rows[0];

                    entidades.Add(id, CriarEntidade(entidadeModelo, usuario.UsuarioID, dtEntidade, dtEntidade["icone"].ToString()));
                }

                return entidades;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Recupera a primeira entidade pelos discriminadores em comum
        /// </summary>
        public DataRow RecuperaPrimeiraPelosDiscriminadores(Entidade entidade, Usuario usuario, bool fecharConexao = false)
        {
            // Finds a visible entity of the same type whose registry hash equals the MD5 of this
            // entity's HashDiscriminadores, and returns its full type-table row. Returns null when
            // the model has no discriminator attribute, when HashDiscriminadores is empty, or when
            // nothing matches.
            if (!entidade.EntidadeModelo.Atributos.Any(x => x.Discriminador))
            {
                return null;
            }

            if (string.IsNullOrEmpty(entidade.HashDiscriminadores))
            {
                return null;
            }

            string strSQL = string.Empty;

            // The first-row syntax differs by provider: ROWNUM on Oracle, TOP 1 on SQL Server and
            // LocalDB, and LIMIT 1 on MySQL and PostgreSQL.
            switch (Helper.Provider)
            {
                case BancoDeDados.Oracle:
                    strSQL = $"SELECT id FROM {Schema}cbentidades " +
                             $"WHERE hash = '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' and " + 
                             $"nometabela = '{entidade.EntidadeModelo.NomeTabelaBanco}' and " +
                             $"id NOT IN ({ScriptSegmentacaoEntidade}) AND ROWNUM = 1 ORDER BY id ";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.LocalDB:
                    strSQL = $"SELECT TOP 1 id FROM {Schema}cbentidades " + 
                             $"WHERE hash = '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' and " + 
                             $"nometabela = '{entidade.EntidadeModelo.NomeTabelaBanco}' and " +
                             $"id NOT IN ({ScriptSegmentacaoEntidade}) ORDER BY id ";
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.Postgre:
                    strSQL = $"SELECT id FROM {Schema}cbentidades " + 
                             $"WHERE hash = '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' and " + 
                             $"nometabela = '{entidade.EntidadeModelo.NomeTabelaBanco}' and " +
                             $"id NOT IN ({ScriptSegmentacaoEntidade}) ORDER BY id " +
                             $"LIMIT 1";
                    break;
            }

            var result = Helper.DataAdapter(strSQL, fecharConexao).Tables[0];
            if (result.Rows.Count == 0)
            {
                return null;
            }

            int idEntidade = Convert.ToInt32(result.Rows[0]["id"]);
            result.Dispose();

            // The id found in the registry is read again from the model's table, and Rows[0]
            // throws if that table lacks it.
            strSQL = $"SELECT * FROM {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} WHERE id = {idEntidade}";
            return Helper.DataAdapter(strSQL, fecharConexao).Tables[0].Rows[0];
        }

        /// <summary>
        /// Recupera a lista de entidades pelos discriminadores em comum
        /// </summary>
        public DataTable RecuperaPelosDiscriminadores(Entidade entidade, Usuario usuario)
        {
            // Returns all visible entities sharing the discriminator hash, read with one IN query
            // from the type table. The returned table is named after the model table. Returns null
            // under the same three conditions as the single-row version.
            if (!entidade.EntidadeModelo.Atributos.Any(x => x.Discriminador))
            {
                return null;
            }

            if (string.IsNullOrEmpty(entidade.HashDiscriminadores))
            {
                return null;
            }

            string strSQL = $"SELECT * FROM {Schema}cbentidades " + 
                            $"WHERE hash = '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' and " + 
                            $"nometabela = '{entidade.EntidadeModelo.NomeTabelaBanco}' and " +
                            $"id NOT IN ({ScriptSegmentacaoEntidade}) ORDER BY id";

            var result = Helper.DataAdapter(strSQL, false).Tables[0];

            if (result.Rows.Count == 0)
            {
                return null;
            }

            List<int> ids = new List<int>();
            foreach (var row in result.Rows.Cast<DataRow>()) { ids.Add(Convert.ToInt32(row["id"])); }
            result.Dispose();

            strSQL = $"SELECT * FROM {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} WHERE id IN ({string.Join(", ", ids)})";
            DataTable rowsResult = Helper.DataAdapter(strSQL, false).Tables[0];
            rowsResult.TableName = entidade.EntidadeModelo.NomeTabelaBanco;

            return rowsResult;
        }

        /// <summary>
        /// Pesquisa entidades pelo atributos informados
        /// </summary>
        public DataSet BuscaEntidadesPelosAtributos(Entidade entidade, Usuario usuario, string ipMaquina, Ferramenta ferramenta)
        {
            // Runs the criteria search built by MontaScriptSQLBusca on a fresh helper and names
            // the result table after the model table. It writes an audit entry whose detail is the
            // SQL text. Any failure is logged and replaced by an Exception carrying the localized
            // no-results message, so the original error is not passed on.
            DBHelper dalHelper = new DBHelper(Conexoes.ConexaoServidorAnalise);
            LogDAL logDAL = new LogDAL(Conexoes.ConexaoServidorAnalise);

            try
            {
                string strSQL = string.Empty;
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

                var dados = MontaScriptSQLBusca(entidade, usuario);

                strSQL = dados.strSQL;
                param = dados.parametros;
                DataSet rowsResult = dalHelper.DataAdapter(strSQL, param, true);
                rowsResult.Tables[0].TableName = entidade.EntidadeModelo.NomeTabelaBanco;

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Entidade"), Lang.Label("Pesquisar"), 
                                             Lang.Message("Pesquisar_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, strSQL, Conexoes.ConexaoServidorAnalise);
                return rowsResult;

            }
            catch
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, default(long?), Lang.Label("Entidade"), Lang.Label("Pesquisar"), 
                                             Lang.Message("Pesquisar_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, 
                                             Lang.Message("Nenhum_resultado_para_os_parametros_informados"), Conexoes.ConexaoServidorAnalise);
                throw new Exception(Lang.Message("Nenhum_resultado_para_os_parametros_informados"));
            }
        }

        /// <summary>
        /// Altera a foto da face da entidade informada
        /// </summary>
        /// <param name="fotoFace"></param>
        public void AlterarFotoFaceDaEntidade(FotoFace fotoFace, Modelo modelo)
        {
            // Writes a face photo, as UTF-8 JSON bytes, into the first FotoIdentificacao column of
            // the entity's type table, found through cbentidades. It throws if the registry has no
            // row, if modelo has no entity for that table (First), or if that entity has no
            // FotoIdentificacao attribute (null Nome). On any error the Helper connection is
            // closed if open, then the exception is rethrown.
            try
            {
                string strFotoJSON = fotoFace.ToJObject(true).ToString();
                int entidadeID = fotoFace.ObjetoID;

                DataRow tbEntidade = Helper.DataAdapter($"SELECT * FROM {Schema}cbentidades WHERE id = {entidadeID}").Tables[0].Rows[0];
                string nomeTabela = tbEntidade["nometabela"].ToString();

                string atributoNome = modelo.Entidades.First(ent => ent.NomeTabelaBanco == nomeTabela)
                                                      .Atributos.FirstOrDefault(atr => atr.Tipo == TipoDeDado.FotoIdentificacao).Nome;
                // The parameter is named after the column, so it matches the ":name" placeholder
                // in the UPDATE.
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro(atributoNome, Encoding.UTF8.GetBytes(strFotoJSON)) };

                Helper.ExecuteNonQuery($"UPDATE {Schema}{nomeTabela} SET {atributoNome}=:{atributoNome} WHERE id = {entidadeID}", param, false);
            }
            catch (Exception)
            {
                if (Helper.ConexaoStatus != ConnectionState.Closed)
                    Helper.ConexaoFechar();

                throw;
            }
        }

        public void AlterarArquivoDaEntidade(int entidadeID, string nomeAtributo, Arquivo arquivo, Modelo modelo)
        {
            try
            {
                // Same as the face update, except the column comes from nomeAtributo, which serves
                // as both column name and parameter name. The registry lookup throws when
                // cbentidades has no row for entidadeID.
                string arquivoJson = arquivo.ToJObject(true).ToString();
                string nomeTabela = Helper.DataAdapter($"SELECT * FROM {Schema}cbentidades WHERE id = {entidadeID}").Tables[0].Rows[0]["nometabela"].ToString();

                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro(nomeAtributo, Encoding.UTF8.GetBytes(arquivoJson)) };

                Helper.ExecuteNonQuery($"UPDATE {Schema}{nomeTabela} SET {nomeAtributo}=:{nomeAtributo} WHERE id = {entidadeID}", param, false);
            }
            catch (Exception)
            {
                if (Helper.ConexaoStatus != ConnectionState.Closed)
                    Helper.ConexaoFechar();

                throw;
            }
        }

        /// <summary>
        /// Monta a string SQL para pesquisa de entidades pelo atributos informados
        /// </summary>
        private (string strSQL, List<DBHelper.Parametro> parametros) MontaScriptSQLBusca(Entidade entidade, Usuario usuario)
        {
            // Builds a search over the model's type table, aliased "a". Each model attribute and
            // each default attribute with a non-null value adds one criterion: text types as a
            // case-insensitive LIKE with surrounding wildcards, the others as equality. Hidden
            // entities are excluded through the user's segmentation subquery. Attributes whose
            // type is not in the switch add nothing.
            List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();

            // The collection joins its items with commas, and those commas are later replaced by "
            // and ".
            CommaDelimitedStringCollection criterios = new CommaDelimitedStringCollection();

            JObject jAtributos = entidade.GetJAtributos();

            AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            //Criterios para atributos do objeto
            foreach (var atributo in entidade.EntidadeModelo.Atributos)
            {
                parametrosGet.AtributoModelo = atributo;

                object valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);

                if (valorAtributo != null)
                {
                    switch (atributo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Hiperlink:

                            switch (Conexoes.ConexaoServidorAnalise.Tipo)
                            {
                                case BancoDeDados.Oracle:
                                    criterios.Add("UPPER (a." + atributo.Nome + ") LIKE UPPER (:" + atributo.Nome + ")");
                                    break;
                                case BancoDeDados.LocalDB:
                                case BancoDeDados.SqlServer:
                                case BancoDeDados.MySQL:
                                case BancoDeDados.Postgre:
                                    criterios.Add("UPPER (a." + atributo.Nome + ") LIKE UPPER (:" + atributo.Nome + ")");

                                    break;
                            }
                            // Example: the value "silva" becomes the parameter "%silva%", matched
                            // against "UPPER (a.nome) LIKE UPPER (:nome)", so "Da Silva" is found.
                            param.Add(new DBHelper.Parametro(atributo.Nome, "%" + valorAtributo.ToString() + "%"));
                            break;

                        case TipoDeDado.Data:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Hora:

                            criterios.Add("a." + atributo.Nome + " = :" + atributo.Nome);
                            param.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                            break;

                        case TipoDeDado.Identificador:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroDecimal:
                            criterios.Add("a." + atributo.Nome + " = :" + atributo.Nome);
                            param.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                            // The true/false literal is written into the SQL itself. valorAtributo
                            // is cast to bool, so a SimNao value must resolve to a boxed bool or
                            // the cast throws.
                            criterios.Add("a." + atributo.Nome + " = " + BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, (bool)valorAtributo));
                            param.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            //Adiciona os criterios de busca para os atributos de "cbentidades"
            foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                parametrosGet.AtributoModelo = atributoModelo;

                object valorAtributo = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet);

                if (valorAtributo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:

                            switch (Conexoes.ConexaoServidorAnalise.Tipo)
                            {
                                case BancoDeDados.Oracle:
                                    criterios.Add("UPPER (a." + atributoModelo.Nome + ") LIKE UPPER (:" + atributoModelo.Nome + ")");
                                    break;
                                case BancoDeDados.LocalDB:
                                case BancoDeDados.SqlServer:
                                case BancoDeDados.MySQL:
                                case BancoDeDados.Postgre:
                                    criterios.Add("UPPER (a." + atributoModelo.Nome + ") LIKE UPPER (:" + atributoModelo.Nome + ")");
                                    break;
                            }
                            
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, "%" + valorAtributo.ToString() + "%"));
                            break;

                        case TipoDeDado.Data:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Hora:

                            criterios.Add("a." + atributoModelo.Nome + " = :" + atributoModelo.Nome);
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.Identificador:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.Hiperlink:
                        case TipoDeDado.NumeroDecimal:
                            criterios.Add("a." + atributoModelo.Nome + " = :" + atributoModelo.Nome);
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;

                        case TipoDeDado.SimNao:
                            criterios.Add("a." + atributoModelo.Nome + " = " + BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, (bool)valorAtributo));
                            param.Add(new DBHelper.Parametro(atributoModelo.Nome, valorAtributo));
                            break;
                    }
                }
            }

            // Example: the criteria "UPPER (a.nome) LIKE UPPER (:nome)" and "a.idade = :idade" are
            // joined with a comma, then become "UPPER (a.nome) LIKE UPPER (:nome) and a.idade =
            // :idade".
            string strCriterios = !string.IsNullOrEmpty(criterios.ToString()) ? criterios.ToString().Replace(",", " and ") : string.Empty;

            string strExclusaoSegmentacao = string.Empty;
            //Monta SQL a parte da segmentação
            switch (ConexaoAnalise.Tipo)
            {
                case BancoDeDados.Postgre:
                    strExclusaoSegmentacao = string.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = TRUE",
                                                           Schema, string.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.LocalDB:
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                    strExclusaoSegmentacao = string.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = 1",
                                                           Schema, string.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }

            // Example: "SELECT a.* FROM cb.tcb_pessoa a WHERE a.id NOT IN (SELECT entidadeid FROM
            // cb.cbsegmentacaoentidade WHERE grupoid IN(3) AND naovisualizar = 1) and a.idade =
            // :idade".
            string strSQL = string.Format("SELECT a.* FROM {0}{1} a WHERE a.id NOT IN ({2})", Schema, entidade.EntidadeModelo.NomeTabelaBanco, strExclusaoSegmentacao);

            if (!string.IsNullOrEmpty(strCriterios))
            {
                strSQL += string.Format(" and {0}", strCriterios);
            }

            return (strSQL, param);
        }


        /// <summary>
        /// Exclui a entidade informada
        /// </summary>
        /// <param name="entidade">Entidade para exclusão</param>
        /// <param name="fecharConexao">Indica que a conexão com o banco deve ser encerrada no fim do código</param>
        public void Excluir(Entidade entidade, Usuario usuario, bool fecharConexao = true)
        {
            // Opens a transaction on Helper and deletes the type row before the registry row. Both
            // deletes are guarded by the segmentation subquery, so an entity hidden from the user
            // is left untouched. On error the transaction is rolled back, the message is written
            // to the console and the exception rethrown. Afterwards the connection is closed when
            // fecharConexao is true and it is still open.
            Helper.TransacaoIniciar();

            try
            {
                string strSQL = $"DELETE FROM {Schema}{entidade.EntidadeModelo.NomeTabelaBanco} WHERE id = {entidade.IdBanco} AND id NOT IN ({ScriptSegmentacaoEntidade})";
                Helper.ExecuteNonQuery(strSQL, false);

                strSQL = $"DELETE FROM {Schema}cbentidades WHERE id = {entidade.IdBanco} and id NOT IN ({ScriptSegmentacaoEntidade})";
                Helper.ExecuteNonQuery(strSQL, true);

            }
            catch (Exception ex)
            {
                Helper.TransacaoRollback(false);
                System.Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                if (Helper.ConexaoStatus == ConnectionState.Open && fecharConexao)
                    Helper.ConexaoFechar();
            }
        }

        /// <summary>
        /// Busca a segmentação do objeto para os grupos do usuário
        /// </summary>
        /// <param name="objeto">Objeto cuja segmentação será pesquisada</param>
        /// <param name="fecharConexao">Indica que a conexão com o banco deve ser encerrada no fim do código</param>
        private ObservableCollection<Segmentacao> BuscaSegmentacaoParaObjeto(Objeto objeto, Usuario usuario, bool fecharConexao = true)
        {
            // Reads the segmentation rows of one entity or link for the user's groups. It uses
            // cbsegmentacaoentidade with entidadeid for an Entidade, and cbsegmentacaoligacao with
            // ligacaoid otherwise. Flags are read as booleans on PostgreSQL and as integers
            // compared with 1 elsewhere. Returns null when DataAdapter returns null.
            DBHelper dalHelper = new DBHelper(Conexoes.ConexaoServidorAnalise);
            dalHelper.TransacaoIniciar();

            try
            {
                string strSQL = string.Format("SELECT * FROM {0}{1} ", Schema, objeto is Entidade ? "cbsegmentacaoentidade" : "cbsegmentacaoligacao");
                strSQL += string.Format("WHERE {0} = {1} and grupoid IN ({2})", objeto is Entidade ? "entidadeid" : "ligacaoid", objeto.IdBanco,
                                         string.Format(string.Join(",", usuario.GruposUsuarioPertence)));

                ObservableCollection<Segmentacao> bulkSegmentacao = new ObservableCollection<Segmentacao>();

                // The query runs once for the null test and a second time to iterate the rows.
                if (dalHelper.DataAdapter(strSQL) != null)
                {
                    foreach (DataRow row in dalHelper.DataAdapter(strSQL).Tables[0].Rows)
                    {
                        bulkSegmentacao.Add(new Segmentacao
                        {
                            GrupoID = Convert.ToInt32(row["grupoid"]),
                            NaoVisualizar = dalHelper.Provider == BancoDeDados.Postgre ? Convert.ToBoolean(row["naovisualizar"]) : Convert.ToInt32(row["naovisualizar"]) == 1,
                            NaoAlterar = dalHelper.Provider == BancoDeDados.Postgre ? Convert.ToBoolean(row["naoalterar"]) : Convert.ToInt32(row["naoalterar"]) == 1,
                            NaoRemover = dalHelper.Provider == BancoDeDados.Postgre ? Convert.ToBoolean(row["naoremover"]) : Convert.ToInt32(row["naoremover"]) == 1
                        });
                    }
                    return bulkSegmentacao;
                }

                return null;
            }
            catch (Exception ex)
            {
                dalHelper.TransacaoRollback(false);
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                if (dalHelper.ConexaoStatus == ConnectionState.Open && fecharConexao)
                    dalHelper.ConexaoFechar();
            }
        }

        /// <summary>
        /// Returns the links touching any of the given entities, with the type tables of both ends
        /// taken through LEFT JOINs on cbentidades. Links hidden from the user, and links with a
        /// hidden end, are excluded. One success audit entry per input id is written before the
        /// query runs, each holding the query text. The method blocks on DataAdapterAsync's Result.
        /// </summary>
        public DataTable BuscarEntidadesLigadas(string idsEntidades, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            DataTable result = new DataTable();

            try
            {
                idsEntidades = NormalizarListaIds(idsEntidades);

                string strSQL = $"SELECT a.*, b.nometabela as tabelaentidadea, c.nometabela as tabelaentidadeb " +
                                $"FROM {Schema}cbligacoes a " +
                                $"LEFT JOIN {Schema}cbentidades b ON a.entidadeaid = b.id " +
                                $"LEFT JOIN {Schema}cbentidades c ON a.entidadebid = c.id " +
                                $"WHERE a.id NOT IN({ScriptSegmentacaoLigacao}) AND (a.entidadeaid IN({idsEntidades}) OR a.entidadebid IN({idsEntidades})) " +
                                $"AND a.entidadeaid NOT IN({ScriptSegmentacaoEntidade}) AND a.entidadebid NOT IN({ScriptSegmentacaoEntidade})";

                LogDAL logDAL;

                foreach (string id in idsEntidades.Split(","))
                 {
                     logDAL = new LogDAL(Helper);
                    
                     logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, Convert.ToInt64(id), Lang.Label("Entidade"), Lang.Label("Explodir"), 
                                                 Lang.Message("Explodir_Entidade"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, strSQL, Conexoes.ConexaoServidorAnalise);   
                 }

                result = Helper.DataAdapterAsync(strSQL, false).Result;

                return result;
            }
            catch (Exception ex)
            {
                BancoDeDadosHelper.LimparDados(result);

                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Filtered variant: it also requires one end's table to be in tabelasFiltradasEntidades
        /// and the link table to be in tabelasFiltradasLigacoes. Both lists become quoted literals,
        /// so "tcb_pessoa,tcb_carro" turns into "'tcb_pessoa','tcb_carro'".
        /// </summary>
        public DataTable BuscarEntidadesLigadas(string idsEntidades, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, Usuario usuario)
        {
            try
            {
                idsEntidades = NormalizarListaIds(idsEntidades);
                tabelasFiltradasEntidades = NormalizarListaNomesTabela(tabelasFiltradasEntidades);
                tabelasFiltradasLigacoes = NormalizarListaNomesTabela(tabelasFiltradasLigacoes);

                string strSQL = $"SELECT a.*, b.nometabela as tabelaentidadea, c.nometabela as tabelaentidadeb " +
                                $"FROM {Schema}cbligacoes a " +
                                $"LEFT JOIN {Schema}cbentidades b ON a.entidadeaid = b.id " +
                                $"LEFT JOIN {Schema}cbentidades c ON a.entidadebid = c.id " +
                                $"WHERE a.id NOT IN({ScriptSegmentacaoLigacao}) AND (a.entidadeaid IN({idsEntidades}) OR a.entidadebid IN({idsEntidades})) " +
                                $"AND a.entidadeaid NOT IN({ScriptSegmentacaoEntidade}) AND a.entidadebid NOT IN({ScriptSegmentacaoEntidade})" +
                                $"AND (b.nometabela IN({tabelasFiltradasEntidades}) OR c.nometabela IN({tabelasFiltradasEntidades})) AND a.nometabela IN({tabelasFiltradasLigacoes})";


                return Helper.DataAdapter(strSQL).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Runs the given SQL unchanged on Helper and returns its first table, with no segmentation
        /// filter added. Errors are written to the console and rethrown.
        /// </summary>
        public DataTable Buscar(string scriptSQL)
        {
            try
            {
                return Helper.DataAdapter(scriptSQL, false).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Pega a entidade de um arquivo de distribuicao de nós
        /// </summary>
        /// <param name="arquivoID">Id do arquivo</param>
        public Entidade GetEntidadeByArquivo(long arquivoID, string pathDoSchema, Usuario usuario)
        {

            return null;
        }

        /// <summary>
        /// Pega a entidade a partir do banco de dados
        /// </summary>
        /// <param name="objetoID">Id do objeto</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public Entidade GetEntidade(long objetoID, string pathDoSchema, Usuario usuario)
        {
            //Recupera os dados
            DataTable dt = RecuperaObjeto(objetoID, RecuperaNomeTabelaPorID(objetoID), usuario);

            //Monta o objeto
            return CriarEntidadeDinamicamente(dt, pathDoSchema);
        }


        /// <summary>
        /// Pega a entidade a partir do banco de dados
        /// </summary>
        /// <param name="objeto">Objeto para auxiliar no carregamento do objeto</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public Entidade GetEntidade(Entidade objeto, string pathDoSchema, Usuario usuario)
        {
            return null;
        }

        /// <summary>
        /// Pega a entidade a partir do banco de dados
        /// </summary>
        /// <param name="objetoID">Id do objeto</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public Entidade GetEntidade(long objetoID, string nomeTabela, string pathDoSchema, Usuario usuario)
        {
            //Recupera os dados
            DataTable dt = RecuperaObjeto(objetoID, nomeTabela, usuario);

            //Monta o objeto
            return CriarEntidadeDinamicamente(dt, pathDoSchema);
        }

        /// <summary>
        /// Pega as entidades a partir do banco de dados
        /// </summary>
        /// <param name="objetosID">Lista de IDs para pegar do banco</param>
        /// <param name="objeto">Objeto para auxiliar no carregamento dos objetos</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public List<Entidade> GetEntidades(List<long> objetosID, Entidade objeto, string pathDoSchema, Usuario usuario, bool getTodasPropriedades = false)
        {
            DataTable dt = RecuperaObjetos(objetosID, objeto, usuario, getTodasPropriedades);
            return RetornaEntidadesComMesmoDiscriminador(dt, pathDoSchema);
        }

        /// <summary>
        /// Pega as entidades a partir do banco de dados
        /// </summary>
        /// <param name="objetosID">Lista de IDs para pegar do banco</param>
        /// <param name="nomeTabela">Nome da tabela dos objetos</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public List<Entidade> GetEntidades(List<long> objetosID, string nomeTabela, string pathDoSchema, Usuario usuario)
        {
            // RecuperaObjetos throws when the table name or the id list is empty, or when no row
            // is found.
            DataTable dt = RecuperaObjetos(objetosID, nomeTabela, usuario);
            return RetornaEntidadesComMesmoDiscriminador(dt, pathDoSchema);
        }

        /// <summary>
        /// Pega as entidades a partir do banco de dados
        /// </summary>
        /// <param name="nomeTabela">Nome da tabela das entidades</param>
        public DataTable GetEntidadesAsync(string nomeTabela, Usuario usuario)
        {
            // Synchronous despite its name: it blocks on the task's Result. It reads the whole
            // table behind the schema prefix with no filter.
            string strSQL = "SELECT * FROM " + Schema + nomeTabela;
            return Helper.DataAdapterAsync(strSQL, true).Result;
        }


        /// <summary>
        /// Pega as entidades de historico do banco de dados
        /// </summary>
        /// <param name="objeto">Objeto para auxiliar no carregamento dos objetos</param>
        /// <param name="pathDoSchema">Caminho do schema e cbm</param>
        public ObservableCollection<Entidade> GetEntidadeHistorico(Entidade objeto, string pathDoSchema)
        {
            ObservableCollection<Entidade> retorno = new ObservableCollection<Entidade>();

            return retorno;
        }

        /// <summary>
        /// Busca no EntidadeDAL a lista de Objetos ligados a outros objetos
        /// </summary>
        /// <param name="listaObjetosID">Lista de objetos para ser pesquisadas as ligações</param>
        /// <param name="idligacoesRelacionadas">Lista de tupla para armazenar o id da ligação relacionada e sua tabelas</param>
        public List<Entidade> GetObjetosRelacionadosComFiltro(string listaObjetosID, List<(long idLigacao, string nomeTabela)> idligacoesRelacionadas,
                                                              string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, string pathDoSchema, Usuario usuario)
        {
            // Finds entities linked to the given ones in either direction. The first query returns
            // the A end of links whose B end is in the list, and the second returns the B end of
            // links whose A end is in the list. Each row holds neighbour id, neighbour table, link
            // id and link table. Results are concatenated without removing duplicates, and table
            // names carry no Schema prefix.
            List<Entidade> ret = new List<Entidade>();

            listaObjetosID = NormalizarListaIds(listaObjetosID);
            tabelasFiltradasEntidades = NormalizarListaNomesTabela(tabelasFiltradasEntidades);
            tabelasFiltradasLigacoes = NormalizarListaNomesTabela(tabelasFiltradasLigacoes);

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            StringBuilder grupos = new StringBuilder();

            foreach (int grupoid in usuario.GruposUsuarioPertence)
            {
                grupos.Append(grupoid.ToString());
                grupos.Append(",");
            }
            // Removes the trailing comma, so "3,8," becomes "3,8". With no groups the start index
            // is -1 and Replace throws ArgumentOutOfRangeException, so the user needs at least one
            // group.
            grupos.Replace(",", "", grupos.Length - 1, 1);

            StringBuilder temp = new StringBuilder();
            temp.Append("SELECT DISTINCT cbligacoes.entidadeaid, cbentidades.nometabela, cbligacoes.ID, cbligacoes.nometabela FROM cbligacoes "); ;
            temp.Append("INNER JOIN cbentidades ON cbentidades.id = cbligacoes.entidadeaid ");
            temp.Append("LEFT JOIN cbsegmentacaoentidade ON cbsegmentacaoentidade.entidadeid = cbligacoes.entidadeaid ");
            temp.Append("WHERE ((cbsegmentacaoentidade.grupoID IN (");
            temp.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                // A neighbour passes in three cases: one of the user's groups has a segmentation
                // row with naoVisualizar off; it has no segmentation row at all (NULL after the
                // LEFT JOIN); or its segmentation row belongs to another group.
                temp.Append(") AND cbsegmentacaoentidade.naoVisualizar = 0) OR cbsegmentacaoentidade.grupoID IS NULL OR cbsegmentacaoentidade.grupoID NOT IN (");
            }
            else
            {
                temp.Append(") AND cbsegmentacaoentidade.naoVisualizar = False) OR cbsegmentacaoentidade.grupoID IS NULL OR cbsegmentacaoentidade.grupoID NOT IN (");
            }

            temp.Append(grupos);
            temp.Append(")) AND cbligacoes.entidadebid IN (");
            temp.Append(listaObjetosID);

            // Each optional filter first closes the previous IN list with ")" and opens its own,
            // and the final ")" closes whichever list comes last. Example for SQL Server, group 3,
            // id 10 and no filters: "... OR cbsegmentacaoentidade.grupoID NOT IN (3)) AND
            // cbligacoes.entidadebid IN (10)".
            if (!string.IsNullOrEmpty(tabelasFiltradasLigacoes))
            {
                temp.Append(") AND cbligacoes.NomeTabela IN (");
                temp.Append(tabelasFiltradasLigacoes);
            }

            if (!string.IsNullOrEmpty(tabelasFiltradasEntidades))
            {
                temp.Append(") AND cbentidades.NomeTabela IN (");
                temp.Append(tabelasFiltradasEntidades);
            }

            temp.Append(")");

            //Consulta Tabela de Ligações onde os objetos do primeiro nivel são o objeto A
            StringBuilder temp2 = new StringBuilder();
            temp2.Append("SELECT DISTINCT cbligacoes.entidadebid, cbentidades.nometabela, cbligacoes.ID, cbligacoes.nometabela FROM cbligacoes ");
            temp2.Append("INNER JOIN cbentidades ON cbentidades.id = cbligacoes.entidadebid ");
            temp2.Append("LEFT JOIN cbsegmentacaoentidade ON cbsegmentacaoentidade.entidadeid = cbligacoes.entidadebid ");
            temp2.Append("WHERE ((cbsegmentacaoentidade.grupoID in (");
            temp2.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                temp2.Append(") AND cbsegmentacaoentidade.naoVisualizar = 0) OR cbsegmentacaoentidade.grupoID IS NULL OR cbsegmentacaoentidade.grupoID NOT IN (");
            }
            else
            {
                temp2.Append(") AND cbsegmentacaoentidade.naoVisualizar = False) OR cbsegmentacaoentidade.grupoID IS NULL OR cbsegmentacaoentidade.grupoID NOT IN (");
            }

            temp2.Append(grupos);
            temp2.Append(")) AND cbligacoes.entidadeaid IN (");
            temp2.Append(listaObjetosID);

            if (!string.IsNullOrEmpty(tabelasFiltradasLigacoes))
            {
                temp2.Append(") AND cbligacoes.NomeTabela IN (");
                temp2.Append(tabelasFiltradasLigacoes);
            }

            if (!string.IsNullOrEmpty(tabelasFiltradasEntidades))
            {
                temp2.Append(") AND cbentidades.NomeTabela IN (");
                temp2.Append(tabelasFiltradasEntidades);
            }

            temp2.Append(")");

            // Both calls append to the same idligacoesRelacionadas list, so it collects links from
            // both directions.
            List<Entidade> objs1 = PegarObjetoDasLigacoes(temp.ToString(), idligacoesRelacionadas, pathDoSchema, usuario);
            List<Entidade> objs2 = PegarObjetoDasLigacoes(temp2.ToString(), idligacoesRelacionadas, pathDoSchema, usuario);

            foreach (Entidade entidade in objs1)
            {
                ret.Add(entidade);
            }

            foreach (Entidade entidade in objs2)
            {
                ret.Add(entidade);
            }

            return ret;
        }


        /// <summary>
        /// Busca no EntidadeDAL a lista de Objetos vizinhos que estão em comum entre os objetos A e B e os ObjetosB
        /// </summary>
        /// <param name="objetoAId"></param>
        /// <param name="objetoBId"></param>
        /// <param name="pathDoSchema"></param>
        public ObservableCollection<Entidade> GetObjetosVizinhosEmComum(long objetoAId, long objetoBId, string pathDoSchema, Usuario usuario)
        {
            // Returns the entities adjacent in cbLink to both A and B. Four queries read A's
            // neighbours on each side of a link and B's neighbours on each side, all with the same
            // visibility filter on cbSegmentacaoObjeto. Each neighbour is loaded through
            // PegarObjetoDaLigacao. The result keeps each of A's neighbours whose IdBanco also
            // appears among B's, once.
            ObservableCollection<Entidade> ret = new ObservableCollection<Entidade>();

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            StringBuilder grupos = new StringBuilder();

            foreach (int grupoid in usuario.GruposUsuarioPertence)
            {
                grupos.Append(grupoid.ToString());
                grupos.Append(",");
            }
            // Same rule as in GetObjetosRelacionadosComFiltro: an empty group list makes Replace
            // throw ArgumentOutOfRangeException.
            grupos.Replace(",", "", grupos.Length - 1, 1);

            //Consulta Tabela de Ligações onde os objetos do primeiro nivel são o objeto A
            StringBuilder temp = new StringBuilder();
            temp.Append("SELECT DISTINCT cbLink.EntidadeB FROM cbLink LEFT JOIN cbSegmentacaoObjeto ON cbSegmentacaoObjeto.objetoID = cbLink.EntidadeB");
            temp.Append(" WHERE ((cbSegmentacaoObjeto.grupoID IN (");
            temp.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                temp.Append(") AND cbSegmentacaoObjeto.naoVisualizar = 0) OR cbSegmentacaoObjeto.grupoID IS NULL OR cbSegmentacaoObjeto.grupoID NOT IN (");
            }
            else
            {
                temp.Append(") AND cbSegmentacaoObjeto.naoVisualizar = False) OR cbSegmentacaoObjeto.grupoID IS NULL OR cbSegmentacaoObjeto.grupoID NOT IN (");
            }

            temp.Append(grupos);
            temp.Append(")) AND cbLink.EntidadeA = ");
            temp.Append(objetoAId.ToString());

            //Consulta Tabela de Ligações onde os objetos do primeiro nivel são o objeto B
            StringBuilder temp2 = new StringBuilder();
            temp2.Append("SELECT DISTINCT cbLink.EntidadeA FROM cbLink LEFT JOIN cbSegmentacaoObjeto ON cbSegmentacaoObjeto.objetoID = cbLink.EntidadeA");
            temp2.Append(" WHERE ((cbSegmentacaoObjeto.grupoID IN (");
            temp2.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                temp2.Append(") AND cbSegmentacaoObjeto.naoVisualizar = 0) OR cbSegmentacaoObjeto.grupoID IS NULL OR cbSegmentacaoObjeto.grupoID NOT IN (");
            }
            else
            {
                temp2.Append(") AND cbSegmentacaoObjeto.naoVisualizar = False) OR cbSegmentacaoObjeto.grupoID IS NULL OR cbSegmentacaoObjeto.grupoID NOT IN (");
            }

            temp2.Append(grupos);
            temp2.Append(")) AND cbLink.EntidadeB = ");
            temp2.Append(objetoAId.ToString());

            ObservableCollection<Entidade> objs1 = PegarObjetoDaLigacao(temp.ToString(), pathDoSchema, usuario);
            ObservableCollection<Entidade> objs2 = PegarObjetoDaLigacao(temp2.ToString(), pathDoSchema, usuario);

            ObservableCollection<Entidade> objetosA = new ObservableCollection<Entidade>();


            foreach (Entidade entidade in objs1)
            {
                objetosA.Add(entidade);
            }

            foreach (Entidade entidade in objs2)
            {
                objetosA.Add(entidade);
            }

            //Consulta Tabela de Ligações onde os objetos do primeiro nivel são o objeto A
            StringBuilder temp3 = new StringBuilder();
            temp3.Append("SELECT distinct cbLink.EntidadeB from cbLink left JOIN cbSegmentacaoObjeto ON cbSegmentacaoObjeto.objetoID = cbLink.EntidadeB");
            temp3.Append(" where ((cbSegmentacaoObjeto.grupoID in (");
            temp3.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                temp3.Append(") and cbSegmentacaoObjeto.naoVisualizar = 0) or cbSegmentacaoObjeto.grupoID is null or cbSegmentacaoObjeto.grupoID not in (");
            }
            else
            {
                temp3.Append(") and cbSegmentacaoObjeto.naoVisualizar = False) or cbSegmentacaoObjeto.grupoID is null or cbSegmentacaoObjeto.grupoID not in (");
            }

            temp3.Append(grupos);
            temp3.Append(")) and cbLink.EntidadeA = ");
            temp3.Append(objetoBId.ToString());

            //Consulta Tabela de Ligações onde os objetos do primeiro nivel são o objeto B
            StringBuilder temp4 = new StringBuilder();
            temp4.Append("SELECT distinct cbLink.EntidadeA from cbLink left JOIN cbSegmentacaoObjeto ON cbSegmentacaoObjeto.objetoID = cbLink.EntidadeA");
            temp4.Append(" where ((cbSegmentacaoObjeto.grupoID in (");
            temp4.Append(grupos);

            if (DBHelperCaseboard.Provider == BancoDeDados.Oracle || DBHelperCaseboard.Provider == BancoDeDados.SqlServer ||
                DBHelperCaseboard.Provider == BancoDeDados.LocalDB)
            {
                temp4.Append(") and cbSegmentacaoObjeto.naoVisualizar = 0) or cbSegmentacaoObjeto.grupoID is null or cbSegmentacaoObjeto.grupoID not in (");
            }
            else
            {
                temp4.Append(") and cbSegmentacaoObjeto.naoVisualizar = False) or cbSegmentacaoObjeto.grupoID is null or cbSegmentacaoObjeto.grupoID not in (");
            }

            temp4.Append(grupos);
            temp4.Append(")) and cbLink.EntidadeB = ");
            temp4.Append(objetoBId.ToString());

            ObservableCollection<Entidade> objs3 = PegarObjetoDaLigacao(temp3.ToString(), pathDoSchema, usuario);
            ObservableCollection<Entidade> objs4 = PegarObjetoDaLigacao(temp4.ToString(), pathDoSchema, usuario);

            ObservableCollection<Entidade> objetosB = new ObservableCollection<Entidade>();
            foreach (Entidade entidade in objs3)
            {
                objetosB.Add(entidade);
            }

            foreach (Entidade entidade in objs4)
            {
                objetosB.Add(entidade);
            }

            // Example: A's neighbours 5, 7, 7 and B's neighbours 7, 9 give a result holding one
            // entity with id 7. The second 7 is skipped because ret already has it.
            foreach (Entidade entidade in objetosA)
            {
                if (objetosB.Any(b => b.IdBanco == entidade.IdBanco) && !ret.Any(r => r.IdBanco == entidade.IdBanco))
                    ret.Add(entidade);
            }

            return ret;
        }

        /// <summary>
        /// Traz os dados da tabela após a execução de uma célula na busca visual
        /// </summary>
        public DataTable DadosBuscaVisual(string instrucaoSQL)
        {
            // Runs the given SQL on a fresh analysis helper and returns its first table. On
            // Oracle, VariaveisAmbienteOracle is called first.
            DBHelper dal = new DBHelper(Conexoes.ConexaoServidorAnalise);
            if (dal.Provider == BancoDeDados.Oracle)
            {
                VariaveisAmbienteOracle();
            }

            DataTable dt = new DataTable();
            dt = dal.DataAdapter(instrucaoSQL).Tables[0];

            return dt;
        }

        /// <summary>
        /// Recupera objeto referente a ligacao
        /// </summary>
        public ObservableCollection<Entidade> PegarObjetoDaLigacao(string SQL, string pathDoSchema, Usuario usuario)
        {
            // Treats every column of every returned row as an object id and loads it through
            // GetEntidade(long, ...). That call resolves the table from cbobjeto and builds the
            // entity by reflection. A value that cannot convert to Int64 throws.
            ObservableCollection<Entidade> ret = new ObservableCollection<Entidade>();
            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            DataTable dt = new DataTable();
            dt = DBHelperCaseboard.DataAdapter(SQL).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                for (int i = 0; i < row.Table.Columns.Count; i++)
                {
                    ret.Add(GetEntidade(Convert.ToInt64(row[i]), pathDoSchema, usuario));
                }
            }

            return ret;
        }

        /// <summary>
        /// Expects rows of (entity id, entity table, link id, link table) and records every link in
        /// idligacoesRelacionadas. Consecutive rows with the same entity table are batched, and the
        /// batch is loaded with one GetEntidades call when the table changes, plus once at the end.
        /// Example: rows (10,tA), (11,tA), (12,tB) load [10,11] from tA, then [12] from tB. A table
        /// that reappears later in the result forms a new batch.
        /// </summary>
        public List<Entidade> PegarObjetoDasLigacoes(string SQL, List<(long idLigacao, string nomeTabela)> idligacoesRelacionadas, string pathDoSchema, Usuario usuario)
        {
            List<Entidade> ret = new List<Entidade>();
            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            DataTable dt = DBHelperCaseboard.DataAdapter(SQL).Tables[0];

            if (dt.Rows.Count > 0)
            {
                List<long> listIDsEntidades = new List<long>();
                // The first batch takes its table from the first row.
                string nomeTabela = dt.Rows[0][1].ToString();


                foreach (DataRow row in dt.Rows)
                {
                    idligacoesRelacionadas.Add((long.Parse(row[2].ToString()), row[3].ToString()));

                    if (row[1].ToString() == nomeTabela)
                    {
                        listIDsEntidades.Add(long.Parse(row[0].ToString()));
                    }
                    else
                    {
                        //Carrega as entidades com os ids ja utilizados e o nome da tabela da nova ligação
                        ret = ret.Union(GetEntidades(listIDsEntidades.Distinct().ToList(), nomeTabela, pathDoSchema, usuario)).ToList();

                        // The new table starts a fresh batch, seeded with the current row's id.
                        nomeTabela = row[1].ToString();
                        listIDsEntidades.Clear();
                        listIDsEntidades.Add(long.Parse(row[0].ToString()));
                    }
                }

                //Carrega as entidades com os ids ja utilizados e o nome da tabela da nova ligação
                ret = ret.Cast<Entidade>().Union(GetEntidades(listIDsEntidades.Distinct().ToList(), nomeTabela, pathDoSchema, usuario)).ToList();
            }

            return ret;
        }

        /// <summary>
        /// Retorna a contagem de registros da tabela desejada
        /// </summary>
        /// <param name="nomeTabela">Nome da Tabela  ex: tCB_Telefone</param>
        public int ContagemRegistrosTabela(string nomeTabela)
        {
            // Counts the rows of the named table, returning 0 when VerificaSeTabelaExiste reports
            // it missing. An empty name instead counts cbLink rows whose NomeTabela is null or
            // empty. VerificaSeTabelaExiste queries nothing on MySQL and LocalDB, so there a named
            // table yields 0. Example: an existing "tCB_Telefone" holding 40 rows returns 40.
            if (!VerificaSeTabelaExiste(nomeTabela, Conexoes.ConexaoServidorAnalise))
            {
                if (!string.IsNullOrEmpty(nomeTabela))
                    return 0;
            }

            string strSQL;

            if (!string.IsNullOrEmpty(nomeTabela))
            {
                strSQL = "SELECT COUNT(*) FROM " + nomeTabela;
            }
            else
            {
                strSQL = "SELECT COUNT(*) FROM cbLink WHERE NomeTabela IS NULL OR NomeTabela = ''";
            }

            DBHelper dbcaseCount = new DBHelper(Conexoes.ConexaoServidorAnalise);
            int ret = Convert.ToInt32(dbcaseCount.ExecuteScalar(strSQL, true));

            return ret;
        }

        /// <summary>
        /// Mescla entidades
        /// </summary>        
        public void MesclarEntidades(Entidade entidadeA, Entidade entidadeB, Ferramenta ferramenta, string ipMaquina, Usuario usuario)
        {
            // Merges B into A. It repoints links, alerts, files and faces from B's id to A's and
            // merges set memberships. It then saves A through Alterar, which writes through Helper
            // and logs an audit entry. Finally it deletes B's registry and type rows and changes
            // B's id to A's in the history table. A transaction is begun on dalHelperAnalise and
            // committed at the end; only the history update sits inside the try/catch that rolls
            // back.
            DBHelper dalHelperAnalise = new DBHelper(Conexoes.ConexaoServidorAnalise);
            dalHelperAnalise.TransacaoIniciar();

            //Atualiza IDs de todas as ligacoes para entidade A vindo da entidade B, onde entidade é origem
            string strSQL = "UPDATE " + Schema + "cbligacoes SET entidadeaid = " + entidadeA.IdBanco.ToString() + " WHERE entidadeaid = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Atualiza IDs de todas as ligacoes para entidade A vindo da entidade B, onde entidade é destino
            strSQL = "UPDATE " + Schema + "cbligacoes SET entidadebid = " + entidadeA.IdBanco.ToString() + " WHERE entidadebid = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Exclui da tabela cbconjunto_ligacao os registros em que exista a combinação de ids das entidades ligadas
            strSQL = "DELETE FROM " + Schema + "cbconjunto_ligacao WHERE ligacaoid IN (SELECT id FROM cbligacoes WHERE (entidadeaid = " + entidadeA.IdBanco.ToString() + " AND entidadebid = " + entidadeB.IdBanco.ToString() + ") OR (entidadeaid = " + entidadeB.IdBanco.ToString() + " AND entidadebid = " + entidadeA.IdBanco.ToString() + "))";
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Exclui da a tabela cbligacoes os registros em que exista a combinação de ids das entidades ligadas
            strSQL = "DELETE FROM " + Schema + "cbligacoes WHERE (entidadeaid = " + entidadeA.IdBanco.ToString() + " AND entidadebid = " + entidadeB.IdBanco.ToString() + ") OR (entidadeaid = " + entidadeB.IdBanco.ToString() + " AND entidadebid = " + entidadeA.IdBanco.ToString() + ")";
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Atualiza os alertas que estavam vinculados antigamente a entidade B para a entidade A
            strSQL = "UPDATE cbAlerta SET ObjetoID = " + entidadeA.IdBanco.ToString() + " WHERE ObjetoID = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Atualiza a definição dos alertas que estavam vinculados antigamente a entidade B para a entidade A
            strSQL = "UPDATE cbAlertaDefinicao SET ObjetoID = " + entidadeA.IdBanco.ToString() + " WHERE ObjetoID = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Atualiza os arquivos que estavam vinculados antigamente a entidade B para a entidade A
            strSQL = "UPDATE " + Schema + "cbArquivo SET ObjetoID = " + entidadeA.IdBanco.ToString() + " WHERE ObjetoID = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Atualiza as feicoes que estavam vinculados antigamente a entidade B para a entidade A
            strSQL = "UPDATE " + Schema + "cbfaces SET idobjeto = " + entidadeA.IdBanco.ToString() + " WHERE idobjeto = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Realiza a Mesclagem dos objetos que estavam em conjuntos
            MesclarObjetosEmConjuntos(entidadeA, entidadeB, usuario.UsuarioID, dalHelperAnalise);

            //Realiza a alteração da entidade
            Alterar(entidadeA, usuario, ferramenta, ipMaquina, false);

            //Exclui o objeto da tabela cbentidades
            strSQL = "DELETE FROM " + Schema + "cbentidades WHERE ID = " + entidadeB.IdBanco.ToString();
            // B's registry row is removed only after A has been saved, then B's type row follows.
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            //Exclui o objeto da tabela da entidade
            strSQL = "DELETE FROM " + Schema + entidadeB.EntidadeModelo.NomeTabelaBanco + " WHERE ID = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL, true);

            try
            {
                //Atualiza as entidades de historico da tabela da entidade
                DBHelper dbcaseboardhistoricoHelper = new DBHelper(Conexoes.ConexaoServidorHistorico);
                strSQL = "UPDATE " + Schema + entidadeB.EntidadeModelo.NomeTabelaBanco + " SET ID = " + entidadeA.IdBanco.ToString() + " WHERE ID = " + entidadeB.IdBanco.ToString();
                dbcaseboardhistoricoHelper.ExecuteNonQuery(strSQL, true);
            }
            catch
            {
                dalHelperAnalise.TransacaoRollback(false);
                throw;
            }

            dalHelperAnalise.TransacaoCommit(false);
        }

        //Mescla os objetos que estavam em conjunto
        private void MesclarObjetosEmConjuntos(Entidade entidadeA, Entidade entidadeB, int usuarioID, DBHelper dalHelperAnalise)
        {
            //Prepara select para pegar os conjuntos em que estavam os dois
            string strSQL = "SELECT conjuntoid FROM " + Schema + "cbconjunto_entidade";
            strSQL = strSQL + " WHERE entidadeid = " + entidadeA.IdBanco.ToString();
            strSQL = strSQL + " OR entidadeid = " + entidadeB.IdBanco.ToString();

            //Faz o agrupamento do select para fazer a exclusao do ultimo objeto deixando apenas o primeiro, assim quando for executar o update não dará erro
            strSQL = strSQL + " GROUP BY conjuntoid";
            strSQL = strSQL + " HAVING COUNT(*) = 2";

            //Faz um laco com os objetos retornados e faz a exclusao da entidade B dos conjuntos retornados
            foreach (DataRow row in dalHelperAnalise.DataAdapter(strSQL).Tables[0].Rows)
            {
                string strSQL2 = "DELETE FROM " + Schema + "cbconjunto_entidade WHERE conjuntoid = " + row[0] + " AND entidadeid = " + entidadeB.IdBanco.ToString();
                dalHelperAnalise.ExecuteNonQuery(strSQL2, true);
            }

            //Faz o update na tabela que associa os objetos cbconjunto_entidade, assim vai dar update onde os conjuntos estavam somente com entidade B e vai ficar com entidade A. Conjuntos onde entidade eram as duas, estão excluidos
            string strSQL3 = "UPDATE " + Schema + "cbconjunto_entidade SET entidadeid = " + entidadeA.IdBanco.ToString() + " WHERE entidadeid = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL3, true);
        }

        //Mescla os Links que estavam em conjunto
        private void MesclarLigacoesEmConjuntos(Entidade entidadeA, Entidade entidadeB, int usuarioID, DBHelper dalHelperAnalise)
        {
            //Prepara select para pegar os conjuntos em que estavam os dois
            string strSQL = "SELECT conjuntoid FROM cbconjunto_entidade";
            strSQL = strSQL + " WHERE entidadeid = " + entidadeA.IdBanco.ToString();
            strSQL = strSQL + " OR entidadeid = " + entidadeB.IdBanco.ToString();

            //Faz o agrupamento do select para fazer a exclusao do ultimo objeto deixando apenas o primeiro, assim quando for executar o update não dará erro
            strSQL = strSQL + " GROUP BY conjuntoid";
            strSQL = strSQL + " HAVING COUNT(*) = 2";

            //Faz um laco com os objetos retornados e faz a exclusao da entidade B dos conjuntos retornados
            foreach (DataRow row in dalHelperAnalise.DataAdapter(strSQL).Tables[0].Rows)
            {
                string strSQL2 = "DELETE FROM cbconjunto_entidade WHERE conjuntoid = " + row[0] + " AND entidadeid = " + entidadeB.IdBanco.ToString();
                dalHelperAnalise.ExecuteNonQuery(strSQL2, true);
            }

            //Faz o update na tabela que associa os objetos cbconjunto_entidade, assim vai dar update onde os conjuntos estavam somente com entidade B e vai ficar com entidade A. Conjuntos onde entidade eram as duas, estão excluidos
            string strSQL3 = "UPDATE cbconjunto_entidade SET entidadeid = " + entidadeA.IdBanco.ToString() + " WHERE entidadeid = " + entidadeB.IdBanco.ToString();
            dalHelperAnalise.ExecuteNonQuery(strSQL3, true);
        }

        /// <summary>
        /// Seta variaveis de ambiente da sessão Oracle
        /// </summary>
        private void VariaveisAmbienteOracle()
        {
            // Opens its own helper and issues three ALTER SESSION statements, each passing true
            // for fecharConexao. They set linguistic comparison and the session sort order.
            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);

            DBHelperCaseboard.ExecuteNonQuery("ALTER SESSION SET NLS_COMP=linguistic", true);
            DBHelperCaseboard.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_CI", true);
            DBHelperCaseboard.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_AI", true);
        }

        /// <summary>
        /// Recupera Nome da tabela no Banco pelo ID
        /// </summary>
        /// <param name="objetoID"></param>
        public string RecuperaNomeTabelaPorID(long objetoID)
        {
            // Looks up the table name in cbobjeto using a bound parameter. An empty result string
            // raises a localized exception.
            string strSql = "select nometabela from cbobjeto where id = :pid";

            List<DBHelper.Parametro> param = new List<DBHelper.Parametro>();
            param.Add(new DBHelper.Parametro("pid", objetoID));

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);
            string nomeTabela = DBHelperCaseboard.ExecuteScalar(strSql, param, true).ToString();

            if (nomeTabela == "")
            {
                throw new Exception(Lang.Message("Nao_foi_possivel_localizar_o_objeto_na_tabela_cbObjetos"));
            }

            return nomeTabela;
        }

        /// <summary>
        /// Cria o objeto dinamicamente
        /// </summary>
        /// <param name="dt"></param>
        private Entidade CriarEntidadeDinamicamente(DataTable dt, string pathDoSchema)
        {
            //Extrai o nome da classe do objeto e carrega a classe
            string nomeClasse = dt.TableName.Replace("tcb_", "");

            //Cria a Introspecção de metodos para a clase
            object obj = new object();
            // Derives the class name from the DataTable's TableName, so callers must set it, as
            // RecuperaObjeto does. For example, "tcb_Pessoa" gives
            // "_solrezo.Caseboard.BLL.Schema.Entidades.Pessoa", loaded from
            // solrezo.Caseboard.BLL.Schema.dll under pathDoSchema. The Replace is case-sensitive.
            // Assembly.GetType returns null for an unknown name, so GetConstructor then throws
            // NullReferenceException. The type needs a public parameterless constructor.
            Type tipoEntidade = Assembly.LoadFile(Path.Combine(pathDoSchema, "solrezo.Caseboard.BLL.Schema.dll")).GetType("_solrezo.Caseboard.BLL.Schema.Entidades." + nomeClasse);
            Type[] types = Type.EmptyTypes;
            obj = tipoEntidade.GetConstructor(types).Invoke(new object[] { });

            //Preenche sua propriedades dinamicamente
            foreach (DataColumn dc in dt.Columns)
            {
                // Properties are looked up by the uppercased column name with the default
                // case-sensitive binding, so column "nome" needs a property "NOME". The ID column
                // is skipped, and only the first row is read.
                if (dc.ColumnName.ToUpper() != "ID")
                {
                    PropertyInfo pi = obj.GetType().GetProperty(dc.ColumnName.ToUpper());

                    if (pi != null)
                    {
                        // DBNull values are skipped, so the property keeps whatever the
                        // constructor set.
                        if (dt.Rows[0][dc.ColumnName].GetType() != typeof(DBNull))
                        {
                            if (pi.Name != "IDSPROXY")
                            {
                                // Types are matched by substring of the type name. A Nullable of
                                // Int32, whose name contains "System.Int32", therefore takes the
                                // Int32 branch too.
                                if (pi.PropertyType.ToString().Contains("System.String"))
                                {
                                    pi.SetValue(obj, dt.Rows[0][dc.ColumnName].ToString(), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Int64"))
                                {
                                    pi.SetValue(obj, Convert.ToInt64(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Int32"))
                                {
                                    pi.SetValue(obj, Convert.ToInt32(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Int16"))
                                {
                                    pi.SetValue(obj, Convert.ToInt16(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.DateTime"))
                                {
                                    pi.SetValue(obj, Convert.ToDateTime(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Boolean"))
                                {
                                    // Any positive number maps to true, and zero or a negative
                                    // number to false. A database boolean true converts to 1 and
                                    // also maps to true.
                                    if (Convert.ToInt16(dt.Rows[0][dc.ColumnName]) > 0)
                                    {
                                        pi.SetValue(obj, true, null);
                                    }
                                    else
                                    {
                                        pi.SetValue(obj, false, null);
                                    }
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Decimal"))
                                {
                                    pi.SetValue(obj, Convert.ToDecimal(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString().Contains("System.Double"))
                                {
                                    pi.SetValue(obj, Convert.ToDouble(dt.Rows[0][dc.ColumnName]), null);
                                }
                                else if (pi.PropertyType.ToString() == "_solrezo.Caseboard.Entities.Lista")
                                {
                                    // The existing Lista instance from the property is updated in
                                    // place, so the constructor must have created one. Its
                                    // SelectedValue becomes the column text.
                                    Lista lista = (Lista)pi.GetValue(obj, null);
                                    if (dt.Rows[0][dc.ColumnName] != null)
                                        lista.SelectedValue = (dt.Rows[0][dc.ColumnName].GetType() == typeof(DBNull)) ? null : dt.Rows[0][dc.ColumnName].ToString();
                                    pi.SetValue(obj, lista, null);
                                }
                                else if (pi.PropertyType.ToString() == "_solrezo.Caseboard.Entities.Arquivo")
                                {
                                    // The column holds an Arquivo id. Positive ids are loaded
                                    // through ArquivoDAL, and a file that is not found leaves the
                                    // property unset.
                                    long arquivoID = Convert.ToInt64(dt.Rows[0][dc.ColumnName]);
                                    if (arquivoID > 0)
                                    {
                                        Arquivo arq = null;
                                        ArquivoDAL arquivoDAL = new ArquivoDAL(Conexoes.ConexaoServidorAnalise);
                                        arq = arquivoDAL.RecuperaArquivo(arquivoID);
                                        if (arq != null)
                                        {
                                            pi.SetValue(obj, arq, null);
                                        }
                                    }
                                }
                                else if (pi.PropertyType.ToString() == "_solrezo.Caseboard.Entities.FotoFace")
                                {
                                    long fotoFaceID = System.Convert.ToInt64(dt.Rows[0][dc.ColumnName]);
                                    if (fotoFaceID > 0)
                                    {
                                        FotoFace face = null;
                                        FotoFaceDAL fotoDAL = new FotoFaceDAL(Conexoes.ConexaoServidorAnalise);
                                        if (face != null)
                                        {
                                            pi.SetValue(obj, face, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The "as" cast yields null when the loaded type does not derive from Entidade.
            return obj as Entidade;
        }

        private List<Entidade> RetornaEntidadesComMesmoDiscriminador(DataTable dt, string pathDoSchema, bool naoUsarTodasPropriedades = false)
        {
            try
            {
                return new List<Entidade>();
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Ocorreu_um_erro_ao_montar_o_objeto_dinamicamente_DP") + ex.Message, ex);
            }
        }

        /// <summary>
        /// Recupera os dados do objeto
        /// </summary>
        /// <param name="objetoID"></param>
        /// <param name="nomeTabela"></param>
        private DataTable RecuperaObjeto(long objetoID, string nomeTabela, Usuario usuario)
        {
            // Validates the inputs, reads one row by id from the unqualified table, and sets
            // TableName, which CriarEntidadeDinamicamente needs to derive the class name. An empty
            // table name, an id of 0 or a missing row each raise a localized exception.
            if (nomeTabela == "")
            {
                throw new Exception(Lang.Message("Nome_da_tabela_nao_pode_ser_vazio_para_Recuperar_Objeto"));
            }
            if (objetoID == 0)
            {
                throw new Exception(Lang.Message("ObjetoID_nao_pode_ser_0_para_Recuperar_Objeto"));
            }

            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM " + nomeTabela + " Where ID = " + objetoID.ToString();

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);
            dt = DBHelperCaseboard.DataAdapter(strSQL).Tables[0];
            dt.TableName = nomeTabela;

            if (dt.Rows.Count == 0)
            {
                throw new Exception(Lang.Message("Nao_foi_possivel_encontrar_o_objeto"));
            }

            return dt;
        }

        /// <summary>
        /// Recupera os dados do objeto
        /// </summary>
        /// <param name="objetoID"></param>
        /// <param name="nomeTabela"></param>
        public Entidade RecuperaObjetoParaLista(long objetoID, string nomeTabela, string pathDoSchema, Usuario usuario, bool fecharConexao = true)
        {
            // Builds the result from the id column through GetEntidade, which reloads the full
            // entity for each row read. With no row, the placeholder Entidade(null, 0, null) is
            // returned. The (Int64) cast unboxes, so the id column must come back as a 64-bit
            // integer or InvalidCastException is thrown.
            if (nomeTabela == "")
            {
                throw new Exception(Lang.Message("Nome_da_tabela_nao_pode_ser_vazio_para_Recuperar_Objeto"));
            }

            Entidade obj = new Entidade(null, 0, null);

            DataTable dt = new DataTable();

            string strSQL = "SELECT id,nomeexibicao,icone  FROM " + nomeTabela + " Where ID = " + objetoID.ToString();

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);
            var result = DBHelperCaseboard.ExecuteReader(strSQL);

            while (result.Read())
            {
                obj = GetEntidade((Int64)result["id"], nomeTabela, pathDoSchema, usuario);
            }

            result.Dispose();


            if (fecharConexao)
                DBHelperCaseboard.ConexaoFechar();

            return obj;
        }


        /// <summary>
        /// Recupera os dados do objeto
        /// </summary>
        /// <param name="objetosID"></param>
        /// <param name="nomeTabela"></param>
        public DataTable RecuperaObjetos(List<long> objetosID, string nomeTabela, Usuario usuario)
        {
            Console.WriteLine("1: " + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString() + ":" + System.DateTime.Now.Millisecond.ToString());

            // An empty table name or an empty id list raises a localized exception before any
            // query runs; finding no rows raises one afterwards.
            if (nomeTabela == "")
            {
                throw new Exception(Lang.Message("Nome_da_tabela_nao_pode_ser_vazio_para_Recuperar_Objeto"));
            }
            if (objetosID.Count == 0)
            {
                throw new Exception(Lang.Message("Lista_de_ObjetosID_nao_pode_ser_vazia_para_Recuperar_Objeto"));
            }

            DataTable dt = new DataTable();

            //remove os ids duplicados
            List<long> lIds = objetosID.Distinct().ToList();

            string strSQL = "SELECT * FROM " + nomeTabela + " WHERE ID IN (";

            foreach (long id in lIds)
            {
                // Because lIds is distinct, only its last element equals LastOrDefault. So every
                // other id gets ", " and the last one closes the list. Example: [4, 4, 9] becomes
                // [4, 9] and "WHERE ID IN (4, 9)".
                if (id != lIds.LastOrDefault())
                {
                    strSQL = strSQL + id.ToString() + ", ";
                }
                else
                {
                    strSQL = strSQL + id.ToString() + ")";
                }
            }

            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);
            dt = DBHelperCaseboard.DataAdapter(strSQL).Tables[0];

            // Naming the table lets CriarEntidadeDinamicamente derive a class name from it, the
            // same way as after RecuperaObjeto.
            dt.TableName = nomeTabela;

            if (dt.Rows.Count == 0)
            {
                throw new Exception(Lang.Message("Nao_foi_possivel_encontrar_o_objeto"));
            }

            return dt;
        }

        /// <summary>
        /// Recupera os dados do objeto
        /// </summary>
        /// <param name="objetosID"></param>
        /// <param name="objeto"></param>
        public DataTable RecuperaObjetos(List<long> objetosID, Entidade objeto, Usuario usuario, bool getTodasPropriedades = false)
        {
            return null;
        }

        /// <summary>
        /// Verifica se a tabela existe do banco de dados
        /// </summary>
        /// <param name="nomeTabela"></param>
        /// <param name="conexao"></param>
        private bool VerificaSeTabelaExiste(string nomeTabela, Conexao conexao)
        {
            // Checks the provider's catalogue. Oracle reads ALL_TABLES with the name uppercased,
            // SQL Server reads INFORMATION_SCHEMA.Tables with the name as given, and PostgreSQL
            // reads ordinary tables in pg_class with the name lowercased. MySQL and LocalDB run no
            // query and report false. The case changes follow those catalogues, where Oracle
            // stores unquoted names in upper case and PostgreSQL in lower case.
            bool existe = false;
            int quantidade = 0;

            DBHelper dal = new DBHelper(conexao.ConnectionString, conexao.Tipo);

            if (dal.Provider == BancoDeDados.Oracle)
            {
                string strSQL = "Select Count(*) from ALL_TABLES where TABLE_NAME = :pnometabela";
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pnometabela", nomeTabela.ToUpper()) };
                quantidade = Convert.ToInt32(dal.ExecuteScalar(strSQL, param, true));
            }
            else if (dal.Provider == BancoDeDados.SqlServer)
            {
                string strSQL = "select Count(*) from INFORMATION_SCHEMA.Tables where TABLE_NAME = :pnometabela";
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pnometabela", nomeTabela) };
                quantidade = Convert.ToInt32(dal.ExecuteScalar(strSQL, param, true));
            }
            else if (dal.Provider == BancoDeDados.Postgre)
            {
                string strSQL = "select count(relname) from pg_class where relname = :pnometabela and relkind='r'; ";
                List<DBHelper.Parametro> param = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pnometabela", nomeTabela.ToLower()) };
                quantidade = Convert.ToInt32(dal.ExecuteScalar(strSQL, param, true));
            }

            if (quantidade > 0)
            {
                existe = true;
            }

            return existe;
        }

        /// <summary>
        /// Recupera a entidade pelo nome da tabela
        /// </summary>        
        public List<Entidade> RecuperarEntidadesPeloNomeDaTabela(EntidadeModelo entidadeModelo, Usuario usuario)
        {
            // Reads the whole unqualified table with a fresh helper and builds every row with the
            // model's first icon, without a segmentation filter.
            DBHelper dalHelper = new DBHelper(Conexoes.ConexaoServidorAnalise);
            string strSQL = string.Format("SELECT * FROM {0}", entidadeModelo.NomeTabelaBanco);

            DataTable dtEntidade = dalHelper.DataAdapter(strSQL).Tables[0];

            return CriarEntidades(entidadeModelo, usuario.UsuarioID, dtEntidade, entidadeModelo.Icones.First()).ToList();
        }

        /// <summary>
        /// Recupera a entidade pelo nome da tabela
        /// </summary>        
        public List<Entidade> RecuperarEntidadesPeloNomeDaTabelaAsync(EntidadeModelo entidadeModelo, Usuario usuario, CancellationToken token)
        {
            // Blocks on DataAdapterAsync's Result, so the call is synchronous. The token is only
            // handed on to CriarEntidades.
            string strSQL = string.Format("SELECT * FROM {0}", entidadeModelo.NomeTabelaBanco);

            DataTable dtEntidade = Helper.DataAdapterAsync(strSQL, true).Result;

            return CriarEntidades(entidadeModelo, usuario.UsuarioID, dtEntidade, entidadeModelo.Icones.First(), false, "", token).ToList();
        }

        /// <summary>
        /// Recupera a entidade pelo nome da tabela
        /// </summary>        
        public List<Entidade> RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(EntidadeModelo entidadeModelo, Usuario usuario, Point topLeft, Point bottomRight)
        {
            // The invariant culture keeps "." as the decimal separator. Under pt-BR, -23.55 would
            // otherwise be written "-23,55" and break the SQL.
            string menorLatitude = topLeft.Y.ToString(CultureInfo.InvariantCulture);
            string maiorLatitude = bottomRight.Y.ToString(CultureInfo.InvariantCulture);
            string menorLongitude = topLeft.X.ToString(CultureInfo.InvariantCulture);
            string maiorLongitude = bottomRight.X.ToString(CultureInfo.InvariantCulture);


            DBHelper DBHelperCaseboard = new DBHelper(Conexoes.ConexaoServidorAnalise);
            string strSchema = (!string.IsNullOrEmpty(Conexoes.ConexaoServidorAnalise.Schema) ? Conexoes.ConexaoServidorAnalise.Schema + "." : "");

            string strSQL = string.Format("SELECT * FROM {0}{1} WHERE latitude >= {2} And latitude <= {3} And longitude <= {4} And longitude >= {5} ",
                              strSchema, entidadeModelo.NomeTabelaBanco, maiorLongitude, menorLongitude, maiorLatitude, menorLatitude);

            DataTable dtEntidade = DBHelperCaseboard.DataAdapter(strSQL).Tables[0];

            return CriarEntidades(entidadeModelo, usuario.UsuarioID, dtEntidade, entidadeModelo.Icones.First()).ToList();
        }

        /// <summary>
        /// Reescreve uma lista de IDs separados por vírgula com valores numéricos
        /// </summary>
        private static string NormalizarListaIds(string ids)
        {
            // Parses each comma-separated entry as a long and writes it back, so " 5, 012 ,7"
            // becomes "5,12,7". Null, empty or whitespace input is returned unchanged. A
            // non-numeric or blank entry such as the middle of "1,,2" throws FormatException, and
            // an out-of-range one throws OverflowException. Callers therefore fail before any SQL
            // is built from the list.
            if (string.IsNullOrWhiteSpace(ids))
                return ids;

            return string.Join(",", ids.Split(',')
                                       .Select(id => long.Parse(id.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Reescreve uma lista de nomes de tabela separados por vírgula como literais entre aspas
        /// </summary>
        private static string NormalizarListaNomesTabela(string nomes)
        {
            if (string.IsNullOrWhiteSpace(nomes))
                return nomes;

            // Trims each entry and any surrounding single quotes, rejects an entry that still
            // contains a quote or backslash with ArgumentException, and wraps the rest in quotes.
            // Example: "tcb_pessoa, 'tcb_carro'" becomes "'tcb_pessoa','tcb_carro'". Null or
            // whitespace input comes back unchanged.
            return string.Join(",", nomes.Split(',').Select(nome =>
            {
                string nomeTabela = nome.Trim().Trim('\'');
                if (nomeTabela.IndexOfAny(new[] { '\'', '\\' }) >= 0)
                    throw new ArgumentException(nome, nameof(nomes));
                return $"'{nomeTabela}'";
            }));
        }

        /// <summary>
        /// Fecha a conexão com o banco de dados.
        /// </summary>        
        public void FecharConexao()
        {
            // Closes Helper's connection when a helper exists. Helpers created inside individual
            // methods are not affected.
            if (Helper != null)
                Helper.ConexaoFechar();
        }

        #endregion Métodos
    }
}
