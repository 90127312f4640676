/*
 * Turns rows returned by a query on an integrated database into new caseboard entities and links,
 * and prepares and validates the selection that the query is built from.
 * ValidarLigacoesEmComumBasesIntegradas gates the operation. ExplicitarIdBindProxyDasEntidades
 * maps each selected entity to its bind id for one connection. MontarLigacoesResultadoPesquisa
 * uses that map to orient the link, match the row to an entity already on the board, and call
 * MontarEntidadeResultadoPesquisa for the far side. Every value is read from a column named prefix
 * plus proxy field name: "EL" for the new entity, "EP" for the existing entity's keys, "Lig" for
 * the link's own table, and the SQL id for auxiliary tables.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise {
  public partial class ItensRelacionados {

    #region Métodos úteis para a explosão de itens da base integrada


    /// <summary>
    /// Builds a new entity of the bind's template model from one result row. It copies each bound
    /// column into the attribute JSON and stamps an integrated-base key that later comparisons
    /// against existing entities rely on. Every column the bind names must exist in the row,
    /// because the DataRow indexer throws on an unknown column name.
    /// </summary>
    private static Entidade MontarEntidadeResultadoPesquisa(DataRow drResultados, BindProxyItem bindProxyItem, string prefixoCamposTabela, string nomeConexaoProxy, int idConexaoProxy) {
      string nomeTabelaProxy = prefixoCamposTabela;
      string nomeTabelaEntidadeOrigem = bindProxyItem.TabelaProxy;
      // The bind's board object is the template; only its model and icon are reused, and the new
      // entity is owned by the logged user.
      Entidade entidade = (Entidade)bindProxyItem.ObjetoBoard;
      Entidade entidadeDestino = new Entidade(entidade.EntidadeModelo, App.UsuarioLogado.UsuarioID, entidade.Icone);

      // One parameter object is reused for every attribute, with only ValorAtributo and
      // AtributoModelo replaced per field, so the discriminators and GerarHash = false stay fixed.
      // The hash is computed once after the loop instead.
      AtributoHelperSetParametros rAtributos = new AtributoHelperSetParametros { NomeObjeto = entidadeDestino.EntidadeModelo.Nome, AtributosDiscriminadores = bindProxyItem.AtributosDiscriminadores, GerarHash = false };

      JObject jsonAtributosEntidadeDestino = entidadeDestino.GetJAtributos();

      foreach (var bindCampoProxy in bindProxyItem.BindAtributos) {
        string prefixoAtributo = "";

        // A field from the bind's main table is read with the caller's prefix, for example "EL" +
        // "NOME" gives column "ELNOME". A field from an auxiliary table uses that table's SQL id
        // as prefix. If no auxiliary table matches both name and id, the prefix stays empty and
        // the bare field name is read.
        if (bindCampoProxy.CampoProxy.NomeTabelaProxy == nomeTabelaEntidadeOrigem) {
          prefixoAtributo = nomeTabelaProxy;
        } else {
          var tabAux = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && !String.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar);
          if (tabAux != null) {
            prefixoAtributo = tabAux.IdTabelaParaSQL;
          }
        }
        // Null columns are skipped, so the attribute keeps whatever default the new entity's JSON
        // already had.
        if (drResultados[prefixoAtributo + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value) {
          rAtributos.ValorAtributo = drResultados[prefixoAtributo + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
          // The attribute definition is looked up first in the entity's own model, then among the
          // default entity attributes.
          if (entidade.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null) {
            rAtributos.AtributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
          } else {
            rAtributos.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
          }
          AtributoHelper.SetValorAtributo(jsonAtributosEntidadeDestino, rAtributos);
        }
      }
      // The key identifies connection, configuration name and bind, so items built from the same
      // source record produce the same identifier.
      var chaveProxyEntidade = new ProxyIdentificador { IdConfiguracaoProxy = idConexaoProxy, NomeConfiguracaoProxy = nomeConexaoProxy, IdBindProxy = bindProxyItem.ID };  //Influencia na decisão de unir os itens, deve ser igual ao arquivo de origem

      // Key parts are joined as Campo:Valor:Tabela separated by ";". For example, ID = 42 and a
      // null CPF, both in table PESSOA, give "ID:42:PESSOA;CPF::PESSOA". A null column becomes an
      // empty value rather than being dropped, so the number of parts always equals the number of
      // key fields.
      foreach (var chavePrimaria in bindProxyItem.BindChavePrimaria) {
        string prefixoAtributo = "";
        if (chavePrimaria.NomeTabelaProxy == nomeTabelaEntidadeOrigem) {
          prefixoAtributo = nomeTabelaProxy;
        } else {
          var tabAux = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && !String.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar);
          if (tabAux != null) {
            prefixoAtributo = tabAux.IdTabelaParaSQL;
          }
        }

        ProxyKey chaveEntidade = new ProxyKey();
        chaveEntidade.Campo = chavePrimaria.NomeCampoProxy;
        chaveEntidade.Tabela = chavePrimaria.NomeTabelaProxy;
        if (drResultados[prefixoAtributo + chavePrimaria.NomeCampoProxy] != DBNull.Value) {
          chaveEntidade.Valor = drResultados[prefixoAtributo + chavePrimaria.NomeCampoProxy].ToString();
        } else {
          chaveEntidade.Valor = "";
        }
        chaveProxyEntidade.ChavePrimariaProxy.Add(chaveEntidade);
        if (!String.IsNullOrEmpty(chaveProxyEntidade.ChavePrimariaProxyString)) {
          chaveProxyEntidade.ChavePrimariaProxyString += ";";
        }
        chaveProxyEntidade.ChavePrimariaProxyString += chaveEntidade.Campo + ":" + chaveEntidade.Valor + ":" + chaveEntidade.Tabela;
      }
      // Records the connection name as the item's origin and stores the single-element key list.
      // Both go in before the discriminator hash is computed.
      jsonAtributosEntidadeDestino["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
      jsonAtributosEntidadeDestino["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador> { chaveProxyEntidade });
      AtributoHelperGetParametros atributosGet = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true,
                                                                                  AtributosDiscriminadores = rAtributos.AtributosDiscriminadores, NomeObjeto = entidadeDestino.EntidadeModelo.Nome };
      // The hash is read with masks off and values as strings, using the same discriminators that
      // were applied while setting attributes.
      AtributoHelper.SetHashDiscriminadores(jsonAtributosEntidadeDestino, atributosGet);

      entidadeDestino.SetJAtributos(jsonAtributosEntidadeDestino, true);

      return entidadeDestino;
    }

    /// <summary>
    /// Builds one link from a result row. Its A side is an entity already present in
    /// entidadesComIdBindProxy, found by primary key. Its B side is a new entity built from the
    /// same row. Returns null when no present entity carries the row's key. The dictionary must be
    /// non-empty, since its first key decides the orientation.
    /// </summary>
    private static Ligacao MontarLigacoesResultadoPesquisa(DataRow drResultados, LigacaoVisual ligacaoConfiguracaoBaseIntegrada, List<BindProxyItem> bindsProxy, Dictionary<EntidadeVisual, string> entidadesComIdBindProxy, string nomeConexaoProxy, int idConexaoProxy) {
      //Obtém os itens que foram relacionados ao proxy para montar a ligação
      BindProxyItem bindProxyItemL = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.Ligacao.Guid);
      // A is the side of the configured link whose entity model matches the first selected entity;
      // B is the other side, to be created from the row.
      BindProxyItem bindProxyItemA;
      BindProxyItem bindProxyItemB;

      // Prefix of the columns holding the far-side entity's fields, passed to
      // MontarEntidadeResultadoPesquisa.
      string prefixoCamposTabela = "EL"; //Valor comum a ligações e entidades
      //Obtém os itens, simulando a própria ligação e suas entidades como se bindsProxy fossem reais
      //@@@ Como pode acontecer de termos resultados com linhas com idAB e resultados com idBA? Acho que no caso de bind com apenas uma chave primária o resultado é aleatório em correspondência com UNION. Mas não foi considerado isso, acho que pode dar pau em alguns casos
      if (entidadesComIdBindProxy.First().Key.Entidade.EntidadeModelo.Nome == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.EntidadeModelo.Nome) {
        //Se a entidade A é configurada para a conexão, então acesso A.
        bindProxyItemA = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.Guid);
        bindProxyItemB = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualB.Entidade.Guid);
      } else {
        bindProxyItemA = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualB.Entidade.Guid);
        bindProxyItemB = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.Guid);
      }

      // The link bind's board object is the template. The new link starts without entities and is
      // filled in below.
      Ligacao ligacao = (Ligacao)bindProxyItemL.ObjetoBoard;
      Ligacao ligacaoDestino = new Ligacao(ligacao.LigacaoModelo, null, null, App.UsuarioLogado.UsuarioID);
      //A direção será apenas lida na montagem da ligação visual, faça a adaptação aqui para que ela fique correta.
      if (ligacaoConfiguracaoBaseIntegrada.Ligacao.EntidadeA.EntidadeModelo.Nome == bindProxyItemL.NomeObjeto) {
        // When the configured link's A model is the object named by the bind, the bind's direction
        // applies as is. Otherwise "->" and "<-" are swapped so the arrow still points between the
        // same models, and any other value is kept unchanged.
        ligacaoDestino.Direcao = bindProxyItemL.DirecaoLigacao;
      } else {
        if (bindProxyItemL.DirecaoLigacao == "->") ligacaoDestino.Direcao = "<-";
        else if (bindProxyItemL.DirecaoLigacao == "<-") ligacaoDestino.Direcao = "->";
        else ligacaoDestino.Direcao = bindProxyItemL.DirecaoLigacao;
      }

      // Rebuilds the existing entity's key in the same Campo:Valor:Tabela;... format used by
      // MontarEntidadeResultadoPesquisa, reading "EP"-prefixed columns. Unlike there, a null
      // column yields an empty string through DBNull.ToString.
      string pkEntidadePrincipal = "";
      foreach (var item in bindProxyItemA.BindChavePrimaria) {
        if (!string.IsNullOrEmpty(pkEntidadePrincipal)) {
          pkEntidadePrincipal += ";";
        }
        pkEntidadePrincipal += item.NomeCampoProxy + ":" + drResultados["EP" + item.NomeCampoProxy].ToString() + ":" + item.NomeTabelaProxy;
      }
      // Compares against every integrated-base key of each mapped entity, ignoring case under the
      // current culture. The loop does not stop at a match, so if several entities carry the key,
      // the last one enumerated becomes EntidadeA.
      foreach (EntidadeVisual entidadeVisualB in entidadesComIdBindProxy.Keys) {
        if (entidadeVisualB.Entidade.GetIdsBasesIntegradas().Any(ent => String.Equals(ent.ChavePrimariaProxyString, pkEntidadePrincipal, StringComparison.CurrentCultureIgnoreCase))) {
          ligacaoDestino.EntidadeA = entidadeVisualB.Entidade;
        }
      }
      if (ligacaoDestino.EntidadeA == null) {
        return null; //Não achou, não tem como montar a ligação
      }
      // The far side is built only after a matching existing entity was found, so rows with no
      // match create nothing.
      ligacaoDestino.EntidadeB = MontarEntidadeResultadoPesquisa(drResultados, bindProxyItemB, prefixoCamposTabela, nomeConexaoProxy, idConexaoProxy);

      // Columns of the link's own table use the "Lig" prefix, for example "LigDATA".
      string nomeTabelaProxy = "Lig";
      string nomeTabelaLigacaoOrigem = bindProxyItemL.TabelaProxy;
      JObject jsonAtributosLigacaoDestino = ligacaoDestino.GetJAtributos();
      AtributoHelperSetParametros rAtributos = new AtributoHelperSetParametros { NomeObjeto = ligacaoDestino.LigacaoModelo.Nome, AtributosDiscriminadores = bindProxyItemL.AtributosDiscriminadores, GerarHash = false };
      foreach (var bindCampoProxy in bindProxyItemL.BindAtributos) {
        string prefixoAtributo = "";

        if (bindCampoProxy.CampoProxy.NomeTabelaProxy == nomeTabelaLigacaoOrigem) {
          prefixoAtributo = nomeTabelaProxy;
        } else {
          var tabAux = bindProxyItemL.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && !String.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar);

          if (tabAux != null) {
            prefixoAtributo = tabAux.IdTabelaParaSQL;
          } else if (String.IsNullOrEmpty(bindProxyItemL.TabelaProxy)) {
            // Reached only when the link bind has no table of its own and no auxiliary table
            // matched. A field whose table name equals that empty name is read with visual entity
            // A's Guid as prefix; anything else falls back to "Lig".
            if (bindCampoProxy.CampoProxy.NomeTabelaProxy == bindProxyItemL.TabelaProxy) {
              prefixoAtributo = ligacaoConfiguracaoBaseIntegrada.EntidadeVisualA.Entidade.Guid;
            } else if (bindCampoProxy.CampoProxy.NomeTabelaProxy == bindProxyItemL.TabelaProxy) {
              prefixoAtributo = ligacaoConfiguracaoBaseIntegrada.EntidadeVisualB.Entidade.Guid;
            } else {
              prefixoAtributo = "Lig";
            }
          }
        }
        // Same attribute copy as for entities, but the definition is looked up in the link model
        // first and then among the default entity attributes.
        if (drResultados[prefixoAtributo + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value) {
          rAtributos.ValorAtributo = drResultados[prefixoAtributo + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
          if (ligacao.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null) {
            rAtributos.AtributoModelo = ligacao.LigacaoModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
          } else {
            rAtributos.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
          }
          AtributoHelper.SetValorAtributo(jsonAtributosLigacaoDestino, rAtributos);
        }
      }
      // The link gets its own integrated-base identifier under the link bind's id, built the same
      // way as the entity key.
      var chaveProxyLigacao = new ProxyIdentificador {
        IdConfiguracaoProxy = idConexaoProxy,
        NomeConfiguracaoProxy = nomeConexaoProxy, //Essa magica tem q ser feita fora daqui, pois a id do arquivo propina pode refenciar o arquivo Proxy ou a cópia utilizada na sessão. Vou deixar aqui essa observação para quando for compatibilizar a consulta com vários arquivos visto q atribuir o valor aqui vai dar sempre certo comparado a fora q pode falhar mais pra frente de forma aleatoria.
        IdBindProxy = bindProxyItemL.ID
      }; //Influencia na decisão de unir os itens, deve ser igual ao arquivo de origem
      //Monta a chave que deve bater com a da entidade (requisito para ligar as entidades)
      foreach (var chavePrimaria in bindProxyItemL.BindChavePrimaria) {
        // Prefix resolution mirrors the entity version, with "Lig" for the link's main table and
        // an empty prefix when no auxiliary table matches.
        string prefixoAtributo = "";
        if (chavePrimaria.NomeTabelaProxy == nomeTabelaLigacaoOrigem) {
          prefixoAtributo = nomeTabelaProxy;
        } else {
          var tabAux = bindProxyItemL.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && !String.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar);
          if (tabAux != null) {
            prefixoAtributo = tabAux.IdTabelaParaSQL;
          }
        }

        ProxyKey chave = new ProxyKey();
        chave.Campo = chavePrimaria.NomeCampoProxy;
        chave.Tabela = chavePrimaria.NomeTabelaProxy;
        if (drResultados[prefixoAtributo + chavePrimaria.NomeCampoProxy] != DBNull.Value) {
          chave.Valor = drResultados[prefixoAtributo + chavePrimaria.NomeCampoProxy].ToString();
        } else {
          chave.Valor = "";
        }
        chaveProxyLigacao.ChavePrimariaProxy.Add(chave);
        if (!String.IsNullOrEmpty(chaveProxyLigacao.ChavePrimariaProxyString)) {
          chaveProxyLigacao.ChavePrimariaProxyString += ";";
        }
        chaveProxyLigacao.ChavePrimariaProxyString += chave.Campo + ":" + chave.Valor + ":" + chave.Tabela;
      }
      // The order is the same as for entities: origin and key list are written before the
      // discriminator hash, and the JSON is stored last.
      jsonAtributosLigacaoDestino["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
      jsonAtributosLigacaoDestino["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador> { chaveProxyLigacao });
      AtributoHelperGetParametros atributosGet = new AtributoHelperGetParametros {
        AplicarMascara = false, RetornarComoString = true,
        AtributosDiscriminadores = rAtributos.AtributosDiscriminadores, NomeObjeto = ligacaoDestino.LigacaoModelo.Nome
      };
      AtributoHelper.SetHashDiscriminadores(jsonAtributosLigacaoDestino, atributosGet);

      ligacaoDestino.SetJAtributos(jsonAtributosLigacaoDestino, true);

      // Falls back to the configured link's direction when the bind gave none, so the link still
      // carries a direction value.
      if (String.IsNullOrEmpty(ligacaoDestino.Direcao)) { //Se tiver como unilateral porcamente não vai pintar na interface
        ligacaoDestino.Direcao = ligacaoConfiguracaoBaseIntegrada.Ligacao.Direcao; //@@@ Será que a do proxy irá ter alguma diferença da visual? Acho q não.
      }

      return ligacaoDestino;
    }
    #endregion
    #region Métodos úteis para a montagem da consulta na base integrada

    /// <summary>
    /// Decides whether an explosion over integrated bases may proceed, showing a message and
    /// returning false when it may not. It stops when no integrated connection is selected for the
    /// session, or when entities are selected but none of them comes from an integrated base. An
    /// empty selection passes the second check.
    /// </summary>
    private static bool ValidarLigacoesEmComumBasesIntegradas(List<EntidadeVisual> entidadesSelecionadas, List<EntidadeVisual> entidadesSelecionadasProxy) {
      List<ArquivoCaseboard> conexoesConectadas = App.ConexoesBasesIntegradas.Where(con => con.SelecionadoSessaoCaseboard).ToList();

      if (conexoesConectadas.Count() == 0) {
        CbMessageBox.Show(Languages.Lang.Message("Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tente_novamente"), Languages.Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
        return false;
      }

      if (entidadesSelecionadas.Count > 0 && entidadesSelecionadasProxy.Count == 0) {
        CbMessageBox.Show(Languages.Lang.Message("Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada"), Languages.Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
        return false;
      }

      // Despite its name, this flag becomes false as soon as any selected proxy entity references
      // a configuration id above zero whose connection is not among the connected ones. False
      // triggers the confirmation below.
      bool exibirMsgItensSelProxyConexFaltando = true;

      foreach (var entidade in entidadesSelecionadasProxy) {
        foreach (ProxyIdentificador identificador in entidade.Entidade.GetIdsBasesIntegradas()) {
          // Ids of zero or less are ignored, so such identifiers never trigger the confirmation.
          if (identificador.IdConfiguracaoProxy > 0 && conexoesConectadas.FirstOrDefault(con => con.ID == identificador.IdConfiguracaoProxy && con.SelecionadoSessaoCaseboard) == null) {
            exibirMsgItensSelProxyConexFaltando = false;
          }
        }
      }

      if (!exibirMsgItensSelProxyConexFaltando) {
        // Only Cancel aborts; any other answer lets the explosion continue with the items whose
        // bases are connected.
        if (CbMessageBox.Show(Languages.Lang.Message("Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_que_nao_estao_conectadas") + "\n\n" +
          Languages.Lang.Message("Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conectadas"), Languages.Lang.Label("Explodir"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Cancel) {

          return false;
        }
      }
      return true;
    }
 
    /// <summary>
    /// Maps each entity to the bind id of its first integrated-base identifier that belongs to the
    /// given connection. Entities with no such identifier are left out, so the result may be
    /// smaller than the input or empty.
    /// </summary>
    private static Dictionary<EntidadeVisual, string> ExplicitarIdBindProxyDasEntidades(List<EntidadeVisual> entidades, long idConexaoProxy) {
      Dictionary<EntidadeVisual, string> entidadesEIdBinds = new Dictionary<EntidadeVisual, string>();

      foreach (EntidadeVisual entidadeSelecionada in entidades) {
        foreach (ProxyIdentificador identificadorProxy in entidadeSelecionada.Entidade.GetIdsBasesIntegradas().Where(con => con.IdConfiguracaoProxy == idConexaoProxy)) {
          // Later identifiers for the same connection are ignored, so an entity carrying two binds
          // of one connection keeps only the first.
          if (!entidadesEIdBinds.ContainsKey(entidadeSelecionada)) {
            entidadesEIdBinds.Add(entidadeSelecionada, identificadorProxy.IdBindProxy);
          }
        }
      }

      return entidadesEIdBinds;
    }

    #endregion
  }
}
