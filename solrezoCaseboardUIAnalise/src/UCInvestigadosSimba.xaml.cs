/*
 * Shows loaded banks, people and accounts in two grids, summary cards, bar charts and a board.
 * CarregarListaDeInvestigadosPorBanco counts people and investigated people per bank and account
 * types per person, then fills all views. Selecting banks narrows the people grid and charts to
 * those banks. Selecting people rebuilds Titularidades and pushes entities and links to ucBoard.
 * Context menus and EnviarDadosParaFerramentas turn person–account holdings into entities and
 * links and open a tool window; Conjuntos first offers a check-in for objects whose IdBanco is 0.
 * The load must run first, because the cached List* properties stay null until then.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCInvestigadosSimba
    {
        #region DEPENDENCY PROPERTIES

        /// <summary>
        /// Each instance sets its own collection in the constructor. The grids bind
        /// to it, and it is filled in place with Clear and Add instead of being replaced.
        /// </summary>
        private static readonly DependencyProperty BancosProperty =
            DependencyProperty.Register("Bancos",
                typeof(ObservableCollection<BancoSimba>),
                typeof(UCInvestigadosSimba),
                new PropertyMetadata(new ObservableCollection<BancoSimba>()));

        /// <summary>
        /// Rows of the people grid. The load and the bank filter clear it and refill it in place,
        /// so after a filter it holds only the people of the selected banks, not every loaded
        /// person.
        /// </summary>
        private static readonly DependencyProperty PessoasProperty =
            DependencyProperty.Register("Pessoas",
                typeof(ObservableCollection<PessoaSimba>),
                typeof(UCInvestigadosSimba),
                new PropertyMetadata(new ObservableCollection<PessoaSimba>()));

        /// <summary>
        /// One item per person–account pair for the people currently selected in
        /// dtResumoContasInvestigados. It is rebuilt only when that selection is non-empty, and it
        /// is what the board receives.
        /// </summary>
        private static readonly DependencyProperty TitularidadesProperty =
            DependencyProperty.Register("Titularidades",
                typeof(ObservableCollection<ItemTitularidadeSimba>),
                typeof(UCInvestigadosSimba),
                new PropertyMetadata(new ObservableCollection<ItemTitularidadeSimba>()));

        /// <summary>
        /// No metadata is given, so the value starts as default(bool), false, until the end of the
        /// first load sets it to true. AtualizarInformacoesDosInvestigados passes it to the
        /// relation builder as the same flag that the send methods take from the user's answer.
        /// </summary>
        private static readonly DependencyProperty MostrarEnderecoETelefoneProperty =
            DependencyProperty.Register("MostrarEnderecoETelefone", typeof(bool), typeof(UCInvestigadosSimba));

        #endregion

        #region PROPRIEDADES

        public bool MostrarEnderecoETelefone
        {
            get { return (bool)GetValue(MostrarEnderecoETelefoneProperty); }
            set { SetValue(MostrarEnderecoETelefoneProperty, value); }
        }

        public ObservableCollection<BancoSimba> Bancos
        {
            get { return (ObservableCollection<BancoSimba>)GetValue(BancosProperty); }
            set { SetValue(BancosProperty, value); }
        }

        public ObservableCollection<PessoaSimba> Pessoas
        {
            get { return (ObservableCollection<PessoaSimba>)GetValue(PessoasProperty); }
            set { SetValue(PessoasProperty, value); }
        }

        public ObservableCollection<ItemTitularidadeSimba> Titularidades
        {
            get { return (ObservableCollection<ItemTitularidadeSimba>)GetValue(TitularidadesProperty); }
            set { SetValue(TitularidadesProperty, value); }
        }

        /// <summary>
        /// Cached copies of the last load's lists, used by the selection and send handlers. They
        /// stay null until CarregarListaDeInvestigadosPorBanco runs, so an earlier call throws
        /// inside the handlers' try blocks and shows up as an error box.
        /// </summary>
        private IEnumerable<PessoaSimba> ListaPessoas { get; set; }
        private IEnumerable<BancoSimba> ListaBancos { get; set; }
        private IEnumerable<ContaSimba> ListaContas { get; set; }
        private IEnumerable<Titularidade> ListaTitularidades { get; set; }

        #endregion

        /// <summary>
        /// The collections are assigned before InitializeComponent, so the bindings created by the
        /// XAML resolve to this instance's collections from the start.
        /// </summary>
        public UCInvestigadosSimba()
        {
            Bancos = new ObservableCollection<BancoSimba>();
            Pessoas = new ObservableCollection<PessoaSimba>();
            Titularidades = new ObservableCollection<ItemTitularidadeSimba>();
            InitializeComponent();
        }

        /// <summary>
        /// Mutates the passed objects: it writes TotalPessoas and PessoasInvestigadas on each bank
        /// and ResumoContas on each person, then adds them to the bound collections. Example: a
        /// bank with IdsAtendimentos {1,2} and people with AtendimentoID 1 (investigated), 2 (not)
        /// and 3 (investigated) gets TotalPessoas = 2 and PessoasInvestigadas = 1.
        /// </summary>
        public void CarregarListaDeInvestigadosPorBanco(
            List<BancoSimba> listaBancos,
            List<PessoaSimba> listaPessoas,
            List<ContaSimba> listaContas,
            List<Titularidade> listaTitularidades)
        {
            Bancos.Clear();
            Pessoas.Clear();

            // The lists of each call are cached, so selections are filtered against the same data
            // set that the counts and summaries below are built from.
            ListaBancos = listaBancos;
            ListaPessoas = listaPessoas;
            ListaContas = listaContas;
            ListaTitularidades = listaTitularidades;

            foreach (var banco in listaBancos)
            {
                // A person belongs to a bank when the bank's IdsAtendimentos contains the person's
                // AtendimentoID. Each count scans the whole people list for every bank.
                banco.TotalPessoas = listaPessoas.Count(p => banco.IdsAtendimentos.Contains(p.AtendimentoID));
                banco.PessoasInvestigadas = listaPessoas.Count(p => banco.IdsAtendimentos.Contains(p.AtendimentoID) && p.Investigado);
                Bancos.Add(banco);
            }

            foreach (var pessoa in listaPessoas)
            {
                // Links a person to accounts through Titularidade, where PessoaID holds the
                // person's Documento. The query is lazy, so it is evaluated again for each of the
                // four counts below.
                IEnumerable<ContaSimba> contasPessoa = ListaContas.Where(c => listaTitularidades.Where(t => t.PessoaID == pessoa.Documento).Select(x => x.ContaID).Contains(c.ID));
                // Types are matched by exact string. Example: holdings on accounts typed "CONTA
                // CORRENTE" and "POUPANÇA" give Corrente 1 and Poupanca 1. A type outside the four
                // strings, or differing in case or accent, is counted in none of them.
                pessoa.ResumoContas = new ResumoContas
                {
                    Corrente = contasPessoa.Count(c => c.Tipo == "CONTA CORRENTE"),
                    Poupanca = contasPessoa.Count(c => c.Tipo == "POUPANÇA"),
                    Investimento = contasPessoa.Count(c => c.Tipo == "INVESTIMENTO"),
                    Outros = contasPessoa.Count(c => c.Tipo == "OUTROS")
                };
                Pessoas.Add(pessoa);
            }
            // On a fresh load the cards cover every bank and every person.
            // FiltrarDadosInvestigadosPorBanco later recomputes them for the selected banks only.
            CarregarCards(Bancos, listaPessoas);

            MontarGraficoInvestigadosPorBanco(Bancos);
            MontarGraficoContasPorInvestigado(listaPessoas);

            MostrarEnderecoETelefone = true;
        }

        /// <summary>
        /// The Y paths are nested property paths such as ResumoContas.Corrente, built with nameof
        /// so that a rename fails at compile time instead of silently breaking the binding. Each
        /// person's ResumoContas must be set first, which the load does.
        /// </summary>
        private void MontarGraficoContasPorInvestigado(IEnumerable<PessoaSimba> pessoasBancos)
        {
            chtCorrente.ItemsSource = pessoasBancos.OrderByDescending(p => p.ResumoContas.Corrente);
            chtCorrente.XBindingPath = nameof(PessoaSimba.DocumentoFormatado);
            chtCorrente.YBindingPath = $"{nameof(PessoaSimba.ResumoContas)}.{nameof(ResumoContas.Corrente)}";

            chtPoupanca.ItemsSource = pessoasBancos.OrderByDescending(p => p.ResumoContas.Corrente);
            chtPoupanca.XBindingPath = nameof(PessoaSimba.DocumentoFormatado);
            chtPoupanca.YBindingPath = $"{nameof(PessoaSimba.ResumoContas)}.{nameof(ResumoContas.Poupanca)}";

            chtInvestimento.ItemsSource = pessoasBancos.OrderByDescending(p => p.ResumoContas.Corrente);
            chtInvestimento.XBindingPath = nameof(PessoaSimba.DocumentoFormatado);
            chtInvestimento.YBindingPath = $"{nameof(PessoaSimba.ResumoContas)}.{nameof(ResumoContas.Investimento)}";

            chtOutros.ItemsSource = pessoasBancos.OrderByDescending(p => p.ResumoContas.Corrente);
            chtOutros.XBindingPath = nameof(PessoaSimba.DocumentoFormatado);
            chtOutros.YBindingPath = $"{nameof(PessoaSimba.ResumoContas)}.{nameof(ResumoContas.Outros)}";
        }

        /// <summary>
        /// Both charts use the same ordering by TotalPessoas, so banks appear in the same order on
        /// each. The second chart only switches the Y value to PessoasInvestigadas.
        /// </summary>
        private void MontarGraficoInvestigadosPorBanco(IEnumerable<BancoSimba> listaBancos)
        {
            chtEnvolvidos.ItemsSource = listaBancos.OrderByDescending(b => b.TotalPessoas);
            chtEnvolvidos.XBindingPath = nameof(BancoSimba.Nome);
            chtEnvolvidos.YBindingPath = $"{nameof(BancoSimba.TotalPessoas)}";

            chtInvestigados.ItemsSource = listaBancos.OrderByDescending(b => b.TotalPessoas);
            chtInvestigados.XBindingPath = nameof(BancoSimba.Nome);
            chtInvestigados.YBindingPath = $"{nameof(BancoSimba.PessoasInvestigadas)}";
        }

        /// <summary>
        /// With no people selected, it only resets the account charts to the current Pessoas rows
        /// and returns, so Titularidades and the board keep their previous contents. Otherwise it
        /// rebuilds Titularidades from the cached lists, redraws the charts for the selection and
        /// refreshes the board.
        /// </summary>
        private void AtualizarInformacoesDosInvestigados(SfDataGrid dataGrid)
        {
            IEnumerable<PessoaSimba> pessoasBancos = dataGrid.SelectedItems.Cast<PessoaSimba>();
            if (pessoasBancos.Count() == 0)
            {
                MontarGraficoContasPorInvestigado(Pessoas);
                return;
            }

            Titularidades.Clear();
            foreach (var pessoa in pessoasBancos)
            {
                // For each account the person holds, FirstOrDefault takes the first matching
                // holding. Example: two holdings of the same person on account 7 with different
                // TipoTitularidade yield a single item with the first one's type.
                var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        Titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                    }
                }
            }

            MontarGraficoContasPorInvestigado(pessoasBancos);

            // Here the address-and-phone flag comes from the MostrarEnderecoETelefone property,
            // whereas the send methods ask the user each time.
            var (listaEntidades, listaLigacoes) = ObjetoSimbaHelper.GetListaRelacoesTitularidades(Titularidades, MostrarEnderecoETelefone);
            ucBoard.AtualizarDadosNoBoard(listaEntidades, listaLigacoes);
        }

        /// <summary>
        /// Reads the selection from dtResumoInvestigados directly. Example: banks with
        /// IdsAtendimentos {1,2} and {3} selected keep the people whose AtendimentoID is 1, 2 or 3,
        /// taken from the full cached ListaPessoas. An empty selection keeps nobody, so the grid
        /// and charts empty and every card shows the localized "Nenhum".
        /// </summary>
        private void FiltrarDadosInvestigadosPorBanco(SfDataGrid sfDataGrid)
        {
            IEnumerable<BancoSimba> bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
            IEnumerable<PessoaSimba> pessoasBancos = ListaPessoas.Where(p => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Contains(p.AtendimentoID));

            // The grid rows are rebuilt first, before the selection and charts, and they come from
            // the cached ListaPessoas, not the earlier Pessoas rows.
            CarregarDataGridFiltradaContasPorInvestigado(pessoasBancos);

            // Clearing the single selection and then assigning SelectedItems leaves every filtered
            // person selected in the people grid.
            dtResumoContasInvestigados.SelectedItem = null;
            dtResumoContasInvestigados.SelectedItems = new ObservableCollection<object>(pessoasBancos);
            // The cards, unlike after the load, now cover only the selected banks and their
            // people.
            CarregarCards(bancosSelecionados, pessoasBancos);

            MontarGraficoInvestigadosPorBanco(bancosSelecionados);
            MontarGraficoContasPorInvestigado(pessoasBancos);
        }

        /// <summary>
        /// Fills the existing bound collection in place rather than assigning a new one, so the
        /// grid keeps the same ItemsSource.
        /// </summary>
        private void CarregarDataGridFiltradaContasPorInvestigado(IEnumerable<PessoaSimba> pessoasBancos)
        {
            Pessoas.Clear();
            foreach (var pessoa in pessoasBancos)
            {
                Pessoas.Add(pessoa);
            }
        }

        /// <summary>
        /// Each card takes the top item of a descending sort, and OrderByDescending is stable, so
        /// ties go to the first item in input order. The bank card uses PessoasInvestigadas. The
        /// person cards consider only investigated people: one ranks by IdsAtendimentos.Count, the
        /// other by ResumoContas.GetTotalContas().
        /// </summary>
        private void CarregarCards(IEnumerable<BancoSimba> bancosSelecionados, IEnumerable<PessoaSimba> pessoasBancos)
        {
            // The ?? only replaces a missing bank, so a bank with an empty Nome shows an empty
            // card. The person names below fall back on both null and empty.
            var nomeBancoMaisInvestigado = bancosSelecionados.OrderByDescending(b => b.PessoasInvestigadas).FirstOrDefault()?.Nome ?? Lang.Label("Nenhum");
            var nomeInvestigadoMaisRelevante = pessoasBancos
                                                    .Where(p => p.Investigado)
                                                    .OrderByDescending(p => p.IdsAtendimentos.Count)
                                                    .FirstOrDefault()
                                                    ?.Nome;

            var nomeInvestigadoComMaisContas = pessoasBancos
                                                    .Where(p => p.Investigado)
                                                    .OrderByDescending(p => p.ResumoContas.GetTotalContas())
                                                    .FirstOrDefault()
                                                    ?.Nome;

            nomeInvestigadoMaisRelevante = string.IsNullOrEmpty(nomeInvestigadoMaisRelevante) ? Lang.Label("Nenhum") : nomeInvestigadoMaisRelevante;
            nomeInvestigadoComMaisContas = string.IsNullOrEmpty(nomeInvestigadoComMaisContas) ? Lang.Label("Nenhum") : nomeInvestigadoComMaisContas;

            ucCardBancosComMaisInvestigados.Valor = nomeBancoMaisInvestigado;
            ucCardInvestigadoMaisRelevante.Valor = nomeInvestigadoMaisRelevante;
            ucCardPessoaMaisRelevante.Valor = nomeInvestigadoComMaisContas;
        }

        /// <summary>
        /// Runs the license check, then asks about address and phone. Cancel stops here, Yes
        /// includes them, and any other answer sends without them. Cases of Ferramenta not listed
        /// in the switch do nothing.
        /// </summary>
        private void EnviarDadosSelecionadosParaFerramenta(List<ItemTitularidadeSimba> titularidades, Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            MessageBoxResult resposta = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                                                           Lang.Label("Simba"),
                                                           MessageBoxBotao.ConfirmacaoCancelar,
                                                           MessageBoxImagem.Pergunta);

            if (resposta == MessageBoxResult.Cancel)
            {
                return;
            }

            bool mostrarEnderecoETelefone = resposta == MessageBoxResult.Yes;

            var (listaEntidades, listaLigacoes) = ObjetoSimbaHelper.GetListaRelacoesTitularidades(titularidades, mostrarEnderecoETelefone);
            var listaEntidadesIsoladas = listaEntidades;
            var listaLigacoesIsoladas = listaLigacoes;

            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    new AnaliseDeVinculos(listaEntidades, listaLigacoes).Show();

                    break;

                case Ferramenta.Conjuntos:
                    // Conjuntos receives only objects whose IdBanco is nonzero. The objects with
                    // IdBanco 0 are collected first so the user can decide about them.
                    var listaEntidadesSemIdBanco = listaEntidadesIsoladas.Where(ent => ent.IdBanco == 0).ToList();
                    var listaLigacoesSemIdBanco = listaLigacoesIsoladas.Where(lig => lig.IdBanco == 0).ToList();

                    var existeObjetosSemIdBanco = listaEntidadesSemIdBanco.Any() || listaLigacoesSemIdBanco.Any();

                    // The loop ends when the dialog returns false or the ignore option is checked.
                    // The check-in option runs Checkin and ends the loop only once no object has
                    // IdBanco 0. If the dialog closes with neither option checked, it is shown
                    // again. If the user is not logged in, the whole method returns without
                    // opening any window.
                    while (existeObjetosSemIdBanco)
                    {
                        var winOpcoesDeCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                        var resultOpcoesDeCheckin = winOpcoesDeCheckin.ShowDialog();

                        if (resultOpcoesDeCheckin == false)
                        {
                            existeObjetosSemIdBanco = false;
                            continue;
                        }

                        if (winOpcoesDeCheckin.rbIgnorarObjetosSemIdBanco.IsChecked.GetValueOrDefault())
                        {
                            existeObjetosSemIdBanco = false;
                            continue;
                        }

                        if (winOpcoesDeCheckin.rbRealizarCheckin.IsChecked.GetValueOrDefault())
                        {
                            if (!App.VerificaSeUsuarioEstaLogado()) return;
                            var checkin = new Checkin(listaEntidadesSemIdBanco, listaLigacoesSemIdBanco, Ferramenta.AnaliseDeVinculos, null, false);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();

                            // Only links are updated here. Each link takes the IdBanco of the
                            // check-in result with the same HashDiscriminadores, and a link with
                            // no match keeps its current value. The leftovers are then recomputed
                            // from the same lists.
                            foreach (Ligacao ligacao in listaLigacoesIsoladas)
                            {
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }

                            listaEntidadesSemIdBanco = listaEntidadesIsoladas.Where(ent => ent.IdBanco == 0).ToList();
                            listaLigacoesSemIdBanco = listaLigacoesIsoladas.Where(lig => lig.IdBanco == 0).ToList();
                            existeObjetosSemIdBanco = listaEntidadesSemIdBanco.Any() || listaLigacoesSemIdBanco.Any();
                        }
                    }

                    // However the loop ended, any object still in the leftover lists, meaning
                    // those with IdBanco 0, is removed before the Conjuntos window sees the data.
                    foreach (var entidadeSemIdBanco in listaEntidadesSemIdBanco)
                    {
                        listaEntidades.Remove(entidadeSemIdBanco);
                    }

                    foreach (var ligacaoSemIdBanco in listaLigacoesSemIdBanco)
                    {
                        listaLigacoes.Remove(ligacaoSemIdBanco);
                    }

                    // If removing those objects emptied both lists, it warns that no set will be
                    // created and opens no window.
                    if (!listaEntidades.Any() && !listaLigacoes.Any())
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_dado_inserido_no_banco_de_analise_O_conjunto_nao_sera_criado"),
                                          Lang.Label("Simba"),
                                          MessageBoxBotao.OK,
                                          MessageBoxImagem.Sorry);
                        break;
                    }

                    Window wdAdicionarDadosNoConjunto = new AdicionarDadosNoConjunto(listaEntidades, listaLigacoes);
                    wdAdicionarDadosNoConjunto.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    wdAdicionarDadosNoConjunto.ShowDialog();
                    break;

                case Ferramenta.Mapa:
                    // The map window receives null and an empty string in its first and last
                    // arguments.
                    new MapaMain(null, listaEntidades, listaLigacoes, "").Show();
                    break;

                case Ferramenta.Grafico:
                    new GraficoMain(listaEntidades, listaLigacoes).Show();
                    break;

                case Ferramenta.PadroesTemporais:
                    new PadroesTemporais(listaEntidades, listaLigacoes).Show();
                    break;
            }
        }

        /// <summary>
        /// Same prompt-and-dispatch flow as EnviarDadosSelecionadosParaFerramenta, but the holdings
        /// come from every cached person, with no grid selection and no bank restriction. It reads
        /// the cached lists, so the load must have run first.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            MessageBoxResult resposta = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                                                          Lang.Label("Simba"),
                                                          MessageBoxBotao.ConfirmacaoCancelar,
                                                          MessageBoxImagem.Pergunta);

            if (resposta == MessageBoxResult.Cancel)
            {
                return;
            }

            bool mostrarEnderecoETelefone = resposta == MessageBoxResult.Yes;

            // Builds one item per person–account holding across the whole load, with the same
            // first-holding rule as AtualizarInformacoesDosInvestigados.
            List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
            foreach (PessoaSimba pessoa in ListaPessoas)
            {
                var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                    }
                }
            }
            var (listaEntidades, listaLigacoes) = ObjetoSimbaHelper.GetListaRelacoesTitularidades(titularidades, mostrarEnderecoETelefone);
            var listaEntidadesIsoladas = listaEntidades;
            var listaLigacoesIsoladas = listaLigacoes;

            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    new AnaliseDeVinculos(listaEntidades, listaLigacoes).Show();
                    break;

                case Ferramenta.Conjuntos:
                    var listaEntidadesSemIdBanco = listaEntidadesIsoladas.Where(ent => ent.IdBanco == 0).ToList();
                    var listaLigacoesSemIdBanco = listaLigacoesIsoladas.Where(lig => lig.IdBanco == 0).ToList();

                    var existeObjetosSemIdBanco = listaEntidadesSemIdBanco.Any() || listaLigacoesSemIdBanco.Any();

                    while (existeObjetosSemIdBanco)
                    {
                        var winOpcoesDeCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                        var resultOpcoesDeCheckin = winOpcoesDeCheckin.ShowDialog();

                        if (resultOpcoesDeCheckin == false)
                        {
                            existeObjetosSemIdBanco = false;
                            continue;
                        }

                        if (winOpcoesDeCheckin.rbIgnorarObjetosSemIdBanco.IsChecked.GetValueOrDefault())
                        {
                            existeObjetosSemIdBanco = false;
                            continue;
                        }

                        if (winOpcoesDeCheckin.rbRealizarCheckin.IsChecked.GetValueOrDefault())
                        {
                            if (!App.VerificaSeUsuarioEstaLogado()) return;
                            var checkin = new Checkin(listaEntidadesSemIdBanco, listaLigacoesSemIdBanco, Ferramenta.AnaliseDeVinculos, null, false);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();

                            foreach (Ligacao ligacao in listaLigacoesIsoladas)
                            {
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }

                            listaEntidadesSemIdBanco = listaEntidadesIsoladas.Where(ent => ent.IdBanco == 0).ToList();
                            listaLigacoesSemIdBanco = listaLigacoesIsoladas.Where(lig => lig.IdBanco == 0).ToList();
                            existeObjetosSemIdBanco = listaEntidadesSemIdBanco.Any() || listaLigacoesSemIdBanco.Any();
                        }
                    }

                    foreach (var entidadeSemIdBanco in listaEntidadesSemIdBanco)
                    {
                        listaEntidades.Remove(entidadeSemIdBanco);
                    }

                    foreach (var ligacaoSemIdBanco in listaLigacoesSemIdBanco)
                    {
                        listaLigacoes.Remove(ligacaoSemIdBanco);
                    }

                    // After the leftovers are removed, this opens the Conjuntos window with
                    // whatever remains.
                    Window wdAdicionarDadosNoConjunto = new AdicionarDadosNoConjunto(listaEntidades, listaLigacoes);
                    wdAdicionarDadosNoConjunto.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    wdAdicionarDadosNoConjunto.ShowDialog();
                    break;

                case Ferramenta.Mapa:
                    new MapaMain(null, listaEntidades, listaLigacoes, "").Show();
                    break;

                case Ferramenta.Grafico:
                    new GraficoMain(listaEntidades, listaLigacoes).Show();
                    break;

                case Ferramenta.PadroesTemporais:
                    new PadroesTemporais(listaEntidades, listaLigacoes).Show();
                    break;
            }
        }

        #region EVENTOS DE CONTROLE

        /// <summary>
        /// Any exception from filtering is reported in a message box instead of escaping the grid's
        /// event.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                FiltrarDadosInvestigadosPorBanco(sender as SfDataGrid);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds Titularidades, the account charts and the board from the people grid's current
        /// selection. Errors are shown in a message box.
        /// </summary>
        private void dtResumoContasInvestigados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                SfDataGrid dataGrid = sender as SfDataGrid;
                AtualizarInformacoesDosInvestigados(dataGrid);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Zoom is delegated to GraficoHelper with the chart that raised the event, so the same
        /// handler can serve several charts.
        /// </summary>
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                GraficoHelper.AplicarZoomNoGrafico(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reruns the selection update with the current people selection, so the board is rebuilt
        /// with the new MostrarEnderecoETelefone value. With no people selected, only the charts
        /// reset.
        /// </summary>
        private void ckMostrarEnderecoETelefone_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarInformacoesDosInvestigados(dtResumoContasInvestigados);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the menu only when at least one bank is selected. Each child item is given
        /// miEnviarDadosBancos and a Ferramenta value, and that handler reads the tool back from
        /// the clicked item's Tag.
        /// </summary>
        private void dtResumoInvestigados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtResumoInvestigados.SelectedItems.Count == 0)
                {
                    return;
                }

                ContextMenu contextMenu = new ContextMenu
                {
                    Style = Application.Current.Resources["MDContextMenu"] as Style
                };

                MenuItem miSimbaEnviarAnaliseVinculos = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos", null, null);
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miSimbaEnviarAnaliseVinculos, "AnaliseDeVinculos_Cor", miEnviarDadosBancos, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miSimbaEnviarAnaliseVinculos, "Mapa_Cor", miEnviarDadosBancos, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miSimbaEnviarAnaliseVinculos, "Grafico_Cor", miEnviarDadosBancos, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), miSimbaEnviarAnaliseVinculos, "Conjuntos_Cor", miEnviarDadosBancos, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miSimbaEnviarAnaliseVinculos, "PadroesTemporais_Cor", miEnviarDadosBancos, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same menu as the bank grid, but only when people are selected, and its items route to
        /// miEnviarDadosContasInvestigados.
        /// </summary>
        private void dtResumoContasInvestigados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtResumoContasInvestigados.SelectedItems.Count == 0)
                {
                    return;
                }

                ContextMenu contextMenu = new ContextMenu
                {
                    Style = Application.Current.Resources["MDContextMenu"] as Style
                };

                MenuItem miSimbaEnviarAnaliseVinculos = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos", null, null);
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miSimbaEnviarAnaliseVinculos, "AnaliseDeVinculos_Cor", miEnviarDadosContasInvestigados, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miSimbaEnviarAnaliseVinculos, "Mapa_Cor", miEnviarDadosContasInvestigados, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miSimbaEnviarAnaliseVinculos, "Grafico_Cor", miEnviarDadosContasInvestigados, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), miSimbaEnviarAnaliseVinculos, "Conjuntos_Cor", miEnviarDadosContasInvestigados, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miSimbaEnviarAnaliseVinculos, "PadroesTemporais_Cor", miEnviarDadosContasInvestigados, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selected people's holdings, keeping only accounts that share at least one
        /// IdsAtendimentos entry with the selected banks, or with all Bancos rows when no bank is
        /// selected. Example: a person holding account 10 with {1} and account 11 with {5}, with a
        /// bank {1,2} selected, sends only account 10.
        /// </summary>
        private void miEnviarDadosContasInvestigados(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                {
                    return;
                }

                IEnumerable<BancoSimba> bancosSelecionados = Enumerable.Empty<BancoSimba>();
                if (dtResumoInvestigados.SelectedItems.Count > 0)
                {
                    bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
                }
                else
                {
                    bancosSelecionados = Bancos;
                }

                // Only the people selected in dtResumoContasInvestigados are used. With none
                // selected, the list is empty and the tool receives whatever the relation builder
                // makes of no holdings.
                IEnumerable<PessoaSimba> pessoasBancos = dtResumoContasInvestigados.SelectedItems.Cast<PessoaSimba>();

                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                foreach (PessoaSimba pessoa in pessoasBancos)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas
                                            .Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID) &&
                                                        bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => c.IdsAtendimentos.Contains(x))))
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                        }
                    }
                }

                // Tag is cast to Ferramenta, so a menu item without one throws, and the catch
                // below reports it.
                EnviarDadosSelecionadosParaFerramenta(titularidades, (Ferramenta)menuItem.Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Selects the people of the selected banks from the full cached list, as the bank filter
        /// does. It then applies the same bank restriction to their accounts, so a person's
        /// accounts from other banks are left out.
        /// </summary>
        private void miEnviarDadosBancos(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                {
                    return;
                }

                IEnumerable<BancoSimba> bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
                // Example: with a bank {1,2} selected, a person with AtendimentoID 2 is included.
                // Only that person's accounts whose IdsAtendimentos contain 1 or 2 are sent.
                IEnumerable<PessoaSimba> pessoasBancos = ListaPessoas.Where(p => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Contains(p.AtendimentoID));

                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                foreach (PessoaSimba pessoa in pessoasBancos)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas
                                            .Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID) &&
                                                        bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => c.IdsAtendimentos.Contains(x))))
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                        }
                    }
                }

                EnviarDadosSelecionadosParaFerramenta(titularidades, (Ferramenta)menuItem.Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
