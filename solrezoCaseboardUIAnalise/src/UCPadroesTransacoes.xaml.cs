/*
 * Backs a WPF control that filters loaded bank transactions, sums them into total cards, charts
 * them by a chosen date period and draws a board around the rows picked in a grid.
 * CarregarDadosParaFiltrarTransacoes must run first: it stores the source lists, rebuilds the bank
 * and type pick lists, and clears the person and account lists. Checking banks fills the person
 * list, and checking people fills the account list. AplicarFiltros validates the inputs, builds a
 * FiltroTransacoesSimba, replaces Transacoes and then fills the cards and the chart. Grid
 * selection changes feed AtualizarTransacoesFiltradas, which adds neighbouring transactions and
 * rebuilds the board.
 */
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCPadroesTransacoes
    {
        #region DependencyProperty

        /// <summary>
        /// The metadata default is a single collection instance shared by every control that does
        /// not set its own value, so the constructor assigns a fresh collection to this property
        /// before the XAML is loaded.
        /// </summary>
        private static readonly DependencyProperty BancosProperty = DependencyProperty.Register(
            "Bancos", typeof(ObservableCollection<ItemFiltroTransacoesSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<ItemFiltroTransacoesSimba>())));
        /// <summary>
        /// Holds one wrapper per loaded BancoSimba, rebuilt on each load. A wrapper's Selecionado
        /// flag decides which people MarcarFiltroBanco_Checked lists and whether validation passes.
        /// </summary>
        public ObservableCollection<ItemFiltroTransacoesSimba> Bancos
        {
            get { return (ObservableCollection<ItemFiltroTransacoesSimba>)GetValue(BancosProperty); }
            set { SetValue(BancosProperty, value); }
        }

        /// <summary>
        /// Filled only by MarcarFiltroBanco_Checked from ListaPessoas and emptied on each load.
        /// After every bank toggle the property is given a new, name-sorted collection that reuses
        /// the same wrapper objects.
        /// </summary>
        private static readonly DependencyProperty PessoasProperty = DependencyProperty.Register(
            "Pessoas", typeof(ObservableCollection<ItemFiltroTransacoesSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<ItemFiltroTransacoesSimba>())));
        public ObservableCollection<ItemFiltroTransacoesSimba> Pessoas
        {
            get { return (ObservableCollection<ItemFiltroTransacoesSimba>)GetValue(PessoasProperty); }
            set { SetValue(PessoasProperty, value); }
        }

        /// <summary>
        /// Filled by MarcarFiltroPessoas_Checked. The IDs of the selected accounts become the
        /// Contas list of the search filter in AplicarFiltros.
        /// </summary>
        private static readonly DependencyProperty ContasProperty = DependencyProperty.Register(
            "Contas", typeof(ObservableCollection<ItemFiltroTransacoesSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<ItemFiltroTransacoesSimba>())));
        public ObservableCollection<ItemFiltroTransacoesSimba> Contas
        {
            get { return (ObservableCollection<ItemFiltroTransacoesSimba>)GetValue(ContasProperty); }
            set { SetValue(ContasProperty, value); }
        }

        /// <summary>
        /// Holds the current result set. AplicarFiltros replaces it, and
        /// AtualizarDadosLinhaTemporal also replaces it while no filter has been applied. The total
        /// cards, the neighbour lookup and EnviarDadosParaFerramentas all read from it.
        /// </summary>
        private static readonly DependencyProperty TransacoesProperty = DependencyProperty.Register(
            "Transacoes", typeof(ObservableCollection<TransacaoSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<TransacaoSimba>())));
        public ObservableCollection<TransacaoSimba> Transacoes
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesProperty); }
            set { SetValue(TransacoesProperty, value); }
        }

        /// <summary>
        /// Holds one wrapper per distinct Tipo in the loaded transactions, each carrying a
        /// TipoTransacao summary. The names of the selected entries become the TiposTransacao of
        /// the search filter.
        /// </summary>
        private static readonly DependencyProperty TiposLancamentosProperty = DependencyProperty.Register(
            "TiposLancamentos", typeof(ObservableCollection<ItemFiltroTransacoesSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<ItemFiltroTransacoesSimba>())));
        public ObservableCollection<ItemFiltroTransacoesSimba> TiposLancamentos
        {
            get { return (ObservableCollection<ItemFiltroTransacoesSimba>)GetValue(TiposLancamentosProperty); }
            set { SetValue(TiposLancamentosProperty, value); }
        }

        /// <summary>
        /// Holds the grid selection plus the earlier and later neighbour rows, in display order. It
        /// is the input MontarBoardDeTransacoes sends to the board.
        /// </summary>
        private static readonly DependencyProperty TransacoesFiltradasProperty = DependencyProperty.Register(
            "TransacoesFiltradas", typeof(ObservableCollection<TransacaoSimba>), typeof(UCPadroesTransacoes),
            new PropertyMetadata((new ObservableCollection<TransacaoSimba>())));
        public ObservableCollection<TransacaoSimba> TransacoesFiltradas
        {
            get { return (ObservableCollection<TransacaoSimba>)GetValue(TransacoesFiltradasProperty); }
            set { SetValue(TransacoesFiltradasProperty, value); }
        }

        /// <summary>
        /// When true, AtualizarTransacoesFiltradas puts up to the count in txtTransacoesAnteriores
        /// of earlier transactions before the selection. Each load sets it back to true.
        /// </summary>
        private static readonly DependencyProperty MostrarTransacoesAnterioresProperty = DependencyProperty.Register(
            "MostrarTransacoesAnteriores", typeof(bool), typeof(UCPadroesTransacoes));
        public bool MostrarTransacoesAnteriores
        {
            get { return (bool)GetValue(MostrarTransacoesAnterioresProperty); }
            set { SetValue(MostrarTransacoesAnterioresProperty, value); }
        }

        /// <summary>
        /// When true, AtualizarTransacoesFiltradas appends up to the count in
        /// txtTransacoesPosteriores of later transactions after the selection. Each load sets it
        /// back to true.
        /// </summary>
        private static readonly DependencyProperty MostrarTransacoesPosterioresProperty = DependencyProperty.Register(
            "MostrarTransacoesPosteriores", typeof(bool), typeof(UCPadroesTransacoes));
        public bool MostrarTransacoesPosteriores
        {
            get { return (bool)GetValue(MostrarTransacoesPosterioresProperty); }
            set { SetValue(MostrarTransacoesPosterioresProperty, value); }
        }

        /// <summary>
        /// Turns on the date checks in ValidarSelecaoDeFiltros and is copied into the filter,
        /// together with the operator and the two dates.
        /// </summary>
        private static readonly DependencyProperty SelecionarPeriodoProperty = DependencyProperty.Register(
            "SelecionarPeriodo", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarPeriodo
        {
            get { return (bool)GetValue(SelecionarPeriodoProperty); }
            set { SetValue(SelecionarPeriodoProperty, value); }
        }

        /// <summary>
        /// Turns on the amount checks in ValidarSelecaoDeFiltros and is copied into the filter,
        /// together with the operator and the two amounts.
        /// </summary>
        private static readonly DependencyProperty SelecionarValoresProperty = DependencyProperty.Register(
            "SelecionarValores", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarValores
        {
            get { return (bool)GetValue(SelecionarValoresProperty); }
            set { SetValue(SelecionarValoresProperty, value); }
        }

        /// <summary>
        /// When true, validation demands a nature selection. The flag is passed to the filter as
        /// SelecionarNatureza.
        /// </summary>
        private static readonly DependencyProperty FiltrarNaturezaTransacaoProperty = DependencyProperty.Register(
            "FiltrarNaturezaTransacao", typeof(bool), typeof(UCPadroesTransacoes));
        public bool FiltrarNaturezaTransacao
        {
            get { return (bool)GetValue(FiltrarNaturezaTransacaoProperty); }
            set { SetValue(FiltrarNaturezaTransacaoProperty, value); }
        }

        /// <summary>
        /// AplicarFiltros takes its origin/destination flag as a parameter and does not read this
        /// property.
        /// </summary>
        private static readonly DependencyProperty SomenteTransacoesComOrigemDestinoProperty = DependencyProperty.Register(
            "SomenteTransacoesComOrigemDestino", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SomenteTransacoesComOrigemDestino
        {
            get { return (bool)GetValue(SomenteTransacoesComOrigemDestinoProperty); }
            set { SetValue(SomenteTransacoesComOrigemDestinoProperty, value); }
        }

        /// <summary>
        /// Read by ckSelecionarTodosBancos_Checked. When it is true, every bank wrapper is selected
        /// and disabled; when it is false, every wrapper is cleared and enabled again.
        /// </summary>
        private static readonly DependencyProperty SelecionarTodosBancosProperty = DependencyProperty.Register(
            "SelecionarTodosBancos", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarTodosBancos
        {
            get { return (bool)GetValue(SelecionarTodosBancosProperty); }
            set { SetValue(SelecionarTodosBancosProperty, value); }
        }

        private static readonly DependencyProperty SelecionarTodosTiposTransacaoProperty = DependencyProperty.Register(
            "SelecionarTodosTiposTransacao", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarTodosTiposTransacao
        {
            get { return (bool)GetValue(SelecionarTodosTiposTransacaoProperty); }
            set { SetValue(SelecionarTodosTiposTransacaoProperty, value); }
        }

        private static readonly DependencyProperty SelecionarTodasPessoasProperty = DependencyProperty.Register(
            "SelecionarTodasPessoas", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarTodasPessoas
        {
            get { return (bool)GetValue(SelecionarTodasPessoasProperty); }
            set { SetValue(SelecionarTodasPessoasProperty, value); }
        }

        private static readonly DependencyProperty SelecionarTodasContasProperty = DependencyProperty.Register(
            "SelecionarTodasContas", typeof(bool), typeof(UCPadroesTransacoes));
        public bool SelecionarTodasContas
        {
            get { return (bool)GetValue(SelecionarTodasContasProperty); }
            set { SetValue(SelecionarTodasContasProperty, value); }
        }

        /// <summary>
        /// Chooses the count chart over the volume chart when AtualizarDadosLinhaTemporal draws.
        /// AplicarFiltros sets it to true.
        /// </summary>
        private static readonly DependencyProperty MostrarQuantidadeProperty = DependencyProperty.Register(
            "MostrarQuantidade", typeof(bool), typeof(UCPadroesTransacoes));
        public bool MostrarQuantidade
        {
            get { return (bool)GetValue(MostrarQuantidadeProperty); }
            set { SetValue(MostrarQuantidadeProperty, value); }
        }

        /// <summary>
        /// Only consulted when MostrarQuantidade is false. If both flags are false, no chart is
        /// redrawn.
        /// </summary>
        private static readonly DependencyProperty MostrarVolumeProperty = DependencyProperty.Register(
            "MostrarVolume", typeof(bool), typeof(UCPadroesTransacoes));
        public bool MostrarVolume
        {
            get { return (bool)GetValue(MostrarVolumeProperty); }
            set { SetValue(MostrarVolumeProperty, value); }
        }

        #endregion

        /// <summary>
        /// These hold the source data from the last load.
        /// </summary>
        private IEnumerable<BancoSimba> ListaBancos { get; set; }
        /// <summary>
        /// Searched by the bank handler to find people, and used to build the board and the
        /// ownership lists sent to other tools.
        /// </summary>
        private IEnumerable<PessoaSimba> ListaPessoas { get; set; }
        private IEnumerable<ContaSimba> ListaContas { get; set; }
        /// <summary>
        /// Links a person to an account: PessoaID is compared with PessoaSimba.Documento and
        /// ContaID with ContaSimba.ID.
        /// </summary>
        private IEnumerable<Titularidade> ListaTitularidades { get; set; }

        /// <summary>
        /// Holds the whole loaded set, wrapped with AsQueryable over the in-memory list. Every
        /// chart grouping works on this set, not on the filtered Transacoes.
        /// </summary>
        private IQueryable<TransacaoSimba> ListaTransacoes { get; set; }

        /// <summary>
        /// Keeps the first non-null progress bar passed to a load. Later loads do not replace it.
        /// </summary>
        private UCProgressBar _ucProgressBar { get; set; }

        /// <summary>
        /// Cleared on each load and set by AplicarFiltros. While it is false,
        /// AtualizarDadosLinhaTemporal overwrites Transacoes with a nature-and-type-only filter of
        /// the loaded set.
        /// </summary>
        private bool _filtrosAplicados;

        /// <summary>
        /// Assigns per-instance collections before InitializeComponent, so the bindings created
        /// while the XAML loads attach to this control's own lists and not to the shared metadata
        /// defaults.
        /// </summary>
        public UCPadroesTransacoes()
        {
            Bancos = new ObservableCollection<ItemFiltroTransacoesSimba>();
            Pessoas = new ObservableCollection<ItemFiltroTransacoesSimba>();
            Contas = new ObservableCollection<ItemFiltroTransacoesSimba>();
            TiposLancamentos = new ObservableCollection<ItemFiltroTransacoesSimba>();
            TransacoesFiltradas = new ObservableCollection<TransacaoSimba>();
            InitializeComponent();
        }

        /// <summary>
        /// Each of the eight entries matches one case of the switch in AtualizarDadosLinhaTemporal,
        /// which reads the selected entry's Tipo.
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
            new ItemFiltroAgrupamentoData(FiltroAgrupamentoData.MesAno)
        };

        /// <summary>
        /// Order matters: ValidarSelecaoDeFiltros treats SelectedIndex 0, which is Entre here, as
        /// the one operator that needs a second date or amount.
        /// </summary>
        public List<ItemOperacaoFiltro> OperadoresFiltro { get; set; } = new List<ItemOperacaoFiltro>()
        {
            new ItemOperacaoFiltro(OperadorPesquisa.Entre),
            new ItemOperacaoFiltro(OperadorPesquisa.IgualA),
            new ItemOperacaoFiltro(OperadorPesquisa.DiferenteDe),
            new ItemOperacaoFiltro(OperadorPesquisa.MaiorQue),
            new ItemOperacaoFiltro(OperadorPesquisa.MenorQue),
            new ItemOperacaoFiltro(OperadorPesquisa.Contem),
            new ItemOperacaoFiltro(OperadorPesquisa.ComecaCom)
        };

        /// <summary>
        /// The selected entry's Tipo is passed to the filter and to the chart grouping helpers.
        /// </summary>
        public List<ItemFiltroNaturezaTransacao> FiltrosNatureza { get; set; } = new List<ItemFiltroNaturezaTransacao>()
        {
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Todos),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Credito),
            new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Debito)
        };

        #region Filtros

        /// <summary>
        /// Can be called from a worker thread, because every change to a bound collection is made
        /// inside a synchronous Dispatcher.Invoke. The lists are kept by reference, not copied. It
        /// does not clear Transacoes, the cards or the chart, so those keep showing the previous
        /// data until filters are applied again.
        /// </summary>
        public void CarregarDadosParaFiltrarTransacoes(List<BancoSimba> listaBancos, List<PessoaSimba> listaPessoas, List<ContaSimba> listaContas, List<Titularidade> listaTitularidades, List<TransacaoSimba> listaTransacoes, UCProgressBar ucProgressBar = null)
        {
            // Each source list is stored on every call, and the bank and type lists are rebuilt
            // from it.
            ListaBancos = listaBancos;

            ListaPessoas = listaPessoas;

            ListaContas = listaContas;

            ListaTitularidades = listaTitularidades;

            ListaTransacoes = listaTransacoes.AsQueryable();
            // A filter applied to an earlier load does not match this data set.
            _filtrosAplicados = false;

            // Only the first non-null progress bar is kept. A later call that passes a different
            // one leaves the stored one unchanged.
            if (_ucProgressBar == null)
                _ucProgressBar = ucProgressBar;

            // Invoke blocks until the UI thread has run the block, so the pick lists are rebuilt
            // before this method returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MostrarTransacoesAnteriores = true;
                MostrarTransacoesPosteriores = true;

                // People and accounts were derived from bank and person selections that the
                // rebuilt bank list no longer has, so they are emptied here and filled again by
                // the checkbox handlers.
                Pessoas.Clear();
                Contas.Clear();

                CarregarListaDeSelecaoDeBancos();

                MontarResumoDeTransacoesPorTipo();
            });
        }

        /// <summary>
        /// Groups the loaded transactions by Tipo and summarises each group. For example, a type
        /// with rows of 100 "C", 40 "D" and 10 of any other nature gives Quantidade 3, Total 150,
        /// Credito 100 and Debito 40. Rows that are neither "C" nor "D" count only toward
        /// Quantidade and Total.
        /// </summary>
        private void MontarResumoDeTransacoesPorTipo()
        {
            TiposLancamentos.Clear();
            
            foreach (var transacoes in ListaTransacoes.GroupBy(t => t.Tipo))
            {
                var vTipoTransacao = new TipoTransacao
                {
                    Nome = transacoes.Key,
                    Quantidade = transacoes.Count(),
                    Total = transacoes.Sum(x => x.Valor),
                    Credito = transacoes.Where(x => x.Natureza == "C").Sum(x => x.Valor),
                    Debito = transacoes.Where(x => x.Natureza == "D").Sum(x => x.Valor)
                };

                // New wrappers are enabled but not explicitly selected, so validation fails until
                // at least one type is checked.
                TiposLancamentos.Add(new ItemFiltroTransacoesSimba
                {
                    Item = vTipoTransacao,
                    Habilitado = true
                });
            }
        }

        /// <summary>
        /// Lists the banks in CodigoBanco order. Each wrapper starts enabled.
        /// </summary>
        private void CarregarListaDeSelecaoDeBancos()
        {
            Bancos.Clear();
            foreach (BancoSimba vBanco in ListaBancos.OrderBy(b => b.CodigoBanco))
            {
                Bancos.Add(new ItemFiltroTransacoesSimba
                {
                    Item = vBanco,
                    Habilitado = true
                });
            }
        }

        /// <summary>
        /// Resets only the flag properties. The combo boxes, date pickers, amount boxes and each
        /// item's Selecionado flag keep their current state.
        /// </summary>
        internal void LimparFiltros()
        {
            SelecionarPeriodo = false;
            FiltrarNaturezaTransacao = false;
            SelecionarValores = false;
            SelecionarTodosBancos = false;
            SelecionarTodosTiposTransacao = false;
            SelecionarTodasPessoas = false;
            SelecionarTodasContas = false;
        }

        /// <summary>
        /// Runs in this order: validate, build the filter, replace Transacoes, mark filters as
        /// applied, then fill the cards and refresh the chart. Bank selection reaches the filter
        /// only through the accounts listed in Contas, because bank IDs are not passed.
        /// </summary>
        internal void AplicarFiltros(bool somenteOrigemDestino)
        {
            // ValidarSelecaoDeFiltros shows its own warning, so this method just stops.
            if (!ValidarSelecaoDeFiltros())
                return;

            // These are deferred LINQ queries over the live collections. They are evaluated when
            // the helper enumerates them, not at this line.
            var vTiposLancamento = TiposLancamentos.Where(tl => tl.Selecionado).Select(x => ((TipoTransacao)x.Item)
                .Nome);
            var vContasIds = Contas.Where(c => c.Selecionado).Select(x => ((ContaSimba)x.Item).ID);

            var vFiltroPesquisa = new FiltroTransacoesSimba
            {
                SelecionarPeriodo = SelecionarPeriodo,
                OperadorPeriodo = cbOperacaoPeriodo.SelectedIndex != -1
                    ? ((ItemOperacaoFiltro)cbOperacaoPeriodo.SelectedItem).Operador
                    : default(OperadorPesquisa),
                Periodo1 = string.IsNullOrEmpty(dpDataInicial.Text) ? DateTime.MinValue : dpDataInicial.SelectedDate!.Value,
                Periodo2 = string.IsNullOrEmpty(dpDataFim.Text) ? DateTime.MinValue : dpDataFim.SelectedDate!.Value,
                SelecionarNatureza = FiltrarNaturezaTransacao,
                FiltroNaturezaTransacao = ((ItemFiltroNaturezaTransacao)cbNaturezaDaTransacao.SelectedItem).Tipo,
                OperadorValores = cbOperacaoValorTransacao.SelectedIndex != -1
                    ? ((ItemOperacaoFiltro)cbOperacaoValorTransacao.SelectedItem).Operador
                    : default(OperadorPesquisa),
                SelecionarValores = SelecionarValores,
                Valor1 = !string.IsNullOrEmpty(txtValorMinimo.Text) ? Convert.ToDouble(txtValorMinimo.Text) : 0,
                Valor2 = !string.IsNullOrEmpty(txtValorMaximo.Text) ? Convert.ToDouble(txtValorMaximo.Text) : 0,
                TiposTransacao = vTiposLancamento,
                Contas = vContasIds,
                SomenteOrigemDestino = somenteOrigemDestino
            };

            // Empties the previous collection before the property points at the helper's new one,
            // so anything still holding the old instance sees it empty.
            Transacoes.Clear();
            Transacoes = SimbaHelper.FiltrarTransacoesFinanceiras(ListaTransacoes, vFiltroPesquisa);
            // Stops AtualizarDadosLinhaTemporal from replacing this filtered set with its own
            // broader filter.
            _filtrosAplicados = true;

            // On an empty result only the splash text changes. The cards and the chart keep their
            // previous values.
            if (Transacoes.Count == 0)
            {
                ucSplashPadroes.Texto = Lang.Label("Nenhum_resultado_correspondente");
                return;
            }

            ucCardMontanteTotal.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Sum(t => t.Valor));
            ucCardMontanteCredito.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Where(t => t.Natureza == "C").Sum(t => t.Valor));
            ucCardMontanteDebito.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Where(t => t.Natureza == "D").Sum(t => t.Valor));

            // Because && binds tighter than ||, a row counts when its counterpart account, agency
            // and bank numbers each print to more than one character, or when CPF_CNPJ is set, or
            // when Nome is set. For example, account 12345, agency 7 and bank 999 fail on the
            // agency, so that row counts only if it has a CPF_CNPJ or a Nome.
            ucCardMontanteTotalOrigemDestino.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Where(t => t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1 || !string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)).Sum(t => t.Valor));
            // The extra parentheses keep the Natureza test applied to the whole origin/destination
            // condition. Without them it would bind only to the final Nome test.
            ucCardMontanteCreditoOrigemDestino.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Where(t => (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1 || !string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)) && t.Natureza == "C").Sum(t => t.Valor));
            ucCardMontanteDebitoOrigemDestino.Valor = StringHelper.FormatarTextoMonetario(Transacoes.Where(t => (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1 || !string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)) && t.Natureza == "D").Sum(t => t.Valor));

            // After filtering, the chart is always drawn as the count chart.
            MostrarQuantidade = true;
            AtualizarDadosLinhaTemporal();
        }

        /// <summary>
        /// Reads the combo selections on the UI thread, groups the full loaded set by the chosen
        /// period, then draws on the UI thread. Each bucket gets a count from
        /// GetContagemDeItensFiltrados when counts are shown, or a credit/debit pair from
        /// GetSomaDeItensFiltrados otherwise. Both helpers receive the selected nature and the type
        /// label.
        /// </summary>
        private void AtualizarDadosLinhaTemporal()
        {
            // Grouping and chart events can fire before the first load. With no data, nothing is
            // drawn.
            if (ListaTransacoes == null)
                return;

            var vMostrarQuantidade = false;
            var vAgrupamento = new Dictionary<string, int>();
            var vAgrupamentoValores = new Dictionary<string, ItemGraficoTransacoesAgrupadas>();

            var vFiltroNatureza = (ItemFiltroNaturezaTransacao?)null;
            var vFiltroData = (ItemFiltroAgrupamentoData?)null;
            var vTipoLancamento = string.Empty;

            // Combo boxes and dependency properties have to be read on the UI thread. Their values
            // are copied into locals for the grouping below.
            Application.Current.Dispatcher.Invoke(() =>
            {
                vFiltroData = (ItemFiltroAgrupamentoData)cbAgrupamentoData.SelectedItem;
                vFiltroNatureza = (ItemFiltroNaturezaTransacao)cbNaturezaDaTransacao.SelectedItem;
                if (string.IsNullOrEmpty(vTipoLancamento)) vTipoLancamento = Lang.Label("Todos");

                // Before any filter is applied, Transacoes follows the chosen nature, so the cards
                // and the neighbour lookup have data to work on.
                if (!_filtrosAplicados)
                    Transacoes = SimbaHelper.FiltrarTransacoesFinanceiras(ListaTransacoes, vFiltroNatureza.Tipo, vTipoLancamento);

                // Grouping uses this snapshot. The drawing step below reads MostrarQuantidade
                // again on the UI thread.
                vMostrarQuantidade = MostrarQuantidade;
            });

            // If cbAgrupamentoData has no selection, the cast above yields null and this line
            // throws NullReferenceException. The callers that use try/catch show that as an error
            // message.
            switch (vFiltroData!.Tipo)
            {
                case FiltroAgrupamentoData.Dia:
                    // Groups by day of the month only, so 5 January and 5 March of any year fall
                    // into the same bucket, "5". Only days that occur appear, in ascending order.
                    foreach (var item in ListaTransacoes.GroupBy(x => x.DataHora.Day).OrderBy(x => x.Key))
                    {
                        if (vMostrarQuantidade)
                            vAgrupamento.Add(item.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(item.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                    }
                    break;
                case FiltroAgrupamentoData.DiaDaSemana:
                    // Ordering follows the DayOfWeek enum values, so Sunday comes first.
                    foreach (var item in ListaTransacoes.GroupBy(x => x.DataHora.DayOfWeek).OrderBy(x => x.Key))
                    {
                        if (vMostrarQuantidade)
                            vAgrupamento.Add(StringHelper.GetStringDiaDoMes(item.Key), SimbaHelper.GetContagemDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(StringHelper.GetStringDiaDoMes(item.Key), SimbaHelper.GetSomaDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                    }
                    break;
                case FiltroAgrupamentoData.Mes:
                    // Groups by month number across all years, so March of every year shares one
                    // bucket.
                    foreach (var item in ListaTransacoes.GroupBy(x => x.DataHora.Month).OrderBy(x => x.Key))
                    {
                        if (vMostrarQuantidade)
                            vAgrupamento.Add(StringHelper.GetStringMes(item.Key), SimbaHelper.GetContagemDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(StringHelper.GetStringMes(item.Key), SimbaHelper.GetSomaDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                    }
                    break;
                case FiltroAgrupamentoData.Bimestre:
                    // i takes the values 1, 3, 5, 7, 9 and 11, giving six buckets of two months
                    // each, labelled 1 to 6. Unlike the grouping cases, every bucket is added even
                    // when it has no rows.
                    var vIdx1 = 1;
                    for (var i = 1; i < 12; i += 2)
                    {
                        // The lambdas capture the loop variable i. ToList and AddRange enumerate
                        // at once, so each query uses the current value of i.
                        var vList = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        vList.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));

                        if (vMostrarQuantidade)
                            vAgrupamento.Add(StringHelper.GetStringBimestre(vIdx1), SimbaHelper.GetContagemDeItensFiltrados(vList, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(StringHelper.GetStringBimestre(vIdx1), SimbaHelper.GetSomaDeItensFiltrados(vList, vFiltroNatureza.Tipo, vTipoLancamento));

                        vIdx1++;
                    }
                    break;
                case FiltroAgrupamentoData.Trimestre:
                    var vIdx2 = 1;
                    // i takes the values 1, 4, 7 and 10, so the four buckets cover months 1–3,
                    // 4–6, 7–9 and 10–12. All four are always present.
                    for (var i = 1; i < 11; i += 3)
                    {
                        var vList = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        vList.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        vList.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 2));

                        if (vMostrarQuantidade)
                            vAgrupamento.Add(StringHelper.GetStringTrimestre(vIdx2), SimbaHelper.GetContagemDeItensFiltrados(vList, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(StringHelper.GetStringTrimestre(vIdx2), SimbaHelper.GetSomaDeItensFiltrados(vList, vFiltroNatureza.Tipo, vTipoLancamento));

                        vIdx2++;
                    }
                    break;
                case FiltroAgrupamentoData.Semestre:
                    var vIdx3 = 1;
                    var vList3 = (List<TransacaoSimba>?)null;
                    // i takes the values 1 and 7, giving two buckets for months 1–6 and 7–12. Both
                    // are always present.
                    for (var i = 1; i < 12; i += 6)
                    {
                        vList3 = ListaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        vList3.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 1));
                        vList3.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 2));
                        vList3.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 3));
                        vList3.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 4));
                        vList3.AddRange(ListaTransacoes.Where(x => x.DataHora.Month == i + 5));

                        if (vMostrarQuantidade)
                            vAgrupamento.Add(StringHelper.GetStringSemestre(vIdx3), SimbaHelper.GetContagemDeItensFiltrados(vList3, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(StringHelper.GetStringSemestre(vIdx3), SimbaHelper.GetSomaDeItensFiltrados(vList3, vFiltroNatureza.Tipo, vTipoLancamento));

                        vIdx3++;
                    }
                    break;
                case FiltroAgrupamentoData.Ano:
                    // Groups by calendar year, in ascending order. Only years that have
                    // transactions appear.
                    foreach (var item in ListaTransacoes.GroupBy(x => x.DataHora.Year).OrderBy(x => x.Key))
                    {
                        if (vMostrarQuantidade)
                            vAgrupamento.Add(item.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(item.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                    }
                    break;
                case FiltroAgrupamentoData.MesAno:
                    // Sorting by DataHora before GroupBy makes the buckets come out in date order,
                    // because GroupBy keeps the order in which keys first appear. Rows that share
                    // the helper's label share a bucket.
                    foreach (var item in ListaTransacoes.OrderBy(x => x.DataHora).GroupBy(x => DataHoraHelper.GetDataAbreviadaPorMesAno(x.DataHora)))
                    {
                        if (vMostrarQuantidade)
                            vAgrupamento.Add(item.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                        else
                            vAgrupamentoValores.Add(item.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(item, vFiltroNatureza.Tipo, vTipoLancamento));
                    }
                    break;
            }

            // The count chart wins when both flags are set. When neither is set, the chart keeps
            // its previous series.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MostrarQuantidade)
                    GerarGraficoQuantidadeTransacoes(vAgrupamento);
                else if (MostrarVolume)
                    GerarGraficoVolumeTransacoes(vAgrupamentoValores);
            });
        }

        /// <summary>
        /// Draws a credit series and a debit series side by side, both bound to the same
        /// dictionary: X comes from Key and Y from Value.SomaCredito or Value.SomaDebito. The Y
        /// axis is scaled to the largest credit+debit sum over the buckets. For example, buckets of
        /// 300/200 and 100/50 scale it to 500.
        /// </summary>
        private void GerarGraficoVolumeTransacoes(Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamento)
        {
            // Exactly two series means the credit and debit pair is already in place, so only the
            // data is swapped and the axis scale is recomputed.
            if (chtGraficoTransacoes.Series.Count == 2)
            {
                chtGraficoTransacoes.Series[0]!.ItemsSource = agrupamento;
                chtGraficoTransacoes.Series[1]!.ItemsSource = agrupamento;
                GraficoHelper.AjustarEscalaDoEixoYDeGrafico(agrupamento.Values.Max(x => x.SomaDebito + x.SomaCredito), lbEixoYTransacoes);
                return;
            }
            else
            {
                // Switching from the single-series count chart lands here, so the old series is
                // removed before the two new ones are added.
                chtGraficoTransacoes.Series.Clear();

                var vColumnSerieCredito = new ColumnSeries
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = (SolidColorBrush)new BrushConverter().ConvertFrom("#8ad290"),
                    Label = Lang.Label("Credito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaCredito",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = Brushes.Transparent,
                        FontSize = 9,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        LabelPosition = AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = LabelContent.LabelContentPath,
                        LabelTemplate = chtGraficoTransacoes.Resources["templateColunaCredito"] as DataTemplate,
                        ShowLabel = true,
                    },
                };

                // The data is bound after construction, once all the display settings are in
                // place.
                vColumnSerieCredito.ItemsSource = agrupamento;
                chtGraficoTransacoes.Series.Add(vColumnSerieCredito);

                var vColumnSerieDebito = new ColumnSeries
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = (SolidColorBrush)new BrushConverter().ConvertFrom("#ffa7a6"),
                    Label = Lang.Label("Debito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaDebito",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = Brushes.Transparent,
                        FontSize = 9,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        LabelPosition = AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = LabelContent.LabelContentPath,
                        LabelTemplate = chtGraficoTransacoes.Resources["templateColunaDebito"] as DataTemplate,
                        ShowLabel = true,
                    },
                };

                vColumnSerieDebito.ItemsSource = agrupamento;
                chtGraficoTransacoes.Series.Add(vColumnSerieDebito);
            }

            // This and the scaling below run only when the series were just rebuilt. The reuse
            // path above does its own scaling and returns.
            lbEixoXData.AutoScrollingDelta = 4;

            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(agrupamento.Values.Max(x => x.SomaDebito + x.SomaCredito), lbEixoYTransacoes);
        }

        /// <summary>
        /// Shows one column series of transaction counts per bucket. An existing single series is
        /// reused by swapping its data. Coming from the two-series volume chart forces a rebuild,
        /// which also resets the Y axis format and header.
        /// </summary>
        private void GerarGraficoQuantidadeTransacoes(Dictionary<string, int> agrupamento)
        {
            if (chtGraficoTransacoes.Series.Count == 1)
            {
                // The early return skips the axis settings at the end, because they were already
                // set when this series was built.
                chtGraficoTransacoes.Series[0]!.ItemsSource = agrupamento;
                return;
            }
            else
            {
                chtGraficoTransacoes.Series.Clear();

                var vColumnSerie = new ColumnSeries
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = (Application.Current.Resources["CorSimba"] as SolidColorBrush)!,
                    Label = Lang.Label("Quantidade"),
                    XBindingPath = "Key",
                    YBindingPath = "Value",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = Brushes.Transparent,
                        FontSize = 9,
                        LabelPosition = AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = LabelContent.YValue,
                        ShowLabel = true,
                    },
                };
                // Each dictionary value is an int count, which both the Y binding and the YValue
                // labels display directly.
                vColumnSerie.ItemsSource = agrupamento;

                chtGraficoTransacoes.Series.Add(vColumnSerie);
            }

            // The count chart scrolls 8 buckets at a time, while the volume chart scrolls 4.
            lbEixoXData.AutoScrollingDelta = 8;

            // Counts are whole numbers, so the Y labels use the format "0".
            lbEixoYTransacoes.LabelFormat = "0";
            lbEixoYTransacoes.Header = Lang.Label("Quantidade");
        }

        /// <summary>
        /// Runs the checks in a fixed order and shows the first failing warning. It returns true
        /// only when every enabled rule passes and at least one bank and one transaction type are
        /// selected. It never requires a person or an account to be selected.
        /// </summary>
        private bool ValidarSelecaoDeFiltros()
        {
            if (SelecionarPeriodo)
            {
                if (cbOperacaoPeriodo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_operacao_para_filtrar_as_datas_das_transacoes"),
                        Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (string.IsNullOrEmpty(dpDataInicial.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_uma_data_para_filtrar_as_transacoes"), Lang.Label("Simba"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (string.IsNullOrEmpty(dpDataFim.Text) && cbOperacaoPeriodo.SelectedIndex == 0)
                {
                    CbMessageBox.Show(
                        Lang.Message("Digite_uma_data_final_para_filtrar_as_transacoes_dentro_de_um_periodo"),
                        Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            if (SelecionarValores)
            {
                if (cbOperacaoValorTransacao.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_operacao_para_filtrar_os_valores_das_transacoes"),
                        Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (string.IsNullOrEmpty(txtValorMinimo.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_valor_para_filtrar_as_transacoes"), Lang.Label("Simba"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (string.IsNullOrEmpty(txtValorMaximo.Text) && cbOperacaoValorTransacao.SelectedIndex == 0)
                {
                    CbMessageBox.Show(
                        Lang.Message(
                            "Digite_um_valor_maximo_para_filtrar_as_transacoes_dentro_de_um_intervalor_de_valores"),
                        Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            if (FiltrarNaturezaTransacao && cbNaturezaDaTransacao.SelectedItem == null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_natureza_de_transacao_para_filtrar"), Lang.Label("Simba"),
                    MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            // Bank selection is checked here even though the filter carries only account IDs.
            if (!Bancos.Any(b => b.Selecionado))
            {
                CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_banco_para_filtrar_as_transacoes"),
                    Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            if (!TiposLancamentos.Any(tl => tl.Selecionado))
            {
                CbMessageBox.Show(
                    Lang.Message("Selecione_ao_menos_um_tipo_de_transacao_para_filtrar_as_transacoes"),
                    Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        #endregion

        #region Transacoes

        /// <summary>
        /// Rebuilds TransacoesFiltradas in three parts: up to N earlier rows, the grid selection,
        /// then up to M later rows. Neighbours come from Transacoes and lie strictly before the
        /// earliest or after the latest selected DataHora, so a selected row is never repeated. The
        /// N and M counts come from the text boxes through Convert.ToInt32, so empty or non-numeric
        /// text throws FormatException, which the calling handlers catch and show.
        /// </summary>
        private void AtualizarTransacoesFiltradas()
        {
            // The same TransacaoSimba objects stay in the grid, so their row colours are reset
            // before they leave this list.
            foreach (var item in TransacoesFiltradas)
                item.SetCorLinha("#1e1e1e");

            TransacoesFiltradas.Clear();

            var vItensSelecionados = dtTransacoes.SelectedItems.Cast<TransacaoSimba>();

            if (vItensSelecionados == null)
                return;

            // With nothing selected the list stays empty, and the board is not rebuilt, so it
            // keeps its previous contents.
            var vCount = vItensSelecionados.Count();
            if (vCount.Equals(0))
                return;

            // These two bounds set the cut-off for the earlier and later neighbour searches below.
            var vDataMenor = vItensSelecionados.Min(t => t.DataHora);
            var vDataMaior = vItensSelecionados.Max(t => t.DataHora);

            if (MostrarTransacoesAnteriores)
            {
                var vAmount = Convert.ToInt32(txtTransacoesAnteriores.Text);

                for (var vI = 0; vI < vAmount; vI++)
                {
                    // Earlier rows are sorted newest first, and each is inserted at index vI. For
                    // example, with N=2 and earlier rows dated 3, 2 and 1, the list becomes 3, 2
                    // and then the selection.
                    var vTransacoes = Transacoes.Where(t => t.DataHora < vDataMenor).OrderByDescending(t => t.DataHora)
                        .ToList();

                    // Stops when fewer earlier rows exist than requested.
                    if (vTransacoes.Count == 0 || vTransacoes.Count <= vI) break;
                    var vTransacao = vTransacoes[vI];
                    if (vTransacao != null)
                    {
                        vTransacao.SetCorLinha("#d03a2d");

                        TransacoesFiltradas.Insert(vI, vTransacao);
                    }
                }
            }

            // Selected rows follow the earlier ones, in the grid's selection order.
            foreach (var item in vItensSelecionados)
            {
                item.SetCorLinha("#1e1e1e");
                TransacoesFiltradas.Add(item);
            }

            if (MostrarTransacoesPosteriores)
            {
                // Later rows are counted from the current end of the list, so inserting at vI
                // always appends.
                var vInicioPosteriores = TransacoesFiltradas.Count;
                var vAmountPosteriores =
                    vInicioPosteriores + Convert.ToInt32(txtTransacoesPosteriores.Text);

                for (var vI = vInicioPosteriores; vI < vAmountPosteriores; vI++)
                {
                    var vTransacoes = Transacoes.Where(t => t.DataHora > vDataMaior).OrderBy(t => t.DataHora)
                        .ToList();

                    // vI minus vInicioPosteriores is the position in the ascending list of later
                    // rows. The loop stops once that list runs out.
                    if (vTransacoes.Count == 0 || vTransacoes.Count <= vI - vInicioPosteriores) break;
                    var vTransacao = vTransacoes[vI - vInicioPosteriores];
                    if (vTransacao != null)
                    {
                        vTransacao.SetCorLinha("#878595");

                        TransacoesFiltradas.Insert(vI, vTransacao);
                    }
                }
            }

            MontarBoardDeTransacoes();
        }

        /// <summary>
        /// Turns the displayed rows, together with the loaded people and accounts, into board
        /// entities and links. It then replaces the board data and applies the LequeDelimitado
        /// layout.
        /// </summary>
        private void MontarBoardDeTransacoes()
        {
            (var vEntidades, var vLigacoes) =
                ObjetoSimbaHelper.GetListaTransacoes(TransacoesFiltradas, ListaPessoas, ListaContas, true);

            ucBoard.AtualizarDadosNoBoard(vEntidades, vLigacoes);
            ucBoard.SetLayout(FormatosDiagrama.LequeDelimitado);
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Asks for confirmation, then sends the whole current Transacoes set to the given tool,
        /// along with the loaded people, each person–account ownership and the distinct accounts
        /// involved. Only an explicit No stops it; any other answer continues.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            var vResult = CbMessageBox.Show(
                Lang.Message("Voce_esta_enviando_todas_as_transacoes_financeiras_para_uma_ferramenta_de_analise_e_esta_operacao_pode_demorar_Deseja_continuar"),
                Lang.Label("Simba"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (vResult == MessageBoxResult.No)
                return;

            var vTitularidades = new List<ItemTitularidadeSimba>();
            var vContas = new List<ContaSimba>();

            foreach (var pessoa in ListaPessoas)
            {
                var vTitularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                // Visits only the accounts that appear in this person's ownership records. The
                // number of records matched grows with people × accounts × ownerships.
                foreach (var conta in ListaContas.Where(c => vTitularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    // FirstOrDefault keeps the first ownership record per person and account. Each
                    // account is visited once, so a pair yields a single item even if it has
                    // several records.
                    var vTitularidade = vTitularidadesPessoa.FirstOrDefault(t =>
                        t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);

                    if (vTitularidade == null) continue;
                    vTitularidades.Add(new ItemTitularidadeSimba(pessoa, conta, vTitularidade.TipoTitularidade));
                    // An account shared by several owners goes into vContas only once, matched by
                    // ID.
                    if (!vContas.Any(c => c.ID == conta.ID))
                        vContas.Add(conta);
                }
            }

            ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(Transacoes, ListaPessoas, vTitularidades, vContas, ferramenta);
        }

        /// <summary>
        /// Handles one bank checkbox by reading its wrapper's Selecionado flag. A person belongs to
        /// a bank when the two share any IdsAtendimentos value. Checking adds missing people,
        /// matched by Documento. Unchecking removes a person only if no other selected bank shares
        /// an ID with them. For example, with bank A {1,2}, bank B {2,3} and person {2}, unchecking
        /// A while B stays checked keeps that person. Accounts are not touched here.
        /// </summary>
        private void MarcarFiltroBanco_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var vBanco = ((sender as System.Windows.Controls.CheckBox)!).DataContext as ItemFiltroTransacoesSimba;
                var vBancoSimba = vBanco!.Item as BancoSimba;

                foreach (var pessoa in ListaPessoas.Where(p => p.IdsAtendimentos.Any(b => vBancoSimba!.IdsAtendimentos.Contains(b))).OrderBy(p => p.Nome))
                {
                    if (vBanco.Selecionado)
                    {
                        if (!Pessoas.Any(p => ((PessoaSimba)p.Item).Documento == pessoa.Documento))
                            Pessoas.Add(new ItemFiltroTransacoesSimba { Item = pessoa, Habilitado = true });
                    }
                    else
                    {
                        // When the person is not listed, FirstOrDefault gives null and Remove
                        // finds nothing to remove.
                        if (!Bancos.Where(x => x.Selecionado).Any(b =>
                            ((BancoSimba)b.Item).IdsAtendimentos.Any(x => pessoa.IdsAtendimentos.Contains(x))))
                            Pessoas.Remove(Pessoas.FirstOrDefault(x => ((PessoaSimba)x.Item).Documento == pessoa.Documento)!);
                    }
                }

                // The same wrapper objects are reused, so each person's check state survives the
                // re-sort into a new collection.
                Pessoas = new ObservableCollection<ItemFiltroTransacoesSimba>(Pessoas.OrderBy(p => ((PessoaSimba)p.Item).Nome));
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles one person checkbox. For each account the person owns that exists in ListaContas
        /// and shares an IdsAtendimentos value with a selected bank, checking adds it, already
        /// selected, if it is missing. Unchecking removes it unless another selected person also
        /// owns it.
        /// </summary>
        private void MarcarFiltroPessoas_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var vPessoa = ((sender as System.Windows.Controls.CheckBox)!).DataContext as ItemFiltroTransacoesSimba;
                var vPessoaSimba = vPessoa!.Item as PessoaSimba;

                foreach (var contaID in ListaTitularidades.Where(t => t.PessoaID == vPessoaSimba!.Documento)
                    .Select(t => t.ContaID))
                {
                    var vContaSimba = ListaContas.FirstOrDefault(c =>
                        c.ID == contaID);
                    if (vContaSimba == null)
                        continue;
                    // Accounts outside every selected bank are neither added nor removed.
                    if (!Bancos.Where(b => b.Selecionado).Any(b =>
                        ((BancoSimba)b.Item).IdsAtendimentos.Any(x => vContaSimba.IdsAtendimentos.Contains(x))))
                        continue;

                    if (vPessoa.Selecionado)
                    {
                        if (!Contas.Any(c =>
                            ((ContaSimba)c.Item).ID == vContaSimba.ID))
                            Contas.Add(
                                new ItemFiltroTransacoesSimba
                                {
                                    Item = vContaSimba, Habilitado = true,
                                    Selecionado = true
                                });
                    }
                    else
                    {
                        // First throws InvalidOperationException when the account is not in the
                        // list. The catch below shows that as an error message.
                        if (!Pessoas.Where(x => x.Selecionado).Any(p => ListaTitularidades.Any(t =>
                                t.PessoaID == ((PessoaSimba)p.Item).Documento &&
                                t.ContaID == vContaSimba.ID)))
                            Contas.Remove(Contas.First(c =>
                                ((ContaSimba)c.Item).ID == vContaSimba.ID));
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checking selects and locks every bank wrapper; unchecking clears and unlocks them all.
        /// No per-bank handler is called from here.
        /// </summary>
        private void ckSelecionarTodosBancos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var banco in Bancos)
                {
                    banco.Selecionado = SelecionarTodosBancos;
                    banco.Habilitado = !SelecionarTodosBancos;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same select-and-lock behaviour for every transaction type.
        /// </summary>
        private void ckSelecionarTodosTiposTransacao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var tipoTransacao in TiposLancamentos)
                {
                    tipoTransacao.Selecionado = SelecionarTodosTiposTransacao;
                    tipoTransacao.Habilitado = !SelecionarTodosTiposTransacao;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same select-and-lock behaviour for the person wrappers currently listed.
        /// </summary>
        private void ckSelecionarTodasPessoas_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var pessoa in Pessoas)
                {
                    pessoa.Selecionado = SelecionarTodasPessoas;
                    pessoa.Habilitado = !SelecionarTodasPessoas;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same select-and-lock behaviour for the account wrappers currently listed.
        /// </summary>
        private void ckSelecionarTodasContas_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var conta in Contas)
                {
                    conta.Selecionado = SelecionarTodasContas;
                    conta.Habilitado = !SelecionarTodasContas;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Each change to the grid selection rebuilds the neighbour list and the board.
        /// </summary>
        private void dtTransacoes_SelectionChanged(object sender,
            Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                AtualizarTransacoesFiltradas();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void chtGrafico_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                // If the sender is not an SfChart, the helper receives null.
                GraficoHelper.AplicarZoomNoGrafico(sender as SfChart);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckMostrarTransacoesAnteriores_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void txtTransacoesAnteriores_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the neighbour list and board, so edited before/after counts take effect.
        /// </summary>
        private void btnAtualizarFiltroTransacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarTransacoesFiltradas();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A nature change rebuilds the neighbour list and board only. The chart waits for its own
        /// events.
        /// </summary>
        private void cbFiltroNatureza_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                AtualizarTransacoesFiltradas();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A grouping change redraws the chart with the newly selected period.
        /// </summary>
        private void cbAgrupamentoData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the context menu each time, and only when rows are selected. Each of the five
        /// tool entries routes to miEnviarDadosTransacoes with its Ferramenta value, which the
        /// handler reads back from the item's Tag.
        /// </summary>
        private void dtTransacoes_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (dtTransacoes.SelectedItems.Count == 0)
                    return;

                var vMenuOpcoes = new System.Windows.Controls.ContextMenu
                {
                    Style = Application.Current.Resources["MDContextMenu"] as Style
                };

                var vEnviarSelecionados = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"),
                    vMenuOpcoes, "Simba_Enviar_Analise_de_Vinculos");
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), vEnviarSelecionados,
                    "AnaliseDeVinculos_Cor", miEnviarDadosTransacoes, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), vEnviarSelecionados, "Mapa_Cor", miEnviarDadosTransacoes,
                    Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), vEnviarSelecionados, "Grafico_Cor",
                    miEnviarDadosTransacoes,
                    Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), vEnviarSelecionados, "Conjuntos_Cor",
                    miEnviarDadosTransacoes, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), vEnviarSelecionados,
                    "PadroesTemporais_Cor", miEnviarDadosTransacoes, Ferramenta.PadroesTemporais);

                vMenuOpcoes.IsOpen = true;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends only the selected grid rows, together with the same people, ownership and account
        /// lists that EnviarDadosParaFerramentas builds.
        /// </summary>
        private void miEnviarDadosTransacoes(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Controls.MenuItem vMenuItem))
                    return;

                var vDadosCadastrais = CbMessageBox.Show(
                    Lang.Message(
                        "Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                    Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                // Only Cancel stops the send. Yes and No both go on to build and send the data.
                if (vDadosCadastrais == MessageBoxResult.Cancel)
                    return;

                // A Tag that is not a Ferramenta throws InvalidCastException here, which the catch
                // below shows.
                var vFerramenta = (Ferramenta)vMenuItem.Tag;

                var vTitularidades = new List<ItemTitularidadeSimba>();
                var vContas = new List<ContaSimba>();

                // Same ownership walk as in EnviarDadosParaFerramentas: one item per
                // person–account pair and one entry per distinct account.
                foreach (var pessoa in ListaPessoas)
                {
                    var vTitularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (var conta in ListaContas.Where(c =>
                        vTitularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        var vTitularidade = vTitularidadesPessoa.FirstOrDefault(t =>
                            t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);

                        if (vTitularidade == null) continue;
                        vTitularidades.Add(new ItemTitularidadeSimba(pessoa, conta, vTitularidade.TipoTitularidade));
                        if (!vContas.Any(c => c.ID == conta.ID))
                            vContas.Add(conta);
                    }
                }

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(dtTransacoes.SelectedItems!.Cast<TransacaoSimba>(), ListaPessoas,
                    vTitularidades, vContas, vFerramenta);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Exports only the selected rows and warns when nothing is selected.
        /// </summary>
        private void btnExportarExtrato_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtTransacoes.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_uma_transacao_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                SimbaHelper.ExportarExtrato(dtTransacoes.SelectedItems.Cast<TransacaoSimba>());
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Redraws the chart. Whether counts or volumes are drawn comes from MostrarQuantidade and
        /// MostrarVolume, read inside AtualizarDadosLinhaTemporal.
        /// </summary>
        private void rdQuantidade_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion


    }
}
