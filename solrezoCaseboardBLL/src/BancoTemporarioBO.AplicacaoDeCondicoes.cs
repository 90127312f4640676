/*
 * Filters a table of relation rows in place against a set of selected visual-search conditions and
 * returns the same table, now holding fewer rows. Each relation row joins an entity A to an entity
 * B through a link with its own table and id. Conditions are grouped by object, and up to three
 * passes run for each group. Field and set conditions become an SQL query over the group's table.
 * Count conditions are checked in memory against how many related entities or links each searched
 * entity has. Sum conditions become an aggregate query for each searched entity or pair. Rows
 * removed by one group are gone before the next group runs.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {
        
        /// <summary>
        /// Expects dtOriginal to hold entidadeaid and entidadebid as boxed Int64, because they are
        /// read with direct (long) casts. Its id column must convert to a long, and ids used
        /// against the tabelas list must also fit an int. idsPesquisados are the searched entities;
        /// their ends of a relation are never dropped by the field-condition pass. Queries run
        /// through a new BancoTemporarioDAL built from usuario and banco.
        /// </summary>
        private static System.Data.DataTable AplicarCondicoes(System.Data.DataTable dtOriginal, List<long> idsPesquisados, List<PesquisaVisualCondicao> condicoes, Usuario usuario, BancoTemporario banco)
        {

            // Holds (table name, id) pairs for every non-searched end and every link in the input.
            // It is built once, so later groups still see ids from rows that earlier groups
            // removed. Duplicates are kept.
            List<(string, long)> tabelas = new List<(string, long)>();

            foreach (System.Data.DataRow relLinha in dtOriginal.Rows)
            {
                // A searched entity is the anchor of the search, so only the far ends are
                // collected as candidates to test.
                if (!idsPesquisados.Contains((long)relLinha["entidadeaid"]))
                {
                    tabelas.Add((relLinha["tabelaentidadea"].ToString(), (long)relLinha["entidadeaid"]));
                }
                if (!idsPesquisados.Contains((long)relLinha["entidadebid"]))
                {
                    tabelas.Add((relLinha["tabelaentidadeb"].ToString(), (long)relLinha["entidadebid"]));
                }
                // The link id goes through Convert.ToInt32, so it must fit an int before it is
                // widened back to long in the tuple.
                tabelas.Add((relLinha["nometabela"].ToString(), Convert.ToInt32(relLinha["id"])));
            }

            //Para cada uma das modelos, que tem uma ou mais condições:
            foreach (var condsModelo in condicoes.Where(cond => cond.Selecionado).GroupBy(cond => cond.NomeObjeto))
            {
                // The table name and the quoted guid come from the first condition of the group;
                // every condition in a group shares the same NomeObjeto.
                string tabelaStr = string.Empty;
                string guidStr = string.Empty;
                // Any object that is not an Entidade is cast straight to Ligacao.
                if (condsModelo.First().Objeto is Entidade)
                {
                    tabelaStr = ((Entidade)condsModelo.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                    guidStr = "\"" + ((Entidade)condsModelo.First().Objeto).Guid + "\"";
                }
                else
                {
                    tabelaStr = ((Ligacao)condsModelo.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                    // A link's guid gets a "lig" suffix before the closing quote, which keeps it
                    // distinct from an entity guid.
                    guidStr = "\"" + ((Ligacao)condsModelo.First().Objeto).Guid + "lig\"";
                }

                // Candidate ids are every collected id whose table matches this group, e.g.
                // tabelas [(pessoa,5),(pessoa,7),(vinculo,3)] with tabelaStr pessoa gives [5,7].
                List<long> idsModelo = tabelas.Where(tab => tab.Item1 == tabelaStr).Select(tab => tab.Item2).ToList();

                List<PesquisaVisualCondicao> condsGeral = condsModelo.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList();
                PesquisaVisualCondicao condSoma = condsModelo.FirstOrDefault(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto);

                // The query is only built when the table has candidates and there is at least one
                // field or set condition to apply.
                if (idsModelo.Any() && (condsGeral.Any() || condSoma != null))
                {                    
                    // {0} is the table, {1} the quoted guid in the position SQL gives a table
                    // alias, and {2} the comma-joined candidate ids.
                    string SQLCondicoesGerais = "SELECT id FROM {0} {1} WHERE id IN ({2}) ";
                    bool PrimeiraCondicao = true;
                    

                    //Se existir alguma conidição geral, fazer a consulta inteira
                    foreach (var condicao in condsModelo.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo))                   
                    {
                        string andOu = condicao.EOu == null ? null : condicao.EOu.ToLower();
                        // The first condition always joins the id filter with AND. Later ones use
                        // their own EOu: empty or "e"/"and" gives AND, and "ou"/"or" gives OR.
                        if (PrimeiraCondicao) { SQLCondicoesGerais += " AND "; }
                        else if (string.IsNullOrEmpty(andOu) || andOu == "e" || andOu == "and") { SQLCondicoesGerais += " AND "; }
                        else if (andOu == "ou" || andOu == "or") { SQLCondicoesGerais += " OR "; }
                        // Each field condition's text comes from GerarCondicaoParaObjetos, built
                        // for the SQLite dialect.
                        SQLCondicoesGerais += GerarCondicaoParaObjetos(condicao, BancoDeDados.SQLite);
                        PrimeiraCondicao = false;
                    }
                    if (condSoma != null)
                    {
                        // Only the first set condition of the group is appended, after all field
                        // conditions.
                        SQLCondicoesGerais += GerarCondicaoDeConjuntoParaObjetos(condSoma);
                    }

                    BancoTemporarioDAL banDAL = new BancoTemporarioDAL(usuario, banco);


                    // Placeholders are filled only after all condition text is appended, so the
                    // whole string passes through string.Format.
                    SQLCondicoesGerais = string.Format(SQLCondicoesGerais, tabelaStr, guidStr, string.Join(",",idsModelo));
                    var dtIdsValidosModelos = banDAL.Buscar(SQLCondicoesGerais);
                    // Holds the same list as idsModelo, recomputed from tabelas.
                    var idsValidosModelos = tabelas.Where(tab => tab.Item1 == tabelaStr).Select(tab => tab.Item2).ToList();
                    List<long> idsEntidadesFora = new List<long>();
                    foreach (System.Data.DataRow rowRetorno in dtIdsValidosModelos.Rows)
                    {
                        // Ids returned by the query passed.
                        idsEntidadesFora.Add((long)rowRetorno["id"]);
                    }
                    // Ids the query did not return failed the conditions, e.g. candidates [5,7,9]
                    // with 5 and 9 returned gives [7].
                    List<long> idsEntidadesInvalidasPorCondGeralMesmoModelo = idsValidosModelos.Except(idsEntidadesFora).ToList();
                                    

                    // RemoveAt shifts later rows down, so --i revisits the same index. A row is
                    // removed when its non-searched A end, its non-searched B end, or its own link
                    // in this table is among the failed ids.
                    for (int i = 0; i < dtOriginal.Rows.Count; i++)
                    {
                        if (dtOriginal.Rows[i]["tabelaentidadea"].ToString() == tabelaStr && !idsPesquisados.Contains((long)dtOriginal.Rows[i]["entidadeaid"]) && idsEntidadesInvalidasPorCondGeralMesmoModelo.Contains((long)dtOriginal.Rows[i]["entidadeaid"]))
                        {
                            dtOriginal.Rows.RemoveAt(i); --i;
                        }

                        else if (dtOriginal.Rows[i]["tabelaentidadeb"].ToString() == tabelaStr && !idsPesquisados.Contains((long)dtOriginal.Rows[i]["entidadebid"]) && idsEntidadesInvalidasPorCondGeralMesmoModelo.Contains((long)dtOriginal.Rows[i]["entidadebid"]))
                        {
                            dtOriginal.Rows.RemoveAt(i); --i;
                        }

                        else if (dtOriginal.Rows[i]["nometabela"].ToString() == tabelaStr && idsEntidadesInvalidasPorCondGeralMesmoModelo.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                        {
                            dtOriginal.Rows.RemoveAt(i); --i;
                        }

                    }

                }
                
                // Only the first count condition of the group is applied, and it runs whether or
                // not the field pass ran.
                if (condsModelo.FirstOrDefault(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem) is PesquisaVisualCondicao condicaoDeFilho)
                {
                    if (condicaoDeFilho.Objeto is Entidade)
                    {
                        // listEntids keeps one entry per distinct (searched entity, related
                        // entity) pair. listEntidsRel keeps every matching row, so all of them can
                        // be removed.
                        List<(long iPesq, string tab, long id)> listEntids = new List<(long iPesq, string tab, long id)>();
                        List<(long iPesq, System.Data.DataRow rel)> listEntidsRel = new List<(long iPesq, System.Data.DataRow rel)>();
                        foreach (System.Data.DataRow rowRetorno in dtOriginal.Rows)
                        {
                            // Matches rows whose A end is searched and whose B end belongs to the
                            // condition's entity table; the next block is the mirror image for a
                            // searched B end.
                            if (idsPesquisados.Contains((long)rowRetorno["entidadeaid"]) && rowRetorno["tabelaentidadeb"].ToString() == ((Entidade)condicaoDeFilho.Objeto).EntidadeModelo.NomeTabelaBanco)
                            {
                                // A second row joining the same two entities adds no new entity,
                                // so the count reflects distinct related entities.
                                if (!listEntids.Any(ent => ent.iPesq == (long)rowRetorno["entidadeaid"] && ent.id == (long)rowRetorno["entidadebid"]))
                                {
                                    listEntids.Add(((long)rowRetorno["entidadeaid"], rowRetorno["tabelaentidadeb"].ToString(), (long)rowRetorno["entidadebid"]));
                                    listEntidsRel.Add(((long)rowRetorno["entidadeaid"], rowRetorno));
                                }
                                else
                                {
                                    listEntidsRel.Add(((long)rowRetorno["entidadeaid"], rowRetorno));
                                }
                            }
                            if (idsPesquisados.Contains((long)rowRetorno["entidadebid"]) && rowRetorno["tabelaentidadea"].ToString() == ((Entidade)condicaoDeFilho.Objeto).EntidadeModelo.NomeTabelaBanco)
                            {
                                if (!listEntids.Any(ent => ent.iPesq == (long)rowRetorno["entidadebid"] && ent.id == (long)rowRetorno["entidadeaid"]))
                                {
                                    listEntids.Add(((long)rowRetorno["entidadebid"], rowRetorno["tabelaentidadea"].ToString(), (long)rowRetorno["entidadeaid"]));
                                    listEntidsRel.Add(((long)rowRetorno["entidadebid"], rowRetorno));
                                }
                                else
                                {
                                    listEntidsRel.Add(((long)rowRetorno["entidadebid"], rowRetorno));
                                }
                            }
                        }

                        // Counts related entities per searched entity. A searched entity with no
                        // related entity of this table forms no group, so it is never removed by
                        // this pass, whatever the operator.
                        foreach (var grupoentidadesLigadasPorTipo in listEntids.GroupBy(ent => ent.iPesq))
                        {
                            // Stays true when the count fails the condition. Any operator outside
                            // the six listed also leaves it true.
                            bool SOMENTE10 = true;
                            switch (condicaoDeFilho.Operador)
                            {
                                // Valor1 must convert to a 16-bit integer. For example, with
                                // operator ">" and Valor1 2, a searched entity linked to entities
                                // 10 and 11 has count 2, fails, and loses all of its rows.
                                case "=": if (grupoentidadesLigadasPorTipo.Count() == Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case ">": if (grupoentidadesLigadasPorTipo.Count() > Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case ">=": if (grupoentidadesLigadasPorTipo.Count() >= Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<": if (grupoentidadesLigadasPorTipo.Count() < Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<=": if (grupoentidadesLigadasPorTipo.Count() <= Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<>": if (grupoentidadesLigadasPorTipo.Count() != Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                            }
                            if (SOMENTE10)
                            {
                                // Every stored row for the failed searched entity is removed,
                                // including rows that repeated an already counted pair.
                                foreach (var lin in listEntidsRel.Where(lin => lin.iPesq == grupoentidadesLigadasPorTipo.Key).ToList())
                                {
                                    dtOriginal.Rows.Remove(lin.rel);
                                }
                            }
                        }

                    }
                    else if (condicaoDeFilho.Objeto is Ligacao)
                    {
                        // Entries here are keyed by the searched entity, the entity at the other
                        // end, and the link id. The count is therefore the number of distinct
                        // links of this model between each pair.
                        List<(long iPesq, long iFim, long id)> listLigacoes = new List<(long iPesq, long iFim, long id)>();
                        List<(long iPesq, long iFim, System.Data.DataRow rel)> listLigacoesRel = new List<(long iPesq, long iFim, System.Data.DataRow rel)>();
                        foreach (System.Data.DataRow rowRetorno in dtOriginal.Rows)
                        {
                            if (idsPesquisados.Contains((long)rowRetorno["entidadeaid"]) && rowRetorno["nometabela"].ToString() == ((Ligacao)condicaoDeFilho.Objeto).LigacaoModelo.NomeTabelaBanco)
                            {
                                // A row whose A end is searched is recorded with the B end as the
                                // far end; the next block swaps the ends for a searched B end.
                                if (!listLigacoes.Any(ent => ent.iPesq == (long)rowRetorno["entidadeaid"] && ent.iFim == (long)rowRetorno["entidadebid"] && ent.id == Convert.ToInt64(rowRetorno["id"])))
                                {
                                    listLigacoes.Add(((long)rowRetorno["entidadeaid"], (long)rowRetorno["entidadebid"], Convert.ToInt64(rowRetorno["id"])));
                                    listLigacoesRel.Add(((long)rowRetorno["entidadeaid"], (long)rowRetorno["entidadebid"], rowRetorno));
                                }
                                else
                                {
                                    listLigacoesRel.Add(((long)rowRetorno["entidadeaid"], (long)rowRetorno["entidadebid"], rowRetorno));
                                }
                            }
                            if (idsPesquisados.Contains((long)rowRetorno["entidadebid"]) && rowRetorno["nometabela"].ToString() == ((Ligacao)condicaoDeFilho.Objeto).LigacaoModelo.NomeTabelaBanco)
                            {
                                if (!listLigacoes.Any(ent => ent.iPesq == (long)rowRetorno["entidadebid"] && ent.iFim == (long)rowRetorno["entidadeaid"] && ent.id == Convert.ToInt64(rowRetorno["id"])))
                                {
                                    listLigacoes.Add(((long)rowRetorno["entidadebid"], (long)rowRetorno["entidadeaid"], Convert.ToInt64(rowRetorno["id"])));
                                    listLigacoesRel.Add(((long)rowRetorno["entidadebid"], (long)rowRetorno["entidadeaid"], rowRetorno));
                                }
                                else
                                {
                                    listLigacoesRel.Add(((long)rowRetorno["entidadebid"], (long)rowRetorno["entidadeaid"], rowRetorno));
                                }
                            }

                        }

                        // Each (searched, far end) pair is judged on its own, e.g. entity 1 joined
                        // to 20 by links 7 and 8 counts 2, regardless of its links to other
                        // entities.
                        foreach (var grupoentidadesLigadasPorTipo in listLigacoes.GroupBy(ent => new{ ent.iPesq, ent.iFim } ))
                        {
                            bool SOMENTE10 = true;
                            switch (condicaoDeFilho.Operador)
                            {
                                case "=": if (grupoentidadesLigadasPorTipo.Count() == Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case ">": if (grupoentidadesLigadasPorTipo.Count() > Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case ">=": if (grupoentidadesLigadasPorTipo.Count() >= Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<": if (grupoentidadesLigadasPorTipo.Count() < Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<=": if (grupoentidadesLigadasPorTipo.Count() <= Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                                case "<>": if (grupoentidadesLigadasPorTipo.Count() != Convert.ToInt16(condicaoDeFilho.Valor1)) { SOMENTE10 = false; } break;
                            }
                            if (SOMENTE10)
                            {
                                // Only the rows of the failing pair are removed; other pairs of
                                // the same searched entity stay.
                                foreach (var lin in listLigacoesRel.Where(lin => lin.iPesq == grupoentidadesLigadasPorTipo.Key.iPesq && lin.iFim == grupoentidadesLigadasPorTipo.Key.iFim).ToList())
                                {
                                    dtOriginal.Rows.Remove(lin.rel);
                                }
                            }
                        }



                    }
                }
                // Conditions of type CondicaoSoma are applied through aggregate queries over the
                // summed table.
                List<PesquisaVisualCondicao> condsParentesco = condsModelo.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma).ToList();

                if (condsParentesco.Any())
                {
                    List<(long iPesq, string tab, long id)> listEntids = new List<(long iPesq, string tab, long id)>();
                    List<(long iPesq, long iFim, string modelo, long id)> listLigacoes = new List<(long iPesq, long iFim, string modelo, long id)>();

                    // Collection here has no table filter: every row touching a searched entity
                    // adds its far end and its link. The table is chosen later, when ids are
                    // picked per group.
                    foreach (System.Data.DataRow rowRetorno in dtOriginal.Rows)
                    {
                        if (idsPesquisados.Contains((long)rowRetorno["entidadeaid"])) 
                        {
                            listEntids.Add(((long)rowRetorno["entidadeaid"], rowRetorno["tabelaentidadeb"].ToString(), (long)rowRetorno["entidadebid"]));
                            listLigacoes.Add(((long)rowRetorno["entidadeaid"], (long)rowRetorno["entidadebid"], rowRetorno["nometabela"].ToString(), Convert.ToInt32(rowRetorno["id"])));
                        }
                        if (idsPesquisados.Contains((long)rowRetorno["entidadebid"]))
                        {
                            listEntids.Add(((long)rowRetorno["entidadebid"], rowRetorno["tabelaentidadea"].ToString(), (long)rowRetorno["entidadeaid"]));
                            listLigacoes.Add(((long)rowRetorno["entidadebid"], (long)rowRetorno["entidadeaid"], rowRetorno["nometabela"].ToString(), Convert.ToInt32(rowRetorno["id"])));
                        }
                    }

                    List<string> atributosSomas;
                    string SQLCondicoesDeSoma;
                    List<long> idsValidoParaSomas;
                    // The first sum condition decides between summing related entities and summing
                    // links; the two blocks use the same conditions.
                    if (condsParentesco.First().Objeto is Entidade)
                    {
                        foreach (var grupoentidadesLigadasPorTipo in listEntids.GroupBy(ent => ent.iPesq))
                        {
                            atributosSomas = new List<string>();
                            // {0} takes the SUM list, {1} the table and {2} the ids. With no GROUP
                            // BY the aggregate yields one row, and HAVING keeps it only when the
                            // sums pass.
                            SQLCondicoesDeSoma = "SELECT {0} FROM {1} WHERE id IN ({2}) HAVING ";
                            idsValidoParaSomas = new List<long>();
                            bool PrimeiraCondicao = true;
                            foreach (var condicaoDeSoma in condsParentesco)
                            {
                                // The value recomputed here is the same as the table chosen at the
                                // top of the group, since condsModelo is unchanged.
                                tabelaStr = string.Empty;
                                if (condsModelo.First().Objeto is Entidade)
                                {
                                    tabelaStr = ((Entidade)condsModelo.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                                }
                                else
                                {
                                    tabelaStr = ((Ligacao)condsModelo.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                                }
                                // Picks this searched entity's related ids that live in the summed
                                // table; repeats are kept when several rows join the same pair.
                                idsValidoParaSomas = grupoentidadesLigadasPorTipo.Where(lig => lig.tab == tabelaStr).Select(lig => lig.id).ToList();

                                // The attribute list comes from the entity model, falling back to
                                // the link model when the object is a Ligacao.
                                List<AtributoModelo> atis = (condsParentesco.First().Objeto as Entidade)?.EntidadeModelo?.Atributos ?? (condsParentesco.First().Objeto as Ligacao)?.LigacaoModelo?.Atributos;
                                // A condition whose attribute name is not in the model gives a
                                // null name and adds no SUM column.
                                string atiNome = atis.FirstOrDefault(cond => cond.Nome == condicaoDeSoma.Atributo.Nome)?.Nome;
                                // Each attribute is summed once in the select list, aliased by its
                                // own name, even when several conditions test it.
                                if (!string.IsNullOrEmpty(atiNome) && !atributosSomas.Contains($"SUM({atiNome}) {atiNome}")) { atributosSomas.Add($"SUM({atiNome}) {atiNome}"); }
                                // Here only "e" or "and" (any case) or an empty EOu gives AND.
                                // Every other non-empty value gives OR.
                                if (PrimeiraCondicao) { PrimeiraCondicao = false; }
                                else if (string.IsNullOrEmpty(condicaoDeSoma.EOu)) { SQLCondicoesDeSoma += " AND "; }
                                else if (condicaoDeSoma.EOu.ToLower() == "e" || condicaoDeSoma.EOu.ToLower() == "and") { SQLCondicoesDeSoma += " AND "; }
                                else { SQLCondicoesDeSoma += " OR "; }
                                // Only the parenthesis characters of AbreParenteses are kept, so
                                // grouping can be written in the HAVING clause.
                                SQLCondicoesDeSoma += SomenteParenteses(condicaoDeSoma.AbreParenteses);

                                // Each operator compares SUM(attribute) with the value passed
                                // through ValorSqlSeguro; Entre uses both Valor1 and Valor2.
                                switch (EnumsTransform.GetEnumOperadorPesquisa(condicaoDeSoma.Operador))
                                {

                                    case OperadorPesquisa.DiferenteDe: SQLCondicoesDeSoma += " SUM(" + atiNome + ") <> " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.Entre: SQLCondicoesDeSoma += " SUM(" + atiNome + ") BETWEEN " + ValorSqlSeguro(condicaoDeSoma.Valor1) + " AND " + ValorSqlSeguro(condicaoDeSoma.Valor2); break;
                                    case OperadorPesquisa.IgualA: SQLCondicoesDeSoma += " SUM(" + atiNome + ") = " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MaiorQue: SQLCondicoesDeSoma += " SUM(" + atiNome + ") > " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MenorQue: SQLCondicoesDeSoma += " SUM(" + atiNome + ") < " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MaiorOuIgualA: SQLCondicoesDeSoma += " SUM(" + atiNome + ") >= " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MenorOuIgualA: SQLCondicoesDeSoma += " SUM(" + atiNome + ") <= " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                }
                                SQLCondicoesDeSoma += SomenteParenteses(condicaoDeSoma.FechaParenteses);
                                
                            }
                            BancoTemporarioDAL banDAL = new BancoTemporarioDAL(usuario, banco);
                            // The table is whatever tabelaStr held after the last condition of the
                            // loop.
                            SQLCondicoesDeSoma = string.Format(SQLCondicoesDeSoma, string.Join(",", atributosSomas), tabelaStr, string.Join(",", idsValidoParaSomas));
                            var dtRetorno = banDAL.Buscar(SQLCondicoesDeSoma);
                            // When the sums fail, every row is removed that joins this searched
                            // entity to one of the summed ids of the group's table. Each side is
                            // compared only within its own table.
                            if (dtRetorno.Rows.Count == 0)
                            {
                                for (int i = 0; i < dtOriginal.Rows.Count; i++)
                                {
                                    if ((long)dtOriginal.Rows[i]["entidadebid"] == grupoentidadesLigadasPorTipo.Key && dtOriginal.Rows[i]["tabelaentidadea"].ToString() == tabelaStr && idsValidoParaSomas.Contains((long)dtOriginal.Rows[i]["entidadeaid"]))
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                    else if ((long)dtOriginal.Rows[i]["entidadeaid"] == grupoentidadesLigadasPorTipo.Key && dtOriginal.Rows[i]["tabelaentidadeb"].ToString() == tabelaStr && idsValidoParaSomas.Contains((long)dtOriginal.Rows[i]["entidadebid"]))
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                    else if (dtOriginal.Rows[i]["nometabela"].ToString() == tabelaStr && idsValidoParaSomas.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                }
                            }
                        }
                        
                            
                    }
                    // This block runs only when the first sum condition targets a link model.
                    if (condsParentesco.First().Objeto is Ligacao)
                    {
                        // Sums are taken per (searched entity, far end) pair, over the links
                        // between them.
                        foreach (var grupoentidadesLigadasPorTipo in listLigacoes.GroupBy(ent => new{ ent.iPesq, ent.iFim }))
                        {
                            atributosSomas = new List<string>();
                            List<string> atributosParent = new List<string>();
                            // The inner query sums each attribute over the pair's link ids under
                            // the attribute's own name. The outer WHERE then tests those aliases,
                            // so one row comes back only when the sums pass.
                            SQLCondicoesDeSoma = "SELECT {0} FROM (SELECT {1} FROM {2} WHERE id IN ({3})) WHERE ";
                            idsValidoParaSomas = new List<long>();
                            bool PrimeiraCondicao = true;
                            foreach (var condicaoDeSoma in condsParentesco)
                            {
                               
                                tabelaStr = string.Empty;
                                if (condsModelo.First().Objeto is Entidade)
                                {
                                    tabelaStr = ((Entidade)condsModelo.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                                }
                                else
                                {
                                    tabelaStr = ((Ligacao)condsModelo.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                                }
                                // Selects the link ids of this pair whose link table is the
                                // group's table.
                                idsValidoParaSomas = grupoentidadesLigadasPorTipo.Where(lig => lig.modelo == tabelaStr).Select(lig => lig.id).ToList();

                                List<AtributoModelo> atis = (condsParentesco.First().Objeto as Entidade)?.EntidadeModelo?.Atributos ?? (condsParentesco.First().Objeto as Ligacao)?.LigacaoModelo?.Atributos;
                                string atiNome = atis.FirstOrDefault(cond => cond.Nome == condicaoDeSoma.Atributo.Nome)?.Nome;
                                // The bare names feed the outer SELECT and the SUM expressions
                                // feed the inner one; both lists grow together, so they stay
                                // aligned.
                                if (!string.IsNullOrEmpty(atiNome) && !atributosSomas.Contains($"SUM({atiNome}) {atiNome}")) { atributosSomas.Add($"SUM({atiNome}) {atiNome}"); atributosParent.Add(atiNome); }
                                if (PrimeiraCondicao) { PrimeiraCondicao = false; }
                                else if (string.IsNullOrEmpty(condicaoDeSoma.EOu)) { SQLCondicoesDeSoma += " AND "; }
                                else if (condicaoDeSoma.EOu.ToLower() == "e" || condicaoDeSoma.EOu.ToLower() == "and") { SQLCondicoesDeSoma += " AND "; }
                                else { SQLCondicoesDeSoma += " OR "; }
                                SQLCondicoesDeSoma += SomenteParenteses(condicaoDeSoma.AbreParenteses);

                                switch (EnumsTransform.GetEnumOperadorPesquisa(condicaoDeSoma.Operador))
                                {

                                    // Comparisons here use the alias from the inner query rather
                                    // than SUM(...), because the sums are already computed there.
                                    case OperadorPesquisa.DiferenteDe: SQLCondicoesDeSoma += " " + atiNome + " <> " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.Entre: SQLCondicoesDeSoma += " " + atiNome + " BETWEEN " + ValorSqlSeguro(condicaoDeSoma.Valor1) + " AND " + ValorSqlSeguro(condicaoDeSoma.Valor2); break;
                                    case OperadorPesquisa.IgualA: SQLCondicoesDeSoma += " " + atiNome + " = " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MaiorQue: SQLCondicoesDeSoma += " " + atiNome + " > " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MenorQue: SQLCondicoesDeSoma += " " + atiNome + " < " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MaiorOuIgualA: SQLCondicoesDeSoma += " " + atiNome + " >= " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                    case OperadorPesquisa.MenorOuIgualA: SQLCondicoesDeSoma += " " + atiNome + " <= " + ValorSqlSeguro(condicaoDeSoma.Valor1); break;
                                }
                                SQLCondicoesDeSoma += SomenteParenteses(condicaoDeSoma.FechaParenteses);
                                
                            }
                            BancoTemporarioDAL banDAL = new BancoTemporarioDAL(usuario, banco);
                            // The order of arguments follows the template: outer names, inner SUM
                            // list, table, ids.
                            SQLCondicoesDeSoma = string.Format(SQLCondicoesDeSoma, string.Join(",", atributosParent), string.Join(",", atributosSomas), tabelaStr, string.Join(",", idsValidoParaSomas));
                            var dtRetorno = banDAL.Buscar(SQLCondicoesDeSoma);
                            // An empty result means the pair's sums failed the conditions.
                            if (dtRetorno.Rows.Count == 0)
                            {
                                // The rows of this pair in the group's link table are removed,
                                // matched by their two ends or by their own id.
                                for (int i = 0; i < dtOriginal.Rows.Count; i++)
                                {
                                    // Links are stored under either direction, so both A-to-B and
                                    // B-to-A rows of the pair are checked.
                                    if ((long)dtOriginal.Rows[i]["entidadeaid"] == grupoentidadesLigadasPorTipo.Key.iPesq && (long)dtOriginal.Rows[i]["entidadebid"] == grupoentidadesLigadasPorTipo.Key.iFim && dtOriginal.Rows[i]["nometabela"].ToString() == tabelaStr)
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                    else if ((long)dtOriginal.Rows[i]["entidadebid"] == grupoentidadesLigadasPorTipo.Key.iPesq && (long)dtOriginal.Rows[i]["entidadeaid"] == grupoentidadesLigadasPorTipo.Key.iFim && dtOriginal.Rows[i]["nometabela"].ToString() == tabelaStr)
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                    else if (dtOriginal.Rows[i]["nometabela"].ToString() == tabelaStr && idsValidoParaSomas.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i); --i;
                                    }
                                }
                            }
                        }
                        
                    }

                    
                }                
            }
           
            // The same DataTable instance that was passed in is returned, after being changed in
            // place.
            return dtOriginal;
        }

        /// <summary>
        /// Turns a condition value into SQL literal text. Null or empty comes back unchanged, and
        /// text that parses as a double under the invariant culture is returned bare. Anything else
        /// is quoted, with inner single quotes doubled.
        /// </summary>
        private static string ValorSqlSeguro(object valor)
        {
            string texto = valor?.ToString();
            // NumberStyles.Float accepts signs, a decimal point and exponents but not thousands
            // separators. So "1e3" and "-2.5" stay bare, while "1,5" gets quoted.
            if (string.IsNullOrEmpty(texto) || double.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) { return texto; }
            // For example, O'Neil becomes 'O''Neil'.
            return "'" + texto.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Reduces a parenthesis field to just its '(' and ')' characters, e.g. "((x" gives "((".
        /// Null or empty comes back unchanged, which appends nothing when concatenated.
        /// </summary>
        private static string SomenteParenteses(object valor)
        {
            string texto = valor?.ToString();
            if (string.IsNullOrEmpty(texto)) { return texto; }
            return new string(texto.Where(c => c == '(' || c == ')').ToArray());
        }
    }
}
