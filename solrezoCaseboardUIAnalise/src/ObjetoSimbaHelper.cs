/*
 * Turns Simba records (transactions, people, accounts, holdings, addresses and phones) into
 * Caseboard entities and links, and hands the result to an analysis tool window. Each object type
 * is paired with a pattern, looked up by its interface name in the "Simba" default item of
 * App.Modelo, and a model resolved from that pattern's Caseboard name. The builders fill
 * attributes from the record and set a discriminator hash. They collect everything into one pair
 * of lists that is passed down the call chain, always going on with the entity that
 * EntidadeHelper.AdicionarEntidadeNaLista returns. EnviarDadosSelecionadosParaFerramenta is the
 * entry point: it asks about addresses and phones, builds the graph with the holder-aware
 * GetListaTransacoes, and for Conjuntos runs a check-in loop before dropping objects still lacking
 * a database id.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Languages;
using System.Windows;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls;
using MapaSimba = _solrezo.Caseboard.UI.Analise.MapaMain;
using GraficoSimba = _solrezo.Caseboard.UI.Analise.GraficoMain;
using PadroesTemporaisSimba = _solrezo.Caseboard.UI.Analise.PadroesTemporais;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Stateless helper: every property below recomputes its lookup on each access, so nothing here is
/// cached between calls.
/// </summary>
internal static class ObjetoSimbaHelper
{
    #region ItemPadrao
    /// <summary>
    /// Source of every pattern lookup in this class: the first default item whose Provedor is
    /// exactly "Simba", or null when there is none.
    /// </summary>
    public static ItemPadrao ItemPadrao
    {
        get
        {
            // Reads App.Modelo on each call, so later pattern and model lookups reflect the
            // current model.
            return App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Simba");
        }
    }

    /// <summary>
    /// Each Padrao/Modelo pair resolves the pattern by interface name and then the matching model
    /// through that pattern's NomeNoCaseboard.
    /// </summary>
    public static EntidadePadrao PadraoPessoaFisica
    {
        get 
        {
            return GetEntidadePadrao("Pessoa Física"); 
        }
    }

    public static EntidadeModelo ModeloPessoaFisica
    {
        get
        {
            return GetEntidadeModelo(PadraoPessoaFisica);
        }
    }

    public static EntidadePadrao PadraoPessoaJuridica
    {
        get
        {
            return GetEntidadePadrao("Pessoa Jurídica");
        }
    }

    public static EntidadeModelo ModeloPessoaJuridica
    {
        get
        {
            return GetEntidadeModelo(PadraoPessoaJuridica);
        }
    }

    public static EntidadePadrao PadraoContaBancaria
    {
        get
        {
            return GetEntidadePadrao("Conta Bancária");
        }
    }

    public static EntidadeModelo ModeloContaBancaria
    {
        get
        {
            return GetEntidadeModelo(PadraoContaBancaria);
        }
    }

    public static EntidadePadrao PadraoEndereco
    {
        get
        {
            return GetEntidadePadrao("Endereço");
        }
    }

    public static EntidadeModelo ModeloEndereco
    {
        get
        {
            return GetEntidadeModelo(PadraoEndereco);
        }
    }

    public static EntidadePadrao PadraoTelefone
    {
        get
        {
            return GetEntidadePadrao("Telefone");
        }
    }

    public static EntidadeModelo ModeloTelefone
    {
        get
        {
            return GetEntidadeModelo(PadraoTelefone);
        }
    }

    /// <summary>
    /// Matches NomeNaInterface by exact, case-sensitive string comparison and returns the first
    /// hit, or null when no entity pattern has that name.
    /// </summary>
    private static EntidadePadrao GetEntidadePadrao(string nomeInterface)
    {
        return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
    }

    /// <summary>
    /// Resolves the model by the pattern's Caseboard name, so a pattern whose NomeNoCaseboard
    /// differs from the model's name finds a different model or none.
    /// </summary>
    private static EntidadeModelo GetEntidadeModelo(EntidadePadrao entidadePadrao)
    {
        return ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
    }

    #endregion ItemPadrao

    #region LigacaoPadrao

    /// <summary>
    /// Link patterns follow the same two-step lookup as entity patterns, using ItemPadrao.Ligacoes
    /// instead of Entidades.
    /// </summary>
    public static LigacaoPadrao PadraoLigacaoEndereco
    {
        get
        {
            return GetLigacaoPadrao("Endereço Ligação");
        }
    }

    public static LigacaoModelo ModeloLigacaoEndereco
    {
        get
        {
            return GetLigacaoModelo(PadraoLigacaoEndereco);
        }
    }

    public static LigacaoPadrao PadraoTitularDeConta
    {
        get
        {
            return GetLigacaoPadrao("Titular de Conta");
        }
    }

    public static LigacaoModelo ModeloTitularDeConta
    {
        get
        {
            return GetLigacaoModelo(PadraoTitularDeConta);
        }
    }

    public static LigacaoPadrao PadraoTransacaoFinanceira
    {
        get
        {
            return GetLigacaoPadrao("Transação Financeira");
        }
    }

    public static LigacaoModelo ModeloTransacaoFinanceira
    {
        get
        {
            return GetLigacaoModelo(PadraoTransacaoFinanceira);
        }
    }

    public static LigacaoPadrao PadraoUsuarioProprietario
    {
        get
        {
            return GetLigacaoPadrao("Usuário/Proprietário");
        }
    }

    public static LigacaoModelo ModeloUsuarioProprietario
    {
        get
        {
            return GetLigacaoModelo(PadraoUsuarioProprietario);
        }
    }

    /// <summary>
    /// Resolves the link model by the pattern's NomeNoCaseboard through ModeloHelper.GetLigacao.
    /// </summary>
    private static LigacaoModelo GetLigacaoModelo(LigacaoPadrao ligacaoPadrao)
    {
        return ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
    }

    /// <summary>
    /// Exact name match on NomeNaInterface; the first matching link pattern wins, and null is
    /// returned when none matches.
    /// </summary>
    private static LigacaoPadrao GetLigacaoPadrao(string nomeInterface)
    {
        return ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
    }
    #endregion LigacaoPadrao

    /// <summary>
    /// Entry point for sending the selected Simba data to a tool. It checks the license, refuses an
    /// empty transaction set and asks whether holder addresses and phones go along. It then builds
    /// one entity/link graph and either opens the chosen tool window or, for Conjuntos, runs the
    /// check-in loop.
    /// </summary>
    internal static void EnviarDadosSelecionadosParaFerramenta(IEnumerable<TransacaoSimba> transacoesFiltradas, IEnumerable<PessoaSimba> listaPessoas, List<ItemTitularidadeSimba> titularidades, IEnumerable<ContaSimba> contas, Ferramenta ferramenta)
    {
        // The license check comes first, so an unlicensed tool never shows any of the prompts
        // below.
        if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta)) return;

        // Count() enumerates the whole sequence; with zero transactions the user gets a message
        // and nothing is built.
        if (transacoesFiltradas.Count().Equals(0))
        {
            CbMessageBox.Show(Lang.Message("Nenhuma_informacao_de_transacoes_para_enviar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            return;
        }

        // The question is asked even when no holder data exists; the answer only controls whether
        // addresses and phones are added.
        var selectedAdereço = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"), Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
        if (selectedAdereço == MessageBoxResult.Cancel) return;

        // Cancel has already returned, so only Yes includes addresses and phones; any other
        // answer, such as No, sends the data without them.
        bool mostrarEnderecosTelefones = selectedAdereço == MessageBoxResult.Yes;

        // Uses the overload that takes holdings, so both ends of each transaction can pull in
        // their holders; links are never coloured on this path.
        var (entidades, ligacoes) = GetListaTransacoes(transacoesFiltradas, listaPessoas, contas, titularidades, mostrarEnderecosTelefones);

        switch (ferramenta)
        {
            case Ferramenta.AnaliseDeVinculos:
                AnaliseDeVinculos janela1 = new AnaliseDeVinculos(entidades, ligacoes);
                janela1.Show();
                break;

            case Ferramenta.Conjuntos:
                // An IdBanco of 0 marks an object that has no id in the analysis database yet;
                // these are the ones the Conjuntos tool cannot use directly.
                var entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                var ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                var haEntidadesSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                // The loop repeats until nothing lacks an id or the user gives up. If the dialog
                // returns true with neither option checked, it simply opens again.
                while (haEntidadesSemIdBanco)
                {
                    var opcoesOSemIdBancoCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                    // ShowDialog returns a nullable bool, so only an explicit false ends the loop
                    // here; the still-unsaved objects are then dropped below.
                    if (opcoesOSemIdBancoCheckin.ShowDialog() == false)
                    {
                        haEntidadesSemIdBanco = false;
                    }
                    else if (opcoesOSemIdBancoCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                    {
                        // Choosing to ignore leaves entidadesSemIdBanco and ligacoesSemIdBanco as
                        // they are, so exactly those objects are removed after the loop.
                        haEntidadesSemIdBanco = false;
                    }
                    else if (opcoesOSemIdBancoCheckin.rbRealizarCheckin.IsChecked == true)
                    {
                        // Check-in is only attempted for a logged-in user; otherwise the method
                        // returns and no tool receives anything.
                        if (App.VerificaSeUsuarioEstaLogado())
                        {
                            // Only the objects without an id are sent to check-in, tagged as
                            // coming from the Simba tool.
                            Checkin checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.Simba);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();
                            // Copies the database ids from the check-in result back onto the local
                            // links, matched by discriminator hash. A link that no result matches
                            // keeps its own IdBanco.
                            // Entity ids are not copied here, so entities are re-evaluated only by
                            // their own IdBanco.
                            foreach (var ligacao in ligacoes)
                            {
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }

                            // Recomputed after the id copy, so a second pass of the loop offers
                            // only what is still unsaved.
                            entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();
                            haEntidadesSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                        }
                        else
                        {
                            // Returning here leaves both lists untouched and opens nothing.
                            return;
                        }
                    }
                }
                // Removes by reference from the lists built above; objects that did get an id stay
                // in.
                foreach (var entidade in entidadesSemIdBanco) entidades.Remove(entidade);
                foreach (var ligacao in ligacoesSemIdBanco) ligacoes.Remove(ligacao);

                // When every object was removed, the user is told that no set will be created;
                // both branches leave the switch the same way.
                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_dado_inserido_no_banco_de_analise_O_conjunto_nao_sera_criado"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    break;
                }
                break;

            case Ferramenta.Mapa:
                // The map window gets null as its first argument, followed by the built graph.
                MapaSimba janela3 = new MapaSimba(null, entidades, ligacoes);
                janela3.Show();
                break;

            case Ferramenta.Grafico:
                GraficoSimba janela4 = new GraficoSimba(entidades, ligacoes);
                janela4.Show();
                break;

            case Ferramenta.PadroesTemporais:
                PadroesTemporaisSimba janela5 = new PadroesTemporaisSimba(entidades, ligacoes);
                janela5.Show();
                break;
            // Any other tool value does nothing after the graph has been built.
            default:
                break;
        }
    }

    #region RelacoesTitularidades
    /// <summary>
    /// Builds a fresh graph from holding records alone: each record contributes a person,
    /// optionally that person's address and phone, an account and a holder link from person to
    /// account. By default addresses and phones are included.
    /// </summary>
    public static (List<Entidade> entidades, List<Ligacao> ligacoes) GetListaRelacoesTitularidades(IEnumerable<ItemTitularidadeSimba> listaTitularidades, bool adicionarEnderecosETelefones = true)
    {
        List<Entidade> entidades = new List<Entidade>();
        List<Ligacao> ligacoes = new List<Ligacao>();

        // Items are processed in order, so when the helpers deduplicate, the first occurrence
        // determines the instance later items link to.
        foreach (ItemTitularidadeSimba item in listaTitularidades)
        {
            AdicionarRelacaoTitularidadeNaListaDeEntidadesELigacoes(item, entidades, ligacoes, adicionarEnderecosETelefones);
        }

        return (entidades, ligacoes);
    }

    private static void AdicionarRelacaoTitularidadeNaListaDeEntidadesELigacoes(ItemTitularidadeSimba item, List<Entidade> entidades, List<Ligacao> ligacoes, bool mostrarEnderecosTelefones)
    {
        // Only an exact "PF" selects the individual model, matching how CriarEntidade chooses
        // which attributes to fill.
        var entidadeModelo = item.Pessoa.Tipo == "PF" ? ModeloPessoaFisica : ModeloPessoaJuridica;
        // CriarEntidade returns null when no attribute could be filled; the whole item is then
        // skipped, including its account and link.
        Entidade entidadePessoaFisica = CriarEntidade(item.Pessoa, entidadeModelo);
        if (entidadePessoaFisica is null) return;

        // The returned entity is used from here on, so the link below points at whatever instance
        // the list holds.
        entidadePessoaFisica = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadePessoaFisica, Lang.Label("Simba"));

        if (mostrarEnderecosTelefones)
        {
            //adiciona os endereços e telefones
            AdicionarEnderecosETelefonesDaPessoa(entidadePessoaFisica, item.Pessoa, entidades, ligacoes);
        }

        // If the account yields no attributes, the person (and any address or phone) already added
        // stays in the list without a holder link.
        Entidade entidadeContaBancaria = CriarEntidade(item.Conta, ModeloContaBancaria);
        if (entidadeContaBancaria is null) return;

        entidadeContaBancaria = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeContaBancaria, Lang.Label("Simba"));

        // Built directly rather than through CriarLigacao: the person is end A and the account end
        // B, the reverse of the order used in AdicionarInformacoesDoTitularDaConta.
        var ligacao = new Ligacao(ModeloTitularDeConta, entidadePessoaFisica, entidadeContaBancaria, App.UsuarioLogado?.UsuarioID);

        var jAtributos = ligacao.GetJAtributos();
        // Writes the holding text into the link's "Tipo" attribute before the hash is computed, so
        // the hash can include it.
        ObjetoHelper.CriarAtributoLigacao(jAtributos, item.Titularidade, PadraoTitularDeConta, ModeloTitularDeConta, "Tipo");

        var parametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = ModeloTitularDeConta.Nome,
            AtributosDiscriminadores = ModeloTitularDeConta.Atributos.Where(atr => atr.Discriminador).ToList(),
        };
        // The hash is built from the model's discriminator attributes and written into jAtributos;
        // SetJAtributos then stores the updated object on the link.
        AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
        ligacao.SetJAtributos(jAtributos);

        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
    }
    #endregion RelacoesTitularidades

    #region Transacoes
    /// <summary>
    /// Transaction graph without holders. When marcarLigacoes is true, each transaction link takes
    /// the transaction's colour for line and arrows.
    /// </summary>
    internal static (List<Entidade> entidades, List<Ligacao> ligacoes) GetListaTransacoes(IEnumerable<TransacaoSimba> transacoesFiltradas, IEnumerable<PessoaSimba> listaPessoas, IEnumerable<ContaSimba> listaContas, bool marcarLigacoes = false)
    {
        List<Entidade> entidades = new List<Entidade>();
        List<Ligacao> ligacoes = new List<Ligacao>();

        foreach (TransacaoSimba item in transacoesFiltradas)
        {
            CriarLigacaoTransacao(item, listaPessoas, listaContas, entidades, ligacoes, marcarLigacoes);
        }

        return (entidades, ligacoes);
    }

    /// <summary>
    /// Transaction graph with holders of both ends attached; links are never coloured on this path.
    /// </summary>
    internal static (List<Entidade> entidades, List<Ligacao> ligacoes) GetListaTransacoes(IEnumerable<TransacaoSimba> transacoesFiltradas, IEnumerable<PessoaSimba> listaPessoas, IEnumerable<ContaSimba> listaContas, IEnumerable<ItemTitularidadeSimba> titularidades, bool enviarEnderecoTelefone)
    {
        List<Entidade> entidades = new List<Entidade>();
        List<Ligacao> ligacoes = new List<Ligacao>();

        foreach (TransacaoSimba item in transacoesFiltradas)
        {
            CriarLigacaoTransacao(item, listaPessoas, listaContas, entidades, ligacoes, false, titularidades, enviarEnderecoTelefone);
        }

        return (entidades, ligacoes);
    }

    /// <summary>
    /// Adds one transaction to the graph. It finds the transaction's own account, adds it and
    /// optionally its holders, then resolves the other party. That party is an existing account, an
    /// account synthesized from the transaction's counterpart fields, or only a person. Finally it
    /// links the own account to that party.
    /// </summary>
    private static void CriarLigacaoTransacao(TransacaoSimba transacao, IEnumerable<PessoaSimba> listaPessoas, IEnumerable<ContaSimba> listaContas, List<Entidade> entidades, List<Ligacao> ligacoes, bool marcarLigacoes = false, IEnumerable<ItemTitularidadeSimba> titularidades = null, bool enviarEnderecoTelefone = false)
    {
        // The account is matched by Numero alone and the first match wins; a transaction whose
        // account is not in the list adds nothing at all.
        var contaSimba = listaContas.FirstOrDefault(c => c.Numero == transacao.NumeroConta);
        if (contaSimba is null) return;

        var entidadeContaBancaria = CriarEntidade(contaSimba, ModeloContaBancaria);
        entidadeContaBancaria = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeContaBancaria, Lang.Label("Simba"));

        // Holders are attached only on the holder-aware path, that is, when titularidades is not
        // null.
        if (titularidades is not null) AdicionarInformacoesDoTitularDaConta(titularidades, contaSimba, entidadeContaBancaria, enviarEnderecoTelefone, entidades, ligacoes);

        Entidade entidadeOD = null;
        // When the counterpart number matches a listed account, none of the branches below runs
        // and that account becomes the counterpart.
        ContaSimba contaOD = listaContas.FirstOrDefault(c => c.Numero == transacao.NumeroConta_OD);
        if (contaOD == null)
        {
            // All three counterpart fields must be non-null and non-zero to synthesize an account;
            // for example bank 0 with valid account and agency falls through to the person-only
            // branch.
            if (transacao.NumeroConta_OD != 0 && transacao.NumeroAgencia_OD != 0 && transacao.NumeroBanco_OD != 0 &&
                transacao.NumeroConta_OD != null && transacao.NumeroAgencia_OD != null && transacao.NumeroBanco_OD != null)
            {
                // The synthesized account gets number, agency and bank code only; its ID is not
                // set here, which decides later whether holders are attached.
                contaOD = new ContaSimba { Numero = Convert.ToDouble(transacao.NumeroConta_OD), Agencia = Convert.ToInt32(transacao.NumeroAgencia_OD), CodigoBanco = Convert.ToInt32(transacao.NumeroBanco_OD) };
                PessoaSimba pessoaOD = null;
                if (!string.IsNullOrEmpty(transacao.CPF_CNPJ))
                {
                    pessoaOD = listaPessoas.FirstOrDefault(p => p.Documento == Convert.ToDouble(transacao.CPF_CNPJ));
                    if (pessoaOD is null && !string.IsNullOrEmpty(transacao.Nome)) pessoaOD = listaPessoas.FirstOrDefault(p => p.Nome == transacao.Nome);
                }
                // contaOD is turned into an entity again near the end of the method, so it passes
                // through AdicionarEntidadeNaLista twice.
                var entidadeContaOD = CriarEntidade(contaOD, ModeloContaBancaria);
                entidadeContaOD = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeContaOD, Lang.Label("Simba"));
                if (pessoaOD is not null)
                {
                    var entidadePessoaOD = CriarEntidade(pessoaOD, pessoaOD.Tipo == "PF" ? ModeloPessoaFisica : ModeloPessoaJuridica);
                    entidadePessoaOD = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadePessoaOD, Lang.Label("Simba"));

                    // A known counterpart person is linked as holder with the localized
                    // "Desconhecido" as holding type; the account is end A and the person end B.
                    var ligacao = CriarLigacao(entidadeContaOD, entidadePessoaOD, ModeloTitularDeConta, PadraoTitularDeConta, new ItemTitularidadeSimba(pessoaOD, contaOD, Lang.Label("Desconhecido")));
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
                }
                else
                {
                    // With no listed person, one is synthesized from the transaction's name and
                    // document, with document 0 when CPF_CNPJ is empty.
                    var pessoaSimba = new PessoaSimba { Nome = transacao.Nome };
                    pessoaSimba.Documento = string.IsNullOrEmpty(transacao.CPF_CNPJ) ? 0 : Convert.ToDouble(transacao.CPF_CNPJ);
                    // A null TipoPessoa_OD or a value of 1 gives "PF"; any other value, for
                    // example 2, gives "PJ".
                    pessoaSimba.Tipo = transacao.TipoPessoa_OD == null || transacao.TipoPessoa_OD == 1 ? "PF" : "PJ";
                    pessoaOD = pessoaSimba;
                    var entidadePessoaOD = CriarEntidade(pessoaOD, pessoaOD.Tipo == "PF" || string.IsNullOrEmpty(pessoaOD.Tipo) ? ModeloPessoaFisica : ModeloPessoaJuridica);
                    entidadePessoaOD = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadePessoaOD, Lang.Label("Simba"));

                    var ligacao = CriarLigacao(entidadeContaOD, entidadePessoaOD, ModeloTitularDeConta, PadraoTitularDeConta, new ItemTitularidadeSimba(pessoaOD, contaOD, Lang.Label("Desconhecido")));
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
                }
            }
            else
            {
                // With no usable counterpart account, only a person is looked up; unlike the
                // branch above, a name-only lookup is also tried when there is no document.
                PessoaSimba pessoaOD = null;
                if (!string.IsNullOrEmpty(transacao.CPF_CNPJ))
                {
                    pessoaOD = listaPessoas.FirstOrDefault(p => p.Documento == Convert.ToDouble(transacao.CPF_CNPJ));
                    if (pessoaOD is null && !string.IsNullOrEmpty(transacao.Nome)) pessoaOD = listaPessoas.FirstOrDefault(p => p.Nome == transacao.Nome);
                }
                else if (!string.IsNullOrEmpty(transacao.Nome))
                {
                    pessoaOD = listaPessoas.FirstOrDefault(p => p.Nome == transacao.Nome);
                }
                // The person entity is only created here; it is added to the list below, where it
                // stands in for the counterpart account.
                if (pessoaOD is not null) entidadeOD = CriarEntidade(pessoaOD, (pessoaOD.Tipo == "PF" ? ModeloPessoaFisica : ModeloPessoaJuridica));

                // The all-zero account marks "no account"; its Numero of 0 is what lets the person
                // entity stand in below.
                contaOD = new ContaSimba { Numero = 0, Agencia = 0, CodigoBanco = 0 };
            }
        }

        Entidade entidadeContaTransacoes = null;
        bool entidadeTemIdBanco = false;

        // A person stands in only on the person-only path when a person was found; in every other
        // case the counterpart is an account entity built from contaOD.
        if (entidadeOD is not null && contaOD.Numero == 0) entidadeContaTransacoes = entidadeOD;
        else
        {
            entidadeContaTransacoes = CriarEntidade(contaOD, ModeloContaBancaria);
            // Only an account carrying a non-zero ID counts as known, so holders are added for
            // listed counterpart accounts with an ID.
            if (contaOD.ID != 0) entidadeTemIdBanco = true;
        }

        entidadeContaTransacoes = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeContaTransacoes, Lang.Label("Simba"));

        // Holders of the counterpart are attached under the same conditions as for the own
        // account, plus the ID check above.
        if (entidadeTemIdBanco && titularidades is not null) AdicionarInformacoesDoTitularDaConta(titularidades, contaOD, entidadeContaTransacoes, enviarEnderecoTelefone, entidades, ligacoes);

        // The transaction link always runs from the own account (A) to the counterpart (B); its
        // arrow direction comes from OrigemDestino in CriarLigacao.
        var ligacaoContaTransacao = CriarLigacao(entidadeContaBancaria, entidadeContaTransacoes, ModeloTransacaoFinanceira, PadraoTransacaoFinanceira, transacao, marcarLigacoes);
        if (ligacaoContaTransacao is not null) LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacaoContaTransacao);
    }

    /// <summary>
    /// Adds every holder of an account: each holding whose account ID equals this account's ID
    /// becomes a person entity and a holder link from account to person. Addresses and phones are
    /// added when asked. An account ID of 0 matches every holding whose account ID is also 0.
    /// </summary>
    private static void AdicionarInformacoesDoTitularDaConta(IEnumerable<ItemTitularidadeSimba> titularidades, ContaSimba contaSimba, Entidade entidadeConta, bool enviarEnderecoTelefone, List<Entidade> entidades, List<Ligacao> ligacoes)
    {
        var titulares = titularidades.Where(t => t.Conta.ID == contaSimba.ID);
        foreach (var titular in titulares)
        {
            var pessoa = titular.Pessoa;
            var entidadePessoa = CriarEntidade(pessoa, pessoa.Tipo == "PF" ? ModeloPessoaFisica : ModeloPessoaJuridica);
            entidadePessoa = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadePessoa, Lang.Label("Simba"));
            // The holding record itself is passed, so the link's "Tipo" attribute gets that
            // holding's text.
            var ligacao = CriarLigacao(entidadeConta, entidadePessoa, ModeloTitularDeConta, PadraoTitularDeConta, titular);
            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
            if (enviarEnderecoTelefone) AdicionarEnderecosETelefonesDaPessoa(entidadePessoa, pessoa, entidades, ligacoes);
        }
    }
    #endregion Transacoes

    #region CriarEntsELigs
    /// <summary>
    /// Builds one entity of the given model from a Simba record by its runtime type: person,
    /// account, address or phone. It counts the filled attributes, sets the discriminator hash and
    /// returns the entity. With zero filled attributes, a null record or an unknown type, it
    /// returns null.
    /// </summary>
    private static Entidade CriarEntidade(object objeto, EntidadeModelo entidadeModelo)
    {
        // Takes the model's first icon, so the model needs at least one icon.
        Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);

        var jAtributos = entidade.GetJAtributos();
        int atributosPreenchidos = 0;
        if (objeto is PessoaSimba)
        {
            var pessoaSimba = objeto as PessoaSimba;
            // Only an exact "PF" uses individual attributes; any other Tipo fills company
            // attributes. Callers pick the model with the same test, so model and attributes stay
            // aligned.
            if (pessoaSimba.Tipo == "PF") atributosPreenchidos = PreencherAtributosPessoaFisica(jAtributos, pessoaSimba, entidadeModelo, PadraoPessoaFisica);
            else atributosPreenchidos = PreencherAtributosPessoaJuridica(jAtributos, pessoaSimba, entidadeModelo, PadraoPessoaJuridica);
        }
        else if (objeto is ContaSimba)
        {
            var contaSimba = objeto as ContaSimba;
            atributosPreenchidos = PreencherAtributosContaBancaria(jAtributos, contaSimba, entidadeModelo, PadraoContaBancaria);
        }
        else if (objeto is EnderecoSimba)
        {
            var enderecoSimba = objeto as EnderecoSimba;
            atributosPreenchidos = PreencherAtributosEndereco(jAtributos, enderecoSimba, entidadeModelo, PadraoEndereco);
        }
        else if (objeto is TelefoneSimba)
        {
            var telefoneSimba = objeto as TelefoneSimba;
            atributosPreenchidos = PreencherAtributosTelefone(jAtributos, telefoneSimba, entidadeModelo, PadraoTelefone);
        }

        // The filled count gates the result: for example, a person with neither name nor document
        // fills 0 attributes and yields null, which callers treat as "skip".
        if (atributosPreenchidos > 0)
        {
            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade),
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            entidade.SetJAtributos(jAtributos);
            return entidade;
        }

        return null;
    }

    /// <summary>
    /// Always returns a new link, even when objeto is null; only then are no attributes filled, but
    /// the hash is still computed. For transactions it also sets arrow direction and, when
    /// marcarLigacoes is true, colours.
    /// </summary>
    private static Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao = null, object objeto = null, bool marcarLigacoes = false)
    {
        Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);

        var jAtributos = ligacao.GetJAtributos();
        // Attribute filling may already set the hash; the hash below is computed again after it,
        // so the last computation wins.
        if (objeto != null)  CriarAtributosDaLigacao(jAtributos, objeto, ligacaoModelo, ligacaoPadrao);

        var parametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = ligacaoModelo.Nome,
            AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
        ligacao.SetJAtributos(jAtributos);

        if (objeto is TransacaoSimba)
        {
            var transacao = objeto as TransacaoSimba;
            // Compares against the localized "Origem" label: an equal value gives "<-" and
            // anything else, including null, gives "->".
            ligacao.Direcao = transacao.OrigemDestino == Lang.Label("Origem") ? "<-" : "->";
            if (marcarLigacoes)
            {
                // Line, arrow outline and arrow fill all take the transaction's colour, so a
                // coloured link is uniform.
                ligacao.Cor = transacao.Cor;
                ligacao.CorContornoSetas = transacao.Cor;
                ligacao.CorPreenchimentoSetas = transacao.Cor;
            }
        }

        return ligacao;
    }

    /// <summary>
    /// Fills link attributes by the record's runtime type: a transaction, a Titularidade or an
    /// ItemTitularidadeSimba. Other types fill nothing and set no hash.
    /// </summary>
    private static void CriarAtributosDaLigacao(JObject jAtributos, object objeto, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao)
    {
        int atributosPreenchidos = 0;
        if (objeto is TransacaoSimba)
        {
            var transacaoSimba = objeto as TransacaoSimba;
            atributosPreenchidos = PreencherAtributosTransacaoFinanceira(jAtributos, transacaoSimba, ligacaoModelo, ligacaoPadrao);
        }
        else if (objeto is Titularidade)
        {
            var titularidade = objeto as Titularidade;
            atributosPreenchidos = PreencherAtributosTitularidade(jAtributos, titularidade, ligacaoModelo, ligacaoPadrao);
        }
        else if (objeto is ItemTitularidadeSimba)
        {
            var titularidade = objeto as ItemTitularidadeSimba;
            // The variable's static type selects the ItemTitularidadeSimba overload of
            // PreencherAtributosTitularidade.
            atributosPreenchidos = PreencherAtributosTitularidade(jAtributos, titularidade, ligacaoModelo, ligacaoPadrao);
        }

        // The hash is set only when at least one attribute was written; CriarLigacao computes it
        // again regardless.
        if (atributosPreenchidos > 0)
        {
            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoModelo),
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
        }
    }
    #endregion CriarEntsELigs

    #region Atributos
    /// <summary>
    /// CriarAtributoLigacao returns a bool, turned into 1 or 0 here, so a holding link reports at
    /// most one filled attribute.
    /// </summary>
    private static int PreencherAtributosTitularidade(JObject jAtributos, Titularidade titularidade, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, titularidade.TipoTitularidade, ligacaoPadrao, ligacaoModelo, "Tipo") ? 1 : 0;

        return atributosPreenchidos;
    }

    /// <summary>
    /// Same as the overload above, reading the text from the holding record's Titularidade property
    /// instead of TipoTitularidade.
    /// </summary>
    private static int PreencherAtributosTitularidade(JObject jAtributos, ItemTitularidadeSimba titularidade, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, titularidade.Titularidade, ligacaoPadrao, ligacaoModelo, "Tipo") ? 1 : 0;

        return atributosPreenchidos;
    }

    /// <summary>
    /// Writes up to six transaction attributes; the last argument names the target attribute, and
    /// each successful write adds 1 to the count.
    /// </summary>
    private static int PreencherAtributosTransacaoFinanceira(JObject jAtributos, TransacaoSimba transacaoSimba, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.NumeroDocumento, ligacaoPadrao, ligacaoModelo, "Número do Documento") ? 1 : 0;
        // Valor is turned into text with ToString(), so the stored text follows that type's
        // default formatting.
        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.Valor.ToString(), ligacaoPadrao, ligacaoModelo, "Valor da Transação") ? 1 : 0;
        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.DataHoraFormatada, ligacaoPadrao, ligacaoModelo, "Data da Transação") ? 1 : 0;
        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.Natureza, ligacaoPadrao, ligacaoModelo, "Natureza") ? 1 : 0;
        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.Tipo, ligacaoPadrao, ligacaoModelo, "Tipo de Lançamento") ? 1 : 0;
        atributosPreenchidos += ObjetoHelper.CriarAtributoLigacao(jAtributos, transacaoSimba.Descricao, ligacaoPadrao, ligacaoModelo, "Descrição") ? 1 : 0;

        return atributosPreenchidos;
    }

    /// <summary>
    /// Entity attribute helpers return an int that is added directly, unlike link attributes, which
    /// are counted from a bool.
    /// </summary>
    private static int PreencherAtributosContaBancaria(JObject jAtributos, ContaSimba contaSimba , EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.Tipo, entidadePadrao, entidadeModelo, "Tipo de Conta");

        // Numeric fields are turned into text, so a value of 0 still yields the text "0".
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.Numero.ToString(), entidadePadrao, entidadeModelo, "Número da Conta");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.CodigoBanco.ToString(), entidadePadrao, entidadeModelo, "Código do Banco");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.NomeBanco, entidadePadrao, entidadeModelo, "Nome do Banco");

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.Agencia.ToString(), entidadePadrao, entidadeModelo, "Código da Agência");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, contaSimba.NomeAgencia, entidadePadrao, entidadeModelo, "Nome da Agência");

        return atributosPreenchidos;
    }

    /// <summary>
    /// Five address fields are tried; the result counts what CriarAtributoEntidade reports as
    /// written.
    /// </summary>
    private static int PreencherAtributosEndereco(JObject jAtributos, EnderecoSimba enderecoSimba, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, enderecoSimba.Logradouro, entidadePadrao, entidadeModelo, "Logradouro");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, enderecoSimba.Cidade, entidadePadrao, entidadeModelo, "Cidade");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, enderecoSimba.UF, entidadePadrao, entidadeModelo, "UF");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, enderecoSimba.CEP, entidadePadrao, entidadeModelo, "CEP");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, enderecoSimba.Pais, entidadePadrao, entidadeModelo, "País");

        return atributosPreenchidos;
    }

    /// <summary>
    /// A phone has a single attribute, so its count decides alone whether CriarEntidade returns an
    /// entity.
    /// </summary>
    private static int PreencherAtributosTelefone(JObject jAtributos, TelefoneSimba telefoneSimba, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, telefoneSimba.Numero, entidadePadrao, entidadeModelo, "Número");

        return atributosPreenchidos;
    }

    /// <summary>
    /// A company's name goes to "Razão Social" and its document to "CNPJ".
    /// </summary>
    private static int PreencherAtributosPessoaJuridica(JObject jAtributos, PessoaSimba pessoaSimba, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, pessoaSimba.Nome, entidadePadrao, entidadeModelo, "Razão Social");
        // Documento is a double, so its ToString() text is what gets stored.
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, pessoaSimba.Documento.ToString(), entidadePadrao, entidadeModelo, "CNPJ");

        return atributosPreenchidos;
    }

    /// <summary>
    /// An individual's name goes to "Nome" and its document to "CPF".
    /// </summary>
    private static int PreencherAtributosPessoaFisica(JObject jAtributos, PessoaSimba pessoaSimba, EntidadeModelo entidadeModelo, EntidadePadrao padraoPessoaFisica)
    {
        int atributosPreenchidos = 0;

        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, pessoaSimba.Nome, padraoPessoaFisica, entidadeModelo, "Nome");
        atributosPreenchidos += ObjetoHelper.CriarAtributoEntidade(jAtributos, pessoaSimba.Documento.ToString(), padraoPessoaFisica, entidadeModelo, "CPF");

        return atributosPreenchidos;
    }
    #endregion Atributos

    #region EnderecosTelefones

    /// <summary>
    /// Adds one person's address and phone, each linked to the person. The address is handled
    /// first, and the method returns when it yields no entity, so the phone is considered only
    /// after a usable address.
    /// </summary>
    private static void AdicionarEnderecosETelefonesDaPessoa(Entidade entidadePessoa, PessoaSimba pessoa, List<Entidade> entidades, List<Ligacao> ligacoes)
    {
        var entidadeEndereco = CriarEntidade(pessoa.Endereco, ModeloEndereco);
        if (entidadeEndereco is null) return;

        entidadeEndereco = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeEndereco, Lang.Label("Simba"));

        // The address link carries no record, so it gets no attributes beyond its hash; the person
        // is end A.
        var ligacaoPessoaEndereco = CriarLigacao(entidadePessoa, entidadeEndereco, ModeloLigacaoEndereco);
        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacaoPessoaEndereco);

        var entidadeTelefone = CriarEntidade(pessoa.Telefone, ModeloTelefone);
        // A phone that fills no attribute is skipped, leaving the address and its link already
        // added.
        if (entidadeTelefone is null) return;

        entidadeTelefone = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeTelefone, Lang.Label("Simba"));

        // The phone is linked with the Usuário/Proprietário model, with the person as end A and
        // the phone as end B.
        var ligacaoPessoaTelefone = CriarLigacao(entidadePessoa, entidadeTelefone, ModeloUsuarioProprietario);
        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacaoPessoaTelefone);
    } 
    #endregion EnderecosTelefones
}
