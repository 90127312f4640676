/*
 * Loads entities and links from a temporary bank and builds SQL condition fragments for visual
 * searches. Reads go through BancoTemporarioDAL or EntidadeDAL, and LigacaoHelper or
 * EntidadeHelper turn the returned rows into objects. GerarCondicaoParaObjetos gets a table alias
 * and a field name for a condition, converts its values with TransformarValorDeCondicao, and
 * writes one operator-specific fragment, using ILIKE when the target is Postgre. Entity ids per
 * temporary bank are kept in IdsBancosTemporarios as "guid:id" pairs joined by "|", and several
 * methods here parse that format the same way.
 */
using System;
using _solrezo.Caseboard.Entities;
using Conexao = _solrezo.Caseboard.Entities.Conexao;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.DAL;
using System.Collections.ObjectModel;
using System.Text;
using _solrezo.Languages;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {
        /// <summary>
        /// Each row the DAL returns for the link model's table becomes one Ligacao, and both
        /// endpoints are loaded by id through GetEntidadePeloID with the given model. The (int)
        /// casts unbox the column values, so the entidadeaid and entidadebid columns must hold
        /// Int32 values or an InvalidCastException is thrown.
        /// </summary>
        public static List<Ligacao> RecuperarLigacoesSemIDPeloNomeDaTabela(LigacaoModelo ligacaoModelo, 
                                                                    Modelo modelo, BancoTemporario banco,
                                                                    Usuario usuarioLogado, DBHelper helper)
        {
            var ligacoes = new List<Ligacao>();
            foreach (DataRow ligacaoDataRow in new BancoTemporarioDAL(usuarioLogado, banco).RecuperarLigacoesSemIDPeloNomeDaTabela(ligacaoModelo).Rows)
            {
                var entidadeA = GetEntidadePeloID((int)ligacaoDataRow["entidadeaid"], modelo, usuarioLogado, banco, helper);
                var entidadeB = GetEntidadePeloID((int)ligacaoDataRow["entidadebid"], modelo, usuarioLogado, banco, helper);
                ligacoes.Add(_solrezo.Caseboard.Entities.LigacaoHelper.CriarLigacaoBancoTemporario(ligacaoModelo, entidadeA, entidadeB, usuarioLogado.UsuarioID, banco, ligacaoDataRow));
            }

            return ligacoes;
        }

        /// <summary>
        /// The DAL table is handed whole to EntidadeHelper. Every entity created gets the model's
        /// first icon, or null when the model has no icons.
        /// </summary>
        public static ObservableCollection<Entidade> RecuperarEntidadesSemIDPelaTabela(_solrezo.Caseboard.Entities.EntidadeModelo entidadeModelo, 
                                                                                        _solrezo.Caseboard.Entities.BancoTemporario banco,
                                                                                        _solrezo.Caseboard.Entities.Usuario usuarioLogado)
        {
            var dataTableEntidades = new BancoTemporarioDAL(usuarioLogado, banco).RecuperarEntidadesSemIDPelaTabela(entidadeModelo);
            return EntidadeHelper.CriarEntidadesBancoTemporario(entidadeModelo, usuarioLogado.UsuarioID, banco, dataTableEntidades, entidadeModelo.Icones.FirstOrDefault());
        }

        /// <summary>
        /// Returns one parenthesised comparison for a single search condition, or an empty string
        /// when the operator matches no case below. For an entity the alias is its Guid, and the
        /// attribute is looked up only among the model's own attributes. For a link the alias is
        /// its Guid plus "lig", and the standard link attributes are searched when the model's own
        /// attributes have no match.
        /// </summary>
        private static string GerarCondicaoParaObjetos(PesquisaVisualCondicao condicao, BancoDeDados tipoBanco)
        {
            var condicaoRetorno = "";
            var nomeCampoCondicao = GetNomeCampoCondicao(condicao);
            var valor1 = string.Empty;
            var valor2 = string.Empty;
            AtributoModelo atributoModelo = null;
            var nomeTabela = "";

            if (condicao.Objeto is Entidade)
            {
                nomeTabela = ((Entidade)condicao.Objeto).Guid;
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        nomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                    }
                }
            }

            // When no attribute model was found, both values stay empty strings, so every
            // value-based operator then compares against ''.
            if (atributoModelo != null)
            {
                valor1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1);
                valor2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2);
            }

            // Keeps the converted value from before quote doubling, because for EstaNaLista valor1
            // is a file path that GerarCondicaoParaLista must open exactly as given.
            var caminhoLista = valor1;
            // Doubling single quotes keeps a value such as O'Neil inside its SQL string literal as
            // 'O''Neil'.
            valor1 = valor1?.Replace("'", "''");
            valor2 = valor2?.Replace("'", "''");
            // Only the bracket characters themselves are kept, so stray text in these fields
            // cannot reach the SQL.
            var abreParenteses = FiltrarParenteses(condicao.AbreParenteses, '(');
            var fechaParenteses = FiltrarParenteses(condicao.FechaParenteses, ')');

            // Each case builds abreParenteses + "alias".field + operator + quoted value +
            // fechaParenteses. For example, ComecaCom on Postgre with alias abc, field Nome and
            // value Jo gives "abc".Nome ILIKE 'Jo%'. On other databases the same case uses plain
            // LIKE.
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " ILIKE '" + valor1 + "%'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " LIKE '" + valor1 + "%'" + fechaParenteses;
                    }
                    break;
                case OperadorPesquisa.Contem:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " ILIKE '%" + valor1 + "%'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " LIKE '%" + valor1 + "%'" + fechaParenteses;
                    }
                    break;
                // On Postgre this is a case-insensitive NOT ILIKE with no wildcards. On other
                // databases it is a plain <> comparison.
                case OperadorPesquisa.DiferenteDe:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT ILIKE '" + valor1 + "'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " <> '" + valor1 + "'" + fechaParenteses;
                    }
                    break;
                // This is the only operator that reads valor2. Both bounds are quoted, so dates
                // arrive here as tick-count strings produced by TransformarValorDeCondicao.
                case OperadorPesquisa.Entre:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " BETWEEN '" + valor1 + "' AND '" + valor2 + "'" + fechaParenteses;
                    break;
                // The value is not used directly here: the file it names is read line by line, and
                // the lines become the IN list.
                case OperadorPesquisa.EstaNaLista:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " IN (" + GerarCondicaoParaLista(caminhoLista) + ")" + fechaParenteses;
                    break;
                // The IS NULL and IS NOT NULL cases ignore both values.
                case OperadorPesquisa.EstaVazio:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " IS NULL" + fechaParenteses;
                    break;
                // On Postgre, ILIKE is used only for the text-like types Texto, Memorando,
                // Hiperlink and Pasta, which makes equality case-insensitive for them. Every other
                // type, and every other database, uses =.
                case OperadorPesquisa.IgualA:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        if (atributoModelo.Tipo == TipoDeDado.Texto ||
                            atributoModelo.Tipo == TipoDeDado.Memorando ||
                            atributoModelo.Tipo == TipoDeDado.Hiperlink ||
                            atributoModelo.Tipo == TipoDeDado.Pasta)
                        {
                            condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " ILIKE '" + valor1 + "'" + fechaParenteses;
                        }
                        else
                        {
                            condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " = '" + valor1 + "'" + fechaParenteses;
                        }
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " = '" + valor1 + "'" + fechaParenteses;
                    }
                    break;
                // The ordering operators compare against a quoted literal, so the result follows
                // the database's rules for comparing that column with a string.
                case OperadorPesquisa.MaiorQue:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " > '" + valor1 + "'" + fechaParenteses;
                    break;
                case OperadorPesquisa.MenorQue:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " < '" + valor1 + "'" + fechaParenteses;
                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " >= '" + valor1 + "'" + fechaParenteses;
                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " <= '" + valor1 + "'" + fechaParenteses;
                    break;
                case OperadorPesquisa.NaoComecaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT ILIKE '" + valor1 + "%'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT LIKE '" + valor1 + "%'" + fechaParenteses;
                    }
                    break;
                case OperadorPesquisa.NaoContem:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT ILIKE '%" + valor1 + "%'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT LIKE '%" + valor1 + "%'" + fechaParenteses;
                    }
                    break;
                case OperadorPesquisa.NaoEstaVazio:
                    condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " IS NOT NULL" + fechaParenteses;
                    break;
                case OperadorPesquisa.NaoTerminaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT ILIKE '%" + valor1 + "'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " NOT LIKE '%" + valor1 + "'" + fechaParenteses;
                    }
                    break;
                case OperadorPesquisa.TerminaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " ILIKE '%" + valor1 + "'" + fechaParenteses;
                    }
                    else
                    {
                        condicaoRetorno = abreParenteses + "\"" + nomeTabela + "\"." + nomeCampoCondicao + " LIKE '%" + valor1 + "'" + fechaParenteses;
                    }
                    break;
            }

            return condicaoRetorno;
        }

        /// <summary>
        /// Example: " ((a" with '(' gives "((". A null input gives "".
        /// </summary>
        private static string FiltrarParenteses(string parenteses, char caractere)
        {
            return parenteses == null ? "" : new string(parenteses.Where(c => c == caractere).ToArray());
        }

        /// <summary>
        /// Returns the matching attribute's Nome, which equals condicao.Atributo.Nome whenever a
        /// match exists, so the lookup works mainly as an existence check. It tries the model's
        /// attributes first and then the standard entity or link attributes. The result is "" when
        /// nothing matches or when the object is neither an Entidade nor a Ligacao.
        /// </summary>
        private static string GetNomeCampoCondicao(PesquisaVisualCondicao condicao)
        {
            var nomeCampoCondicao = "";
            AtributoModelo atributoModelo = null;
            if (condicao.Objeto is Entidade)
            {
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeCampoCondicao = atributoModelo.Nome;
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        nomeCampoCondicao = atributoModelo.Nome;
                    }
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeCampoCondicao = atributoModelo.Nome;
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        nomeCampoCondicao = atributoModelo.Nome;
                    }
                }
            }


            return nomeCampoCondicao;
        }

        /// <summary>
        /// Converts a user-typed value into the form the query compares against. Types not listed
        /// in the switch pass through unchanged.
        /// </summary>
        private static string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor)
        {
            var condicaoRetorno = "";
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.DataHora:
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                    // Null or empty values skip parsing and are returned unchanged, so an empty
                    // Valor2 does not throw for operators that ignore it.
                    if (!String.IsNullOrEmpty(condicaoValor))
                    {
                        DateTime dataHora = new DateTime();
                        // A parsed value becomes its DateTime.Ticks as decimal text, so the
                        // fragment compares the field to a tick count rather than to the typed
                        // date text. Text that cannot be parsed throws with a localized message.
                        if (DateTime.TryParse(condicaoValor, out dataHora))
                        {
                            condicaoRetorno = dataHora.Ticks.ToString();
                        }
                        else
                        {
                            throw new Exception(Lang.Message("Erro_ao_converter_data_hora"));
                        }
                    }
                    else
                    {
                        condicaoRetorno = condicaoValor;
                    }
                    break;
                case TipoDeDado.SimNao:
                    // Matching is done on the upper-cased value, so "sim", "Yes" and "t" all
                    // become "1", and "não" becomes "NÃO", which becomes "0". Any other text is
                    // passed through unchanged.
                    switch (condicaoValor.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            condicaoRetorno = "1";
                            break;
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            condicaoRetorno = "0";
                            break;
                        default:
                            condicaoRetorno = condicaoValor;
                            break;
                    }
                    break;
                default:
                    condicaoRetorno = condicaoValor;
                    break;
            }

            return condicaoRetorno;
        }

        /// <summary>
        /// Reads the file as ISO-8859-1 and quotes each line with its single quotes doubled, joined
        /// by ", ". For example, the lines a and O'Neil give 'a', 'O''Neil'. An empty file gives an
        /// empty string.
        /// </summary>
        private static string GerarCondicaoParaLista(string caminhoArquivo)
        {
            var condicao = "";
            using (var arq = new System.IO.StreamReader(new System.IO.FileStream(caminhoArquivo, System.IO.FileMode.Open, System.IO.FileAccess.Read), System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                string line;
                var contador = 0;
                while ((line = arq.ReadLine()) != null)
                {
                    // The counter adds the separator before every line except the first, so there
                    // is no trailing comma.
                    if (contador > 0)
                    {
                        condicao += ", ";
                    }
                    condicao += "'" + line.Replace("'", "''") + "'";
                    contador++;
                }
            }

            return condicao;
        }

        /// <summary>
        /// The result begins with "AND " so it can be appended after earlier conditions. It
        /// restricts the object's alias ID to members of the set whose id is IdCondicao, with the
        /// same table name. When the object is neither an Entidade nor a Ligacao, only "AND " is
        /// returned.
        /// </summary>
        private static string GerarCondicaoDeConjuntoParaObjetos(PesquisaVisualCondicao condicaoDeConjunto)
        {
            string condicao = "AND ";
            if (condicaoDeConjunto.Objeto is Entidade)
            {
                string nomeTabela = ((Objeto)condicaoDeConjunto.Objeto).Guid;
                condicao += "\"" + nomeTabela + "\".ID IN (";
                condicao = (condicao ?? "");
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM cbConjunto \"conjunto\" ";
                condicao += "INNER JOIN cbconjunto_entidade \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN cbEntidades \"objeto\" ON \"objeto\".ID = \"objConjunto\".EntidadeID ";
                // This filters by the model's table name because cbEntidades holds rows from many
                // tables, and an ID alone would not tell them apart.
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Entidade)condicaoDeConjunto.Objeto).EntidadeModelo.NomeTabelaBanco + "' ";
                condicao += "AND \"conjunto\".id = " + condicaoDeConjunto.IdCondicao.ToString() + ") ";

            }
            else if (condicaoDeConjunto.Objeto is Ligacao)
            {
                var nomeTabela = ((Objeto)condicaoDeConjunto.Objeto).Guid;
                // Link aliases carry the "lig" suffix, matching the alias GerarCondicaoParaObjetos
                // uses for links.
                condicao += "\"" + nomeTabela + "lig\".ID IN (";
                condicao = (condicao ?? "");
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM cbConjunto \"conjunto\" ";
                condicao += "INNER JOIN cbconjunto_ligacao \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN cbLigacoes \"objeto\" ON \"objeto\".ID = \"objConjunto\".LigacaoID ";
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Ligacao)condicaoDeConjunto.Objeto).LigacaoModelo.NomeTabelaBanco + "' ";
                condicao += "AND \"conjunto\".id = " + condicaoDeConjunto.IdCondicao.ToString() + ") ";

            }

            return condicao;
        }
        
        /// <summary>
        /// The ids are joined with commas, so [3, 7] is passed as "3,7". An empty list is passed as
        /// an empty string.
        /// </summary>
        public static List<Entidade> RecuperaEntidadesPelosIDs(EntidadeModelo entidadeModelo,
                                                        List<long> idObjetos,
                                                        Conexao conexao,
                                                        Usuario usuario)
        {
            var helper = new DBHelper(conexao);
            var dal = new EntidadeDAL(helper, usuario);

            return dal.RecuperarEntidadesPelosIDs(entidadeModelo, string.Join(",", idObjetos), usuario);

        }

        /// <summary>
        /// Same comma-joined id string as above, but for int ids through a ConexaoCaseboard, with
        /// the DAL choosing each entity's model from modelo.
        /// </summary>
        public static List<Entidade> RecuperarEntidadesPelosIDs(List<int> idsEntidades,
                                                                 Modelo modelo,
                                                                 Usuario usuario,
                                                                 ConexaoCaseboard conexao)
        {
            var dal = new EntidadeDAL(conexao, usuario);

            return dal.RecuperarEntidadesPelosIDs(String.Join(",", idsEntidades), modelo, usuario);

        }

        /// <summary>
        /// Adds to the caller's listaLigacoes the links that join the two entities in this bank,
        /// skipping any item the list already contains by Equals. The list is changed in place and
        /// nothing is returned.
        /// </summary>
        public static void BuscarLigacoesEmComum(Entidade entidadeA,
                                                Entidade entidadeB,
                                                List<Ligacao> listaLigacoes,
                                                Modelo modelo,
                                                Usuario usuario,
                                                BancoTemporario banco)
        {
            var dal = new BancoTemporarioDAL(usuario, banco);
            var idEntidadeA = string.Empty;
            // Entries have the form guid:id. With IdsBancosTemporarios "g1:4|g2:9" and GuidBanco
            // g2, this sets idEntidadeA to "9". When several entries match, the last one wins.
            // Entries without exactly one colon are ignored.
            foreach (var id in entidadeA.IdsBancosTemporarios.Split("|"))
            {
                var idBanco = id.Split(":");
                if (idBanco.Length == 2 && idBanco[0] == banco.GuidBanco)
                {
                    idEntidadeA = idBanco[1];
                }
            }

            var idEntidadeB = string.Empty;
            foreach (var id in entidadeB.IdsBancosTemporarios.Split("|"))
            {
                var idBanco = id.Split(":");
                if (idBanco.Length == 2 && idBanco[0] == banco.GuidBanco)
                {
                    idEntidadeB = idBanco[1];
                }
            }


            // The DAL is queried only when both entities have an id in this bank. Otherwise the
            // list is left untouched.
            if (!string.IsNullOrEmpty(idEntidadeA) && !string.IsNullOrEmpty(idEntidadeB))
            {
                foreach (DataRow ligacaoDataRow in dal.BuscarLigacoesEmComum(idEntidadeA, idEntidadeB, usuario).Rows)
                {
                    // Each link is loaded again in full by id and table name, and
                    // RecuperaLigacaoPeloID opens its own DAL for each row.
                    var item = RecuperaLigacaoPeloID(Convert.ToInt32(ligacaoDataRow["id"]),
                                                    ligacaoDataRow["nometabela"].ToString(),
                                                    modelo,
                                                    entidadeA,
                                                    entidadeB,
                                                    usuario,
                                                    banco);

                    if (item != null && !listaLigacoes.Contains(item))
                    {
                        listaLigacoes.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The link model is the first one whose NomeTabelaBanco equals nomeTabela by exact,
        /// case-sensitive comparison. The DAL is disposed when the method returns.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(int idLigacao,
                                                    string nomeTabela,
                                                    Modelo modelo,
                                                    Entidade entidadeA,
                                                    Entidade entidadeB,
                                                    Usuario usuario,
                                                    BancoTemporario banco)
        {
            using (var dal = new BancoTemporarioDAL(usuario, banco))
            {
                var ligacaoDataRow = dal.RecuperaPeloID(idLigacao, nomeTabela);

                return _solrezo.Caseboard.Entities.LigacaoHelper.CriarLigacaoBancoTemporario(modelo.Ligacoes.FirstOrDefault(lig => lig.NomeTabelaBanco == nomeTabela),
                                                                                         entidadeA,
                                                                                         entidadeB,
                                                                                         usuario.UsuarioID,
                                                                                         banco,
                                                                                         ligacaoDataRow);
            }
        }

        /// <summary>
        /// Unlike the loops in BuscarLigacoesEmComum, which keep only the last match, this returns
        /// every id recorded for the given bank. For example, "g1:4|g1:8|g2:9" with g1 gives ["4",
        /// "8"].
        /// </summary>
        public static List<string> GetIdsBancoTemporario(Entidade entidade, string idBancoTemporario)
        {
            var ids = new List<string>();
            foreach (var id in entidade.IdsBancosTemporarios.Split("|"))
            {
                var idBanco = id.Split(":");
                if (idBanco.Length == 2 && idBanco[0] == idBancoTemporario)
                {
                    ids.Add(idBanco[1]);
                }
            }

            return ids;
        }

        public static List<Ligacao> RecuperaLigacoesPelosIDs(LigacaoModelo ligacaoModelo,
                                                                string ids,
                                                                List<Entidade> entidades,
                                                                Modelo modelo,
                                                                Usuario usuario,
                                                                BancoTemporario banco)
        {
            // A SQLite connection is opened directly on the bank's file, and the same DBHelper is
            // later passed to GetEntidadePeloID for endpoints that must be loaded.
            var conexao = BancoDeDadosHelper.CriarConexaoSQLite(banco.Path);
            var dbHelper = new DBHelper(conexao);
            var bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper);
            var ligacoes = new List<Ligacao>();
            // The ids string is passed to the DAL as-is, so its format is up to the caller.
            foreach (DataRow row in bancoTemporarioDAL.RecuperaLigacoesPelosIds(ids).Rows)
            {
                // The id is matched whole among the entity's ids in this bank, so id 5 does not
                // match an entity holding 15. The first such entity is taken.
                var entidadeA = entidades.FirstOrDefault(ent => GetIdsBancoTemporario(ent, banco.GuidBanco).Contains(row["entidadeaid"].ToString()));
                if (entidadeA == null)
                {
                    // An endpoint missing from entidades is loaded by id. Its model is found by a
                    // case-insensitive comparison of the row's tabelaentidadea with each entity
                    // model's table name.
                    var modeloA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco.ToLower() == row["tabelaentidadea"].ToString().ToLower());
                    entidadeA = GetEntidadePeloID(Convert.ToInt32(row["entidadeaid"]), modeloA, usuario, banco, dbHelper);
                }

                // Endpoint B is resolved the same way as A: it is looked up first in entidades and
                // loaded only when absent.
                var entidadeB = entidades.FirstOrDefault(ent => GetIdsBancoTemporario(ent, banco.GuidBanco).Contains(row["entidadebid"].ToString()));
                if (entidadeB == null)
                {
                    var modeloB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco.ToLower() == row["tabelaentidadeb"].ToString().ToLower());
                    entidadeB = GetEntidadePeloID(Convert.ToInt32(row["entidadebid"]), modeloB, usuario, banco, dbHelper);
                }

                // The full link row is fetched a second time by id and model, and only the first
                // returned row is used. An empty result makes Rows[0] throw.
                ligacoes.Add(_solrezo.Caseboard.Entities.LigacaoHelper.CriarLigacaoBancoTemporario(ligacaoModelo, entidadeA, entidadeB, usuario.UsuarioID, banco, bancoTemporarioDAL.GetLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoModelo).Rows[0]));
            }


            return ligacoes;
        }
    }
}
