/*
 * Finds the transactions that investigated people exchange with each other and shows them as
 * per-person summaries, origin/destination pairs, grids, charts and a link board.
 * CarregarTransacoesEntreInvestigado is the entry point. It caches the people, accounts,
 * ownerships and transactions, walks each investigated person's accounts to build ResumoTransacoes
 * and ParOrigemDestino objects, and then builds the charts and totals on the UI thread. Grid and
 * combo events then narrow that cached state: selecting people or pairs replaces Transacoes, the
 * filter combos rebuild the timeline through AtualizarDadosLinhaTemporal, and selecting
 * transactions adds earlier and later context rows to TransacoesFiltradas for the board.
 * Context-menu and button handlers pass the current selection, with the investigated people's
 * account ownerships, to ObjetoSimbaHelper or SimbaHelper for other tools or for export.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.DAL;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTransacoesEntreInvestigados : UserControl
    {
        public UCTransacoesEntreInvestigados()
        {
            InitializeComponent();
            // Each control gets its own fresh collections here because the default values
            // registered in the dependency property metadata below are single instances shared by
            // every control of this type; without these assignments, two controls would fill the
            // same lists.
            Pessoas = new ObservableCollection<PessoaSimba>();
            TiposTransacao = new ObservableCollection<TipoTransacao>();
            Transacoes = new ObservableCollection<TransacaoSimba>();
            TransacoesFiltradas = new ObservableCollection<TransacaoSimba>();
        }

        /// <summary>
        /// Investigated people shown in the origin/destination grid and charts; during a load, only
        /// people whose summed MontanteTotalTransacoes is non-zero are added.
        /// </summary>
        public ObservableCollection<PessoaSimba> Pessoas
        {
            get { return (ObservableCollection<PessoaSimba>)GetValue(PessoasProperty); }
            set { SetValue(PessoasProperty, value); }
        }
        private static readonly DependencyProperty PessoasProperty = DependencyProperty.Register(nameof(Pessoas), typeof(ObservableCollection<PessoaSimba>), typeof(UCTransacoesEntreInvestigados), new PropertyMetadata(new ObservableCollection<PessoaSimba>()));

        /// <summary>
        /// Pairs currently displayed; it is only ever replaced with copies of paresOrigemDestino,
        /// either whole or filtered by the selected people, so clearing it leaves the backing list
        /// intact.
        /// </summary>
        public ObservableCollection<ParOrigemDestino> ParesOrigemDestino
        {
            get { return (ObservableCollection<ParOrigemDestino>)GetValue(ParesOrigemDestinoProperty); }
            set { SetValue(ParesOrigemDestinoProperty, value); }
        }
        private static readonly DependencyProperty ParesOrigemDestinoProperty = DependencyProperty.Register(nameof(ParesOrigemDestino), typeof(ObservableCollection<ParOrigemDestino>), typeof(UCTransacoesEntreInvestigados), new PropertyMetadata(new ObservableCollection<ParOrigemDestino>()));

        public ObservableCollection<TipoTransacao> TiposTransacao
        {
            get { return (ObservableCollection<TipoTransacao>)GetValue(TiposTransacaoProperty); }
            set { SetValue(TiposTransacaoProperty, value); }
        }
        private static readonly DependencyProperty TiposTransacaoProperty = DependencyProperty.Register(nameof(TiposTransacao), typeof(ObservableCollection<TipoTransacao>), typeof(UCTransacoesEntreInvestigados), new PropertyMetadata(new ObservableCollection<TipoTransacao>()));

        /// <summary>
        /// Transactions for the transactions grid. The timeline filter, the people-grid selection
        /// and the pair-grid selection each replace the whole collection, while the load loop adds
        /// to it item by item, deduplicated by ID.
        /// </summary>
        public ObservableCollection<TransacaoSimba> Transacoes
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesProperty); }
            set { SetValue(TransacoesProperty, value); }
        }
        private static readonly DependencyProperty TransacoesProperty = DependencyProperty.Register(nameof(Transacoes), typeof(ObservableCollection<TransacaoSimba>), typeof(UCTransacoesEntreInvestigados), new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));

        /// <summary>
        /// Selected transactions plus their earlier and later context rows, in display order; this
        /// is the input to the link board.
        /// </summary>
        public ObservableCollection<TransacaoSimba> TransacoesFiltradas
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesFiltradasProperty); }
            set { SetValue(TransacoesFiltradasProperty, value); }
        }
        private static readonly DependencyProperty TransacoesFiltradasProperty = DependencyProperty.Register(nameof(TransacoesFiltradas), typeof(ObservableCollection<TransacaoSimba>), typeof(UCTransacoesEntreInvestigados), new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));

        /// <summary>
        /// When true, AtualizarTransacoesFiltradas puts up to the number typed in
        /// txtTransacoesAnteriores of earlier transactions ahead of the selection; the load sets it
        /// to true.
        /// </summary>
        public bool MostrarTransacoesAnteriores
        {
            get { return (bool)GetValue(MostrarTransacoesAnterioresProperty); }
            set { SetValue(MostrarTransacoesAnterioresProperty, value); }
        }
        private static readonly DependencyProperty MostrarTransacoesAnterioresProperty = DependencyProperty.Register(nameof(MostrarTransacoesAnteriores), typeof(bool), typeof(UCTransacoesEntreInvestigados));

        /// <summary>
        /// When true, AtualizarTransacoesFiltradas appends up to the number typed in
        /// txtTransacoesPosteriores of later transactions after the selection; the load sets it to
        /// true.
        /// </summary>
        public bool MostrarTransacoesPosteriores
        {
            get { return (bool)GetValue(MostrarTransacoesPosterioresProperty); }
            set { SetValue(MostrarTransacoesPosterioresProperty, value); }
        }
        private static readonly DependencyProperty MostrarTransacoesPosterioresProperty = DependencyProperty.Register(nameof(MostrarTransacoesPosteriores), typeof(bool), typeof(UCTransacoesEntreInvestigados));

        /// <summary>
        /// Chooses the quantity chart over the volume chart. AtualizarDadosLinhaTemporal reads it
        /// once as a snapshot to decide which dictionary to fill, and again when drawing.
        /// </summary>
        public bool MostrarQuantidade
        {
            get { return (bool)GetValue(MostrarQuantidadeProperty); }
            set { SetValue(MostrarQuantidadeProperty, value); }
        }
        private static readonly DependencyProperty MostrarQuantidadeProperty = DependencyProperty.Register(nameof(MostrarQuantidade), typeof(bool), typeof(UCTransacoesEntreInvestigados));

        /// <summary>
        /// Checked only when MostrarQuantidade is false; if neither is true, the timeline chart
        /// keeps its previous series.
        /// </summary>
        public bool MostrarVolume
        {
            get { return (bool)GetValue(MostrarVolumeProperty); }
            set { SetValue(MostrarVolumeProperty, value); }
        }
        private static readonly DependencyProperty MostrarVolumeProperty = DependencyProperty.Register(nameof(MostrarVolume), typeof(bool), typeof(UCTransacoesEntreInvestigados));

        /// <summary>
        /// Deferred LINQ query over the list passed to the load: investigated people ordered by
        /// Nome. It reruns its filter and sort on each enumeration, so later changes to that list
        /// show through.
        /// </summary>
        private IEnumerable<PessoaSimba> ListaPessoas { get; set; }
        /// <summary>
        /// Accounts and ownerships are kept exactly as passed to the load; the send handlers join
        /// them to build ownership lists, and the account total reads the accounts.
        /// </summary>
        private IEnumerable<ContaSimba> ListaContas { get; set; }
        private IEnumerable<Titularidade> ListaTitularidades { get; set; }
        /// <summary>
        /// Transactions already filtered by origin/destination, kept from the last load.
        /// </summary>
        private IQueryable<TransacaoSimba> ListaTransacoes { get; set; }
        /// <summary>
        /// The Transacoes collection as it stood at the end of the load; the pair grid restores a
        /// copy of it when its selection is cleared.
        /// </summary>
        private IEnumerable<TransacaoSimba> TransacoesOriginal { get; set; }
        private UCProgressBar _ucProgressBar { get; set; }

        /// <summary>
        /// Every pair built by the last load, in creation order; each person's local dictionary is
        /// merged into it only after that person's loop ends.
        /// </summary>
        private List<ParOrigemDestino> paresOrigemDestino { get; set; } = new List<ParOrigemDestino>();
        /// <summary>
        /// Items for the nature filter combo; the Tipo of the selected item is passed to
        /// SimbaHelper's filtering and grouping calls.
        /// </summary>
        public List<ItemFiltroNaturezaTransacao> FiltrosNatureza { get; set; } = new List<ItemFiltroNaturezaTransacao>() { new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Todos), new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Credito), new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Debito), new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.CreditoOrigemDestino), new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.DebitoOrigemDestino) };
        /// <summary>
        /// Items for the date-grouping combo; each Tipo selects one branch of the switch in
        /// AtualizarDadosLinhaTemporal.
        /// </summary>
        public List<ItemFiltroAgrupamentoData> FiltrosData { get; set; } = new List<ItemFiltroAgrupamentoData>() { new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Dia), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.DiaDaSemana), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Mes), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Bimestre), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Trimestre), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Semestre), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Ano), new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.MesAno) };
        /// <summary>
        /// Builds the per-person summaries and the origin/destination pairs, then fills the grids,
        /// charts and totals. The cached lists are replaced on every call; only the progress bar
        /// is kept from the first call. listaPessoas is also read directly, in the counterpart
        /// match. UI collections are touched only inside Dispatcher.Invoke, so the loop itself can
        /// run off the UI thread.
        /// </summary>
        internal void CarregarTransacoesEntreInvestigado(List<PessoaSimba> listaPessoas, List<ContaSimba> listaContas, List<Titularidade> listaTitularidades, List<TransacaoSimba> listaTransacoes, UCProgressBar ucProgressBar = null)
        {

            ListaPessoas = listaPessoas.Where(p => p.Investigado).OrderBy(p => p.Nome);
            ListaContas = listaContas;
            ListaTitularidades = listaTitularidades;
            ListaTransacoes = SimbaHelper.GetTransacoesFiltradasPorOrigemDestino(listaTransacoes);

            if (_ucProgressBar == null)
            {
                _ucProgressBar = ucProgressBar;
            }

            // Invoke blocks until the UI thread has run the delegate, so the displayed collections
            // are empty before the loop starts refilling Pessoas and Transacoes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Pessoas.Clear();
                TiposTransacao.Clear();
                Transacoes.Clear();
                _ucProgressBar.AtualizarProgresso(Lang.Label("Calculando_transacoes_por_envolvido_Origem_Destino"));
            });

            // Pair numbers and the person counter restart at 1 on every load; contadorDePares
            // grows across all people, so Numero is unique within one load.
            paresOrigemDestino.Clear();
            int contadorDePares = 1;
            int contadorInvestigados = 1;
            // Count() enumerates the deferred ListaPessoas query once here, and its result sets
            // the progress bar maximum.
            var total = ListaPessoas.Count();

            Application.Current.Dispatcher.Invoke(() =>
            {
                _ucProgressBar.InicializarProgressBar(Lang.Label("Somando_transacoes_dos_envolvidos_TP"), total, false);
            });

            // People are processed in Nome order, which decides who becomes PessoaA of a pair and
            // the order in which pair numbers are given out.
            foreach (var pessoa in ListaPessoas)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _ucProgressBar.AtualizarProgresso(Lang.Label("Somando_transacoes_de_P0_P1_P2", pessoa.Nome, contadorInvestigados, total));
                });

                ResumoTransacoes resumo = new ResumoTransacoes();

                // Deferred: the IDs of the accounts this person holds, matched by PessoaID against
                // Documento; it is re-evaluated each time it is enumerated below.
                var idsContasTitulares = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento).Select(t => t.ContaID);
                // Keeps transactions on those accounts whose counterpart is not the person
                // themself, judged by Nome or by Documento as text; for example, a transfer
                // between two of the person's own accounts that carries their own name is dropped
                // here.
                var transacoesContasTitulares = ListaTransacoes.Where(t => idsContasTitulares.Contains(t.IdConta) && t.Nome != pessoa.Nome && pessoa.Documento.ToString() != t.CPF_CNPJ);

                // Keyed by the counterpart's Documento, so every transaction with the same
                // counterpart lands in one pair for this person; the dictionary is local, so the
                // reverse-pair check does not see these pairs until the merge after the loop.
                Dictionary<double, ParOrigemDestino> parOrigemDestInvestigadosLocal = new Dictionary<double, ParOrigemDestino>();
                PessoaSimba pessoaB = null;
                foreach (var item in transacoesContasTitulares)
                {
                    // The counterpart must match someone in the full list passed in, investigated
                    // or not, by name or by document text; the lookup below then keeps only
                    // investigated counterparts.
                    if (idsContasTitulares.Any(x => x == item.IdConta) && listaPessoas.Any(p => p.Nome == item.Nome || p.Documento.ToString() == item.CPF_CNPJ))
                    {
                        ParOrigemDestino par = null;
                        // Takes the first investigated person, in Nome order, whose name or
                        // document matches; a null result means the counterpart is not
                        // investigated and the transaction is passed over.
                        pessoaB = ListaPessoas.FirstOrDefault(p => p.Nome == item.Nome || p.Documento.ToString() == item.CPF_CNPJ);
                        if (pessoaB != null)
                        {
                            var isPessoaComCPFouNomeVazio = item.CPF_CNPJ == pessoa.Documento.ToString() || item.Nome == pessoa.Nome;
                            // A pair is skipped when the counterpart is already PessoaA of a pair
                            // built earlier whose PessoaB is the current person. Transfers in both
                            // directions therefore end up in one pair. Example: if X is processed first and creates
                            // pair (X, Y), then when Y is processed, X is PessoaA of that pair, so
                            // Y gets no (Y, X) pair.
                            var pessoaJaAdicionadaEmOutroPar = paresOrigemDestino.Any(par => par.PessoaA.Documento == pessoaB.Documento && par.PessoaB.Documento == pessoa.Documento);
                            if (!isPessoaComCPFouNomeVazio)
                            {
                                if (!pessoaJaAdicionadaEmOutroPar)
                                {
                                    // The first transaction with a given counterpart creates the
                                    // pair and takes the next number, and later ones reuse it.
                                    // Example: X has two transactions to Y and then one to Z, so X
                                    // gets pair (X,Y) numbered n and pair (X,Z) numbered n+1.
                                    if (parOrigemDestInvestigadosLocal.ContainsKey(pessoaB.Documento))
                                    {
                                        par = parOrigemDestInvestigadosLocal[pessoaB.Documento];
                                    }
                                    else
                                    {
                                        par = new ParOrigemDestino() { Numero = contadorDePares, PessoaA = pessoa, PessoaB = pessoaB };
                                        parOrigemDestInvestigadosLocal.Add(pessoaB.Documento, par);
                                        contadorDePares++;
                                    }

                                    // A transaction that matches one already in this pair on
                                    // NumeroDocumento and DataHora is counted nowhere, so a
                                    // statement line seen twice adds only once.
                                    if (!par.TransacoesDoPar.Any(t => t.NumeroDocumento == item.NumeroDocumento && t.DataHora == item.DataHora))
                                    {
                                        // These overall totals are taken before the identification
                                        // check below, so they include transactions that are then
                                        // skipped.
                                        resumo.MontanteTotalTransacoes += item.Valor;
                                        resumo.ContagemTotalTransacoes++;

                                        // Any Natureza other than "C" is counted as debit here,
                                        // whereas MontarResumoDeTransacoesPorTipo counts only "D"
                                        // as debit.
                                        if (item.Natureza == "C")
                                        {
                                            resumo.MontanteTotalTransacoesCredito += item.Valor;
                                            resumo.ContagemTotalTransacoesCredito++;
                                        }
                                        else
                                        {
                                            resumo.MontanteTotalTransacoesDebito += item.Valor;
                                            resumo.ContagemTotalTransacoesDebito++;
                                        }

                                        // A transaction is treated as unidentified when its
                                        // counterpart account, agency and bank numbers do not all
                                        // have more than one character as text and it has neither
                                        // CPF_CNPJ nor Nome. Example: a NumeroConta_OD whose text
                                        // is "0" has length 1, so with an empty document and name
                                        // the transaction is skipped.
                                        bool ignorar = false;
                                        if (!(item.NumeroConta_OD.ToString()?.Length > 1 && item.NumeroAgencia_OD.ToString()?.Length > 1 && item.NumeroBanco_OD.ToString()?.Length > 1)
                                            && string.IsNullOrEmpty(item.CPF_CNPJ) && string.IsNullOrEmpty(item.Nome))
                                        {
                                            ignorar = true;
                                        }

                                        if (ignorar)
                                        {
                                            // Skipping here leaves the transaction in the overall
                                            // totals above but out of the identified totals, the
                                            // pair and Transacoes.
                                            continue;
                                        }

                                        // resumo.Transacoes is deduplicated by ID, unlike the pair
                                        // check above, which compares NumeroDocumento and
                                        // DataHora.
                                        if (!resumo.Transacoes.Any(t => t.ID == item.ID))
                                        {
                                            resumo.Transacoes.Add(item);
                                        }

                                        // The identified totals feed the pair chart, its Y scale
                                        // and the quantity and volume totals shown after the loop.
                                        resumo.MontanteTotalTransacoesIdentificado += item.Valor;
                                        resumo.ContagemTotalTransacoesIdentificado++;
                                        par.MontanteTotalTransacoesIdentificado += item.Valor;
                                        par.ContagemTotalTransacoesIdentificado++;
                                        if (item.Natureza == "C")
                                        {
                                            resumo.MontanteTotalTransacoesCreditoIdentificado += item.Valor;
                                            resumo.ContagemTotalCreditoIdentificado++;
                                            par.MontanteTotalTransacoesCreditoIdentificado += item.Valor;
                                            par.ContagemTotalCreditoIdentificado++;
                                        }
                                        else
                                        {
                                            resumo.MontanteTotalTransacoesDebitoIdentificado += item.Valor;
                                            resumo.ContagemTotalDebitoIdentificado++;
                                            par.MontanteTotalTransacoesDebitoIdentificado += item.Valor;
                                            par.ContagemTotalDebitoIdentificado++;
                                        }
                                        // Adding to TransacoesDoPar only after counting is what
                                        // lets the duplicate check above recognise this
                                        // transaction the next time it appears.
                                        par.TransacoesDoPar.Add(item);

                                        // Transacoes is bound to the UI, so it is updated on the
                                        // UI thread. It is deduplicated by ID because the same
                                        // transaction can arrive from more than one person's loop,
                                        // for example when two investigated people hold the same
                                        // account.
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            if (!Transacoes.Any(t => t.ID == item.ID))
                                            {
                                                Transacoes.Add(item);
                                            }
                                        });
                                    }
                                }
                            }
                        }
                    }
                }

                // Merged only now, so people processed later see this person's pairs in the
                // reverse-pair check.
                paresOrigemDestino.AddRange(parOrigemDestInvestigadosLocal.Values);

                // Every person gets the summary, including those left out of Pessoas.
                pessoa.ResumoTransacoes = resumo;
                // People whose overall total sums to 0, including those with no counted
                // transaction, are not shown.
                if (resumo.MontanteTotalTransacoes != 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Pessoas.Add(pessoa);
                    });
                }
                contadorInvestigados++;
            }

            // The chart and total builders read Pessoas, ParesOrigemDestino and Transacoes, so
            // they run after the loop and on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A new collection sorted by Numero replaces the property, so the pair grid lists
                // pairs in creation order.
                ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino.OrderBy(par => par.Numero));
                // MontarResumoDeTransacoesPorTipo must run before AtualizarDadosLinhaTemporal,
                // because it reads Transacoes and the latter replaces Transacoes with its filtered
                // result.
                MontarResumoDeTransacoesPorTipo();
                MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                MontarGraficoVolumeDeTransacoesOrigemDestino();
                AtualizarDadosLinhaTemporal();
                // These flags are set after AtualizarDadosLinhaTemporal has run, so that call used
                // their earlier values.
                MostrarTransacoesAnteriores = true;
                MostrarTransacoesPosteriores = true;
                MostrarQuantidade = true;
                // Pessoas holds every non-zero total, but only totals above 0 are counted here.
                ucTotalInvestigadosComTransacoes.Valor = Pessoas.Count(p => p.ResumoTransacoes.MontanteTotalTransacoes > 0).ToString();
                // Counted over all accounts passed in that are flagged ComMovimentacao and
                // Investigado, independent of the pairs found above.
                ucTotalContasComTransacoes.Valor = ListaContas.Count(c => c.ComMovimentacao && c.Investigado).ToString();
                // Both totals use the identified figures, so skipped unidentified transactions are
                // left out.
                ucQuantidadeTransacoes.Valor = Pessoas.Sum(p => p.ResumoTransacoes.ContagemTotalTransacoesIdentificado).ToString();
                ucVolumeTransacoes.Valor = StringHelper.FormatarTextoMonetario(Pessoas.Sum(t => t.ResumoTransacoes.MontanteTotalTransacoesIdentificado));
                // Keeps a reference to the collection that AtualizarDadosLinhaTemporal has just
                // installed; the pair grid restores a copy of it when its selection is cleared.
                TransacoesOriginal = Transacoes;
            });
        }

        /// <summary>
        /// Both people charts get the same sequence, ordered by overall total. The Y scale uses the
        /// largest identified credit amount, or 0 when Pessoas is empty, because Max throws on an
        /// empty sequence.
        /// </summary>
        private void MontarGraficoVolumeDeTransacoesOrigemDestino()
        {            
            chtCreditoOrigemDestinoTransacoes.ItemsSource = Pessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);
            chtDebitoOrigemDestinoTransacoes.ItemsSource = Pessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(Pessoas.Count > 0 ? Pessoas.Max(p => p.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado) : 0, lbEixoYOrigemDestinoTransacoes);
        }

        /// <summary>
        /// Both pair charts get the pairs ordered by identified total, and the Y scale uses the
        /// largest one; the Count guard stops Max from throwing when no pair is shown.
        /// </summary>
        private void MontarGraficoVolumeDeTransacoesPorParesOrigemDestino()
        {
            chtCreditoParesOrigemDestino.ItemsSource = ParesOrigemDestino.OrderByDescending(p => p.MontanteTotalTransacoesIdentificado);
            chtDebitoParesOrigemDestino.ItemsSource = ParesOrigemDestino.OrderByDescending(p => p.MontanteTotalTransacoesIdentificado);
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(ParesOrigemDestino.Count > 0 ? ParesOrigemDestino.Max(p => p.MontanteTotalTransacoesIdentificado) : 0, lbEixoYParesOrigemDestino);
        }

        private void MontarResumoDeTransacoesPorTipo()
        {
            TiposTransacao.Clear();
            TiposTransacao.Add(new TipoTransacao() { Nome = Lang.Label("Todos") });
            foreach (var grupoTransacoesPorTipo in Transacoes.GroupBy(t => t.Tipo))
            {
                TipoTransacao tipo = new TipoTransacao()
                {
                    Nome = grupoTransacoesPorTipo.Key,
                    Quantidade = grupoTransacoesPorTipo.Count(),
                    Total = grupoTransacoesPorTipo.Sum(x => x.Valor),
                    Credito = grupoTransacoesPorTipo.Where(x => x.Natureza == "C").Sum(x => x.Valor),
                    Debito = grupoTransacoesPorTipo.Where(x => x.Natureza == "D").Sum(x => x.Valor),
                };

                TiposTransacao.Add(tipo);
            }
        }

        /// <summary>
        /// Rebuilds the timeline chart and the filtered Transacoes. Selection, combo values and
        /// MostrarQuantidade are read inside Dispatcher.Invoke because WPF dependency objects may
        /// only be accessed on the thread that created them; the grouping works on locals and does
        /// not need the UI thread. The load, the combo handler, the radio handler and the
        /// people-grid handler all call it.
        /// </summary>
        private void AtualizarDadosLinhaTemporal()
        {
            // The combos can be null before the XAML has created them, and ListaTransacoes stays
            // null until the first load; in either case there is nothing to draw.
            if (cbFiltroNatureza == null || cbFiltroTipoTransacao == null || cbAgrupamentoData == null)
            {
                return;
            }

            if (ListaTransacoes == null)
            {
                return;
            }

            IEnumerable<TransacaoSimba> listaTransacoes = Enumerable.Empty<TransacaoSimba>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                // With people selected, only their transactions are grouped; otherwise all
                // transactions from the last load are grouped.
                if (dtOrigemDestinoTransacoes.SelectedItems.Count != 0)
                {
                    listaTransacoes = SimbaHelper.GetTransacoesDosInvestigados(dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>());
                }
                else
                {
                    listaTransacoes = ListaTransacoes;
                }
            });

            var mostrarQuantidade = false;
            Dictionary<string, int> agrupamento = new Dictionary<string, int>();
            Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamentoValores = new Dictionary<string, ItemGraficoTransacoesAgrupadas>();
            ItemFiltroNaturezaTransacao filtroNatureza = null;
            ItemFiltroAgrupamentoData filtroData = null;
            var tipoLancamento = string.Empty;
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

                // Transacoes is replaced by the nature- and type-filtered subset of the same
                // source; the grouping below does not use this result and instead filters each
                // group itself with the same arguments.
                Transacoes = SimbaHelper.FiltrarTransacoesFinanceiras(listaTransacoes, filtroNatureza.Tipo, tipoLancamento);
                // Copied into a local so the switch below can read it without touching the
                // dependency property.
                mostrarQuantidade = MostrarQuantidade;
            });

            // Each branch fills only one of the two dictionaries, chosen by mostrarQuantidade;
            // Dictionary.Add throws on a repeated key, so the labels of each grouping must be
            // distinct.
            switch (filtroData.Tipo)
            {
                // Groups by day of the month only, merging months and years, so transactions on 5
                // March and 5 June share bucket "5"; only days that occur in the data appear.
                case FiltroAgrupamentoData.Dia:
                    foreach (var grupoData in listaTransacoes.GroupBy(x => x.DataHora.Day).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(grupoData.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(grupoData.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                    }
                    break;

                // Buckets are ordered by DayOfWeek value, so Sunday (0) comes first; the helper
                // turns each value into a label.
                case FiltroAgrupamentoData.DiaDaSemana:
                    foreach (var grupoData in listaTransacoes.GroupBy(x => x.DataHora.DayOfWeek).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(StringHelper.GetStringDiaDoMes(grupoData.Key), SimbaHelper.GetContagemDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(StringHelper.GetStringDiaDoMes(grupoData.Key), SimbaHelper.GetSomaDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                    }
                    break;

                // Months are merged across years, so January of every year shares one bucket.
                case FiltroAgrupamentoData.Mes:
                    foreach (var grupoData in listaTransacoes.GroupBy(x => x.DataHora.Month).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(StringHelper.GetStringMes(grupoData.Key), SimbaHelper.GetContagemDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(StringHelper.GetStringMes(grupoData.Key), SimbaHelper.GetSomaDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                    }
                    break;

                // i takes 1, 3, 5, 7, 9 and 11, so six two-month buckets are always produced, even
                // empty ones, unlike the GroupBy branches, which show only periods with data.
                // Example: i = 5 collects May and June into bimester 3.
                case FiltroAgrupamentoData.Bimestre:
                    int contadorBimestre = 1;
                    for (int i = 1; i < 12; i += 2)
                    {
                        var transacoesBimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesBimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(StringHelper.GetStringBimestre(contadorBimestre), SimbaHelper.GetContagemDeItensFiltrados(transacoesBimestre, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(StringHelper.GetStringBimestre(contadorBimestre), SimbaHelper.GetSomaDeItensFiltrados(transacoesBimestre, filtroNatureza.Tipo, tipoLancamento));
                        }

                        contadorBimestre++;
                    }

                    break;

                // i takes 1, 4, 7 and 10, giving four quarters that are always produced; for
                // example, i = 10 collects October to December into quarter 4.
                case FiltroAgrupamentoData.Trimestre:
                    int contadorTrimestre = 1;
                    for (int i = 1; i < 11; i += 3)
                    {
                        var transacoesTrimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        transacoesTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2));
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(StringHelper.GetStringTrimestre(contadorTrimestre), SimbaHelper.GetContagemDeItensFiltrados(transacoesTrimestre, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(StringHelper.GetStringTrimestre(contadorTrimestre), SimbaHelper.GetSomaDeItensFiltrados(transacoesTrimestre, filtroNatureza.Tipo, tipoLancamento));
                        }

                        contadorTrimestre++;
                    }
                    break;

                // i takes 1 and 7, so two half-years are built, months 1 to 6 and months 7 to 12,
                // each always produced.
                case FiltroAgrupamentoData.Semestre:
                    int contador = 1;
                    var transacoesSemestre = new List<TransacaoSimba>();
                    for (int i = 1; i < 12; i += 6)
                    {
                        transacoesSemestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2));
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 3));
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 4));
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 5));
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(StringHelper.GetStringSemestre(contador), SimbaHelper.GetContagemDeItensFiltrados(transacoesSemestre, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(StringHelper.GetStringSemestre(contador), SimbaHelper.GetSomaDeItensFiltrados(transacoesSemestre, filtroNatureza.Tipo, tipoLancamento));
                        }

                        contador++;
                    }

                    transacoesSemestre.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == 12));
                    break;

                // One bucket per calendar year, in ascending order.
                case FiltroAgrupamentoData.Ano:
                    foreach (var grupoData in listaTransacoes.GroupBy(x => x.DataHora.Year).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(grupoData.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(grupoData.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                    }
                    break;

                // Sorting by date before grouping puts the groups in chronological order, because
                // GroupBy keeps the order in which keys first occur; the key text comes from
                // DataHoraHelper.
                case FiltroAgrupamentoData.MesAno:
                    foreach (var grupoData in listaTransacoes.OrderBy(x => x.DataHora).GroupBy(x => DataHoraHelper.GetDataAbreviadaPorMesAno(x.DataHora)))
                    {
                        if (mostrarQuantidade)
                        {
                            agrupamento.Add(grupoData.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }
                        else
                        {
                            agrupamentoValores.Add(grupoData.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupoData, filtroNatureza.Tipo, tipoLancamento));
                        }

                    }
                    break;
                default:
                    break;
            }

            // Drawing uses the current flag values rather than the snapshot; if neither flag is
            // set, nothing is redrawn.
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

        private void GerarGraficoVolumeTransacoes(Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamento)
        {
            // The number of series tells which chart is currently built: two series for volume
            // (credit and debit), one for quantity. When it already matches, only the data source
            // is swapped and the Y axis scale is recomputed.
            if (chtGraficoTransacoes.Series.Count == 2)
            {
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
                chtGraficoTransacoes.Series[1].ItemsSource = agrupamento;
                // The Y scale is based on the largest credit plus debit of a single bucket; with
                // an empty dictionary, Max throws and the exception reaches the caller's catch.
                GraficoHelper.AjustarEscalaDoEixoYDeGrafico(agrupamento.Values.Max(x => x.SomaDebito + x.SomaCredito), lbEixoYTransacoes);
                return;
            }

            // Any previous series, such as the single quantity series, is removed before the two
            // volume series are built.
            chtGraficoTransacoes.Series.Clear();
            // Both series bind X to the dictionary Key and Y to a member of the
            // ItemGraficoTransacoesAgrupadas value, so one dictionary drives the credit and debit
            // columns of every bucket.
            ColumnSeries columnSeriesCredito = new ColumnSeries()
            {
                Margin = new Thickness(0),
                CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,

                EnableAnimation = false,
                Interior = (SolidColorBrush)new BrushConverter().ConvertFrom("#8ad290"),
                Label = Lang.Label("Credito"),
                XBindingPath = "Key",
                YBindingPath = "Value.SomaCredito",
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    Margin = new Thickness(0),
                    Background = System.Windows.Media.Brushes.Transparent,
                    FontSize = 9,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    LabelPosition = AdornmentsLabelPosition.Auto,
                    SegmentLabelContent = LabelContent.LabelContentPath,
                    LabelTemplate = chtGraficoTransacoes.Resources["templateColunaCredito"] as DataTemplate,
                    ShowLabel = true
                },
                ItemsSource = agrupamento
            };

            chtGraficoTransacoes.Series.Add(columnSeriesCredito);
            ColumnSeries columnSeriesDebito = new ColumnSeries()
            {
                Margin = new Thickness(0),
                CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                EnableAnimation = false,
                Interior = (SolidColorBrush)new BrushConverter().ConvertFrom("#ffa7a6"),
                Label = Lang.Label("Debito"),
                XBindingPath = "Key",
                YBindingPath = "Value.SomaDebito",
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    Margin = new Thickness(0),
                    Background = System.Windows.Media.Brushes.Transparent,
                    FontSize = 9,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    LabelPosition = AdornmentsLabelPosition.Auto,
                    SegmentLabelContent = LabelContent.LabelContentPath,
                    LabelTemplate = chtGraficoTransacoes.Resources["templateColunaDebito"] as DataTemplate,
                    ShowLabel = true
                },
                ItemsSource = agrupamento
            };

            chtGraficoTransacoes.Series.Add(columnSeriesDebito);

            // Volume mode shows 4 buckets at a time against 8 in quantity mode, and the legend is
            // shown because there are two series to tell apart.
            lbEixoXData.AutoScrollingDelta = 4;
            legendaAgrupamento.Visibility = Visibility.Visible;
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(agrupamento.Values.Max(x => x.SomaDebito + x.SomaCredito), lbEixoYTransacoes);
        }

        private void GerarGraficoQuantidadeTransacoes(Dictionary<string, int> agrupamento)
        {
            // One series means the quantity chart is already built, so only the data source
            // changes; the axis format and header set further down remain from that first build.
            if (chtGraficoTransacoes.Series.Count == 1)
            {
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
                return;
            }

            chtGraficoTransacoes.Series.Clear();
            // Y binds to the dictionary Value, which is the count, and the column labels show that
            // value directly.
            ColumnSeries columnSeries = new ColumnSeries()
            {
                Margin = new Thickness(0),
                CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                EnableAnimation = false,
                Interior = Application.Current.Resources["CorSimba"] as SolidColorBrush,
                Label = Lang.Label("Quantidade"),
                XBindingPath = "Key",
                YBindingPath = "Value",
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    Margin = new Thickness(0),
                    Background = System.Windows.Media.Brushes.Transparent,
                    FontSize = 9,
                    LabelPosition = AdornmentsLabelPosition.Auto,
                    SegmentLabelContent = LabelContent.YValue,
                    ShowLabel = true
                },
                ItemsSource = agrupamento
            };

            chtGraficoTransacoes.Series.Add(columnSeries);
            lbEixoXData.AutoScrollingDelta = 8;
            legendaAgrupamento.Visibility = Visibility.Collapsed;
            lbEixoYTransacoes.LabelFormat = "0";
            lbEixoYTransacoes.Header = Lang.Label("Quantidade");
        }

        /// <summary>
        /// Sends TransacoesFiltradas, with the investigated people and all accounts, to the board
        /// and reapplies the LequeDelimitado layout on every call.
        /// </summary>
        private void MontarBoardDeTransacoes()
        {

            var (entidades, ligacoes) = ObjetoSimbaHelper.GetListaTransacoes(TransacoesFiltradas, ListaPessoas, ListaContas, true);
            ucBoard.AtualizarDadosNoBoard(entidades, ligacoes);
            ucBoard.SetLayout(FormatosDiagrama.LequeDelimitado);
        }

        /// <summary>
        /// Rebuilds TransacoesFiltradas from the transactions-grid selection and redraws the board.
        /// Row colours of the previous set are reset first, because the same TransacaoSimba objects
        /// can come back in a different role. When nothing is selected, it returns after clearing
        /// and leaves the board as it was.
        /// </summary>
        private void AtualizarTransacoesFiltradas()
        {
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

            int total = transacoesSelecionadas.Count();
            if (total.Equals(0))
            {
                return;
            }

            // Context rows are chosen by date relative to the whole selection: earlier means
            // before the earliest selected DataHora, and later means after the latest.
            var dataMenor = transacoesSelecionadas.Min(t => t.DataHora);
            var dataMaior = transacoesSelecionadas.Max(t => t.DataHora);
            if (MostrarTransacoesAnteriores)
            {
                // The counts come from the text boxes; text that is not a whole number makes
                // Convert.ToInt32 throw, and the calling handler shows the message.
                var quantidade = Convert.ToInt32(txtTransacoesAnteriores.Text);
                for (int i = 0; i < quantidade; i++)
                {
                    // Candidates are taken from the current Transacoes, nearest first. Example:
                    // selection dated day 10, earlier rows on days 9, 8 and 7, count 2: day 9 is
                    // inserted at 0 and day 8 at 1, so they lead the list nearest first.
                    var transacoesAnteriores = Transacoes.Where(t => t.DataHora < dataMenor).OrderByDescending(t => t.DataHora).ToList();
                    if (transacoesAnteriores.Count == 0 || transacoesAnteriores.Count <= i)
                    {
                        break;
                    }

                    TransacaoSimba transacao = transacoesAnteriores[i];
                    if (transacao != null)
                    {
                        transacao.SetCorLinha("#d03a2d");
                        TransacoesFiltradas.Insert(i, transacao);
                    }
                }
            }

            // Selected rows follow the earlier ones in grid selection order, with the default row
            // colour.
            foreach (var transacao in transacoesSelecionadas)
            {
                transacao.SetCorLinha("#1e1e1e");
                TransacoesFiltradas.Add(transacao);
            }

            if (MostrarTransacoesPosteriores)
            {
                // quantidade is an end index. Example: with 3 rows present and a count of 2, i
                // runs through 3 and 4, takes the first and second later transactions, and
                // Insert(i) appends them in date order.
                var quantidade = Convert.ToInt32(txtTransacoesPosteriores.Text) + TransacoesFiltradas.Count;
                var indiceParaAdicionar = TransacoesFiltradas.Count;
                for (int i = indiceParaAdicionar; i < quantidade; i++)
                {
                    var transacoesPosteriores = Transacoes.Where(t => t.DataHora > dataMaior).OrderBy(t => t.DataHora).ToList();
                    var posicao = i - indiceParaAdicionar;
                    if (transacoesPosteriores.Count == 0 || transacoesPosteriores.Count <= posicao)
                    {
                        break;
                    }

                    TransacaoSimba transacao = transacoesPosteriores[posicao];
                    if (transacao != null)
                    {
                        transacao.SetCorLinha("#878595");
                        TransacoesFiltradas.Insert(i, transacao);
                    }

                }
            }

            MontarBoardDeTransacoes();
        }

        /// <summary>
        /// Returns the transactions of every pair in which a selected person is PessoaA or PessoaB;
        /// the result is deferred and reads paresOrigemDestino when it is enumerated.
        /// </summary>
        private IEnumerable<TransacaoSimba> GetTransacoesDosPares(IEnumerable<PessoaSimba> pessoasSelecionadas)
        {
            var documentos = pessoasSelecionadas.Select(p => p.Documento);
            return paresOrigemDestino
                    .Where(par => documentos.Any(p => p == par.PessoaA.Documento) || documentos.Any(p => p == par.PessoaB.Documento))
                    .SelectMany(par => par.TransacoesDoPar);
        }
        /// <summary>
        /// Sends every loaded transaction, not just a selection, after confirmation; only No on the
        /// first question or Cancel on the second stops it. The ownership list has one entry per
        /// investigated person and held account, while contasEnvio keeps each account once even
        /// when several investigated people hold it.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            var respostaEnvio = CbMessageBox.Show(Lang.Message("Voce_esta_enviando_todas_as_transacoes_financeiras_para_uma_ferramenta_de_analise_e_esta_operacao_pode_demorar_Deseja_continuar"), Lang.Label("Simba"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
            if (respostaEnvio == MessageBoxResult.No)
            {
                return;
            }

            respostaEnvio = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"), Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
            if (respostaEnvio == MessageBoxResult.Cancel)
            {
                return;
            }

            List<ItemTitularidadeSimba> titularidadesEnvio = new List<ItemTitularidadeSimba>();
            List<ContaSimba> contasEnvio = new List<ContaSimba>();
            foreach (var pessoa in ListaPessoas)
            {
                var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                // Accounts held by this person, matched through the ContaID of their Titularidade
                // records.
                foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        titularidadesEnvio.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                        if (!contasEnvio.Any(c => c.ID == conta.ID))
                        {
                            contasEnvio.Add(conta);
                        }
                    }
                }
            }

            ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(ListaTransacoes, ListaPessoas, titularidadesEnvio, contasEnvio, ferramenta);
        }

        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {

                // Clearing the displayed collection does not touch paresOrigemDestino, because an
                // ObservableCollection built from a sequence holds its own copy of the items.
                ParesOrigemDestino.Clear();
                // With no selection, the full pair list is restored and the charts and type
                // summary are rebuilt; Transacoes and the timeline are left as they were.
                if (dtOrigemDestinoTransacoes.SelectedItems.Count == 0)
                {
                    ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino);
                    MontarGraficoVolumeDeTransacoesOrigemDestino();
                    MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                    MontarResumoDeTransacoesPorTipo();
                    return;
                }

                var investigados = dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>();
                var documentos = investigados.Select(p => p.Documento);
                // A pair is kept when either of its people is selected, so selecting X shows both
                // (X,Y) and (Z,X).
                ParesOrigemDestino = new ObservableCollection<ParOrigemDestino>(paresOrigemDestino.Where(par => documentos.Any(p => p == par.PessoaA.Documento) || documentos.Any(p => p == par.PessoaB.Documento)));
                // Transacoes is first set to the kept pairs' transactions so the type summary
                // counts only those; AtualizarDadosLinhaTemporal then replaces it again with the
                // filtered transactions of the selected people.
                Transacoes = new ObservableCollection<TransacaoSimba>(ParesOrigemDestino.SelectMany(par => par.TransacoesDoPar));
                MontarGraficoVolumeDeTransacoesOrigemDestino();
                MontarGraficoVolumeDeTransacoesPorParesOrigemDestino();
                // The type-combo handler is detached while TiposTransacao is cleared and refilled,
                // so those changes do not each rebuild the timeline; it is rebuilt once
                // afterwards.
                cbFiltroTipoTransacao.SelectionChanged -= cbFiltroNatureza_SelectionChanged;
                MontarResumoDeTransacoesPorTipo();
                cbFiltroTipoTransacao.SelectionChanged += cbFiltroNatureza_SelectionChanged;
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception ex)
            {
                // Exceptions from any step are shown to the user instead of being propagated, and
                // the state stays as far as the steps got.
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Zooming is delegated to the helper for the chart that raised the event.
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
                AtualizarTransacoesFiltradas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// This handler is also attached to the type combo, as the detach and attach pairs show;
        /// any selection change rebuilds the timeline.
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

        /// <summary>
        /// A new context menu is built on every right-click, with one submenu holding five tools;
        /// each item is wired to miEnviarDadosInvestigados, which reads the chosen Ferramenta back
        /// from the item's Tag.
        /// </summary>
        private void dtOrigemDestinoTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtOrigemDestinoTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var itemEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), itemEnviarPara, "AnaliseDeVinculos_Cor", miEnviarDadosInvestigados, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), itemEnviarPara, "Mapa_Cor", miEnviarDadosInvestigados, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), itemEnviarPara, "Grafico_Cor", miEnviarDadosInvestigados, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), itemEnviarPara, "Conjuntos_Cor", miEnviarDadosInvestigados, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), itemEnviarPara, "PadroesTemporais_Cor", miEnviarDadosInvestigados, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the transactions of the pairs that involve the selected people, together with the
        /// ownership records of all investigated people.
        /// </summary>
        private void miEnviarDadosInvestigados(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is MenuItem item))
                {
                    return;
                }

                Ferramenta ferramenta = (Ferramenta)item.Tag;
                var pessoasSelecionadas = dtOrigemDestinoTransacoes.SelectedItems.Cast<PessoaSimba>();
                List<ItemTitularidadeSimba> titularidadesEnvio = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contasEnvio = new List<ContaSimba>();
                foreach (var pessoa in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidadesEnvio.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contasEnvio.Any(c => c.ID == conta.ID))
                            {
                                contasEnvio.Add(conta);
                            }
                        }
                    }
                }

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(GetTransacoesDosPares(pessoasSelecionadas), ListaPessoas, titularidadesEnvio, ListaContas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The same menu as the people grid, wired to miEnviarDadosParesInvestigados.
        /// </summary>
        private void dtParesTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtParesTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var itemEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), itemEnviarPara, "AnaliseDeVinculos_Cor", miEnviarDadosParesInvestigados, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), itemEnviarPara, "Mapa_Cor", miEnviarDadosParesInvestigados, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), itemEnviarPara, "Grafico_Cor", miEnviarDadosParesInvestigados, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), itemEnviarPara, "Conjuntos_Cor", miEnviarDadosParesInvestigados, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), itemEnviarPara, "PadroesTemporais_Cor", miEnviarDadosParesInvestigados, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The same menu again, wired to miEnviarDadosTransacoes.
        /// </summary>
        private void dtTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtTransacoes.SelectedItems.Count == 0)
                {
                    return;
                }

                var menu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };
                var itemEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menu, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), itemEnviarPara, "AnaliseDeVinculos_Cor", miEnviarDadosTransacoes, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), itemEnviarPara, "Mapa_Cor", miEnviarDadosTransacoes, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), itemEnviarPara, "Grafico_Cor", miEnviarDadosTransacoes, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), itemEnviarPara, "Conjuntos_Cor", miEnviarDadosTransacoes, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), itemEnviarPara, "PadroesTemporais_Cor", miEnviarDadosTransacoes, Ferramenta.PadroesTemporais);
                menu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selected grid transactions; unlike the other menu actions, it asks about
        /// address and phone data first, and only Cancel stops the send.
        /// </summary>
        private void miEnviarDadosTransacoes(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is MenuItem item))
                {
                    return;
                }

                var respostaEnvio = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"), Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                if (respostaEnvio == MessageBoxResult.Cancel)
                {
                    return;
                }

                Ferramenta ferramenta = (Ferramenta)item.Tag;
                List<ItemTitularidadeSimba> titularidadesEnvio = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contasEnvio = new List<ContaSimba>();
                foreach (var pessoa in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidadesEnvio.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contasEnvio.Any(c => c.ID == conta.ID))
                            {
                                contasEnvio.Add(conta);
                            }
                        }
                    }
                }

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(dtTransacoes.SelectedItems.Cast<TransacaoSimba>(), ListaPessoas, titularidadesEnvio, contasEnvio, ferramenta);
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
                // The pattern matches text made only of non-digits, so such input is marked
                // handled and never reaches the box: typing "a" is blocked, while "5" goes
                // through.
                Regex regex = new Regex("^[^0-9]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckMostrarTransacoesAnteriores_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sends the transactions of the selected pairs as one flattened sequence, with the
        /// ownership records of all investigated people.
        /// </summary>
        private void miEnviarDadosParesInvestigados(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is MenuItem item))
                {
                    return;
                }

                Ferramenta ferramenta = (Ferramenta)item.Tag;
                var paresSelecionados = dtParesTransacoes.SelectedItems.Cast<ParOrigemDestino>();
                List<ItemTitularidadeSimba> titularidadesEnvio = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contasEnvio = new List<ContaSimba>();
                foreach (var pessoa in ListaPessoas)
                {
                    var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidadesEnvio.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contasEnvio.Any(c => c.ID == conta.ID))
                            {
                                contasEnvio.Add(conta);
                            }
                        }
                    }
                }

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(paresSelecionados.SelectMany(par => par.TransacoesDoPar), ListaPessoas, titularidadesEnvio, contasEnvio, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reapplies the context expansion, for example after the earlier or later counts have been
        /// edited.
        /// </summary>
        private void btnAtualizarFiltroTransacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarTransacoesFiltradas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExportarExtrato_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export needs at least one selected transaction; otherwise a warning is shown and
                // nothing is exported.
                if (dtTransacoes.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_uma_transacao_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                SimbaHelper.ExportarExtrato(dtTransacoes.SelectedItems.Cast<TransacaoSimba>());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds the timeline when the quantity option is checked, so the chart can switch mode.
        /// </summary>
        private void rdQuantidade_Checked(object sender, RoutedEventArgs e)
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

        private void dtParesTransacoes_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                // Clearing the pair selection restores a copy of TransacoesOriginal, so later
                // edits to the grid collection do not reach the saved one; a selection shows the
                // combined transactions of the selected pairs.
                if (dtParesTransacoes.SelectedItems.Count == 0)
                {
                    Transacoes = new ObservableCollection<TransacaoSimba>(TransacoesOriginal);
                    return;
                }

                var transacoesFiltradas = dtParesTransacoes.SelectedItems.Cast<ParOrigemDestino>().SelectMany(par => par.TransacoesDoPar);
                Transacoes = new ObservableCollection<TransacaoSimba>(transacoesFiltradas);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
