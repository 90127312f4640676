/*
 * Builds the SQL for a visual search's "sum" conditions on a link. Links are grouped by the
 * unordered pair of entities they join, and only pairs whose summed properties pass a HAVING
 * clause are kept. GerarCondicaoDeSomaParaLigacao calls GerarTempTableSQL and puts the temp-table
 * script in front of the caller's statement, so the table exists before it is read. The rest of
 * the file filters result tables by segmentation permissions, deletes selected board items
 * together with their conditions in Condicoes, searches the selected temporary databases, and
 * orders entities and links. Every SQL builder reads the database type from
 * App.ConfiguracaoCaseboard and the user's groups from App.UsuarioLogado.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.BLL;
    using _solrezo.Caseboard.DAL;
    using _solrezo.Caseboard.Entities;
    using _solrezo.UTILS;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using Newtonsoft.Json;
    using Syncfusion.Windows.Shared;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using _solrezo.Languages;

    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Gera a condicao pro de soma pro SQL com tempTable.
        /// </summary>
        /// <param name="schema">Schema do banco (o padrao é public)</param>
        /// <param name="condicoesDeSoma">Todas as condicoes do som que iram ser avaliadas</param>
        private string GerarCondicaoDeSomaParaLigacao(string schema, List<PesquisaVisualCondicao> condicoesDeSoma, string instrucaoSQL)
        {
            string condicoes = "";
            // First() throws when the list is empty. The link, its Guid and its table all come
            // from the first condition and are used for every condition in the list.
            Ligacao ligacao = (Ligacao)condicoesDeSoma.First().Objeto;
            Entidade entidadeA = ligacao.EntidadeA;
            Entidade entidadeB = ligacao.EntidadeB;
            string guidLigacao = ligacao.Guid;            
            string guidEntidadeA = ligacao.EntidadeA.Guid;
            string guidEntidadeB = ligacao.EntidadeB.Guid;
            string createTempTable = "";
            // The analysis server's database type picks the SQL dialect below. Any type not
            // handled leaves condicoes empty at this point.
            var bancoAnalise = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise;
            // The temp table is named after the link's Guid. If the statement already names it, an
            // earlier sum on the same link created it, so the script is not added again; a second
            // CREATE with the same name in one session would fail.
            if (!instrucaoSQL.Contains("TempTable" + guidLigacao) && !instrucaoSQL.Contains("#TempTable" + guidLigacao))
            {
                createTempTable = GerarTempTableSQL(schema, guidLigacao, ligacao.LigacaoModelo.NomeTabelaBanco);
            }
            if (bancoAnalise.Tipo == BancoDeDados.Postgre || bancoAnalise.Tipo == BancoDeDados.Oracle)
            {
                // The condition keeps a link row when its ID is in the temp table under a pair key
                // that survives the grouped HAVING subquery built below.
                condicoes = "\"" + guidLigacao + "\".ID IN (";
                condicoes += "SELECT DISTINCT idLigacao FROM TempTable" + guidLigacao + " ";
                condicoes += "WHERE idsEntidades IN (";
                condicoes += "SELECT idagrupado FROM (";
                // The pair key puts the smaller entity ID first. EntidadeAID 42 with EntidadeBID 7
                // gives "742", and 7 with 42 also gives "742", so both directions of a link fall
                // in the same group.
                condicoes += "SELECT CASE WHEN " + schema + "cbLigacoes.EntidadeAID < " + schema + "cbLigacoes.EntidadeBID " +
                    "THEN (CAST(" + schema + "cbLigacoes.EntidadeAID AS VARCHAR) || CAST(" + schema + "cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicoes += "ELSE (CAST(" + schema + "cbLigacoes.EntidadeBID AS VARCHAR) || CAST(" + schema + "cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicoes += "END AS \"idagrupado\", ";
            }
            else if (bancoAnalise.Tipo == BancoDeDados.SqlServer)
            {
                // SQL Server reads the same key from a local "#" temp table and concatenates with
                // "+" instead of "||".
                condicoes = "\"" + guidLigacao + "\".ID IN (";
                condicoes += "SELECT DISTINCT idLigacao FROM #TempTable" + guidLigacao + " ";
                condicoes += "WHERE idsEntidades IN (";
                condicoes += "SELECT idAgrupado FROM (";
                condicoes += "SELECT CASE WHEN " + schema + "cbLigacoes.EntidadeAID < " + schema + "cbLigacoes.EntidadeBID " +
                    "THEN (CAST(" + schema + "cbLigacoes.EntidadeAID AS VARCHAR) + CAST(" + schema + "cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicoes += "ELSE (CAST(" + schema + "cbLigacoes.EntidadeBID AS VARCHAR) + CAST(" + schema + "cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicoes += "END AS \"IdAgrupado\", ";
            }
            else if (bancoAnalise.Tipo == BancoDeDados.MySQL || bancoAnalise.Tipo == BancoDeDados.MariaDB)
            {
                // MySQL and MariaDB build the key with CONCAT over CAST AS CHAR.
                condicoes = "\"" + guidLigacao + "\".ID IN (";
                condicoes += "SELECT DISTINCT idLigacao FROM TempTable" + guidLigacao + " ";
                condicoes += "WHERE idsEntidades IN (";
                condicoes += "SELECT idAgrupado FROM (";
                condicoes += "SELECT CASE WHEN " + schema + "cbLigacoes.EntidadeAID < " + schema + "cbLigacoes.EntidadeBID " +
                    "THEN CONCAT(CAST(" + schema + "cbLigacoes.EntidadeAID AS CHAR), CAST(" + schema + "cbLigacoes.EntidadeBID AS CHAR)) ";
                condicoes += "ELSE CONCAT(CAST(" + schema + "cbLigacoes.EntidadeBID AS CHAR), CAST(" + schema + "cbLigacoes.EntidadeAID AS CHAR)) ";
                condicoes += "END AS \"IdAgrupado\", ";
            }
            // Tracks the columns already selected, so two conditions on the same property add one
            // column to the subquery but still give two HAVING terms.
            List<string> propriedadesUtilizada = new List<string>();
            foreach (PesquisaVisualCondicao condicao in condicoesDeSoma)
            {
                // Ter o nome da propriedade sem o objeto para utilizar somente no "group by"
                string nomeDaPropriedadeDaCondicao = GetNomeCampoCondicao(condicao);
                // The result decides how the column is written: "Schema" qualifies it with the
                // link-table alias, "Padrão" writes it bare.
                string localizacaoCampo = VerificaLocalizacaoCampo(condicao);            

                if (!propriedadesUtilizada.Contains(nomeDaPropriedadeDaCondicao))
                {
                     propriedadesUtilizada.Add(nomeDaPropriedadeDaCondicao);
                    // necessario tratar as virgula, nao pode ser a ultima.
                    if (condicoesDeSoma.First() != condicao)
                    {
                        condicoes += ", ";
                    }

                    if (localizacaoCampo == "Schema")
                    {
                        // The link table is aliased by its Guid in the join below, so
                        // "guid".Column resolves to that table's column.
                        condicoes = condicoes + "\"" + guidLigacao + "\"." + nomeDaPropriedadeDaCondicao + " AS \"" + nomeDaPropriedadeDaCondicao + "\"" ;
                    }
                    else if (localizacaoCampo == "Padrão")
                    {
                        condicoes = condicoes + nomeDaPropriedadeDaCondicao + " AS \"" + nomeDaPropriedadeDaCondicao + "\"";
                    }
                }
            }

            // Nao interessa se a ligacao esta ocultada, o grupoID da ligacao e do usuario,
            // O que importa é que a segmentacao da ligacao e dos objetos dela tbm.

            string idGruposUsuario = String.Join(",", App.UsuarioLogado.GruposUsuarioPertence);

            condicoes = condicoes + "FROM " + schema + "cbLigacoes ";
            // Joins the link's own table to cbLigacoes by ID under the Guid alias, which the outer
            // "guid".ID and the Schema columns refer to.
            condicoes = condicoes + "INNER JOIN " + schema + ligacao.LigacaoModelo.NomeTabelaBanco + " \"" + guidLigacao + "\" ON " + schema + "cbLigacoes.ID = \"" + guidLigacao + "\".ID ";

            // The LEFT JOIN keeps links with no segmentation row, giving a NULL grupoID that the
            // filter below accepts.
            condicoes += "LEFT JOIN " + schema + "cbSegmentacaoLigacao ON " + schema + "cbSegmentacaoLigacao.ligacaoID = " + schema + "cbLigacoes.ID ";
            // Only rows of this link's table are kept, since cbLigacoes holds links of many
            // tables.
            condicoes = condicoes + "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacao.LigacaoModelo.NomeTabelaBanco + "' ";
            // A row passes when its segmentation is for one of the user's groups and not marked
            // naoVisualizar, when it has no segmentation, or when its segmentation belongs only to
            // other groups.
            condicoes = condicoes + "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + idGruposUsuario + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = '0') ";
            condicoes = condicoes + "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
            condicoes = condicoes + "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + idGruposUsuario + "))) ";
            
            condicoes += "AS \"agrupamento\" ";
            // Grouping by the pair key makes each SUM cover every link between the same two
            // entities.
            condicoes += "GROUP BY idAgrupado ";

            foreach (PesquisaVisualCondicao condicao in condicoesDeSoma)
            {
                // Ter o nome da propriedade sem o objeto para utilizar somente no "having" e no "group by"
                string nomeDaPropriedadeDaCondicao = GetNomeCampoCondicao(condicao);
                // The connective is compared in lower case, so "E", "and" or "OU" all match. A
                // null connective stays null and is treated as AND.
                string preposicao = condicao.EOu == null ? null : condicao.EOu.ToLower();
                // Only the parenthesis characters typed in the condition are kept; a null value
                // concatenates as nothing.
                string abreParenteses = FiltrarParenteses(condicao.AbreParenteses, '(');
                string fechaParenteses = FiltrarParenteses(condicao.FechaParenteses, ')');

                // Operador ( Se for a primeira condicao da soma nao tem operador, os demais
                // operadores vem no obj de acordo com o cbo)
                if (condicoesDeSoma.First() == condicao)
                {
                    // The first condition opens the HAVING clause and its connective is ignored.
                    condicoes = condicoes + "HAVING " + abreParenteses + "SUM(\"" + nomeDaPropriedadeDaCondicao + "\") ";
                }

                else if (String.IsNullOrEmpty(preposicao) || (preposicao == "e" || preposicao == "and"))
                {
                    // A missing connective, "e" or "and" joins the term with AND.
                    condicoes = condicoes + " AND " + abreParenteses + "SUM(\"" + nomeDaPropriedadeDaCondicao + "\") ";
                }

                else if (preposicao == "ou" || preposicao == "or")
                {
                    // "ou" or "or" joins the term with OR.
                    condicoes = condicoes + " OR " + abreParenteses + "SUM(\"" + nomeDaPropriedadeDaCondicao + "\") ";
                }

                // Each sum is compared with a quoted literal whose single quotes are doubled. An
                // operator not listed in this switch appends no comparison.
                switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
                {
                    // Diferente de
                    case OperadorPesquisa.DiferenteDe:
                        condicoes = condicoes + "<> '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;

                    // Intervalo de
                    case OperadorPesquisa.Entre:
                        // BETWEEN includes both ends, so Valor1 10 and Valor2 20 accept sums of 10
                        // and 20.
                        condicoes = condicoes + "BETWEEN '" + EscaparValorLiteralSQL(condicao.Valor1) + "' AND '" + EscaparValorLiteralSQL(condicao.Valor2) + "'";
                        break;
                    // Igual a
                    case OperadorPesquisa.IgualA:
                        condicoes = condicoes + "= '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;

                    // Maior que
                    case OperadorPesquisa.MaiorQue:
                        condicoes = condicoes + "> '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;

                    // Menor que
                    case OperadorPesquisa.MenorQue:
                        condicoes = condicoes + "< '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;

                    // Maior ou Igual a
                    case OperadorPesquisa.MaiorOuIgualA:
                        condicoes = condicoes + ">= '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;

                    // Menor ou Igual a
                    case OperadorPesquisa.MenorOuIgualA:
                        condicoes = condicoes + "<= '" + EscaparValorLiteralSQL(condicao.Valor1) + "'";
                        break;
                }

                // Closing parentheses go after the comparison, pairing with any opened before SUM
                // on this or earlier terms.
                condicoes = condicoes + fechaParenteses;

                // After the last term the two IN subqueries are closed; for Postgre a semicolon
                // also ends the statement.
                if (condicoesDeSoma.Last() == condicao)
                {
                    if (bancoAnalise.Tipo == BancoDeDados.Postgre)
                    {
                        condicoes = condicoes + ")); ";
                    }
                    else if (bancoAnalise.Tipo == BancoDeDados.SqlServer)
                    {
                        condicoes = condicoes + ")) ";
                    }
                    else if (bancoAnalise.Tipo == BancoDeDados.MySQL || bancoAnalise.Tipo == BancoDeDados.MariaDB)
                    {
                        condicoes = condicoes + ")) ";
                    }
                }
            }
            
            // The temp-table script comes first so the table is filled before instrucaoSQL and the
            // condition read it.
            return createTempTable + instrucaoSQL + condicoes;
        }

        /// <summary>
        /// Dobra as aspas simples do valor para que ele fique dentro do literal SQL.
        /// </summary>
        private static string EscaparValorLiteralSQL(object valor)
        {
            // "O'Brien" becomes "O''Brien". A null value returns null, which concatenates as
            // empty, giving the literal ''.
            return valor?.ToString()?.Replace("'", "''");
        }

        /// <summary>
        /// Mantem somente os caracteres de parenteses informados no texto da condicao.
        /// </summary>
        private static string FiltrarParenteses(string texto, char parentese)
        {
            // With '(' the text "((a" gives "((" and "a)" gives an empty string; null stays null.
            return texto == null ? null : new string(texto.Where(c => c == parentese).ToArray());
        }

        private string GerarCondicaoDeDirecaoParaLigacao(LigacaoVisual ligacao)
        {           
            return "";
        }

        /// <summary>
        /// Gera o script da criacao da TempTable do lado do banco de dados.
        /// </summary>
        /// <param name="idLigacao">ID da ligacao pra ser usado no nome da tabela, Eles sao concatenados.</param>
        /// <param name="nomeTabelaLigacao">nome da tabela no banco de dados</param>
        private string GerarTempTableSQL(string schema, string idLigacao, string nomeTabelaLigacao)
        {
            // Holds the script; it stays empty for database types not handled below.
            string condicoesTempTable = "";
            BancoDeDados bancoAnalise = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            // Group IDs joined by commas for the same segmentation filter the sum query uses.
            string idsDosGruposClienteSeparadosPorVirgula = String.Join(",", App.UsuarioLogado.GruposUsuarioPertence);

            if (bancoAnalise == BancoDeDados.Postgre || bancoAnalise == BancoDeDados.Oracle)
            {
                // Postgre and Oracle use CREATE TEMP TABLE. Each row holds a link ID and its pair
                // key in an 18-character column.
                condicoesTempTable = "CREATE TEMP TABLE " + "TempTable" + idLigacao + " (idLigacao INT, idsEntidades VARCHAR(18)); ";

                condicoesTempTable = condicoesTempTable + "INSERT INTO " + "TempTable" + idLigacao + "(idLigacao, idsEntidades) ";

                // The pair key uses the same smaller-ID-first formula as the sum query, so the
                // keys in both match.
                condicoesTempTable = condicoesTempTable + "SELECT \"" + idLigacao + "\".ID, ";
                condicoesTempTable = condicoesTempTable + "CASE WHEN \"" + idLigacao + "\".EntidadeAID < \"" + idLigacao + "\".EntidadeBID " +
                    "THEN (CAST(\"" + idLigacao + "\".EntidadeAID AS VARCHAR) || CAST(\"" + idLigacao + "\".EntidadeBID AS VARCHAR)) ";
                condicoesTempTable = condicoesTempTable + "ELSE (CAST(\"" + idLigacao + "\".EntidadeBID AS VARCHAR) || CAST(\"" + idLigacao + "\".EntidadeAID AS VARCHAR)) END ";

                // cbLigacoes is aliased by the link's Guid, the alias the SELECT and WHERE above
                // and below refer to.
                condicoesTempTable = condicoesTempTable + "FROM cbLigacoes \"" + idLigacao + "\" ";

                // Where verificando se a ligacao nao esta sendo ocultada.
                // Left join para usar somente uma tabela e as ligacoes segmentadas como nao visualizar sejam tornadas null.
                // Para que as ligacoes tornadas null nem sejam analisadas.
                condicoesTempTable = condicoesTempTable + "LEFT JOIN " + schema + "cbSegmentacaoLigacao ON " + schema + "cbSegmentacaoLigacao.ligacaoID = \"" + idLigacao + "\".ID ";
                // Only links of the given table are copied.
                condicoesTempTable = condicoesTempTable + "WHERE \"" + idLigacao + "\".NomeTabela = '" + nomeTabelaLigacao + "' ";
                // Postgre and Oracle compare naoVisualizar with the literal FALSE.
                condicoesTempTable = condicoesTempTable + "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + idsDosGruposClienteSeparadosPorVirgula + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = FALSE) ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + idsDosGruposClienteSeparadosPorVirgula + ")); ";
            }
            else if (bancoAnalise == BancoDeDados.SqlServer)
            {
                // The "#" prefix makes it a SQL Server local temp table, matching the "#TempTable"
                // name the sum query reads.
                condicoesTempTable = "CREATE TABLE " + "#TempTable" + idLigacao + " (idLigacao INT, idsEntidades VARCHAR(18)) ";

                condicoesTempTable = condicoesTempTable + "INSERT INTO " + "#TempTable" + idLigacao + "(idLigacao, idsEntidades) ";

                condicoesTempTable = condicoesTempTable + "SELECT \"" + idLigacao + "\".ID, ";
                condicoesTempTable = condicoesTempTable + "CASE WHEN \"" + idLigacao + "\".EntidadeAID < \"" + idLigacao + "\".EntidadeBID " +
                    "THEN (CAST(\"" + idLigacao + "\".EntidadeAID AS VARCHAR) + CAST(\"" + idLigacao + "\".EntidadeBID AS VARCHAR)) ";
                condicoesTempTable = condicoesTempTable + "ELSE (CAST(\"" + idLigacao + "\".EntidadeBID AS VARCHAR) + CAST(\"" + idLigacao + "\".EntidadeAID AS VARCHAR)) END ";

                condicoesTempTable = condicoesTempTable + "FROM " + schema + "cbLigacoes \"" + idLigacao + "\" ";

                // Where verificando se a ligacao nao esta sendo ocultada.
                condicoesTempTable = condicoesTempTable + "LEFT JOIN " + schema + "cbSegmentacaoLigacao ON " + schema + "cbSegmentacaoLigacao.ligacaoID = \"" + idLigacao + "\".ID ";
                condicoesTempTable = condicoesTempTable + "WHERE \"" + idLigacao + "\".NomeTabela = '" + nomeTabelaLigacao + "' ";
                // SQL Server compares naoVisualizar with '0'.
                condicoesTempTable = condicoesTempTable + "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + idsDosGruposClienteSeparadosPorVirgula + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = '0') ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + idsDosGruposClienteSeparadosPorVirgula + ")); ";
            }
            else if (bancoAnalise == BancoDeDados.MySQL || bancoAnalise == BancoDeDados.MariaDB)
            {
                // MySQL and MariaDB use CREATE TEMPORARY TABLE under the same name without "#".
                condicoesTempTable = "CREATE TEMPORARY TABLE " + "TempTable" + idLigacao + " (idLigacao INT, idsEntidades VARCHAR(18)); ";

                condicoesTempTable = condicoesTempTable + "INSERT INTO " + "TempTable" + idLigacao + "(idLigacao, idsEntidades) ";

                condicoesTempTable = condicoesTempTable + "SELECT \"" + idLigacao + "\".ID, ";
                condicoesTempTable = condicoesTempTable + "CASE WHEN \"" + idLigacao + "\".EntidadeAID < \"" + idLigacao + "\".EntidadeBID " +
                    "THEN CONCAT(CAST(\"" + idLigacao + "\".EntidadeAID AS CHAR), CAST(\"" + idLigacao + "\".EntidadeBID AS CHAR)) ";
                condicoesTempTable = condicoesTempTable + "ELSE CONCAT(CAST(\"" + idLigacao + "\".EntidadeBID AS CHAR), CAST(\"" + idLigacao + "\".EntidadeAID AS CHAR)) END ";

                condicoesTempTable = condicoesTempTable + "FROM " + schema + "cbLigacoes \"" + idLigacao + "\" ";

                // Where verificando se a ligacao nao esta sendo ocultada.
                condicoesTempTable = condicoesTempTable + "LEFT JOIN " + schema + "cbSegmentacaoLigacao ON " + schema + "cbSegmentacaoLigacao.ligacaoID = \"" + idLigacao + "\".ID ";
                condicoesTempTable = condicoesTempTable + "WHERE \"" + idLigacao + "\".NomeTabela = '" + nomeTabelaLigacao + "' ";
                // MySQL and MariaDB compare naoVisualizar with the number 0.
                condicoesTempTable = condicoesTempTable + "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + idsDosGruposClienteSeparadosPorVirgula + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = 0) ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicoesTempTable = condicoesTempTable + "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + idsDosGruposClienteSeparadosPorVirgula + ")); ";
            }
            // An empty string means no script is put in front of the statement.
            return condicoesTempTable;
        }

        private void AplicarSegmentacaoAosResultados(DataTable dtResultados, List<string> tipoObjetoPesquisado)
        {
            // Each column is checked on its own; tipoObjetoPesquisado must have one entry per
            // column, matched by index.
            for (int i = 0; i < dtResultados.Columns.Count; i++)
            {
                // Lista com todos os ids em uma coluna do dataTable.
                List<long> idsColuna = new List<long>();

                foreach (DataRow dtRow in dtResultados.Rows)
                {
                    // Collects the column's distinct IDs. Every cell must be convertible to Int64.
                    // Rows removed for earlier columns are no longer read here.
                    if (!idsColuna.Contains(Convert.ToInt64(dtRow[i])))
                    {
                        idsColuna.Add(Convert.ToInt64(dtRow[i]));
                    }
                }

                // A type other than "Entidade" or "Ligacao" leaves this table empty, so nothing is
                // removed for that column.
                DataTable dtPermissoes = new DataTable();
                
                // Pega os usuarios com segmentacao que tem os dados visiveis de cada ID.
                if (tipoObjetoPesquisado[i] == "Entidade")
                {
                    // Entity and link IDs are checked with separate permission queries.
                    dtPermissoes = SegmentacaoBO.GetPermissaoVisualizarObjeto(idsColuna, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }
                else if (tipoObjetoPesquisado[i] == "Ligacao")
                {
                    dtPermissoes = SegmentacaoBO.GetPermissaoVisualizarLigacao(idsColuna, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }


                // Verificando se esta segmentado como ocultado para o usuario e esconde do resultado da pesquisa.
                if (dtPermissoes.Rows.Count > 0)
                {
                    foreach (DataRow row in dtPermissoes.Rows)
                    {
                        // Column 1 of a permission row is the hide flag and column 0 the ID it
                        // applies to.
                        if (Convert.ToBoolean(row[1]))
                        {
                            // Select builds a filter such as "Col = 15" and returns a snapshot of
                            // the matching rows, so they can be removed one by one.
                            var itemsToRemove = dtResultados.Select(dtResultados.Columns[i].ColumnName + " = " + row[0]);
                            foreach (DataRow rowRemove in itemsToRemove)
                                dtResultados.Rows.Remove(rowRemove);
                        }
                    }
                }
            }
        }

        private void ExcluirSelecionados()
        {
            // For each selected entity, conditions on its links and on the entity itself are
            // dropped, since those objects leave the board.
            foreach (EntidadeVisual entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas())
            {
                foreach (LigacaoVisual ligacaoExcluir in entidadeVisualSelecionada.LigacoesVisuais)
                {
                    // ToList takes the matches first, so Condicoes can be changed while they are
                    // removed.
                    List<PesquisaVisualCondicao> condicoesARemover = Condicoes.Where(con => con.ObjetoGuid == ligacaoExcluir.Ligacao.Guid).ToList();
                    for (int i = 0; i < condicoesARemover.Count; i++)
                    {
                        Condicoes.Remove(condicoesARemover[i]);
                    }
                }
                // Removes conditions whose ObjetoGuid is the entity's own Guid.
                List<PesquisaVisualCondicao> condicoesARemoverDaLigacao = Condicoes.Where(con => con.ObjetoGuid == entidadeVisualSelecionada.Entidade.Guid).ToList();
                for (int i = 0; i < condicoesARemoverDaLigacao.Count; i++)
                {
                    Condicoes.Remove(condicoesARemoverDaLigacao[i]);
                }
            }                
            // Selected links are handled separately, because a link can be selected without either
            // of its entities.
            foreach(LigacaoVisual ligacaoVisualSelecionada in Board.GetLigacoesVisuaisSelecionadas(true))
            {
                List<PesquisaVisualCondicao> condicoesARemover = Condicoes.Where(con => con.ObjetoGuid == ligacaoVisualSelecionada.Ligacao.Guid).ToList();
                for (int i = 0; i < condicoesARemover.Count; i++)
                {
                    Condicoes.Remove(condicoesARemover[i]);
                }
            }
            // The board deletion comes after the condition cleanup, so the entities'
            // LigacoesVisuais are still readable above.
            Board.ExcluirSelecionados();
            Board.Editado = true;
            // Clearing ItemsSource first makes the grid drop its old binding before the new
            // filtered sequence is set.
            dgVisualizarCondicoes.ItemsSource = null;
            // Count and set conditions stay in Condicoes but are not shown in this grid.
            dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoContagem && con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto);
        }

        /// <summary>
        /// Faz a pesquisa nos bancos temporarios selecionados na sessao e adiciona os resultados nas listas recebidas.
        /// </summary>
        /// <param name="entidadesResultadoBusca"></param>
        /// <param name="ligacoesResultadoBusca"></param>
        private void PesquisarBancosTemporarios(List<Entidade> entidadesResultadoBusca, List<Ligacao> ligacoesResultadoBusca)
        {
            // Only temporary databases marked as selected for the session are searched.
            foreach (BancoTemporario banco in App.ConfiguracaoCaseboard.BancosTemporarios.Where(ban => ban.SelecionadoSessaoCaseboard))
            {
                // Cancellation is checked before each database, so a cancel stops the loop between
                // databases.
                App.VerificaCancelamentoDeTarefa();
                // Invoke runs the progress label update on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Message("Pesquisando_nos_bancos_temporarios") + ": " + banco.Nome);
                }));

                List<Entidade> entidadesEncontradasBancoTemporario = new List<Entidade>();
                List<Ligacao> ligacoesEncontradasBancoTemporario = new List<Ligacao>();
                (entidadesEncontradasBancoTemporario, ligacoesEncontradasBancoTemporario) = PesquisarBancoCaseboard(banco);
                // Results are added to the caller's lists, so they add up across databases;
                // duplicates are kept.
                entidadesResultadoBusca.AddRange(entidadesEncontradasBancoTemporario);
                ligacoesResultadoBusca.AddRange(ligacoesEncontradasBancoTemporario);
            }
        }

        private List<EntidadeVisual> GetEntidadesVisuaisOrdenadasPorQuantidadeDeLigacoes(List<EntidadeVisual> entidadesVisuaisPesquisa)
        {
            // OrderByDescending is stable, so entities with the same link count keep their input
            // order.
            return entidadesVisuaisPesquisa.OrderByDescending(ent => ent.LigacoesVisuais.Count()).ToList();
        }

        private List<LigacaoVisual> GetLigacoesVisuaisOrdenadasPelasEntidades(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> LigacoesVisuaisOrdenadas)
        {
            // ligacoesVisuaisResult is the same list instance as LigacoesVisuaisOrdenadas, not a
            // copy, and that instance is returned.
            List<LigacaoVisual> ligacoesVisuaisResult = LigacoesVisuaisOrdenadas;
            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                // ToList takes the entity's links first, so the list can be added to inside the
                // loop.
                foreach (LigacaoVisual ligacaoDaEntidade in ligacoesVisuaisResult.Where((LigacaoVisual lig) => lig.Ligacao.EntidadeA.Guid == entidadeVisual.Entidade.Guid || lig.Ligacao.EntidadeB.Guid == entidadeVisual.Entidade.Guid).ToList())
                {
                    // A link is added only if no link with the same Guid is already in the list.
                    if (LigacoesVisuaisOrdenadas.FirstOrDefault(lig => lig.Ligacao.Guid == ligacaoDaEntidade.Ligacao.Guid) == null)
                    {
                        LigacoesVisuaisOrdenadas.Add(ligacaoDaEntidade);
                    }
                }
            }
            return LigacoesVisuaisOrdenadas;
        }
    }
}
