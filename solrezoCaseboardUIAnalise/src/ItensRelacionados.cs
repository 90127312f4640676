/*
 * Expands the entities selected on a board into related entities and links from three kinds of
 * source: the main database, each temporary database selected for the session, and each integrated
 * base selected for the session. Each path reads the current selection, gets neighbours either
 * from a business-layer Expandir call or from queries it builds itself, drops what the board
 * already holds, and passes the rest to board.InserirDados. Message boxes and board insertion go
 * through Application.Current.Dispatcher.Invoke, which blocks until the UI thread has run them.
 * App.VerificaCancelamentoDeTarefa is polled inside most loops so that a cancelled task stops
 * between items. The integrated-base entry point adds up the link counts returned by its
 * per-configuration overload, and only a total of zero produces the "nothing new found" message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Data;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using _solrezo.UTILS;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        #region EXPLODIR "PADRÃO"
        /// <summary>
        /// Expands the selection against the main database and inserts what is new in a single
        /// batch. The table filter strings and explodirComCondicoes choose which Expandir overload
        /// is called.
        /// </summary>
        public static void ExplodirSelecionados(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum = false, bool incluirVizinhosEmComum = false, bool explodirParaJanelaDeSaida = false, bool explodirComCondicoes = false)
        {
            // Snapshot of the entities already on the board. The removal loop below tests against
            // it to recognise results that are not new.
            var entidadesJaCarregadas = board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade).ToList();

            // A separate copy is needed because Expandir fills this list and the loop below
            // removes the seeded entries. If it were the same list as entidadesJaCarregadas,
            // Contains would always be true and every result would be deleted.
            var entidadesExplodir = entidadesJaCarregadas.ToList();
            var ligacoesExplodir = new List<Ligacao>();

            #region Obtem os itens de acordo com o Modelo Selecionado e Tabelas visiveis
            // Unfiltered mode runs only when both filter strings are null or empty and conditions
            // are off. For example, a filter string of "pessoa" with conditions off still takes
            // the filtered overload. That overload receives only the condition entries marked
            // Selecionado.
            if (String.IsNullOrEmpty(tabelasFiltradasEntidades) && String.IsNullOrEmpty(tabelasFiltradasLigacoes) && !explodirComCondicoes)
                EntidadeBO.Expandir(entidadesExplodir, ligacoesExplodir, App.Modelo, App.UsuarioLogado, Ferramenta.ExplodirBancoCaseboard, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);//Busca com base da configuração 
            else
                EntidadeBO.Expandir(entidadesExplodir, ligacoesExplodir, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, App.CondicoesExplodir.Where(con => con.Selecionado).ToList(), App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);//Busca usuario logado que pode ser o original ou filho 
            #endregion

            #region Remove entidades e ligacoes repetidas
            // The loop walks by index and steps e back after RemoveAt so the element that shifts
            // into slot e is tested too. Example: with [A,B,C] where A and B are loaded, removing
            // A at index 0 moves B to index 0, and e-- makes the next pass test index 0 again, so
            // B is removed and only C remains.
            for (int e = 0; e < entidadesExplodir.Count; e++)
            {
                // Checked for each item, so a cancel request takes effect partway through a long
                // result list.
                App.VerificaCancelamentoDeTarefa();
                if (entidadesJaCarregadas.Contains(entidadesExplodir[e]))
                {
                    entidadesExplodir.RemoveAt(e);
                    e--;
                }
            }
            #endregion

            // The method gives up only when both lists are empty. New links between entities
            // already on the board still count as a result and are inserted.
            if (!entidadesExplodir.Any() && !ligacoesExplodir.Any())
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                });
                return;
            }

            //Inserir Entidades
            App.VerificaCancelamentoDeTarefa();
            // Insertion runs on the UI thread. Entities that survived the filter and all links
            // found go in together, so each link can reach its endpoints.
            Application.Current.Dispatcher.Invoke(delegate
            {
                board.InserirDados(entidadesExplodir, ligacoesExplodir, false);
            });


        }

        /// <summary>
        /// Temporary-database version of the expansion. Each selected temporary database is queried
        /// only for the selected entities tagged with it, and each database that returns something
        /// gets its own insertion batch.
        /// </summary>
        public static void ExplodirSelecionadosBancoTemporario(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum = false, bool incluirVizinhosEmComum = false, bool explodirParaJanelaDeSaida = false, bool explodirComCondicoes = false)
        {
            // Selected entities with a null or empty IdsBancosTemporarios are left out entirely.
            var entidadesVisuaisSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => !String.IsNullOrEmpty(ent.Entidade.IdsBancosTemporarios)).Select(ent => ent.Entidade).ToList();

            // If no selected entity came from a temporary database, the user is told nothing was
            // found and no database is queried.
            if (!entidadesVisuaisSelecionadas.Any())
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                });
                return;
            }

            // Only temporary databases flagged SelecionadoSessaoCaseboard are visited, in
            // configuration order.
            foreach (BancoTemporario bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios.Where(temp => temp.SelecionadoSessaoCaseboard))
            {
                App.VerificaCancelamentoDeTarefa();

                //Regra, EntidadeVisual tem que ter o IdBancoTemporario igual ao bancoTemporario.GuidBanco
                var entidadesExplodir = entidadesVisuaisSelecionadas.Where(ent => ent.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco)).ToList();

                // IdsBancosTemporarios is a string, so the filter above is a substring test for
                // GuidBanco. One entity can match several databases and be expanded once for each
                // of them.
                if (!entidadesExplodir.Any()) continue;

                // A fresh link list for each database keeps one batch's results out of the next.
                var ligacoesExplodir = new List<Ligacao>();

                #region Obtem os itens de acordo com o Modelo Selecionado e Tabelas visiveis
                if (string.IsNullOrEmpty(tabelasFiltradasEntidades) && string.IsNullOrEmpty(tabelasFiltradasLigacoes) && !explodirComCondicoes)
                    BancoTemporarioBO.Expandir(entidadesExplodir, ligacoesExplodir, App.Modelo, App.UsuarioLogado, bancoTemporario);//Busca com base da configuração 
                else
                    BancoTemporarioBO.Expandir(entidadesExplodir, ligacoesExplodir, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, App.CondicoesExplodir.Where(con => con.Selecionado).ToList(), App.Modelo, App.UsuarioLogado, bancoTemporario);//Busca usuario logado que pode ser o original ou filho     
                #endregion


                #region Remove entidades e ligacoes repetidas
                // Same index-and-step-back removal as in ExplodirSelecionados. Here it compares
                // against the whole temporary-tagged selection, not only this database's subset.
                for (int e = 0; e < entidadesExplodir.Count; e++)
                {
                    App.VerificaCancelamentoDeTarefa();
                    if (entidadesVisuaisSelecionadas.Contains(entidadesExplodir[e]))
                    {
                        entidadesExplodir.RemoveAt(e);
                        e--;
                    }
                }
                #endregion

                // A database that yields nothing new is reported and skipped; the temporary
                // databases after it are still queried.
                if (!entidadesExplodir.Any() && !ligacoesExplodir.Any())
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    });
                    continue;
                }

                //Inserir Entidades
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // The board receives one InserirDados call per database that produced
                    // something.
                    board.InserirDados(entidadesExplodir, ligacoesExplodir, false);
                });
            }
        }
        #endregion


        #region EXPLODIR BASES INTEGRADAS
        /// <summary>
        /// Entry point for integrated bases. It loops over the session's selected connections,
        /// resolves each configuration, and delegates to the per-configuration overload with only
        /// the selected entities that hold a proxy id for that connection.
        /// </summary>
        public static void ExplodirSelecionadosBasesIntegradas(Board board, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum = false, bool incluirVizinhosEmComum = false, bool explodirParaJanelaDeSaida = false, bool explodirComCondicoes = false)
        {
            List<EntidadeVisual> entidadesSelecionadas = board.GetEntidadesVisuaisSelecionadas();
            // The full selection and its integrated-base subset are both handed to
            // ValidarExplosaoBasesIntegradas. A false result ends the call before any connection
            // is touched.
            List<EntidadeVisual> entidadesVisuaisSelecionadas = entidadesSelecionadas.Where(pro => pro.Entidade.GetIdsBasesIntegradas().Count > 0).ToList();

            if (!ValidarExplosaoBasesIntegradas(entidadesSelecionadas, entidadesVisuaisSelecionadas))
                return;

            // Running total of links inserted across all connections. Only this total decides
            // whether the "nothing new found" message is shown.
            int totQuantQueFoiAdicionada = 0;
            foreach (ArquivoCaseboard conexaoBaseIntegrada in App.ConexoesBasesIntegradas.Where(pro => pro.SelecionadoSessaoCaseboard))
            {
                App.VerificaCancelamentoDeTarefa();

                // The configuration comes from ArquivoOriginal. When that is null it is
                // deserialized from ArquivoBinario on the UI thread, and the result is used only
                // for this pass.
                ConfiguracaoBaseIntegrada configuracaoBaseIntegrada = (ConfiguracaoBaseIntegrada)conexaoBaseIntegrada.ArquivoOriginal;
                if (configuracaoBaseIntegrada == null)
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        // The lambda assigns the captured local. Because Invoke is synchronous,
                        // the value is visible on the next line.
                        configuracaoBaseIntegrada = Serializador.DesserializarConfiguracaoBaseIntegrada(null, conexaoBaseIntegrada.ArquivoBinario);
                    });
                }

                if (configuracaoBaseIntegrada != null)
                {
                    // The configuration's ID is overwritten with the connection's ID. The overload
                    // matches proxy ids against configuracaoBaseIntegrada.ID, so the two must
                    // agree.
                    configuracaoBaseIntegrada.ID = conexaoBaseIntegrada.ID;
                    // Keeps the selected entities that have at least one integrated-base id whose
                    // IdConfiguracaoProxy equals this connection's ID.
                    List<EntidadeVisual> entidadesQuePossuemProxy = entidadesVisuaisSelecionadas.Where(ent => ent.Entidade.GetIdsBasesIntegradas().FirstOrDefault(ids => ids.IdConfiguracaoProxy == conexaoBaseIntegrada.ID) != null).ToList();
                    if (entidadesQuePossuemProxy.Any())//Se a base integrada estiver dividida, analisar se tem alguma entidade ativa naquela base integrada, caso contrario pula para a proxima
                    {
                        // Multiplicidade.Todas and false for both incluir flags are passed no
                        // matter what the caller supplied.
                        totQuantQueFoiAdicionada += ExplodirSelecionadosBasesIntegradas(board, entidadesQuePossuemProxy, configuracaoBaseIntegrada, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, Multiplicidade.Todas, false, false, explodirParaJanelaDeSaida, explodirComCondicoes);
                    }
                }
            }

            if (totQuantQueFoiAdicionada == 0)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                });
            }
        }

        /// <summary>
        /// Queries one integrated base for links from the given entities. It keeps only the links
        /// the board lacks, inserts them with any new B-side entities, and returns the number of
        /// links inserted, or 0 when the configuration is null or nothing new turns up.
        /// </summary>
        public static int ExplodirSelecionadosBasesIntegradas(Board board, List<EntidadeVisual> entidadesSelecionadas, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum, bool incluirVizinhosEmComum, bool explodirParaJanelaDeSaida, bool explodirComCondicoes)
        {
            if (configuracaoBaseIntegrada == null)
                return 0;

            // The configuration's own board holds the link templates. Each LigacaoVisual on it
            // describes one relation that can be queried.
            Board boardConfiguracaoBaseIntegrada = configuracaoBaseIntegrada.Board;

            List<BindProxyItem> bindsConfiguracaoBaseIntegrada = configuracaoBaseIntegrada.binds;

            var ligacoesEncontradas = new List<Ligacao>();
            //Validar as ligacoes que sao diferentes de 'link a base intregrada'... pois assim eu acho as ligacoes rellacionadas com as entidades que possuem proxy para esta base integrada
            //Group by entidade, pois pode ter 2 entidades uqais selecionadas com propriedades diferentes, e irei precissar montar o script na pesquisa sql com todas as entidades, e suas diferentes propriedades
            foreach (var entsSelecionadas in entidadesSelecionadas.GroupBy(ent => ent.Entidade.Tipo))
            {
                App.VerificaCancelamentoDeTarefa();

                // Entities are grouped by Tipo. The first entity of each group decides which
                // template links apply, and the whole group is then used to build the queries.
                EntidadeVisual entidadeVisualSelecionada = entsSelecionadas.FirstOrDefault();
                // A template link applies when its A end has the entity's IdBanco, or when either
                // end has the entity's Tipo.
                foreach (LigacaoVisual ligVisual in boardConfiguracaoBaseIntegrada.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.IdBanco == entidadeVisualSelecionada.Entidade.IdBanco || lig.Ligacao.EntidadeA.Tipo == entidadeVisualSelecionada.Entidade.Tipo || lig.Ligacao.EntidadeB.Tipo == entidadeVisualSelecionada.Entidade.Tipo).ToList())
                {
                    App.VerificaCancelamentoDeTarefa();

                    //Validar se a LigacaoVisual esta com uma das tabelas filtradas
                    if (tabelasFiltradasLigacoes.Any())
                    {
                        tabelasFiltradasLigacoes.Add("Generica");//Adicionar a tabela generica, pois teoricamente é ligacao visual que vem da propria tabela generica(ainda nao foi customizada ou converida para outro tipo)
                        // When the link filter list is empty, every template link is queried.
                        if (!tabelasFiltradasLigacoes.Contains(ligVisual.Ligacao.LigacaoModelo.NomeTabelaBanco))
                            continue;//Se a tabela da ligacao visual nao esta contida em tabelasFiltradasLigacoes, continua para o proximo
                    }

                    //Agrupar as enridades que tiverem o mesmo Id do ProxyDoCaseboard
                    foreach (var entidadesVisuaisSelecionadasComIdsProxy in ExplicitarIdBindProxyDasEntidades(entsSelecionadas.ToList(), configuracaoBaseIntegrada.ID).GroupBy(ent => ent.Value))
                    {
                        // ExplicitarIdBindProxyDasEntidades yields key/value pairs that are
                        // grouped by value, so entities sharing one proxy id go into a single
                        // query. Each group becomes a dictionary, so its keys must be distinct.
                        App.VerificaCancelamentoDeTarefa();
                        //Monta a string que sera criada as ligacoes com base nas entidades que possuem proxy para esta base integrada como entidade principal de origem
                        string queryBasesIntegradasEntidadeA = MontarStringExplodirBasesIntegradas(
                            entidadesVisuaisSelecionadasComIdsProxy.ToDictionary(ent => ent.Key, ent => ent.Value), ligVisual.Ligacao, bindsConfiguracaoBaseIntegrada,
                            tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, false, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, explodirComCondicoes);

                        // A null or empty A-side query skips this group entirely. The reverse
                        // B-side query sits inside this block, so it is skipped as well.
                        if (queryBasesIntegradasEntidadeA != string.Empty)
                        {
                            if (!string.IsNullOrEmpty(queryBasesIntegradasEntidadeA))
                            {
                                System.Data.DataTable dt;
                                // The search call is chosen by Conexao.Tipo: MySQL and Teradata
                                // have their own calls, and any other type uses Buscar with the
                                // app's cancellation token.
                                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                {
                                    dt = BasesIntegradasBO.BuscarMySql(queryBasesIntegradasEntidadeA, configuracaoBaseIntegrada.Conexao);
                                }
                                else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                {
                                    dt = BasesIntegradasBO.BuscarTeradata(queryBasesIntegradasEntidadeA, configuracaoBaseIntegrada.Conexao);
                                }
                                else
                                {
                                    try
                                    {
                                        dt = BasesIntegradasBO.Buscar(queryBasesIntegradasEntidadeA, configuracaoBaseIntegrada.Conexao, App.CancellationTokenSource.Token);
                                    }
                                    catch (Exception ex)
                                    {
                                        //Caso ocorra algum erro ao Buscar a Query, Continua para a proxima...
                                        Application.Current.Dispatcher.Invoke(delegate
                                        {
                                            CbMessageBox.Show(Lang.Message("Falha_ao_pesquisar_banco_de_dados") + "\n" + ex.Message, Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                                        });
                                        // After the error is shown, continue moves to the next
                                        // proxy-id group. The reverse query for this group is
                                        // skipped too.
                                        continue;
                                    }
                                }
                                foreach (DataRow rowTabelaClasse in dt.Rows)
                                {
                                    App.VerificaCancelamentoDeTarefa();
                                    // Each result row is turned into a Ligacao using the template
                                    // link, the binds and this group's entities. A null result
                                    // means the row produced no link and is dropped.
                                    Ligacao ligacaoEncontrada = MontarLigacoesResultadoPesquisa(rowTabelaClasse, ligVisual, bindsConfiguracaoBaseIntegrada,
                                        entidadesVisuaisSelecionadasComIdsProxy.ToDictionary(ent => ent.Key, ent => ent.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                    if (ligacaoEncontrada != null)
                                        ligacoesEncontradas.Add(ligacaoEncontrada);
                                }
                                // The DataTable is cleared once its rows have been converted.
                                BancoDeDadosHelper.LimparDados(dt);
                            }


                            //Se o nome das entidades A e B forem os mesmos, vai fazer outra explossao no sentido contrario....
                            //EX: pessoa.cpf <> empresa.cnpj // bind cpf=cnpj (neste caso, sendo entidades diferentes, nao seria preciso explodir no sentido contrario pois os binds serão os mesmos)
                            //EX: lote_sped_up.chave_nfe_remetente = lote_sped_up.chave_nfe_destinatario precisa explodir nos dois lados, pois os binds serão diferentes
                            if (ligVisual.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao == ligVisual.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao)
                            {
                                // The true argument builds the query from the B side of the
                                // template link. It runs only when both ends share the same
                                // NomeExibicao.
                                string queryBasesIntegradasEntidadeB = MontarStringExplodirBasesIntegradas(
                                    entidadesVisuaisSelecionadasComIdsProxy.ToDictionary(ent => ent.Key, ent => ent.Value), ligVisual.Ligacao, bindsConfiguracaoBaseIntegrada,
                                    tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, true, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, explodirComCondicoes);

                                if (!String.IsNullOrEmpty(queryBasesIntegradasEntidadeB))
                                {
                                    System.Data.DataTable dt = new System.Data.DataTable();
                                    if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                    {
                                        dt = BasesIntegradasBO.BuscarMySql(queryBasesIntegradasEntidadeB, configuracaoBaseIntegrada.Conexao);
                                    }
                                    else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                    {
                                        dt = BasesIntegradasBO.BuscarTeradata(queryBasesIntegradasEntidadeB, configuracaoBaseIntegrada.Conexao);
                                    }
                                    else
                                    {
                                        // Unlike the A-side search, this call runs outside a try
                                        // block and without the cancellation token.
                                        dt = BasesIntegradasBO.Buscar(queryBasesIntegradasEntidadeB, configuracaoBaseIntegrada.Conexao);
                                    }
                                    foreach (DataRow rowTabelaClasse in dt.Rows)
                                    {
                                        Ligacao ligacaoEncontrada = MontarLigacoesResultadoPesquisa(rowTabelaClasse, ligVisual, bindsConfiguracaoBaseIntegrada,
                                            entidadesVisuaisSelecionadasComIdsProxy.ToDictionary(ent => ent.Key, ent => ent.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                        if (ligacaoEncontrada != null)
                                            ligacoesEncontradas.Add(ligacaoEncontrada);
                                    }
                                    BancoDeDadosHelper.LimparDados(dt);
                                }
                            }
                        }
                    }
                }
            }

            // Returning 0 here adds nothing to the caller's total, and the board is left
            // untouched.
            if (!ligacoesEncontradas.Any()) return 0;

            // Collects B-side entities that are not yet on the board, with each one added only
            // once.
            List<Entidade> entidadesEncontradas = new List<Entidade>();
            // Walks by index and steps back after RemoveAt, as in the other methods, removing
            // links the board already shows.
            for (int l = 0; l < ligacoesEncontradas.Count; l++)
            {
                App.VerificaCancelamentoDeTarefa();
                //Validar se a ligacao ja não existe no Board
                if (board.GetLigacaoVisual(ligacoesEncontradas[l]) != null)
                {
                    ligacoesEncontradas.RemoveAt(l);
                    l--;
                    continue;
                }

                //Faz a verificação da Entidade B da ligação
                var entB = board.GetEntidadeVisual(ligacoesEncontradas[l].EntidadeB, true);
                // When B is already on the board, the link is repointed to the board's entity
                // instance so that insertion reuses the existing node instead of a duplicate.
                if (entB == null)
                {
                    // Several links can share one new B entity, and this check adds it only once.
                    if (!entidadesEncontradas.Contains(ligacoesEncontradas[l].EntidadeB))
                        entidadesEncontradas.Add(ligacoesEncontradas[l].EntidadeB);
                }
                else
                    ligacoesEncontradas[l].EntidadeB = entB.Entidade;
            }

            // RetornarLigacoesDistintas runs after the B ends are repointed, so links found by
            // both query directions or by several groups are compared against the same board
            // entities.
            ligacoesEncontradas = RetornarLigacoesDistintas(ligacoesEncontradas);

            Application.Current.Dispatcher.Invoke(delegate
            {
                board.InserirDados(entidadesEncontradas, ligacoesEncontradas, false);
            });

            // The count is taken after the distinct pass. This link count is what the caller adds
            // to its total, and new entities are not counted.
            return ligacoesEncontradas.Count();
        }

        #endregion
    }
}
