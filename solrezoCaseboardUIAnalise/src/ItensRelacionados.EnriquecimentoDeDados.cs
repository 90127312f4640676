/*
 * Queries data-enrichment services about the entities selected on a board and adds whatever they
 * return back onto that board. The loop runs over each credential chosen for the session, then
 * over each selected entity. For each pair, a nested switch on the credential's service and the
 * entity's interface name picks one or more identifying attributes and an interface entity name.
 * The entity's values for those attributes are joined and passed to PesquisaServico. One parameter
 * object and two result lists are shared by every iteration, and TemValorNaEntidade supports the
 * CPF-then-Nome fallbacks.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Linq;

using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.UI.Analise.PesquisarEnriquecimentoDeDados;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        #region Métodos Públicos
        /// <summary>
        /// Runs synchronously on the calling thread and touches the board only through the
        /// dispatcher. An entity is queried once per selected credential whose service maps its
        /// kind, so the same entity can reach several services in one call.
        /// </summary>
        public static void ExplodirSelecionadosEnriquecimentoDeDados(Board board, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes)
        {
            // Taken once before the loops, so every credential works on the same snapshot of the
            // selection.
            var entidadesVisuaisSelecionadas = board.GetEntidadesVisuaisSelecionadas();

            // Created once and passed to every PesquisaServico call. This method never clears
            // them, and they are what InserirDados receives after each query.
            List<Entidade> entidadesResultadoConsulta = new();
            List<Ligacao> ligacoesResultadoConsulta = new();

            // Every flag is set to true. The same instance goes unchanged to each PesquisaServico
            // call, so no credential or entity narrows which result kinds are requested.
            SelectedItemED selectedItemED = new()
            {
                Imovel = true,
                ContaBancaria = true,
                Alerta = true,
                Pessoa = true,
                Empresa = true,
                Endereco = true,
                Telefone = true,
                Email = true,
                SituacaoReceita = true,
                Obito = true,
                CCF = true,
                Veiculo = true,
                VeiculoLeilao = true,
                VeiculoDebito = true,
                VeiculoComunicacaoDeVenda = true,
                VeiculoGravame = true,
                VeiculoRestricao = true,
                VeiculoSinistro = true,
                Renda = true,
                VeiculoOnline = true,
                Advogado = true,
                Processo = true,
                Tribunal = true
            };

            // A single instance is reused and mutated for every entity and attribute: NomeObjeto
            // per entity, AtributoModelo per read. So AtributoModelo must be set right before each
            // GetValorAtributo call, or the previous attribute's model is used. Values are read
            // unmasked and as strings.
            AtributoHelperGetParametros atributoHelperGetParametros = new()
            {
                AplicarMascara = false,
                RetornarComoString = true
            };

            // Only credentials flagged for the current session are used. Each one drives its own
            // pass over all selected entities.
            foreach (var credencial in App.ConfiguracaoCaseboard.CredenciaisED.Where(cred => cred.SelecionadoSessaoCaseboard))
            {
                // The mapping is found by matching Provedor against the enum name of the
                // credential's service, so ItensPadrao entries must use exactly that text and the
                // system name "Enriquecimento de Dados".
                var itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Sistema == "Enriquecimento de Dados" && ite.Provedor == credencial.Servico.ToString());

                // A service with no mapping entry is skipped entirely, and no entity is queried
                // with that credential.
                if (itemPadrao is null)
                    continue;

                // Entities whose model has no mapped counterpart for this service are skipped
                // below, so a mixed selection is partly queried.
                foreach (var entidadeVisualSelecionada in entidadesVisuaisSelecionadas)
                {
                    // Set per entity, because the shared parameter object carries it into every
                    // value read for this entity.
                    atributoHelperGetParametros.NomeObjeto = entidadeVisualSelecionada.Entidade.EntidadeModelo.Nome;

                    // Matching is by the model's name against NomeNoCaseboard. The mapped entity's
                    // NomeNaInterface is what the switches below test.
                    var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNoCaseboard == entidadeVisualSelecionada.Entidade.EntidadeModelo.Nome);

                    if (entidadePadrao is null)
                        continue;

                    // Reset for each entity. atributoPadrao ends up as the last attribute chosen,
                    // and its interface name later labels the query. atributosPadrao holds the
                    // attributes whose values are sent, and may contain null when a mapping lacks
                    // an attribute.
                    AtributoPadrao atributoPadrao = null;
                    string nomeEntidadeEnriquecimentoDeDados = string.Empty;
                    string tipoPesquisa = string.Empty;
                    List<string> listaValoresPesquisados = new();
                    List<AtributoPadrao> atributosPadrao = new();

                    // Any service or entity kind not handled below leaves
                    // nomeEntidadeEnriquecimentoDeDados empty, and the check after the switch then
                    // skips the query.
                    switch (credencial.Servico)
                    {
                        // Maps Pessoa Física, Pessoa Jurídica, Email, Telefone and Veículo. Only
                        // Pessoa Física has a fallback attribute.
                        case ServicosED.ConsultaEmLote:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    // The CPF is kept only when the entity holds a value for it;
                                    // otherwise the list is emptied and Nome is tried. The other
                                    // services' Pessoa Física blocks below do the same.
                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    // Clearing drops the CPF so the query carries only the
                                    // fallback attribute and is labelled by it.
                                    atributosPadrao.Clear();

                                    // The Nome value is not checked here. It is added even when
                                    // the entity holds no name, and its value is read later as it
                                    // is.
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                // A single attribute with no value check. If the entity has no
                                // CNPJ, its value is still read and sent.
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));
                                    break;
                                case "Email":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmail";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Email");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Email"));
                                    break;
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                // Veículo is queried by its Placa, and it is mapped for this
                                // service only.
                                case "Veículo":
                                    nomeEntidadeEnriquecimentoDeDados = "IVeiculo";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Placa");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Placa"));

                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Maps Pessoa Física with the CPF-to-Nome fallback, Pessoa Jurídica and
                        // Telefone.
                        case ServicosED.ConsultaEmLoteNovo:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    atributosPadrao.Clear();

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                // The CNPJ entry is added before the Any() test, so the test sees
                                // at least that one entry.
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));

                                    if (atributosPadrao.Any())
                                        break;

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                // Telefone is sent by its Número attribute, as in the other
                                // services that map it.
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Only CPF and CNPJ are sent, with no fallback. There is no default
                        // branch, so any other entity kind leaves the name empty and is not
                        // queried.
                        case ServicosED.ConsultaEmLoteCadastral:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));
                                    break;
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));
                                    break;
                            }

                            break;
                        // Unlike the other services, this one checks each candidate's value on the
                        // entity before adding it. If no candidate has a value, the list stays
                        // empty and the entity is skipped.
                        case ServicosED.ConsultaEmLoteObito:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    // The attribute model is resolved through ModeloHelper and set
                                    // before the read, because GetValorAtributo uses whatever
                                    // model the shared parameters hold.
                                    atributoHelperGetParametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                    //Se achou na entidade visual CPF, envia pro abacus
                                    if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros).ToString()))
                                    {
                                        atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));
                                        break;
                                    }

                                    // Reached only when the CPF value is empty. The same
                                    // read-and-test is repeated for Nome, and then atributoPadrao
                                    // labels the query as Nome.
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributoHelperGetParametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                    //Se achou na entidade visual Nome, envia pro abacus
                                    if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros).ToString()))
                                    {
                                        atributosPadrao.Add(atributoPadrao);
                                        break;
                                    }

                                    break;
                                // The CNPJ and Razão Social tests check only for null, not for an
                                // empty string as the Pessoa Física branch does. An empty but
                                // non-null CNPJ is therefore sent.
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributoHelperGetParametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                    //Se achou na entidade visual CNPJ, envia pro abacus
                                    if (AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros) is not null)
                                        atributosPadrao.Add(atributoPadrao);
                                    else
                                    {
                                        // Tried only when the CNPJ read returned null. If this
                                        // read is also null, nothing is added and the entity is
                                        // skipped.
                                        atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social");
                                        atributoHelperGetParametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                        //Se achou na entidade visual Razão Social, envia pro abacus
                                        if (AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros) is not null)
                                            atributosPadrao.Add(atributoPadrao);
                                    }

                                    break;
                            }

                            break;
                        // Maps Pessoa Física with the CPF-to-Nome fallback, Pessoa Jurídica by
                        // CNPJ and Telefone by Número.
                        case ServicosED.ConsultaEmLoteBasico:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    atributosPadrao.Clear();

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));
                                    break;
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Maps Pessoa Física with fallback, Telefone and "E-mail". Entity names
                        // are compared exactly, so this spelling must match NomeNaInterface.
                        case ServicosED.ConsultaEmLoteAvancado:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    atributosPadrao.Clear();

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                // The interface entity name here is "E-mail", and the address is
                                // read from "Endereço de E-mail", whereas other services match an
                                // entity named "Email".
                                case "E-mail":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmail";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Endereço de E-mail");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Endereço de E-mail"));
                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Only CPF or CNPJ is sent, and only after its value is checked on the
                        // entity. There is no fallback, so an entity without the identifier is not
                        // queried.
                        case ServicosED.ConsultaEmLoteProcessos:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    // The value read uses the model resolved just above. The CPF
                                    // is added only when its string is non-empty.
                                    atributoHelperGetParametros.AtributoModelo  = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                    if (!string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros).ToString()))
                                        atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));
                                    break;
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    // The CNPJ is added when its value is not null. There is no
                                    // Razão Social fallback for this service.
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributoHelperGetParametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeVisualSelecionada.Entidade.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

                                    if (AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros) is not null)
                                        atributosPadrao.Add(atributoPadrao);
                                    break;
                            }

                            break;
                        // Besides the person, phone, e-mail and company kinds, this service also
                        // maps Endereço through several attributes.
                        case ServicosED.ConsultaEmLoteVeiculo:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    atributosPadrao.Clear();

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                case "Email":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmail";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    break;
                                // Four attributes are sent, and atributoPadrao stays null here.
                                // That is why the query label later comes from the entity name
                                // rather than from atributoPadrao. For example, values "Rua A",
                                // "10", "Recife" and "PE" are joined into "Rua A,10,Recife,PE". A
                                // missing attribute drops out, and the remaining fields shift
                                // left.
                                case "Endereço":
                                    nomeEntidadeEnriquecimentoDeDados = "IEndereco";
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Logradouro"));
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número"));
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Cidade"));
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "UF"));
                                    break;
                                // Company lookup by CNPJ only, with no value check.
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));
                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Maps Pessoa Física with fallback, Pessoa Jurídica, and Telefone and
                        // Endereço, each through a single attribute.
                        case ServicosED.ConsultaEmLoteLocalizacao:

                            switch (entidadePadrao.NomeNaInterface)
                            {
                                case "Pessoa Física":
                                    nomeEntidadeEnriquecimentoDeDados = "IPessoa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CPF"));

                                    if (TemValorNaEntidade(entidadeVisualSelecionada.Entidade, atributoPadrao, atributoHelperGetParametros))
                                        break;

                                    atributosPadrao.Clear();

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                case "Pessoa Jurídica":
                                    nomeEntidadeEnriquecimentoDeDados = "IEmpresa";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CNPJ"));

                                    if (atributosPadrao.Any())
                                        break;

                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Razão Social"));

                                    if (!atributosPadrao.Any())
                                        break;
                                    break;
                                // Telefone is read from the attribute named "telefonePF" rather
                                // than "Número".
                                case "Telefone":
                                    nomeEntidadeEnriquecimentoDeDados = "ITelefone";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "telefonePF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "telefonePF"));
                                    break;
                                // A single "enderecoPF" attribute is used. The query is still
                                // labelled "Endereço", because the label choice below tests the
                                // entity's interface name.
                                case "Endereço":
                                    nomeEntidadeEnriquecimentoDeDados = "IEndereco";
                                    atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "enderecoPF");
                                    atributosPadrao.Add(entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "enderecoPF"));
                                    break;
                                default:
                                    break;
                            }

                            break;
                        // Unhandled services add nothing, so the guard below skips their entities.
                        default:
                            break;
                    }

                    // Both conditions are needed: a list holding only null or unresolvable entries
                    // still passes Any(). Such entries are filtered in the loop, and an empty
                    // value list then stops the query.
                    if (atributosPadrao.Any() && !string.IsNullOrEmpty(nomeEntidadeEnriquecimentoDeDados))
                    {
                        // Values are collected in the list's order, and that order fixes the order
                        // of the comma-separated query text.
                        foreach (var atributoPadraoX in atributosPadrao)
                        {
                            // FirstOrDefault yields null when the mapping lacks the named
                            // attribute, and such entries are skipped.
                            if (atributoPadraoX is null)
                                continue;

                            // The shared parameters get this attribute's model before the read,
                            // matched by the model attribute's Nome against the mapping's
                            // NomeNoCaseboard.
                            atributoHelperGetParametros.AtributoModelo = entidadeVisualSelecionada.Entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadraoX.NomeNoCaseboard);

                            // Every resolved value is added, including empty ones. So a Nome
                            // fallback with no name still produces a query value.
                            if (atributoHelperGetParametros.AtributoModelo is not null)
                                listaValoresPesquisados.Add(AtributoHelper.GetValorAtributo(entidadeVisualSelecionada.Entidade.GetJAtributos(), atributoHelperGetParametros).ToString());
                        }

                        // Empty when every chosen attribute was null or missing from the entity's
                        // model.
                        if (listaValoresPesquisados.Any())
                        {
                            string atributoEnriquecimento = string.Empty;

                            // Endereço queries are labelled by the literal entity name. Every
                            // other query is labelled by the last attribute assigned to
                            // atributoPadrao. For example, a person without a CPF yields "Nome".
                            if (entidadePadrao.NomeNaInterface == "Endereço")
                                atributoEnriquecimento = "Endereço";
                            else
                                atributoEnriquecimento = atributoPadrao.NomeNaInterface;

                            // Each call sends a single credential, the joined values (such as
                            // "12345678900" for one CPF) and the shared result lists. The last
                            // argument is a new, empty list of strings.
                            PesquisaServico(credencial.Servico, nomeEntidadeEnriquecimentoDeDados, atributoEnriquecimento, string.Join(",", listaValoresPesquisados), selectedItemED, new List<CredencialED>() { credencial }, entidadesResultadoConsulta, ligacoesResultadoConsulta, new List<string>());

                            //Invocando as entidades encontradas
                            if (entidadesResultadoConsulta.Any() || ligacoesResultadoConsulta.Any())
                            {
                                // The board is a WPF object, so insertion is marshalled to the UI
                                // thread. Invoke blocks until it finishes, so the next query
                                // starts only after the board has been updated.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    board.InserirDados(entidadesResultadoConsulta, ligacoesResultadoConsulta, false);
                                });
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared by the fallback branches. It answers whether the entity holds a non-empty value
        /// for the mapped attribute. As a side effect, it leaves that attribute's model (or null)
        /// in the shared parameters.
        /// </summary>
        private static bool TemValorNaEntidade(Entidade entidade, AtributoPadrao atributoPadrao, AtributoHelperGetParametros parametros)
        {
            // A mapping without the attribute counts as no value, which sends the caller to its
            // Nome fallback.
            if (atributoPadrao is null)
                return false;

            // Lookup is by model attribute Nome equal to NomeNoCaseboard, the same rule the
            // value-collecting loop uses.
            parametros.AtributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // The null-conditional ToString lets a null value count as empty. A missing model
            // attribute short-circuits to false before any read.
            return parametros.AtributoModelo is not null && !string.IsNullOrEmpty(AtributoHelper.GetValorAtributo(entidade.GetJAtributos(), parametros)?.ToString());
        }
    }
}
