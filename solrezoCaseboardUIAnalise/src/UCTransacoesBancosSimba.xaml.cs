/*
 * Shows bank-transaction summaries grouped by bank, account and person. It presents credit and
 * debit charts, total cards and a timeline, and sends chosen rows to other analysis windows.
 * CarregarTransacoesPorBanco stores the source lists, then fills banks, accounts and people in
 * that order, each from rows of the shared extract table, and finally builds the timeline. A
 * person's totals are sums of their accounts' totals, so accounts must be computed before people.
 * Grid selection handlers rerun the filtering on a worker thread and marshal each collection and
 * control change through the Dispatcher, while context-menu handlers rebuild accounts, holdings
 * and transactions from the stored lists and hand them to EnviarDadosSelecionadosParaFerramenta.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTransacoesBancosSimba.xam
    /// </summary>
    public partial class UCTransacoesBancosSimba : UserControl
    {
        #region [ Dependency Properties ]

        /// <summary>
        /// Each default value is created once, here at registration, and is shared by every
        /// instance that never sets the property. The constructor therefore gives each panel its
        /// own collections.
        /// </summary>
        private static readonly DependencyProperty BancosProperty =
            DependencyProperty.Register(
                "Bancos",
                typeof(ObservableCollection<BancoSimba>),
                typeof(UCTransacoesBancosSimba),
                new PropertyMetadata(new ObservableCollection<BancoSimba>())
            );

        /// <summary>
        /// Registered the same way as Bancos. AtualizarDadosTransacoesPorConta fills it one account
        /// at a time on the UI thread, after clearing it.
        /// </summary>
        private static readonly DependencyProperty ContasProperty =
            DependencyProperty.Register(
                "Contas",
                typeof(ObservableCollection<ContaSimba>),
                typeof(UCTransacoesBancosSimba),
                new PropertyMetadata(new ObservableCollection<ContaSimba>())
            );

        /// <summary>
        /// Registered the same way as Bancos. It is filled person by person, either by
        /// AtualizarDadosTransacoesPorPessoa, which clears it first, or by
        /// AtualizarDadosTransacoesPorPessoaEConta, whose caller clears it.
        /// </summary>
        private static readonly DependencyProperty PessoasProperty =
            DependencyProperty.Register(
                "Pessoas",
                typeof(ObservableCollection<PessoaSimba>),
                typeof(UCTransacoesBancosSimba),
                new PropertyMetadata(new ObservableCollection<PessoaSimba>())
            );

        #endregion

        #region [ Dependency Properties Getters Setters ]

        /// <summary>
        /// CLR wrapper over the dependency property. WPF bindings read and write the dependency
        /// property directly, so logic placed in these accessors would not run for binding updates.
        /// </summary>
        public ObservableCollection<BancoSimba> Bancos
        {
            get { return (ObservableCollection<BancoSimba>)GetValue(BancosProperty); }
            set { SetValue(BancosProperty, value); }
        }

        public ObservableCollection<ContaSimba> Contas
        {
            get { return (ObservableCollection<ContaSimba>)GetValue(ContasProperty); }
            set { SetValue(ContasProperty, value); }
        }

        public ObservableCollection<PessoaSimba> Pessoas
        {
            get { return (ObservableCollection<PessoaSimba>)GetValue(PessoasProperty); }
            set { SetValue(PessoasProperty, value); }
        }

        #endregion

        #region [ Propriedades ]

        /// <summary>
        /// Holder links between people and accounts. Each Titularidade pairs a PessoaID with a
        /// ContaID, and a person is matched by comparing PessoaID to the person's Documento.
        /// </summary>
        private IEnumerable<Titularidade> ListaTitulares { get; set; }
        /// <summary>
        /// Unfiltered lists from the last load. The selection filters and the send handlers start
        /// again from these rather than from the filtered Bancos, Contas and Pessoas collections.
        /// </summary>
        private IEnumerable<BancoSimba> ListaBancos { get; set; }
        private IEnumerable<ContaSimba> ListaContas { get; set; }
        private IEnumerable<PessoaSimba> ListaPessoas { get; set; }
        private IEnumerable<TransacaoSimba> ListaTransacoes { get; set; }
        /// <summary>
        /// Statement rows, read by the ID_ATENDIMENTO and ID_CONTA columns. Each bank and account
        /// summary is computed from a filtered copy of these rows.
        /// </summary>
        private DataTable dtExtrato { get; set; }
        /// <summary>
        /// Called without a null check by every filtering step and selection handler, so some load
        /// must have supplied a progress bar before any of them runs.
        /// </summary>
        private UCProgressBar _progressBar { get; set; }

        /// <summary>
        /// The timeline casts the nature combo's selected item to this item type and passes its
        /// Tipo to the count for every date bucket.
        /// </summary>
        public List<ItemFiltroNaturezaTransacao> FiltrosNatureza { get; set; } = new List<ItemFiltroNaturezaTransacao>()
        {
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Todos),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Credito),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Debito),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.CreditoOrigemDestino),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.DebitoOrigemDestino),
        };

        /// <summary>
        /// The seven groupings listed here are each handled by a case of the switch in
        /// AtualizarDadosLinhaTemporal.
        /// </summary>
        public List<ItemFiltroAgrupamentoData> FiltrosData { get; set; } = new List<ItemFiltroAgrupamentoData>()
        {
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Dia),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.DiaDaSemana),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Mes),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Bimestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Trimestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Semestre),
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.Ano),
        };

        public List<string> TiposLancamento { get; set; } = new List<string>()
        {
            Lang.Label("Todos"),
        };

        #endregion

        #region [ Construtores ]

        public UCTransacoesBancosSimba()
        {
            Bancos = new ObservableCollection<BancoSimba>();
            Contas = new ObservableCollection<ContaSimba>();
            Pessoas = new ObservableCollection<PessoaSimba>();
            InitializeComponent();
        }

        #endregion

        #region [ Métodos ]

        /// <summary>
        /// This is the entry point. It may run off the UI thread, which is why every collection and
        /// control change goes through the Dispatcher. Source lists are stored on every call, so
        /// filtering uses the same lists. The steps then recompute using the arguments passed in.
        /// </summary>
        internal void CarregarTransacoesPorBanco(IEnumerable<BancoSimba> listaBancos, IEnumerable<ContaSimba> listaContas, IEnumerable<PessoaSimba> listaPessoas, IEnumerable<Titularidade> titularidades, List<TransacaoSimba> listaTransacoes, DataTable dataTableExtrato = null, UCProgressBar progressBar = null)
        {
            ListaTitulares = titularidades;
            ListaBancos = listaBancos;
            ListaContas = listaContas;
            ListaPessoas = listaPessoas;
            ListaTransacoes = listaTransacoes;


            // Bancos is cleared only here, because AtualizarDadosTransacoesPorBanco appends
            // without clearing. Without this, a second load would add its banks after the previous
            // ones.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Bancos.Clear();
                Contas.Clear();
                Pessoas.Clear();

            });

            // Set only while still null, so the extract table from the first load that supplies
            // one is kept, and later arguments are ignored.
            if (dtExtrato == null)
            {
                dtExtrato = dataTableExtrato;
            }

            // Same set-once rule as the extract table: the first non-null progress bar stays for
            // the life of the panel.
            if(_progressBar == null)
            {
                _progressBar = progressBar;
            }
            // Banks first, since that step also fills the cards and bank charts. Accounts come
            // next because each person's totals are summed from their accounts' ResumoTransacoes.
            // People follow, then the timeline built from ListaTransacoes.
            AtualizarDadosTransacoesPorBanco(listaBancos);
            AtualizarDadosTransacoesPorConta(listaContas);
            AtualizarDadosTransacoesPorPessoa(listaPessoas);
            MontarGraficoTemporalDeTransacoes();
        }

        private void MontarGraficoTemporalDeTransacoes()
        {
            TiposLancamento.Clear();
            TiposLancamento.Add(Lang.Label("Todos"));
            TiposLancamento.AddRange(ListaTransacoes.GroupBy(t => t.Tipo).Select(t => t.Key));

            AtualizarDadosLinhaTemporal();
        }

        /// <summary>
        /// Counts transactions per date bucket under the selected nature and type filters, then
        /// binds the label-to-count pairs to chtLinhaTemporal. It returns quietly while a combo has
        /// not yet been assigned by the XAML, or before any load has set ListaTransacoes.
        /// </summary>
        private void AtualizarDadosLinhaTemporal()
        {
            if (cbFiltroNaturezaTransacao == null || cbFiltroTipoTransacao == null || cbAgrupamentoData == null)
            {
                return;
            }

            if(ListaTransacoes == null)
            {
                return;
            }

            Dictionary<string, int> agrupamento = new Dictionary<string, int>();
            ItemFiltroNaturezaTransacao filtroNatureza = null;
            ItemFiltroAgrupamentoData filtroData = null;
            string tipoLancamento = string.Empty;

            // Selections are read on the UI thread because the method may run on a worker.
            // SelectedItem.ToString on the type combo throws when nothing is selected, and a null
            // filtroData or filtroNatureza throws in the switch below.
            Application.Current.Dispatcher.Invoke(() =>
            {
                filtroNatureza = cbFiltroNaturezaTransacao.SelectedItem as ItemFiltroNaturezaTransacao;
                filtroData = cbAgrupamentoData.SelectedItem as ItemFiltroAgrupamentoData;
                tipoLancamento = cbFiltroTipoTransacao.SelectedItem.ToString();
            });

            // Keys become the chart labels, so each bucket label must be unique: Dictionary.Add
            // throws on a duplicate key.
            switch (filtroData.Tipo)
            {
                // Groups by day of month only, so the 5th of every month and year fall into one
                // bucket labelled 5. Keys run from 1 to at most 31, ascending.
                case FiltroAgrupamentoData.Dia:
                    foreach(var grupo in ListaTransacoes.GroupBy(x => x.DataHora.Day).OrderBy(x => x.Key))
                    {
                        // The whole bucket is passed with both filters to
                        // SimbaHelper.GetContagemDeItensFiltrados, and its result becomes the
                        // bucket's value.
                        agrupamento.Add(grupo.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }
                    break;
                // DayOfWeek orders Sunday (0) through Saturday (6). Only weekdays that occur in
                // the data get a bucket.
                case FiltroAgrupamentoData.DiaDaSemana:
                    foreach (var grupo in ListaTransacoes.GroupBy(x => x.DataHora.DayOfWeek).OrderBy(x => x.Key))
                    {
                        agrupamento.Add(StringHelper.GetStringDiaDoMes(grupo.Key), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }
                    break;
                // Groups by month number across all years, so January of different years merges
                // into one bucket labelled by StringHelper.GetStringMes.
                case FiltroAgrupamentoData.Mes:
                    foreach (var grupo in ListaTransacoes.GroupBy(x => x.DataHora.Month).OrderBy(x => x.Key))
                    {
                        agrupamento.Add(StringHelper.GetStringMes(grupo.Key), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }
                    break;
                // Unlike the grouped cases, the fixed periods add every bucket even when it has no
                // transactions. Here i takes 1, 3, 5, 7, 9 and 11, and each bimester joins months
                // i and i+1, giving six entries numbered 1 to 6. For example, i=5 gathers May and
                // June as bimester 3.
                case FiltroAgrupamentoData.Bimestre:                    
                    int bimestre = 1;
                    for (int i = 1; i < 12; i+=2)
                    {                        
                        List<TransacaoSimba> bimestreAtual = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        bimestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));

                        agrupamento.Add(StringHelper.GetStringBimestre(bimestre), SimbaHelper.GetContagemDeItensFiltrados(bimestreAtual, filtroNatureza.Tipo, tipoLancamento));
                        bimestre++;
                    }
                    break;
                case FiltroAgrupamentoData.Trimestre:
                    int trimestre = 1;
                    // i takes 1, 4, 7 and 10, so four quarters of three months each; i=10 covers
                    // months 10, 11 and 12 as quarter 4.
                    for (int i = 1; i < 11; i += 3)
                    {
                        List<TransacaoSimba> trimestreAtual = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        trimestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        trimestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 2));

                        agrupamento.Add(StringHelper.GetStringTrimestre(trimestre), SimbaHelper.GetContagemDeItensFiltrados(trimestreAtual, filtroNatureza.Tipo, tipoLancamento));
                        trimestre++;
                    }
                    break;
                case FiltroAgrupamentoData.Semestre:
                    int semestre = 1;
                    List<TransacaoSimba> semestreAtual = null;
                    // i takes 1 and 7, so two halves of six months each; i=7 gathers months 7
                    // through 12 as semester 2.
                    for (int i = 1; i < 12; i += 6)
                    {
                        semestreAtual = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        semestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        semestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 2));
                        semestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 3));
                        semestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 4));
                        semestreAtual.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 5));

                        agrupamento.Add(StringHelper.GetStringSemestre(semestre), SimbaHelper.GetContagemDeItensFiltrados(semestreAtual, filtroNatureza.Tipo, tipoLancamento));
                        semestre++;
                    }
                    break;
                case FiltroAgrupamentoData.Ano:
                    // Grouped by calendar year in ascending order; only years present in the data
                    // appear.
                    foreach (var grupo in ListaTransacoes.GroupBy(x => x.DataHora.Year).OrderBy(x => x.Key))
                    {
                        agrupamento.Add(grupo.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }
                    break;
            }

            // Checked after counting, so the grouping is computed even when the chart does not yet
            // exist, and its result is then discarded.
            if(chtLinhaTemporal == null)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // A new dictionary on each call replaces the previous source entirely, so no
                // buckets from an earlier grouping remain.
                chtLinhaTemporal.ItemsSource = agrupamento;
            });
        }

        /// <summary>
        /// Gives each person a fresh ResumoTransacoes summed from the summaries of the accounts
        /// they hold, then adds them to Pessoas and charts them. When listaBancos is given, people
        /// and accounts are first narrowed to those whose AtendimentoID belongs to one of those
        /// banks. It reads conta.ResumoTransacoes, so AtualizarDadosTransacoesPorConta must already
        /// have run for the same account objects.
        /// </summary>
        private void AtualizarDadosTransacoesPorPessoa(IEnumerable<PessoaSimba> listaPessoas, IEnumerable<BancoSimba> listaBancos = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressBar.AtualizarProgresso(Lang.Label("Filtrando_transacoes_por_Pessoa_TP"));
                Pessoas.Clear();
            });

            IEnumerable<ContaSimba> contas = ListaContas;

            if (listaBancos != null)
            {
                // Deferred LINQ: the bank test is evaluated again each time listaPessoas is
                // enumerated, both in the loop below and in the chart on the UI thread.
                listaPessoas = listaPessoas.Where(p => listaBancos.SelectMany(b => b.IdsAtendimentos).Contains(p.AtendimentoID));
                contas = contas.Where(c => listaBancos.SelectMany(b => b.IdsAtendimentos).Contains(c.AtendimentoID));               
            }

            foreach (PessoaSimba pessoa in listaPessoas)
            {
                ResumoTransacoes resumo = new ResumoTransacoes();
                // A person holding two accounts gets both added: with account totals of 100 and
                // 50, the person's MontanteTotalTransacoes is 150. Holdings whose account was
                // filtered out are skipped by the null check, and a repeated Titularidade for the
                // same account adds that account twice.
                foreach (var item in ListaTitulares.Where(t => t.PessoaID == pessoa.Documento))
                {
                    var conta = contas.FirstOrDefault(c => c.ID == item.ContaID);

                    if (conta != null)
                    {
                        resumo.MontanteTotalTransacoes += conta.ResumoTransacoes.MontanteTotalTransacoes;
                        resumo.MontanteTotalTransacoesCredito += conta.ResumoTransacoes.MontanteTotalTransacoesCredito;
                        resumo.MontanteTotalTransacoesDebito += conta.ResumoTransacoes.MontanteTotalTransacoesDebito;

                        resumo.MontanteTotalTransacoesIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesIdentificado;
                        resumo.MontanteTotalTransacoesCreditoIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado;
                        resumo.MontanteTotalTransacoesDebitoIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesDebitoIdentificado;
                    }
                }

                // Replaces rather than accumulates, so running the step again does not double a
                // person's totals.
                pessoa.ResumoTransacoes = resumo;

                // Invoke is synchronous, so the worker waits for each person to be added to the
                // bound collection before moving on.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Pessoas.Add(pessoa);
                });
            }

            // The chart setup touches controls, so it runs on the UI thread, where the deferred
            // people query is enumerated once more.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MontarGraficoDeTransacoesPorPessoa(listaPessoas);
            });
        }


        /// <summary>
        /// Variant used by account selection. It keeps only people holding one of listaContas and
        /// sums their totals from those accounts alone. It does not clear Pessoas;
        /// FiltrarDadosDeTransacoesDasContas clears it beforehand. listaContas is dereferenced in
        /// the filter, so despite its default it needs a value.
        /// </summary>
        private void AtualizarDadosTransacoesPorPessoaEConta(IEnumerable<PessoaSimba> listaPessoas, IEnumerable<ContaSimba> listaContas = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressBar.AtualizarProgresso(Lang.Label("Filtrando_transacoes_por_Pessoa_TP"));
                // The query is composed inside the Invoke, but as deferred LINQ it runs later,
                // when the foreach enumerates it on the calling thread.
                listaPessoas = listaPessoas.Where(p => ListaTitulares.Where(t => listaContas.Select(c => c.ID).Contains(t.ContaID)).Select(t => t.PessoaID).Contains(p.Documento));
            });

            foreach (PessoaSimba pessoa in listaPessoas)
            {
                ResumoTransacoes resumo = new ResumoTransacoes();
                foreach (var item in ListaTitulares.Where(t => t.PessoaID == pessoa.Documento))
                {
                    // Only holdings in listaContas count. A person holding selected account A
                    // (100) and unselected account B (50) shows 100.
                    var conta = listaContas.FirstOrDefault(c => c.ID == item.ContaID);

                    if (conta != null)
                    {
                        resumo.MontanteTotalTransacoes += conta.ResumoTransacoes.MontanteTotalTransacoes;
                        resumo.MontanteTotalTransacoesCredito += conta.ResumoTransacoes.MontanteTotalTransacoesCredito;
                        resumo.MontanteTotalTransacoesDebito += conta.ResumoTransacoes.MontanteTotalTransacoesDebito;

                        resumo.MontanteTotalTransacoesIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesIdentificado;
                        resumo.MontanteTotalTransacoesCreditoIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado;
                        resumo.MontanteTotalTransacoesDebitoIdentificado += conta.ResumoTransacoes.MontanteTotalTransacoesDebitoIdentificado;
                    }
                }

                pessoa.ResumoTransacoes = resumo;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Pessoas.Add(pessoa);
                });
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                MontarGraficoDeTransacoesPorPessoa(listaPessoas);
            });
        }

        /// <summary>
        /// Both charts take the same order, by descending total amount, while plotting credit and
        /// debit separately, so persons appear in the same order in each. The Y-axis scale is set
        /// from the largest total and is skipped for an empty list, since Max throws on an empty
        /// sequence.
        /// </summary>
        private void MontarGraficoDeTransacoesPorPessoa(IEnumerable<PessoaSimba> listaPessoas)
        {
            this.chtCreditoPessoa.ItemsSource = listaPessoas.OrderByDescending(c => c.ResumoTransacoes.MontanteTotalTransacoes);
            // Binding paths are strings resolved against PessoaSimba at run time, so a renamed
            // property is not caught at compile time.
            this.chtCreditoPessoa.XBindingPath = "DocumentoFormatado";
            this.chtCreditoPessoa.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesCredito";

            this.chtDebitoPessoa.ItemsSource = listaPessoas.OrderByDescending(c => c.ResumoTransacoes.MontanteTotalTransacoes);
            this.chtDebitoPessoa.XBindingPath = "DocumentoFormatado";
            this.chtDebitoPessoa.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesDebito";

            if (listaPessoas.Count() > 0)
            {
                GraficoHelper.AjustarEscalaDoEixoYDeGrafico(listaPessoas.Max(x => x.ResumoTransacoes.MontanteTotalTransacoes), this.lbEixoYPessoa);
            }
        }

        /// <summary>
        /// For each account, feeds the extract rows that match both the account ID and each of the
        /// account's atendimento IDs into one ResumoTransacoes. When listaBancos is given, accounts
        /// are limited to those whose AtendimentoID is among the banks' IDs.
        /// </summary>
        private void AtualizarDadosTransacoesPorConta(IEnumerable<ContaSimba> listaContas, IEnumerable<BancoSimba> listaBancos = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressBar.AtualizarProgresso(Lang.Label("Filtrando_transacoes_por_Conta_TP"));
                Contas.Clear();
            });

            if (listaBancos != null)
            {
                listaContas = listaContas.Where(c => listaBancos.SelectMany(b => b.IdsAtendimentos).Contains(c.AtendimentoID));
            }

            foreach (var conta in listaContas)
            {
                ResumoTransacoes resumo = new ResumoTransacoes();
                foreach (var atendimentoID in conta.IdsAtendimentos)
                {
                    // Both columns are compared as Int64 after Convert.ToInt64, so any numeric
                    // column type works. A DBNull cell makes Convert throw, and the exception
                    // reaches the handler's catch.
                    DataTable dtExtratoPorConta = dtExtrato.AsEnumerable().Where(dr => Convert.ToInt64(dr["ID_ATENDIMENTO"]) == atendimentoID && Convert.ToInt64(dr["ID_CONTA"]) == conta.ID).AsDataView().ToTable();
                    // The same resumo receives each atendimento's table in turn, so an account
                    // spanning two atendimentos is summarized from both.
                    resumo.CalcularValoresDeTransacoes(dtExtratoPorConta);
                }

                // Set on the shared account object, which is what
                // AtualizarDadosTransacoesPorPessoa later reads when it sums a person's totals.
                conta.ResumoTransacoes = resumo;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Contas.Add(conta);
                });
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                MontarGraficoDeTransacoesPorConta(listaContas);
            });
        }

        private void MontarGraficoDeTransacoesPorConta(IEnumerable<ContaSimba> listaContas)
        {
            this.chtCreditoConta.ItemsSource = listaContas.OrderByDescending(c => c.ResumoTransacoes.MontanteTotalTransacoes);
            this.chtCreditoConta.XBindingPath = "Numero";
            this.chtCreditoConta.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesCredito";

            this.chtDebitoConta.ItemsSource = listaContas.OrderByDescending(c => c.ResumoTransacoes.MontanteTotalTransacoes);
            this.chtDebitoConta.XBindingPath = "Numero";
            this.chtDebitoConta.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesDebito";

            if (listaContas.Count() > 0)
            {
                GraficoHelper.AjustarEscalaDoEixoYDeGrafico(listaContas.Max(x => x.ResumoTransacoes.MontanteTotalTransacoes), this.lbEixoYConta);
            }
        }

        /// <summary>
        /// Uses the same per-atendimento feeding as accounts, but rows are matched only by
        /// ID_ATENDIMENTO, so a bank's summary covers every account in its atendimentos. It appends
        /// to Bancos without clearing, then fills the cards, which also draw the bank charts.
        /// </summary>
        private void AtualizarDadosTransacoesPorBanco(IEnumerable<BancoSimba> listaBancos)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressBar.AtualizarProgresso(Lang.Label("Filtrando_transacoes_por_Banco_TP"));
            });

            foreach (var banco in listaBancos)
            {
                ResumoTransacoes resumo = new ResumoTransacoes();
                foreach (var atendimentoID in banco.IdsAtendimentos)
                {
                    // Convert.ToInt32 throws OverflowException for an ID outside the Int32 range.
                    DataTable dtExtratoPorBanco = dtExtrato.AsEnumerable().Where(dr => Convert.ToInt32(dr["ID_ATENDIMENTO"]) == atendimentoID).AsDataView().ToTable();
                    resumo.CalcularValoresDeTransacoes(dtExtratoPorBanco);
                }

                banco.ResumoTransacoes = resumo;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Bancos.Add(banco);
                });
            }

            CarregarEstatisticasEmCards(listaBancos);
        }

        /// <summary>
        /// Same ordering and axis rule as the person charts, with banks labelled by Nome and scaled
        /// on lbEixoY.
        /// </summary>
        private void MontarGraficoDeTransacoesPorBanco(IEnumerable<BancoSimba> listaBancos)
        {
            this.chtCredito.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoTransacoes.MontanteTotalTransacoes);
            this.chtCredito.XBindingPath = "Nome";
            this.chtCredito.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesCredito";

            this.chtDebito.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoTransacoes.MontanteTotalTransacoes);
            this.chtDebito.XBindingPath = "Nome";
            this.chtDebito.YBindingPath = "ResumoTransacoes.MontanteTotalTransacoesDebito";

            if (listaBancos.Count() > 0)
            {
                GraficoHelper.AjustarEscalaDoEixoYDeGrafico(listaBancos.Max(x => x.ResumoTransacoes.MontanteTotalTransacoes), this.lbEixoY);
            }
        }

        /// <summary>
        /// EstatisticasTransacoes is built off the UI thread from the banks passed in. Its six
        /// formatted strings then go to the cards: total, credit and debit, and the same three
        /// Identificado values. The bank charts are redrawn in the same Invoke.
        /// </summary>
        private void CarregarEstatisticasEmCards(IEnumerable<BancoSimba> listaBancos)
        {            
            EstatisticasTransacoes estatisticasTransacoes = new EstatisticasTransacoes(listaBancos);

            Application.Current.Dispatcher.Invoke(() =>
            {
                ucCardMontanteTotal.Valor = estatisticasTransacoes.TotalFormatado;
                ucCardMontanteCredito.Valor = estatisticasTransacoes.CreditoFormatado;
                ucCardMontanteDebito.Valor = estatisticasTransacoes.DebitoFormatado;

                ucCardMontanteTotalOrigemDestino.Valor = estatisticasTransacoes.TotalIdentificadoFormatado;
                ucCardMontanteCreditoOrigemDestino.Valor = estatisticasTransacoes.CreditoIdentificadoFormatado;
                ucCardMontanteDebitoOrigemDestino.Valor = estatisticasTransacoes.DebitoIdentificadoFormatado;

                MontarGraficoDeTransacoesPorBanco(listaBancos);
            });
        }

        /// <summary>
        /// Runs on a worker after an account selection. With no rows selected, people are
        /// recomputed over all ListaContas; otherwise over the selected accounts only. Banks,
        /// accounts, cards and the timeline are left as they are.
        /// </summary>
        private void FiltrarDadosDeTransacoesDasContas()
        {
            IEnumerable<ContaSimba> contasSelecionadas = Enumerable.Empty<ContaSimba>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Cast is deferred, so the grid's SelectedItems is enumerated later, by Count and
                // the loops, on the worker thread.
                contasSelecionadas = dtResumoConta.SelectedItems.Cast<ContaSimba>();
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                Pessoas.Clear();
            });
          
            if (contasSelecionadas.Count().Equals(0))
            {
                AtualizarDadosTransacoesPorPessoaEConta(ListaPessoas, ListaContas);
                return;
            }

            AtualizarDadosTransacoesPorPessoaEConta(ListaPessoas, contasSelecionadas);
        }

        /// <summary>
        /// Bank selection drives everything below it. It redraws the charts and cards for the
        /// chosen banks, or for all ListaBancos when none is chosen, then recomputes accounts and
        /// people narrowed to those banks. The bank grid itself is not refilled, so its selection
        /// stays.
        /// </summary>
        private void FiltrarDadosDeTransacoesFinanceiras()
        {            
            IEnumerable<BancoSimba> bancosSelecionados = Enumerable.Empty<BancoSimba>();
            Application.Current.Dispatcher.Invoke(() =>
            {                
                bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
            });

            // An empty selection still passes ListaBancos as the filter, so accounts and people
            // are limited to atendimentos of the loaded banks rather than left unfiltered.
            if (bancosSelecionados.Count().Equals(0))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Contas.Clear();
                    Pessoas.Clear();

                    MontarGraficoDeTransacoesPorBanco(ListaBancos);
                });
                CarregarEstatisticasEmCards(ListaBancos);
                // Accounts before people, for the same reason as during a load: people sum the
                // account summaries recomputed here.
                AtualizarDadosTransacoesPorConta(ListaContas, ListaBancos);
                AtualizarDadosTransacoesPorPessoa(ListaPessoas, ListaBancos);
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                Contas.Clear();
                Pessoas.Clear();

                MontarGraficoDeTransacoesPorBanco(bancosSelecionados);
            });
            CarregarEstatisticasEmCards(bancosSelecionados);
            AtualizarDadosTransacoesPorConta(ListaContas, bancosSelecionados);
            AtualizarDadosTransacoesPorPessoa(ListaPessoas, bancosSelecionados);
        }

        #endregion

        #region [ Eventos de Tela ]

        /// <summary>
        /// The progress bar starts on the UI thread, the filtering runs through Task.Run, and after
        /// the await the code resumes on the UI thread. An exception from the filter is rethrown at
        /// the await and shown in a message box, and FinalizarProgresso is then skipped.
        /// </summary>
        private async void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                _progressBar.InicializarProgressBar("", 0, true);

                await Task.Run(() =>
                {
                    FiltrarDadosDeTransacoesFinanceiras();
                });

                _progressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Wheel zooming is enabled only while left Ctrl is held and disabled otherwise. The chart
        /// must carry a ChartZoomPanBehavior; if it does not, the null dereference lands in the
        /// catch.
        /// </summary>
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                var chart = sender as Syncfusion.UI.Xaml.Charts.SfChart;
                if (chart.IsMouseOver)
                {
                    var chartZoomPanBehavior = chart.Behaviors.OfType<Syncfusion.UI.Xaml.Charts.ChartZoomPanBehavior>().FirstOrDefault();

                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        chartZoomPanBehavior.EnableMouseWheelZooming = true;
                        // While zooming, the enclosing ScrollViewer, if any, is moved to its left
                        // end and set again to its current vertical offset.
                        var scroll = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(sender as Syncfusion.UI.Xaml.Charts.SfChart);
                        if (scroll != null)
                        {
                            scroll.InvalidateScrollInfo();
                            scroll.ScrollToLeftEnd();
                            scroll.ScrollToVerticalOffset(scroll.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        chartZoomPanBehavior.EnableMouseWheelZooming = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same pattern as the bank grid handler, but only people are recomputed, from the selected
        /// accounts.
        /// </summary>
        private async void dtResumoConta_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                _progressBar.InicializarProgressBar("", 0, true);

                await Task.Run(() =>
                {
                    FiltrarDadosDeTransacoesDasContas();
                });                

                _progressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The menu is shown only when a bank row is selected. miEnviarDadosBancos casts the
        /// clicked item's Tag to Ferramenta, so each entry's last argument selects the tool.
        /// </summary>
        private void dtResumoInvestigados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtResumoInvestigados.SelectedItems.Count == 0)
                {
                    return;
                }

                ContextMenu contextMenu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };

                MenuItem item = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), item, "AnaliseDeVinculos_Cor", miEnviarDadosBancos, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), item, "Mapa_Cor", miEnviarDadosBancos, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), item, "Grafico_Cor", miEnviarDadosBancos, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), item, "Conjuntos_Cor", miEnviarDadosBancos, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), item, "PadroesTemporais_Cor", miEnviarDadosBancos, Ferramenta.PadroesTemporais);


                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the data to send from the selected banks. A holding is produced for each
        /// account-and-person pair linked in ListaTitulares where the person shares an atendimento
        /// with those banks. Transactions are then taken from the chosen accounts.
        /// </summary>
        private void miEnviarDadosBancos(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menu = sender as MenuItem;
                if (menu == null)
                {
                    return;
                }

                IEnumerable<BancoSimba> bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();

                // The accounts are those sharing an atendimento with the selected banks, whether
                // or not accounts are selected in their grid; the chosen account rows themselves
                // are not used.
                IEnumerable<ContaSimba> contasSelecionadas = ListaContas.Where(c => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => c.IdsAtendimentos.Contains(x)));

                IEnumerable<PessoaSimba> listaPessoas = Enumerable.Empty<PessoaSimba>();
                // When people are selected, the candidates are narrowed by bank atendimentos;
                // otherwise every person is a candidate. Either way the inner loop applies the
                // same bank test again, and the chosen person rows themselves are not used.
                if (dtResumoPessoas.SelectedItems.Count > 0)
                {
                    listaPessoas = ListaPessoas.Where(p => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => p.IdsAtendimentos.Contains(x)));
                }
                else
                {
                    listaPessoas = ListaPessoas;
                }

                List<ItemTitularidadeSimba> titularidades     = new List<ItemTitularidadeSimba>();
                List<PessoaSimba> listaPessoasFiltradas = new List<PessoaSimba>();

                foreach (ContaSimba conta in contasSelecionadas)
                {
                    var titularidadesPessoa = ListaTitulares.Where(t => t.ContaID == conta.ID);

                    foreach (PessoaSimba pessoa in listaPessoas.Where(p => titularidadesPessoa.Select(t => t.PessoaID).Contains(p.Documento) && bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => p.IdsAtendimentos.Contains(x))))
                    {
                        // FirstOrDefault keeps one holding per account-and-person pair, so a
                        // duplicated holding row still yields a single ItemTitularidadeSimba.
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);

                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));

                            // Deduplicated by Documento: a person holding accounts 1 and 2 gets
                            // two holdings but appears once in the people list.
                            if (!listaPessoasFiltradas.Any(p => p.Documento == pessoa.Documento))
                            {
                                listaPessoasFiltradas.Add(pessoa);
                            }
                        }
                    }                    
                }

                // Transactions are matched on IdConta against the chosen account IDs. The deferred
                // account query is evaluated again for each transaction tested.
                var transacoesFiltradas = ListaTransacoes.Where(t => contasSelecionadas.Select(c => c.ID).Contains(t.IdConta));

                // The tool comes from the Tag that the context menu set on the clicked item.
                EnviarDadosSelecionadosParaFerramenta(transacoesFiltradas, listaPessoasFiltradas, titularidades, contasSelecionadas, (Ferramenta)((FrameworkElement)sender).Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dtResumoConta_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtResumoConta.SelectedItems.Count == 0)
                {
                    return;
                }

                ContextMenu contextMenu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };

                MenuItem item = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), item, "AnaliseDeVinculos_Cor", miEnviarDadosContas, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), item, "Mapa_Cor", miEnviarDadosContas, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), item, "Grafico_Cor", miEnviarDadosContas, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), item, "Conjuntos_Cor", miEnviarDadosContas, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), item, "PadroesTemporais_Cor", miEnviarDadosContas, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Here the accounts are exactly the selected rows. Banks fall back to the Bancos
        /// collection when none is selected, which is the displayed set rather than ListaBancos.
        /// </summary>
        private void miEnviarDadosContas(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menu = sender as MenuItem;
                if (menu == null)
                {
                    return;
                }

                IEnumerable<ContaSimba> contasSelecionadas = dtResumoConta.SelectedItems.Cast<ContaSimba>();

                IEnumerable<BancoSimba> bancosSelecionados = Enumerable.Empty<BancoSimba>();
                if (dtResumoInvestigados.SelectedItems.Count > 0)
                {
                    bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
                }
                else
                {
                    bancosSelecionados = Bancos;
                }

                IEnumerable<PessoaSimba> listaPessoas = Enumerable.Empty<PessoaSimba>();
                // Same candidate rule as for banks: the bank atendimento test narrows people only
                // when people are selected, and the loop repeats the test anyway.
                if (dtResumoPessoas.SelectedItems.Count > 0)
                {
                    listaPessoas = ListaPessoas.Where(p => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => p.IdsAtendimentos.Contains(x)));
                }
                else
                {
                    listaPessoas = ListaPessoas;
                }

                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<PessoaSimba> listaPessoasFiltradas = new List<PessoaSimba>();

                foreach (ContaSimba conta in contasSelecionadas)
                {
                    var titularidadesPessoa = ListaTitulares.Where(t => t.ContaID == conta.ID);

                    // A person qualifies for an account only by holding it and sharing an
                    // atendimento with the banks in use.
                    foreach (PessoaSimba pessoa in listaPessoas.Where(p => titularidadesPessoa.Select(t => t.PessoaID).Contains(p.Documento) && bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => p.IdsAtendimentos.Contains(x))))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);

                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));

                            if (!listaPessoasFiltradas.Any(p => p.Documento == pessoa.Documento))
                            {
                                listaPessoasFiltradas.Add(pessoa);
                            }                                
                        }
                    }
                }

                var transacoesFiltradas = ListaTransacoes.Where(t => contasSelecionadas.Select(c => c.ID).Contains(t.IdConta));

                EnviarDadosSelecionadosParaFerramenta(transacoesFiltradas, listaPessoasFiltradas, titularidades, contasSelecionadas, (Ferramenta)((FrameworkElement)sender).Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same menu as the other grids, wired to miEnviarDadosPessoas.
        /// </summary>
        private void dtResumoPessoas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtResumoPessoas.SelectedItems.Count == 0)
                {
                    return;
                }

                ContextMenu contextMenu = new ContextMenu() { Style = Application.Current.Resources["MDContextMenu"] as Style };

                MenuItem item = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), item, "AnaliseDeVinculos_Cor", miEnviarDadosPessoas, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), item, "Mapa_Cor", miEnviarDadosPessoas, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), item, "Grafico_Cor", miEnviarDadosPessoas, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), item, "Conjuntos_Cor", miEnviarDadosPessoas, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), item, "PadroesTemporais_Cor", miEnviarDadosPessoas, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void miEnviarDadosPessoas(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menu = sender as MenuItem;
                if (menu == null)
                {
                    return;
                }

                // The people come straight from the grid selection. Banks fall back to everything
                // shown when none is selected, and accounts to all accounts of those banks.
                IEnumerable<PessoaSimba> listaPessoas = dtResumoPessoas.SelectedItems.Cast<PessoaSimba>();

                IEnumerable<BancoSimba> bancosSelecionados = Enumerable.Empty<BancoSimba>();
                if(dtResumoInvestigados.SelectedItems.Count > 0)
                {
                    bancosSelecionados = dtResumoInvestigados.SelectedItems.Cast<BancoSimba>();
                }
                else
                {
                    bancosSelecionados = Bancos;
                }

                // The accounts are narrowed by the banks' atendimento IDs and not by the chosen rows.
                IEnumerable<ContaSimba> contasSelecionadas = ListaContas.Where(c => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => c.IdsAtendimentos.Contains(x)));

                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<PessoaSimba> listaPessoasFiltradas = new List<PessoaSimba>();

                foreach (ContaSimba conta in contasSelecionadas)
                {
                    var titularidadesPessoa = ListaTitulares.Where(t => t.ContaID == conta.ID);

                    // Only selected people holding an account of those banks produce holdings. A
                    // selected person with no such holding is left out of listaPessoasFiltradas.
                    foreach (PessoaSimba pessoa in listaPessoas.Where(p => titularidadesPessoa.Select(t => t.PessoaID).Contains(p.Documento) && bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Any(x => p.IdsAtendimentos.Contains(x))))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);

                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));

                            if (!listaPessoasFiltradas.Any(p => p.Documento == pessoa.Documento))
                            {
                                listaPessoasFiltradas.Add(pessoa);
                            }
                        }
                    }
                }

                // Transactions cover every account of the banks in use, including accounts whose
                // holders were not selected.
                var transacoesFiltradas = ListaTransacoes.Where(t => contasSelecionadas.Select(c => c.ID).Contains(t.IdConta));

                EnviarDadosSelecionadosParaFerramenta(transacoesFiltradas, listaPessoasFiltradas, titularidades, contasSelecionadas, (Ferramenta)((FrameworkElement)sender).Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The checks run in order: license check, then a notice if there are no transactions, then
        /// a three-way prompt. A Yes sets mostrarDadosAdicionais, any other non-Cancel answer
        /// clears it, and Cancel aborts. The helper then turns the selection into entity and link
        /// lists for the chosen tool's window.
        /// </summary>
        private void EnviarDadosSelecionadosParaFerramenta(IEnumerable<TransacaoSimba> transacoesFiltradas, IEnumerable<PessoaSimba> listaPessoas, List<ItemTitularidadeSimba> titularidades, IEnumerable<ContaSimba> contas, Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            // Count enumerates the deferred transaction query in full.
            if (transacoesFiltradas.Count().Equals(0))
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_informacao_de_transacoes_para_enviar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return;
            }

            MessageBoxResult resultPerguntarEnviarDadosAdicionais = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"), Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

            if (resultPerguntarEnviarDadosAdicionais == MessageBoxResult.Cancel)
            {
                return;
            }

            bool mostrarDadosAdicionais = resultPerguntarEnviarDadosAdicionais == MessageBoxResult.Yes;

            (List<Entidade> ListaEntidades, List<Ligacao> ListaLigacoes) = ObjetoSimbaHelper.GetListaTransacoes(transacoesFiltradas, listaPessoas, contas, titularidades, mostrarDadosAdicionais);

            // These are the same list objects as the tuple's, so removals in the Conjuntos branch
            // change what ListaEntidades and ListaLigacoes hold.
            var listaEntidades = ListaEntidades;
            var listaLigacoes  = ListaLigacoes;

            switch (ferramenta)
            {                
                case Ferramenta.AnaliseDeVinculos:
                    AnaliseDeVinculos analise = new AnaliseDeVinculos(ListaEntidades, ListaLigacoes);
                    analise.Show();
                    break;

                case Ferramenta.Conjuntos:                    
                    // An IdBanco of zero marks the objects that the check-in loop below treats as
                    // pending.
                    var entidadesSemIdBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                    var ligacoesSemIdBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();                    

                    bool inserirObjetosNoBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                                            
                    // Loops until nothing is pending, the options dialog is closed, or ignore is
                    // chosen. Anything still pending afterwards is removed from both lists.
                    while (inserirObjetosNoBanco)
                    {
                        OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckin = new OpcoesDeCheckinOjetosSemIdBanco();

                        // ShowDialog returns bool?, and only an explicit false stops here; a null
                        // result falls through to the radio checks.
                        if(opcoesDeCheckin.ShowDialog() == false)
                        {                            
                            inserirObjetosNoBanco = false;
                            continue;
                        }
                        if (opcoesDeCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                        {                            
                            inserirObjetosNoBanco = false;
                            continue;
                        }
                        else if (opcoesDeCheckin.rbRealizarCheckin.IsChecked == true)
                        {
                            // When the user is not logged in, the whole send ends, not just the
                            // loop.
                            if (!App.VerificaSeUsuarioEstaLogado())
                            {
                                return;
                            }

                            Checkin checkinWindow = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.AnaliseDeVinculos, null, false);
                            checkinWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkinWindow.ShowDialog();
                            // Each pending link gets its IdBanco copied from the check-in result
                            // with the same HashDiscriminadores. Entities are not copied here and
                            // are re-tested as they stand in listaEntidades.
                            foreach (Ligacao ligacao in ligacoesSemIdBanco)
                            {
                                ligacao.IdBanco = checkinWindow._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                            }

                            // Recomputed so that the loop repeats only while something is still
                            // pending. If neither radio button is checked, the options dialog is
                            // shown again.
                            entidadesSemIdBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemIdBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                            inserirObjetosNoBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                        }                        
                    }
                    foreach (Entidade entidade in entidadesSemIdBanco)
                    {
                        listaEntidades.Remove(entidade);
                    }

                    foreach (Ligacao ligacao in ligacoesSemIdBanco)
                    {
                        listaLigacoes.Remove(ligacao);
                    }
                    break;

                case Ferramenta.Mapa:
                    MapaMain mapaAnaliseRed = new MapaMain(null, ListaEntidades, ListaLigacoes, "");
                    mapaAnaliseRed.Show();
                    break;
                case Ferramenta.Grafico:
                    GraficoMain graficoAnaliseRed = new GraficoMain(ListaEntidades, ListaLigacoes);
                    graficoAnaliseRed.Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    PadroesTemporais padroesTemporais = new PadroesTemporais(ListaEntidades, ListaLigacoes);
                    padroesTemporais.Show();
                    break;
            }
        }

        /// <summary>
        /// Regroups the timeline. The guard at the start of AtualizarDadosLinhaTemporal covers
        /// events raised before the combos or the data exist.
        /// </summary>
        private void cbAgrupamentoData_SelectionChanged(object sender, SelectionChangedEventArgs e)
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
        /// Sends the full stored lists without any selection, using the four-argument
        /// GetListaTransacoes with the additional-data flag false. A No to the confirmation aborts
        /// and any other answer proceeds. The Conjuntos check-in loop works as in
        /// EnviarDadosSelecionadosParaFerramenta, except that the Checkin window opens without a
        /// set start location.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            MessageBoxResult result = CbMessageBox.Show(Lang.Message("Voce_esta_enviando_todas_as_transacoes_financeiras_para_uma_ferramenta_de_analise_e_esta_operacao_pode_demorar_Deseja_continuar"), Lang.Label("Simba"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
            if (result == MessageBoxResult.No)
            {
                return;
            }

            (List<Entidade> ListaEntidades, List<Ligacao> ListaLigacoes) = ObjetoSimbaHelper.GetListaTransacoes(ListaTransacoes, ListaPessoas, ListaContas, false);
            
            var listaEntidades = ListaEntidades;
            var listaLigacoes = ListaLigacoes;

            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    AnaliseDeVinculos analise = new AnaliseDeVinculos(ListaEntidades, ListaLigacoes);
                    analise.Show();
                    break;

                case Ferramenta.Conjuntos:                    
                    var entidadesSemIdBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                    var ligacoesSemIdBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();                    

                    bool inserirObjetosNoBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                                            
                    while (inserirObjetosNoBanco)
                    {
                        OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckin = new OpcoesDeCheckinOjetosSemIdBanco();

                        if(opcoesDeCheckin.ShowDialog() == false)
                        {                            
                            inserirObjetosNoBanco = false;
                            continue;
                        }
                        if (opcoesDeCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                        {                            
                            inserirObjetosNoBanco = false;
                            continue;
                        }
                        else if (opcoesDeCheckin.rbRealizarCheckin.IsChecked == true)
                        {
                            if (!App.VerificaSeUsuarioEstaLogado())
                            {
                                return;
                            }

                            Checkin checkinWindow = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.AnaliseDeVinculos, null, false);
                            checkinWindow.ShowDialog();
                            foreach (Ligacao ligacao in ligacoesSemIdBanco)
                            {
                                ligacao.IdBanco = checkinWindow._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                            }

                            entidadesSemIdBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemIdBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                            inserirObjetosNoBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                        }                        
                    }
                    foreach (Entidade entidade in entidadesSemIdBanco)
                    {
                        listaEntidades.Remove(entidade);
                    }

                    foreach (Ligacao ligacao in ligacoesSemIdBanco)
                    {
                        listaLigacoes.Remove(ligacao);
                    }
                    break;

                case Ferramenta.Mapa:
                    MapaMain mapaAnaliseRed = new MapaMain(null, ListaEntidades, ListaLigacoes, "");
                    mapaAnaliseRed.Show();
                    break;
                case Ferramenta.Grafico:
                    GraficoMain graficoAnaliseRed = new GraficoMain(ListaEntidades, ListaLigacoes);
                    graficoAnaliseRed.Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    PadroesTemporais padroesTemporais = new PadroesTemporais(ListaEntidades, ListaLigacoes);
                    padroesTemporais.Show();
                    break;
            }
        }
        #endregion
    }
}
