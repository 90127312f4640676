/*
 * Checks whether the current visual search can run against one integrated database configuration,
 * and turns rows of a query result into new entities. The three validators walk the board's visual
 * links and entities and compare them, and their field conditions, with the configuration's binds.
 * On the first gap, a validator hides the progress bar, shows a warning on the UI dispatcher and
 * returns false. MontarEntidadeResultadoPesquisa maps one DataRow into an Entidade: it fills the
 * attribute values first, then the primary-key identifier, then the discriminator hash, and writes
 * them all into one JSON attribute object that is stored on the entity at the end.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using DlibDotNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Returns true only when every visual link has at least one bind whose object name equals
        /// the link model name and whose NomeEntidadeA equals the model name of either end of the
        /// link. An empty board passes.
        /// </summary>
        bool ValidarLigacoesDaBusca(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            foreach (var ligacaoVisual in Board.GetLigacoesVisuais())
            {
                if (configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == ligacaoVisual.Ligacao.LigacaoModelo.Nome && (bin.NomeEntidadeA == ligacaoVisual.Ligacao.EntidadeA.EntidadeModelo.Nome || bin.NomeEntidadeA == ligacaoVisual.Ligacao.EntidadeB.EntidadeModelo.Nome)).ToList().Count == 0)
                {
                    // Invoke is synchronous, so the progress bar is hidden and the warning is
                    // shown on the UI thread before false is returned, even when validation runs
                    // on another thread.
                    App.Current.Dispatcher.Invoke(() => {
                        ucProgressBar.Visibility = Visibility.Hidden;
                        CbMessageBox.Show(Lang.Message("Uma_ou_mais_ligacoes_desta_pesquisa_nao_foram_configuradas_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    });
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each board entity, gathers the binds named after its model, then requires every bind
        /// to map each field condition's attribute. An entity with no matching binds is not checked
        /// here, because the inner loop does not run.
        /// </summary>
        bool ValidarCamposEntidadesDaBusca(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            foreach (var entidadeVisual in Board.GetEntidadesVisuais())
            {
                var binds = configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisual.Entidade.EntidadeModelo.Nome).ToList();

                // Only conditions attached to this entity's Guid with type CondicaoCampo are
                // checked.
                foreach (PesquisaVisualCondicao condicaoDaEntidade in Condicoes.Where(cond => cond.ObjetoGuid == entidadeVisual.Entidade.Guid && (cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo || cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo)).ToList())
                {
                    foreach (var item in binds)
                    {
                        var atributoModelo = entidadeVisual.Entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicaoDaEntidade.Atributo.Nome);
                        // A condition whose attribute name is not in the entity model is skipped
                        // rather than rejected.
                        if (atributoModelo != null)
                        {

                            // A single bind lacking the attribute rejects the whole search for
                            // this configuration.
                            if (item.BindAtributos.FirstOrDefault(camp => camp.NomeAtributoCaseboard == atributoModelo.Nome) == null)
                            {
                                App.Current.Dispatcher.Invoke(() => {
                                    ucProgressBar.Visibility = Visibility.Hidden;
                                    CbMessageBox.Show(Lang.Message("Um_ou_mais_atributos_das_entidades_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                });
                                    return false;
                            }
                        }

                     }
                  }
            }


            return true;
        }

        /// <summary>
        /// Same check as the entity version, applied to links and their conditions. The binds are
        /// filtered with the same name rules as ValidarLigacoesDaBusca.
        /// </summary>
        bool ValidarCamposLigacoesDaBusca(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            foreach (var ligacaoVisual in Board.GetLigacoesVisuais())
            {

                var binds = configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == ligacaoVisual.Ligacao.LigacaoModelo.Nome && (bin.NomeEntidadeA == ligacaoVisual.Ligacao.EntidadeA.EntidadeModelo.Nome || bin.NomeEntidadeA == ligacaoVisual.Ligacao.EntidadeB.EntidadeModelo.Nome)).ToList();

                foreach (PesquisaVisualCondicao condicaoDaLigacao in Condicoes.Where(cond => cond.ObjetoGuid == ligacaoVisual.Ligacao.Guid && (cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo || cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo)).ToList())
                {
                    foreach (var item in binds)
                    {
                        var atributoModelo = ligacaoVisual.Ligacao.LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicaoDaLigacao.Atributo.Nome);
                        if (atributoModelo != null)
                        {

                            if (item.BindAtributos.FirstOrDefault(camp => camp.NomeAtributoCaseboard == atributoModelo.Nome) == null)
                            {
                                App.Current.Dispatcher.Invoke(() => {
                                    ucProgressBar.Visibility = Visibility.Hidden;
                                    CbMessageBox.Show(Lang.Message("Um_ou_mais_atributos_das_ligacoes_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                });
                                return false;
                            }
                        }

                    }
                }
            }

            return true;
        }

        List<EntidadeVisual> BuscarEntidadesMescladasNaBusca()
        {
            // An entity that carries ids from more than one integrated base counts as merged. An
            // entity with exactly one id is left out.
            var entidadesMescladas = Board.GetEntidadesVisuais().Where(ent => ent.Entidade.GetIdsBasesIntegradas().Count > 1).ToList();
            return entidadesMescladas; //Se existir mais de um identificador, é entidade mesclada
        }

        /// <summary>
        /// Builds one result entity from a result row, using the canvas entity's model and icon.
        /// Column names in the row are built as table prefix plus field name.
        /// objetoIDCanvasRelacionado is used only when the search bind declares a non-empty related
        /// canvas id.
        /// </summary>
        Entidade MontarEntidadeResultadoPesquisa(DataRow drResultados, BindBuscaVisualProxy bindProxyBusca, BindProxyItem bindProxyItem, List<Entidade> entidadesResultadoBusca, EntidadeVisual entidadeCanvas, string nomeConexaoProxy, int idConexaoProxy, string objetoIDCanvasRelacionado)
        {
            #region Instancia a entidade

            string entidadeIDCanvas = "";

            // Picks the prefix for main-table columns. If the bind's ObjetoIDCanvasRelacionado is
            // null or empty, the prefix is the canvas entity Guid; otherwise it is the related id
            // passed in.
            if (bindProxyBusca.ObjetoIDCanvasRelacionado != null)
            {
                if (!string.IsNullOrEmpty(bindProxyBusca.ObjetoIDCanvasRelacionado))
                    entidadeIDCanvas = objetoIDCanvasRelacionado;
                else
                    entidadeIDCanvas = entidadeCanvas.Entidade.Guid;
            }
            else
                entidadeIDCanvas = entidadeCanvas.Entidade.Guid;

            string tabelaProxy = bindProxyItem.TabelaProxy;
            Entidade entidade = new Entidade(entidadeCanvas.Entidade.EntidadeModelo, App.UsuarioLogado.UsuarioID, entidadeCanvas.Entidade.Icone);
            // GerarHash is false because the discriminator hash is computed once, after all values
            // are set, further down.
            AtributoHelperSetParametros paramsAtributo = new AtributoHelperSetParametros { NomeObjeto = entidade.EntidadeModelo.Nome, AtributosDiscriminadores = bindProxyItem.AtributosDiscriminadores, GerarHash = false };
            JObject JAtributos = entidade.GetJAtributos();

            #endregion

            #region Atributos da entidade do resultado da consulta atributos

            // Each attribute bind chooses its column prefix. Main-table fields use
            // entidadeIDCanvas. Virtual auxiliary tables match by table name and by
            // IdTabelaPrincipal equal to the search's ObjetoIDCanvas. Other auxiliary tables match
            // by name and IdTabelaAuxiliar. If nothing matches, the prefix stays empty.
            foreach (var bindCampoProxy in bindProxyBusca.BindProxyItem.BindAtributos)
            {
                string idTabelaNoResultado = "";

                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == tabelaProxy)
                    idTabelaNoResultado = entidadeIDCanvas;
                else
                {
                    // Any and FirstOrDefault use the same predicate, so a true result here means
                    // the lookup below finds a bind.
                    var bindTabelaAuxiliarCampoAtributo = bindProxyItem.BindTabelasAuxiliaresVirtuais.Any(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && bin.IdTabelaPrincipal == bindProxyBusca.ObjetoIDCanvas);

                    if (bindTabelaAuxiliarCampoAtributo)
                    {
                        var bindCampoTabelaVirtualAuxiliar = bindProxyItem.BindTabelasAuxiliaresVirtuais.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && bin.IdTabelaPrincipal == bindProxyBusca.ObjetoIDCanvas);
                        if (bindCampoTabelaVirtualAuxiliar != null)
                        {
                            idTabelaNoResultado = bindCampoTabelaVirtualAuxiliar.IdTabelaParaSQL;
                        }
                    }
                    else
                    {
                        var bindCampoTabelaAuxiliar = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar);
                        if (bindCampoTabelaAuxiliar != null)
                        {
                            idTabelaNoResultado = bindCampoTabelaAuxiliar.IdTabelaParaSQL;
                        }
                    }
                }

                // With prefix "abc" and field "NOME", the column read is "abcNOME". DataRow.IsNull
                // throws if the table has no such column, so a mismatched prefix raises an error
                // instead of skipping the attribute. Null values leave the attribute unset.
                if (!drResultados.IsNull(idTabelaNoResultado + bindCampoProxy.CampoProxy.NomeCampoProxy) && drResultados[idTabelaNoResultado + bindCampoProxy.CampoProxy.NomeCampoProxy] != System.DBNull.Value)
                {
                    // Every value is stored as its ToString text, whatever the column type.
                    paramsAtributo.ValorAtributo = drResultados[idTabelaNoResultado + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();

                    // The attribute is taken from the entity model first and otherwise from the
                    // default entity attributes. If neither has the name, AtributoModelo is set to
                    // null.
                    if (entidadeCanvas.Entidade.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null)
                    {
                        paramsAtributo.AtributoModelo = entidadeCanvas.Entidade.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }
                    else
                    {

                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);

                    }

                    AtributoHelper.SetValorAtributo(JAtributos, paramsAtributo);
                }
            }
            #endregion

            #region Chaves da conexão proxy


            // Records which proxy connection and which bind produced this row, so the entity can
            // be traced back to its source record.
            ProxyIdentificador idDados = new ProxyIdentificador();


            idDados.IdConfiguracaoProxy = idConexaoProxy;
            idDados.NomeConfiguracaoProxy = nomeConexaoProxy;
            idDados.IdBindProxy = bindProxyItem.ID;


            // Primary-key columns are read as "PK" + prefix + field. Only regular auxiliary tables
            // are checked here, not virtual ones.
            foreach (var chavePrimaria in bindProxyBusca.BindProxyItem.BindChavePrimaria)
            {
                string idTabelaNoResultado = "";
                if (chavePrimaria.NomeTabelaProxy == tabelaProxy)
                {
                    idTabelaNoResultado = entidadeIDCanvas;
                }
                else
                {
                    var bindCampoTabelaAuxiliar = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && !string.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar);
                    if (bindCampoTabelaAuxiliar != null)
                    {
                        idTabelaNoResultado = bindCampoTabelaAuxiliar.IdTabelaParaSQL;
                    }
                }

                ProxyKey dados = new ProxyKey();
                dados.Campo = chavePrimaria.NomeCampoProxy;
                dados.Tabela = chavePrimaria.NomeTabelaProxy;

                // The string indexer throws if the PK column is absent. A DBNull value becomes an
                // empty string, so the key part is still recorded.
                if (drResultados["PK" + idTabelaNoResultado + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                {
                    dados.Valor = drResultados["PK" + idTabelaNoResultado + chavePrimaria.NomeCampoProxy].ToString();
                }
                else
                {
                    dados.Valor = "";
                }


                idDados.ChavePrimariaProxy.Add(dados);

                // Parts are joined as field:value:table and separated by semicolons, e.g.
                // "ID:42:PESSOA;COD:7:ENDERECO". The separator is added only after the first part.
                if (!string.IsNullOrEmpty(idDados.ChavePrimariaProxyString))
                    idDados.ChavePrimariaProxyString += ";";
                idDados.ChavePrimariaProxyString += dados.Campo + ":" + dados.Valor + ":" + dados.Tabela;

            }


            // The origin is the proxy connection name. The indexer assumes JAtributos already
            // holds an AtributosPadrao object.
            JAtributos["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            // The identifier is serialized as a one-element list under ChavesBasesIntegradas.
            JAtributos["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador>() { idDados });
            #endregion


            // Values are read unmasked and as strings, so the hash depends on the raw stored text.
            AtributoHelperGetParametros paramsAtributoGetH = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                AtributosDiscriminadores = paramsAtributo.AtributosDiscriminadores,
                NomeObjeto = entidade.EntidadeModelo.Nome
            };
            // The hash covers the discriminator attributes set above, which is why this step runs
            // after every attribute has been written.
            AtributoHelper.SetHashDiscriminadores(JAtributos, paramsAtributoGetH);

            entidade.SetJAtributos(JAtributos, true);


            //Só adiciona na lista que será salva e sincronizada se for da base de dados do usuário.
            if (entidadeCanvas.Entidade.IdBanco == 1)
            {
                entidadesResultadoBusca.Add(entidade);
            }

            // The entity is returned even when it was not added to entidadesResultadoBusca, so
            // callers still receive results from other banks.
            return entidade;

        }
    }
}
