/*
 * Finds neighbours that the entities selected on a board have in common, and turns proxy query
 * rows into link objects. The two public methods take the board's selected entities, run the
 * common-neighbour search in the main database or in each temporary database, and insert what they
 * find back into the board. MontarLigacoesResultadoLigacoesEmComum turns one result row into a new
 * Ligacao. It uses the proxy bind for a configured link to copy direction, attribute values and
 * primary-key values from prefixed columns, then recomputes the discriminator hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.BLL;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using _solrezo.Caseboard.SEC;
using System.Windows.Threading;
using System.IO.Packaging;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// Precondition: bindsProxy must contain a bind whose ObjetoID equals the configured link's
        /// Guid, because bindLigacao is dereferenced without a check. The returned link shares the
        /// board link's model, but its attributes come only from drResultados.
        /// </summary>
        private static Ligacao MontarLigacoesResultadoLigacoesEmComum(DataRow drResultados, LigacaoVisual ligacaoConfiguracaoBaseIntegrada, List<BindProxyItem> bindsProxy, Entidade entidadeA, Entidade entidadeB, string nomeConexaoProxy, int idConexaoProxy)
        {
            BindProxyItem bindLigacao = bindsProxy.FirstOrDefault(lig => lig.ObjetoID == ligacaoConfiguracaoBaseIntegrada.Ligacao.Guid);
            // Prefix for the columns of the bind's main table; a result column is read as prefix +
            // field name, such as "Lig" + "VALOR".
            string var_lig = "Lig";
            string tabelaProxy = bindLigacao.TabelaProxy;
            Ligacao ligacaoBoard = (Ligacao)bindLigacao.ObjetoBoard;
            // A new link object is built rather than the board instance, so the board link itself
            // is not changed.
            Ligacao ligacao = new Ligacao(ligacaoBoard.LigacaoModelo, null, null, App.UsuarioLogado.UsuarioID);
            var parametrosAtributos = new AtributoHelperSetParametros
            {
                NomeObjeto = ligacao.LigacaoModelo.Nome,
                AtributosDiscriminadores = bindLigacao.AtributosDiscriminadores,
                GerarHash = false
            };
            JObject jattr = ligacao.GetJAtributos();
            //Se for igual coloca a direçao que foi passada na busca, que ta no id
            //Senao
            //Se Direcao do Bind esta como -> coloca a direcao <-, ou seja, realmente reverte pois a entidade que esta no lado A é a entidade da configuraçao do proxy
            //Se Direcao do Bind esta como <- coloca a direcao ->
            //Se nao for nenhuma dessas duas, coloca a que ta salva no bind
            if (ligacaoConfiguracaoBaseIntegrada.Ligacao.EntidadeA.EntidadeModelo.Nome == bindLigacao.NomeObjeto)
            {
                ligacao.Direcao = bindLigacao.DirecaoLigacao;
            }
            else
            {
                // Example: the bind stores "->" but entity A of the configured link belongs to a
                // different model, so the link is saved as "<-". Any other value, including an
                // empty one, is copied unchanged.
                if (bindLigacao.DirecaoLigacao == "->")
                {
                    ligacao.Direcao = "<-";
                }
                else if (bindLigacao.DirecaoLigacao == "<-")
                {
                    ligacao.Direcao = "->";
                }
                else
                {
                    ligacao.Direcao = bindLigacao.DirecaoLigacao;
                }
            }

            // A and B are assigned after the direction, so the arrow is read relative to these two
            // entities.
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            foreach (BindProxyFields bindCampoProxy in bindLigacao.BindAtributos)
            {
                // If the field's table is neither the main table nor a matching auxiliary table,
                // and the bind has a main table, the prefix stays empty and the bare field name is
                // used as the column.
                string guidTabela = "";

                //Se o nome da tabela do campo é igual o nome da tabela é o ja definido no padrao, senao busca ele nas tabelas auxiliares do bind
                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == tabelaProxy)
                {
                    guidTabela = var_lig;
                }
                else
                {
                    // An auxiliary table matches only when the field carries a non-empty
                    // IdTabelaAuxiliar equal to the table's SQL id, so two joins of the same table
                    // stay apart.
                    var bindTabelaAuxiliar = bindLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar);
                    if (bindTabelaAuxiliar != null)
                        guidTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                    else if (string.IsNullOrEmpty(bindLigacao.TabelaProxy))
                    {
                        // Without a link table the query still aliases a field of either entity's
                        // table with the link prefix.
                        guidTabela = var_lig;
                    }
                }


                //Se o valor da propriedade não é vazio coloca ele naquela propriedade, senao pula ela
                if (drResultados[guidTabela + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value)
                {
                    parametrosAtributos.ValorAtributo = drResultados[guidTabela + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
                    // The attribute model is looked up first in the link model, then among the
                    // default entity attributes. If neither has it, AtributoModelo is null for
                    // this write.
                    if (ligacaoBoard.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null)
                        parametrosAtributos.AtributoModelo = ligacaoBoard.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    else
                        parametrosAtributos.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    AtributoHelper.SetValorAtributo(jattr, parametrosAtributos);
                }




            }

            var chaveBaseIntegrada = new ProxyIdentificador();
            chaveBaseIntegrada.IdConfiguracaoProxy = idConexaoProxy;
            chaveBaseIntegrada.NomeConfiguracaoProxy = nomeConexaoProxy;
            chaveBaseIntegrada.IdBindProxy = bindLigacao.ID;

            // The key lookup mirrors the attribute loop, but it has no "Lig" fallback when the
            // bind has no main table; unmatched tables keep an empty prefix.
            foreach (CampoProxy chavePrimaria in bindLigacao.BindChavePrimaria)
            {
                string nomeTabela = "";
                if (chavePrimaria.NomeTabelaProxy == tabelaProxy)
                {
                    nomeTabela = var_lig;
                }
                else
                {
                    var bindTabelaAuxiliar = bindLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && !string.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar);
                    if (bindTabelaAuxiliar != null)
                        nomeTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                }

                ProxyKey chaveProxy = new ProxyKey();
                chaveProxy.Campo = chavePrimaria.NomeCampoProxy;
                chaveProxy.Tabela = chavePrimaria.NomeTabelaProxy;
                chaveProxy.IdTabelaAuxiliar = chavePrimaria.IdTabelaAuxiliar;
                // A null key column is stored as an empty value rather than skipped, so every key
                // field of the bind appears in the identifier.
                if (drResultados[nomeTabela + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                    chaveProxy.Valor = drResultados[nomeTabela + chavePrimaria.NomeCampoProxy].ToString();
                else
                    chaveProxy.Valor = "";

                chaveBaseIntegrada.ChavePrimariaProxy.Add(chaveProxy);
                if (!string.IsNullOrEmpty(chaveBaseIntegrada.ChavePrimariaProxyString))
                    chaveBaseIntegrada.ChavePrimariaProxyString += ";";
                // Each key part is Campo:Valor:Tabela, joined with ";". Example: keys ID=5 and
                // SEQ=2, both in table T, give "ID:5:T;SEQ:2:T".
                chaveBaseIntegrada.ChavePrimariaProxyString += chaveProxy.Campo + ":" + chaveProxy.Valor + ":" + chaveProxy.Tabela;
            }

            // Origem records the proxy connection name, and ChavesBasesIntegradas holds the single
            // identifier, so the link can be traced back to its source row.
            jattr["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            jattr["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador>() { chaveBaseIntegrada });

            //Atualiza o hash
            AtributoHelperGetParametros parametro = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                AtributosDiscriminadores = parametrosAtributos.AtributosDiscriminadores,
                NomeObjeto = ligacao.LigacaoModelo.Nome
            };
            // Uses the same discriminator list as the writes, so the hash reflects the values just
            // stored.
            AtributoHelper.SetHashDiscriminadores(jattr, parametro);

            ligacao.SetJAtributos(jattr, true);
            // If the bind's direction was empty, the configured link's direction is used instead.
            if (string.IsNullOrEmpty(ligacao.Direcao))
                ligacao.Direcao = ligacaoConfiguracaoBaseIntegrada.Ligacao.Direcao;
            return ligacao;
        }

        /// <summary>
        /// The search runs only when both filter strings are empty; with any filter set, nothing is
        /// queried or inserted.
        /// </summary>
        public static void VizinhosEmComumBanco(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, bool completo = false)
        {
            var entidadesIniciais = board.GetEntidadesVisuaisSelecionadas();
            var entidadesEncontradas = new List<Entidade>();
            var ligacoesEncontradas = new List<Ligacao>();

            if (string.IsNullOrEmpty(tabelasFiltradasEntidades) && string.IsNullOrEmpty(tabelasFiltradasLigacoes))
            {
                (entidadesEncontradas, ligacoesEncontradas) = EntidadeBO.VizinhosEmComum(entidadesIniciais.Select(ent => ent.Entidade).ToList(), App.Modelo, App.UsuarioLogado, 0, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, completo);
            }

            // Results are inserted only when both entities and links were found; a result with
            // entities but no links is dropped.
            if (entidadesEncontradas.Any() && ligacoesEncontradas.Any())
                board.InserirDados(entidadesEncontradas, ligacoesEncontradas, false);
        }

        /// <summary>
        /// Runs a separate search for each configured temporary database and inserts each result
        /// set on its own.
        /// </summary>
        public static void VizinhosEmComumBancoTemporario(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, bool completo = false)
        {
            //Pega apenas as visuais que são de banco temporario
            var entidadesIniciais = board.GetEntidadesVisuaisSelecionadas().Where(ent => !string.IsNullOrEmpty(ent.Entidade.IdsBancosTemporarios)).Select(ent => ent.Entidade).ToList();

            // Fewer than two temporary-database entities cannot share a neighbour, so the method
            // returns without querying.
            if (entidadesIniciais.Count < 2)
                return;

            foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios)
            {



                // IdsBancosTemporarios is a string, so Contains is a substring test for the
                // database's GuidBanco.
                var entidadesBanco = entidadesIniciais.Where(ent => ent.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco)).ToList();


                if (entidadesBanco.Any())
                {
                    var entidadesEncontradas = new List<Entidade>();
                    var ligacoesEncontradas = new List<Ligacao>();

                    // As in the main-database search, any filter makes this a no-op for every
                    // database.
                    if (string.IsNullOrEmpty(tabelasFiltradasEntidades) && string.IsNullOrEmpty(tabelasFiltradasLigacoes))
                    {
                        (entidadesEncontradas, ligacoesEncontradas) = BancoTemporarioBO.VizinhosEmComum(entidadesBanco, App.Modelo, App.UsuarioLogado, bancoTemporario, completo);
                    }

                    if (entidadesEncontradas.Any() && ligacoesEncontradas.Any())
                        board.InserirDados(entidadesEncontradas, ligacoesEncontradas, false);
                }
            }




        }
    }
}
