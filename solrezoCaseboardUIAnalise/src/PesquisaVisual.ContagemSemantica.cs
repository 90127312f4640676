/*
 * Builds SQL condition text for the visual search when a condition counts links instead of
 * comparing a field. One method counts how many links join each pair of entities; another counts
 * how many entities of the counted type each neighbouring entity is joined to. A third turns a
 * single field condition into a column comparison, and the entity count calls it for every field
 * condition attached to the objects involved. Board objects are matched to the collaboration model
 * by TipoSemantico, and their Guids become double-quoted SQL aliases, with link attribute tables
 * aliased as Guid plus "lig". The SQL syntax follows the analysis server's configured database
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual
    {
        #region Condição para contagem por Semântica

        /// <summary>
        /// Returns instrucaoSQL with the link count condition appended, and with the temp table SQL
        /// placed before it when one is generated; condicoesDeCampo is not read here.
        /// </summary>
        private string GerarCondicaoDeContagemParaLigacaoSemantica(string schema, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, string instrucaoSQL, Modelo modeloColab)
        {
            var operador = condicaoDeContagem.Operador;
            var condicao = "";

            // The board link is matched to the model link by TipoSemantico; if several model links
            // share that type, FirstOrDefault takes the first.
            var ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ((Ligacao)condicaoDeContagem.Objeto).LigacaoModelo.TipoSemantico);

            // When the model has no link of this type, the statement comes back unchanged, with no
            // temp table and no condition.
            if (ligacaoModelo == null)
                return instrucaoSQL;

            // Recuperar a ligação que será contada no banco
            var ligacao = (Ligacao)condicaoDeContagem.Objeto;
            var guid = ligacao.Guid;

            var sqlTempTable = string.Empty;

            // The temp table for a link Guid is generated once per statement, so a second count on
            // the same link reuses the table already named in instrucaoSQL.
            if (!instrucaoSQL.Contains("TempTable" + guid))
                sqlTempTable = GerarTempTableSQL(schema, guid, ligacaoModelo.NomeTabelaBanco);

            // The configured server type picks the syntax branch; a type matching none of the
            // branches leaves condicao empty, so only the temp table SQL and the original
            // statement are returned.
            var bancoTipo = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            string grupos = string.Join(",", App.UsuarioLogado.GruposUsuarioPertence);
            if (bancoTipo == BancoDeDados.Postgre || bancoTipo == BancoDeDados.Postgre)
            {
                // The link alias's ID must be one of the idLigacao rows in the temp table whose
                // idsEntidades is a pair key that passes the count test built below.
                condicao = "\"" + guid + "\".ID IN " +
                           "(SELECT DISTINCT idLigacao FROM TempTable" + guid + " " +
                           "WHERE idsEntidades IN (";

                condicao = condicao + "SELECT idagrupado FROM (";

                // The pair key joins both entity IDs as text with the smaller one first, so A–B
                // and B–A links give the same key: EntidadeAID 42 and EntidadeBID 7 fail 42 < 7
                // and yield "742", the same key as EntidadeAID 7 and EntidadeBID 42.
                condicao += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBid THEN (CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicao += $"ELSE (CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicao += "END AS \"idagrupado\" ";

                condicao = condicao + "FROM " + schema + "cbLigacoes ";
                // Only links stored under this model link's table name are grouped, so links of
                // other semantic types do not add to a pair's count.
                condicao = condicao + "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoModelo.NomeTabelaBanco + "' ";

                condicao += ") AS \"agrupamento\" ";

                condicao += "GROUP BY idAgrupado ";

                // Keeps the pairs whose number of links meets the operator and Valor1; with
                // operator ">" and value 2, a pair joined by three links passes and a pair joined
                // by two does not. The two closing parentheses close the IN list and the outer
                // subquery.
                condicao = condicao + "HAVING COUNT(*) " + operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ")) ";
            }
            else if (bancoTipo == BancoDeDados.SqlServer)
            {
                // SQL Server needs the '#' prefix for the temp table and concatenates with '+'
                // instead of '||'.
                condicao = "\"" + guid + "\".ID IN " +
                           "(SELECT DISTINCT idLigacao FROM #TempTable" + guid + " " +
                           "WHERE idsEntidades IN (";

                condicao = condicao + "SELECT idAgrupado FROM (";

                condicao += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBID THEN (CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR) + CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicao += $"ELSE (CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR) + CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicao += "END AS \"IdAgrupado\" ";

                condicao = condicao + "FROM " + schema + "cbLigacoes ";
                condicao = condicao + "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoModelo.NomeTabelaBanco + "' ";

                condicao += ") AS \"agrupamento\" ";

                condicao += "GROUP BY idAgrupado ";

                condicao = condicao + "HAVING COUNT(*) " + operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ")) ";
            }
            else if (bancoTipo == BancoDeDados.MySQL || bancoTipo == BancoDeDados.MariaDB)
            {
                // MySQL and MariaDB use the same shape as the other branches, with CONCAT and CAST
                // AS CHAR building the pair key.
                condicao = "\"" + guid + "\".ID IN " +
                           "(SELECT DISTINCT idLigacao FROM TempTable" + guid + " " +
                           "WHERE idsEntidades IN (";

                condicao = condicao + "SELECT idAgrupado FROM (";

                condicao += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBID THEN CONCAT(CAST({schema}cbLigacoes.EntidadeAID AS CHAR), CAST({schema}cbLigacoes.EntidadeBID AS CHAR)) ";
                condicao += $"ELSE CONCAT(CAST({schema}cbLigacoes.EntidadeBID AS CHAR), CAST({schema}cbLigacoes.EntidadeAID AS CHAR)) ";
                condicao += "END AS \"IdAgrupado\" ";

                condicao = condicao + "FROM " + schema + "cbLigacoes ";
                condicao = condicao + "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoModelo.NomeTabelaBanco + "' ";

                condicao += ") AS \"agrupamento\" ";

                condicao += "GROUP BY idAgrupado ";

                condicao = condicao + "HAVING COUNT(*) " + operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ")) ";
            }

            // The temp table SQL goes first so the table exists before the statement that reads
            // it.
            return sqlTempTable + instrucaoSQL + condicao;

        }

        #endregion Condição para contagem por Semântica

        #region Condição para contagem por Entidade semântica

        /// <summary>
        /// For each board link that touches the counted entity, adds a condition that keeps
        /// entities at the other end joined to a number of counted-type entities that satisfies the
        /// operator and Valor1. Returns only the condition text, and an empty string when no link
        /// on the board qualifies.
        /// </summary>
        private string GerarCondicaoDeContagemParaEntidadeSemantica(string schema, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, Modelo modeloColab)
            // Recupera a condicao do select que fará a contagem de qtd de ligações que a entidade tem
        {
            var condicao = "";

            var entidadeComContagem = (Entidade)condicaoDeContagem.Objeto;

            // RECUPERA AS LIGAÇÕES E AS ENTIDADES LIGADAS À ENTIDADE COM CONTAGEM
            var ligacoesDaEntidadeComContagem = Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.Guid == entidadeComContagem.Guid || lig.Ligacao.EntidadeB.Guid == entidadeComContagem.Guid).Select(lig => lig.Ligacao).ToList();

            // PARA CADA LIGAÇÃO DA ENTIDADE COM CONTAGEM, BUSCA A ENTIDADE "NÃO CONTADA" A QUAL ELA ESTÁ LIGADA
            foreach (var ligacaoDaEntidadeComContagem in ligacoesDaEntidadeComContagem)
            {
                #region BUSCA A ENTIDADE LIGADA

                // Board links whose semantic type is not in the model add nothing to the
                // condition.
                var ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacaoDaEntidadeComContagem.LigacaoModelo.TipoSemantico);

                if (ligacaoModelo == null)
                    continue;

                var nomeTabelaLigacao = ligacaoModelo.NomeTabelaBanco;
                Entidade entidadeLigada;
                // The link can hold the counted entity at either end, so the neighbour is
                // whichever end has a different Guid.
                if (ligacaoDaEntidadeComContagem.EntidadeA.Guid == entidadeComContagem.Guid)
                {
                    entidadeLigada = ligacaoDaEntidadeComContagem.EntidadeB;
                }
                else
                {
                    entidadeLigada = ligacaoDaEntidadeComContagem.EntidadeA;
                }

                #endregion BUSCA A ENTIDADE LIGADA

                // emodelo1 supplies the table of the neighbouring entity and emodelo2 the table of
                // the counted one; both must exist in the model or this link is skipped.
                var emodelo1 = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeLigada.EntidadeModelo.TipoSemantico);
                var emodelo2 = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeComContagem.EntidadeModelo.TipoSemantico);

                if (emodelo1 == null || emodelo2 == null)
                    continue;

                // These Guids are used as quoted aliases, so each link on the board gets its own
                // separate aliases in the SQL.
                var guidEntComContagem = entidadeComContagem.Guid;
                var guidEntLigada = entidadeLigada.Guid;
                var guidLigacao = ligacaoDaEntidadeComContagem.Guid;

                // Na primeira vez que é montada a condição de contagem, é incluso o AND, mas a partir da segunda, não deve haver o AND para separar as conditions
                if (ligacaoDaEntidadeComContagem != ligacoesDaEntidadeComContagem.First())
                    condicao = condicao + " AND ";

                // Alias of the derived table that the outer GROUP BY and HAVING read from.
                var sqlColunaIdEsperado = "\"idEsperado\"";
                // Each qualifying link adds one "IN (...)" fragment on the neighbour's ID, and
                // fragments after the first are joined with AND, so every link's count must hold
                // at once.
                condicao = condicao + "\"" + guidEntLigada + "\".ID IN " +
                                 "(SELECT " + sqlColunaIdEsperado + ".id FROM (SELECT \"" + guidEntLigada + "\".ID ";
                condicao = condicao + "FROM " + schema + emodelo1.NomeTabelaBanco + " \"" + guidEntLigada + "\" ";

                // A link row can store the neighbour as either EntidadeAID or EntidadeBID, so both
                // columns are tested; the counted entity is joined the same way on the next line.
                condicao = condicao + "INNER JOIN " + schema + "cbLigacoes \"" + guidLigacao + "\" ON (\"" + guidEntLigada + "\".ID = \"" + guidLigacao + "\".EntidadeAID OR \"" + guidEntLigada + "\".ID = \"" + guidLigacao + "\".EntidadeBID) ";
                condicao = condicao + "INNER JOIN " + schema + emodelo2.NomeTabelaBanco + " \"" + guidEntComContagem + "\" ON (\"" + guidEntComContagem + "\".ID = \"" + guidLigacao + "\".EntidadeAID OR \"" + guidEntComContagem + "\".ID = \"" + guidLigacao + "\".EntidadeBID) ";

                // The link's attribute table is joined only when a field condition targets this
                // link and the model gives it a table name; the Guid plus "lig" alias is the one
                // GerarCondicaoParaObjetosSemanticos uses for link attributes.
                if (condicoesDeCampo.Where(cond => cond.TipoObjeto == typeof(Ligacao) && ((Objeto)cond.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid).Count() > 0)
                    if (!string.IsNullOrEmpty(nomeTabelaLigacao))
                    {
                        condicao = condicao + " INNER JOIN " + schema + nomeTabelaLigacao + " \"" + guidLigacao + "lig\"";
                        condicao = condicao + " ON \"" + guidLigacao + "\".ID = \"" + guidLigacao + "lig\".ID ";
                    }

                // When both entity types share a table, both joins can match the same row, so an
                // entity is kept from counting itself; with no WHERE emitted, this AND and the
                // ones below extend the last join's ON clause.
                if (emodelo2.NomeTabelaBanco == emodelo1.NomeTabelaBanco)
                    condicao = condicao + " AND \"" + guidEntComContagem + "\".ID <> \"" + guidEntLigada + "\".ID ";

                // Holds object Guids that already received a condition in this link's fragment.
                // Once an object's first field condition is added, its later conditions are
                // skipped. The list is rebuilt for each link, so conditions on the counted entity
                // are repeated in every link's fragment.
                var gerouCondicaoAQuí = new List<string>();

                #region PARA CADA CONDIÇÃO DA LIGAÇÃO, GERA UMA CONDIÇÃO

                // Field conditions on the counted entity filter which counted entities enter the
                // count.
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeComContagem.Guid).Count() > 0)
                    foreach (var condicao1 in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeComContagem.Guid))
                        if (!gerouCondicaoAQuí.Contains(((Objeto)condicao1.Objeto).Guid))
                        {
                            condicao = condicao + "AND ";
                            condicao = condicao + GerarCondicaoParaObjetosSemanticos(condicao1, modeloColab);
                            gerouCondicaoAQuí.Add(((Objeto)condicao1.Objeto).Guid);
                        }
                // Field conditions on the neighbouring entity filter which neighbours can match.
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeLigada.Guid).Count() > 0)
                    foreach (var condicao1 in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeLigada.Guid))
                        if (!gerouCondicaoAQuí.Contains(((Objeto)condicao1.Objeto).Guid))
                        {
                            condicao = condicao + "AND ";
                            condicao = condicao + GerarCondicaoParaObjetosSemanticos(condicao1, modeloColab);
                            gerouCondicaoAQuí.Add(((Objeto)condicao1.Objeto).Guid);
                        }
                // Field conditions on the link itself compare columns of the Guid plus "lig"
                // attribute table joined above.
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid).Count() > 0)
                    foreach (var condicao1 in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid))
                        if (!gerouCondicaoAQuí.Contains(((Objeto)condicao1.Objeto).Guid))
                        {
                            condicao = condicao + "AND ";
                            condicao = condicao + GerarCondicaoParaObjetosSemanticos(condicao1, modeloColab);
                            gerouCondicaoAQuí.Add(((Objeto)condicao1.Objeto).Guid);
                        }

                #endregion PARA CADA CONDIÇÃO DA LIGAÇÃO, GERA UMA CONDIÇÃO

                // The inner GROUP BY leaves one row per pair of counted entity and neighbour, and
                // the outer GROUP BY then gathers those rows by neighbour ID.
                condicao = condicao + "GROUP BY \"" + guidEntComContagem + "\".ID, \"" + guidEntLigada + "\".ID) AS " + sqlColunaIdEsperado + " GROUP BY " + sqlColunaIdEsperado + ".id ";
                // The count is the number of distinct counted entities per neighbour: with
                // operator ">=" and value 3, a neighbour joined to three different counted
                // entities passes, however many links each pair has.
                condicao = condicao + "HAVING COUNT(" + sqlColunaIdEsperado + ".id) " + condicaoDeContagem.Operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ") ";
            }

            return condicao;
        }

        #endregion Condição para contagem por Entidade semântica

        #region Condição para valores semânticos

        /// <summary>
        /// Turns one field condition into a single SQL predicate on the object's alias and column,
        /// wrapped in the condition's own opening and closing parentheses; returns an empty string
        /// when the model type, the attribute or the operator cannot be resolved.
        /// </summary>
        private string GerarCondicaoParaObjetosSemanticos(PesquisaVisualCondicao condicao, Modelo modeloColab)
        {
            var sufixoObjetoNomeCampo = "";
            var nomeCampoSemantico = GetNomeCampoSemanticoCondicao(condicao, modeloColab);
            string valorCondicao1 = null;
            string valorCondicao2 = null;
            var bancoDeDados = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            AtributoModelo atributo = null;

            // Entity attributes are looked up in the model entity first and then among the default
            // entity attributes, and the column is qualified by the entity Guid alias.
            if (condicao.Objeto is Entidade)
            {
                var modelo1 = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ((Entidade)condicao.Objeto).EntidadeModelo.TipoSemantico);

                if (modelo1 == null)
                    return string.Empty;

                sufixoObjetoNomeCampo = ((Entidade)condicao.Objeto).Guid;
                atributo = modelo1.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributo == null)
                    atributo = AtributoHelper.GetAtributosPadraoEntidade(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                // Link attributes are looked up in the model link first and then among the default
                // link attributes; either way the column is qualified by the Guid plus "lig" alias
                // of the joined attribute table.
                var modelo1 = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ((Ligacao)condicao.Objeto).LigacaoModelo.TipoSemantico);

                if (modelo1 == null)
                    return string.Empty;

                atributo = modelo1.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);

                if (atributo != null)
                    sufixoObjetoNomeCampo = ((Ligacao)condicao.Objeto).Guid + "lig";
                else
                {
                    atributo = AtributoHelper.GetAtributosPadraoLigacao(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributo != null)
                        sufixoObjetoNomeCampo = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
            }

            if (atributo != null)
            {
                // Both values pass through TransformarValorDeCondicao using the resolved
                // attribute; only the Entre case reads the second value.
                valorCondicao1 = TransformarValorDeCondicao(atributo, condicao.Valor1, false);
                valorCondicao2 = TransformarValorDeCondicao(atributo, condicao.Valor2, false);
            }

            // This also covers an object that is neither an Entidade nor a Ligacao, because
            // atributo is still null for it.
            if (atributo == null)
                return string.Empty;

            string strCondicao;
            // The operator text is mapped to OperadorPesquisa, and each case returns its predicate
            // directly.
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    // Postgre uses ILIKE so the match ignores letter case, while the other servers
                    // use LIKE; a value "Ana" gives ILIKE 'Ana%' and matches "ana maria".
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " ILIKE '" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " LIKE '" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.Contem:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " ILIKE '%" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " LIKE '%" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    return strCondicao;

                // On Postgre, NOT ILIKE with no wildcards acts as a case-insensitive inequality;
                // the other servers use a plain <>.
                case OperadorPesquisa.DiferenteDe:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT ILIKE '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " <> '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.Entre:
                    // BETWEEN includes both bounds, and both values are written as quoted
                    // literals.
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " BETWEEN '" + valorCondicao1 + "' AND '" + valorCondicao2 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.EstaNaLista:
                    // The list text comes from GerarCondicaoParaLista, built from the transformed
                    // first value.
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " IN (" + GerarCondicaoParaLista(valorCondicao1) + ")" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.EstaVazio:
                    // The empty and not-empty tests ignore both values and check only for NULL.
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " IS NULL" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.IgualA:
                    {
                        // On Postgre, text, memo and hyperlink attributes compare with ILIKE to
                        // ignore letter case, and other types use =; the other servers always use
                        // =.
                        if (bancoDeDados == BancoDeDados.Postgre)
                            if (atributo.Tipo == TipoDeDado.Texto || atributo.Tipo == TipoDeDado.Memorando || atributo.Tipo == TipoDeDado.Memorando || atributo.Tipo == TipoDeDado.Hiperlink)
                            {
                                strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " ILIKE '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                            }
                            else
                            {
                                strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " = '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                            }
                        else
                            strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " = '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    }
                    return strCondicao;

                case OperadorPesquisa.MaiorQue:
                    // Ordering comparisons always quote the value as a literal, the same way as
                    // the other cases.
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " > '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.MenorQue:
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " < '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.MaiorOuIgualA:
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " >= '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.MenorOuIgualA:
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " <= '" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.NaoComecaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT ILIKE '" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT LIKE '" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.NaoContem:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT ILIKE '%" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT LIKE '%" + valorCondicao1 + "%'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.NaoEstaVazio:
                    strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " IS NOT NULL" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.NaoTerminaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT ILIKE '%" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " NOT LIKE '%" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                case OperadorPesquisa.TerminaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " ILIKE '%" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    else
                        strCondicao = condicao.AbreParenteses + "\"" + sufixoObjetoNomeCampo + "\"." + nomeCampoSemantico + " LIKE '%" + valorCondicao1 + "'" + condicao.FechaParenteses;
                    return strCondicao;

                default:
                    // An operator that maps to no case above gives an empty predicate.
                    return "";
            }
        }

        #endregion Condição para valores semânticos
    }
}
