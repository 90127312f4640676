/*
 * Finds entities that integrated external databases link to more than one of the entities selected
 * on a board, or to all of them in complete mode, and adds those neighbors with their links to the
 * board. The public entry point checks the selection, then for each integrated-base connection
 * marked for the session loads its configuration and calls the per-configuration overload. The
 * overload queries the external database once per matching template link and per bind group, and
 * appends every link built from the result rows to a list shared across all connections. Back in
 * the entry point, links already on the board are dropped, and the far endpoint of each remaining
 * link is matched to an existing board entity or to a previously found one and merged. Only
 * endpoints that meet the neighbor count are kept, and they are inserted into the board once, at
 * the end.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Collections;
using useful = _solrezo.Caseboard.Entities;
using System.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// In normal mode an entity qualifies when its links reach at least two distinct entities;
        /// with completo true, every selected entity must have an integrated-base configuration,
        /// and a neighbor must be linked to as many distinct entities as were selected. A failed
        /// precondition returns without touching the board.
        /// </summary>
        public static void VizinhosEmComumBasesIntegradas(Board board, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, bool completo = false)
        {
            var entidadesSelecionadas = board.GetEntidadesVisuaisSelecionadas();
            // Fewer than two selected entities leaves nothing that could share a neighbor.
            if (entidadesSelecionadas.Count < 2)
            {
                return;
            }

            // Only entities carrying at least one integrated-base identifier can be looked up in
            // the external bases.
            List<EntidadeVisual> entidadesComConfiguracaoBaseIntegrada = entidadesSelecionadas.Where(pro => pro.Entidade.GetIdsBasesIntegradas().Any()).ToList();
            
            if (!completo && entidadesComConfiguracaoBaseIntegrada.Count < 2)
            {
                return;
            }

            // Complete mode needs every selected entity to be searchable, because the final count
            // is compared against the whole selection.
            if (completo && (entidadesComConfiguracaoBaseIntegrada.Count != entidadesSelecionadas.Count))
            {
                return;
            }

            // ValidarExplosaoBasesIntegradas receives both lists; a false result aborts before any
            // query runs.
            if (!ValidarExplosaoBasesIntegradas(entidadesSelecionadas, entidadesComConfiguracaoBaseIntegrada))
            {
                return;
            }
            
            List<useful.Entidade> entidadesEncontradas = new List<useful.Entidade>();
            List<useful.Ligacao> ligacoesEncontradas = new List<useful.Ligacao>();
            // Receives the Guids of found entities that pass the neighbor count further down.
            List<string> idsEntidadesVizinhas = new List<string>();

            // Each connection adds to the same ligacoesEncontradas list, so links from different
            // bases are combined before neighbors are counted.
            foreach (var conexaoBaseIntegrada in App.ConexoesBasesIntegradas.Where(pro => pro.SelecionadoSessaoCaseboard))
            {
                // The loaded configuration is used when present; otherwise it is rebuilt from the
                // stored binary, and one that is still null is skipped.
                var configuracaoBaseIntegrada = (ConfiguracaoBaseIntegrada)conexaoBaseIntegrada.ArquivoOriginal;

                if (configuracaoBaseIntegrada == null)
                {
                    configuracaoBaseIntegrada = Serializador.DesserializarConfiguracaoBaseIntegrada(null, conexaoBaseIntegrada.ArquivoBinario);
                }

                if (configuracaoBaseIntegrada != null)
                {
                    // The configuration takes the connection's ID, which the overload passes on
                    // when resolving bind identifiers and building links.
                    configuracaoBaseIntegrada.ID = conexaoBaseIntegrada.ID;

                    // Each call receives only the selected entities holding an identifier whose
                    // IdConfiguracaoProxy equals this connection's ID, so an entity is searched
                    // only in the bases it belongs to.
                    VizinhosEmComumBasesIntegradas(entidadesComConfiguracaoBaseIntegrada.Where(ent => ent.Entidade.GetIdsBasesIntegradas().FirstOrDefault(ids => ids.IdConfiguracaoProxy == conexaoBaseIntegrada.ID) != null).ToList(), configuracaoBaseIntegrada, ligacoesEncontradas, tabelasFiltradasEntidades, tabelasFiltradasLigacoes);
                }
            }

            // Walks the links by index because entries are removed in place; after RemoveAt the
            // index is decremented so the link that shifted into slot i is not skipped.
            for (int i = 0; i < ligacoesEncontradas.Count; i++)
            {
                // A link already drawn on the board is dropped and takes no part in the counting.
                if (board.GetLigacaoVisual(ligacoesEncontradas[i]) != null)
                {
                    ligacoesEncontradas.RemoveAt(i);
                    i--;
                }
                else if (entidadesComConfiguracaoBaseIntegrada.Any(ent => ent.Entidade.Guid == ligacoesEncontradas[i].EntidadeB.Guid))
                {
                    // When EntidadeB is a selected entity the neighbor is EntidadeA. It is
                    // resolved first against the board's entities, then against the board's
                    // integrated-base visual entities, and only then against entities found
                    // earlier in this loop.
                    var entidadeVisual = board.GetEntidadeVisual(ligacoesEncontradas[i].EntidadeA, true);

                    if (entidadeVisual == null)
                    {
                        entidadeVisual = board.GetEntidadeVisualBaseIntegrada(ligacoesEncontradas[i].EntidadeA);
                    }
                        
                    if (entidadeVisual == null)
                    {
                        // Without a board entity, an already found entity with the same
                        // HashDiscriminadores absorbs this copy's fields and the link is repointed
                        // to it, so one external record reached through several links becomes one
                        // entity; an unseen hash is added as is.
                        if (entidadesEncontradas.Any(ent => ent.HashDiscriminadores == ligacoesEncontradas[i].EntidadeA.HashDiscriminadores))
                        {
                            var entidade = entidadesEncontradas.First(ent => ent.HashDiscriminadores == ligacoesEncontradas[i].EntidadeA.HashDiscriminadores);
                            EntidadeHelper.MesclarCamposEntidade(entidade, ligacoesEncontradas[i].EntidadeA);

                            ligacoesEncontradas[i].EntidadeA = entidade;
                        }
                        else
                        {
                            entidadesEncontradas.Add(ligacoesEncontradas[i].EntidadeA);
                        }
                    }
                    else
                    {
                        // With a board entity, its fields are merged from the found copy and the
                        // link points to the board's instance, so later Guid comparisons match the
                        // board; the entity is recorded once by Guid.
                        EntidadeHelper.MesclarCamposEntidade(entidadeVisual.Entidade, ligacoesEncontradas[i].EntidadeA);

                        ligacoesEncontradas[i].EntidadeA = entidadeVisual.Entidade;

                        if (!entidadesEncontradas.Any(ent => ent.Guid == ligacoesEncontradas[i].EntidadeA.Guid))
                        {
                            entidadesEncontradas.Add(ligacoesEncontradas[i].EntidadeA);
                        }
                    }
                }
                else
                {
                    // Here the neighbor is EntidadeB; this branch also runs when neither endpoint
                    // is a selected entity, and resolves EntidadeB in the same order as above.
                    var entidadeVisual = board.GetEntidadeVisual(ligacoesEncontradas[i].EntidadeB, true);
                    if (entidadeVisual == null)
                    {
                        entidadeVisual = board.GetEntidadeVisualBaseIntegrada(ligacoesEncontradas[i].EntidadeB);
                    }
                    
                    if (entidadeVisual == null)
                    {
                        if (entidadesEncontradas.Any(ent => ent.HashDiscriminadores == ligacoesEncontradas[i].EntidadeB.HashDiscriminadores))
                        {
                            var entidade = entidadesEncontradas.First(ent => ent.HashDiscriminadores == ligacoesEncontradas[i].EntidadeB.HashDiscriminadores);
                            EntidadeHelper.MesclarCamposEntidade(entidade, ligacoesEncontradas[i].EntidadeB);

                            ligacoesEncontradas[i].EntidadeB = entidade;
                        }
                        else
                        {
                            entidadesEncontradas.Add(ligacoesEncontradas[i].EntidadeB);
                        }
                    }
                    else
                    {
                        EntidadeHelper.MesclarCamposEntidade(entidadeVisual.Entidade, ligacoesEncontradas[i].EntidadeB);

                        ligacoesEncontradas[i].EntidadeB = entidadeVisual.Entidade;

                        if (!entidadesEncontradas.Any(ent => ent.Guid == ligacoesEncontradas[i].EntidadeB.Guid))
                        {
                            entidadesEncontradas.Add(ligacoesEncontradas[i].EntidadeB);
                        }
                    }
                }
            }

            // For each found entity, collects the distinct Guids at the other end of its links in
            // both directions. Example: X linked twice to A and once to B gives the set {A, B}, a
            // count of 2.
            for (int i = 0; i < entidadesEncontradas.Count; i++)
            {
                List<string> idsEntidadesRelacionadas = new List<string>();

                foreach (var ent in ligacoesEncontradas.Where(lig => lig.EntidadeA.Guid == entidadesEncontradas[i].Guid).Select(ent => ent.EntidadeB.Guid))
                {
                    if (!idsEntidadesRelacionadas.Contains(ent))
                    {
                        idsEntidadesRelacionadas.Add(ent);
                    }
                    
                }

                foreach (var ent in ligacoesEncontradas.Where(lig => lig.EntidadeB.Guid == entidadesEncontradas[i].Guid).Select(ent => ent.EntidadeA.Guid))
                {
                    if (!idsEntidadesRelacionadas.Contains(ent))
                    {
                        idsEntidadesRelacionadas.Add(ent);
                    }
                }
                

                // With that example and A, B, C selected, normal mode keeps X because 2 is at
                // least 2, while complete mode drops it because 2 differs from the 3 selected.
                if (!completo)
                {
                    if (idsEntidadesRelacionadas.Count >= 2)
                    {
                        if (!idsEntidadesVizinhas.Contains(entidadesEncontradas[i].Guid))
                        {
                            idsEntidadesVizinhas.Add(entidadesEncontradas[i].Guid);
                        }
                    }
                }
                else
                {
                    // Compared with the full selection count; in complete mode this equals the
                    // searchable count because of the earlier check.
                    if (idsEntidadesRelacionadas.Count == entidadesSelecionadas.Count)
                    {
                        if (!idsEntidadesVizinhas.Contains(entidadesEncontradas[i].Guid))
                        {
                            idsEntidadesVizinhas.Add(entidadesEncontradas[i].Guid);
                        }
                    }
                }
            }

            // Keeps only neighbor entities and the links touching at least one of them; with no
            // neighbor, both lists are emptied.
            if (idsEntidadesVizinhas.Any())
            {
                entidadesEncontradas = entidadesEncontradas.Where(ent => idsEntidadesVizinhas.Contains(ent.Guid)).ToList();

                ligacoesEncontradas = ligacoesEncontradas.Where(lig => idsEntidadesVizinhas.Contains(lig.EntidadeA.Guid) || idsEntidadesVizinhas.Contains(lig.EntidadeB.Guid)).ToList();
            }
            else
            {
                entidadesEncontradas = new List<useful.Entidade>();
                ligacoesEncontradas = new List<useful.Ligacao>();
            }

            // InserirDados is called, with false as its third argument, only when both entities
            // and links remain.
            if (entidadesEncontradas.Any() && ligacoesEncontradas.Any())
            {
                board.InserirDados(entidadesEncontradas, ligacoesEncontradas, false);
            }
        }

        /// <summary>
        /// Queries one integrated base for the given selected entities and appends each resulting
        /// link to ligacoesEncontradas, which the caller owns; nothing is returned and the caller's
        /// board is not touched here.
        /// </summary>
        public static void VizinhosEmComumBasesIntegradas(List<EntidadeVisual> entidadesSelecionadas, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<Ligacao> ligacoesEncontradas, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes)
        {
            if (configuracaoBaseIntegrada == null)
            {
                return;
            }
            // The links on the configuration's board serve as templates for the queries, and binds
            // is passed to both query building and link building.
            var boardBaseIntegrada = configuracaoBaseIntegrada.Board;
            var binds = configuracaoBaseIntegrada.binds;

            // Entities are grouped by model display name, and the first of each group selects the
            // template links whose A side has that model.
            foreach (var grupoPorId in entidadesSelecionadas.GroupBy(pro => pro.Entidade.EntidadeModelo.NomeExibicao))
            {
                var entidadeBase = grupoPorId.FirstOrDefault();

                IList<LigacaoVisual> ligacoesASeremProcuradas = boardBaseIntegrada.GetLigacoesVisuais().Where(pro => pro.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao == entidadeBase.Entidade.EntidadeModelo.NomeExibicao).ToList();
                foreach (var ligacao in ligacoesASeremProcuradas.ToList())
                {
                    // When a link-table filter is given, "Generica" is appended to it so links of
                    // that table pass; the list belongs to the caller, so the entry remains there
                    // after this call. Links whose NomeTabelaBanco is not listed are skipped, and
                    // an empty filter lets every link through.
                    if (tabelasFiltradasLigacoes.Any())
                    {
                        tabelasFiltradasLigacoes.Add("Generica");
                        if (!tabelasFiltradasLigacoes.Contains(ligacao.Ligacao.LigacaoModelo.NomeTabelaBanco))
                        {
                            continue;
                        }
                    }

                    // ExplicitarIdBindProxyDasEntidades yields key/value pairs for the group;
                    // grouping by value and turning each group into a dictionary sends entities
                    // that share a value into one query.
                    foreach (var grupoPorIdBinds in ExplicitarIdBindProxyDasEntidades(grupoPorId.ToList(), configuracaoBaseIntegrada.ID).GroupBy(pro => pro.Value))
                    {
                        string queryParaGetEntNaOrigem = MontarStringExplodirBasesIntegradas(grupoPorIdBinds.ToDictionary(pro => pro.Key, pro => pro.Value), ligacao.Ligacao, binds, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, false, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, false);

                        // An empty query skips this bind group entirely, including the same-model
                        // query further down.
                        if (queryParaGetEntNaOrigem == string.Empty)
                        {
                            continue;
                        }

                        if (!string.IsNullOrEmpty(queryParaGetEntNaOrigem))
                        {
                            DataTable dataTableEntidadesEncontradas = new DataTable();
                            // The connection type picks the search routine; only the generic
                            // Buscar is wrapped here, and its exception is shown in a message box
                            // before moving on to the next bind group.
                            if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                            {
                                dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.BuscarMySql(queryParaGetEntNaOrigem, configuracaoBaseIntegrada.Conexao);
                            }
                            else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                            {
                                dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.BuscarTeradata(queryParaGetEntNaOrigem, configuracaoBaseIntegrada.Conexao);
                            }
                            else
                            {
                                try
                                {
                                    dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.Buscar(queryParaGetEntNaOrigem, configuracaoBaseIntegrada.Conexao);
                                    
                                }
                                catch (Exception e)
                                {
                                    CbMessageBox.Show(e.Message);
                                    continue;
                                }
                            }
                            
                            // Each result row becomes at most one link; a null from
                            // MontarLigacoesResultadoPesquisa is ignored.
                            foreach (DataRow idNoBase in dataTableEntidadesEncontradas.Rows)
                            {
                                var lig = MontarLigacoesResultadoPesquisa(idNoBase, ligacao, binds, grupoPorIdBinds.ToDictionary(pro=>pro.Key, pro=>pro.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);

                                if (lig != null)
                                {
                                    ligacoesEncontradas.Add(lig);
                                }
                            }
                        }

                        // When both ends of the template link share a model, the builder is called
                        // again with its boolean set to true, and that query's rows are turned
                        // into links the same way.
                        if (ligacao.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao == ligacao.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao)
                        {
                            string queryParaGetEntNaDestino = MontarStringExplodirBasesIntegradas(grupoPorIdBinds.ToDictionary(pro => pro.Key, pro => pro.Value), ligacao.Ligacao, binds, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, true, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, false);

                            if (!string.IsNullOrEmpty(queryParaGetEntNaDestino))
                            {
                                DataTable dataTableEntidadesEncontradas = new DataTable();
                                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                {
                                    dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.BuscarMySql(queryParaGetEntNaDestino, configuracaoBaseIntegrada.Conexao);
                                }
                                else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                {
                                    dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.BuscarTeradata(queryParaGetEntNaDestino, configuracaoBaseIntegrada.Conexao);
                                }
                                else
                                {
                                    dataTableEntidadesEncontradas = _solrezo.Caseboard.BLL.BasesIntegradasBO.Buscar(queryParaGetEntNaDestino, configuracaoBaseIntegrada.Conexao);
                                }

                                foreach (DataRow idNoBase in dataTableEntidadesEncontradas.Rows)
                                {
                                    var lig = MontarLigacoesResultadoPesquisa(idNoBase, ligacao, binds, grupoPorIdBinds.ToDictionary(pro=>pro.Key, pro=>pro.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);

                                    if (lig != null)
                                    {
                                        ligacoesEncontradas.Add(lig);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
