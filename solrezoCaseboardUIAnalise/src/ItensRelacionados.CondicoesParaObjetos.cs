/*
 * Builds one SQL WHERE-clause fragment for a visual search condition against an object bound to
 * integrated external tables. GerarCondicaoParaObjetosBasesIntegradas gets the proxy column name,
 * type and table through the three Recuperar helpers, picks a literal delimiter from the column
 * type, and finds the table alias. It then normalises the condition values with
 * TransformarValorDeCondicao, escapes them with EscaparValorSql and assembles the
 * operator-specific text. For the list operator the first value is read as a file path, and
 * GerarCondicaoParaLista turns each line of that file into one escaped IN item. Every fragment is
 * wrapped in the condition's own opening and closing parenthesis strings.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// Returns "&lt;parens&gt;&lt;qual&gt;tabelaID&lt;qual&gt;.&lt;qual&gt;campo&lt;qual&gt;
        /// OPERATOR literal&lt;parens&gt;". For example, with qualifiers "[" and "]", tabelaID
        /// "ab12c", campo "Nome", delimiter "'" and IgualA with value "O'Neil", it yields
        /// "[ab12c].[Nome] = 'O''Neil'" between the condition's parentheses. bancoAccess only
        /// changes the delimiter for date and time columns.
        /// </summary>
        private static string GerarCondicaoParaObjetosBasesIntegradas(BindProxyItem bindProxy, PesquisaVisualCondicao condicao, List<BindProxyItem> bindsProxy, Ligacao ligacaoCondicao, string qualificadorAbre, string qualificadorFecha, bool bancoAccess)
        {
            string tabelaID = "";

            string nomeCampoCondicao = condicao.Atributo.Nome;

            string campo = RecuperarNomeCampoProxy(nomeCampoCondicao, bindProxy);
            // Both lookups take the first BindAtributos entry whose NomeAtributoCaseboard equals
            // the condition attribute name, and return null when no entry matches.
            string tipoCampo = RecuperarTipoCampoProxy(nomeCampoCondicao, bindProxy);            

            // Delimiter placed around each literal: a single quote by default, nothing for
            // numeric, boolean, guid and counter types, and '#' for date or time columns on
            // Access.
            string aspas = @"'";
            // Matching is by substring of the lowercased type name, so "bigint" and
            // "Decimal(18,2)" both select no delimiter.
            if (tipoCampo.ToLower().Contains("integer") || tipoCampo.ToLower().Contains("tinyint") || tipoCampo.ToLower().Contains("smallint") || tipoCampo.ToLower().Contains("bigint") || tipoCampo.ToLower().Contains("decimal") || tipoCampo.ToLower().Contains("float") || tipoCampo.ToLower().Contains("single") || tipoCampo.ToLower().Contains("double") || tipoCampo.ToLower().Contains("guid") || tipoCampo.ToLower().Contains("numeric") || tipoCampo.ToLower().Contains("currency") || tipoCampo.ToLower().Contains("boolean") || tipoCampo.ToLower().Contains("real") || tipoCampo.ToLower().Contains("counter"))
            {
                aspas = "";
            }
            // This test is case-sensitive and runs after the numeric one, so on Access it
            // overrides the earlier choice whenever the type name contains "Date" or "Time".
            if ((tipoCampo.Contains("Date") || tipoCampo.Contains("Time")) & bancoAccess)
            {
                aspas = @"#";
            }

            //Buscar o ID da tabela do Objeto do Sistema
            
            if (!string.IsNullOrEmpty(bindProxy.TabelaProxy))
            {
                // When the field lives in an auxiliary table rather than the object's main proxy
                // table, the alias is IdTabelaParaSQL from the matching BindTabelasAuxiliares
                // entry, or null if no entry matches.
                if (RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy) != bindProxy.TabelaProxy)
                {
                    tabelaID = bindProxy.BindTabelasAuxiliares.Where(table => table.NomeTabela == RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy)).Select(x => x.IdTabelaParaSQL).FirstOrDefault();
                }
                else
                {
                    // Fields of the main table use the first five characters of ObjetoID's string
                    // form as the alias.
                    tabelaID = bindProxy.ObjetoID.ToString().Substring(0, 5);
                }
            }
            else
            {
                //Verificar se sua entidadeA ou B tem o nomeProxy da Tabela
                string nomeTabelaProxy = RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy);
                // Without its own proxy table, the field's table is compared with the proxy tables
                // of the bound items named as entity A and entity B, and the alias is that
                // entity's Guid taken from ligacaoCondicao. If ligacaoCondicao is null or neither
                // table matches, tabelaID stays empty.
                BindProxyItem bindProxyItemBindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeA).FirstOrDefault();
                BindProxyItem bindProxyItemBindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == bindProxy.NomeEntidadeB).FirstOrDefault();

                if (ligacaoCondicao != null)
                {
                    if (nomeTabelaProxy == bindProxyItemBindEntidadeA.TabelaProxy)
                    {
                        tabelaID = ligacaoCondicao.EntidadeA.Guid;
                    }
                    else if (nomeTabelaProxy == bindProxyItemBindEntidadeB.TabelaProxy)
                    {
                        tabelaID = ligacaoCondicao.EntidadeB.Guid;
                    } 
                }
            }

            string valor1 = "";
            string valor2 = "";

            // The attribute model decides how the raw values are normalised. It is searched first
            // among the object's model attributes and then among the default attributes for
            // entities or links.
            AtributoModelo atributoModelo = null;

            if (condicao.Objeto is Entidade)
            {
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if(atributoModelo == null)
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(true,false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo == null)
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                }
            }

            // Without a model, valor1 and valor2 stay empty rather than taking the condition's raw
            // values.
            if(atributoModelo !=null)
            {
                valor1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1, false);
                valor2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2, false);
            }

            // Kept before escaping because, for EstaNaLista, valor1 is a file path that must be
            // opened exactly as given.
            string caminhoLista = valor1;
            valor1 = EscaparValorSql(valor1, aspas);
            valor2 = EscaparValorSql(valor2, aspas);

            // Any operator not listed falls to the default branch, which emits a similarity(...) >
            // 0.5 comparison.
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    // "ComecaCom" matches a prefix only (value then %), while "Contem" below matches
                    // anywhere (% on both sides).
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha+"."+qualificadorAbre + campo + qualificadorFecha + " LIKE " + aspas + valor1 + "%" + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.Contem:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " LIKE " + aspas + "%" + valor1 + "%" + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.DiferenteDe:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " <> " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.Entre:
                    // Only Entre uses valor2.
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " BETWEEN " + aspas + valor1 + aspas + " AND " + aspas + valor2 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.EstaNaLista:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " IN (" + GerarCondicaoParaLista(caminhoLista, aspas) + ")" + condicao.FechaParenteses;

                case OperadorPesquisa.EstaVazio:
                    // EstaVazio and NaoEstaVazio ignore the values and the delimiter.
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " IS NULL" + condicao.FechaParenteses;

                case OperadorPesquisa.IgualA:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " = " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.MaiorQue:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " > " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.MenorQue:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " < " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.MaiorOuIgualA:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " >= " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.MenorOuIgualA:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " <= " + aspas + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.NaoComecaCom:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " NOT LIKE " + aspas + valor1 + "%" + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.NaoContem:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " NOT LIKE " + aspas + "%" + valor1 + "%" + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.NaoEstaVazio:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " IS NOT NULL" + condicao.FechaParenteses;

                case OperadorPesquisa.NaoTerminaCom:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " NOT LIKE " + aspas + "%" + valor1 + aspas + condicao.FechaParenteses;

                case OperadorPesquisa.TerminaCom:
                    return condicao.AbreParenteses + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + " LIKE " + aspas + "%" + valor1 + aspas + condicao.FechaParenteses;

                default:
                    return condicao.AbreParenteses + " similarity(" + qualificadorAbre + tabelaID + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + ", " + aspas + valor1 + aspas + ") > 0.5 " + condicao.FechaParenteses;
            }
        }

        /// <summary>
        /// Doubles every single quote, so "D'Ávila" becomes "D''Ávila"; null is returned as null.
        /// </summary>
        private static string EscaparValorSql(string valor)
        {
            if (valor == null)
                return null;
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Empty and null values return unchanged. With "#", every '#' is removed before the quotes
        /// are doubled, so the value cannot close the date literal early. With no delimiter, a
        /// value that is not a boolean, an invariant-culture number or a Guid gets its own single
        /// quotes: on an integer column "abc" becomes "'abc'" while "42" stays 42.
        /// </summary>
        private static string EscaparValorSql(string valor, string aspas)
        {
            if (string.IsNullOrEmpty(valor))
                return valor;
            if (aspas == "#")
                return EscaparValorSql(valor.Replace("#", ""));
            if (aspas == "" && !EhLiteralSemAspas(valor))
                return "'" + EscaparValorSql(valor) + "'";
            return EscaparValorSql(valor);
        }

        private static bool EhLiteralSemAspas(string valor)
        {
            // Numbers parse with the invariant culture, so "3.5" counts as a bare literal but
            // "3,5" does not; NumberStyles.Float already accepts surrounding white space, while
            // booleans and Guids are trimmed explicitly.
            return bool.TryParse(valor.Trim(), out _)
                || double.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                || Guid.TryParse(valor.Trim(), out _);
        }

        /// <summary>
        /// BancoTemporario selects tick counts and 1/0, while false, the only value passed in this
        /// file, leaves dates as typed and turns yes/no words into "True" or "False".
        /// </summary>
        private static string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario)
        {
            TipoDeDado tipo = atributoModelo.Tipo; 

            switch (tipo)
            {
                case TipoDeDado.DataHora:
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                    // Dates are converted only for the temporary database, to DateTime.Ticks as a
                    // decimal string after parsing with the current culture; an unparseable
                    // non-empty value throws a localised error.
                    if (BancoTemporario && !string.IsNullOrEmpty(condicaoValor))
                    {
                        DateTime date = new DateTime();
                        if(DateTime.TryParse(condicaoValor, out date))
                        {
                            return date.Ticks.ToString();
                        }
                        throw new Exception(Lang.Message("Erro_ao_converter_data_hora"));
                    }                    
                    break;
                case TipoDeDado.SimNao:

                    // A null value and unrecognised words fall through and are returned
                    // unchanged.
                    switch (condicaoValor?.ToUpper())
                    {
                        // Matching uses the uppercased value, so "sim", "Yes" and "v" all count as
                        // true.
                        case "SIM":
                        case "YES":
                        case "TRUE":

                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            if (BancoTemporario)
                                return "1";
                            else
                                return "True";

                        // Portuguese and English negatives, with or without the accent, and "0" or
                        // "F" count as false.
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":

                        case "0":
                        case "F":
                            if (BancoTemporario)
                                return "0";
                            else
                                return "False";
                    }
                    break;
            }

            return condicaoValor;
        }

        /// <summary>
        /// Each Recuperar helper finds the first bound attribute whose Caseboard name matches and
        /// returns one property of its proxy field, or null when none matches.
        /// </summary>
        private static string RecuperarNomeCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields campoProxy = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (campoProxy != null)
                return campoProxy.CampoProxy.NomeCampoProxy;
            else
                return null;
        }
        private static string RecuperarTipoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields campoProxy = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (campoProxy != null)
                return campoProxy.CampoProxy.TipoCampoProxy;
            else
                return null;
        }
        private static string RecuperarNomeTabelaDoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            BindProxyFields campoProxy = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (campoProxy != null)
                return campoProxy.CampoProxy.NomeTabelaProxy;
            else
                return null;
        }
        /// <summary>
        /// Reads the file as ISO-8859-1 and joins one delimited, escaped item per line. Lines "a"
        /// and "b'c" with delimiter "'" give "'a', 'b''c'". An empty file gives an empty string, so
        /// the IN list becomes "()"; a missing file makes FileStream throw.
        /// </summary>
        private static string GerarCondicaoParaLista(string caminhoArquivo, string aspas)
        {
            string condicao = "";

            using (StreamReader arquivoReader = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
            {
                string valor;
                int i = 0;
                while ((valor = arquivoReader.ReadLine()) != null)
                {
                    // The separator goes before every item except the first.
                    if (i > 0)
                    {
                        condicao += ", ";

                    }
                    // With no delimiter, EscaparValorSql quotes non-numeric lines itself, so "7"
                    // stays 7 and "x" becomes 'x'.
                    condicao += aspas + EscaparValorSql(valor, aspas) + aspas;
                    i++;
                }
            }

            return condicao;
        }
    }
}
