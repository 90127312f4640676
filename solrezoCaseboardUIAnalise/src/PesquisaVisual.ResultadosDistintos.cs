/*
 * Builds new link objects from rows of a search result and then collapses duplicate entities and
 * links. MontarLigacoesResultadoPesquisa takes one DataRow and one canvas link, finds the binds
 * for the link and both of its ends, and builds both end entities through
 * MontarEntidadeResultadoPesquisa. It fills the link's attributes from columns named by a table
 * prefix plus a field name, records the proxy primary keys and appends the link to the caller's
 * list. RetornarEntidadesDistintas sorts entities and drops adjacent ones that share a key,
 * repointing links to the kept entity, then merges by discriminator hash.
 * RetornarLigacoesDistintas drops adjacent links that share the same key and proxy configuration.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using Newtonsoft.Json.Linq;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Each bind is found by matching its ObjetoIDCanvas to the GUID of the canvas link or of
        /// one of its ends, so bindsBuscaVisual is expected to hold an entry for all three.
        /// </summary>
        private void MontarLigacoesResultadoPesquisa(DataRow drResultados, List<BindBuscaVisualProxy> bindsBuscaVisual, List<Ligacao> listaLigacoesDestino, List<Entidade> listaEntidadesDestino,
            LigacaoVisual ligacaoCanvas, string nomeConexaoProxy, int idConexaoProxy, string direcaoLigacao, BindProxyItem bindProxyItemA, BindProxyItem bindProxyItemB)
        {
            var ligBind = bindsBuscaVisual.Where(lig => lig.ObjetoIDCanvas == ligacaoCanvas.Ligacao.Guid).FirstOrDefault();
            var entABind = bindsBuscaVisual.Where(ent => ent.ObjetoIDCanvas == ligacaoCanvas.Ligacao.EntidadeA.Guid).FirstOrDefault();
            var entBBind = bindsBuscaVisual.Where(ent => ent.ObjetoIDCanvas == ligacaoCanvas.Ligacao.EntidadeB.Guid).FirstOrDefault();

            // The result columns for the link's main table are prefixed with this value: the
            // related canvas id when the bind has one, otherwise the canvas link's own GUID.
            string guidConvas = "";
            if (ligBind.ObjetoIDCanvasRelacionado != null && !String.IsNullOrEmpty(ligBind.ObjetoIDCanvasRelacionado))
                guidConvas = ligBind.ObjetoIDCanvasRelacionado;
            else
                guidConvas = ligacaoCanvas.Ligacao.Guid;

            string idTable = ligBind.BindProxyItem.TabelaProxy;
            Ligacao modeloLigacao = (Ligacao)ligBind.BindProxyItem.ObjetoBoard;

            //Seta todos os atributos da ligação
            Ligacao novaLigacao = new Ligacao(modeloLigacao.LigacaoModelo, null, null, App.UsuarioLogado.UsuarioID);
            AtributoHelperSetParametros atrHelperSetParam = new AtributoHelperSetParametros
            {
                NomeObjeto = novaLigacao.LigacaoModelo.Nome,
                AtributosDiscriminadores = ligBind.BindProxyItem.AtributosDiscriminadores,
                GerarHash = false
            };
            var jLigacoes = novaLigacao.GetJAtributos();
            // When the canvas link's end A has the model name that the A bind expects, the bind's
            // direction is kept. Otherwise the ends are taken as swapped and the arrow is flipped,
            // so a bind of "->" gives "<-". Any other direction string is copied unchanged.
            if (ligacaoCanvas.Ligacao.EntidadeA.EntidadeModelo.Nome == entABind.BindProxyItem.NomeObjeto)
                novaLigacao.Direcao = ligBind.BindProxyItem.DirecaoLigacao;
            else if (ligBind.BindProxyItem.DirecaoLigacao == "->") //Inverter a direção da ligação
                novaLigacao.Direcao = "<-";
            else if (ligBind.BindProxyItem.DirecaoLigacao == "<-")
                novaLigacao.Direcao = "->";
            else
                novaLigacao.Direcao = ligBind.BindProxyItem.DirecaoLigacao;

            // End A is built from the same row, using A's related canvas id as its column context.
            novaLigacao.EntidadeA = MontarEntidadeResultadoPesquisa(drResultados, entABind, bindProxyItemA, listaEntidadesDestino, ligacaoCanvas.EntidadeVisualA, nomeConexaoProxy,
                idConexaoProxy, entABind.ObjetoIDCanvasRelacionado);


            
            // When both ends come from the same proxy table, end B is also built with A's related
            // canvas id. Otherwise B uses its own related id.
            if (bindProxyItemA.TabelaProxy == bindProxyItemB.TabelaProxy)
                novaLigacao.EntidadeB = MontarEntidadeResultadoPesquisa(drResultados, entBBind, bindProxyItemB, listaEntidadesDestino, ligacaoCanvas.EntidadeVisualB, nomeConexaoProxy,
                    idConexaoProxy, entABind.ObjetoIDCanvasRelacionado);
            else
                novaLigacao.EntidadeB = MontarEntidadeResultadoPesquisa(drResultados, entBBind, bindProxyItemB, listaEntidadesDestino, ligacaoCanvas.EntidadeVisualB, nomeConexaoProxy,
                    idConexaoProxy, entBBind.ObjetoIDCanvasRelacionado);

            //Preencher os atributos da ligação com os campos do resultado
            foreach (var bindCampoProxy in ligBind.BindProxyItem.BindAtributos)
            {
                // This chooses the column prefix for the field. The link's main table uses
                // guidConvas. An auxiliary table matched by name and auxiliary id uses its
                // IdTabelaParaSQL. When the link bind has no table of its own, a field from end
                // A's or end B's table uses that end's canvas id. If nothing matches, the prefix
                // stays empty and the column is the field name alone. For example, prefix "g1"
                // with field "NOME" reads column "g1NOME".
                string idTabelaConsulta = "";
                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == idTable)
                    idTabelaConsulta = guidConvas;
                else
                {
                    var bindTb = ligBind.BindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && !String.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar);
                    if (bindTb != null)
                        idTabelaConsulta = bindTb.IdTabelaParaSQL;
                    else if (String.IsNullOrEmpty(ligBind.BindProxyItem.TabelaProxy))
                    {
                        if (bindCampoProxy.CampoProxy.NomeTabelaProxy == entABind.BindProxyItem.TabelaProxy)
                            idTabelaConsulta = entABind.ObjetoIDCanvas;
                        else if (bindCampoProxy.CampoProxy.NomeTabelaProxy == entBBind.BindProxyItem.TabelaProxy)
                            idTabelaConsulta = entBBind.ObjetoIDCanvas;
                    }
                }

                // A null column is skipped, so that attribute keeps the value it had when the link
                // was created.
                if (drResultados[idTabelaConsulta + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value)
                {
                    atrHelperSetParam.ValorAtributo = drResultados[idTabelaConsulta + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
                    // The attribute model is looked up first among the link model's attributes by
                    // name and then among the default attributes. If neither has it,
                    // AtributoModelo is set to null.
                    var atributoModelo = modeloLigacao.LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    if (atributoModelo != null)
                        atrHelperSetParam.AtributoModelo = atributoModelo;
                    else
                        atrHelperSetParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    AtributoHelper.SetValorAtributo(jLigacoes, atrHelperSetParam);
                }
            }

            //Setar as chaves primarias do Identificador proxy na lígação
            var identificadorProxy = new ProxyIdentificador();
            // The identifier ties the keys to the connection and to the bind they were read
            // through.
            identificadorProxy.IdConfiguracaoProxy = idConexaoProxy;
            identificadorProxy.NomeConfiguracaoProxy = nomeConexaoProxy;
            identificadorProxy.IdBindProxy = ligBind.BindProxyItem.ID;

            foreach (var chavePrimaria in ligBind.BindProxyItem.BindChavePrimaria)
            {
                // Key columns are resolved like the attribute columns but without the fallback to
                // the end entities' tables, and their names carry a "PK" prefix. For example,
                // prefix "g1" and field "ID" read column "PKg1ID". A null value is stored as an
                // empty string.
                string idTabelaConsulta = "";
                if (chavePrimaria.NomeTabelaProxy == idTable)
                    idTabelaConsulta = guidConvas;
                else
                {
                    var bindTb = ligBind.BindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && !String.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar);
                    if (bindTb != null)
                        idTabelaConsulta = bindTb.IdTabelaParaSQL;
                }
                var chave = new ProxyKey();
                chave.Campo = chavePrimaria.NomeCampoProxy;
                chave.Tabela = chavePrimaria.NomeTabelaProxy;

                //Adicionar as chaves primarias
                if (drResultados["PK" + idTabelaConsulta + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                    chave.Valor = drResultados["PK" + idTabelaConsulta + chavePrimaria.NomeCampoProxy].ToString();
                else
                    chave.Valor = "";
                // The key string joins the keys as "Campo:Valor:Tabela" entries separated by ";".
                // For example, ID=5 and COD=A in table T give "ID:5:T;COD:A:T". The distinct
                // methods below sort and compare on ChavePrimariaProxyString, so the order of
                // BindChavePrimaria decides whether two rows produce equal strings.
                identificadorProxy.ChavePrimariaProxy.Add(chave);

                if (!String.IsNullOrEmpty(identificadorProxy.ChavePrimariaProxyString))
                    identificadorProxy.ChavePrimariaProxyString += ";";
                identificadorProxy.ChavePrimariaProxyString += chave.Campo + ":" + chave.Valor + ":" + chave.Tabela;

            }

            //Manipular o JSON das ligacoes
            jLigacoes["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            // The single identifier is stored as a one-element list under ChavesBasesIntegradas.
            jLigacoes["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador>() { identificadorProxy });
            var atrHelperGetParams = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                AtributosDiscriminadores = atrHelperSetParam.AtributosDiscriminadores,
                NomeObjeto = novaLigacao.LigacaoModelo.Nome
            };
            // The discriminator hash is computed from the attributes set above, unmasked and as
            // strings, so it has to run after the attribute loop or it would miss the row's
            // values.
            AtributoHelper.SetHashDiscriminadores(jLigacoes, atrHelperGetParams);
            // The edited JSON only reaches the link once it is written back here.
            novaLigacao.SetJAtributos(jLigacoes, true);


            // The direction passed in is used only when neither the bind nor the inversion above
            // produced one.
            if (String.IsNullOrEmpty(novaLigacao.Direcao))
                novaLigacao.Direcao = direcaoLigacao;

            // Only a canvas link whose IdBanco is 1 has its new link added to the output list. In
            // any other case the built link is dropped.
            if (ligacaoCanvas.Ligacao.IdBanco == 1)
                listaLigacoesDestino.Add(novaLigacao);
        }


        /// <summary>
        /// Sorting by model name, then by the first integrated id's configuration, then by its key
        /// string, places duplicates next to each other, so one pass comparing each entity to the
        /// last kept one finds them. For example, sorted [P(k1), P(k1), P(k2)] keeps the first
        /// P(k1), repoints links from the second to it and removes it, which leaves [P(k1), P(k2)]
        /// before the hash merge.
        /// </summary>
        private List<Entidade> RetornarEntidadesDistintas(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            //Oder nome entidade proxy id -> Apagar Duplicadas em sequencia e apontar ligações para as novas entidades

            var entidadesOrdenadas = entidades.OrderBy(ent => ent.EntidadeModelo.Nome).ThenBy(ent => ent.GetIdsBasesIntegradas()?.FirstOrDefault()?.IdConfiguracaoProxy).ThenBy(ent => ent.GetIdsBasesIntegradas()?.FirstOrDefault()?.ChavePrimariaProxyString).ToList();

            // These hold the last kept entity and its identity. The initial empty strings never
            // match because only entities with a non-empty key are compared.
            Entidade entidadeParaMesclar = null;
            string entidadeNomeAnterior = "";
            string entidadeChavePrimariaAnterior = "";
            long IdConfigProxyAnterior = 0;
            for (int i = 0; i < entidadesOrdenadas.Count; i++)
            {
                var entidadeAtual = entidadesOrdenadas[i];
                var entidadeNomeAtual = entidadesOrdenadas[i].EntidadeModelo.Nome;
                var entidadeChavePrimariaAtual = entidadesOrdenadas[i].GetIdsBasesIntegradas()?.FirstOrDefault()?.ChavePrimariaProxyString;
                // An entity with no integrated ids gets a configuration id of -1.
                long IdConfigProxyAtual = entidadesOrdenadas[i].GetIdsBasesIntegradas()?.FirstOrDefault() != null ? entidadesOrdenadas[i].GetIdsBasesIntegradas().FirstOrDefault().IdConfiguracaoProxy : -1;

                // Entities with a null or empty key are neither removed nor used as the reference
                // for later entities.
                if (!String.IsNullOrEmpty(entidadeChavePrimariaAtual))
                {
                    if (entidadeNomeAtual == entidadeNomeAnterior && entidadeChavePrimariaAtual == entidadeChavePrimariaAnterior && IdConfigProxyAtual == IdConfigProxyAnterior)
                    {
                        //Apontar a ligação para a nova entidade
                        ArterarReferenciaDeEntidade(ligacoes, entidadeAtual, entidadeParaMesclar);

                        //Remover da lista
                        entidadesOrdenadas.RemoveAt(i);
                        // RemoveAt shifts the later items left, so the index is stepped back to
                        // avoid skipping one.
                        i--;
                    }
                    else
                    {
                        entidadeNomeAnterior = entidadeNomeAtual;
                        entidadeChavePrimariaAnterior = entidadeChavePrimariaAtual;
                        IdConfigProxyAnterior = IdConfigProxyAtual;
                        entidadeParaMesclar = entidadeAtual;
                    }
                }
            }
            //Mesclar se o hash estiver igual
            return UnirObjetosProxysMesmoHash(entidadesOrdenadas);
        }

        /// <summary>
        /// Each link has at most one end replaced: end A when it matches, otherwise end B.
        /// </summary>
        private void ArterarReferenciaDeEntidade(List<Ligacao> ligacoes, Entidade entidadeBusca, Entidade entidadeNova)
        {
            for (int i = 0; i < ligacoes.Count; i++)
            {
                if (ligacoes[i].EntidadeA.Guid == entidadeBusca.Guid)
                    ligacoes[i].EntidadeA = entidadeNova;
                else if (ligacoes[i].EntidadeB.Guid == entidadeBusca.Guid)
                    ligacoes[i].EntidadeB = entidadeNova;
            }
        }

        /// <summary>
        /// Entities are grouped by HashDiscriminadores and every group is processed. The first
        /// entity of a group is kept, and the others are folded into it only when the model has a
        /// discriminator attribute and the hash is not null. Otherwise every member is returned
        /// unchanged. Folded members are not added to the result.
        /// </summary>
        private List<Entidade> UnirObjetosProxysMesmoHash(List<Entidade> entidades)
        {
            List<_solrezo.Caseboard.Entities.Entidade> entidadesUnificadas = new List<_solrezo.Caseboard.Entities.Entidade>();
            Queue<Task> tasks = new Queue<Task>();

            (from ent in entidades
             group ent by ent.HashDiscriminadores into g
             select new { Group = g, Count = g.Count() })
             .Where(arg => arg.Count >= 1)
             .ForEach((entidadeAgrupada) =>
            {
                Entidade entidadePrincipal = entidadeAgrupada.Group.First();
                // This is -1 when the kept entity has no integrated ids.
                var primeiroIdbi_1 = entidadePrincipal.GetIdsBasesIntegradas().Count > 0 ? entidadePrincipal.GetIdsBasesIntegradas()[0].IdConfiguracaoProxy : -1;
                //Verificar se tem um discriminador, se não tiver não vai agrupar
                if (entidadePrincipal.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).Count() > 0 && entidadePrincipal.HashDiscriminadores != null)
                {
                    var entidadesVinculadas = entidadeAgrupada.Group.ToList();
                    for (int i = 1; i < entidadeAgrupada.Group.Count(); i++)
                    {
                        //Buscar um atributo do mesmo objeto para validar se tem como mesclar os atributos
                        if (entidadePrincipal.GetIdsBasesIntegradas().Count > 0)
                        {
                            // A member from the same proxy configuration only adds its identifier
                            // to the kept entity's JSON. A member from a different configuration
                            // has its fields merged in.
                            if (entidadesVinculadas[i].GetIdsBasesIntegradas()[0].IdConfiguracaoProxy == primeiroIdbi_1)
                            {
                                //Adicionar as ids da origem no json da entidade principal
                                JObject jsonEntidadePrincipal = entidadePrincipal.GetJAtributos();
                                BasesIntegradasHelper.AdicionarIdentificador(jsonEntidadePrincipal, entidadesVinculadas[i].GetIdsBasesIntegradas()[0]);
                                entidadePrincipal.SetJAtributos(jsonEntidadePrincipal, true);
                            }
                            else
                            {
                                EntidadeHelper.MesclarCamposEntidade(entidadePrincipal, entidadesVinculadas[i]);
                            }
                        }
                        else if (!String.IsNullOrEmpty(entidadesVinculadas[i].IdsBancosTemporarios))
                        {
                            // Temporary bank ids are joined with '|'. For example, "1" plus "2"
                            // gives "1|2". The append is skipped when the kept entity's string
                            // already contains the member's.
                            if (String.IsNullOrEmpty(entidadePrincipal.IdsBancosTemporarios))
                                entidadePrincipal.IdsBancosTemporarios = entidadesVinculadas[i].IdsBancosTemporarios;
                            else if (!entidadePrincipal.IdsBancosTemporarios.Contains(entidadesVinculadas[i].IdsBancosTemporarios))
                                entidadePrincipal.IdsBancosTemporarios = entidadePrincipal.IdsBancosTemporarios + '|' + entidadesVinculadas[i].IdsBancosTemporarios; 
                        }
                        else
                        {
                            //Entidades de outras fontes que se o discriminador bater a entidade sera unida até concluir com o primeiro da lista
                            EntidadeHelper.MesclarCamposEntidade(entidadePrincipal, entidadesVinculadas[i]);
                        }

                    }

                    // Origin is refreshed after merging so that it covers the sources of all
                    // folded members.
                    AtualizarFonteObjeto(entidadePrincipal);

                    entidadesUnificadas.Add(entidadePrincipal);
                }
                else
                {
                    //Unificar as entidades sem discriminador iguais ou se o discriminador for diferente manter as duas
                    for (int i = 0; i < entidadeAgrupada.Group.Count(); i++)
                    {
                        entidadesUnificadas.Add(entidadeAgrupada.Group.ToList()[i]);
                    }
                }
            });


            Task.WaitAll(tasks.ToArray());

            return entidadesUnificadas.ToList();
        }

        /// <summary>
        /// Origin is set to the distinct proxy configuration names followed by the temporary bank
        /// sources, joined by commas. For example, ids from A, A and B with temporary source T give
        /// "A,B,T".
        /// </summary>
        private void AtualizarFonteObjeto(Entidade entidade)
        {
            var jEntidade = entidade.GetJAtributos();
            var fontesEntidadeDistinta = entidade.GetIdsBasesIntegradas().Select(ids => ids.NomeConfiguracaoProxy).Distinct().ToList();

            fontesEntidadeDistinta.AddRange(entidade.GetFontesBancosTemporarios(App.ConfiguracaoCaseboard.BancosTemporarios));

            jEntidade["AtributosPadrao"]["Origem"] = String.Join(",", fontesEntidadeDistinta);
            entidade.SetJAtributos(jEntidade, true);
        }

        /// <summary>
        /// This sorts by the first integrated id's configuration and then by its key string, and
        /// removes a link when both values equal those of the last kept link. Unlike entities, the
        /// model name is not compared and no references are redirected.
        /// </summary>
        private List<Ligacao> RetornarLigacoesDistintas(List<Ligacao> ligacoes)
        {
            //Orderna para remover as depois das anteriores
            List<Ligacao> ligacoesOrdenadas = ligacoes.OrderBy(lig => lig.GetIdsBasesIntegradas()?.FirstOrDefault()?.IdConfiguracaoProxy).ThenBy(lig => lig.GetIdsBasesIntegradas()?.FirstOrDefault()?.ChavePrimariaProxyString)?.ToList();

            string auxLigacaoChavePrimaria = "";
            long auxLigacaoIdConfigProxy = 0;

            for (int i = 0; i < ligacoesOrdenadas.Count; i++)
            {
                // Links without integrated ids or with an empty key are kept and do not change the
                // last kept values.
                if (ligacoesOrdenadas[i].GetIdsBasesIntegradas().Any())
                {
                    var ligacaoChavePrimariaAtual = ligacoesOrdenadas[i].GetIdsBasesIntegradas().First().ChavePrimariaProxyString;
                    var ligacaoIdConfigProxyAtual = ligacoesOrdenadas[i].GetIdsBasesIntegradas().First().IdConfiguracaoProxy;

                    if (!String.IsNullOrEmpty(ligacoesOrdenadas[i].GetIdsBasesIntegradas().First().ChavePrimariaProxyString))
                    {
                        //Comparar se é igual ao anterior e se for remove da lista
                        if (ligacaoChavePrimariaAtual == auxLigacaoChavePrimaria && ligacaoIdConfigProxyAtual == auxLigacaoIdConfigProxy)
                        {
                            ligacoesOrdenadas.RemoveAt(i);
                            // The index is stepped back because RemoveAt shifts the later items
                            // left.
                            i--;
                        }
                        else
                        {
                            auxLigacaoChavePrimaria = ligacaoChavePrimariaAtual;
                            auxLigacaoIdConfigProxy = ligacaoIdConfigProxyAtual;
                        }
                    }
                }

            }

            return ligacoesOrdenadas;
        }
        




        private void CriarArquivoDeExportacao(DataTable dtDados, string pathArquivo)
        {
        }


    }
}
