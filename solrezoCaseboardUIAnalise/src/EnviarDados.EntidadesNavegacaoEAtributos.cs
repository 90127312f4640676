/*
 * Turns browser history records and searched items taken from a device into case-board entities
 * and links. Each public Popular method builds and registers the investigated phone entity,
 * resolves its link template and model once, then for every record builds an entity, registers it
 * and links the phone to it with date and browser attributes. Attributes are written into the
 * JObject from GetJAtributos through the CriarAtributo helpers and committed with SetJAtributos.
 * The discriminator hash is set only after the specific attributes are in place, and an entity or
 * link that ends up with no specific attribute is returned as null.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados : ChromelessWindow
    {
        public void PopularListaEntidadesHistoricoNavegacao(List<HistoricoWeb> listaHistorico, Dispositivo dispositivo, ItemPadrao itemPadrao, string navegador)
        {
            // The instance returned by AdicionarEntidadeNaListaDeEntidades replaces the local one,
            // so every link below is attached to whatever that method hands back, not necessarily
            // the object just created.
            Entidade entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidadeDispositivo = AdicionarEntidadeNaListaDeEntidades(entidadeDispositivo);

            // Looked up once for the whole list, so every history record shares one link template
            // and model. ligacaoPadrao is dereferenced on the next line without a null check, so
            // itemPadrao must define a link with this interface name or the call throws.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Histórico de Navegação");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            foreach (var historico in listaHistorico)
                CriarLigacoesHistoricoNavegacao(historico, entidadeDispositivo, itemPadrao, ligacaoPadrao, ligacaoModelo, navegador);
        }

        /// <summary>
        /// Handles one history record: builds its entity, registers it, then builds and registers
        /// the phone-to-record link. The entity template lookup runs again for every record, unlike
        /// the link lookup done once by the caller.
        /// </summary>
        private void CriarLigacoesHistoricoNavegacao(HistoricoWeb historico, Entidade entidadeDispositivo, ItemPadrao itemPadrao, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string navegador)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Histórico de Navegação");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidadeNavegacao = CriarEntidadeHistoricoNavegacao(historico, entidadeModelo, entidadePadrao);
            // A null entity means none of its specific attributes could be written, so the record
            // is skipped and no link is created for it.
            if (entidadeNavegacao == null) return;
            entidadeNavegacao = AdicionarEntidadeNaListaDeEntidades(entidadeNavegacao);

            // Receives the registered instance, not the freshly built one, as the link target. The
            // result is null when neither link attribute was written, and it is passed on as is.
            var ligacao = CriarLigacaoTelefoneHistoricoNavegacao(historico, ligacaoModelo, ligacaoPadrao, entidadeDispositivo, entidadeNavegacao, itemPadrao, navegador);
            AdicionarLigacaoNaListaDeLigacoes(ligacao);
        }

        /// <summary>
        /// Builds the history entity with the model's first icon (First throws if the model has
        /// none). Each CriarAtributoEntidade call adds 1 only when it actually wrote a value.
        /// </summary>
        private Entidade CriarEntidadeHistoricoNavegacao(HistoricoWeb historico, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            JObject jAtributos = entidade.GetJAtributos();

            // Example: a record with ID, title and date filled but empty Url and ArquivoOrigem
            // gives 1+1+0+1+0 = 3, so the entity is kept; if all five are empty or rejected the
            // total is 0 and null is returned.
            int qtdeAtributosEspecificosInicial = 0;
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, historico.Id.ToString(), entidadePadrao, entidadeModelo, "ID");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, historico.Titulo, entidadePadrao, entidadeModelo, "Título");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, historico.Url, entidadePadrao, entidadeModelo, "Url");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, historico.Data.ToString(), entidadePadrao, entidadeModelo, "Data/Hora");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, historico.ArquivoOrigem, entidadePadrao, entidadeModelo, "Arquivo Origem");

            if (qtdeAtributosEspecificosInicial > 0)
            {
                // Runs after the specific attributes are written, so jAtributos already holds them
                // when the hash is computed; Origem is set afterwards.
                SetHashDiscriminadoresEntidade(jAtributos, entidadeModelo);
                SetAtributoPadraoEntidades(jAtributos, historico.Origem, "Origem");
                // Nothing written above reaches the entity until this call, because all edits were
                // made on the jAtributos object.
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;
        }

        /// <summary>
        /// The entidadeRedeWireless parameter receives the history entity. Unlike the searched-item
        /// link, this one sets no Origem attribute and takes its discriminators from the link
        /// instance through LigacaoHelper rather than from the link model.
        /// </summary>
        private Ligacao CriarLigacaoTelefoneHistoricoNavegacao(HistoricoWeb historico, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao, Entidade entidadeDispositivo, Entidade entidadeRedeWireless, ItemPadrao itemPadrao, string navegador)
        {
            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeRedeWireless, App.UsuarioLogado?.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();

            int qtdeAtributosEspecificosInicial = 0;
            qtdeAtributosEspecificosInicial += CriarAtributoLigacao(jAtributos, historico.Data.ToString(), ligacaoPadrao, ligacaoModelo, "Data/Hora");
            qtdeAtributosEspecificosInicial += CriarAtributoLigacao(jAtributos, navegador, ligacaoPadrao, ligacaoModelo, "Navegador");

            // With no date or browser text, the link is discarded and null is returned.
            if (qtdeAtributosEspecificosInicial > 0)
            {
                var parametros = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = ligacaoModelo.Nome, AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
                ligacao.SetJAtributos(jAtributos, true);
                return ligacao;
            }
            return null;
        }

        /// <summary>
        /// Same flow as the history version, but the templates are read from ItemPadrao instead of
        /// a passed-in item, under the interface names "Telefone x Item Pesquisado" and "Item
        /// Pesquisado".
        /// </summary>
        public void PopularListaEntidadesItensPesquisados(List<ItensPesquisados> listaItensPesquisados, Dispositivo dispositivo, string navegador)
        {
            Entidade entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidadeDispositivo = AdicionarEntidadeNaListaDeEntidades(entidadeDispositivo);

            // As with the history link, the template must exist here or the next line throws on
            // the null ligacaoPadrao.
            LigacaoPadrao ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Item Pesquisado");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            foreach (var itemPesquisado in listaItensPesquisados)
                CriarLigacoesItemPesquisado(itemPesquisado, entidadeDispositivo, ligacaoPadrao, ligacaoModelo, navegador);
        }

        private void CriarLigacoesItemPesquisado(ItensPesquisados itemPesquisado, Entidade entidadeDispositivo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string navegador)
        {
            EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Item Pesquisado");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidadeNavegacao = CriarEntidadeItemPesquisado(itemPesquisado, entidadeModelo, entidadePadrao);
            if (entidadeNavegacao == null) return;
            entidadeNavegacao = AdicionarEntidadeNaListaDeEntidades(entidadeNavegacao);

            var ligacao = CriarLigacaoTelefoneItemPesquisado(itemPesquisado, ligacaoModelo, ligacaoPadrao, entidadeDispositivo, entidadeNavegacao, navegador);
            AdicionarLigacaoNaListaDeLigacoes(ligacao);
        }

        /// <summary>
        /// Maps the searched item onto the same attribute names as a history record: Valor goes to
        /// "Título" and Endereco goes to "Url".
        /// </summary>
        private Entidade CriarEntidadeItemPesquisado(ItensPesquisados itemPesquisado, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            JObject jAtributos = entidade.GetJAtributos();

            int qtdeAtributosEspecificosInicial = 0;
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, itemPesquisado.ID.ToString(), entidadePadrao, entidadeModelo, "ID");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, itemPesquisado.Valor, entidadePadrao, entidadeModelo, "Título");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, itemPesquisado.Endereco, entidadePadrao, entidadeModelo, "Url");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, itemPesquisado.Data.ToString(), entidadePadrao, entidadeModelo, "Data/Hora");
            qtdeAtributosEspecificosInicial += CriarAtributoEntidade(jAtributos, itemPesquisado.ArquivoOrigem, entidadePadrao, entidadeModelo, "Arquivo Origem");

            if (qtdeAtributosEspecificosInicial > 0)
            {
                SetHashDiscriminadoresEntidade(jAtributos, entidadeModelo);
                SetAtributoPadraoEntidades(jAtributos, itemPesquisado.Origem, "Origem");
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;
        }

        private Ligacao CriarLigacaoTelefoneItemPesquisado(ItensPesquisados itemPesquisado, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao, Entidade entidadeDispositivo, Entidade entidadeRedeWireless, string navegador)
        {
            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeRedeWireless, App.UsuarioLogado?.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();

            int qtdeAtributosEspecificosInicial = 0;
            qtdeAtributosEspecificosInicial += CriarAtributoLigacao(jAtributos, itemPesquisado.Data.ToString(), ligacaoPadrao, ligacaoModelo, "Data/Hora");
            qtdeAtributosEspecificosInicial += CriarAtributoLigacao(jAtributos, navegador, ligacaoPadrao, ligacaoModelo, "Navegador");

            if (qtdeAtributosEspecificosInicial > 0)
            {
                // Uses the model-based hash helper and also writes Origem, so this link carries
                // one attribute more than the history link.
                SetHashDiscriminadoresLigacao(jAtributos, ligacaoModelo);
                SetAtributoPadraoLigacao(jAtributos, itemPesquisado.Origem, "Origem");
                ligacao.SetJAtributos(jAtributos, true);
                return ligacao;
            }
            return null;
        }


        /// <summary>
        /// Reads the value from jItem[nomeChave]. A missing or empty value is replaced by the
        /// localized "Nao_Identificado" label and still counts as written. Commas become spaces, so
        /// "a,b" is stored as "a b".
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, JObject jItem, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeChave, string atributoInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributoInterface);
            // FirstOrDefault results are used without checks: an interface name that is not in the
            // template, or a caseboard name that is not in the model, throws here or on the next
            // line. jAtributos must also contain an "AtributosEspecificos" object.
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // An attribute already present is never overwritten; the first value written for it
            // wins and later calls return 0.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
                { AtributoModelo = atributoModelo, ValorAtributo = string.IsNullOrEmpty(jItem[nomeChave]?.ToString()) ? Languages.Lang.Label("Nao_Identificado") : jItem[nomeChave].ToString().Replace(",", " "), MascaraCustomizada = "", GerarHash = false };
                // A value rejected by the setter is swallowed and reported as 0, so it just lowers
                // the caller's count instead of aborting the record.
                try { AtributoHelper.SetValorAtributo(jAtributos, setParametros); } catch { return 0; }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// String variant: returns 1 only when the attribute is still absent, the value is
        /// non-empty and the setter does not throw; otherwise 0.
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, string valorAtributo, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string atributoInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributoInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = valorAtributo, MascaraCustomizada = "", GerarHash = false };
                try { AtributoHelper.SetValorAtributo(jAtributos, setParametros); } catch { return 0; }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// JObject variant for links. An empty or missing jItem value is skipped rather than
        /// replaced by a placeholder, commas are kept, and MascaraCustomizada is left unset.
        /// </summary>
        private int CriarAtributoLigacao(JObject jAtributos, JObject jItem, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeChave, string atributoInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributoInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(jItem[nomeChave]?.ToString()))
                {
                    AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = jItem[nomeChave].ToString(), GerarHash = false };
                    try { AtributoHelper.SetValorAtributo(jAtributos, setParametros); } catch { return 0; }
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// String variant for links, with the same absent, non-empty and no-exception conditions as
        /// the entity version.
        /// </summary>
        private int CriarAtributoLigacao(JObject jAtributos, string valorAtributo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = valorAtributo, MascaraCustomizada = "", GerarHash = false };
                try { AtributoHelper.SetValorAtributo(jAtributos, setParametros); } catch { return 0; }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Looks up the attribute definition by name in atributosPadraoEntidade; an unknown name
        /// yields a null AtributoModelo in the parameters.
        /// </summary>
        private AtributoHelperSetParametros RetornaParametroSetEntidades(string valor, string nomeAtributo)
        {
            return new AtributoHelperSetParametros
            {
                ValorAtributo = valor,
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == nomeAtributo)
            };
        }

        /// <summary>
        /// Unlike the CriarAtributo helpers, this writes without checking for an empty value or an
        /// existing attribute and without a try/catch, so a setter exception reaches the caller.
        /// </summary>
        private void SetAtributoPadraoEntidades(JObject jAtributos, string valor, string nomeAtributo)
        {
            AtributoHelper.SetValorAtributo(jAtributos, RetornaParametroSetEntidades(valor, nomeAtributo));
        }

        private void SetAtributoPadraoLigacao(JObject jAtributos, string valor, string nomeAtributo)
        {
            AtributoHelper.SetValorAtributo(jAtributos, retornaParametroSetLigacoes(valor, nomeAtributo));
        }

        /// <summary>
        /// Link counterpart of RetornaParametroSetEntidades, searching atributosPadraoLigacao
        /// instead.
        /// </summary>
        private AtributoHelperSetParametros retornaParametroSetLigacoes(string valor, string nomeAtributo)
        {
            return new AtributoHelperSetParametros
            {
                ValorAtributo = valor,
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == nomeAtributo)
            };
        }

        /// <summary>
        /// Builds the get-parameters from the entity model's discriminator attributes, asking for
        /// the result as a string, and lets AtributoHelper write the hash into jAtributos. Callers
        /// invoke it after the discriminating values are set.
        /// </summary>
        private void SetHashDiscriminadoresEntidade(JObject jAtributos, EntidadeModelo entidadeModelo)
        {
            var parametros = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeModelo)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
        }

        /// <summary>
        /// Same as the entity version, but the discriminators come from the link model.
        /// </summary>
        private void SetHashDiscriminadoresLigacao(JObject jAtributos, LigacaoModelo ligacaoModelo)
        {
            var parametros = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoModelo)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
        }
    }
}
