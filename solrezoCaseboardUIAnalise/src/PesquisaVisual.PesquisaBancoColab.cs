/*
 * Builds one SQL query against the Colab database that mirrors the entities and links drawn on the
 * visual search board, runs it, and loads the matching records into the current model. Board
 * objects are matched to the Colab model by semantic type. Each matched object adds its ID to the
 * SELECT, using its Guid as the alias, and colunaDoObjeto records which result column belongs to
 * which Guid. The FROM clause chains joins through cbLigacoes for each link, and Condicoes then
 * add WHERE clauses for fields, counts, sums and directions, each built by a helper method. After
 * the query runs, IDs are read per board object, fetched through ColabBO, converted to the board's
 * model and appended to the caller's two lists.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para janela de pesquisa visual
    /// </summary>
    public partial class PesquisaVisual : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Adds found entities and links to the two lists passed in, using AddRange at the end. It
        /// never clears them, so anything already in them stays. The query text is built step by
        /// step in one string, and the order of the sections matters: SELECT, FROM with joins, then
        /// field, count, sum and direction clauses, then temp-table drops.
        /// </summary>
        private void PesquisarBancoColab(List<Entidade> entidadesResultadoBusca, List<Ligacao> ligacoesResultadoBusca)
        {
            // Every semantic-type lookup below is done against this model, both while building the
            // query and while reading results back.
            Modelo modeloColab = ColabHelper.GetModeloColab();

            // The label is set through the dispatcher because the progress bar belongs to the UI
            // thread.
            Application.Current.Dispatcher.Invoke(() => ucProgressBar.SetLabel(_solrezo.Languages.Lang.Label("Pesquisando_na_base_Colab") + ": " + modeloColab.Nome));
            List<Entidade> entidadesAdicionadas = new List<Entidade>();
            List<Ligacao> ligacoesAdicionadas = new List<Ligacao>();

            List<string> tipos = new List<string>();
            List<string> tabelas = new List<string>();
            // Holds the Guids of entity aliases already placed in the FROM clause. A later link
            // uses it to decide which of its ends it can join from.
            List<string> tabelasDePesquisa = new List<string>();
            List<string> objetosGuids = new List<string>();

            string tabelaAtualEntidadeA;
            string tabelaAtualEntidadeB;
            string tabelaAtualLigacao;

            // Maps a board object's Guid to its zero-based column in the result. Entities come
            // first in board order, then links, and only matched objects are counted. Example:
            // with entities E1 and E2 and link L1, all matched, E1 maps to 0, E2 to 1 and L1 to 2.
            Hashtable colunaDoObjeto = new Hashtable();
            int coluna = 0;

            List<Entidade> entidadesParaLer = new List<Entidade>();

            List<EntidadeVisual> entidadesVisuaisPesquisa = Board.GetEntidadesVisuais();
            string schema = App.ConfiguracaoCaseboard.ConexaoColab.GetSchema();
            // primeiraVez decides whether a comma goes before the next SELECT column. primeiraVez2
            // marks the first link, which opens the FROM clause.
            bool primeiraVez = true;
            bool primeiraVez2 = true;
            // DISTINCT folds repeated ID combinations, which the OR-based join conditions below
            // can produce, into one row.
            string sqlPesquisaEntidadeEntidade = "SELECT DISTINCT ";

            foreach (EntidadeVisual entidadeVisualBusca in entidadesVisuaisPesquisa)
            {
                // Entities with no Colab type of the same TipoSemantico get no column and no entry
                // in colunaDoObjeto.
                EntidadeModelo entidadeModeloColabCorrespondente = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeVisualBusca.Entidade.EntidadeModelo.TipoSemantico);

                if (entidadeModeloColabCorrespondente != null)
                {
                    string guidEntidadeBusca = entidadeVisualBusca.Entidade.Guid;

                    tipos.Add("Entidade");
                    tabelas.Add(entidadeModeloColabCorrespondente.NomeTabelaBanco);
                    objetosGuids.Add(guidEntidadeBusca);

                    // coluna grows only when a column is added, so the stored index always matches
                    // the column's position in the SELECT list.
                    colunaDoObjeto[guidEntidadeBusca] = coluna;
                    coluna++;

                    if (primeiraVez)
                    {
                        // The Guid is used as a quoted table alias, so the FROM clause must give
                        // that same alias to this entity's table.
                        sqlPesquisaEntidadeEntidade += "\"" + guidEntidadeBusca + "\".ID";

                        primeiraVez = false;
                    }
                    else
                    {
                        sqlPesquisaEntidadeEntidade += ", \"" + guidEntidadeBusca + "\".ID";
                    }
                }
            }            

            List<LigacaoVisual> ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();

            foreach (LigacaoVisual ligacaoVisualBusca in ligacoesVisuaisPesquisa)
            {
                // A link's column is the ID of the cbLigacoes row whose alias is the link's Guid.
                LigacaoModelo ligacaoModeloColabCorrespondente = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacaoVisualBusca.Ligacao.LigacaoModelo.TipoSemantico);

                if (ligacaoModeloColabCorrespondente != null)
                {
                    string guidLigacaoPesquisa = ligacaoVisualBusca.Ligacao.Guid;

                    tipos.Add("Ligacao");
                    tabelas.Add(ligacaoModeloColabCorrespondente.NomeTabelaBanco);
                    objetosGuids.Add(guidLigacaoPesquisa);

                    colunaDoObjeto[guidLigacaoPesquisa] = coluna;
                    coluna++;

                    if (primeiraVez)
                    {
                        sqlPesquisaEntidadeEntidade += "\"" + guidLigacaoPesquisa + "\".ID";

                        primeiraVez = false;
                    }
                    else
                    {
                        sqlPesquisaEntidadeEntidade += ", \"" + guidLigacaoPesquisa + "\".ID";
                    }
                }
            }

            sqlPesquisaEntidadeEntidade += " FROM ";

            // With no links, FROM holds only the first board entity. Any other entities selected
            // above would have no matching alias.
            if (ligacoesVisuaisPesquisa.Count == 0)
            {
                if (entidadesVisuaisPesquisa.Count > 0)
                {
                    // The table name comes from the board entity's own model, not from the matched
                    // Colab model.
                    string tabelaAtual = entidadesVisuaisPesquisa.First().Entidade.EntidadeModelo.NomeTabelaBanco;
                    string guidEntidade = entidadesVisuaisPesquisa.First().Entidade.Guid;

                    sqlPesquisaEntidadeEntidade += tabelaAtual + " \"" + guidEntidade + "\"";
                }
            }
            else
            {
                // Each link joins cbLigacoes under its own Guid. The ON clause tests both
                // EntidadeAID and EntidadeBID, so the stored direction of the link row does not
                // matter.
                for (int i = 0; i < ligacoesVisuaisPesquisa.Count; i++)
                {
                    string guidEntidadeA = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeA.Guid;
                    string guidEntidadeB = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeB.Guid;
                    string guidLigacao = ligacoesVisuaisPesquisa[i].Ligacao.Guid;

                    tabelaAtualEntidadeA = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeA.EntidadeModelo.NomeTabelaBanco;
                    tabelaAtualEntidadeB = ligacoesVisuaisPesquisa[i].Ligacao.EntidadeB.EntidadeModelo.NomeTabelaBanco;
                    tabelaAtualLigacao = ligacoesVisuaisPesquisa[i].Ligacao.LigacaoModelo.NomeTabelaBanco;

                    // The first link starts the FROM clause: entity A's table, then the link row
                    // touching A, then entity B.
                    if (primeiraVez2)
                    {
                        sqlPesquisaEntidadeEntidade += tabelaAtualEntidadeA + " \"" + guidEntidadeA + "\"";

                        sqlPesquisaEntidadeEntidade += " INNER JOIN cbLigacoes \"" + guidLigacao + "\"";
                        sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                        sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                        // When both ends use the same table, B is tied to the opposite end from A
                        // in the same link row. Otherwise B could match A's own row. Example: A
                        // and B both point at the same person table; A = 5 on a row (5, 8) must
                        // yield B = 8, not B = 5.
                        if (tabelaAtualEntidadeA == tabelaAtualEntidadeB)
                        {
                            sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeB + " \"" + guidEntidadeB + "\"";
                            sqlPesquisaEntidadeEntidade += " ON ((\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            sqlPesquisaEntidadeEntidade += " OR (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                        }
                        else
                        {
                            // With different tables, B's rows cannot be A's rows, so it is enough
                            // for B to be either end of the link.
                            sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeB + " \"" + guidEntidadeB + "\"";
                            sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                        }

                        tabelasDePesquisa.Add(guidEntidadeA);
                        tabelasDePesquisa.Add(guidEntidadeB);

                        primeiraVez2 = false;
                    }
                    else if (tabelasDePesquisa.Contains(guidEntidadeA))
                    {
                        sqlPesquisaEntidadeEntidade += " INNER JOIN cbLigacoes \"" + guidLigacao + "\"";
                        sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                        sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                        // Both ends are already in FROM, so the link's ON clause is extended to
                        // require B as well. This closes a loop between two existing aliases
                        // instead of adding a new table.
                        if (tabelasDePesquisa.Contains(guidEntidadeB))
                        {
                            sqlPesquisaEntidadeEntidade += " AND (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                        }
                        else
                        {
                            if (tabelaAtualEntidadeA == tabelaAtualEntidadeB)
                            {
                                sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeB + " \"" + guidEntidadeB + "\"";
                                sqlPesquisaEntidadeEntidade += " ON ((\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                                sqlPesquisaEntidadeEntidade += " OR (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                            }
                            else
                            {
                                sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeB + " \"" + guidEntidadeB + "\"";
                                sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            }
                            // B is now in FROM, so later links can attach to it.
                            tabelasDePesquisa.Add(guidEntidadeB);
                        }
                    }
                    else if (tabelasDePesquisa.Contains(guidEntidadeB))
                    {
                        sqlPesquisaEntidadeEntidade += " INNER JOIN cbLigacoes \"" + guidLigacao + "\"";
                        sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                        sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                        if (tabelaAtualEntidadeA == tabelaAtualEntidadeB)
                        {
                            sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeA + " \"" + guidEntidadeA + "\"";
                            sqlPesquisaEntidadeEntidade += " ON ((\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            sqlPesquisaEntidadeEntidade += " OR (\"" + guidEntidadeB + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " AND \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                        }
                        else
                        {
                            sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualEntidadeA + " \"" + guidEntidadeA + "\"";
                            sqlPesquisaEntidadeEntidade += " ON (\"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            sqlPesquisaEntidadeEntidade += " OR \"" + guidEntidadeA + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                        }
                        if (!tabelasDePesquisa.Contains(guidEntidadeA))
                        {
                            tabelasDePesquisa.Add(guidEntidadeA);
                        }
                    }

                    // When some condition targets this link and its model names a table, that
                    // table is joined under the alias of the link Guid plus "lig", on the same ID
                    // as the link's cbLigacoes row.
                    if (Condicoes.Any(cond => cond.ObjetoGuid == ligacoesVisuaisPesquisa[i].Ligacao.Guid) && !string.IsNullOrEmpty(tabelaAtualLigacao))
                    {
                        sqlPesquisaEntidadeEntidade += " INNER JOIN " + tabelaAtualLigacao + " \"" + guidLigacao + "lig\"";
                        sqlPesquisaEntidadeEntidade += " ON \"" + guidLigacao + "\".ID = \"" + guidLigacao + "lig\".ID ";
                    }

                    // Each pass removes the link it just handled and steps i back. The loop
                    // therefore always works on index 0 and leaves the list empty when it
                    // finishes.
                    ligacoesVisuaisPesquisa.RemoveAt(i--);
                }
            }

            // These counts decide which clause group writes the WHERE keyword and whether a
            // group's first clause needs a leading AND.
            int countCondicoesEspecificas = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            int countCondicoesContagem = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
            int countCondicoesSoma = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
            int countCondicoesMedia = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            int countLigacoesComDirecao = ligacoesVisuaisPesquisa.Where(con => !string.IsNullOrEmpty(con.Ligacao.Direcao)).Count();

            // Field conditions are written first, so WHERE belongs to them whenever any exist.
            if (countCondicoesEspecificas > 0)
            {
                sqlPesquisaEntidadeEntidade += " WHERE ";
            }

            List<PesquisaVisualCondicao> condicoesEspecificas = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList();
            bool primeiraCondicaoEspecifica = true;

            // Field conditions are grouped by target object. Each group is wrapped in parentheses,
            // and groups are joined with AND, so OR only works inside one object's group.
            foreach (var grupoObjetos in condicoesEspecificas.GroupBy(cond => cond.ObjetoGuid))
            {
                if (primeiraCondicaoEspecifica)
                {
                    sqlPesquisaEntidadeEntidade += " ( ";
                    primeiraCondicaoEspecifica = false;
                }
                else
                {
                    sqlPesquisaEntidadeEntidade += " AND ( ";
                }

                bool primeiraCondicaoPorObjeto = true;

                foreach (PesquisaVisualCondicao condicao in grupoObjetos)
                {
                    // The connector before this condition comes from its own EOu, compared without
                    // regard to case. Null, empty, "e" or "and" gives AND; "ou" or "or" gives OR;
                    // any other value adds no connector.
                    string eOu = condicao.EOu?.ToLower();
                    string condicaoPesquisaSemantica = GerarCondicaoParaObjetosSemanticos(condicao, modeloColab);

                    // An empty fragment from the helper is skipped and does not count as the
                    // group's first condition, so the next condition still gets no leading
                    // connector.
                    if (!string.IsNullOrEmpty(condicaoPesquisaSemantica))
                    {
                        if (!primeiraCondicaoPorObjeto)
                        {
                            if (string.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                            {
                                sqlPesquisaEntidadeEntidade += " AND ";
                            }
                            else if (eOu == "ou" || eOu == "or")
                            {
                                sqlPesquisaEntidadeEntidade += " OR ";
                            }
                        }

                        sqlPesquisaEntidadeEntidade += condicaoPesquisaSemantica;
                        primeiraCondicaoPorObjeto = false;
                    }
                }

                sqlPesquisaEntidadeEntidade += " ) ";
            }


            List<PesquisaVisualCondicao> condicoesContagem = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem).ToList();
            bool primeiraCondicaoDeContagem = true;

            // WHERE is written here only if no field conditions came first. Otherwise the first
            // count clause needs a leading AND to join the clauses already written.
            if (countCondicoesEspecificas == 0 && countCondicoesContagem > 0)
            {
                sqlPesquisaEntidadeEntidade += " WHERE ";
            }
            else if (countCondicoesEspecificas > 0 || countCondicoesMedia > 0)
            {
                if (countCondicoesContagem > 0)
                {
                    primeiraCondicaoDeContagem = false;
                }
            }

            // Collects the statements that drop temporary tables. They are added once, at the very
            // end of the query text.
            String idDropTabela = "";
            foreach (PesquisaVisualCondicao condicao in condicoesContagem)
            {
                if (!primeiraCondicaoDeContagem)
                {
                    sqlPesquisaEntidadeEntidade += " AND ";
                }

                // Entity count helpers return only a fragment to append. Link count helpers
                // receive the whole query, and their result replaces it.
                if (condicao.Objeto is Entidade)
                {
                    sqlPesquisaEntidadeEntidade += GerarCondicaoDeContagemParaEntidadeSemantica(schema, condicao, condicoesEspecificas, modeloColab);
                }
                else if (condicao.Objeto is Ligacao)
                {
                    sqlPesquisaEntidadeEntidade = GerarCondicaoDeContagemParaLigacaoSemantica(schema, condicao, condicoesEspecificas, sqlPesquisaEntidadeEntidade, modeloColab);

                    string guidObjeto = condicao.ObjetoGuid;

                    // A drop for this object's temp table is added only if the query does not
                    // already contain one. The syntax depends on the database: Oracle and Dameng
                    // use statements separated by semicolons, while the client-style SQL Server
                    // types use the # local temp-table prefix.
                    if (!sqlPesquisaEntidadeEntidade.Contains("DROP TABLE TempTable" + guidObjeto))
                    {
                        var tipo = App.ConfiguracaoCaseboard.ConexaoColab.Tipo;
                        if (tipo == BancoDeDados.Oracle || tipo == BancoDeDados.Dameng)
                        {
                            idDropTabela += "; DROP TABLE TempTable" + guidObjeto + "; ";
                        }
                        else if (tipo == BancoDeDados.SqlServer)
                        {
                            idDropTabela += "DROP TABLE TempTable" + guidObjeto + " ";
                        }
                        else if (tipo == BancoDeDados.OleDb || tipo == BancoDeDados.SqlServer_Client)
                        {
                            idDropTabela += "DROP TABLE #TempTable" + guidObjeto + " ";
                        }
                    }
                }

                primeiraCondicaoDeContagem = false;
            }

            List<PesquisaVisualCondicao> condicoesSoma = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma).ToList();
            List<PesquisaVisualCondicao> condicoesSomaJaAdicionadas = new List<PesquisaVisualCondicao>();
            bool primeiraCondicaoDeSoma = true;

            // Sum clauses follow the same rule: they write WHERE only when no earlier group did,
            // and otherwise start with AND or OR.
            if (countCondicoesEspecificas == 0 && countCondicoesContagem == 0 && countCondicoesMedia == 0 && countCondicoesSoma > 0)
            {
                sqlPesquisaEntidadeEntidade += " WHERE ";
            }
            else if (countCondicoesEspecificas > 0 || countCondicoesContagem > 0 || countCondicoesMedia > 0)
            {
                if (countCondicoesSoma > 0)
                {
                    primeiraCondicaoDeSoma = false;
                }
            }

            // Sum conditions are emitted once per target object. The first condition seen for a
            // Guid brings along all sum conditions for that Guid, and later ones are skipped.
            // Example: S1 on g1, S2 on g2, S3 on g1 produce one g1 clause from [S1, S3], then one
            // g2 clause, and S3 adds nothing more.
            foreach (var condicao in condicoesSoma)
            {
                if (!condicoesSomaJaAdicionadas.Contains(condicao))
                {
                    // Only the first condition of each object decides the connector to the
                    // previous clause.
                    string eOu = condicao.EOu?.ToLower();

                    if (!primeiraCondicaoDeSoma)
                    {
                        if (string.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                        {
                            sqlPesquisaEntidadeEntidade += " AND ";
                        }
                        else if (eOu == "ou" || eOu == "or")
                        {
                            sqlPesquisaEntidadeEntidade += " OR ";
                        }
                    }

                    List<PesquisaVisualCondicao> condicoesSomaAtual = condicoesSoma.Where(cond => cond.ObjetoGuid == condicao.ObjetoGuid).ToList();
                    // Union keeps the list free of duplicates, so each condition is marked as done
                    // exactly once.
                    condicoesSomaJaAdicionadas = condicoesSomaJaAdicionadas.Union(condicoesSomaAtual).ToList();


                    if (condicao.Objeto is Entidade)
                    {
                        sqlPesquisaEntidadeEntidade += GerarCondicaoDeSomaParaEntidadeSemantica(condicoesSomaAtual, condicoesEspecificas, modeloColab);
                    }
                    else if (condicao.Objeto is Ligacao)
                    {
                        // As with counts, the link sum helper takes the full query and returns the
                        // full new query.
                        sqlPesquisaEntidadeEntidade = GerarCondicaoDeSomaParaLigacaoSemantica(schema, condicoesSomaAtual, sqlPesquisaEntidadeEntidade, modeloColab);

                        string guidObjeto = condicao.ObjetoGuid;

                        if (!sqlPesquisaEntidadeEntidade.Contains("DROP TABLE TempTable" + guidObjeto))
                        {
                            // Here the database type is read from ConexaoServidorAnalise, not from
                            // ConexaoColab as in the count block.
                            var tipo = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
                            if (tipo == BancoDeDados.Oracle || tipo == BancoDeDados.Dameng)
                            {
                                idDropTabela += "; DROP TABLE TempTable" + guidObjeto + "; ";
                            }
                            else if (tipo == BancoDeDados.SqlServer)
                            {
                                idDropTabela += "DROP TABLE #TempTable" + guidObjeto + " ";
                            }
                            else if (tipo == BancoDeDados.OleDb || tipo == BancoDeDados.SqlServer_Client)
                            {
                                idDropTabela += "DROP TABLE #TempTable" + guidObjeto + " ";
                            }
                        }
                    }
                    primeiraCondicaoDeSoma = false;
                }
            }

            /**************************************************/
            // Acrescenta as condições de direção para ligações
            /**************************************************/
            // Adiciona a condição do WHERE, caso ela ainda não tenha sido colocada na consulta
            bool primeiraVezDirecao = true;

            // Direction clauses use the same WHERE or AND rule. Their count comes from
            // ligacoesVisuaisPesquisa as it stood after the FROM loop.
            if (countCondicoesEspecificas == 0 && countCondicoesContagem == 0 && countCondicoesSoma == 0 && countCondicoesMedia == 0 && countLigacoesComDirecao > 0)
            {
                sqlPesquisaEntidadeEntidade += " WHERE ";
            }
            else if (countCondicoesEspecificas > 0 || countCondicoesContagem > 0 || countCondicoesSoma > 0 || countCondicoesMedia > 0)
            {
                if (countLigacoesComDirecao > 0)
                {
                    primeiraVezDirecao = false;
                }
            }

            // Acrescenta todas as condições de direção previstas na busca
            foreach (LigacaoVisual ligacaoVisual in ligacoesVisuaisPesquisa.Where(con => !string.IsNullOrEmpty(con.Ligacao.Direcao)))
            {
                if (!primeiraVezDirecao)
                {
                    sqlPesquisaEntidadeEntidade += " AND ";
                }

                // The direction clause is built only from the link on the board; it is not checked
                // against modeloColab here.
                sqlPesquisaEntidadeEntidade += GerarCondicaoDeDirecaoParaLigacao(ligacaoVisual);

                primeiraVezDirecao = false;
            }

            // The drops are placed after the whole WHERE clause, so they go in the same batch as
            // the SELECT and run after it.
            if (!string.IsNullOrEmpty(idDropTabela))
            {
                sqlPesquisaEntidadeEntidade += idDropTabela;
            }

            // Executa a consulta
            DataTable dtResultado = new DataTable();
            // The whole batch is sent in one call, and the result columns come back in SELECT
            // order, which colunaDoObjeto indexes.
            dtResultado = ColabBO.ExecutarPesquisaVisual(sqlPesquisaEntidadeEntidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

            //Adicionando entidades encontradas
            entidadesVisuaisPesquisa = Board.GetEntidadesVisuais();
            // The entity list is read again from the board. Result columns are then read by Guid
            // through colunaDoObjeto, not by position in this list.
            foreach (EntidadeVisual entidadeVisualBusca in entidadesVisuaisPesquisa)
            {
                // Only entities with IdBanco equal to 1 are read back. Such an entity must have an
                // entry in colunaDoObjeto: a missing key returns null from the Hashtable, and
                // unboxing that null to int throws.
                if (entidadeVisualBusca.Entidade.IdBanco == 1)
                {
                    int colunaEntidade = (int)colunaDoObjeto[entidadeVisualBusca.Entidade.Guid];
                    // There is one ID per result row, so the same ID can repeat. It is made
                    // distinct before fetching.
                    List<long> idsEntidadesLidas = dtResultado.Rows.Cast<DataRow>().Select(row => Convert.ToInt64(row[colunaEntidade])).ToList();

                    if (idsEntidadesLidas.Count > 0)
                    {
                        List<Entidade> entidadesParaLerTemp = new List<Entidade>();
                        EntidadeModelo entidadeModeloColabCorrespondente = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeVisualBusca.Entidade.EntidadeModelo.TipoSemantico);

                        if (entidadeModeloColabCorrespondente != null)
                        {
                            // Records are fetched through the matched Colab type, then converted
                            // into the board entity's own model.
                            entidadesParaLerTemp = ColabBO.RecuperaEntidadesPelosIDs(entidadeModeloColabCorrespondente, idsEntidadesLidas.Distinct().ToList(), modeloColab, App.ConfiguracaoCaseboard.ConexaoColab, App.UsuarioLogado);
                            entidadesAdicionadas = entidadesAdicionadas.Concat(TransformarEntidadesColabNoModeloAtual(entidadesParaLerTemp, entidadeVisualBusca.Entidade.EntidadeModelo)).ToList();
                        }
                    }
                }
            }

            // Termina de recuperar entidades lidas
            entidadesAdicionadas = entidadesAdicionadas.Distinct().ToList();

            // Adiciona ligações
            List<string> tabelasJaLidas = new List<string>();
            // The link list is read again from the board because the FROM loop emptied the earlier
            // one.
            ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();

            foreach (LigacaoVisual ligacaoVisualPesquisa in ligacoesVisuaisPesquisa)
            {
                List<long> idsOrigem = new List<long>();
                List<long> idsEntidadeA = new List<long>();
                List<long> idsEntidadeB = new List<long>();

                if (ligacaoVisualPesquisa.Ligacao.IdBanco == 1)
                {
                    // Link IDs are read from the column assigned to the link's Guid. As with
                    // entities, the key must exist in colunaDoObjeto.
                    int colunaLigacao = (int)colunaDoObjeto[ligacaoVisualPesquisa.Ligacao.Guid];

                    // A value of -1 means this link does not read that end's column.
                    int colunaEntidadeA = -1;
                    int colunaEntidadeB = -1;

                    EntidadeVisual entidadeA = ligacaoVisualPesquisa.EntidadeVisualA;
                    EntidadeVisual entidadeB = ligacaoVisualPesquisa.EntidadeVisualB;

                    // tabelasJaLidas makes each entity's column read by only one link. An entity
                    // shared by two links has its end IDs collected by the first of those links
                    // only.
                    if (entidadeA.Entidade.IdBanco != 0 && !tabelasJaLidas.Contains(entidadeA.Entidade.Guid))
                    {
                        colunaEntidadeA = (int)colunaDoObjeto[entidadeA.Entidade.Guid];
                        tabelasJaLidas.Add(entidadeA.Entidade.Guid);
                    }

                    if (entidadeA.Entidade.IdBanco != 0 && !tabelasJaLidas.Contains(entidadeB.Entidade.Guid))
                    {
                        colunaEntidadeB = (int)colunaDoObjeto[entidadeB.Entidade.Guid];
                        tabelasJaLidas.Add(entidadeB.Entidade.Guid);
                    }

                    // IDs are taken from every row, repeats included. Entity IDs are made distinct
                    // before fetching, but link IDs are passed on as they are.
                    foreach (DataRow row in dtResultado.Rows)
                    {
                        idsOrigem.Add(Convert.ToInt64(row[colunaLigacao]));

                        if (colunaEntidadeA >= 0)
                        {
                            idsEntidadeA.Add(Convert.ToInt64(row[colunaEntidadeA]));
                        }
                        if (colunaEntidadeB >= 0)
                        {
                            idsEntidadeB.Add(Convert.ToInt64(row[colunaEntidadeB]));
                        }
                    }

                    if (idsEntidadeA.Count > 0)
                    {
                        EntidadeModelo entidadeModeloColabCorrespondente = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeA.Entidade.EntidadeModelo.TipoSemantico);

                        if (entidadeModeloColabCorrespondente == null)
                        {
                            // continue moves straight to the next link, so this link's B end and
                            // its link rows are not fetched.
                            continue;
                        }

                        List<Entidade> entidadesParaLerTemp = ColabBO.RecuperaEntidadesPelosIDs(entidadeModeloColabCorrespondente, idsEntidadeA.Distinct().ToList(), modeloColab, App.ConfiguracaoCaseboard.ConexaoColab, App.UsuarioLogado);
                        // Ends fetched here go into entidadesParaLer, not into the returned
                        // entities. They are used only to resolve link ends in the link fetch
                        // below.
                        entidadesParaLer = entidadesParaLer.Concat(TransformarEntidadesColabNoModeloAtual(entidadesParaLerTemp, entidadeA.Entidade.EntidadeModelo)).ToList();
                    }
                    if (idsEntidadeB.Count > 0)
                    {
                        EntidadeModelo entidadeModeloColabCorrespondente = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeB.Entidade.EntidadeModelo.TipoSemantico);

                        if (entidadeModeloColabCorrespondente == null)
                        {
                            continue;
                        }

                        List<Entidade> entidadesParaLerTemp = ColabBO.RecuperaEntidadesPelosIDs(entidadeModeloColabCorrespondente, idsEntidadeB.Distinct().ToList(), modeloColab, App.ConfiguracaoCaseboard.ConexaoColab, App.UsuarioLogado);
                        entidadesParaLer = entidadesParaLer.Concat(TransformarEntidadesColabNoModeloAtual(entidadesParaLerTemp, entidadeB.Entidade.EntidadeModelo)).ToList();
                    }
                    if (idsOrigem.Count > 0)
                    {
                        LigacaoModelo ligacaoModeloColabCorrespondente = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacaoVisualPesquisa.Ligacao.LigacaoModelo.TipoSemantico);

                        if (ligacaoModeloColabCorrespondente != null)
                        {
                            // Link IDs are passed as a comma-separated string, so rows with IDs 7,
                            // 9 and 7 give "7,9,7". Both the returned entities and the end
                            // entities are passed in so the fetched links can refer to their ends.
                            List<Ligacao> ligacoesParaLerTemp = ColabBO.RecuperaLigacoesPelosIDs(ligacaoModeloColabCorrespondente, string.Join<long>(",", idsOrigem), entidadesAdicionadas.Union(entidadesParaLer).ToList()
                                                                                                    , modeloColab, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);
                            ligacoesAdicionadas = ligacoesAdicionadas.Concat(TransformarLigacoesColabNoModeloAtual(ligacoesParaLerTemp, ligacaoVisualPesquisa.Ligacao.LigacaoModelo)).ToList();
                        }
                    }
                }
            }
            // Only entidadesAdicionadas and ligacoesAdicionadas reach the caller. The end entities
            // gathered in entidadesParaLer are not added to the caller's list.
            entidadesResultadoBusca.AddRange(entidadesAdicionadas);
            ligacoesResultadoBusca.AddRange(ligacoesAdicionadas);
        }
    }
}
