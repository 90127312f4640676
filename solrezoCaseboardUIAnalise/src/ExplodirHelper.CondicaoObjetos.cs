/*
 * Builds one SQL WHERE-clause fragment for a visual search condition on an entity or link whose
 * data sits in an integrated external base reached through a bind proxy. The main method looks up
 * the proxy column's name, type and table through three helpers that scan the proxy's attribute
 * bindings, picks a quote character from the type, and resolves the alias that qualifies the
 * column. It then converts the user's values with TransformarValorDeCondicao, escapes them with
 * EscaparValor and assembles the operator's SQL text inside the condition's own parentheses. For
 * the list operator the first value is a file path, which GerarCondicaoParaLista reads line by
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Returns text shaped as "(" + alias-qualified column + operator + literal + ")", where
        /// the qualifiers wrap both the alias and the column name, and the parentheses come from
        /// the condition itself so several fragments can be chained by the caller.
        /// </summary>
        private static string GerarCondicaoParaObjetosBasesIntegradas(BindProxyItem bindProxy, PesquisaVisualCondicao condicao, List<BindProxyItem> bindsProxy, Ligacao ligacaoCondicao, string qualificadorAbre, string qualificadorFecha, bool bancoAccess)
        {
            // Stays empty when no branch below finds an alias, so the column is then emitted with
            // an empty qualified prefix.
            string idTabelaJoinSQLCondicao = "";

            string nomeCampoCondicao = condicao.Atributo.Nome;
            string nomeCampoProxyCondicao = RecuperarNomeCampoProxy(nomeCampoCondicao, bindProxy);
            string tipoCampo = RecuperarTipoCampoProxy(nomeCampoCondicao, bindProxy);

            string aspas = "'";
            // Numeric, boolean and guid types are written without quotes. The test is a substring
            // match on the lower-cased type, so "BIGINT" or "Decimal(10,2)" both give an empty
            // quote string.
            if (tipoCampo.ToLower().Contains("integer") || tipoCampo.ToLower().Contains("tinyint") || tipoCampo.ToLower().Contains("smallint") ||
                        tipoCampo.ToLower().Contains("bigint") || tipoCampo.ToLower().Contains("decimal") || tipoCampo.ToLower().Contains("float") ||
                        tipoCampo.ToLower().Contains("single") || tipoCampo.ToLower().Contains("double") || tipoCampo.ToLower().Contains("guid") ||
                        tipoCampo.ToLower().Contains("numeric") || tipoCampo.ToLower().Contains("currency") || tipoCampo.ToLower().Contains("boolean") || tipoCampo.ToLower().Contains("real"))
            {
                aspas = "";
            }
            // This test is case-sensitive and runs after the numeric one, so for Access a type
            // containing "Date" or "Time" switches the delimiter to '#'; for other databases such
            // types keep the single quote.
            if ((tipoCampo.Contains("Date") || tipoCampo.Contains("Time")) && (bancoAccess))
                aspas = "#";

            // A bind with its own proxy table is qualified either by that table or by one of its
            // auxiliary tables.
            if (!string.IsNullOrEmpty(bindProxy.TabelaProxy))
            {
                string nomeTabelaDoCampoNoBinProxy = RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy);
                // When the field belongs to an auxiliary table, the alias is that table's
                // IdTabelaParaSQL. If no auxiliary table matches, FirstOrDefault yields null,
                // which string concatenation renders as empty.
                if (nomeTabelaDoCampoNoBinProxy != bindProxy.TabelaProxy)
                {
                    idTabelaJoinSQLCondicao =
                                                bindProxy.BindTabelasAuxiliares.Where(table => table.NomeTabela == RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy)).
                                                Select(x => x.IdTabelaParaSQL).FirstOrDefault();
                }
                else
                {
                    // Fields of the main proxy table use the first five characters of the bind's
                    // ObjetoID text as the alias.
                    idTabelaJoinSQLCondicao = bindProxy.ObjetoID.ToString().Substring(0, 5);
                }
            }
            else
            {
                // Without a proxy table the bind joins the proxies of its two end entities, found
                // by name in bindsProxy.
                string nomeTabelaDoCampoNoBinProxy = RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy);
                BindProxyItem bindProxyA = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeA).FirstOrDefault();
                BindProxyItem bindProxyB = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeB).FirstOrDefault();
                // With a link given, the alias is the GUID of the end whose proxy table owns the
                // field; if neither end's table matches, the alias stays empty.
                if ((ligacaoCondicao != null))
                {
                    if (nomeTabelaDoCampoNoBinProxy == bindProxyA.TabelaProxy)
                        idTabelaJoinSQLCondicao = ligacaoCondicao.EntidadeA.Guid;
                    else if (nomeTabelaDoCampoNoBinProxy == bindProxyB.TabelaProxy)
                        idTabelaJoinSQLCondicao = ligacaoCondicao.EntidadeB.Guid;
                }
            }


            string valorCondicao = "";
            string valor2Condicao = "";
            AtributoModelo atributoModeloCondicao = null;
            // The attribute model is taken from the entity or link model first and then from the
            // default attribute list. If neither has it, both values stay empty and the user's
            // values are not used.
            if (condicao.Objeto is Entidade)
            {
                atributoModeloCondicao = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModeloCondicao == null)
                    atributoModeloCondicao = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModeloCondicao = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModeloCondicao == null)
                    atributoModeloCondicao = AtributoHelper.GetAtributosPadraoLigacao().FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }

            // Conversion is called with BancoTemporario false, so dates pass through as typed and
            // yes/no words become "True" or "False".
            if (atributoModeloCondicao != null)
            {
                valorCondicao = TransformarValorDeCondicao(atributoModeloCondicao, condicao.Valor1, false);
                valor2Condicao = TransformarValorDeCondicao(atributoModeloCondicao, condicao.Valor2, false);
            }

            OperadorPesquisa operador = EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador);
            // For the list operator the first value is a file path, not a literal, so only the
            // file's lines are escaped, inside GerarCondicaoParaLista.
            if (operador != OperadorPesquisa.EstaNaLista)
                valorCondicao = EscaparValor(valorCondicao, aspas);
            // The second value is escaped for every operator, though only BETWEEN puts it in the
            // SQL; an empty value is returned untouched.
            valor2Condicao = EscaparValor(valor2Condicao, aspas);

            // Example for IgualA with qualifiers "[" and "]", alias "abcde", column Nome and value
            // O'Brien under a text type: "[abcde].[Nome] = 'O''Brien'" wrapped in the condition's
            // parentheses.
            switch (operador)
            {
                // LIKE patterns put the wildcard '%' inside the quotes; begins-with appends it,
                // ends-with prepends it and contains does both.
                case OperadorPesquisa.ComecaCom: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " LIKE " + aspas + valorCondicao + "%" + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.Contem: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " LIKE " + aspas + "%" + valorCondicao + "%" + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.DiferenteDe: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " <> " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.Entre: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " BETWEEN " + aspas + valorCondicao + aspas + " AND " + aspas + valor2Condicao + aspas + $"{condicao.FechaParenteses}";
                // The IN list is built from the lines of the file whose path is in the first
                // value.
                case OperadorPesquisa.EstaNaLista: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " IN (" + GerarCondicaoParaLista(valorCondicao, aspas) + $"){condicao.FechaParenteses}";
                // The null tests ignore both values and the quote character.
                case OperadorPesquisa.EstaVazio: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " IS NULL" + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.IgualA: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " = " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.MaiorQue: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " > " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.MenorQue: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " < " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.MaiorOuIgualA: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " >= " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";

                case OperadorPesquisa.MenorOuIgualA: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " <= " + aspas + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.NaoComecaCom: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " NOT LIKE " + aspas + valorCondicao + "%" + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.NaoContem: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " NOT LIKE " + aspas + "%" + valorCondicao + "%" + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.NaoEstaVazio: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " IS NOT NULL" + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.NaoTerminaCom: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " NOT LIKE " + aspas + "%" + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                case OperadorPesquisa.TerminaCom: return $"{condicao.AbreParenteses}" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + " LIKE " + aspas + "%" + valorCondicao + aspas + $"{condicao.FechaParenteses}";
                // Any operator not listed above falls back to a similarity(column, value) call
                // compared against 0.5.
                default: return $"{condicao.AbreParenteses} similarity(" + qualificadorAbre + idTabelaJoinSQLCondicao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxyCondicao + qualificadorFecha + ", " + aspas + valorCondicao + aspas + ") > 0.5 " + $"{condicao.FechaParenteses}";
            }
        }

        /// <summary>
        /// Prepara o valor para o literal SQL: duplica as aspas simples, remove o delimitador # das datas
        /// e, quando o valor vai sem aspas, exige um número, booleano ou guid
        /// </summary>
        private static string EscaparValor(string valor, string aspas)
        {
            // Null and empty values come back as they are, so an empty condition still yields ''
            // or an empty literal.
            if (string.IsNullOrEmpty(valor))
                return valor;

            // Doubling single quotes keeps a value like O'Brien from ending the literal early.
            if (aspas == "'")
                return valor.Replace("'", "''");

            // Removing every '#' keeps the value from closing the Access date delimiter.
            if (aspas == "#")
                return valor.Replace("#", "");

            // Unquoted values must parse as a number in the invariant or current culture, as a
            // boolean or as a guid. For example "12.5" passes; "12,5" passes only where the
            // current culture uses a decimal comma.
            if (double.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ||
                double.TryParse(valor, NumberStyles.Float, CultureInfo.CurrentCulture, out _) ||
                bool.TryParse(valor, out _) ||
                Guid.TryParse(valor, out _))
                return valor;

            // Any other unquoted text, such as "abc" for an integer column, stops the build with a
            // FormatException.
            throw new FormatException();
        }

        /// <summary>
        /// Transforma o valor da condição do filtro tomando-se por base o tipo do atributo da entidade ou ligação
        /// </summary>
        /// <param name="atributoModelo">Atributo da entidade ou ligação</param>
        /// <param name="condicaoValor">Valor da condição</param>
        /// <returns>Valor da condição devidamente transformado</returns>
        private static string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario)
        {
            // Only date/time and yes/no types are rewritten; other types return the value
            // unchanged.
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.Data:
                case TipoDeDado.DataHora:
                case TipoDeDado.Hora:

                    // With BancoTemporario set, a parseable date becomes its tick count, and an
                    // unparseable one raises an error with a localized message. Without it, dates
                    // fall through unchanged.
                    if (BancoTemporario && !string.IsNullOrEmpty(condicaoValor))
                    {
                        DateTime dataRetornada = new DateTime();

                        if (DateTime.TryParse(condicaoValor, out dataRetornada))
                        {
                            return dataRetornada.Ticks.ToString();
                        }
                        else
                            throw new Exception(Lang.Message("Erro_ao_converter_data_hora"));
                    }
                    break;

                case TipoDeDado.SimNao:

                    // Yes/no words in Portuguese and English, plus 1/0 and single letters, are
                    // accepted in any case. Any other text is returned unchanged. ToUpper uses the
                    // current culture, so "não" becomes "NÃO". A null value is returned unchanged.
                    switch (condicaoValor?.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            return (BancoTemporario) ? "1" : "True";
                        
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            return (BancoTemporario) ? "0" : "False";
                    }
                    // Yes/no text that matches none of the listed words falls through here and is
                    // returned as typed.
                    break;                
            }

            return condicaoValor;
        }

        /// <summary>
        /// Recupera o campo atualmente vinculado na BindProxy para o nome do campo da entidade ou ligação
        /// </summary>
        /// <param name="nomeCampoCondicao">Nome do campo da entidade ou ligação</param>
        /// <param name="bindProxy">BindProxy da entidade ou ligação</param>
        private static string RecuperarNomeCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            // The first binding whose Caseboard attribute name matches gives the proxy column
            // name; an unbound attribute yields null.
            BindProxyFields atr =
                bindProxy.BindAtributos
                .Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao)
                .FirstOrDefault();

            if (atr != null)
                return atr.CampoProxy.NomeCampoProxy;
            else
                return null;
        }


        /// <summary>
        /// Same lookup as RecuperarNomeCampoProxy, returning the proxy column's type text, or null
        /// when unbound.
        /// </summary>
        private static string RecuperarTipoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields atr =
                bindProxy.BindAtributos
                .Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao)
                .FirstOrDefault();

            if (atr != null)
                return atr.CampoProxy.TipoCampoProxy;
            else
                return null;
        }

        /// <summary>
        /// Same lookup, returning the proxy table that holds the column, or null when unbound; the
        /// alias choice compares this against the bind's tables.
        /// </summary>
        private static string RecuperarNomeTabelaDoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields atr =
                bindProxy.BindAtributos
                .Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao)
                .FirstOrDefault();

            if (atr != null)
                return atr.CampoProxy.NomeTabelaProxy;
            else
                return null;
        }

        /// <summary>
        /// Reads the file line by line and returns each line escaped and quoted, separated by ", ".
        /// For lines A and B'C with a single quote this gives 'A', 'B''C'. An empty file gives an
        /// empty string.
        /// </summary>
        private static string GerarCondicaoParaLista(string caminhoArquivo, string aspas)
        {
            string condicao = "";
            // The file is read as ISO-8859-1, so accented characters must be stored in that
            // encoding to match.
            using (StreamReader sr = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
            {
                string linha;
                int i = 0;
                while ((linha = sr.ReadLine()) != null)
                {
                    // The counter only decides whether a separator goes before the entry, so the
                    // first item has none.
                    if (i > 0) condicao += ", ";
                    // With unquoted numeric types each line must itself parse as a number, bool or
                    // guid, or EscaparValor throws.
                    condicao += aspas + EscaparValor(linha, aspas) + aspas;
                    i++;
                }
            }

            return condicao;
        }
    }
}
