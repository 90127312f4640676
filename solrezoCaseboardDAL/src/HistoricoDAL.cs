/*
 * Writes history copies of entities and links into a separate history database by building each
 * INSERT dynamically. The entity and link builders walk the model's attributes and then the
 * standard attributes, and for every non-null value they append a column name, a marker and a
 * parameter together, so the nth column always matches the nth marker and a parameter of the same
 * name. Markers are written with ':' and rewritten to '@' for the database types that need it.
 * Both insert methods execute through Helper, which only the constructor taking a DBHelper sets,
 * so instances used for inserting must be built that way.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Text;

namespace _solrezo.Caseboard.DAL
{
    public class HistoricoDAL
    {
        /// <summary>
        /// Executes the inserts; assigned only by the constructor that receives a DBHelper.
        /// </summary>
        private DBHelper Helper { get; set; }
        private Conexao ConexaoHistorico { get; set; }
        private string Schema { get; set; }

        /// <summary>
        /// Requires a history connection and stops with a localized message otherwise; Helper is
        /// left unset by this constructor.
        /// </summary>
        public HistoricoDAL(ConexaoCaseboard conexao)
        {
            if (conexao.ConexaoServidorHistorico == null)
                throw new Exception(Lang.Message("Conexao_do_banco_de_historico_nao_pode_ser_nula"));

            ConexaoHistorico = conexao.ConexaoServidorHistorico;
            // Same prefix rule as elsewhere: "HIST" becomes "HIST." and an empty schema adds
            // nothing.
            Schema = !string.IsNullOrEmpty(ConexaoHistorico.Schema) ? ConexaoHistorico.Schema + "." : string.Empty;
        }

        /// <summary>
        /// Reuses the given helper and takes the connection, and with it the schema and database
        /// type, from that helper.
        /// </summary>
        public HistoricoDAL(DBHelper helper)
        {
            Helper = helper;
            ConexaoHistorico = helper.Conexao;
            Schema = !string.IsNullOrEmpty(ConexaoHistorico.Schema) ? ConexaoHistorico.Schema + "." : string.Empty;
        }

        /// <summary>
        /// Builds the statement with MontaScriptSQLInserirHistorico and runs it on Helper; the
        /// catch rethrows the original exception unchanged.
        /// </summary>
        public void InserirRegistroHistoricoEntidade(Entidade entidade)
        {
            try
            {
                string command = string.Empty;
                var parametros = new List<DBHelper.Parametro>();

                (command, parametros) = MontaScriptSQLInserirHistorico(entidade);
                Helper.ExecuteNonQuery(command, parametros);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Column order is id, the model attributes that have values, the standard attributes that
        /// have values, EtiquetaPersonalizada, Icone, ImagemExibicao when present, and
        /// idsbancostemporarios. Example: a model with a text attribute Nome gives columns
        /// "id,Nome,..." and markers ":id,:Nome,...", which CommaDelimitedStringCollection joins
        /// with commas.
        /// </summary>
        private (string, List<DBHelper.Parametro>) MontaScriptSQLInserirHistorico(Entidade entidade)
        {
		    var command = new StringBuilder();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            var colunas = new CommaDelimitedStringCollection();
            var marcadores = new CommaDelimitedStringCollection();
            var jDados = entidade.GetJAtributos();


            colunas.Add("id");
            marcadores.Add(":id");

            parametros.Add(new DBHelper.Parametro("id", entidade.IdBanco));
            

            // One parameter object is reused for every attribute; RetornarComoString is switched
            // on only around a single call and then reset, so the following attributes receive
            // typed values again.
            var parametroGet = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false,
            };
            foreach (AtributoModelo atributo in entidade.EntidadeModelo.Atributos)
            {
                parametroGet.AtributoModelo = atributo;

                object valorAtributo = null;
                switch (atributo.Tipo)
                {
                    // Text, hyperlink and memo values are stored as UTF-8 byte arrays rather than
                    // as strings.
                    case TipoDeDado.Texto:
                    case TipoDeDado.Hiperlink:
                    case TipoDeDado.Memorando:
                        parametroGet.RetornarComoString = true;
                        valorAtributo = System.Text.Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jDados, parametroGet).ToString());
                        parametroGet.RetornarComoString = false;
                        break;
                    default:
                        valorAtributo = AtributoHelper.GetValorAtributo(jDados, parametroGet);
                        break;
                }

                // A null value adds neither a column nor a parameter, so that column is simply
                // absent from the INSERT.
                if (valorAtributo != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                    colunas.Add(atributo.Nome);
                    marcadores.Add(":" + atributo.Nome);
                }
            }

            // Standard entity attributes; here only the Texto type is converted to UTF-8 bytes.
            foreach (var atributo in AtributoHelper.GetAtributosPadraoEntidade(true))
            {
                parametroGet.AtributoModelo = atributo;

                object valorAtributo = null;
                if(atributo.Tipo == TipoDeDado.Texto)
                {
                    parametroGet.RetornarComoString = true;
                    valorAtributo = System.Text.Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jDados, parametroGet).ToString());
                    parametroGet.RetornarComoString = false;
                }
                else
                {
                    valorAtributo = AtributoHelper.GetValorAtributo(jDados, parametroGet);
                }

                if (valorAtributo != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                    colunas.Add(atributo.Nome);
                    marcadores.Add(":" + atributo.Nome);
                }
            }

            // These columns are always included, even when their values are null.
            colunas.Add("EtiquetaPersonalizada");
            marcadores.Add(":EtiquetaPersonalizada");
            parametros.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));

            colunas.Add("Icone");
            marcadores.Add(":Icone");
            parametros.Add(new DBHelper.Parametro("Icone", entidade.Icone));


            // The display image is serialized to JSON text and then stored as UTF-8 bytes.
            if (entidade.ImagemExibicao != null)
            {
                colunas.Add("ImagemExibicao");
                marcadores.Add(":ImagemExibicao");
                parametros.Add(new DBHelper.Parametro("ImagemExibicao", System.Text.Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject(true).ToString())));
            }

            colunas.Add("idsbancostemporarios");
            marcadores.Add(":idsbancostemporarios");
            parametros.Add(new DBHelper.Parametro("idsbancostemporarios", entidade.IdsBancosTemporarios));

            // SQL Server and Postgre receive '@' markers, every other type keeps ':'; only the
            // marker list is rewritten, so the column names are left untouched.
            if ( ConexaoHistorico.Tipo == BancoDeDados.SqlServer || ConexaoHistorico.Tipo == BancoDeDados.Postgre)
            {
                command.AppendFormat(
                    "INSERT INTO {0}{1} ({2}) VALUES ({3})",
                    Schema,
                    entidade.EntidadeModelo.NomeTabelaBanco,
                    colunas.ToString(),
                    marcadores.ToString().Replace(':', '@')
                );
            }
            else
            { 
                command.AppendFormat(
                    "INSERT INTO {0}{1} ({2}) VALUES ({3})",
                    Schema,
                    entidade.EntidadeModelo.NomeTabelaBanco,
                    colunas.ToString(),
                    marcadores.ToString()
                );
            }
            return (command.ToString(), parametros);
        }

        public void ExcluirLigacoesHistorico(string entidadesIDS)
        {
            var dbHelper = new DBHelper(ConexaoHistorico);
            dbHelper.TransacaoIniciar(IsolationLevel.Unspecified);
        }

        public void ExcluirEntidadesHistorico(string entidadesIDS)
        {
            var dbHelper = new DBHelper(ConexaoHistorico);
            dbHelper.TransacaoIniciar(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// Links whose model has no table name are skipped without any error.
        /// </summary>
        public void InserirRegistroHistoricoLigacao(Ligacao ligacao)
        {
            try
            {
                string command = string.Empty;

                if (!string.IsNullOrEmpty(ligacao.LigacaoModelo.NomeTabelaBanco))
                {
                    command = string.Empty;
                    var parametros = new List<DBHelper.Parametro>();

                    (command, parametros) = MontaScriptSQLInserirHistoricoLigacao(ligacao);
                    Helper.ExecuteNonQuery(command, parametros);
                }
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Same column, marker and parameter pairing as for entities, but here text attributes hit
        /// the break and stay null, so they are never inserted, and only hyperlinks are converted
        /// to UTF-8 bytes.
        /// </summary>
        private (string, List<DBHelper.Parametro>)  MontaScriptSQLInserirHistoricoLigacao(Ligacao ligacao)
        {
            var colunas = new CommaDelimitedStringCollection();
            var marcadores = new CommaDelimitedStringCollection();
            var parametros = new List<DBHelper.Parametro>();
            var jDados = ligacao.GetJAtributos();


            colunas.Add("id");
            marcadores.Add(":id");
            parametros.Add(new DBHelper.Parametro("id", ligacao.IdBanco));
            
            var parametroGet = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false,
            };
            foreach (AtributoModelo atributo in ligacao.LigacaoModelo.Atributos)
            {
                parametroGet.AtributoModelo = atributo;

                object valorAtributo = null;
                
                switch (atributo.Tipo)
                {
                    case TipoDeDado.Texto:
                        break;
                    case TipoDeDado.Hiperlink:
                        parametroGet.RetornarComoString = true;
                        valorAtributo = System.Text.Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jDados, parametroGet).ToString());
                        parametroGet.RetornarComoString = false;
                        break;
                    default:
                        valorAtributo = AtributoHelper.GetValorAtributo(jDados, parametroGet);
                        break;
                }

                if (valorAtributo != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                    colunas.Add(atributo.Nome);
                    marcadores.Add(":" + atributo.Nome);
                }
            }

            // Standard link attributes are passed exactly as returned, with no conversion to
            // bytes.
            foreach (var atributo in AtributoHelper.GetAtributosPadraoLigacao(true))
            {
                parametroGet.AtributoModelo = atributo;

                object valorAtributo = AtributoHelper.GetValorAtributo(jDados, parametroGet);

                if (valorAtributo != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributo.Nome, valorAtributo));

                    colunas.Add(atributo.Nome);
                    marcadores.Add(":" + atributo.Nome);
                }
            }

            var script = string.Empty;
            // Oracle and Teradata keep ':' markers; SQL Server, MariaDB and Postgre get '@'. Any
            // other type leaves the script empty, and string.Format calls ToString on the
            // collections to produce the comma-joined lists.
            switch (ConexaoHistorico.Tipo)
            {
                case BancoDeDados.Oracle:
                    script = string.Format("INSERT INTO {0}{1} ({2}) VALUES ({3})", Schema, ligacao.LigacaoModelo.NomeTabelaBanco, colunas, marcadores);
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                case BancoDeDados.Postgre:
                    script = string.Format("INSERT INTO {0}{1} ({2}) VALUES ({3})", Schema, ligacao.LigacaoModelo.NomeTabelaBanco, colunas, marcadores.ToString().Replace(':', '@'));
                    break;
                case BancoDeDados.Teradata:
                    script = string.Format("INSERT INTO {0}{1} ({2}) VALUES ({3})", Schema, ligacao.LigacaoModelo.NomeTabelaBanco, colunas, marcadores);
                    break;
            }

            return (script, parametros);
        }
    }
}
