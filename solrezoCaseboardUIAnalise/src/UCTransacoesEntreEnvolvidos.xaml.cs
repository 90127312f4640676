/*
 * Analyses the money moving between the people under investigation.
 * CarregarTransacoesEntreEnvolvidos goes through each person in name order and keeps the
 * transactions on accounts they hold whose counterpart is another loaded person. It adds those
 * into a per-person ResumoTransacoes and into numbered ParOrigemDestino pairs, then publishes
 * people, pairs, transaction types, totals and charts through dependency properties. The private
 * lists it stores (people, accounts, ownerships, transactions and the master pair list) are the
 * state every later handler filters from, and most handlers rely on that load having run because
 * those lists stay null until then. Selecting people narrows the pairs and the timeline chart,
 * selecting pairs narrows the transaction grid, and selecting transactions builds a board of those
 * rows plus neighbours before and after them. Context menus and the export button pass the loaded
 * or selected data on to other tools or to an extract export.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Charts;
using System.Threading.Tasks;
using MessageBox = System.Windows.MessageBox;
using System.Text.RegularExpressions;
using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCTransacoesEntreEnvolvidos.xaml
    /// </summary>
    public partial class UCTransacoesEntreEnvolvidos : UserControl
    {
        #region Variaveis
        #region Publicas
        /// <summary>
        /// Each dependency property is private and registered once for the type. The collection
        /// defaults in the metadata are single instances that every control of this type would
        /// share, which is why the constructor gives each control its own collections.
        /// </summary>
        private static readonly DependencyProperty PessoasProperty = DependencyProperty.Register(
            "Pessoas",
            typeof(ObservableCollection<PessoaSimba>),
            typeof(UCTransacoesEntreEnvolvidos),
            new PropertyMetadata(new ObservableCollection<PessoaSimba>()));
        /// <summary>
        /// Holds the pairs shown in the pair grid and charts. It is always replaced by a new
        /// collection built from paresOrigemDestino, so clearing it, as dtDados_SelectionChanged
        /// does, never touches the master list.
        /// </summary>
        private static readonly DependencyProperty ParesOrigemDestinoProperty = DependencyProperty.Register(
            "ParesOrigemDestino",
            typeof(ObservableCollection<ParOrigemDestino>),
            typeof(UCTransacoesEntreEnvolvidos),
            new PropertyMetadata(new ObservableCollection<ParOrigemDestino>()));
        private static readonly DependencyProperty TiposTransacaoProperty = DependencyProperty.Register(
            "TiposTransacao",
            typeof(ObservableCollection<TipoTransacao>),
            typeof(UCTransacoesEntreEnvolvidos),
            new PropertyMetadata(new ObservableCollection<TipoTransacao>()));
        /// <summary>
        /// Holds the transaction list currently on display. It is replaced by the full list on
        /// load, by the selected pairs' transactions, or by the nature and type filter result in
        /// AtualizarDadosLinhaTemporal.
        /// </summary>
        private static readonly DependencyProperty TransacoesProperty = DependencyProperty.Register(
            "Transacoes",
            typeof(ObservableCollection<TransacaoSimba>),
            typeof(UCTransacoesEntreEnvolvidos),
            new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));
        /// <summary>
        /// Holds the rows for the board: earlier neighbours, then the selected transactions, then
        /// later neighbours, as assembled by AtualizarTransacoesFiltradas.
        /// </summary>
        private static readonly DependencyProperty TransacoesFiltradasProperty = DependencyProperty.Register(
            "TransacoesFiltradas",
            typeof(ObservableCollection<TransacaoSimba>),
            typeof(UCTransacoesEntreEnvolvidos),
            new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));
        /// <summary>
        /// The four flags are registered without metadata, so they start false until set.
        /// CarregarTransacoesEntreEnvolvidos turns on the first three at the end of a load.
        /// </summary>
        private static readonly DependencyProperty MostrarTransacoesAnterioresProperty = DependencyProperty.Register(
            "MostrarTransacoesAnteriores",
            typeof(bool),
            typeof(UCTransacoesEntreEnvolvidos));
        private static readonly DependencyProperty MostrarTransacoesPosterioresProperty = DependencyProperty.Register(
            "MostrarTransacoesPosteriores",
            typeof(bool),
            typeof(UCTransacoesEntreEnvolvidos));
        /// <summary>
        /// Chooses the timeline mode. When true, AtualizarDadosLinhaTemporal counts transactions
        /// per bucket; otherwise it sums values, and draws the volume chart only if MostrarVolume
        /// is true.
        /// </summary>
        private static readonly DependencyProperty MostrarQuantidadeProperty = DependencyProperty.Register(
            "MostrarQuantidade",
            typeof(bool),
            typeof(UCTransacoesEntreEnvolvidos));
        private static readonly DependencyProperty MostrarVolumeProperty = DependencyProperty.Register(
            "MostrarVolume",
            typeof(bool),
            typeof(UCTransacoesEntreEnvolvidos));

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Like any DependencyObject
        /// access, they must run on the UI thread, which is why the loading code reaches them
        /// through the dispatcher.
        /// </summary>
        public ObservableCollection<PessoaSimba> Pessoas
        {
            get { return (ObservableCollection<PessoaSimba>)GetValue(PessoasProperty); }
            set { SetValue(PessoasProperty, value); }
        }
        public ObservableCollection<ParOrigemDestino> ParesOrigemDestino
        {
            get { return (ObservableCollection<ParOrigemDestino>)GetValue(ParesOrigemDestinoProperty); }
            set { SetValue(ParesOrigemDestinoProperty, value); }
        }

        public ObservableCollection<TipoTransacao> TiposTransacao
        {
            get { return (ObservableCollection<TipoTransacao>)GetValue(TiposTransacaoProperty); }
            set { SetValue(TiposTransacaoProperty, value); }
        }

        public ObservableCollection<TransacaoSimba> Transacoes
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesProperty); }
            set { SetValue(TransacoesProperty, value); }
        }

        public ObservableCollection<TransacaoSimba> TransacoesFiltradas
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesFiltradasProperty); }
            set { SetValue(TransacoesFiltradasProperty, value); }
        }

        public bool MostrarTransacoesAnteriores
        {
            get { return (bool)GetValue(MostrarTransacoesAnterioresProperty); }
            set { SetValue(MostrarTransacoesAnterioresProperty, value); }
        }
        public bool MostrarTransacoesPosteriores
        {
            get { return (bool)GetValue(MostrarTransacoesPosterioresProperty); }
            set { SetValue(MostrarTransacoesPosterioresProperty, value); }
        }
        public bool MostrarQuantidade
        {
            get { return (bool)GetValue(MostrarQuantidadeProperty); }
            set { SetValue(MostrarQuantidadeProperty, value); }
        }
        public bool MostrarVolume
        {
            get { return (bool)GetValue(MostrarVolumeProperty); }
            set { SetValue(MostrarVolumeProperty, value); }
        }

        #endregion
        #region Privadas
        /// <summary>
        /// Set to a deferred OrderBy over the caller's list, so each enumeration sorts it again.
        /// The PessoaSimba objects are the caller's own and get their ResumoTransacoes written in
        /// place.
        /// </summary>
        private IEnumerable<PessoaSimba> ListaPessoas
        {
            get;
            set;
        }
        /// <summary>
        /// Holds every account from the last load. The accounts-with-movement total and the tool
        /// exports read it.
        /// </summary>
        private IEnumerable<ContaSimba> ListaContas
        {
            get;
            set;
        }
        /// <summary>
        /// Master list of every pair built by the last load, across all people. The pair view, the
        /// charts and the exports filter from it, and each load clears it before refilling.
        /// </summary>
        List<ParOrigemDestino> paresOrigemDestino { get; set; } = new();
        /// <summary>
        /// Ownership links. PessoaID is matched against PessoaSimba.Documento, and ContaID against
        /// ContaSimba.ID and TransacaoSimba.IdConta.
        /// </summary>
        private IEnumerable<Titularidade> ListaTitularidades
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the result of SimbaHelper.GetTransacoesFiltradasPorOrigemDestino for the loaded
        /// transactions. It is null before the first load, which AtualizarDadosLinhaTemporal checks
        /// before using it.
        /// </summary>
        private IQueryable<TransacaoSimba> ListaTransacoes
        {
            get;
            set;
        }
        /// <summary>
        /// Kept from the load and also used by the export button, so that button expects a load to
        /// have supplied a progress bar.
        /// </summary>
        private UCProgressBar _ucProgressBar
        {
            get;
            set;
        }

        #endregion
        #region Filtros
        /// <summary>
        /// Options for the nature filter. AtualizarDadosLinhaTemporal reads the chosen one back
        /// from cbFiltroNatureza as ItemFiltroNaturezaTransacao and passes its Tipo to the
        /// SimbaHelper filters.
        /// </summary>
        public List<ItemFiltroNaturezaTransacao> FiltrosNatureza { get; set; } = new()
        {
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Todos),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Credito),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Debito),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.CreditoOrigemDestino),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.DebitoOrigemDestino),
        };
        /// <summary>
        /// Choices for the timeline buckets. Each value has its own branch in the switch of
        /// AtualizarDadosLinhaTemporal.
        /// </summary>
        public List<ItemFiltroAgrupamentoData> FiltrosData { get; set; } = new()
        {
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Dia),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.DiaDaSemana),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Mes),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Bimestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Trimestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Semestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Ano),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.MesAno)
        };
        #endregion

        #endregion

        #region Construtor
        public UCTransacoesEntreEnvolvidos()
        {
            // These collections replace the shared metadata defaults before InitializeComponent
            // runs, so bindings made during it attach to this control's own instances.
            Pessoas = new ObservableCollection<PessoaSimba>();
            ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>();
            TiposTransacao = new ObservableCollection<TipoTransacao>();
            Transacoes = new ObservableCollection<TransacaoSimba>();
            TransacoesFiltradas = new ObservableCollection<TransacaoSimba>();
            InitializeComponent();
        }
        #endregion
        #region Metodos principais
        /// <summary>
        /// Loads the screen from the given lists. Person, account, ownership and transaction
        /// state is replaced on every call; only the progress bar is kept from the first call.
        /// Run it off the UI thread: every touch of bound collections and controls goes through
        /// the dispatcher.
        /// </summary>
        internal void CarregarTransacoesEntreEnvolvidos(List<PessoaSimba> listaPessoas, List<ContaSimba> listaContas, List<Titularidade> listaTitularidades, List<TransacaoSimba> listaTransacoes, UCProgressBar ucProgressBar = null)
        {
            // OrderBy is stable and sorts by Nome. That order decides which person of a pair
            // becomes PessoaA and the order in which pair numbers are handed out.
            ListaPessoas = listaPessoas.OrderBy(p => p.Nome);
            ListaContas = listaContas;
            ListaTitularidades = listaTitularidades;
            // The same helper runs again in the dispatcher call below to fill the bound
            // Transacoes. ListaTransacoes keeps the queryable result for later filtering.
            ListaTransacoes = SimbaHelper.GetTransacoesFiltradasPorOrigemDestino(listaTransacoes);
            if (_ucProgressBar == null)
            {
                _ucProgressBar = ucProgressBar;
            }

            // Dispatcher.Invoke blocks until the UI thread has run the delegate, so the bound
            // collections are empty before the loop starts adding people.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Pessoas.Clear();
                TiposTransacao.Clear();
                Transacoes.Clear();
                _ucProgressBar.AtualizarProgresso(Lang.Label("Calculando_transacoes_por_investigados_Origem_Destino"));
            });
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Assigning a new collection gives the binding one property change, where
                // refilling the old one would raise a change per item.
                Transacoes = new ObservableCollection<TransacaoSimba>(SimbaHelper.GetTransacoesFiltradasPorOrigemDestino(listaTransacoes));
            });

            // Pair numbers run on across all people, starting at 1. For example, if Ana gets two
            // new pairs and Bruno two more, they are numbered 1–2 and 3–4.
            paresOrigemDestino.Clear();
            int numeroAtualDoPar = 1;
            var contadorInvestigados = 1;
            // Count() enumerates the deferred ordering once, only to size the progress bar, which
            // is advanced once per person in the loop.
            var total = ListaPessoas.Count();
            Application.Current.Dispatcher.Invoke(() =>
            {
                _ucProgressBar.InicializarProgressBar(Lang.Label("Somando_transacoes_dos_investigados_TP"), total, false);
            });

            foreach (var pessoa in ListaPessoas)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _ucProgressBar.AtualizarProgresso(Lang.Label("Somando_transacoes_de_P0_P1_P2", pessoa.Nome, contadorInvestigados, total));
                });

                var resumoTransacoes = new ResumoTransacoes();
                // Collects the account IDs this person holds, where Titularidade.PessoaID equals
                // the person's Documento. This stays a deferred query that is re-run each time it
                // is used inside the loop.
                var idsContasTitulares = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento).Select(t => t.ContaID);
                // Keeps transactions on those accounts whose counterpart differs from the person
                // by both name and document, so movements between a person's own accounts are left
                // out.
                var transacoesDestino = ListaTransacoes.Where(t => idsContasTitulares.Contains(t.IdConta) && t.Nome != pessoa.Nome && pessoa.Documento.ToString() != t.CPF_CNPJ);
                // Collects this person's pairs, one per counterpart Documento. They join
                // paresOrigemDestino only after the inner loop, so the duplicate-pair check below
                // sees pairs from earlier people only.
                var paresASeremRemovidos = new Dictionary<double, ParOrigemDestino>();
                PessoaSimba? pessoaB = null;
                foreach (var transacao in transacoesDestino)
                {
                    // A transaction goes on only when its counterpart name or CPF_CNPJ matches
                    // someone in the loaded people list. Other movements on the person's accounts
                    // are ignored here.
                    if (idsContasTitulares.Any(x => x == transacao.IdConta) && listaPessoas.Any(p => p.Nome == transacao.Nome || p.Documento.ToString() == transacao.CPF_CNPJ))
                    {
                        var parOrigemDestino = null as ParOrigemDestino;
                        // The counterpart is the first loaded person that matches by name or by
                        // document, taken in the caller's list order rather than the sorted order.
                        pessoaB = listaPessoas.FirstOrDefault(p => p.Nome == transacao.Nome || p.Documento.ToString() == transacao.CPF_CNPJ);
                        if (transacao.CPF_CNPJ == pessoa.Documento.ToString() || transacao.Nome == pessoa.Nome)
                        {
                            continue;
                        }
                        // If the counterpart was already processed as PessoaA with this person as
                        // PessoaB, the pair A-B already exists. B's side of the same money is
                        // skipped so the pair is not counted twice. For example, Ana (pair 1 with
                        // Bruno) is processed before Bruno, so Bruno's transactions with Ana are
                        // ignored entirely, even for Bruno's own totals.
                        if (paresOrigemDestino.Any(par => par.PessoaA.Documento == pessoaB.Documento && par.PessoaB.Documento == pessoa.Documento))
                        {
                            continue;
                        }
                        // All transactions with the same counterpart share one pair. A new pair
                        // takes the next number at once, before any of its transactions is known
                        // to be identified, so a pair can end up with zero totals.
                        if (paresASeremRemovidos.ContainsKey(pessoaB.Documento))
                        {
                            parOrigemDestino = paresASeremRemovidos[pessoaB.Documento];
                        }
                        else
                        {
                            parOrigemDestino = new ParOrigemDestino { Numero = numeroAtualDoPar, PessoaA = pessoa, PessoaB = pessoaB };
                            paresASeremRemovidos.Add(pessoaB.Documento, parOrigemDestino);

                            numeroAtualDoPar++;
                        }


                        // Skips a transaction that is already in this pair with the same
                        // NumeroDocumento and DataHora. Only identified transactions are ever
                        // added to TransacoesDoPar, so this check compares against those alone.
                        if (parOrigemDestino.TransacoesDoPar.Any(t => t.NumeroDocumento == transacao.NumeroDocumento && t.DataHora == transacao.DataHora))
                        {
                            continue;
                        }

                        // The overall totals count every transaction that passed the checks above,
                        // identified or not. Any Natureza other than "C" is summed as a debit.
                        resumoTransacoes.MontanteTotalTransacoes += transacao.Valor;
                        resumoTransacoes.ContagemTotalTransacoes++;
                        if (transacao.Natureza == "C")
                        {
                            resumoTransacoes.MontanteTotalTransacoesCredito += transacao.Valor;
                            resumoTransacoes.ContagemTotalTransacoesCredito++;
                        }
                        else
                        {
                            resumoTransacoes.MontanteTotalTransacoesDebito += transacao.Valor;
                            resumoTransacoes.ContagemTotalTransacoesDebito++;
                        }

                        // A transaction counts as identified when the counterpart's account,
                        // agency and bank numbers all render to more than one character, or when
                        // at least one of CPF_CNPJ and Nome is filled. For example, an empty
                        // CPF_CNPJ with a filled Nome still qualifies.
                        if ((transacao.NumeroConta_OD.ToString()?.Length > 1 &&
                            transacao.NumeroAgencia_OD.ToString()?.Length > 1 &&
                            transacao.NumeroBanco_OD.ToString()?.Length > 1)
                            || !(string.IsNullOrEmpty(transacao.CPF_CNPJ) && string.IsNullOrEmpty(transacao.Nome)))
                        {
                            // Only identified transactions reach the pair and the person's summary
                            // list. The pair's own totals are the identified figures only.
                            parOrigemDestino.TransacoesDoPar.Add(transacao);
                            resumoTransacoes.Transacoes.Add(transacao);
                            resumoTransacoes.MontanteTotalTransacoesIdentificado += transacao.Valor;
                            resumoTransacoes.ContagemTotalTransacoesIdentificado++;

                            parOrigemDestino.MontanteTotalTransacoesIdentificado += transacao.Valor;
                            parOrigemDestino.ContagemTotalTransacoesIdentificado++;

                            if (transacao.Natureza == "C")
                            {
                                resumoTransacoes.MontanteTotalTransacoesCreditoIdentificado += transacao.Valor;
                                resumoTransacoes.ContagemTotalCreditoIdentificado++;

                                parOrigemDestino.MontanteTotalTransacoesCreditoIdentificado += transacao.Valor;
                                parOrigemDestino.ContagemTotalCreditoIdentificado++;
                            }
                            else
                            {
                                resumoTransacoes.MontanteTotalTransacoesDebitoIdentificado += transacao.Valor;
                                resumoTransacoes.ContagemTotalDebitoIdentificado++;

                                parOrigemDestino.MontanteTotalTransacoesDebitoIdentificado += transacao.Valor;
                                parOrigemDestino.ContagemTotalDebitoIdentificado++;
                            }
                        }
                    }
                }
                // The person's pairs are stored only here, so people processed later see them in
                // the duplicate-pair check.
                paresOrigemDestino.AddRange(paresASeremRemovidos.Values);

                // The summary is written onto the PessoaSimba object itself. People whose total is
                // exactly zero still get a summary but are not added to Pessoas.
                pessoa.ResumoTransacoes = resumoTransacoes;
                if (resumoTransacoes.MontanteTotalTransacoes != 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Pessoas.Add(pessoa);
                    });
                }
                contadorInvestigados++;
            }

            // Everything after the loop runs in one UI-thread call, because it rebuilds bound
            // collections and sets chart and label controls.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The pair view is sorted by Numero.
                // MontarGraficoVolumeDeTransacoesPorParesOrigemDestino reads this new collection,
                // so it has to be assigned first.
                ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino.OrderBy(par => par.Numero));
                // MontarResumoDeTransacoesPorTipo groups the Transacoes collection assigned at the
                // start of the load.
                MontarResumoDeTransacoesPorTipo();
                MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                MontarGraficoVolumeDeTransacoesOrigemDestino();

                // AtualizarDadosLinhaTemporal runs before the flags below are set, so it sees the
                // values they held before this point.
                AtualizarDadosLinhaTemporal();

                // Only people with a positive total are counted here, whereas Pessoas also holds
                // anyone with a negative nonzero total.
                ucTotalInvestigadosComTransacoes.Valor = Pessoas.Count(p => p.ResumoTransacoes.MontanteTotalTransacoes > 0).ToString();
                // Counts every loaded account flagged ComMovimentacao, not only the accounts
                // behind the pairs shown.
                ucTotalContasComTransacoes.Valor = ListaContas.Count(c => c.ComMovimentacao).ToString();
                // The quantity and volume cards use the identified figures, summed over the people
                // shown.
                ucQuantidadeTransacoes.Valor = Pessoas.Sum(p => p.ResumoTransacoes.ContagemTotalTransacoesIdentificado).ToString();
                ucVolumeTransacoes.Valor = Pessoas.Sum(t => t.ResumoTransacoes.MontanteTotalTransacoesIdentificado).FormatarTextoMonetario();

                MostrarTransacoesAnteriores = true;
                MostrarTransacoesPosteriores = true;
                MostrarQuantidade = true;
            });
        }
        #endregion
        #region Métodos auxiliares
        private void MontarGraficoVolumeDeTransacoesOrigemDestino()
        {
            // Both charts get the people sorted by total, largest first. The Y scale follows the
            // largest identified credit sum, or 0 when nobody is shown, since Max on an empty
            // sequence throws.
            chtCreditoOrigemDestinoTransacoes.ItemsSource = Pessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);
            chtDebitoOrigemDestinoTransacoes.ItemsSource = Pessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);

            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(Pessoas.Count > 0 ? Pessoas.Max(p => p.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado) : 0, lbEixoYOrigemDestinoTransacoes);
        }
        private void MontarGraficoVolumeDeTransacoesPorParesOrigemDestino()
        {
            // Both pair charts use the same descending order by identified total. The axis scale
            // is guarded against an empty pair view for the same reason as the people charts.
            chtCreditoParesOrigemDestino.ItemsSource = ParesOrigemDestino.OrderByDescending(p => p.MontanteTotalTransacoesIdentificado);
            chtDebitoParesOrigemDestino.ItemsSource = ParesOrigemDestino.OrderByDescending(p => p.MontanteTotalTransacoesIdentificado);

            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(ParesOrigemDestino.Count > 0 ? ParesOrigemDestino.Max(p => p.MontanteTotalTransacoesIdentificado) : 0, lbEixoYParesOrigemDestino);
        }
        private void MontarResumoDeTransacoesPorTipo()
        {
            TiposTransacao.Clear();
            TiposTransacao.Add(new TipoTransacao { Nome = Lang.Label("Todos") });

            // Example: one Tipo with credits of 100 and 50 and a debit of 30 gives Quantidade 3,
            // Total 180, Credito 150 and Debito 30. A Natureza other than "C" or "D" counts only
            // in Total.
            var tiposTransacao = Transacoes.GroupBy(t => t.Tipo);
            foreach (var tipo in tiposTransacao)
            {
                var tipoTransacao = new TipoTransacao
                {
                    Nome = tipo.Key,
                    Quantidade = tipo.Count(),
                    Total = tipo.Sum(x => x.Valor),
                    Credito = tipo.Where(x => x.Natureza == "C").Sum(x => x.Valor),
                    Debito = tipo.Where(x => x.Natureza == "D").Sum(x => x.Valor)
                };
                TiposTransacao.Add(tipoTransacao);
            }
        }
        /// <summary>
        /// Rebuilds the timeline chart from the current nature, type and date-bucket choices.
        /// Control reads and the Transacoes update go through the dispatcher, while the grouping
        /// runs on the calling thread.
        /// </summary>
        private void AtualizarDadosLinhaTemporal()
        {
            // The named combos are null until InitializeComponent has connected them, and
            // selection events raised while the XAML loads can already call this method.
            if (cbFiltroNatureza == null || cbFiltroTipoTransacao == null || cbAgrupamentoData == null)
            {
                return;
            }
            if (ListaTransacoes != null)
            {
                IEnumerable<TransacaoSimba> listaTransacoes = Enumerable.Empty<TransacaoSimba>();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // With people selected in the person grid, the timeline uses their
                    // transactions from SimbaHelper.GetTransacoesDosInvestigados; otherwise it
                    // uses all of ListaTransacoes.
                    if (dtOrigemDestinoTransacoes.SelectedItems.Count != 0)
                    {
                        listaTransacoes = SimbaHelper.GetTransacoesDosInvestigados(dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>());
                    }
                    else
                    {
                        listaTransacoes = ListaTransacoes;
                    }
                });

                // mostrarQuantidade is copied inside the dispatcher call because a dependency
                // property may only be read on the UI thread. The two dictionaries hold either
                // counts or value sums per bucket label.
                var mostrarQuantidade = false;
                var agrupamento = new Dictionary<string, int>();
                var agrupamentoValores = new Dictionary<string, ItemGraficoTransacoesAgrupadas>();

                ItemFiltroNaturezaTransacao filtroNatureza = null;
                ItemFiltroAgrupamentoData filtroData = null;
                string tipoLancamento = string.Empty;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    filtroNatureza = cbFiltroNatureza.SelectedItem as ItemFiltroNaturezaTransacao;
                    filtroData = cbAgrupamentoData.SelectedItem as ItemFiltroAgrupamentoData;
                    tipoLancamento = (cbFiltroTipoTransacao.SelectedItem as TipoTransacao)?.Nome;
                    if (string.IsNullOrEmpty(tipoLancamento))
                    {
                        cbFiltroTipoTransacao.SelectionChanged -= cbFiltroNatureza_SelectionChanged;
                        tipoLancamento = Lang.Label("Todos");
                        cbFiltroTipoTransacao.SelectedIndex = 0;
                        cbFiltroTipoTransacao.SelectionChanged += cbFiltroNatureza_SelectionChanged;
                    }

                    // Transacoes receives the list filtered by nature and type. The buckets below
                    // start instead from the unfiltered listaTransacoes and apply the same filter
                    // per group through the SimbaHelper counters.
                    Transacoes = SimbaHelper.FiltrarTransacoesFinanceiras(listaTransacoes, filtroNatureza.Tipo, tipoLancamento);
                    mostrarQuantidade = MostrarQuantidade;
                });

                // Each branch fills only one of the two dictionaries, chosen by mostrarQuantidade.
                switch (filtroData.Tipo)
                {
                    case FiltroAgrupamentoData.Dia:
                        {
                            // Groups by day of the month across all months and years. For example,
                            // transactions on 5 January and 5 March both land in bucket "5".
                            foreach (var newkey in listaTransacoes.GroupBy(x => x.DataHora.Day).OrderBy(x => x.Key))
                            {
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(newkey.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(newkey.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.DiaDaSemana:
                        {
                            // Buckets follow DayOfWeek order, Sunday first, and are labelled
                            // through StringHelper.GetStringDiaDoMes.
                            foreach (var newkey in listaTransacoes.GroupBy(x => x.DataHora.DayOfWeek).OrderBy(x => x.Key))
                            {
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(StringHelper.GetStringDiaDoMes(newkey.Key), SimbaHelper.GetContagemDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(StringHelper.GetStringDiaDoMes(newkey.Key), SimbaHelper.GetSomaDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.Mes:
                        {
                            // Groups by month number, so the same month in different years shares
                            // one bucket.
                            foreach (var newkey in listaTransacoes.GroupBy(x => x.DataHora.Month).OrderBy(x => x.Key))
                            {
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(StringHelper.GetStringMes(newkey.Key), SimbaHelper.GetContagemDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(StringHelper.GetStringMes(newkey.Key), SimbaHelper.GetSomaDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.Bimestre:
                        {
                            // i takes 1, 3, 5, 7, 9 and 11, so bimester n covers months 2n-1 and
                            // 2n; bimester 3, for example, is May and June. All six buckets are
                            // added even when empty.
                            var counter = 1;
                            for (var i = 1; i < 12; i += 2)
                            {
                                var itemSomaBimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                                itemSomaBimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(StringHelper.GetStringBimestre(counter), SimbaHelper.GetContagemDeItensFiltrados(itemSomaBimestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(StringHelper.GetStringBimestre(counter), SimbaHelper.GetSomaDeItensFiltrados(itemSomaBimestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                counter++;
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.Trimestre:
                        {
                            // i takes 1, 4, 7 and 10, giving four quarters of months i to i+2.
                            // Each quarter is added even when empty.
                            var counter = 1;
                            for (var i = 1; i < 11; i += 3)
                            {
                                var itemSomaTrimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                                itemSomaTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                                itemSomaTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2));
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(StringHelper.GetStringTrimestre(counter), SimbaHelper.GetContagemDeItensFiltrados(itemSomaTrimestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(StringHelper.GetStringTrimestre(counter), SimbaHelper.GetSomaDeItensFiltrados(itemSomaTrimestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                counter++;
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.Semestre:
                        {
                            var counter = 1;
                            List<TransacaoSimba> itemSomaSemestre = null;
                            // i takes 1 and 7, giving two semesters of months i to i+5.
                            for (var i = 1; i < 12; i += 6)
                            {
                                itemSomaSemestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                                itemSomaSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                                itemSomaSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2));
                                itemSomaSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 3));
                                itemSomaSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 4));
                                itemSomaSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 5));
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(StringHelper.GetStringSemestre(counter), SimbaHelper.GetContagemDeItensFiltrados(itemSomaSemestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(StringHelper.GetStringSemestre(counter), SimbaHelper.GetSomaDeItensFiltrados(itemSomaSemestre, filtroNatureza.Tipo, tipoLancamento));
                                }
                                counter++;
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.Ano:
                        {
                            // Buckets are years in ascending order.
                            foreach (var newkey in listaTransacoes.GroupBy(x => x.DataHora.Year).OrderBy(x => x.Key))
                            {
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(newkey.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(newkey.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                            }
                        }
                        break;
                    case FiltroAgrupamentoData.MesAno:
                        {
                            // Sorting by date before grouping puts the month-year buckets in
                            // chronological order, since GroupBy keeps the order in which keys
                            // first occur.
                            foreach (var newkey in listaTransacoes.OrderBy(x => x.DataHora).GroupBy(x => DataHoraHelper.GetDataAbreviadaPorMesAno(x.DataHora)))
                            {
                                if (mostrarQuantidade)
                                {
                                    agrupamento.Add(newkey.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                                else
                                {
                                    agrupamentoValores.Add(newkey.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(newkey, filtroNatureza.Tipo, tipoLancamento));
                                }
                            }
                        }
                        break;
                }
                // The chart choice reads MostrarQuantidade again rather than the local copy. If
                // neither flag is set, the chart is left as it was.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MostrarQuantidade)
                    {
                        GerarGraficoQuantidadeTransacoes(agrupamento);
                    }
                    else if (MostrarVolume)
                    {
                        GerarGraficoVolumeTransacoes(agrupamentoValores);
                    }
                });

            }
        }
        /// <summary>
        /// Reuses the series when the chart already has two (credit and debit) and only swaps the
        /// data. Both paths then reach the axis scaling below.
        /// </summary>
        private void GerarGraficoVolumeTransacoes(Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamento)
        {
            if (chtGraficoTransacoes.Series.Count == 2)
            {
                // Each series reads the dictionary's KeyValuePair entries: Key gives the X label,
                // and Value.SomaCredito or Value.SomaDebito gives the column height.
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
                chtGraficoTransacoes.Series[1].ItemsSource = agrupamento;
            }
            else
            {
                // Coming from the quantity chart there is a single series, so the chart is cleared
                // and rebuilt with the credit series first, matching the index order used in the
                // reuse path.
                chtGraficoTransacoes.Series.Clear();
                ColumnSeries creditoSeries = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = new BrushConverter().ConvertFrom("#8ad290") as SolidColorBrush,
                    Label = Lang.Label("Credito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaCredito",
                    AdornmentsInfo = new ChartAdornmentInfo() { Margin = new Thickness(0), Background = Brushes.Transparent, FontSize = 9, HorizontalAlignment = HorizontalAlignment.Center, LabelPosition = AdornmentsLabelPosition.Inner, SegmentLabelContent = LabelContent.LabelContentPath, LabelTemplate = chtGraficoTransacoes.Resources["templateColunaCredito"] as DataTemplate, ShowLabel = true },
                    ItemsSource = agrupamento
                };
                chtGraficoTransacoes.Series.Add(creditoSeries);
                ColumnSeries debitoSeries = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = new BrushConverter().ConvertFrom("#ffa7a6") as SolidColorBrush,
                    Label = Lang.Label("Debito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaDebito",
                    AdornmentsInfo = new ChartAdornmentInfo() { Margin = new Thickness(0), Background = Brushes.Transparent, FontSize = 9, HorizontalAlignment = HorizontalAlignment.Center, LabelPosition = AdornmentsLabelPosition.Inner, SegmentLabelContent = LabelContent.LabelContentPath, LabelTemplate = chtGraficoTransacoes.Resources["templateColunaDebito"] as DataTemplate, ShowLabel = true },
                    ItemsSource = agrupamento
                };
                chtGraficoTransacoes.Series.Add(debitoSeries);
            }
        
            lbEixoXData.AutoScrollingDelta = 4;
            // The Y scale follows the largest credit-plus-debit bucket. agrupamento therefore
            // needs at least one entry here, since Max on an empty dictionary throws
            // InvalidOperationException.
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(agrupamento.Max(x => x.Value.SomaDebito + x.Value.SomaCredito), lbEixoYTransacoes);
        }
        private void GerarGraficoQuantidadeTransacoes(Dictionary<string, int> agrupamento)
        {
            // An existing single series is reused and the axis settings below are skipped.
            if (chtGraficoTransacoes.Series.Count == 1)
            {
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
                return;
            }
            else
            {
                chtGraficoTransacoes.Series.Clear();
                // The single series binds Key for the label and the int Value for the column
                // height, and shows the Y value on each column.
                ColumnSeries qntSeries = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = Application.Current.Resources["CorSimba"] as SolidColorBrush,
                    Label = Lang.Label("Quantidade"),
                    XBindingPath = "Key",
                    YBindingPath = "Value",
                    AdornmentsInfo = new ChartAdornmentInfo() { Margin = new Thickness(0), Background = Brushes.Transparent, FontSize = 9, LabelPosition = AdornmentsLabelPosition.Inner, SegmentLabelContent = LabelContent.YValue, ShowLabel = true },
                    ItemsSource = agrupamento
                };
                chtGraficoTransacoes.Series.Add(qntSeries);
            }

            // LabelFormat "0" shows whole counts on the Y axis. The axis header switches to the
            // quantity label.
            lbEixoXData.AutoScrollingDelta = 8;
            lbEixoYTransacoes.LabelFormat = "0";
            lbEixoYTransacoes.Header = Lang.Label("Quantidade");
        }
        private void AtualizarTransacoesFiltradas()
        {
            // Rows from the previous board are reset to the normal colour before the list is
            // cleared, so no old marking remains on them.
            foreach (var transacao in TransacoesFiltradas)
            {
                transacao.SetCorLinha("#1e1e1e");
            }
            TransacoesFiltradas.Clear();
            var transacoesSelecionadas = dtTransacoes.SelectedItems.Cast<TransacaoSimba>();
            if (transacoesSelecionadas == null)
            {
                return;
            }
            int qnt = transacoesSelecionadas.Count();
            // With nothing selected, the board is not rebuilt and TransacoesFiltradas stays empty.
            if (qnt.Equals(0))
            {
                return;
            }
            // The earliest and latest selected times bound the neighbours. Earlier rows must be
            // strictly before dataMenor and later rows strictly after dataMaior, so rows sharing
            // those exact times are never picked.
            var dataMenor = transacoesSelecionadas.Min(t => t.DataHora);
            var dataMaior = transacoesSelecionadas.Max(t => t.DataHora);

            if (MostrarTransacoesAnteriores)
            {
                // Convert.ToInt32 throws on empty or non-numeric text. The calling handlers catch
                // the error and show its message.
                var quantidadeTransacoesAnteriores = Convert.ToInt32(txtTransacoesAnteriores.Text);
                // Earlier rows are taken nearest first and inserted at positions 0, 1 and so on.
                // Example: with selected rows at 10:00 and 11:00, a count of 2, and earlier rows
                // at 9:00, 8:00 and 7:00, the list becomes 9:00, 8:00, 10:00, 11:00.
                for (int i = 0; i < quantidadeTransacoesAnteriores; i++)
                {
                    // The candidates come from Transacoes, the list currently on display, not from
                    // every loaded transaction.
                    var transacoes = Transacoes.Where(t => t.DataHora < dataMenor).OrderByDescending(t => t.DataHora).ToList();
                    if (transacoes.Count == 0 || transacoes.Count <= i)
                    {
                        break;
                    }
                    var transacao = transacoes[i];
                    if (transacao != null)
                    {
                        // Earlier neighbours are coloured "#d03a2d", later ones "#878595", and
                        // selected rows "#1e1e1e".
                        transacao.SetCorLinha("#d03a2d");
                        TransacoesFiltradas.Insert(i, transacao);
                    }
                }
            }
            foreach (var transacao in transacoesSelecionadas)
            {
                transacao.SetCorLinha("#1e1e1e");
                TransacoesFiltradas.Add(transacao);
            }
            if (MostrarTransacoesPosteriores)
            {
                var qntTotal = TransacoesFiltradas.Count;
                // The bound adds the requested count to the rows already present, so later rows go
                // in at the end in ascending time. In the example above, a count of 1 with a 12:00
                // row appends 12:00.
                var quantidadeTransacoesPosteriores = qntTotal + Convert.ToInt32(txtTransacoesPosteriores.Text);
                for (int i = qntTotal; i < quantidadeTransacoesPosteriores; i++)
                {
                    var transacoes = Transacoes.Where(t => t.DataHora > dataMaior).OrderBy(t => t.DataHora).ToList();
                    if (transacoes.Count == 0 || transacoes.Count <= i - qntTotal)
                    {
                        break;
                    }
                    var transacao = transacoes[i - qntTotal];
                    if (transacao != null)
                    {
                        transacao.SetCorLinha("#878595");
                        TransacoesFiltradas.Insert(i, transacao);
                    }
                }
            }
            MontarBoardDeTransacoes();
        }
        private void MontarBoardDeTransacoes()
        {
            (var pessoasDoBoardDeTransacoes, var transacoesDoBoard) = ObjetoSimbaHelper.GetListaTransacoes(TransacoesFiltradas, ListaPessoas, ListaContas, true);
            ucBoard.AtualizarDadosNoBoard(pessoasDoBoardDeTransacoes, transacoesDoBoard);
            ucBoard.SetLayout(FormatosDiagrama.LequeDelimitado);
        }
        #endregion
        #region Menu de contexto 

        /// <summary>
        /// Sends every loaded transaction, not a selection, to the given tool after two prompts. No
        /// on the first prompt stops; on the second, only Cancel stops, and either Yes or No
        /// continues.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            var caixa = CbMessageBox.Show(Lang.Message("Voce_esta_enviando_todas_as_transacoes_financeiras_para_uma_ferramenta_de_analise_e_esta_operacao_pode_demorar_Deseja_continuar"), Lang.Label("Simba"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
            if (caixa == MessageBoxResult.No)
                return;
            caixa = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"), Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
            if (caixa == MessageBoxResult.Cancel)
                return;

            // Builds one ItemTitularidadeSimba per ownership among the loaded people, plus a list
            // of those accounts with each ID once. An account held by two people gives two
            // ownership items but one account entry.
            var titularidades = new List<ItemTitularidadeSimba>();
            var contasDosSelecionados = new List<ContaSimba>();
            foreach (var pessoaSimba in ListaPessoas)
            {
                var titularidadesPessoa = ListaTitularidades.Where(x => x.PessoaID == pessoaSimba.Documento);
                var contas = ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID));
                foreach (var conta in contas)
                {
                    var titularidade = titularidadesPessoa.FirstOrDefault(x => x.ContaID == conta.ID && x.PessoaID == pessoaSimba.Documento);
                    if (titularidade != null)
                    {
                        titularidades.Add(new ItemTitularidadeSimba(pessoaSimba, conta, titularidade.TipoTitularidade));
                        if (!contasDosSelecionados.Any(c => c.ID == conta.ID))
                        {
                            contasDosSelecionados.Add(conta);
                        }
                    }
                }
            }
            ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(ListaTransacoes, ListaPessoas, titularidades, contasDosSelecionados, ferramenta);
        }
        /// <summary>
        /// Returns the transactions of every pair in which any selected person is PessoaA or
        /// PessoaB. For example, selecting Bruno with pairs Ana–Bruno and Bruno–Carla returns both
        /// pairs' identified transactions.
        /// </summary>
        private IEnumerable<TransacaoSimba> GetTransacoesDosPares(IEnumerable<PessoaSimba> pessoasSelecionadas)
        {
            var documentos = pessoasSelecionadas.Select(p => p.Documento);
            return paresOrigemDestino.Where(par => documentos.Any(p => p == par.PessoaA.Documento) || documentos.Any(p => p == par.PessoaB.Documento)).SelectMany(par => par.TransacoesDoPar);
        }
        #endregion
        #region Todos os Eventos

        /// <summary>
        /// Narrows the view to the selected people. Clearing the bound pair collection first leaves
        /// paresOrigemDestino untouched, and every branch rebuilds from that list.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                ParesOrigemDestino.Clear();
                if (dtOrigemDestinoTransacoes.SelectedItems.Count == 0)
                {
                    // With nobody selected, all pairs come back in master-list order, and the
                    // charts and type summary are rebuilt from them.
                    ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino);
                    MontarGraficoVolumeDeTransacoesOrigemDestino();
                    MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                    MontarResumoDeTransacoesPorTipo();
                    return;
                }
                var pessoasSelecionadas = dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>();
                var documentos = pessoasSelecionadas.Select(p => p.Documento);

                // A pair is kept when either side's Documento belongs to a selected person.
                ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino.Where(par => documentos.Any(p => p == par.PessoaA.Documento) || documentos.Any(p => p == par.PessoaB.Documento)));

                // Transacoes becomes the selected pairs' identified transactions, which the type
                // summary then groups.
                Transacoes = new ObservableCollection<TransacaoSimba>(ParesOrigemDestino.SelectMany(par => par.TransacoesDoPar));

                MontarGraficoVolumeDeTransacoesOrigemDestino();
                MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                // MontarResumoDeTransacoesPorTipo clears and refills the types, so the type-filter
                // handler is detached meanwhile. The timeline is then refreshed once, explicitly,
                // afterwards.
                cbFiltroTipoTransacao.SelectionChanged -= cbFiltroNatureza_SelectionChanged;
                MontarResumoDeTransacoesPorTipo();
                cbFiltroTipoTransacao.SelectionChanged += cbFiltroNatureza_SelectionChanged;
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Zooms the chart that raised the wheel event. A sender that is not an SfChart
                // reaches the helper as null.
                GraficoHelper.AplicarZoomNoGrafico(sender as SfChart);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void dtTransacoes_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                // Each selection change in the transaction grid rebuilds the neighbour list and
                // the board.
                AtualizarTransacoesFiltradas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnAtualizarFiltroTransacao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Lets the neighbour counts typed into the two text boxes take effect without
                // changing the selection.
                AtualizarTransacoesFiltradas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtTransacoesAnteriores_TextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The event is marked handled when every typed character lies outside 1 to 9, so a
                // lone "0" is treated the same as a letter. Text holding at least one digit from 1
                // to 9 is left unhandled.
                Regex regex = new("^[^1-9]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// cbFiltroTipoTransacao uses this handler too, as its detach and re-attach in
        /// AtualizarDadosLinhaTemporal and dtDados_SelectionChanged show. All it does is rebuild
        /// the timeline.
        /// </summary>
        private void cbFiltroNatureza_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtOrigemDestinoTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The menu opens only when people are selected. Each of the five tool items routes
                // to miEnviarDadosInvestigados, which reads the chosen Ferramenta back from the
                // item's Tag.
                if (dtOrigemDestinoTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var miEnviarParaOutraFerramenta = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miEnviarParaOutraFerramenta, "AnaliseDeVinculos_Cor", miEnviarDadosInvestigados, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarParaOutraFerramenta, "Mapa_Cor", miEnviarDadosInvestigados, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarParaOutraFerramenta, "Grafico_Cor", miEnviarDadosInvestigados, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), miEnviarParaOutraFerramenta, "Conjuntos_Cor", miEnviarDadosInvestigados, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarParaOutraFerramenta, "PadroesTemporais_Cor", miEnviarDadosInvestigados, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void miEnviarDadosInvestigados(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as MenuItem;
                if (menuItem == null)
                {
                    return;
                }
                // The cast expects Tag to hold a Ferramenta; any other Tag throws, and the catch
                // reports the error.
                var ferramenta = (Ferramenta)menuItem.Tag;
                var pessoasSelecionadas = dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>();

                var titularidades = new List<ItemTitularidadeSimba>();
                var contasDosSelecionados = new List<ContaSimba>();
                // Ownership items are built for every loaded person, not only the selected ones.
                // The same loop appears in the other send handlers.
                foreach (var pessoaSimba in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(x => x.PessoaID == pessoaSimba.Documento);
                    var contas = ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID));
                    foreach (var conta in contas)
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(x => x.ContaID == conta.ID && x.PessoaID == pessoaSimba.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoaSimba, conta, titularidade.TipoTitularidade));
                            if (!contasDosSelecionados.Any(c => c.ID == conta.ID))
                            {
                                contasDosSelecionados.Add(conta);
                            }
                        }
                    }
                }

                // Sends the transactions of the pairs involving the selected people, the ownership
                // items, and the full ListaContas.
                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(GetTransacoesDosPares(pessoasSelecionadas), ListaPessoas, titularidades, ListaContas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtParesTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same menu as the person grid, but it needs at least one selected pair, and its
                // items route to miEnviarDadosParesInvestigados.
                if (dtParesTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var miEnviarParaOutraFerramenta = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miEnviarParaOutraFerramenta, "AnaliseDeVinculos_Cor", miEnviarDadosParesInvestigados, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarParaOutraFerramenta, "Mapa_Cor", miEnviarDadosParesInvestigados, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarParaOutraFerramenta, "Grafico_Cor", miEnviarDadosParesInvestigados, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), miEnviarParaOutraFerramenta, "Conjuntos_Cor", miEnviarDadosParesInvestigados, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarParaOutraFerramenta, "PadroesTemporais_Cor", miEnviarDadosParesInvestigados, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void miEnviarDadosParesInvestigados(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as MenuItem;
                if (menuItem == null)
                {
                    return;
                }
                var ferramenta = (Ferramenta)menuItem.Tag;
                var paresSelecionados = dtParesTransacoes.SelectedItems.Cast<ParOrigemDestino>();

                var titularidades = new List<ItemTitularidadeSimba>();
                var contasDosSelecionados = new List<ContaSimba>();
                foreach (var pessoaSimba in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(x => x.PessoaID == pessoaSimba.Documento);
                    var contas = ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID));
                    foreach (var conta in contas)
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(x => x.ContaID == conta.ID && x.PessoaID == pessoaSimba.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoaSimba, conta, titularidade.TipoTitularidade));
                            if (!contasDosSelecionados.Any(c => c.ID == conta.ID))
                            {
                                contasDosSelecionados.Add(conta);
                            }
                        }
                    }
                }

                // Sends the identified transactions of the selected pairs, the ownership items for
                // all loaded people, and the accounts they hold, each listed once.
                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(paresSelecionados.SelectMany(par => par.TransacoesDoPar), ListaPessoas, titularidades, contasDosSelecionados, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void dtTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same menu again, for selected transaction rows; its items route to
                // miEnviarDadosTransacoes.
                if (dtTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var miEnviarParaOutraFerramenta = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miEnviarParaOutraFerramenta, "AnaliseDeVinculos_Cor", miEnviarDadosTransacoes, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarParaOutraFerramenta, "Mapa_Cor", miEnviarDadosTransacoes, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarParaOutraFerramenta, "Grafico_Cor", miEnviarDadosTransacoes, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), miEnviarParaOutraFerramenta, "Conjuntos_Cor", miEnviarDadosTransacoes, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarParaOutraFerramenta, "PadroesTemporais_Cor", miEnviarDadosTransacoes, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void miEnviarDadosTransacoes(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as MenuItem;
                if (menuItem == null)
                {
                    return;
                }
                var ferramenta = (Ferramenta)menuItem.Tag;

                var titularidades = new List<ItemTitularidadeSimba>();
                var contasDosSelecionados = new List<ContaSimba>();
                foreach (var pessoaSimba in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(x => x.PessoaID == pessoaSimba.Documento);
                    var contas = ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID));
                    foreach (var conta in contas)
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(x => x.ContaID == conta.ID && x.PessoaID == pessoaSimba.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoaSimba, conta, titularidade.TipoTitularidade));
                            if (!contasDosSelecionados.Any(c => c.ID == conta.ID))
                            {
                                contasDosSelecionados.Add(conta);
                            }
                        }
                    }
                }
                // Sends exactly the selected transaction rows, with ownership items for all loaded
                // people and every loaded account.
                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(dtTransacoes.SelectedItems.Cast<TransacaoSimba>(), ListaPessoas, titularidades, ListaContas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private async void btnExportarExtrato_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Warns and stops when no row is selected.
                var selecionados = dtTransacoes.SelectedItems;
                if (selecionados.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_uma_transacao_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                var transacoesExportar = selecionados.Cast<TransacaoSimba>();
                _ucProgressBar.InicializarProgressBar(Lang.Label("Exportando_extrato_TP"), 10, true);
                // The export runs on a thread-pool task so the UI thread stays free. An exception
                // thrown inside the task surfaces at the await and lands in the catch below.
                await Task.Run(() => { SimbaHelper.ExportarExtrato(transacoesExportar); });
                _ucProgressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rdQuantidade_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // AtualizarDadosLinhaTemporal reads the new mode from MostrarQuantidade and
                // MostrarVolume.
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtParesTransacoes_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                // Clearing the pair selection restores the full origin/destination transaction list.
                if (dtParesTransacoes.SelectedItems.Count == 0)
                {
                    // ListaTransacoes holds the load's origin/destination list, including
                    // transactions not counted as identified.
                    Transacoes = new ObservableCollection<TransacaoSimba>(ListaTransacoes);
                    return;
                }
                var paresOrigemDestinoSelecionados = dtParesTransacoes.SelectedItems.Cast<ParOrigemDestino>();
                // Transactions from several selected pairs are concatenated in the order the grid
                // lists its selected items.
                var transacoesDosPares = paresOrigemDestinoSelecionados.SelectMany(par => par.TransacoesDoPar);
                Transacoes = new ObservableCollection<TransacaoSimba>(transacoesDosPares);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnLimparSelecao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Empties the person selection. With nobody selected, dtDados_SelectionChanged and
                // AtualizarDadosLinhaTemporal fall back to all pairs and all transactions.
                dtOrigemDestinoTransacoes.SelectedItems.Clear();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


    }
}
