/*
 * Turns the search pattern drawn on the board (entities, the links between them, and the
 * conditions in Condicoes) into one SQL SELECT. It runs that query on the analysis server, or on a
 * temporary database when one is given, and turns the returned ID columns back into Entidade and
 * Ligacao objects. The SELECT has one ID column per drawn entity and then one per drawn link, and
 * a GUID-to-column map built at the same time is what ties result columns back to board objects
 * afterwards. FROM chains joins through the generic cbLigacoes table, and WHERE is appended in a
 * fixed order: link-table filters, then field, set, count and sum conditions, then temp-table
 * drops. Any exception is caught, shown on the UI thread and flagged in ErroNaPesquisa.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using DocumentFormat.OpenXml.Wordprocessing;
using ExcelDataReader;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.PdfViewer;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Returns the entities and links found for the current board. A non-null bancoTemporario
        /// switches both the query and the object loading to the temporary database, and it skips
        /// segmentation. On an exception the method still returns, with whatever it had loaded so
        /// far.
        /// </summary>
        public (List<Entidade> Entidades, List<Ligacao> Ligacoes) PesquisarBancoCaseboard(BancoTemporario? bancoTemporario = null)
        {
            // Filled with entities that are marked as output. Also used below as the pool of known
            // entities when links are rebuilt.
            var entidadesResultado = new List<Entidade>();
            var ligacoesResultado = new List<Ligacao>();

            try
            {
                // Schema prefix placed directly in front of every table name in FROM, with nothing
                // in between, so it must already carry any separator it needs.
                var schema = App.ConfiguracaoCaseboard.ConexaoServidorAnalise.GetSchema();
                var entidadesAlias = new List<string>();
                var tabelasBanco = new List<string>();
                var aliases = new List<string>();
                var aliasCriados = new List<string>();

                string nomeTabelaA, nomeTabelaB, nomeTabelaLigacao, aliasA, aliasB, aliasLigacao;
                // Maps each board GUID to the index of its ID column in the SELECT. Entities come
                // first, then links, so with entities E1 and E2 and link L1 the SELECT is "E1".ID,
                // "E2".ID, "L1".ID and the map is E1→0, E2→1, L1→2. Values are boxed ints and are
                // unboxed with (int) when the rows are read.
                var selecoesPersonalizadasPorAlias = new Hashtable();
                // Collects entities loaded as link endpoints. They are not returned; they are only
                // offered to the link loaders so links can be attached to their ends.
                var segmentacoesPerson = new List<Entidade>();


                // Every alias in the query is the object's GUID wrapped in double quotes. This
                // keeps aliases unique per board object, even when two objects share a table.
                var entidadesVisual = Board.GetEntidadesVisuais();
                var primeira = true;
                // DISTINCT is applied to the whole tuple of IDs, so the same entity ID can still
                // appear in several rows when it combines with different partners.
                string selectClause = "SELECT DISTINCT ";
                var cont = 0;

                foreach (var entidade in entidadesVisual)
                {
                    aliasA = entidade.Entidade.Guid;
                    entidadesAlias.Add("Entidade");
                    tabelasBanco.Add(entidade.Entidade.EntidadeModelo.NomeTabelaBanco);
                    aliases.Add(aliasA);
                    // Saved before cont is incremented, so the stored value is the zero-based
                    // position of the column this iteration appends.
                    selecoesPersonalizadasPorAlias[aliasA] = cont;
                    cont++;

                    if (primeira)
                    {
                        // The first column is written without a leading comma. Every later one
                        // gets ", " before it.
                        selectClause += "\"" + aliasA + "\".ID";
                        primeira = false;
                    }
                    else
                    {
                        selectClause += ", \"" + aliasA + "\".ID";

                    }
                }

                // This list is consumed by the FROM loop below, while the later steps call
                // Board.GetLigacoesVisuais() again to get the full set.
                var ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();
                foreach (var ligacao in ligacoesVisuaisPesquisa)
                {
                    aliasLigacao = ligacao.Ligacao.Guid;
                    entidadesAlias.Add("Ligacao");
                    tabelasBanco.Add(ligacao.Ligacao.LigacaoModelo.NomeTabelaBanco);
                    aliases.Add(aliasLigacao);
                    selecoesPersonalizadasPorAlias[aliasLigacao] = cont;
                    cont++;

                    if (primeira)
                    {
                        selectClause += "\"" + aliasLigacao + "\".ID";
                        primeira = false;
                    }
                    else
                    {
                        selectClause += ", \"" + aliasLigacao + "\".ID";

                    }

                }

                // primeira is reset so that it now means the first table written in FROM, no
                // longer the first column.
                selectClause += " FROM ";
                primeira = true;

                // With no drawn links, FROM holds only the first entity's table under its GUID
                // alias.
                if (ligacoesVisuaisPesquisa.Count == 0 && entidadesVisual.Count() > 0)
                {
                    nomeTabelaA = schema + entidadesVisual.First().Entidade.EntidadeModelo.NomeTabelaBanco;
                    aliasA = entidadesVisual.First().Entidade.Guid;
                    selectClause += nomeTabelaA + " \"" + aliasA + "\"";
                }
                else
                {
                    // Each processed link is removed with RemoveAt and the index is stepped back.
                    // A link that does not yet touch an alias in FROM is kept for a later pass
                    // while another remaining link does, so the while loop runs until the list is
                    // empty.
                    // From here on this list is empty. The later steps that need the drawn links
                    // call Board.GetLigacoesVisuais() again.
                    while (ligacoesVisuaisPesquisa.Count > 0)
                    {
                        // Each pass scans the links still pending. Only the very first link
                        // processed takes the primeira branch and opens FROM.
                        for (int i = 0; i < ligacoesVisuaisPesquisa.Count; i++)
                        {
                            // aliasA and aliasB are the GUIDs of the link's two end entities, and
                            // they are also their aliases in the query.
                            aliasA = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeA.Guid;
                            aliasB = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeB.Guid;
                            aliasLigacao = ligacoesVisuaisPesquisa[i].Ligacao.Guid;
                            nomeTabelaA = schema + ligacoesVisuaisPesquisa[i].Ligacao.EntidadeA.EntidadeModelo.NomeTabelaBanco;
                            nomeTabelaB = schema + ligacoesVisuaisPesquisa[i].Ligacao.EntidadeB.EntidadeModelo.NomeTabelaBanco;
                            nomeTabelaLigacao = schema + ligacoesVisuaisPesquisa[i].Ligacao.LigacaoModelo.NomeTabelaBanco;

                            if (primeira)
                            {
                                // The first link opens FROM with entity A, then joins the generic
                                // cbLigacoes table under the link's alias. The join matches when A
                                // sits at either end, so the link's stored orientation does not
                                // matter.
                                selectClause += nomeTabelaA + " \"" + aliasA + "\"";
                                selectClause += " INNER JOIN " + schema + "cbLigacoes \"" + aliasLigacao + "\"";
                                selectClause += " ON (\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                selectClause += " OR \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";

                                // When both ends use the same table, B's join requires the ordered
                                // pair (A,B) or (B,A). Without this, B could match the same row as
                                // A through the "either end" test. For example, A.ID=3 and a link
                                // row EntidadeAID=3, EntidadeBID=8 then forces B.ID=8.
                                if (nomeTabelaA == nomeTabelaB)
                                {
                                    selectClause += " INNER JOIN " + nomeTabelaB + " \"" + aliasB + "\"";
                                    selectClause += " ON ((\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                    selectClause += " AND \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                    selectClause += " OR (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                    selectClause += " AND \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID))";
                                }
                                else
                                {
                                    // For different tables the ID spaces are separate, so matching
                                    // B against either end of the link row is enough.
                                    selectClause += " INNER JOIN " + nomeTabelaB + " \"" + aliasB + "\"";
                                    selectClause += " ON (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                    selectClause += " OR \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                }


                                // aliasCriados records which entity aliases are already in FROM.
                                // Later links are attached through these aliases, which keeps the
                                // joins connected.
                                aliasCriados.Add(aliasA);
                                aliasCriados.Add(aliasB);
                                primeira = false;
                            }
                            else
                            {
                                // Entity A is already in FROM, so the link joins through A. B is
                                // then either tied to the link or joined in fresh.
                                if (aliasCriados.Contains(aliasA))
                                {
                                    selectClause += " INNER JOIN " + schema + "cbLigacoes \"" + aliasLigacao + "\"";
                                    selectClause += " ON (\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                    selectClause += " OR \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";

                                    // Both ends already exist, for example when the drawing closes
                                    // a cycle. B is not joined again; an extra AND on the link's
                                    // ON clause also ties the link row to B.
                                    if (aliasCriados.Contains(aliasB))
                                    {
                                        selectClause += " AND (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                        selectClause += " OR \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                    }
                                    else
                                    {
                                        // Same rule as on the first link: a shared table needs the
                                        // ordered-pair match so A and B resolve to the two
                                        // different ends.
                                        if (nomeTabelaA == nomeTabelaB)
                                        {
                                            selectClause += " INNER JOIN " + nomeTabelaB + " \"" + aliasB + "\"";
                                            selectClause += " ON ((\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                            selectClause += " AND \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                            selectClause += " OR (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                            selectClause += " AND \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID))";
                                        }
                                        else
                                        {
                                            selectClause += " INNER JOIN " + nomeTabelaB + " \"" + aliasB + "\"";
                                            selectClause += " ON (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                            selectClause += " OR \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                        }

                                        // B is recorded only here, on the path where it was
                                        // actually joined.
                                        aliasCriados.Add(aliasB);
                                    }
                                }
                                else if (aliasCriados.Contains(aliasB))
                                {
                                    selectClause += " INNER JOIN " + schema + "cbLigacoes \"" + aliasLigacao + "\"";
                                    selectClause += " ON (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                    selectClause += " OR \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";

                                    if (nomeTabelaA == nomeTabelaB)
                                    {
                                        selectClause += " INNER JOIN " + nomeTabelaA + " \"" + aliasA + "\"";
                                        selectClause += " ON ((\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                        selectClause += " AND \"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                        selectClause += " OR (\"" + aliasB + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                        selectClause += " AND \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID))";
                                    }
                                    else
                                    {
                                        selectClause += " INNER JOIN " + nomeTabelaA + " \"" + aliasA + "\"";
                                        selectClause += " ON (\"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeAID";
                                        selectClause += " OR \"" + aliasA + "\".ID = \"" + aliasLigacao + "\".EntidadeBID)";
                                    }

                                    if (!aliasCriados.Contains(aliasA))
                                        aliasCriados.Add(aliasA);
                                }
                                else if (ligacoesVisuaisPesquisa.Any(l => aliasCriados.Contains(l.Ligacao.EntidadeA.Guid) || aliasCriados.Contains(l.Ligacao.EntidadeB.Guid)))
                                {
                                    // Not yet connected to an alias in FROM; retried on a later pass.
                                    continue;
                                }
                            }

                            // The link model's own table is joined, with the suffix "lig" on the
                            // link alias, only when some condition targets this link. This makes
                            // that table's columns available to the generated condition text while
                            // leaving links without conditions as plain cbLigacoes rows.
                            if (Condicoes.Any(cond => cond.ObjetoGuid == ligacoesVisuaisPesquisa[i].Ligacao.Guid)
                                && !string.IsNullOrEmpty(nomeTabelaLigacao))
                            {
                                selectClause += " INNER JOIN " + nomeTabelaLigacao + " \"" + aliasLigacao + "lig\"";
                                selectClause += " ON \"" + aliasLigacao + "\".ID = \"" + aliasLigacao + "lig\".ID ";
                            }

                            // Removing at i and stepping i back makes the next iteration read the
                            // element that slid into slot i. The continue above skips this, so a
                            // link left waiting keeps its place for the next pass of the while
                            // loop.
                            ligacoesVisuaisPesquisa.RemoveAt(i);
                            --i;
                        }
                    }
                }

                // These counts decide below whether each group of conditions opens WHERE or joins
                // it with AND.
                var countBool = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
                var countCont = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
                var countSoma = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
                var countUnico = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();

                var countRelacaoUnicatoR = ligacoesVisuaisPesquisa.Where(con => !string.IsNullOrEmpty(con.Ligacao.Direcao)).Count();

                // WHERE is opened here whenever a field condition exists or any link is drawn,
                // because every drawn link adds its own table filter just below.
                if (countBool > 0
                    || Board.GetLigacoesVisuais().Any())
                {
                    selectClause += " WHERE ";
                }

                var primeiraCondicao = true;

                foreach (LigacaoVisual ligacao in Board.GetLigacoesVisuais())
                {
                    if (primeiraCondicao)
                    {
                        primeiraCondicao = false;
                    }
                    else
                    {
                        selectClause += " AND ";
                    }

                    // cbLigacoes holds rows for many link types, and nometabela picks the rows of
                    // this link's model. Single quotes in the name are doubled so the SQL literal
                    // stays well formed.
                    selectClause += $"\"{ligacao.Ligacao.Guid}\".nometabela = '{ligacao.Ligacao.LigacaoModelo.NomeTabelaBanco?.Replace("'", "''")}'";
                }

                // Kept as a list because it is also passed to the count and sum generators.
                var condicoesSimples = Condicoes
                    .Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo)
                    .ToList();
                // Field conditions are grouped per board object and each group is wrapped in
                // parentheses. Groups are joined to each other, and to the link filters, with AND.
                foreach (var condicaoPorObjeto in condicoesSimples.GroupBy(cond => cond.ObjetoGuid))
                {
                    if (primeiraCondicao)
                    {
                        selectClause += " ( ";
                        primeiraCondicao = false;
                    }
                    else
                    {
                        selectClause += " AND ( ";
                    }

                    var primeiroWhereDoEntidade = true;
                    foreach (var condicao in condicaoPorObjeto)
                    {
                        // EOu is lowered so that "E", "AND", "Ou" and similar match. An empty or
                        // null value is read as AND.
                        string ou = condicao.EOu == null ? condicao.EOu : condicao.EOu.ToLower();

                        if (!primeiroWhereDoEntidade)
                        {
                            if (string.IsNullOrEmpty(ou) || ou == "e" || ou == "and")
                            {
                                selectClause += " AND ";
                            }
                            else if (ou == "ou" || ou == "or")
                            {
                                selectClause += " OR ";
                            }
                        }

                        // The flag tells the generator whether the SQL is meant for the temporary
                        // database rather than the analysis server.
                        selectClause += GerarCondicaoParaObjetos(condicao, bancoTemporario: bancoTemporario != null);

                        primeiroWhereDoEntidade = false;
                    }

                    selectClause += " ) ";
                }
                var condicoesDeConjunto = Condicoes
                    .Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto)
                    .ToList();

                var primeiroCondicaoWhere = true;
                // The set conditions open WHERE only when nothing before them did, meaning no
                // field conditions and no links. Otherwise they are prefixed with AND.
                if (countBool == 0 && countUnico > 0 && !Board.GetLigacoesVisuais().Any())
                {
                    selectClause += " WHERE ";
                }
                else if (countBool > 0 && countUnico > 0 || Board.GetLigacoesVisuais().Any())
                {
                    primeiroCondicaoWhere = false;
                }

                foreach (var unicaCondicao in condicoesDeConjunto)
                {
                    if (primeiroCondicaoWhere == false)
                    {
                        selectClause += " AND ";
                    }

                    // Set conditions are always joined with AND; their EOu is not read here.
                    selectClause += GerarCondicaoDeConjuntoParaObjetos(unicaCondicao);

                    primeiroCondicaoWhere = false;
                }

                var condicoesContagem = Condicoes
                    .Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem)
                    .ToList();

                var primeiraCondicaoContagem = true;
                // Same WHERE-or-AND decision as for set conditions, now also taking earlier set
                // conditions into account.
                if (countBool == 0 && countUnico == 0 && countCont > 0 && !Board.GetLigacoesVisuais().Any())
                {
                    selectClause += " WHERE ";
                }
                else if ((countBool > 0 || countUnico > 0) && countCont > 0 || Board.GetLigacoesVisuais().Any())
                {
                    primeiraCondicaoContagem = false;
                }

                // Holds the DROP TABLE statements for temporary tables that the link generators
                // create inside the query. It is appended once, at the very end of the SQL.
                var dropTable = "";
                foreach (var condicaoContagem in condicoesContagem)
                {
                    if (primeiraCondicaoContagem == false)
                    {
                        selectClause += " AND ";
                    }

                    if (condicaoContagem.Objeto is Entidade)
                    {
                        // Entity count conditions return a fragment, which is appended to the
                        // query.
                        selectClause += GerarCondicaoDeContagemParaEntidade(schema, condicaoContagem, condicoesSimples, bancoTemporario: bancoTemporario != null);
                    }
                    else if (condicaoContagem.Objeto is Ligacao)
                    {
                        // Link count conditions take the whole query built so far and return a
                        // full replacement, which is assigned to selectClause further down.
                        var clauseLigacaoCondicaoContagem = GerarCondicaoDeContagemParaLigacao(schema, condicaoContagem, condicoesSimples, selectClause);

                        var guid = condicaoContagem.ObjetoGuid;
                        // The Contains check adds each GUID's drop only once, even when the count
                        // and the sum sections both refer to the same link. Both naming forms are
                        // checked because the form depends on the database type.
                        if (!dropTable.Contains("DROP TABLE TempTable" + guid) && !dropTable.Contains("DROP TABLE #TempTable" + guid))
                        {
                            // Drop syntax per database type: Oracle and PostgreSQL get statements
                            // separated by semicolons, SQLite gets a plain statement, and SQL
                            // Server or Azure SQL use the #-prefixed name of a session temporary
                            // table.
                            switch (App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo)
                            {
                                case BancoDeDados.Oracle:
                                case BancoDeDados.Postgre:
                                    dropTable +=
                                        "; DROP TABLE TempTable" + guid + "; ";
                                    break;

                                case BancoDeDados.SQLite:
                                    dropTable +=
                                        "DROP TABLE TempTable" + guid + " ";
                                    break;

                                case BancoDeDados.SqlServer:
                                case BancoDeDados.AzureSQL:
                                    dropTable +=
                                        "DROP TABLE #TempTable" + guid + " ";
                                    break;
                            }
                        }

                        if (clauseLigacaoCondicaoContagem == null)
                            clauseLigacaoCondicaoContagem = "";

                        selectClause = clauseLigacaoCondicaoContagem;
                    }

                    primeiraCondicaoContagem = false;
                }

                var condicoesSoma = Condicoes
                    .Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma)
                    .ToList();

                // Tracks sum conditions already emitted. All sum conditions of one object are
                // generated together the first time that object is met.
                var condicoesSomaJaExecutadas = new List<PesquisaVisualCondicao>();

                var primeiraCondicaoSoma = true;
                if (countBool == 0
                    && countUnico == 0
                    && countCont == 0
                    && countSoma > 0
                    && !Board.GetLigacoesVisuais().Any())
                {
                    selectClause += " WHERE ";
                }
                else if ((countBool > 0
                            || countUnico > 0
                            || countCont > 0)
                            && countSoma > 0
                        || Board.GetLigacoesVisuais().Any())
                {
                    primeiraCondicaoSoma = false;
                }

                foreach (var condicao in condicoesSoma)
                {
                    // For example, with sums S1 on X, S2 on Y and S3 on X, S1 emits S1 and S3
                    // together, S2 emits S2, and S3 is then skipped.
                    if (!condicoesSomaJaExecutadas.Contains(condicao))
                    {
                        // The AND or OR joining this object's block comes from the first of its
                        // sum conditions met in list order.
                        string ou = condicao.EOu == null ? condicao.EOu : condicao.EOu.ToLower();
                        if (!primeiraCondicaoSoma)
                        {
                            if (string.IsNullOrEmpty(ou) || ou == "e" || ou == "and")
                            {
                                selectClause += " AND ";
                            }
                            else if (ou == "ou" || ou == "or")
                            {
                                selectClause += " OR ";
                            }
                        }

                        var outrasCondicoesDoObjeto = condicoesSoma
                            .Where(cond => cond.ObjetoGuid == condicao.ObjetoGuid)
                            .ToList();

                        condicoesSomaJaExecutadas = condicoesSomaJaExecutadas
                            .Union(outrasCondicoesDoObjeto)
                            .ToList();

                        if (condicao.Objeto is Entidade)
                        {
                            // Entity sum conditions are appended as a fragment. Link sum
                            // conditions, below, replace the whole query, just as link count
                            // conditions do.
                            selectClause += GerarCondicaoDeSomaParaEntidade(outrasCondicoesDoObjeto, condicoesSimples, bancoTemporario: bancoTemporario != null);
                        }
                        else if (condicao.Objeto is Ligacao)
                        {
                            selectClause = GerarCondicaoDeSomaParaLigacao(schema, outrasCondicoesDoObjeto, selectClause);

                            var guid = condicao.ObjetoGuid;
                            if (!dropTable.Contains("DROP TABLE TempTable" + guid) && !dropTable.Contains("DROP TABLE #TempTable" + guid))
                            {
                                switch (App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo)
                                {
                                    case BancoDeDados.Oracle:
                                    case BancoDeDados.Postgre:
                                        dropTable +=
                                            "; DROP TABLE TempTable" + guid + "; ";
                                        break;

                                    case BancoDeDados.SQLite:
                                        dropTable +=
                                            "DROP TABLE TempTable" + guid + " ";
                                        break;

                                    case BancoDeDados.SqlServer:
                                    case BancoDeDados.AzureSQL:
                                        dropTable +=
                                            "DROP TABLE #TempTable" + guid + " ";
                                        break;
                                }
                            }
                        }

                        primeiraCondicaoSoma = false;
                    }
                }

                var primeiraCondicaoRelacaoUnicaR = true;

                if (countBool == 0
                    && countUnico == 0
                    && countCont == 0
                    && countSoma == 0
                    && countRelacaoUnicatoR > 0
                    && !Board.GetLigacoesVisuais().Any())
                {
                    selectClause += " WHERE ";
                }
                else if ((countBool > 0 || countUnico > 0 || countCont > 0 || countSoma > 0) && countRelacaoUnicatoR > 0
                        || Board.GetLigacoesVisuais().Any())
                {
                    primeiraCondicaoRelacaoUnicaR = false;
                }

                foreach (var condicaolig in ligacoesVisuaisPesquisa.Where(con => !string.IsNullOrEmpty(con.Ligacao.Direcao)))
                {
                    if (primeiraCondicaoRelacaoUnicaR == false)
                    {
                        selectClause += " AND ";
                    }

                    selectClause += GerarCondicaoDeDirecaoParaLigacao(condicaolig);

                    primeiraCondicaoRelacaoUnicaR = false;
                }

                // The drops go after every condition, so the temporary tables are removed only
                // after the main SELECT has used them.
                if (!string.IsNullOrEmpty(dropTable))
                {
                    selectClause += dropTable;
                }

                // Registers CancelarPesquisa as the cancel action. The
                // VerificaCancelamentoDeTarefa calls in the loops below are the points where a
                // cancel can stop the work.
                App.InicializarTokenDeCancelamento(() => CancelarPesquisa());
                DataTable result = new DataTable();

                if (bancoTemporario == null)
                {
                    // Only the main-server path logs the user, tool and machine IP with the query,
                    // and only it applies segmentation, and only when rows came back.
                    result = PesquisaVisualBO.ExecutarPesquisaVisual(selectClause, App.UsuarioLogado, Ferramenta.PesquisaVisual, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    if (result.Rows.Count > 0)
                    {
                        AplicarSegmentacaoAosResultados(result, entidadesAlias);
                    }
                }
                else
                {
                    result = BancoTemporarioBO.Pesquisa(selectClause, App.UsuarioLogado, bancoTemporario);
                }

                // The entities are read from the board again because the column map is keyed by
                // GUID. Any GUID missing from it makes the (int) unboxing throw, which ends in the
                // catch.
                entidadesVisual = Board.GetEntidadesVisuais();

                foreach (var objVis in entidadesVisual)
                {
                    App.VerificaCancelamentoDeTarefa();
                    // Only entities marked IdBancoTemporario.Saida are loaded here. The column comes
                    // from the alias-to-column map built while writing the SELECT.
                    if (objVis.Entidade.IdBanco == (short)IdBancoTemporario.Saida)
                    {
                        // Uses the position recorded while building the SELECT. For E2 in the
                        // earlier example this is column 1.
                        int colunaEntidade = (int)selecoesPersonalizadasPorAlias[objVis.Entidade.Guid];

                        // One ID per result row, repeats included. The main path removes repeats
                        // before loading, while the temporary-database path receives the full
                        // list.
                        List<long> idsEntidades = result.Rows.Cast<DataRow>()
                            .Select(row => Convert.ToInt64(row[colunaEntidade]))
                            .ToList();

                        if (idsEntidades.Count > 0)
                        {
                            List<Entidade> entidades = new List<Entidade>();

                            if (bancoTemporario == null)
                            {
                                entidades = EntidadeBO.RecuperaEntidadesPelosIDs(objVis.Entidade.EntidadeModelo, idsEntidades.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);
                            }
                            else
                            {
                                entidades = BancoTemporarioBO.GetEntidadesPeloID(idsEntidades, objVis.Entidade.EntidadeModelo, App.UsuarioLogado, bancoTemporario);
                            }

                            // Results from each output entity are added to the running list, which
                            // is deduplicated below.
                            entidadesResultado = entidadesResultado.Concat(entidades).ToList();
                        }
                    }
                }

                // Remove entidades duplicadas
                entidadesResultado = entidadesResultado.Distinct().ToList();

                // Reused from here on as the set of entity GUIDs whose endpoint columns have
                // already been read. This way each endpoint entity is loaded for at most one link.
                entidadesAlias = new List<string>();

                // Ligações
                ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuaisPesquisa)
                {
                    App.VerificaCancelamentoDeTarefa();
                    List<long> idsLigacoes = new();
                    List<long> idsEntidadesA = new();
                    List<long> idsEntidadesB = new();

                    // Only links marked as output are returned. Their endpoints are loaded only
                    // when the endpoint's IdBanco is 0.
                    if (ligacaoVisual.Ligacao.IdBanco == (short)IdBancoTemporario.Saida)
                    {
                        EntidadeVisual entVisA = ligacaoVisual.EntidadeVisualA;
                        EntidadeVisual entVisB = ligacaoVisual.EntidadeVisualB;

                        int colunaId = (int)selecoesPersonalizadasPorAlias[ligacaoVisual.Ligacao.Guid];
                        // -1 means this link does not read that endpoint's column, either because
                        // the endpoint is not eligible or because an earlier link already loaded
                        // it.
                        int colunaEntidadeA = -1;
                        int colunaEntidadeB = -1;

                        //recupera as entidades

                        if (entVisA.Entidade.IdBanco == 0)
                        {
                            if (!entidadesAlias.Contains(entVisA.Entidade.Guid))
                            {
                                colunaEntidadeA = (int)selecoesPersonalizadasPorAlias[entVisA.Entidade.Guid];
                                entidadesAlias.Add(entVisA.Entidade.Guid);
                            }
                        }


                        if (entVisB.Entidade.IdBanco == 0)
                        {
                            if (!entidadesAlias.Contains(entVisB.Entidade.Guid))
                            {
                                colunaEntidadeB = (int)selecoesPersonalizadasPorAlias[entVisB.Entidade.Guid];
                                entidadesAlias.Add(entVisB.Entidade.Guid);
                            }
                        }

                        foreach (DataRow row in result.Rows)
                        {

                            App.VerificaCancelamentoDeTarefa();
                            // The link's ID is read from every row, so the same ID can repeat. The
                            // list is joined as-is into a comma-separated string such as
                            // "12,15,12".
                            idsLigacoes.Add(System.Convert.ToInt64(row[colunaId]));
                            if (colunaEntidadeA >= 0)
                            {
                                idsEntidadesA.Add(System.Convert.ToInt64(row[colunaEntidadeA]));
                            }
                            if (colunaEntidadeB >= 0)
                            {
                                idsEntidadesB.Add(System.Convert.ToInt64(row[colunaEntidadeB]));
                            }
                        }

                        if (idsEntidadesA.Count > 0)
                        {
                            List<Entidade> entidades = new List<Entidade>();

                            if (bancoTemporario == null)
                            {
                                entidades = EntidadeBO.RecuperaEntidadesPelosIDs(entVisA.Entidade.EntidadeModelo, idsEntidadesA.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);
                            }
                            else
                            {
                                entidades = BancoTemporarioBO.RecuperaEntidadesPelosIDs(entVisA.Entidade.EntidadeModelo, idsEntidadesA.Distinct().ToList(), BancoTemporarioHelper.CriarConexao(bancoTemporario), App.UsuarioLogado);
                            }

                            // Endpoint entities go into segmentacoesPerson rather than into the
                            // returned entities.
                            segmentacoesPerson = segmentacoesPerson.Concat(entidades).ToList();
                        }

                        if (idsEntidadesB.Count > 0)
                        {
                            List<Entidade> entidades = new List<Entidade>();

                            if (bancoTemporario == null)
                            {
                                entidades = EntidadeBO.RecuperaEntidadesPelosIDs(entVisB.Entidade.EntidadeModelo, idsEntidadesB.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);
                            }
                            else
                            {
                                entidades = BancoTemporarioBO.RecuperaEntidadesPelosIDs(entVisB.Entidade.EntidadeModelo, idsEntidadesB.Distinct().ToList(), BancoTemporarioHelper.CriarConexao(bancoTemporario), App.UsuarioLogado);
                            }

                            segmentacoesPerson = segmentacoesPerson.Concat(entidades).ToList();
                        }

                        if (idsLigacoes.Count > 0)
                        {
                            List<Ligacao> ligacoes = new List<Ligacao>();

                            if (bancoTemporario == null)
                            {
                                // The union of output entities and endpoint entities is the pool
                                // from which the loader can attach each link's two ends.
                                ligacoes = LigacaoBO.RecuperaLigacoesPelosIDs(ligacaoVisual.Ligacao.LigacaoModelo, String.Join(",", idsLigacoes),
                                    entidadesResultado.Union(segmentacoesPerson).ToList(), App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                            }
                            else
                            {
                                ligacoes = BancoTemporarioBO.RecuperaLigacoesPelosIDs(ligacaoVisual.Ligacao.LigacaoModelo, String.Join(",", idsLigacoes),
                                    entidadesResultado.Union(segmentacoesPerson).ToList(), App.Modelo, App.UsuarioLogado, bancoTemporario);
                            }

                            ligacoesResultado = ligacoesResultado.Concat(ligacoes).ToList();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The catch can run on a worker thread, so the progress bar and the message box
                // are handled through the UI dispatcher.
                Application.Current.Dispatcher.Invoke(new Action(() => {

                    ucProgressBar.Visibility = Visibility.Collapsed;
                    // Cancellation, and exceptions wrapped in AggregateException, only hide the
                    // progress bar. Every other error also shows a message with the exception
                    // text.
                    if ((!(e is AggregateException)) && !(e is OperationCanceledException))
                    {
                        CbMessageBox.Show(Lang.Message("Ocorreu_um_erro_durante_a_pesquisa") + "\n" + Lang.Message("Verifique_os_parametros_da_sua_pesquisa_e_ou_sua_conexao_com_o_banco_de_dados") + " \n" + e.Message,
                        Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    }
                }));

                // Callers read ErroNaPesquisa to tell a failed search from one that just returned
                // no results, because both return lists.
                ErroNaPesquisa = true;
            }

            return (entidadesResultado, ligacoesResultado);
        }
    }
}
