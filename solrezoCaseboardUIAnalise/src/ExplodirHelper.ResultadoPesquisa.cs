/*
 * Builds board objects out of one row of an integrated-base search result: a link, plus the entity
 * at its far end. It also checks whether an explosion over integrated bases may start.
 * MontarLigacoesResultadoPesquisa reads the primary entity's key from the row and finds the board
 * entity that already carries that key. It then calls MontarEntidadeResultadoPesquisa for the
 * other end, and fills the link's own attributes. Both builders copy bound columns into JSON
 * attributes, store a single ProxyIdentificador under "ChavesBasesIntegradas" and set the
 * discriminator hash last. Columns are addressed as a prefix plus the proxy field name: "EP",
 * "EL", "Lig" or an auxiliary table's SQL id.
 */
#pragma warning disable CS8618, IDE0060, CS1591, RCS1163, CA1416, CS0108, IDE1006, CS8632, IDE0290, RCS1213, CS1998, CS8618, IDE0051, CA1050 
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Data;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Método encarregado de gerar a partir de uma linha de resultado da pesquisa uma ligação para uma base integrada.
        /// </summary>
        /// <param name="drResultados">DataRow referente a ligação a ser gerada</param>
        /// <param name="ligacaoConfiguracaoBaseIntegrada">Ligação referente as configurações do bind para que se saiba os atributos.</param>
        /// <returns></returns>
        private static Ligacao MontarLigacoesResultadoPesquisa(DataRow drResultados, LigacaoVisual ligacaoConfiguracaoBaseIntegrada, List<BindProxyItem> bindsProxy,
            Dictionary<Entidade, string> entidadesComIdBindProxy, string nomeConexaoProxy, int idConexaoProxy)
        {
            //Recupera os bindProxy da ligação e das entidades ligadas
            var bindProxyLigacao = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.Ligacao.Guid);
            // bindProxyEntidadeA ends up as the bind of the entity already on the board (the
            // principal), and bindProxyEntidadeB as the bind of the entity to be built from the
            // row.
            BindProxyItem bindProxyEntidadeA;
            BindProxyItem bindProxyEntidadeB;
            

            // Column prefix for the linked entity's fields in the result row; it is passed to
            // MontarEntidadeResultadoPesquisa.
            string identificacaoTabelaEntidadeB = "EL";

            //Recupera se a entidade principal é igual a EntidadeVisualA do Modelo da Ligação Visual que esta sendo replicada.
            var entidadePrincipal = entidadesComIdBindProxy.First();
            
            // Only the first dictionary entry is treated as the principal, and it is matched by
            // model name. If both ends of the configured link share a model, this branch is always
            // taken.
            if (entidadePrincipal.Key.EntidadeModelo.Nome == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.EntidadeModelo.Nome)
            {
                //Recupera os binds em função de suas entidades (BasesIntegradasItem?);
                bindProxyEntidadeA = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.Guid);
                bindProxyEntidadeB = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualB.Entidade.Guid);
            }
            else
            {
                // The principal matches end B of the configured link, so the two binds swap roles.
                bindProxyEntidadeA = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualB.Entidade.Guid);
                bindProxyEntidadeB = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.Guid);
            }

            //Retira as informações da ligação de ProxyResultado para uma ligação Linha atríbuto.
            var ligacaoSqlProxy = (Ligacao)bindProxyLigacao.ObjetoBoard;

            //Cria uma ligação via clone;
            var ligacaoVisualParaAdicionar = new Ligacao(ligacaoSqlProxy.LigacaoModelo, null, null, App.UsuarioLogado.UsuarioID);

            // When the bind's object name is end A's model name, the bind direction is kept.
            // Otherwise the arrow is flipped because the link is seen from the other side.
            // Example: a bind direction of "->" becomes "<-".
            if (ligacaoConfiguracaoBaseIntegrada.Ligacao.EntidadeA.EntidadeModelo.Nome == bindProxyLigacao.NomeObjeto)
            {
                ligacaoVisualParaAdicionar.Direcao = bindProxyLigacao.DirecaoLigacao;
            }
            else
            {
                if (bindProxyLigacao.DirecaoLigacao == "->")
                {
                    ligacaoVisualParaAdicionar.Direcao = "<-";
                }
                else if (bindProxyLigacao.DirecaoLigacao == "<-")
                {
                    ligacaoVisualParaAdicionar.Direcao = "->";
                }
                else
                {
                    // Any value other than the two one-way arrows, including empty, is copied
                    // unchanged.
                    ligacaoVisualParaAdicionar.Direcao = bindProxyLigacao.DirecaoLigacao;
                }
            }

            // Builds the principal's key in the same "campo:valor:tabela" format, joined by ";",
            // that ChavePrimariaProxyString uses. This lets it be compared with the ids stored on
            // board entities. Example: key fields ID=7 and SEQ=2 in table T1 give
            // "ID:7:T1;SEQ:2:T1".
            string pkEntidadePrincipal = "";

            foreach (var campoPkEntidadePrincipalBind in bindProxyEntidadeA.BindChavePrimaria)
            {
                if (pkEntidadePrincipal != "")
                {
                    pkEntidadePrincipal += ";";
                }
                // Key values come from columns prefixed "EP". A DBNull value turns into an empty
                // string through ToString.
                pkEntidadePrincipal += campoPkEntidadePrincipalBind.NomeCampoProxy + ":" + drResultados["EP" + campoPkEntidadePrincipalBind.NomeCampoProxy].ToString() + ":" + campoPkEntidadePrincipalBind.NomeTabelaProxy;
            }

            // Every entity is checked and the last match wins. The comparison ignores case under
            // the current culture.
            foreach (var entidadeCorrespondente in entidadesComIdBindProxy.Keys)
            {
                var idProxyEntidade = entidadeCorrespondente.GetIdsBasesIntegradas().Any(ent => String.Equals(ent.ChavePrimariaProxyString, pkEntidadePrincipal, StringComparison.CurrentCultureIgnoreCase));
                if (idProxyEntidade)
                {
                    ligacaoVisualParaAdicionar.EntidadeA = entidadeCorrespondente;
                }
            }

            //Provável IS NULL
            if (ligacaoVisualParaAdicionar.EntidadeA == null)
            {
                // If no board entity owns the row's principal key, no link is built and the caller
                // receives null.
                return null;
            }

            // The far-end entity is built from the "EL" columns using the other end's bind.
            ligacaoVisualParaAdicionar.EntidadeB = MontarEntidadeResultadoPesquisa(drResultados, bindProxyEntidadeB, identificacaoTabelaEntidadeB, nomeConexaoProxy, idConexaoProxy);
            

            //Recupera as informações atributivas da ligação.
            var jAtributos = ligacaoVisualParaAdicionar.GetJAtributos();

            // Prefix for columns that come from the link's own base table.
            string identificacaoTabelaLigacao = "Lig";

            // Fields in this table are read with the "Lig" prefix; fields in any other table are
            // resolved through the auxiliary tables.
            string tabelaBase = bindProxyLigacao.TabelaProxy;

            //Create Helper
            AtributoHelperSetParametros ahsParametros = new AtributoHelperSetParametros();
            ahsParametros.NomeObjeto = ligacaoVisualParaAdicionar.LigacaoModelo.Nome;
            ahsParametros.AtributosDiscriminadores = bindProxyLigacao.AtributosDiscriminadores;
            // Hash generation is off while values are set. The hash is computed once at the end
            // through SetHashDiscriminadores, after every attribute and the proxy keys are
            // written.
            ahsParametros.GerarHash = false;

            //Recuperando os attributos.
            foreach (var bindCampoProxy in bindProxyLigacao.BindAtributos)
            {
                // The prefix stays empty when the field's table is neither the base table nor a
                // matched auxiliary table. In that case the column is looked up by the bare field
                // name.
                string identificacaoTabela = "";

                //Recuperando a identificação de Entidade A, B ou Ligação.
                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == tabelaBase)
                {
                    identificacaoTabela = identificacaoTabelaLigacao;
                }
                else
                {
                    //Verificando o ID de Tabela auxiliar do campo para conseguir unicidade.
                    var bindTabelaAuxiliar =
                        bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && 
                        (!String.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar));

                    // A match needs both the table name and the field's non-empty IdTabelaAuxiliar
                    // to agree. A table joined twice under different ids therefore keeps its own
                    // column prefix.
                    if (bindTabelaAuxiliar != null)
                    {
                        identificacaoTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                    }
                }

                // Null columns are skipped, so the attribute keeps whatever the fresh JSON already
                // holds.
                if (drResultados[identificacaoTabela + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value)
                {
                    // ahsParametros is reused across iterations, and its value and model are
                    // overwritten each time. If the name is found in neither the link model nor
                    // the default attributes, AtributoModelo becomes null.
                    ahsParametros.ValorAtributo = drResultados[identificacaoTabela + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
                    //Verifica se o Atributo existe, se não pega do Sistema.
                    if (ligacaoSqlProxy.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null)
                    {
                        //Recuperando atributos e Id Atributo.
                        ahsParametros.AtributoModelo = ligacaoSqlProxy.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }
                    else
                    {
                        //Recuperando atributos e Id Atributo.
                        ahsParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }

                    AtributoHelper.SetValorAtributo(jAtributos, ahsParametros);
                }

            }

            //Montando Identificadores de Bases Integradas
            ProxyIdentificador identificadorBaseIntegrada = new ProxyIdentificador();

            //IdConfiguração
            identificadorBaseIntegrada.IdConfiguracaoProxy = idConexaoProxy;
            // The identifier records which connection and which bind produced this link.
            identificadorBaseIntegrada.NomeConfiguracaoProxy = nomeConexaoProxy;

            //IdBind
            identificadorBaseIntegrada.IdBindProxy = bindProxyLigacao.ID;

            // Serializes the link's own key with the same prefix rules as the attributes. A null
            // value becomes "", so the field still appears, as in "ID::T1".
            foreach (var chavePrimaria in bindProxyLigacao.BindChavePrimaria)
            {
                string identificacaoTabela = "";

                //Recuperando a identificação de Entidade A, B ou Ligação.
                if (chavePrimaria.NomeTabelaProxy == tabelaBase)
                {
                    identificacaoTabela = identificacaoTabelaLigacao;
                }
                else
                {
                    //Verificando o ID de Tabela auxiliar do campo para conseguir unicidade.
                    var bindTabelaAuxiliar =
                        bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && 
                        (!String.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar));

                    if (bindTabelaAuxiliar != null)
                    {
                        identificacaoTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                    }
                }


                ProxyKey proxyKey = new ProxyKey();

                //Campo
                proxyKey.Campo = chavePrimaria.NomeCampoProxy;

                //Tabela
                proxyKey.Tabela = chavePrimaria.NomeTabelaProxy;

                //Depois tem o valor.
                if (drResultados[identificacaoTabela + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                {
                    proxyKey.Valor = drResultados[identificacaoTabela + chavePrimaria.NomeCampoProxy].ToString();
                }
                else
                {
                    proxyKey.Valor = "";
                }

                //Adicionando Proxy do Campo Chave dentro da Lista.
                identificadorBaseIntegrada.ChavePrimariaProxy.Add(proxyKey);

                //Adicionando Chave.
                if (!string.IsNullOrEmpty(identificadorBaseIntegrada.ChavePrimariaProxyString))
                {
                    // The separator is added only once the string already holds a part, so there
                    // is no leading ";".
                    identificadorBaseIntegrada.ChavePrimariaProxyString += ";";
                }

                //Serializando o Identificador.
                identificadorBaseIntegrada.ChavePrimariaProxyString += proxyKey.Campo + ":" + proxyKey.Valor + ":" + proxyKey.Tabela;
            }

            //Colocando informações técnicas e proxy num objeto a parte;
            jAtributos["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            // The new link carries exactly one identifier: the one for this connection and bind.
            jAtributos["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador>() { identificadorBaseIntegrada });

            AtributoHelperGetParametros getHashParametros = new AtributoHelperGetParametros();
            getHashParametros.AplicarMascara = false;
            getHashParametros.RetornarComoString = true;
            getHashParametros.AtributosDiscriminadores = ahsParametros.AtributosDiscriminadores;
            getHashParametros.NomeObjeto = ligacaoVisualParaAdicionar.LigacaoModelo.Nome;
            // The hash runs only after Origem and the proxy keys are in place. SetJAtributos must
            // follow so that the link stores the final JSON.
            AtributoHelper.SetHashDiscriminadores(jAtributos, getHashParametros);
            ligacaoVisualParaAdicionar.SetJAtributos(jAtributos);

            if (String.IsNullOrEmpty(ligacaoVisualParaAdicionar.Direcao))
            {
                // If the bind gave no direction, the configured link's direction is used as the
                // fallback.
                ligacaoVisualParaAdicionar.Direcao = ligacaoConfiguracaoBaseIntegrada.Ligacao.Direcao;
            }

            return ligacaoVisualParaAdicionar;
        }

        /// <summary>
        /// Monta a entidade em função do resultado da consulta SQL.
        /// </summary>
        /// <param name="drResultados">DataRow com todos os resultados.</param>
        /// <param name="bindProxyItem">Bind da entidade em questão.</param>
        /// <param name="prefixoCamposTabela">Prefixo dos campos da pesquisa SQL</param>
        /// <param name="nomeConexaoProxy">Nome da configuração de bases integradas.</param>
        /// <returns></returns>
        private static Entidade MontarEntidadeResultadoPesquisa(DataRow drResultados, BindProxyItem bindProxyItem, string prefixoCamposTabela,
            string nomeConexaoProxy, int idConexaoProxy)
        {
            var prefixoCols = prefixoCamposTabela;
            // Fields from this table use the caller's prefix ("EL" from the link builder). Other
            // tables are resolved through the auxiliary tables.
            string tabelaBase = bindProxyItem.TabelaProxy;
            

            //Clonagem
            var entidadeBindBoard = (Entidade)bindProxyItem.ObjetoBoard;
            // A fresh entity is created from the bound board entity's model and icon and owned by
            // the logged user. Its attributes come only from the row; the board entity's values
            // are not copied.
            var entidadeVisualParaAdicionar = new Entidade(entidadeBindBoard.EntidadeModelo, App.UsuarioLogado.UsuarioID, entidadeBindBoard.Icone);

            //Create Helper
            AtributoHelperSetParametros ahsParametros = new AtributoHelperSetParametros();
            ahsParametros.NomeObjeto = entidadeVisualParaAdicionar.EntidadeModelo.Nome;
            ahsParametros.AtributosDiscriminadores = bindProxyItem.AtributosDiscriminadores;
            ahsParametros.GerarHash = false;

            //Recuperando os atributos. COM DISCRIMINADOR
            var jAtributos = entidadeVisualParaAdicionar.GetJAtributos();
            foreach (var bindCampoProxy in bindProxyItem.BindAtributos)
            {
                // Unlike the link builder, the auxiliary lookup is skipped outright when the field
                // has no IdTabelaAuxiliar, and the prefix stays empty.
                string identificacaoTabela = "";

                //Útil para obter o 'EA', 'EB' e 'Lig'.
                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == tabelaBase)
                {
                    identificacaoTabela = prefixoCols;
                }
                else if (!String.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar))
                {
                    //Verificando o ID de Tabela auxiliar do campo para conseguir unicidade.

                    var bindTabelaAuxiliar =
                        bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && 
                        (!string.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar));

                    if (bindTabelaAuxiliar != null)
                    {
                        identificacaoTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                    }
                }

                // Null columns leave the attribute unset.
                if (drResultados[identificacaoTabela + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value)
                {
                    // If the attribute name is in neither the entity model nor the default
                    // attributes, AtributoModelo ends up null.
                    ahsParametros.ValorAtributo = drResultados[identificacaoTabela + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();

                    //Verifica se o Atributo existe, se não pega do Sistema.
                    if (entidadeBindBoard.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null)
                    {
                        //Recuperando atributos e Id Atributo.
                        ahsParametros.AtributoModelo = entidadeBindBoard.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }
                    else
                    {
                        //Recuperando atributos e Id Atributo.
                        ahsParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }

                    AtributoHelper.SetValorAtributo(jAtributos, ahsParametros);
                }
            }

            //Montando Identificadores de Bases Integradas
            ProxyIdentificador identificadorBaseIntegrada = new ProxyIdentificador();

            //IdConfiguração
            identificadorBaseIntegrada.IdConfiguracaoProxy = idConexaoProxy;
            identificadorBaseIntegrada.NomeConfiguracaoProxy = nomeConexaoProxy;

            //IdBind
            identificadorBaseIntegrada.IdBindProxy = bindProxyItem.ID;

            // Builds the "campo:valor:tabela" string that MontarLigacoesResultadoPesquisa later
            // compares entities against. A null key becomes an empty value.
            foreach (var chavePrimaria in bindProxyItem.BindChavePrimaria)
            {
                string identificacaoTabela = "";

                //Útil para obter o 'EA', 'EB' e 'Lig'.
                if (chavePrimaria.NomeTabelaProxy == tabelaBase)
                {
                    // Key fields from the base table use the caller's prefix.
                    identificacaoTabela = prefixoCols;
                }
                else
                {
                    //Verificando o ID de Tabela auxiliar do campo para conseguir unicidade.
                    var bindTabelaAuxiliar =
                        bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy &&
                        (!String.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar));

                    // If no auxiliary table matches, the key column is read by the bare field
                    // name.
                    if (bindTabelaAuxiliar != null)
                    {
                        identificacaoTabela = bindTabelaAuxiliar.IdTabelaParaSQL;
                    }
                }

                //Recuperando o objeto, nomde e valor do campo
                ProxyKey proxyKey = new ProxyKey();

                //Campo
                proxyKey.Campo = chavePrimaria.NomeCampoProxy;

                //Tabela
                proxyKey.Tabela = chavePrimaria.NomeTabelaProxy;

                //Depois tem o valor.
                if (drResultados[identificacaoTabela + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                {
                    proxyKey.Valor = drResultados[identificacaoTabela + chavePrimaria.NomeCampoProxy].ToString();
                }
                else
                {
                    proxyKey.Valor = "";
                }

                //Adicionando Proxy do Campo Chave dentro da Lista.
                identificadorBaseIntegrada.ChavePrimariaProxy.Add(proxyKey);

                //Adicionando Chave.
                if (!string.IsNullOrEmpty(identificadorBaseIntegrada.ChavePrimariaProxyString))
                {
                    identificadorBaseIntegrada.ChavePrimariaProxyString += ";";
                }

                //Serializando o Identificador.
                identificadorBaseIntegrada.ChavePrimariaProxyString += proxyKey.Campo + ":" + proxyKey.Valor + ":" + proxyKey.Tabela;
            }

            //Colocando informações técnicas e proxy num objeto a parte;
            jAtributos["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            // The entity carries exactly one identifier: the one for this connection and bind.
            jAtributos["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador>() { identificadorBaseIntegrada });

            AtributoHelperGetParametros getHashParametros = new AtributoHelperGetParametros();
            getHashParametros.AplicarMascara = false;
            getHashParametros.RetornarComoString = true;
            getHashParametros.AtributosDiscriminadores = ahsParametros.AtributosDiscriminadores;
            getHashParametros.NomeObjeto = entidadeVisualParaAdicionar.EntidadeModelo.Nome;
            // The hash is set after every attribute and key is written, then stored through
            // SetJAtributos.
            AtributoHelper.SetHashDiscriminadores(jAtributos, getHashParametros);
            entidadeVisualParaAdicionar.SetJAtributos(jAtributos);

            return entidadeVisualParaAdicionar;
        }

        /// <summary>
        /// Returns false and shows a message when the explosion must stop. Returns true when it may
        /// go on, possibly after the user accepts that some items will be ignored.
        /// </summary>
        private static bool ValidarLigacoesEmComumBasesIntegradas(List<EntidadeVisual> entidadesSelecionadas, List<EntidadeVisual> entidadesSelecionadasProxy)
        {
            // At least one integrated-base connection must be selected in the session.
            if (App.ConexoesBasesIntegradas.Where(con => con.SelecionadoSessaoCaseboard == true).Count() == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tente_novamente"),
                Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            // This fails only when something was selected but none of it came from an integrated
            // base. An empty selection passes this check.
            if (entidadesSelecionadas.Count > 0 && entidadesSelecionadasProxy.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada"),
                Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            //Verificando se as bases das configurações selecionadas estão conectadas;
            bool idsBasesIntegradasParaPesquisa = true;

            // Every identifier of every proxy entity is checked. Ids of 0 or less are ignored, and
            // one unconnected configuration is enough to trigger the prompt.
            foreach (EntidadeVisual ent in entidadesSelecionadasProxy)
            {
                foreach (var identificador in ent.Entidade.GetIdsBasesIntegradas())
                {
                    if (identificador.IdConfiguracaoProxy > 0 &&
                      App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == identificador.IdConfiguracaoProxy && con.SelecionadoSessaoCaseboard == true) == null)
                    {
                        idsBasesIntegradasParaPesquisa = false;
                    }
                }
            }

            //Parar o processo em função da seleção das Bases.
            if (idsBasesIntegradasParaPesquisa == false)
            {
                // A single prompt is shown however many items are affected. Only Cancel stops the
                // explosion; any other answer proceeds.
                if (CbMessageBox.Show(Lang.Message("Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_que_nao_estao_conectadas") + "\n\n" +
                      Lang.Message("Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conectadas"), Lang.Label("Explodir"), 
                      MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Método que retorna um dicionário de entidades com o Id do BindProxy em função da configuração da base integrada.
        /// </summary>
        /// <param name="entidades"></param>
        /// <param name="idConexaoProxy"></param>
        /// <returns></returns>
        private static Dictionary<Entidade, string> ExplicitarIdBindProxyDasEntidades(List<Entidade> entidades, long idConexaoProxy)
        {
            // Maps each entity to the bind id of its first identifier for the given connection.
            // Entities with no identifier for that connection are left out, and later identifiers
            // are ignored.
            Dictionary<Entidade, string> entidadesComIdBindProxy = new Dictionary<Entidade, string>();
            foreach (var entidade in entidades)
            {
                foreach (var ent in entidade.GetIdsBasesIntegradas().Where(con => con.IdConfiguracaoProxy == idConexaoProxy))
                {
                    if (!entidadesComIdBindProxy.ContainsKey(entidade))
                    {
                        entidadesComIdBindProxy.Add(entidade, ent.IdBindProxy);
                    }
                }
            }
            return entidadesComIdBindProxy;
        }

        /// <summary>
        /// Runs the same checks and prompts as ValidarLigacoesEmComumBasesIntegradas, but over
        /// Entidade lists instead of EntidadeVisual.
        /// </summary>
        private static bool ValidarExplosaoBasesIntegradas(List<Entidade> entidadesSelecionadas, List<Entidade> entidadesSelecionadasProxy)
        {
            // At least one integrated-base connection must be selected in the session.
            if (App.ConexoesBasesIntegradas.Where(con => con.SelecionadoSessaoCaseboard == true).Count() == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tente_novamente"),
                Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            // An empty selection passes. The check fails only when items were selected and none
            // came from an integrated base.
            if (entidadesSelecionadas.Count > 0 && entidadesSelecionadasProxy.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada"),
                Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            //Verificando se as bases das configurações selecionadas estão conectadas;
            bool idsBasesIntegradasParaPesquisa = true;

            // Ids of 0 or less are skipped. Any other id whose connection is not selected in the
            // session leads to the confirmation prompt.
            foreach (Entidade ent in entidadesSelecionadasProxy)
            {
                foreach (var identificador in ent.GetIdsBasesIntegradas())
                {
                    if (identificador.IdConfiguracaoProxy > 0 &&
                      App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == identificador.IdConfiguracaoProxy && con.SelecionadoSessaoCaseboard == true) == null)
                    {
                        idsBasesIntegradasParaPesquisa = false;
                    }
                }
            }

            //Parar o processo em função da seleção das Bases.
            if (idsBasesIntegradasParaPesquisa == false)
            {
                // Only Cancel stops the explosion; any other answer proceeds with the items whose
                // bases are connected.
                if (CbMessageBox.Show(Lang.Message("Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_que_nao_estao_conectadas") + "\n\n" +
                      Lang.Message("Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conectadas"), Lang.Label("Explodir"), 
                      MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
