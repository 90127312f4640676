/*
 * Finds links shared by pairs of entities selected on a board and adds them to that board, drawing
 * from three sources: the main database, each temporary database, and each integrated base
 * selected in the session. Every entry point keeps only the selected entities that carry an
 * identifier for its source, then compares each unordered pair exactly once. The main and
 * temporary paths hand each pair to a business-layer search that appends to a result list. The
 * integrated-base path builds one query per link template, id combination and pair, runs it, and
 * turns each returned row into a link. Results are inserted as links only, with an empty entity
 * list.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static _solrezo.Caseboard.UI.Analise.Serializador;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// Buscar links em comuns entre todos os objetos selecionados no board
        /// </summary>
        public static void LigacoesEmComum(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes)
        {
            // Only entities already stored in the main database (IdBanco above zero) take part.
            var entidadesSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.Entidade.IdBanco > 0).ToList();

            // A common link needs two endpoints, so with fewer than two stored entities nothing is
            // searched.
            if (entidadesSelecionadas.Count < 2)
                return;

            // One list is shared by every pair call; BuscarLigacoesEmComum receives it and adds
            // what it finds.
            List<Ligacao> ligacoesRetornadas = new List<Ligacao>();

            // Starting x at i + 1 visits each pair once; four entities give (0,1), (0,2), (0,3),
            // (1,2), (1,3), (2,3), six searches.
            for (int i = 0; i < entidadesSelecionadas.Count(); i++)
            {
                for (int x = i + 1; x < entidadesSelecionadas.Count(); x++)
                {
                    // The search runs against the main Caseboard connection, with the current
                    // model and logged-in user.
                    LigacaoBO.BuscarLigacoesEmComum(entidadesSelecionadas[i].Entidade, entidadesSelecionadas[x].Entidade, ligacoesRetornadas, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }
            }

            if (ligacoesRetornadas.Any())
            {
                // Nothing is inserted when no pair produced a link.
                board.InserirDados(new List<Entidade>(), ligacoesRetornadas, false);
            }
        }

        /// <summary>
        /// Buscar ligações em comum entre todos os objetos selecionados, pesquisa em banco temporario
        /// </summary>
        public static void LigacoesEmComumBancoTemporario(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes)
        {
            // Keeps only entities that carry temporary database ids, as Entidade rather than
            // visual objects.
            var entidadesSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => !string.IsNullOrEmpty(ent.Entidade.IdsBancosTemporarios)).Select(ent => ent.Entidade).ToList();
            if (entidadesSelecionadas.Count < 2)
            {
                return;
            }
            foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios)
            {
                // IdsBancosTemporarios is a string, so this is a substring test for the database's
                // GUID.
                List<Entidade> pesquisa = entidadesSelecionadas.Where(ent => ent.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco)).ToList();
                // With exactly one matching entity the pair loops below do not run, and nothing is
                // inserted for that database.
                if (!pesquisa.Any())
                {
                    continue;
                }
                // A fresh list per temporary database means each database's results are inserted
                // in a separate call.
                List<Ligacao> ligacoesRetornadas = new List<Ligacao>();

                for (int i = 0; i < pesquisa.Count; i++)
                {
                    for (int x = i + 1; x < pesquisa.Count; x++)
                    {
                        BancoTemporarioBO.BuscarLigacoesEmComum(pesquisa[i], pesquisa[x], ligacoesRetornadas, App.Modelo, App.UsuarioLogado, bancoTemporario);
                    }
                }

                if (ligacoesRetornadas.Any())
                {
                    board.InserirDados(new List<Entidade>(), ligacoesRetornadas, false);
                }
            }

        }

        /// <summary>
        /// Busca ligação em comum entre itens (Considerando todas as configurações de bases integradas)
        /// </summary>
        public static void LigacoesEmcomumBasesIntegradas(Board board, List<string> tabelasFiltradasLigacoes)
        {
            var entidadesSelecionadas = board.GetEntidadesVisuaisSelecionadas();

            // entAux keeps only entities holding at least one integrated-base id; the validation
            // sees both the full selection and this subset and decides whether to go on.
            var entAux = entidadesSelecionadas.Where(pro => pro.Entidade.GetIdsBasesIntegradas().Count > 0).ToList();
            if (!ValidarLigacoesEmComumBasesIntegradas(entidadesSelecionadas, entAux))
                return;

            int retorno = 0;

            // Only integrated-base connections marked as selected for the Caseboard session are
            // searched.
            foreach (var conexaoBaseIntegrada in App.ConexoesBasesIntegradas.Where(pro => pro.SelecionadoSessaoCaseboard))
            {
                // The already-loaded configuration object is used when present; otherwise it is
                // rebuilt from the stored binary file.
                var configuracaoBaseIntegrada = conexaoBaseIntegrada.ArquivoOriginal as ConfiguracaoBaseIntegrada;

                if (configuracaoBaseIntegrada == null)
                {
                    configuracaoBaseIntegrada = DesserializarConfiguracaoBaseIntegrada(null, conexaoBaseIntegrada.ArquivoBinario);
                }

                if (configuracaoBaseIntegrada != null)
                {
                    // The connection's ID is copied onto the configuration because the per-entity
                    // id filters below compare IdConfiguracaoProxy against it.
                    configuracaoBaseIntegrada.ID = conexaoBaseIntegrada.ID;
                    // Entities that hold an id belonging to this specific connection.
                    var entIntegradas = entAux.Where(ent => ent.Entidade.GetIdsBasesIntegradas().FirstOrDefault(ids => ids.IdConfiguracaoProxy == conexaoBaseIntegrada.ID) != null).ToList();
                    if (entIntegradas.Any())
                    {
                        // Counts of newly inserted links are summed over all connections.
                        retorno += LigacoesEmcomumBasesIntegradas(board, entIntegradas, configuracaoBaseIntegrada, tabelasFiltradasLigacoes);
                    }
                }
            }

            // The message appears when no connection added a new link, including when no
            // connection was selected.
            if (retorno == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }

        }

        /// <summary>
        /// Busca ligação em comum entre itens
        /// </summary>
        /// <param name="entidadesSelecionadas">Entidades a serem comparadas</param>
        /// <param name="configuracaoBaseIntegrada">Configuração da base integrada para buscar os itens</param>
        public static int LigacoesEmcomumBasesIntegradas(Board board, List<EntidadeVisual> entidadesSelecionadas, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<string> tabelasFiltradasLigacoes)
        {
            if (configuracaoBaseIntegrada == null)
                return 0;

            #region Variaveis

            // The configuration's own board supplies the link templates to query, and binds is
            // passed on for building links from result rows.
            Board boardBI = configuracaoBaseIntegrada.Board;
            List<BindProxyItem> binds = configuracaoBaseIntegrada.binds;
            List<Ligacao> retorno = new List<Ligacao>();

            #endregion

            for (int i = 0; i < entidadesSelecionadas.Count; i++)
            {
                for (int j = i + 1; j < entidadesSelecionadas.Count; j++)
                {
                    // For every pair, each link of the configuration board that has a Ligacao is
                    // tried as a template.
                    foreach (var lig in boardBI.GetLigacoesVisuais().Where(pro => pro.Ligacao != null).ToList())
                    {
                        // An empty filter list means every link template is used; a non-empty one
                        // gets "Generica" added to the caller's own list, and templates whose
                        // table is not listed are skipped.
                        if (tabelasFiltradasLigacoes.Any())
                        {
                            if (!tabelasFiltradasLigacoes.Contains("Generica"))
                            {
                                tabelasFiltradasLigacoes.Add("Generica");
                            }
                            if (!tabelasFiltradasLigacoes.Contains(lig.Ligacao.LigacaoModelo.NomeTabelaBanco))
                            {
                                continue;
                            }
                        }

                        var idsBasesA = entidadesSelecionadas[i].Entidade.GetIdsBasesIntegradas();

                        // Every combination of A's and B's ids for this configuration yields a
                        // query; two ids for A and three for B give six queries per template.
                        foreach (var proxyA in idsBasesA.Where(ids => ids.IdConfiguracaoProxy == configuracaoBaseIntegrada.ID))
                        {
                            var idsBasesB = entidadesSelecionadas[j].Entidade.GetIdsBasesIntegradas();
                            foreach (var proxyB in idsBasesB.Where(ids => ids.IdConfiguracaoProxy == configuracaoBaseIntegrada.ID))
                            {

                                #region Composição da string de consulta

                                string consulta = string.Empty;
                                // The entity whose model name matches the template's EntidadeA is
                                // passed first, so the query's A and B sides line up with the
                                // link's.
                                if (lig.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadesSelecionadas[i].Entidade.EntidadeModelo.Nome)
                                {
                                    consulta = MontarStringLigacoesEmComumBasesIntegradas(entidadesSelecionadas[i].Entidade, entidadesSelecionadas[j].Entidade, proxyA, proxyB, lig.Ligacao, configuracaoBaseIntegrada);
                                }
                                else
                                {
                                    consulta = MontarStringLigacoesEmComumBasesIntegradas(entidadesSelecionadas[j].Entidade, entidadesSelecionadas[i].Entidade, proxyB, proxyA, lig.Ligacao, configuracaoBaseIntegrada);
                                }

                                #endregion
                                
                                // An empty query is skipped without touching the database.
                                if (!string.IsNullOrEmpty(consulta))
                                {
                                    DataTable dt;
                                    // The driver is chosen by connection type; only the default
                                    // branch catches errors, showing the message and moving on to
                                    // the next id of B.
                                    if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                        dt = BasesIntegradasBO.BuscarMySql(consulta, configuracaoBaseIntegrada.Conexao);
                                    else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                        dt = BasesIntegradasBO.BuscarTeradata(consulta, configuracaoBaseIntegrada.Conexao);
                                    else
                                    {
                                        try
                                        {
                                            dt = BasesIntegradasBO.Buscar(consulta, configuracaoBaseIntegrada.Conexao);
                                        }
                                        catch (Exception e)
                                        {
                                            CbMessageBox.Show(e.Message);
                                            continue;
                                        }
                                    }
                                    foreach (DataRow row in dt.Rows)
                                    {
                                        Ligacao ligacaoRetorno = null;
                                        // The same orientation rule as the query decides which
                                        // entity becomes side A of the built link.
                                        if (lig.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadesSelecionadas[i].Entidade.EntidadeModelo.Nome)
                                        {
                                            ligacaoRetorno = MontarLigacoesResultadoLigacoesEmComum(row, lig, binds, entidadesSelecionadas[i].Entidade, entidadesSelecionadas[j].Entidade, configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                        }
                                        else
                                        {
                                            ligacaoRetorno = MontarLigacoesResultadoLigacoesEmComum(row, lig, binds, entidadesSelecionadas[j].Entidade, entidadesSelecionadas[i].Entidade, configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                        }

                                        #region Ajustes e montagem do resultado (Adiciona link ao retorno)

                                        // Rows that produce no link are dropped.
                                        if (ligacaoRetorno != null)
                                        {
                                            retorno.Add(ligacaoRetorno);
                                        }

                                        #endregion

                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!retorno.Any())
            {
                return 0;
            }

            // Links already on the board are removed; stepping i back keeps the element shifted
            // into the freed slot. With [L0, L1, L2] and L1 present, RemoveAt(1) leaves [L0, L2],
            // i returns to 0 and the next pass checks L2 at index 1.
            for (int i = 0; i < retorno.Count; i++)
            {
                if (board.GetLigacaoVisual(retorno[i]) != null)
                {
                    retorno.RemoveAt(i);
                    i--;
                }
            }

            // Only links new to the board are inserted, and their count is returned; if all were
            // already present, an empty list is inserted and zero returned.
            board.InserirDados(new List<Entidade>(), retorno, false);

            return retorno.Count;
        }
    }
}
