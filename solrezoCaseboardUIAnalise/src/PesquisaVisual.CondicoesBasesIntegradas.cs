/*
 * Builds SQL text for searching integrated external databases from the visual search: join clauses
 * that attach auxiliary tables to a main table, and one WHERE fragment per search condition. A
 * condition is built by mapping a board attribute name through a BindProxyItem's BindAtributos to
 * a proxy column name, column type and source table. It then picks the table alias that qualifies
 * the column, the literal delimiter and the escaping. Identifier qualifiers are passed in by the
 * caller, so the same code emits bracketed or quoted names. Access gets extra parentheses around
 * joins and '#' around date literals, and both join builders return the running count of joins
 * through an out parameter.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Spreadsheet;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Intrinsics.Arm;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using DataTable = System.Data.DataTable;
using File = System.IO.File;
using Path = System.IO.Path;
using static System.Net.Mime.MediaTypeNames;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Prefixes the table name with whatever GetSchema returns for the configured connection;
        /// no separator is added here, so any dot between schema and table has to come from
        /// GetSchema's result.
        /// </summary>
        private string GetNomeTabelaComSchema(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, string nomeTabela)
        {
            return configuracaoBaseIntegrada.Conexao.GetSchema() + nomeTabela;
        }
        /// <summary>
        /// Emits one JOIN per entry in BindTabelasAuxiliares, each ON clause ANDing every key pair.
        /// novaContagemParentesesAccess starts at the incoming count and grows by one per table on
        /// every database type, while the extra closing parenthesis is written only for Access; no
        /// opening parentheses are written here. Example with qualifiers [ ], main alias p, and one
        /// LEFT JOIN on table T aliased a1 with keys X=Y: ' LEFT JOIN &lt;schema&gt;T [a1] ON
        /// ([p].[X] = [a1].[Y]) ', followed by ') ' on Access.
        /// </summary>
        private string GerarJoinsTabelaAuxilar(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, BindProxyItem bindItem, string idSQLTabelaPrincipal, string qualificadorAbre, string qualificadorFecha, int contagemParentesesAccess, out int novaContagemParentesesAccess)
        {
            novaContagemParentesesAccess = contagemParentesesAccess;
            // Starts with a space so the result can be appended directly after the preceding SQL;
            // with no auxiliary tables the method returns just this space.
            string retorno = " ";

            foreach (BindProxyTabelaAuxiliar tabelaAuxiliar in bindItem.BindTabelasAuxiliares)
            {
                retorno += " " + tabelaAuxiliar.TipoJoin + " " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaAuxiliar.NomeTabela) + " " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + " ON (";
                novaContagemParentesesAccess = novaContagemParentesesAccess + 1;
                int contagem = 0;
                foreach (BindProxyRelacaoTabelaAuxiliar chaveConexao in tabelaAuxiliar.ChavesConexao)
                {
                    // contagem only decides whether AND is needed; an empty key list yields ON ()
                    // with nothing inside.
                    if (contagem > 0)
                    {
                        retorno += " AND ";
                    }

                    // A key may name its own left-hand alias, which lets an auxiliary table join
                    // to another auxiliary table instead of the main one; a null or empty
                    // IdTabelaPrincipal falls back to the main table alias.
                    string tabelaPrincipal = !string.IsNullOrEmpty(chaveConexao.IdTabelaPrincipal) ? chaveConexao.IdTabelaPrincipal : idSQLTabelaPrincipal ;
                    retorno += qualificadorAbre + tabelaPrincipal + qualificadorFecha + "." + qualificadorAbre + chaveConexao.NomeCampoTabelaPrincipal + qualificadorFecha + " = " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + chaveConexao.NomeCampoTabelaLigada + qualificadorFecha;

                    contagem++;
                }
                retorno += ") ";

                // Access SQL requires chained joins to be nested in parentheses, so on Access each
                // join closes one extra level here.
                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Access)
                {
                    retorno += ") ";
                }
            }

            return retorno;
        }

        /// <summary>
        /// Produces the same text and counting as GerarJoinsTabelaAuxilar, but over
        /// BindTabelasAuxiliaresVirtuais; passing the first call's out count in as
        /// contagemParentesesAccess continues the total across both lists.
        /// </summary>
        private string GerarJoinsTabelaAuxilarVirtual(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, BindProxyItem bindItem, string idSQLTabelaPrincipal, string qualificadorAbre, string qualificadorFecha, int contagemParentesesAccess, out int novaContagemParentesesAccess)
        {
            novaContagemParentesesAccess = contagemParentesesAccess;
            string retorno = " ";

            foreach (BindProxyTabelaAuxiliar tabelaAuxiliar in bindItem.BindTabelasAuxiliaresVirtuais)
            {
                retorno += " " + tabelaAuxiliar.TipoJoin + " " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaAuxiliar.NomeTabela) + " " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + " ON (";
                novaContagemParentesesAccess = novaContagemParentesesAccess + 1;
                int contagem = 0;
                foreach (BindProxyRelacaoTabelaAuxiliar chaveConexao in tabelaAuxiliar.ChavesConexao)
                {
                    if (contagem > 0)
                    {
                        retorno += " AND ";
                    }

                    string tabelaPrincipal = !string.IsNullOrEmpty(chaveConexao.IdTabelaPrincipal) ? chaveConexao.IdTabelaPrincipal : idSQLTabelaPrincipal;
                    retorno += qualificadorAbre + tabelaPrincipal + qualificadorFecha + "." + qualificadorAbre + chaveConexao.NomeCampoTabelaPrincipal + qualificadorFecha + " = " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + chaveConexao.NomeCampoTabelaLigada + qualificadorFecha;

                    contagem++;
                }
                retorno += ") ";

                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Access)
                {
                    retorno += ") ";
                }
            }

            return retorno;
        }
        /// <summary>
        /// Returns the attribute's name only if the entity or link model defines an attribute with
        /// that name. It returns null when the model has no such attribute, and an empty string
        /// when Objeto is neither an Entidade nor a Ligacao.
        /// </summary>
        public string RecuperarNomeCampo(PesquisaVisualCondicao condicao)
        {
            if (condicao.Objeto is Entidade)
            {
                return (condicao.Objeto as Entidade).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }

            if (condicao.Objeto is Ligacao)
            {
                return (condicao.Objeto as Ligacao).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }

            return "";
        }

        /// <summary>
        /// Each of the three lookups below searches BindAtributos on its own for the first binding
        /// whose board attribute name matches, returning null when nothing is bound; each returns a
        /// different property of the same CampoProxy.
        /// </summary>
        public string RecuperarNomeCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields bindProxyField = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (bindProxyField != null)
            {
                return bindProxyField.CampoProxy.NomeCampoProxy;
            }
            return null;
        }
        public string RecuperarTipoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields bindProxyField = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (bindProxyField != null)
            {
                return bindProxyField.CampoProxy.TipoCampoProxy;
            }
            return null;
        }
        public string RecuperarNomeTabelaDoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields bindProxyField = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (bindProxyField != null)
            {
                return bindProxyField.CampoProxy.NomeTabelaProxy;
            }
            return null;
        }

        /// <summary>
        /// Turns one search condition into a WHERE fragment of the form
        /// &lt;AbreParenteses&gt;alias.column OP value&lt;FechaParenteses&gt;. The condition's
        /// attribute must be bound in bindProxy: a missing binding leaves tipoCampoProxy null, and
        /// the type check below then throws. bindsProxy is only consulted for links, to find the
        /// bindings of the two entities the link connects.
        /// </summary>
        private string GerarCondicaoParaObjetosBasesIntegradas(BindProxyItem bindProxy, PesquisaVisualCondicao condicao, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess)
        {
            string retorno = "";
            string nomeCampoCondicao = condicao.Atributo.Nome;

            string nomeCampoProxy = RecuperarNomeCampoProxy(nomeCampoCondicao, bindProxy);
            string tipoCampoProxy = RecuperarTipoCampoProxy(nomeCampoCondicao, bindProxy); 

            // Default delimiter for text values; it is cleared below for numeric-like types and
            // replaced by # for Access dates.
            string aspas = "'";
            // Matching is by substring on the lowercased type name, so 'bigint', 'INTEGER' or
            // 'numeric(10,2)' all count as unquoted; guid and boolean values are also written
            // without quotes.
            if (tipoCampoProxy.ToLower().Contains("integer") ||
                tipoCampoProxy.ToLower().Contains("tinyint") ||
                tipoCampoProxy.ToLower().Contains("smallint") ||
                tipoCampoProxy.ToLower().Contains("bigint") ||
                tipoCampoProxy.ToLower().Contains("decimal") ||
                tipoCampoProxy.ToLower().Contains("float") ||
                tipoCampoProxy.ToLower().Contains("single") ||
                tipoCampoProxy.ToLower().Contains("double") ||
                tipoCampoProxy.ToLower().Contains("guid") ||
                tipoCampoProxy.ToLower().Contains("numeric") ||
                tipoCampoProxy.ToLower().Contains("currency") ||
                tipoCampoProxy.ToLower().Contains("boolean") ||
                tipoCampoProxy.ToLower().Contains("real") )
            {
                aspas = "";
            }

            OperadorPesquisa operador = EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador);
            // LIKE patterns need a quoted string, so the six pattern operators are rejected with a
            // localized message when the column is unquoted.
            if (aspas == "")
            {
                if (operador == OperadorPesquisa.ComecaCom ||
                    operador == OperadorPesquisa.Contem ||
                    operador == OperadorPesquisa.NaoComecaCom ||
                    operador == OperadorPesquisa.NaoContem ||
                    operador == OperadorPesquisa.TerminaCom ||
                    operador == OperadorPesquisa.NaoTerminaCom)
                {
                    //Cannot use % in conditions comparing to numeric field
                    throw new Exception(_solrezo.Languages.Lang.Message("Atributo_do_tipo_p0_nao_aceita_operador_p1", tipoCampoProxy, condicao.Operador));
                }
            }

            // This check is case-sensitive, unlike the numeric one, so only type names containing
            // 'Date' or 'Time' with that casing switch to Access's #...# date literals; other
            // databases keep the quotes.
            if ((tipoCampoProxy.Contains("Date") || tipoCampoProxy.Contains("Time")) & bancoAccess)
            {
                aspas = "#";
            }

            // *************************************** valores dos campos que ser[ao usados nas pesquisas
            string id = "";
            // Picks the alias that qualifies the column. When the bind has its own main table, a
            // column from that table is qualified with the condition's ObjetoGuid. A column from
            // an auxiliary table uses that table's IdTabelaParaSQL, or null if no auxiliary table
            // has that name.
            if (!String.IsNullOrEmpty(bindProxy.TabelaProxy))
            {
                string nomeTabelaProxyDoCampoCondicao = RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy);
                if (nomeTabelaProxyDoCampoCondicao != bindProxy.TabelaProxy)
                {
                    id = bindProxy.BindTabelasAuxiliares.Where(table => table.NomeTabela == RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy)).Select(x => x.IdTabelaParaSQL).FirstOrDefault();
                }
                else 
                {
                    id = condicao.ObjetoGuid;
                }
            }
            else
            {

                // Without a main table the bind describes a link: the alias is the Guid of entity
                // A or B of the link drawn on the board, chosen by which entity's bound table
                // holds the column. A is tested first, so when both entities use the same table A
                // wins; if the link is not on the board or neither table matches, id stays empty.
                string nomeTabelaProxyDoCampoCondicao = RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy);

                BindProxyItem bindProxyObjetoA = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeA).FirstOrDefault();
                BindProxyItem bindProxyObjetoB = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeB).FirstOrDefault();

                // Quem vai definir se vai ser A ou B é a condição e o NomeProxy dos objetos que fazem um Bind. Podendo estar repetidos.
                LigacaoVisual ligacaoVisual = this.Board.GetLigacoesVisuais().FirstOrDefault(lig => lig.Ligacao.Guid == condicao.ObjetoGuid);
                if (ligacaoVisual != null)
                {
                    if (nomeTabelaProxyDoCampoCondicao == bindProxyObjetoA.TabelaProxy)
                    {
                        id = ligacaoVisual.Ligacao.EntidadeA.Guid;
                    } else if (nomeTabelaProxyDoCampoCondicao == bindProxyObjetoB.TabelaProxy)
                    {
                        id = ligacaoVisual.Ligacao.EntidadeB.Guid;
                    }
                }
            }

            string condicaoA = "";
            string condicaoB = "";

            // The value conversion needs the attribute's model definition, which is looked up on
            // the object's model first and then among the default attributes for entities or
            // links; if neither has it, both values stay empty strings.
            AtributoModelo atributoModeloPesquisa = null;
            if (condicao.Objeto is Entidade)
            {
                atributoModeloPesquisa = (condicao.Objeto as Entidade).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if(atributoModeloPesquisa == null) atributoModeloPesquisa = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModeloPesquisa = (condicao.Objeto as Ligacao).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModeloPesquisa == null) atributoModeloPesquisa = AtributoHelper.GetAtributosPadraoLigacao().FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);

            }

            if (atributoModeloPesquisa != null) 
            {
                condicaoA = TransformarValorDeCondicao(atributoModeloPesquisa, condicao.Valor1, false);
                condicaoB = TransformarValorDeCondicao(atributoModeloPesquisa, condicao.Valor2, false);
            }

            // For EstaNaLista, Valor1 is a path to a file of values, so the unescaped, unvalidated
            // text is kept for GerarCondicaoParaLista.
            string caminhoLista = condicaoA;
            // Quoted values are escaped by doubling single quotes, so O'Neil becomes O''Neil.
            // Unquoted or #-delimited values go through ValidarValorLiteral instead, except for
            // operators that take no literal; Valor2 only matters for Entre.
            if (aspas == "'")
            {
                condicaoA = condicaoA?.Replace("'", "''");
                condicaoB = condicaoB?.Replace("'", "''");
            }
            else if (operador != OperadorPesquisa.EstaNaLista && operador != OperadorPesquisa.EstaVazio && operador != OperadorPesquisa.NaoEstaVazio)
            {
                condicaoA = PesquisarBasesIntegradasHelper.ValidarValorLiteral(condicaoA, aspas);
                if (operador == OperadorPesquisa.Entre) condicaoB = PesquisarBasesIntegradasHelper.ValidarValorLiteral(condicaoB, aspas);
            }

            // Each case repeats the same qualified column prefix. Example with qualifiers [ ], id
            // g1, column NOME, a quoted type and Contem on ab: [g1].[NOME] LIKE '%ab%'. For Entre
            // with 1 and 5 on an integer column the result is [g1].[NOME] BETWEEN 1 AND 5.
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + condicaoA + "%" + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.Contem:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + "%" + condicaoA + "%" + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.DiferenteDe:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " <> " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.Entre:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " BETWEEN " + aspas + condicaoA + aspas + " AND " + aspas + condicaoB + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.EstaNaLista:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IN (" + GerarCondicaoParaLista(caminhoLista, aspas) + ")" + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.EstaVazio:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IS NULL" + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.IgualA:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " = " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.MaiorQue:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " > " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.MenorQue:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " < " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " >= " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " <= " + aspas + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.NaoComecaCom:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + condicaoA + "%" + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.NaoContem:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + "%" + condicaoA + "%" + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.NaoEstaVazio:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IS NOT NULL" + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.NaoTerminaCom:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + "%" + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                case OperadorPesquisa.TerminaCom:
                    retorno = condicao.AbreParenteses + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + "%" + condicaoA + aspas + condicao.FechaParenteses;
                    break;
                // Any operator not listed falls back to a fuzzy match through a SQL function named
                // similarity with a fixed 0.5 threshold, which works only on databases that
                // provide that function.
                default:
                    retorno = condicao.AbreParenteses + " similarity(" + qualificadorAbre + id + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ", " + aspas + condicaoA + aspas + ") > 0.5 " + condicao.FechaParenteses;
                    break;
            }

            return retorno;
        }


        /// <summary>
        /// Reads the list file as ISO-8859-1, one value per line, and joins the values with commas,
        /// each wrapped in the delimiter: lines a and b'c with ' give 'a', 'b''c'. Blank lines
        /// become empty items, and an empty file returns an empty string, which leaves IN () in the
        /// caller. A missing file throws from FileStream.
        /// </summary>
        private string GerarCondicaoParaLista(string caminhoArquivo, string aspas)
        {
            string condicao = "";
            using (var file = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
            {
                string linha;
                int contador = 0;
                while ((linha = file.ReadLine()) != null)
                {
                    if (contador > 0) condicao += ", ";
                    condicao += aspas + (aspas == "'" ? linha.Replace("'", "''") : PesquisarBasesIntegradasHelper.ValidarValorLiteral(linha, aspas)) + aspas;
                    contador++;
                }
            }
            return condicao;
        }
    }
}
