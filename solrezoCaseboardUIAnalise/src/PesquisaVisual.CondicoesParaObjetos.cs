/*
 * Translates one visual-search condition on an entity or link object into a SQL WHERE fragment.
 * GerarCondicaoParaObjetos resolves the column name through GetNomeCampoCondicao and the attribute
 * definition from the object's model, falling back to the default attributes. It then normalizes
 * both values through TransformarValorDeCondicao, doubles single quotes, wraps the result in the
 * condition's filtered parentheses and emits the comparison for the chosen operator. PostgreSQL
 * receives ILIKE where other databases get LIKE or "<>". A temporary run always targets SQLite,
 * whose dates become tick counts and whose booleans become 1/0.
 */
#region Usings
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
#endregion
namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Returns the attribute's column name, looking first in the object's own model attributes
        /// and then in the default attribute set for its kind. The result is the model's copy of
        /// the name, which equals condicao.Atributo.Nome because the match is an exact,
        /// case-sensitive "==". An object that is neither Entidade nor Ligacao, or a name found in
        /// neither list, yields "".
        /// </summary>
        private string GetNomeCampoCondicao(PesquisaVisualCondicao condicao)
        {
            // Stays "" unless a lookup below succeeds, so callers get an empty column name rather
            // than null.
            string NomeCampo = "";
            AtributoModelo atributoModelo = null;
            if (condicao.Objeto is Entidade)
            {                
                // Model-specific attributes win over default ones when both define the same name.
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    NomeCampo = atributoModelo.Nome;
                }
                else
                {
                    // GetAtributosPadraoEntidade(true) supplies the built-in attribute list for
                    // entities, searched only when the model has no such attribute.
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                        NomeCampo = atributoModelo.Nome;                    
                }                            
            }
            else if (condicao.Objeto is Ligacao)
            {
                // The link branch mirrors the entity branch, using the link model and
                // GetAtributosPadraoLigacao.
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    NomeCampo = atributoModelo.Nome;
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                        NomeCampo = atributoModelo.Nome;
                }
            }
            // Callers paste this value unquoted after the table alias, so an empty result leaves a
            // dangling "table." in the SQL.
            return NomeCampo;
        }

        /// <summary>
        /// Reports where the attribute is defined: "Schema" when the object's model declares it,
        /// "Padrão" when only the default attribute list has it. The lookup order matches
        /// GetNomeCampoCondicao.
        /// </summary>
        private string VerificaLocalizacaoCampo(PesquisaVisualCondicao condicao)
        {
            if (condicao.Objeto is Entidade)
            {
                var atributoDoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoDoModelo != null)
                {
                    return "Schema";
                }
                else
                {
                    var atributoPadrao = AtributoHelper.GetAtributosPadraoEntidade(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoPadrao != null)
                    {
                        return "Padrão";
                    }
                    else
                    {
                        return "Schema"; // Coloquei o Schema como valor default para os campos que ainda não existem pois não tem como validar
                    }
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                var atributoDoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoDoModelo != null)
                {
                    return "Schema";
                }
                else
                {
                    var atributoPadrao = AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoPadrao != null)
                    {
                        return "Padrão";
                    }
                    else
                    {
                        return "Schema"; // Coloquei o Schema como valor default para os campos que ainda não existem pois não tem como validar
                    }
                }
            }
            // Objects that are neither Entidade nor Ligacao also fall back to "Schema".
            return "Schema";
        }


        #region Cria condicao
        /// <summary>
        /// Builds the SQL predicate for one condition. For example, with PostgreSQL, table Guid
        /// "abc", field Nome, operator Contem and value "O'Neil", it returns ("abc".Nome ILIKE
        /// '%O''Neil%'), with whatever parentheses the condition carries around it. When
        /// bancoTemporario is true the dialect is forced to SQLite regardless of the configured
        /// analysis server. An operator with no case here produces "".
        /// </summary>
        private string GerarCondicaoParaObjetos(PesquisaVisualCondicao condicao, bool bancoTemporario)
        {
            string nomeTabela = "";
            string NomeCampo = GetNomeCampoCondicao(condicao);

            // The configured analysis-server type drives the LIKE/ILIKE and date-format choices
            // below.
            BancoDeDados banco = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            if (bancoTemporario) banco = BancoDeDados.SQLite;


            string valor1 = "";
            string valor2 = "";
            AtributoModelo atributoModelo = null;
            if (condicao.Objeto is Entidade)
            {
                // Entity columns are qualified by the entity's Guid used as the table alias.
                nomeTabela = ((Entidade)condicao.Objeto).Guid;
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo == null)
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                // For a link, the "lig" suffix on the alias is set only when an attribute is
                // found; otherwise nomeTabela stays "".
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                        nomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
            }

            // With no attribute definition the values stay "" instead of taking the raw condition
            // values, since the conversion depends on the attribute type.
            if (atributoModelo != null)
            {
                // Both values are converted even though most operators use only valor1; Valor2
                // matters only for Entre.
                valor1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1, bancoTemporario, banco);
                valor2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2, bancoTemporario, banco);
            }

            // The list operator treats valor1 as a file path, so it is saved before quote-escaping
            // would change it.
            string caminhoLista = valor1;
            valor1 = EscaparValorSql(valor1);
            valor2 = EscaparValorSql(valor2);

            // FiltrarParenteses turns the condition's parenthesis setting into the opening and
            // closing text placed around the predicate.
            string abreParenteses = FiltrarParenteses(condicao.AbreParenteses, '(');
            string fechaParenteses = FiltrarParenteses(condicao.FechaParenteses, ')');

            // The operator string is mapped to OperadorPesquisa, and each case returns directly. A
            // value with no case falls through to the final "".
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    // ILIKE makes the PostgreSQL match case-insensitive; other databases use plain
                    // LIKE with the same '%' wildcard placement.
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " ILIKE '" + valor1 + "%'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " LIKE '" + valor1 + "%'" + fechaParenteses;
                case OperadorPesquisa.Contem:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " ILIKE '%" + valor1 + "%'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " LIKE '%" + valor1 + "%'" + fechaParenteses;
                // On PostgreSQL "different" is a case-insensitive NOT ILIKE without wildcards,
                // while other databases use a literal "<>".
                case OperadorPesquisa.DiferenteDe:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT ILIKE '" + valor1 + "'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " <> '" + valor1 + "'" + fechaParenteses;
                // BETWEEN is inclusive at both ends, and both bounds are quoted as text literals
                // whatever the attribute type.
                case OperadorPesquisa.Entre:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " BETWEEN '" + valor1 + "' AND '" + valor2 + "'" + fechaParenteses;
                // The IN list is built from the lines of the file named by the unescaped valor1;
                // GerarCondicaoParaLista escapes each line itself.
                case OperadorPesquisa.EstaNaLista:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " IN (" + GerarCondicaoParaLista(caminhoLista) + ")" + fechaParenteses;
                // The null checks ignore both values and test only for SQL NULL, so empty strings
                // do not match.
                case OperadorPesquisa.EstaVazio:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " IS NULL" + fechaParenteses;
                case OperadorPesquisa.IgualA:
                    if (banco == BancoDeDados.Postgre)
                    {
                        // On PostgreSQL, text attribute types go through ILIKE rather than "=",
                        // while every other type uses "=" against a quoted literal. On other
                        // databases every type uses "=".
                        if (atributoModelo.Tipo == TipoDeDado.Texto || atributoModelo.Tipo == TipoDeDado.Memorando || atributoModelo.Tipo == TipoDeDado.Hiperlink || atributoModelo.Tipo == TipoDeDado.Pasta)
                            return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " ILIKE '" + valor1 + "'" + fechaParenteses;
                        else
                            return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " = '" + valor1 + "'" + fechaParenteses;
                    }
                    else
                    {
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " = '" + valor1 + "'" + fechaParenteses;
                    }
                // Ordering comparisons quote the value too, so the database's implicit conversion
                // decides whether the comparison is numeric, textual or by date.
                case OperadorPesquisa.MaiorQue:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " > '" + valor1 + "'" + fechaParenteses;
                case OperadorPesquisa.MenorQue:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " < '" + valor1 + "'" + fechaParenteses;
                case OperadorPesquisa.MaiorOuIgualA:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " >= '" + valor1 + "'" + fechaParenteses;
                case OperadorPesquisa.MenorOuIgualA:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " <= '" + valor1 + "'" + fechaParenteses;
                case OperadorPesquisa.NaoComecaCom:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT ILIKE '" + valor1 + "%'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT LIKE '" + valor1 + "%'" + fechaParenteses;
                case OperadorPesquisa.NaoContem:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT ILIKE '%" + valor1 + "%'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT LIKE '%" + valor1 + "%'" + fechaParenteses;
                case OperadorPesquisa.NaoEstaVazio:
                    return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " IS NOT NULL" + fechaParenteses;
                case OperadorPesquisa.NaoTerminaCom:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT ILIKE '%" + valor1 + "'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " NOT LIKE '%" + valor1 + "'" + fechaParenteses;
                case OperadorPesquisa.TerminaCom:
                    if (banco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " ILIKE '%" + valor1 + "'" + fechaParenteses;
                    else
                        return abreParenteses + "\"" + nomeTabela + "\"" + "." + NomeCampo + " LIKE '%" + valor1 + "'" + fechaParenteses;
                // Any other OperadorPesquisa value builds no predicate and ends in the empty
                // return below.
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a SQL string literal, for example
        /// "O'Neil" becomes "O''Neil". Null passes through as null.
        /// </summary>
        private static string EscaparValorSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// This overload takes no database type, so it never applies the Firebird date formatting
        /// that the four-argument version does.
        /// </summary>
        private string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario)
        {
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.Data:
                case TipoDeDado.DataHora:
                case TipoDeDado.Hora:
                    // Dates are converted only for the temporary database and only when a value is
                    // present. An unparsable value throws with the localized conversion-error
                    // message rather than producing a bad literal.
                    if (BancoTemporario && !string.IsNullOrEmpty(condicaoValor))
                    {
                        DateTime dt = new DateTime();
                        if (DateTime.TryParse(condicaoValor, out dt))
                        {
                            // Ticks are the 100-nanosecond intervals since the start of year 1, so
                            // the SQLite comparison works on integers.
                            condicaoValor = dt.Ticks.ToString();
                        }
                        else
                        {
                            throw new Exception(Lang.Message("Erro_ao_converter_data_hora")); // "Erro ao converter data/hora"
                        }
                    }
                    break;
                // ToUpper uses the current culture, so "não", "Sim" or "true" all match the cases
                // below.
                case TipoDeDado.SimNao:
                    // A null value and text outside these lists pass through unchanged.
                    switch (condicaoValor?.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            // SQLite stores booleans as 1/0, while the server comparison uses the
                            // literal text True/False.
                            if (BancoTemporario)
                                condicaoValor = "1";
                            else
                                condicaoValor = "True";
                            break;
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            if (BancoTemporario)
                                condicaoValor = "0";
                            else
                                condicaoValor = "False";
                            break;
                    }
                    break;
                default:
                    break;
            }

            return condicaoValor;
        }

        /// <summary>
        /// Same conversions as the three-argument overload, plus Firebird handling. Temporary runs
        /// get tick counts for dates and 1/0 for yes/no. Firebird gets dates re-rendered in
        /// invariant "G" format. Every other server receives the user's text unchanged.
        /// </summary>
        private string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario, BancoDeDados banco)
        {
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.Data:
                case TipoDeDado.DataHora:
                case TipoDeDado.Hora:
                    // The temporary-database check comes first, so the Firebird branch applies
                    // only to the real server.
                    if (BancoTemporario)
                    {
                        if (!string.IsNullOrEmpty(condicaoValor))
                        {
                            DateTime dt = new DateTime();
                            if (DateTime.TryParse(condicaoValor, out dt))
                            {
                                condicaoValor = dt.Ticks.ToString();
                            }
                            else
                            {
                                throw new Exception(Lang.Message("Erro_ao_converter_data_hora"));
                            }
                        }
                    }
                    else if (banco == BancoDeDados.Firebird)
                    {
                        // Convert.ToDateTime parses with the current culture and throws
                        // FormatException on bad text. "G" in the invariant culture yields
                        // month/day/year with a 24-hour time.
                        condicaoValor = Convert.ToDateTime(condicaoValor).ToString("G", CultureInfo.InvariantCulture);
                    }
                    break;
                case TipoDeDado.SimNao:
                    // A null value and text outside these lists pass through unchanged.
                    switch (condicaoValor?.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            if (BancoTemporario)
                                condicaoValor = "1";
                            else
                                condicaoValor = "True";
                            break;
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            if (BancoTemporario)
                                condicaoValor = "0";
                            else
                                condicaoValor = "False";
                            break;
                    }
                    break;
                default:
                    break;
            }

            return condicaoValor;
        }
        /// <summary>
        /// Reads the file line by line and returns a comma-separated list of quoted, escaped
        /// literals for an IN clause. Lines "a" and "b'c" give 'a', 'b''c'. An empty file returns
        /// "", which produces "IN ()".
        /// </summary>
        private string GerarCondicaoParaLista(string caminhoArquivo)
        {
            string condicao = "";
            // The file is decoded as ISO-8859-1 (Latin-1), so bytes map one-to-one to characters
            // regardless of the system code page.
            using (StreamReader sr = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
            {
                String line;
                int i = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    // The counter only decides whether a separator precedes the current item,
                    // giving no leading or trailing comma.
                    if (i > 0)
                    {
                        condicao += ", ";
                    }

                    condicao += "'" + EscaparValorSql(line) + "'";
                    i++;
                }
            }

            return condicao;
        }

        /// <summary>
        /// Builds a membership test that keeps only objects of this type belonging to the named set
        /// (conjunto). Valor1 holds the set name, the object's model supplies the stored table
        /// name, and the Guid alias ties the subquery back to the outer query. Objects of any other
        /// kind produce "".
        /// </summary>
        private string GerarCondicaoDeConjuntoParaObjetos(PesquisaVisualCondicao condicaoDeConjunto)
        {
            string condicao = "";
            if (condicaoDeConjunto.Objeto is Entidade)
            {
                string nomeTabela = ((Entidade)condicaoDeConjunto.Objeto).Guid;
                // Unlike GerarCondicaoParaObjetos, this fragment carries no parentheses from the
                // condition and no suffix on the alias.
                condicao += "\"" + nomeTabela + "\".ID IN (";
                condicao = condicao ?? "";
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM cbConjunto \"conjunto\" ";
                condicao += "INNER JOIN cbconjunto_entidade \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN cbEntidades \"objeto\" ON \"objeto\".ID = \"objConjunto\".EntidadeID ";
                // cbEntidades rows are filtered by the model's database table name so that only
                // IDs of this entity type are returned.
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Entidade)condicaoDeConjunto.Objeto).EntidadeModelo.NomeTabelaBanco + "' ";
                // The set name is quote-escaped, and the closing parenthesis ends the IN subquery
                // opened above.
                condicao += "AND \"conjunto\".Nome = '" + EscaparValorSql(condicaoDeConjunto.Valor1) + "') ";
            }
            else if (condicaoDeConjunto.Objeto is Ligacao)
            {
                // The link alias here is the bare Guid, without the "lig" suffix that
                // GerarCondicaoParaObjetos adds for link attributes.
                string nomeTabela = ((Ligacao)condicaoDeConjunto.Objeto).Guid;
                condicao += "\"" + nomeTabela + "\".ID IN (";
                condicao = condicao ?? "";
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM cbConjunto \"conjunto\" ";
                // Links use their own junction table, cbconjunto_ligacao, joined on LigacaoID
                // against cbLigacoes.
                condicao += "INNER JOIN cbconjunto_ligacao \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN cbLigacoes \"objeto\" ON \"objeto\".ID = \"objConjunto\".LigacaoID ";
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Ligacao)condicaoDeConjunto.Objeto).LigacaoModelo.NomeTabelaBanco + "' ";
                condicao += "AND \"conjunto\".Nome = '" + EscaparValorSql(condicaoDeConjunto.Valor1) + "') ";
            }
            return condicao;
        }
        #endregion Cria condicao           
    }
}
