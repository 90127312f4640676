/*
 * Expands selected caseboard entities through the integrated external databases selected in the
 * session, and returns the entities together with the links found there. The first overload picks
 * each selected connection, loads its configuration and passes it the entities that hold an
 * identifier for that connection. The second overload walks the configuration's board links,
 * builds a query for each link and group of entities, runs it on MySQL, Teradata or the general
 * provider, and turns each returned row into a link. The first overload then adds any link
 * endpoint that is not yet in its result.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Alturos.Yolo;
using DlibDotNet;
using ExcelDataReader;
using GenericParsing;
using MathNet.Numerics.LinearRegression;
using MathNet.Numerics.Statistics;
using MetadataExtractor;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Pdf;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.Spreadsheet;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Tesseract;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Runs the per-configuration overload once for each connection marked
        /// SelecionadoSessaoCaseboard. It always passes Multiplicidade.BaseToBase and false for
        /// both "in common" flags, so the caller's multiplicidade and those two flags are not used
        /// here.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) ExplodirSelecionadosBasesIntegradas(List<Entidade> entidadesSelecionadas, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum, bool incluirVizinhosEmComum, bool explodirParaJanelaDeSaida, bool explodirComCondicoes)
        {
            List<Entidade> entsRetorno = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            // Only entities that carry at least one integrated-base identifier can be searched, so
            // the rest are dropped before validation and matching.
            var entidadesSelecionadasComIds = entidadesSelecionadas.Where(pro => pro.GetIdsBasesIntegradas().Count > 0).ToList();

            // If validation fails, two empty lists are returned and no connection is queried.
            if (!ValidarExplosaoBasesIntegradas(entidadesSelecionadas, entidadesSelecionadasComIds))
                return (entsRetorno, ligacoes);

            foreach (var conexaoBaseIntegrada in App.ConexoesBasesIntegradas.Where(pro => pro.SelecionadoSessaoCaseboard))
            {
                // Uses the configuration object already held by the connection if there is one;
                // otherwise it deserializes the configuration from the stored binary.
                var configuracaoBaseIntegrada = (ConfiguracaoBaseIntegrada)conexaoBaseIntegrada.ArquivoOriginal ?? Serializador.DesserializarConfiguracaoBaseIntegrada(null, conexaoBaseIntegrada.ArquivoBinario);

                if (configuracaoBaseIntegrada != null)
                {
                    // The configuration takes the connection's ID because the per-entity
                    // identifiers are matched against that ID, both here and later inside
                    // ExplicitarIdBindProxyDasEntidades.
                    configuracaoBaseIntegrada.ID = conexaoBaseIntegrada.ID;
                    // Keeps an entity only if one of its identifier entries has
                    // IdConfiguracaoProxy equal to this connection's ID. An entity that has
                    // identifiers for two connections is sent to both.
                    var explodir = entidadesSelecionadasComIds
                        .Where(ent => ent.GetIdsBasesIntegradas().FirstOrDefault(ids => ids.IdConfiguracaoProxy == conexaoBaseIntegrada.ID) is not null)
                        .ToList();

                    if (explodir.Any())
                    {
                        // The first list returned is the same list that was passed in
                        // (`explodir`). New entities reach the result only through link endpoints,
                        // which are added after the loop.
                        var (entsBase, ligacoesBase) = ExplodirSelecionadosBasesIntegradas(explodir, configuracaoBaseIntegrada, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, Multiplicidade.BaseToBase, false, false, explodirParaJanelaDeSaida, explodirComCondicoes);
                        // Contains uses Equals, so an entity selected for two connections is added
                        // once. For example, if E1 is in both `explodir` lists, it is added on the
                        // first pass and skipped on the second.
                        entsRetorno.AddRange(entsBase.Where(ent => !entsRetorno.Contains(ent)).ToList());
                        ligacoes.AddRange(ligacoesBase);
                    }
                }
            }

            // Caso não tenha nehuma LGO Explodir Nao encontre ligaçoes
            if (!ligacoes.Any() && !ligacoes.Any())
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

            // Caso tenha alguma iteração do internento que para por conta de nao ter encontrado relacionamento com ENT esse if garante que a ENT existente ultima na Ligação será preenchida
            foreach (var ligacao in ligacoes)
            {
                // Endpoints are compared by HashDiscriminadores rather than by reference. An
                // endpoint equal to one already in the list is therefore not added again, even if
                // it is a different object.
                if (!entsRetorno.Any(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores))
                {
                    entsRetorno.Add(ligacao.EntidadeA);
                }

                if (!entsRetorno.Any(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores))
                {
                    entsRetorno.Add(ligacao.EntidadeB);
                }
            }

            return (entsRetorno, ligacoes);
        }

        /// <summary>
        /// Queries one integrated base. Entities are grouped by model display name, and each board
        /// link that passes the multiplicity filter and the table filter is queried once for each
        /// group of entities that share a bind value.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) ExplodirSelecionadosBasesIntegradas(List<Entidade> entidadesSelecionadas, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum, bool incluirVizinhosEmComum, bool explodirParaJanelaDeSaida, bool explodirComCondicoes)
        {
            var ligacoes = new List<Ligacao>();

            if (configuracaoBaseIntegrada is null)
                return (entidadesSelecionadas, ligacoes);

            // The board holds the modelled links of the integrated base, and binds maps them to
            // database columns. Both are handed to the query builder and to the row mapper.
            var board = configuracaoBaseIntegrada.Board;
            var binds = configuracaoBaseIntegrada.binds;

            // Agrupa as entidades por tipo
            foreach (var item in entidadesSelecionadas.GroupBy(x => x.EntidadeModelo.NomeExibicao))
            {
                // Acha a ENT
                var entidade = item.FirstOrDefault();

                // Pegar LGOs de acordo tipo de pesquisa desejada;
                var ligacoesDaEntidade = board
                    .GetLigacoesVisuais()
                    .Where(lgoV => multiplicidade switch
                    {
                        Multiplicidade.Todas => true,
                        Multiplicidade.BaseToBase => lgoV.Ligacao.PodePesquisarBaseIntegrada,
                        Multiplicidade.BaseToCaseboard => lgoV.EntidadeVisualA.Entidade.PodePesquisarBase || lgoV.EntidadeVisualB.Entidade.PodePesquisarBase,
                        Multiplicidade.CaseboardToBase => lgoV.EntidadeVisualA.Entidade.PodePesquisarBase || lgoV.EntidadeVisualB.Entidade.PodePesquisarBase,
                        Multiplicidade.Ent1derivada => lgoV.EntidadeVisualA.Entidade.PodePesquisarBase || lgoV.EntidadeVisualB.Entidade.PodePesquisarBase,
                        Multiplicidade.Ent2derivada => lgoV.EntidadeVisualA.Entidade.PodePesquisarBase ^ lgoV.EntidadeVisualB.Entidade.PodePesquisarBase,
                        _ => true
                    })
                    .Where(pro => pro.EntidadeVisualA.Entidade.PodePesquisarBase && pro.EntidadeVisualB.Entidade.PodePesquisarBase && pro.Ligacao.LigacaoModelo != null)
                    .ToList();

                // At this point both ends carry integrated-base keys and the link has a model.
                // Links lacking either are never queried.
                foreach (var lgo in ligacoesDaEntidade)
                {
                    // Verifica se a tabela da LGO tá nas pesquisa desejadas
                    if (tabelasFiltradasLigacoes.Any())
                    {
                        // Adds "Generica" to the caller's own list on each filtered link, so links
                        // on the generic table always pass the table check below.
                        tabelasFiltradasLigacoes.Add("Generica");
                        if (!tabelasFiltradasLigacoes.Contains(lgo.Ligacao.LigacaoModelo.NomeTabelaBanco))
                        {
                            continue;
                        }
                    }

                    //Caso a LGO seja genericas. Desmenbra para não misturar as ENTs
                    //Faz esse tratamento
                    foreach (var especific in ExplicitarIdBindProxyDasEntidades(item.ToList(), configuracaoBaseIntegrada.ID).GroupBy(x => x.Value))
                    {

                        // The group is passed as a dictionary of the entities' key/value pairs
                        // that share one value. The reverse flag is false, so the selected
                        // entities are matched from the link's usual side.
                        var stringBuscaIdConfiguracaoPorBase = MontarStringExplodirBasesIntegradas(especific.ToDictionary(x => x.Key, x => x.Value), lgo.Ligacao, binds, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, false, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, explodirComCondicoes);

                        // An empty query string means nothing could be built for this link and
                        // group, so nothing runs, not even the reverse query.
                        if (stringBuscaIdConfiguracaoPorBase != string.Empty)
                        {
                            if (!string.IsNullOrEmpty(stringBuscaIdConfiguracaoPorBase))
                            {
                                DataTable dt;
                                // Chooses the query routine from the connection type. MySQL and
                                // Teradata have their own routines, and every other type uses the
                                // general Buscar.
                                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                {
                                    dt = BasesIntegradasBO.BuscarMySql(stringBuscaIdConfiguracaoPorBase, configuracaoBaseIntegrada.Conexao);
                                }
                                else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                {
                                    dt = BasesIntegradasBO.BuscarTeradata(stringBuscaIdConfiguracaoPorBase, configuracaoBaseIntegrada.Conexao);
                                }
                                else
                                {
                                    // Only the general provider is wrapped here. On an exception
                                    // the message is shown, and `continue` moves on to the next
                                    // entity group for the same link, keeping the links found so
                                    // far.
                                    try
                                    {
                                        dt = BasesIntegradasBO.Buscar(stringBuscaIdConfiguracaoPorBase, configuracaoBaseIntegrada.Conexao);
                                    }
                                    catch (Exception ex)
                                    {
                                        CbMessageBox.Show(ex.Message);
                                        continue;
                                    }
                                }
                                foreach (DataRow row in dt.Rows)
                                {
                                    // Each row is mapped against the same link, binds and group,
                                    // and is tagged with the configuration's name and ID. Rows the
                                    // mapper returns as null add no link.
                                    Ligacao ligacao = MontarLigacoesResultadoPesquisa(row, lgo, binds, especific.ToDictionary(x=> x.Key, x=> x.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                    if (ligacao != null)
                                    {
                                        ligacoes.Add(ligacao);
                                    }
                                }
                            }

                            // When both ends of the link use the same entity model, a selected
                            // entity could be on either side. A second query with the reverse flag
                            // set finds rows where it is on the other side.
                            if (lgo.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao == lgo.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao)
                            {

                                var stringBuscaIdConfiguracaoPorBaseReverse = MontarStringExplodirBasesIntegradas(especific.ToDictionary(x=>x.Key, x=>x.Value), lgo.Ligacao, binds, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, configuracaoBaseIntegrada.Conexao.Tipo, true, configuracaoBaseIntegrada, configuracaoBaseIntegrada.UsuarioTabelas, explodirComCondicoes);

                                if (!string.IsNullOrEmpty(stringBuscaIdConfiguracaoPorBaseReverse))
                                {
                                    // The empty table is replaced by whichever routine runs below.
                                    var dtReverse = new DataTable();

                                    if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL)
                                    {
                                        dtReverse = BasesIntegradasBO.BuscarMySql(stringBuscaIdConfiguracaoPorBaseReverse, configuracaoBaseIntegrada.Conexao);
                                    }
                                    else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Teradata)
                                    {
                                        dtReverse = BasesIntegradasBO.BuscarTeradata(stringBuscaIdConfiguracaoPorBaseReverse, configuracaoBaseIntegrada.Conexao);
                                    }
                                    else
                                    {
                                        dtReverse = BasesIntegradasBO.Buscar(stringBuscaIdConfiguracaoPorBaseReverse, configuracaoBaseIntegrada.Conexao);
                                    }

                                    foreach (DataRow row in dtReverse.Rows)
                                    {
                                        Ligacao ligacao = MontarLigacoesResultadoPesquisa(row, lgo, binds, especific.ToDictionary(x => x.Key, x => x.Value), configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID);
                                        if (ligacao != null)
                                        {
                                            ligacoes.Add(ligacao);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns the input entities unchanged. The new entities reach the caller only as
            // endpoints of the returned links.
            return (entidadesSelecionadas, ligacoes);
        }
    }
}
