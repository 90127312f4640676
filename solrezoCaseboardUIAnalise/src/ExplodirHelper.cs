/*
 * Expands a set of selected caseboard entities into neighbouring entities and links, taken from
 * one of three sources: the main database, each configured temporary database, or the
 * data-enrichment services whose credentials are selected for the session. The two database
 * methods pick between an unfiltered Expandir call and a filtered one that also receives the table
 * filters and the selected explode conditions. They then drop the originally selected entities, so
 * that only newly found objects are returned. All three read shared state from App and return a
 * pair of entity and link lists for the caller to place.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Expands against the main database given by App.ConfiguracaoCaseboard.Conexao. It returns
        /// only the entities that were not in the selection, together with every link Expandir
        /// produced.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) ExplodirSelecionados(List<Entidade> entidadesSelecionadas, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum, bool incluirVizinhosEmComum, bool explodirParaJanelaDeSaida, bool explodirComCondicoes)
        {
            // The working list starts as a copy of the selection, which seeds the expansion, so
            // the caller's list is left untouched. The loop below strips the seeds out again, so
            // whatever remains is what Expandir added.
            List<Entidade> novasEntidades = entidadesSelecionadas.ToList();
            List<Ligacao> novasLigacoes = new();

            // The unfiltered overload runs only when both filter strings are null or empty and
            // conditions are off. A single table filter, or the conditions flag alone, switches to
            // the filtered overload.
            if (string.IsNullOrEmpty(tabelasFiltradasEntidades) && string.IsNullOrEmpty(tabelasFiltradasLigacoes) && !explodirComCondicoes)
            {
                EntidadeBO.Expandir(novasEntidades, novasLigacoes, App.Modelo, App.UsuarioLogado, Ferramenta.ExplodirBancoCaseboard, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                // Only conditions whose Selecionado flag is set are passed on. This overload takes
                // neither the Ferramenta value nor the machine IP.
                EntidadeBO.Expandir(novasEntidades, novasLigacoes, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, App.CondicoesExplodir.Where(con => con.Selecionado).ToList(), App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            }

            // Removing by index and then stepping i back keeps the loop from skipping an element.
            // With [A, B, C] and A selected, i=0 removes A and B shifts to slot 0. i drops to -1,
            // then the loop increment brings it back to 0, so B is checked next.
            for (int i = 0; i < novasEntidades.Count; i++)
            {
                if (entidadesSelecionadas.Contains(novasEntidades[i]))
                {
                    novasEntidades.RemoveAt(i);
                    i--;
                }
            }

            // When nothing new was found, the message is shown and two fresh empty lists are
            // returned instead of the working lists.
            if (!novasEntidades.Any() && !novasLigacoes.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return ([], []);
            }

            return (novasEntidades, novasLigacoes);
        }

        /// <summary>
        /// Expands separately inside each temporary database. Every bank whose GuidBanco appears in
        /// an entity's IdsBancosTemporarios takes part, so an entity tagged with two banks is
        /// expanded in both.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) ExplodirSelecionadosBancoTemporario(List<Entidade> entidadesSelecionadas, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, Multiplicidade multiplicidade, bool incluirLigacoesEmComum, bool incluirVizinhosEmComum, bool explodirParaJanelaDeSaida, bool explodirComCondicoes)
        {
            List<Entidade> novasEntidades = [];
            List<Ligacao> novasLigacoes = [];

            // An empty selection shows the message and returns at once, without querying any bank.
            if (!entidadesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return (novasEntidades, novasLigacoes);
            }

            foreach (BancoTemporario bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios)
            {
                // This per-bank list is both the seed passed to BancoTemporarioBO.Expandir and the
                // list that receives its results.
                List<Entidade> entidadesDoBancoTemporario = entidadesSelecionadas.Where(ent => ent.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco)).ToList();

                if (entidadesDoBancoTemporario.Any())
                {
                    List<Ligacao> novasLigacoesDoBancoTemporario = [];

                    if (string.IsNullOrEmpty(tabelasFiltradasEntidades) && string.IsNullOrEmpty(tabelasFiltradasLigacoes) && !explodirComCondicoes)
                    {
                        BancoTemporarioBO.Expandir(entidadesDoBancoTemporario, novasLigacoesDoBancoTemporario, App.Modelo, App.UsuarioLogado, bancoTemporario);
                    }
                    else
                    {
                        BancoTemporarioBO.Expandir(entidadesDoBancoTemporario, novasLigacoesDoBancoTemporario, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, App.CondicoesExplodir.Where(con => con.Selecionado).ToList(), App.Modelo, App.UsuarioLogado, bancoTemporario);
                    }

                    // The list began holding only selected entities, so after this removal pass
                    // only entities found in this bank remain.
                    for (int i = 0; i < entidadesDoBancoTemporario.Count; i++)
                    {
                        if (entidadesSelecionadas.Contains(entidadesDoBancoTemporario[i]))
                        {
                            entidadesDoBancoTemporario.RemoveAt(i);
                            i--;
                        }
                    }

                    // Each bank's results are appended as they come, with no duplicate check in
                    // this method.
                    novasEntidades.AddRange(entidadesDoBancoTemporario);
                    novasLigacoes.AddRange(novasLigacoesDoBancoTemporario);
                }
            }

            // Unlike the main-database variant, this path still returns the accumulated lists
            // after showing the message; in that case both are empty.
            if (!novasEntidades.Any() && !novasLigacoes.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_novo_encontrado_no_banco_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }

            return (novasEntidades, novasLigacoes);
        }

        /// <summary>
        /// For each credential selected in the session, each selected entity is searched by one key
        /// attribute through PesquisaServico, which fills the two result lists. Selected entities
        /// are not removed from the result here.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) ExplodirSelecionadosEnriquecimentoDeDados(List<Entidade> entidadesSelecionadas, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes)
        {
            List<Entidade> novasEntidades = [];
            List<Ligacao> novasLigacoes = [];

            // Every category flag is set to true, and this same object is passed to every search
            // call.
            SelectedItemED selectedItemED = new SelectedItemED() { Imovel = true, ContaBancaria = true, Alerta = true, Pessoa = true, Empresa = true, Endereco = true, Telefone = true,
                Email = true, SituacaoReceita = true, Obito = true, CCF = true, Veiculo = true, VeiculoLeilao = true, VeiculoDebito = true, VeiculoComunicacaoDeVenda = true, VeiculoGravame = true,
                VeiculoRestricao = true, VeiculoSinistro = true, Renda = true, VeiculoOnline = true};

            // The value is read unmasked and as a string, so param carries the raw stored value.
            // The object is reused, and its NomeObjeto and AtributoModelo are overwritten for each
            // entity.
            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros() { AplicarMascara = false, RetornarComoString = true };

            foreach (CredencialED credencial in App.ConfiguracaoCaseboard.CredenciaisED.Where(cred => cred.SelecionadoSessaoCaseboard))
            {
                // A credential applies only if a standard item has Sistema "Enriquecimento de
                // Dados" and a Provedor equal to the service enum's ToString text. Credentials
                // without such an item are skipped.
                ItemPadrao? itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Sistema == "Enriquecimento de Dados" && ite.Provedor == credencial.Servico.ToString());

                if (itemPadrao != null)
                {
                    foreach (Entidade entidade in entidadesSelecionadas)
                    {
                        atributoHelperGetParametros.NomeObjeto = entidade.EntidadeModelo.Nome;

                        // An entity is searched only when its model name matches the
                        // NomeNoCaseboard of one of the item's standard entities.
                        EntidadePadrao? entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNoCaseboard == entidade.EntidadeModelo.Nome);

                        if (entidadePadrao != null)
                        {
                            AtributoPadrao? atributoPadrao = null;
                            string param = string.Empty;
                            string nomeEntidade = string.Empty;

                            // The switch picks the interface entity name and the key attribute for
                            // each service. An unlisted service or interface name leaves
                            // nomeEntidade empty, and the check below then skips the entity.
                            switch (credencial.Servico)
                            {
                                case ServicosED.ConsultaPlenaHubPessoaFisica:
                                    switch (entidadePadrao.NomeNaInterface)
                                    {
                                        // The fallback to Nome happens only when the standard
                                        // entity defines no CPF attribute at all. A defined CPF
                                        // with an empty value is not replaced; it simply produces
                                        // an empty param, and the entity is skipped.
                                        case "Pessoa Física": nomeEntidade = "IPessoa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"); break;
                                        case "Pessoa Jurídica": nomeEntidade = "IEmpresa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"); break;
                                        case "Email": nomeEntidade = "IEmail"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Email"); break;
                                        case "Telefone": nomeEntidade = "ITelefone"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"); break;
                                        case "Veículo": nomeEntidade = "IVeiculo"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Placa"); break;
                                    }
                                    break;
                                case ServicosED.ConsultaPlenaHubPessoaJuridica:
                                    switch (entidadePadrao.NomeNaInterface)
                                    {
                                        case "Pessoa Física": nomeEntidade = "IPessoa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"); break;
                                        // For companies, CNPJ is tried first, and Razão Social is
                                        // used only when no CNPJ attribute is defined.
                                        case "Pessoa Jurídica": nomeEntidade = "IEmpresa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social"); break;
                                        case "Telefone": nomeEntidade = "ITelefone"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"); break;
                                    }
                                    break;
                                case ServicosED.ReceitaFederalAutonomaConsultarCnpj:
                                    switch (entidadePadrao.NomeNaInterface)
                                    {
                                        // This service has no fallback: without a CPF or CNPJ
                                        // attribute, the entity is skipped.
                                        case "Pessoa Física": nomeEntidade = "IPessoa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"); break;
                                        case "Pessoa Jurídica": nomeEntidade = "IEmpresa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"); break;
                                    }
                                    break;
                                case ServicosED.ReceitaFederalConsultarCnpj:
                                    switch (entidadePadrao.NomeNaInterface)
                                    {
                                        case "Pessoa Física": nomeEntidade = "IPessoa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"); break;
                                        case "Pessoa Jurídica": nomeEntidade = "IEmpresa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"); break;
                                        case "Telefone": nomeEntidade = "ITelefone"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"); break;
                                    }
                                    break;
                                case ServicosED.ReceitaFederalConsultarDependentes:
                                    switch (entidadePadrao.NomeNaInterface)
                                    {
                                        case "Pessoa Física": nomeEntidade = "IPessoa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"); break;
                                        case "Pessoa Jurídica": nomeEntidade = "IEmpresa"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"); if (atributoPadrao != null) break; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social"); break;
                                        // For the dependents service, phone and address are keyed
                                        // by the telefonePF and enderecoPF attributes rather than
                                        // Número.
                                        case "Telefone": nomeEntidade = "ITelefone"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "telefonePF"); break;
                                        case "Endereço": nomeEntidade = "IEndereco"; atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "enderecoPF"); break;
                                    }
                                    break;
                            }

                            if (atributoPadrao != null && !string.IsNullOrEmpty(nomeEntidade))
                            {
                                // The standard attribute is mapped to the entity model's attribute
                                // through its NomeNoCaseboard. If the model has no attribute with
                                // that Nome, the entity is skipped.
                                atributoHelperGetParametros.AtributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

                                if (atributoHelperGetParametros.AtributoModelo != null)
                                {
                                    param = AtributoHelper.GetValorAtributo(entidade.GetJAtributos(), atributoHelperGetParametros).ToString();

                                    // Empty values never reach the service, so an entity missing
                                    // its key value produces no call.
                                    if (!string.IsNullOrEmpty(param))
                                    {
                                        // Each call passes one credential and the interface
                                        // attribute name with its value, for example "CPF" with
                                        // the entity's CPF. Found objects accumulate in the shared
                                        // result lists across all credentials and entities.
                                        PesquisarEnriquecimentoDeDados.PesquisaServico(credencial.Servico, nomeEntidade, atributoPadrao.NomeNaInterface, param, selectedItemED, [credencial], novasEntidades, novasLigacoes, []);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Unlike the database variants, no message is shown when both lists come back empty.
            return (novasEntidades, novasLigacoes);
        }
    }
}
