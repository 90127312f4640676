using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe responsável pela tela de Análise de Envolvidos em Transações Financeiras.
    /// </summary>
    public partial class UCTransacoesPorInvestigado : UserControl
    {
        #region Propriedades

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade Pessoas
        /// </summary>
        private static readonly DependencyProperty PessoasProperty =
            DependencyProperty.Register("Pessoas", typeof(ObservableCollection<PessoaSimba>), typeof(UCTransacoesPorInvestigado), new PropertyMetadata(new ObservableCollection<PessoaSimba>()));

        /// <summary>
        /// Retorna ou atribui uma lista de pessoas, ordenados de forma ascendente pela propriedade Nome
        /// </summary>
        public ObservableCollection<PessoaSimba> Pessoas
        {
            get => (ObservableCollection<PessoaSimba>)GetValue(PessoasProperty);
            set => SetValue(PessoasProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade PessoasSelecionadas
        /// </summary>
        private static readonly DependencyProperty PessoasSelecionadasProperty =
            DependencyProperty.Register("PessoasSelecionadas", typeof(ObservableCollection<PessoaSimba>), typeof(UCTransacoesPorInvestigado), new PropertyMetadata(new ObservableCollection<PessoaSimba>()));

        /// <summary>
        /// Retorna ou atribui uma lista de pessoas selecionadas na tabela principal
        /// </summary>
        public ObservableCollection<PessoaSimba> PessoasSelecionadas
        {
            get => (ObservableCollection<PessoaSimba>)GetValue(PessoasSelecionadasProperty);
            set => SetValue(PessoasSelecionadasProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade TiposTransacao
        /// </summary>
        private static readonly DependencyProperty TiposTransacaoProperty =
            DependencyProperty.Register("TiposTransacao", typeof(ObservableCollection<TipoTransacao>), typeof(UCTransacoesPorInvestigado), new PropertyMetadata(new ObservableCollection<TipoTransacao>()));

        /// <summary>
        /// Retorna ou atribui uma lista de tipos de transações
        /// </summary>
        public ObservableCollection<TipoTransacao> TiposTransacao
        {
            get => (ObservableCollection<TipoTransacao>)GetValue(TiposTransacaoProperty);
            set => SetValue(TiposTransacaoProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade Transacoes
        /// </summary>
        private static readonly DependencyProperty TransacoesProperty =
            DependencyProperty.Register("Transacoes", typeof(ObservableCollection<TransacaoSimba>), typeof(UCTransacoesPorInvestigado), new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));

        /// <summary>
        /// Retorna ou atribui uma lista de transações
        /// </summary>
        public ObservableCollection<TransacaoSimba> Transacoes
        {
            get => (ObservableCollection<TransacaoSimba>)GetValue(TransacoesProperty);
            set => SetValue(TransacoesProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade TransacoesFiltradas
        /// </summary>
        private static readonly DependencyProperty TransacoesFiltradasProperty =
            DependencyProperty.Register("TransacoesFiltradas", typeof(ObservableCollection<TransacaoSimba>), typeof(UCTransacoesPorInvestigado), new PropertyMetadata(new ObservableCollection<TransacaoSimba>()));

        /// <summary>
        /// Retorna ou atribui uma lista de transações filtras para o board
        /// </summary>
        public ObservableCollection<TransacaoSimba> TransacoesFiltradas
        {
            get => (ObservableCollection<TransacaoSimba>)GetValue(TransacoesFiltradasProperty);
            set => SetValue(TransacoesFiltradasProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade MostrarTransacoesAnteriores
        /// </summary>
        private static readonly DependencyProperty MostrarTransacoesAnterioresProperty =
            DependencyProperty.Register("MostrarTransacoesAnteriores", typeof(bool), typeof(UCTransacoesPorInvestigado));

        /// <summary>
        /// Retorna ou atribui um valor booleano indiciando se devem ser mostradas as transações anteriores
        /// </summary>
        public bool MostrarTransacoesAnteriores
        {
            get => (bool)GetValue(MostrarTransacoesAnterioresProperty);
            set => SetValue(MostrarTransacoesAnterioresProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade MostrarTransacoesPosteriores
        /// </summary>
        private static readonly DependencyProperty MostrarTransacoesPosterioresProperty =
            DependencyProperty.Register("MostrarTransacoesPosteriores", typeof(bool), typeof(UCTransacoesPorInvestigado));

        /// <summary>
        /// Retorna ou atribui um valor booleano indiciando se devem ser mostradas as transações posteriores
        /// </summary>
        public bool MostrarTransacoesPosteriores
        {
            get => (bool)GetValue(MostrarTransacoesPosterioresProperty);
            set => SetValue(MostrarTransacoesPosterioresProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade MostrarQuantidade
        /// </summary>
        private static readonly DependencyProperty MostrarQuantidadeProperty =
            DependencyProperty.Register("MostrarQuantidade", typeof(bool), typeof(UCTransacoesPorInvestigado));

        /// <summary>
        /// Retorna ou atribui um booleano informando que deve ser mostrado o gráfico na aba 'Quantidade'
        /// </summary>
        public bool MostrarQuantidade
        {
            get => (bool)GetValue(MostrarQuantidadeProperty);
            set => SetValue(MostrarQuantidadeProperty, value);
        }

        /// <summary>
        /// Propriedade que representa o DependencyProperty da propriedade MostrarVolume
        /// </summary>
        private static readonly DependencyProperty MostrarVolumeProperty =
            DependencyProperty.Register("MostrarVolume", typeof(bool), typeof(UCTransacoesPorInvestigado));

        /// <summary>
        /// Retorna ou atribui um booleano informando que deve ser mostrado o gráfico na aba 'Volume'
        /// </summary>
        public bool MostrarVolume
        {
            get => (bool)GetValue(MostrarVolumeProperty);
            set => SetValue(MostrarVolumeProperty, value);
        }

        /// <summary>
        /// Retorna ou atribui uma lista de pessoas
        /// </summary>
        private IEnumerable<PessoaSimba> ListaPessoas { get; set; }

        /// <summary>
        /// Retorna ou atribui uma lista de contas
        /// </summary>
        private IEnumerable<ContaSimba> ListaContas { get; set; }

        /// <summary>
        /// Retorna ou atribui uma lista de titularidades
        /// </summary>
        private IEnumerable<Titularidade> ListaTitularidades { get; set; }

        /// <summary>
        /// Retorna ou atribui uma lista de transações
        /// </summary>
        private IEnumerable<TransacaoSimba> ListaTransacoes { get; set; }

        /// <summary>
        /// Retorna ou atribui uma referência ao controle de progressbar se houver
        /// </summary>
        private UCProgressBar _ucProgressBar { get; set; }

        /// <summary>
        /// Retorna ou atribui uma lista de tipos de filtro por natureza da transação
        /// </summary>
        public List<ItemFiltroNaturezaTransacao> FiltrosNatureza { get; set; } =
            new List<ItemFiltroNaturezaTransacao>()
            {
                new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Todos),
                new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Credito),
                new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.Debito),
                new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.CreditoOrigemDestino),
                new ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao.DebitoOrigemDestino)
            };

        /// <summary>
        /// Retorna ou atribui uma lista de tipos de filtro por data
        /// </summary>
        public List<ItemFiltroAgrupamentoData> FiltrosData { get; set; } =
            new List<ItemFiltroAgrupamentoData>()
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

        #endregion Propriedades

        #region Construtores

        ///<summary>
        ///Construtor da Classe
        ///</summary>
        public UCTransacoesPorInvestigado()
        {
            Pessoas = new ObservableCollection<PessoaSimba>();
            TiposTransacao = new ObservableCollection<TipoTransacao>();
            TransacoesFiltradas = new ObservableCollection<TransacaoSimba>();
            InitializeComponent();
        }

        #endregion Construtores

        #region Métodos

        /// <summary>
        /// Carrega os dados de Análise de Envolvidos em Transações Financeiras
        /// </summary>
        /// <param name="listaPessoas">Representa a lista de todas as pessoas do Simba</param>
        /// <param name="listaContas">Representa a lista de todas as contas do Simba</param>
        /// <param name="listaTitularidades">Representa a lista de relacionamentos entre pessoas e contas do Simba</param>
        /// <param name="listaTransacoes">Representa a lista de todas as transações carregadas no Simba</param>
        /// <param name="ucProgressBar">Representa oa referêncua ao controle de progressbar se houver</param>
        internal void CarregarTransacoesPorInvestigado(List<PessoaSimba> listaPessoas, List<ContaSimba> listaContas, List<Titularidade> listaTitularidades,
                                                       List<TransacaoSimba> listaTransacoes, UCProgressBar ucProgressBar = null)
        {
            // Each list field is replaced on every call, while the parameters are also used
            // directly for the Transacoes collection and the per-person loop.
            ListaPessoas = listaPessoas;

            ListaContas = listaContas;

            ListaTitularidades = listaTitularidades;

            ListaTransacoes = listaTransacoes;

            if (_ucProgressBar == null)
                _ucProgressBar = ucProgressBar;

            // Collections bound to the grids are changed only through the dispatcher, so this
            // method can run on a worker thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Pessoas.Clear();
                TiposTransacao.Clear();
                Transacoes.Clear();

                // The progress control is used here with no null check, so callers must have
                // supplied one on some call.
                _ucProgressBar.AtualizarProgresso(Lang.Label("Calculando_transacoes_por_investigados_envolvidos"));
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                // A new collection is assigned, not refilled, so the Transacoes binding and every
                // later reader get the full loaded list as the starting state.
                Transacoes = new ObservableCollection<TransacaoSimba>(listaTransacoes);
            });

            // People are processed by name, so Pessoas is filled in ascending Nome order, as its
            // summary promises.
            foreach (PessoaSimba pessoa in listaPessoas.OrderBy(p => p.Nome))
            {
                ResumoTransacoes resumo = new ResumoTransacoes();

                // This query is lazy and is evaluated again for every transaction. A person owns
                // the accounts whose Titularidade.PessoaID equals the person's Documento.
                IEnumerable<long> contasIDS = listaTitularidades.Where(t => t.PessoaID == pessoa.Documento).Select(t => t.ContaID);
                // The loop reads the field ListaTransacoes, which holds the list from this call.
                foreach (TransacaoSimba transacao in ListaTransacoes)
                {
                    // A transaction is counted once for each person who holds its account. The
                    // same transaction can appear in the summaries of several co-holders.
                    if (contasIDS.Any(x => x == transacao.IdConta))
                    {
                        resumo.Transacoes.Add(transacao);

                        // Pessoa Envolvida
                        resumo.MontanteTotalTransacoes += transacao.Valor;
                        resumo.ContagemTotalTransacoes ++;

                        // Only "C" counts as credit. Every other Natureza value, including an
                        // empty one, falls into the debit totals here.
                        if (transacao.Natureza == "C")
                        {
                            resumo.MontanteTotalTransacoesCredito += transacao.Valor;
                            resumo.ContagemTotalTransacoesCredito++;
                        }
                        else
                        {
                            resumo.MontanteTotalTransacoesDebito += transacao.Valor;
                            resumo.ContagemTotalTransacoesDebito++;
                        }

                        // Origem e Destino Identificados
                        if ((transacao.NumeroConta_OD.ToString()?.Length > 1 && transacao.NumeroAgencia_OD.ToString()?.Length > 1 &&
                             transacao.NumeroBanco_OD.ToString()?.Length > 1) || !String.IsNullOrEmpty(transacao.CPF_CNPJ) || !String.IsNullOrEmpty(transacao.Nome))
                        {
                            resumo.MontanteTotalTransacoesIdentificado += transacao.Valor;
                            resumo.ContagemTotalTransacoesIdentificado++;

                            if (transacao.Natureza == "C")
                            {
                                resumo.MontanteTotalTransacoesCreditoIdentificado += transacao.Valor;
                                resumo.ContagemTotalCreditoIdentificado++;
                            }
                            else
                            {
                                resumo.MontanteTotalTransacoesDebitoIdentificado += transacao.Valor;
                                resumo.ContagemTotalDebitoIdentificado++;
                            }
                        }
                    }
                }

                // The summary is attached to the shared PessoaSimba instance, so grids and charts
                // bound to that person see the new totals.
                pessoa.ResumoTransacoes = resumo;
                // People are added one by one on the UI thread, so the grid fills while the loop
                // runs.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Pessoas.Add(pessoa);
                });
            }

            // Charts and cards are built only after every summary exists, because they sort and
            // take maximums over ResumoTransacoes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MontarGraficoVolumeDeTransacoesPorEnvolvido();
                MontarResumoDeTransacoesPorTipo();
                MontarGraficoVolumeDeTransacoesOrigemDestino();
                // Only people flagged Investigado with a positive total are counted. A person
                // whose credits and debits add to zero or less is left out.
                ucCardInvestigadosComMovimentacao.Valor = Pessoas.Count(p => p.Investigado && p.ResumoTransacoes.MontanteTotalTransacoes > 0).ToString();
                ucCardContasComMoviemntacao.Valor = ListaContas.Count(c => c.ComMovimentacao).ToString();
                ucCardTotalDeTransacoes.Valor = ListaTransacoes.Count().ToString();
                ucCardVolumeTransacionado.Valor = StringHelper.FormatarTextoMonetario(ListaTransacoes.Sum(t => t.Valor));
                // These flags are set before the timeline refresh below, so the first timeline is
                // drawn in quantity mode and the previous and next transactions are included by
                // default.
                MostrarTransacoesAnteriores = true;
                MostrarTransacoesPosteriores = true;
                MostrarQuantidade = true;
                // PessoasSelecionadas becomes the same instance as Pessoas, not a copy, while
                // nothing is selected.
                PessoasSelecionadas = Pessoas;
            });

            // This runs outside the dispatcher block and does its own marshalling for the UI
            // parts.
            AtualizarDadosLinhaTemporal();
        }

        /// <summary>
        /// Monta o gráfico de volume de transações por origem e destino
        /// </summary>
        /// <param name="listaPessoas">Representa uma lista de pessoas</param>
        private void MontarGraficoVolumeDeTransacoesOrigemDestino(IEnumerable<PessoaSimba> listaPessoas = null)
        {
            // With no argument, the chart shows everyone in Pessoas.
            if (listaPessoas == null)
                listaPessoas = Pessoas;

            // Grafico de Investigados Envolvidos
            chtCreditoOrigemDestinoTransacoes.ItemsSource = listaPessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);
            // Both series share the same order, descending by total, so the credit and debit
            // columns of a person line up on the same category.
            chtDebitoOrigemDestinoTransacoes.ItemsSource = listaPessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);

            // Ajusta a Escala do Gráfico
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(listaPessoas.Max(p => p.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado), lbEixoYOrigemDestinoTransacoes);
        }

        /// <summary>
        /// Monta o gráfico de volume de transações por envolvido
        /// </summary>
        /// <param name="listaPessoas">Representa uma lista de pessoas</param>
        private void MontarGraficoVolumeDeTransacoesPorEnvolvido(IEnumerable<PessoaSimba> listaPessoas = null)
        {
            if (listaPessoas == null)
                listaPessoas = Pessoas;

            // Grafico de Investigados Envolvidos
            chtCreditoPessoa.ItemsSource = listaPessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);
            chtDebitoPessoa.ItemsSource = listaPessoas.OrderByDescending(p => p.ResumoTransacoes.MontanteTotalTransacoes);

            // Ajusta a Escala do Gráfico
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(listaPessoas.Max(p => p.ResumoTransacoes.MontanteTotalTransacoesCredito), lbEixoYPessoa);
        }

        /// <summary>
        /// Monta o rsumo de transações por tipo
        /// </summary>
        private void MontarResumoDeTransacoesPorTipo(IEnumerable<TransacaoSimba> listaTransacoes = null)
        {
            // With no argument, the summary covers the current Transacoes collection.
            if (listaTransacoes == null)
                listaTransacoes = Transacoes;

            // The list is rebuilt from scratch on each call, so the tipo combo and grid bound to
            // TiposTransacao lose their current selection.
            TiposTransacao.Clear();
            TiposTransacao.Add(new TipoTransacao()
            {
                Nome = Lang.Label("Todos")
            });

            // One row per distinct Tipo. Total includes every Natureza, while Credito and Debito
            // take only "C" and "D". With any other value, Credito plus Debito is less than Total.
            foreach (var grupo in listaTransacoes.GroupBy(t => t.Tipo))
            {
                var itemGrafico = new TipoTransacao()
                {
                    Nome = grupo.Key,
                    Quantidade = grupo.Count(),
                    Total = grupo.Sum(x => x.Valor),
                    Credito = grupo.Where(x => x.Natureza == "C").Sum(x => x.Valor),
                    Debito = grupo.Where(x => x.Natureza == "D").Sum(x => x.Valor)
                };

                TiposTransacao.Add(itemGrafico);
            }

            // The chart is rebuilt after the list, because it orders and takes Max over
            // TiposTransacao.
            MontarGraficoVolumeDeTransacoesPorTipo();
        }

        /// <summary>
        /// Monta o gráfico de volume por tipo de transação
        /// </summary>
        private void MontarGraficoVolumeDeTransacoesPorTipo()
        {
            // Grafico de Tipos de Transações
            chtCreditoTipoTransacao.ItemsSource = TiposTransacao.OrderByDescending(t => t.Total);

            // Ajusta a Escala do Gráfico
            GraficoHelper.AjustarEscalaDoEixoYDeGrafico(TiposTransacao.Max(t => t.Credito), lbEixoYTipoTransacao);
        }

        /// <summary>
        /// Atualiza dados da linha do tempo
        /// </summary>
        private void AtualizarDadosLinhaTemporal()
        {
            // The combos raise SelectionChanged while the XAML is still loading, before every
            // named control exists. This guard ignores those early calls.
            if (cbFiltroNatureza == null || cbFiltroTipoTransacao == null || cbAgrupamentoData == null)
                return;

            // Nothing can be grouped before CarregarTransacoesPorInvestigado has run.
            if (ListaTransacoes == null)
                return;

            // Recupera a lista de transações conforme a seleção de pessoas
            IEnumerable<TransacaoSimba> listaTransacoes = Enumerable.Empty<TransacaoSimba>();
            // The grid selection is read on the UI thread because this method is also run through
            // Task.Run.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // With people selected, the timeline covers only their transactions. Otherwise it
                // covers everything loaded.
                if (dtTransacoesInvestigados.SelectedItems.Any())
                    listaTransacoes = SimbaHelper.GetTransacoesDosInvestigados(dtTransacoesInvestigados.SelectedItems.Cast<PessoaSimba>());
                else
                    listaTransacoes = ListaTransacoes;
            });

            // Prepara os filtros
            bool mostrarQuantidade = false;
            Dictionary<string, int> agrupamento = new Dictionary<string, int>();
            Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamentoValores = new Dictionary<string, ItemGraficoTransacoesAgrupadas>();
            ItemFiltroNaturezaTransacao filtroNatureza = null;
            ItemFiltroAgrupamentoData filtroData = null;
            string tipoLancamento = String.Empty;
            Application.Current.Dispatcher.Invoke(() =>
            {
                filtroNatureza = cbFiltroNatureza.SelectedItem as ItemFiltroNaturezaTransacao;
                filtroData = cbAgrupamentoData.SelectedItem as ItemFiltroAgrupamentoData;
                tipoLancamento = (cbFiltroTipoTransacao.SelectedItem as TipoTransacao)?.Nome;
                if (String.IsNullOrEmpty(tipoLancamento))
                {
                    // The handler is detached while index 0 is forced. Otherwise the change would
                    // call this method again from inside itself.
                    cbFiltroTipoTransacao.SelectionChanged -= cbFiltroNatureza_SelectionChanged;
                    tipoLancamento = Lang.Label("Todos");
                    cbFiltroTipoTransacao.SelectedIndex = 0;
                    cbFiltroTipoTransacao.SelectionChanged += cbFiltroNatureza_SelectionChanged;
                }

                // Transacoes is replaced with the filtered list for the grid. The grouping below
                // still works on the unfiltered listaTransacoes, and the helpers apply the same
                // filters to each group.
                Transacoes = SimbaHelper.FiltrarTransacoesFinanceiras(listaTransacoes, filtroNatureza.Tipo, tipoLancamento);
                // The flag is copied while on the UI thread, because the switch below may run off
                // it.
                mostrarQuantidade = MostrarQuantidade;
            });

            // Agrupa as transações
            switch (filtroData.Tipo)
            {
                case FiltroAgrupamentoData.Dia:
                    // Only the day of the month is used, so every month and year merge. For
                    // example, 5 January and 5 March both fall under "5". Keys run in numeric
                    // order from 1 to 31, and days with no transaction are absent.
                    foreach (var grupo in listaTransacoes.GroupBy(x => x.DataHora.Day).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                            agrupamento.Add(grupo.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(grupo.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }

                    break;

                case FiltroAgrupamentoData.DiaDaSemana:
                    // DayOfWeek orders Sunday first, so the columns run Sunday to Saturday.
                    foreach (var grupo in listaTransacoes.GroupBy(x => x.DataHora.DayOfWeek).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                            agrupamento.Add(StringHelper.GetStringDiaDoMes(grupo.Key), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(StringHelper.GetStringDiaDoMes(grupo.Key), SimbaHelper.GetSomaDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }

                    break;

                case FiltroAgrupamentoData.Mes:
                    // Only the month is used, so the same month of different years is summed into
                    // one column.
                    foreach (var grupo in listaTransacoes.GroupBy(x => x.DataHora.Month).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                            agrupamento.Add(StringHelper.GetStringMes(grupo.Key), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(StringHelper.GetStringMes(grupo.Key), SimbaHelper.GetSomaDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }

                    break;

                case FiltroAgrupamentoData.Bimestre:
                    // i takes 1, 3, 5, 7, 9 and 11, giving six two-month groups: (1,2), (3,4) …
                    // (11,12). A group is added even when it has no transactions.
                    int mesBimestre = 1;
                    for (int i = 1; i < 12; i += 2)
                    {
                        List<TransacaoSimba> transacoesBimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesBimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1).ToList());

                        if (mostrarQuantidade)
                            agrupamento.Add(StringHelper.GetStringBimestre(mesBimestre), SimbaHelper.GetContagemDeItensFiltrados(transacoesBimestre, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(StringHelper.GetStringBimestre(mesBimestre), SimbaHelper.GetSomaDeItensFiltrados(transacoesBimestre, filtroNatureza.Tipo, tipoLancamento));

                        mesBimestre++;
                    }

                    break;

                case FiltroAgrupamentoData.Trimestre:
                    int mesTrimestre = 1;
                    // i takes 1, 4, 7 and 10, giving four quarters, with the last covering months
                    // 10 to 12.
                    for (int i = 1; i < 11; i += 3)
                    {
                        List<TransacaoSimba> transacoesTrimestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1).ToList());
                        transacoesTrimestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2).ToList());

                        if (mostrarQuantidade)
                            agrupamento.Add(StringHelper.GetStringTrimestre(mesTrimestre), SimbaHelper.GetContagemDeItensFiltrados(transacoesTrimestre, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(StringHelper.GetStringTrimestre(mesTrimestre), SimbaHelper.GetSomaDeItensFiltrados(transacoesTrimestre, filtroNatureza.Tipo, tipoLancamento));

                        mesTrimestre++;
                    }

                    break;

                case FiltroAgrupamentoData.Semestre:
                    int mesSemestre = 1;
                    List<TransacaoSimba> transacoesSemestre = null;
                    // With i starting at 1, stepping by 6 and stopping below 12, the body runs
                    // twice, for months 1 to 6 and 7 to 12.
                    for (int i = 1; i < 12; i += 6)
                    {
                        transacoesSemestre = listaTransacoes.Where(x => x.DataHora.Month == i).ToList();
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 1).ToList());
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 2).ToList());
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 3).ToList());
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 4).ToList());
                        transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == i + 5).ToList());

                        if (mostrarQuantidade)
                            agrupamento.Add(StringHelper.GetStringSemestre(mesSemestre), SimbaHelper.GetContagemDeItensFiltrados(transacoesSemestre, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(StringHelper.GetStringSemestre(mesSemestre), SimbaHelper.GetSomaDeItensFiltrados(transacoesSemestre, filtroNatureza.Tipo, tipoLancamento));

                        mesSemestre++;
                    }

                    transacoesSemestre.AddRange(listaTransacoes.Where(x => x.DataHora.Month == 12).ToList());

                    break;

                case FiltroAgrupamentoData.Ano:
                    // One column per calendar year, in ascending order.
                    foreach (var grupo in listaTransacoes.GroupBy(x => x.DataHora.Year).OrderBy(x => x.Key))
                    {
                        if (mostrarQuantidade)
                            agrupamento.Add(grupo.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(grupo.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }

                    break;

                case FiltroAgrupamentoData.MesAno:
                    // Sorting by date before grouping makes the groups appear in chronological
                    // order, because GroupBy keeps the order in which each key first occurs.
                    foreach (var grupo in listaTransacoes.OrderBy(x => x.DataHora).GroupBy(x => DataHoraHelper.GetDataAbreviadaPorMesAno(x.DataHora)))
                    {
                        if (mostrarQuantidade)
                            agrupamento.Add(grupo.Key.ToString(), SimbaHelper.GetContagemDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                        else
                            agrupamentoValores.Add(grupo.Key.ToString(), SimbaHelper.GetSomaDeItensFiltrados(grupo, filtroNatureza.Tipo, tipoLancamento));
                    }

                    break;
            }

            // Gera os gráficos
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Quantity wins when both flags are set. When neither is set, the chart keeps what
                // it already showed.
                if (mostrarQuantidade)
                    GerarGraficoQuantidadeTransacoes(agrupamento);
                else if (MostrarVolume)
                    GerarGraficoVolumeTransacoes(agrupamentoValores);
            });
        }

        /// <summary>
        /// Gera um gráfico de volume a partir de uma lista de dados
        /// </summary>
        /// <param name="agrupamento">Representa uma lista de dados para serem montados no gráfico</param>
        private void GerarGraficoVolumeTransacoes(Dictionary<string, ItemGraficoTransacoesAgrupadas> agrupamento)
        {
            // Two series means the chart is already in volume layout, so only the data is swapped.
            // Any other count, such as the one series of the quantity layout, forces a rebuild.
            if (chtGraficoTransacoes.Series.Count == 2)
            {
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
                chtGraficoTransacoes.Series[1].ItemsSource = agrupamento;
            }
            else
            {
                chtGraficoTransacoes.Series.Clear();
                // The series binds to the dictionary entries. Key becomes the X category, and
                // Value.SomaCredito reads the credit sum of each ItemGraficoTransacoesAgrupadas.
                ColumnSeries linhaCredito = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = new BrushConverter().ConvertFrom("#8ad290") as SolidColorBrush,
                    Label = Lang.Label("Credito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaCredito",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = System.Windows.Media.Brushes.Transparent,
                        FontSize = 9,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        LabelPosition = Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = Syncfusion.UI.Xaml.Charts.LabelContent.LabelContentPath,
                        LabelTemplate = chtGraficoTransacoes.Resources["templateColunaCredito"] as DataTemplate,
                        ShowLabel = true
                    },
                    ItemsSource = agrupamento
                };

                chtGraficoTransacoes.Series.Add(linhaCredito);

                ColumnSeries linhaDebito = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = new BrushConverter().ConvertFrom("#ffa7a6") as SolidColorBrush,
                    Label = Lang.Label("Debito"),
                    XBindingPath = "Key",
                    YBindingPath = "Value.SomaDebito",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = System.Windows.Media.Brushes.Transparent,
                        FontSize = 9,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        LabelPosition = Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = Syncfusion.UI.Xaml.Charts.LabelContent.LabelContentPath,
                        LabelTemplate = chtGraficoTransacoes.Resources["templateColunaDebito"] as DataTemplate,
                        ShowLabel = true
                    },
                    ItemsSource = agrupamento
                };

                chtGraficoTransacoes.Series.Add(linhaDebito);

                // Four categories are shown at a time in volume mode, because each category holds
                // two columns.
                lbEixoXData.AutoScrollingDelta = 4;
            }
        }

        /// <summary>
        /// Gera um gráfico de quantidade a partir de uma lista de dados
        /// </summary>
        /// <param name="agrupamento">Representa uma lista de dados para serem montados no gráfico</param>
        private void GerarGraficoQuantidadeTransacoes(Dictionary<string, int> agrupamento)
        {
            // A single series means the chart is already in quantity layout. Coming from volume
            // mode, with two series, the chart is rebuilt.
            if (chtGraficoTransacoes.Series.Count == 1)
                chtGraficoTransacoes.Series[0].ItemsSource = agrupamento;
            else
            {
                chtGraficoTransacoes.Series.Clear();
                ColumnSeries linha = new ColumnSeries()
                {
                    Margin = new Thickness(0),
                    CustomTemplate = chtGraficoTransacoes.Resources["columnStyle"] as DataTemplate,
                    EnableAnimation = false,
                    Interior = Application.Current.Resources["CorSimba"] as SolidColorBrush,
                    Label = Lang.Label("Quantidade"),
                    XBindingPath = "Key",
                    YBindingPath = "Value",
                    AdornmentsInfo = new ChartAdornmentInfo
                    {
                        Margin = new Thickness(0),
                        Background = System.Windows.Media.Brushes.Transparent,
                        FontSize = 9,
                        LabelPosition = Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Auto,
                        SegmentLabelContent = Syncfusion.UI.Xaml.Charts.LabelContent.YValue,
                        ShowLabel = true
                    },
                    ItemsSource = agrupamento
                };

                chtGraficoTransacoes.Series.Add(linha);

                // Quantity mode has one column per category, so eight categories fit in the
                // visible window.
                lbEixoXData.AutoScrollingDelta = 8;
            }
        }

        /// <summary>
        /// Monta um Board com o resultado das entidades e ligações das transações filtradas na coluna Direita e esquerda
        /// </summary>
        private void MontarBoardDeTransacoes()
        {
            // Descobre as entidades e vínculos das transações
            var retorno = ObjetoSimbaHelper.GetListaTransacoes(TransacoesFiltradas, ListaPessoas, ListaContas, true);

            // Monta o board no lado 
            ucBoard.AtualizarDadosNoBoard(retorno.Item1, retorno.Item2);

            // Ajusta Posição
            ucBoard.SetLayout(FormatosDiagrama.LequeDelimitado);
        }

        /// <summary>
        /// Atualiza a lista de transações filtradas
        /// </summary>
        private void AtualizarTransacoesFiltradas()
        {
            // Remove a marcação das transações anteriores
            foreach (var itemAnterior in TransacoesFiltradas)
                itemAnterior.SetCorLinha("#1e1e1e");

            TransacoesFiltradas.Clear();

            // Recupera as Transações Selecionadas
            IEnumerable<TransacaoSimba> selecionados = dtTransacoes.SelectedItems.Cast<TransacaoSimba>();
            if (selecionados == null)
                return;

            // With no selected transaction, the board list stays empty and the board is not
            // rebuilt.
            int qtdSelecionados = selecionados.Count();
            if (qtdSelecionados.Equals(0))
                return;

            // The earliest and latest selected dates bound the search for earlier and later
            // transactions.
            DateTime dataMenor = selecionados.Min(t => t.DataHora);
            DateTime dataMaior = selecionados.Max(t => t.DataHora);

            if (MostrarTransacoesAnteriores)
            {
                // Recupera as Transações Anteriores
                int totalTransacoesAnteriores = Convert.ToInt32(txtTransacoesAnteriores.Text);
                for (int i = 0; i < totalTransacoesAnteriores; i++)
                {
                    // Earlier transactions are sorted newest first, so index i is the i-th one
                    // closest to the selection. Inserting at i keeps them in that order above the
                    // selected rows. With N = 2, the closest earlier transaction goes to row 0 and
                    // the next to row 1.
                    List<TransacaoSimba> transacoes = Transacoes.Where(t => t.DataHora < dataMenor).OrderByDescending(t => t.DataHora).ToList();
                    // The loop stops as soon as fewer than i + 1 earlier transactions exist, so
                    // asking for more than are available is harmless.
                    if (transacoes.Count == 0 || transacoes.Count <= i)
                        break;

                    TransacaoSimba transacao = transacoes[i];
                    if (transacao != null)
                    {
                        // Earlier, selected and later rows get different colours, so the three
                        // groups can be told apart in the board list.
                        transacao.SetCorLinha("#d03a2d");
                        TransacoesFiltradas.Insert(i, transacao);
                    }
                }
            }

            // Selected rows keep the order in which the grid reports them.
            foreach (TransacaoSimba selecionado in selecionados)
            {
                selecionado.SetCorLinha("#1e1e1e");
                TransacoesFiltradas.Add(selecionado);
            }

            if (MostrarTransacoesPosteriores)
            {
                // The target count is the requested number of later transactions.
                int totalTransacoesPosteriores = Convert.ToInt32(txtTransacoesPosteriores.Text);
                for (int i = 0; i < totalTransacoesPosteriores; i++)
                {
                    // Later transactions are sorted oldest first, so index i is the i-th one
                    // closest to the selection, appended after the selected rows.
                    List<TransacaoSimba> transacoes = Transacoes.Where(t => t.DataHora > dataMaior).OrderBy(t => t.DataHora).ToList();
                    if (transacoes.Count == 0 || transacoes.Count <= i)
                        break;

                    TransacaoSimba transacao = transacoes[i];
                    if (transacao != null)
                    {
                        transacao.SetCorLinha("#878595");
                        TransacoesFiltradas.Add(transacao);
                    }
                }
            }

            // The board is rebuilt on every change, including when only earlier or later rows
            // changed.
            MontarBoardDeTransacoes();
        }

        /// <summary>
        /// Exporta para a ferramenta selecionada a lista de todas as transações nas contas das pessoas filtradas
        /// </summary>
        /// <param name="ferramenta">Representa a ferramenta do Simba</param>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            // The helper is asked to report when the licence does not allow the tool, and the
            // method stops there.
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
                return;

            // With the Confirmacao buttons, only an explicit No aborts. Any other answer
            // continues.
            MessageBoxResult resultado = CbMessageBox.Show(
                Lang.Message("Voce_esta_enviando_todas_as_transacoes_financeiras_para_uma_ferramenta_de_analise_e_esta_operacao_pode_demorar_Deseja_continuar"), 
                Lang.Label("Simba"), 
                MessageBoxBotao.Confirmacao,
                MessageBoxImagem.Pergunta);
            if (resultado == MessageBoxResult.No)
                return;

            // Here Cancel aborts, Yes includes address and telephone, and No continues without
            // them.
            resultado = CbMessageBox.Show(
                    Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                    Lang.Label("Simba"),
                    MessageBoxBotao.ConfirmacaoCancelar,
                    MessageBoxImagem.Pergunta);
            if (resultado == MessageBoxResult.Cancel)
                return;

            bool sincronizaDados = (resultado == MessageBoxResult.Yes);
            
            // One entry is added for each person–account holding, while contas keeps each account
            // once by ID. An account shared by two holders gives two titularidades but one conta.
            List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
            List<ContaSimba> contas = new List<ContaSimba>();
            foreach (PessoaSimba pessoa in ListaPessoas)
            {
                // Titularidades da pessoa analisada
                IEnumerable<Titularidade> titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                foreach (ContaSimba conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                        if (!contas.Any(c => c.ID == conta.ID))
                            contas.Add(conta);
                    }
                }
            }

            // Cria as listas de analise
            var retorno = ObjetoSimbaHelper.GetListaTransacoes(Transacoes, ListaPessoas, ListaContas, titularidades, sincronizaDados);
            List<Entidade> entidades = retorno.Item1;
            List<Ligacao> ligacoes = retorno.Item2;

            // Envia para a ferramenta
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    new AnaliseDeVinculos(entidades, ligacoes).Show();
                    break;

                case Ferramenta.Conjuntos:
                    // Conjunto accepts only objects that already have a database id. An IdBanco of
                    // zero marks an object not yet checked in.
                    List<Entidade> entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                    List<Ligacao> ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                    bool exibirJanelaOpcoes = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                    // The options dialog repeats until every object has an id, or until the user
                    // closes it or chooses to ignore them.
                    while (exibirJanelaOpcoes)
                    {
                        OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckinOjetosSemIdBanco = new OpcoesDeCheckinOjetosSemIdBanco();
                        if (opcoesDeCheckinOjetosSemIdBanco.ShowDialog() == false || opcoesDeCheckinOjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                            exibirJanelaOpcoes = false;
                        else if (opcoesDeCheckinOjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                        {
                            // Check-in requires a logged-in user. Otherwise nothing is sent.
                            if (!App.VerificaSeUsuarioEstaLogado())
                                return;

                            var checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.AnaliseDeVinculos);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();
                            foreach (Ligacao ligacao in ligacoes)
                            {
                                // Each link takes the IdBanco of its entry, by HashDiscriminadores,
                                // in the check-in result; a link with no entry keeps its own.
                                // Entities are not updated here and are only counted again
                                // below.
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao
                                    .IdBanco ?? ligacao.IdBanco;
                            }

                            entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                            exibirJanelaOpcoes = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                        }
                    }

                    // Whatever still has no id is dropped, so Conjunto receives only checked-in
                    // objects.
                    foreach (Entidade entidade in entidadesSemIdBanco)
                    {
                        entidades.Remove(entidade);
                    }
                    
                    foreach (Ligacao ligacao in ligacoesSemIdBanco)
                    {
                        ligacoes.Remove(ligacao);
                    }
                    // This window is modal, unlike the other tools, which open modeless.
                    Window cjj = new AdicionarDadosNoConjunto(entidades, ligacoes);
                    cjj.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    cjj.ShowDialog();
                    break;

                case Ferramenta.Mapa:
                    new MapaMain(null, entidades, ligacoes, "").Show();
                    break;

                case Ferramenta.Grafico:
                    new GraficoMain(entidades, ligacoes).Show();
                    break;

                case Ferramenta.PadroesTemporais:
                    new PadroesTemporais(entidades, ligacoes).Show();
                    break;
            }
        }
        #endregion Métodos

        #region Eventos

        /// <summary>
        /// Trata o evento de changing da seleção de pessoas
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private async void dtDados_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                // An empty selection restores the full data set, with every person, all
                // transactions and all types.
                if (dtTransacoesInvestigados.SelectedItems.Count == 0)
                {
                    MontarGraficoVolumeDeTransacoesPorEnvolvido();
                    MontarGraficoVolumeDeTransacoesOrigemDestino();
                    // A fresh copy of ListaTransacoes is used, so earlier filtering of Transacoes
                    // is dropped.
                    Transacoes = new ObservableCollection<TransacaoSimba>(ListaTransacoes);
                    PessoasSelecionadas = Pessoas;
                    MontarResumoDeTransacoesPorTipo();

                    // The timeline is grouped off the UI thread. Every control access inside it
                    // goes through the dispatcher.
                    await Task.Run(AtualizarDadosLinhaTemporal);
                }
                else
                {
                    // Recupera os itens selecionados
                    IEnumerable<PessoaSimba> pessoasSelecionadas = GetPessoasSelecionadas();

                    MontarGraficoVolumeDeTransacoesPorEnvolvido(pessoasSelecionadas);
                    MontarGraficoVolumeDeTransacoesOrigemDestino(pessoasSelecionadas);
                    // Transacoes must be set before the type summary, which is built from it.
                    Transacoes = SimbaHelper.GetTransacoesDosInvestigados(pessoasSelecionadas);
                    MontarResumoDeTransacoesPorTipo(Transacoes);

                    await Task.Run(AtualizarDadosLinhaTemporal);

                    // After the await, the async void handler resumes on the UI thread, so the
                    // dependency property can be set directly. A new collection is used so the
                    // origin/destination grid does not track the live selection.
                    PessoasSelecionadas = new ObservableCollection<PessoaSimba>(pessoasSelecionadas);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de changing da seleção de transações
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void dtTransacoes_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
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
        /// Trata o evento de PreviewTextInput nos campos de quantidade de transações anteriores e posteriores
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void txtTransacoesAnteriores_TextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The pattern matches text made only of non-digits, and marking it handled rejects
                // that input. Digits and pasted text are not stopped here.
                Regex regex = new Regex("^[^0-9]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de check/uncheck do checkbox ckMostrarTransacoesAnteriores
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void ckMostrarTransacoesAnteriores_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Trata o evento de click do botão "Atualizar" no filtro de transações
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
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

        /// <summary>
        /// Trata o evento de PreviewMouseWheel nos gráficos
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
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
        /// Trata o evento de Selection Changed do combobox Natureza da transação
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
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
        /// Trata o evento de clique no botão direito na tela de analise de envolvidos
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void dtTransacoesInvestigados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The menu is offered only when something is selected, because every action sends
                // the selection.
                if (dtTransacoesInvestigados.SelectedItems.Count == 0)
                    return;

                #region ContexMenu

                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Style = Application.Current.Resources["MDContextMenu"] as Style;

                // Menu - Enviar para
                MenuItem mnuEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), mnuEnviarPara, "AnaliseDeVinculos_Cor",
                    miEnviarDadosInvestigados, Ferramenta.AnaliseDeVinculos);

                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), mnuEnviarPara, "Mapa_Cor",
                    miEnviarDadosInvestigados, Ferramenta.Mapa);

                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), mnuEnviarPara, "Grafico_Cor",
                    miEnviarDadosInvestigados, Ferramenta.Grafico);

                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), mnuEnviarPara, "Conjuntos_Cor",
                    miEnviarDadosInvestigados, Ferramenta.Conjuntos);

                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), mnuEnviarPara, "PadroesTemporais_Cor",
                    miEnviarDadosInvestigados, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;

                #endregion ContexMenu
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão direito na tela de tipos de transações financeiras
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void dtTiposTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtTiposTransacoes.SelectedItems.Count == 0)
                    return;

                #region ContexMenu

                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Style = Application.Current.Resources["MDContextMenu"] as Style;

                // Menu - Enviar para
                MenuItem mnuEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), mnuEnviarPara, "AnaliseDeVinculos_Cor",
                    miEnviarDadosTiposDeTransacoes, Ferramenta.AnaliseDeVinculos);

                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), mnuEnviarPara, "Mapa_Cor",
                    miEnviarDadosTiposDeTransacoes, Ferramenta.Mapa);

                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), mnuEnviarPara, "Grafico_Cor",
                    miEnviarDadosTiposDeTransacoes, Ferramenta.Grafico);

                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), mnuEnviarPara, "Conjuntos_Cor",
                    miEnviarDadosTiposDeTransacoes, Ferramenta.Conjuntos);

                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), mnuEnviarPara, "PadroesTemporais_Cor",
                    miEnviarDadosTiposDeTransacoes, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;

                #endregion ContexMenu
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão direito na tela de transações por origem e destino
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void dtOrigemDestinoTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtOrigemDestinoTransacoes.SelectedItems.Count == 0)
                    return;

                #region ContexMenu

                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Style = Application.Current.Resources["MDContextMenu"] as Style;

                // Menu - Enviar para
                MenuItem mnuEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), mnuEnviarPara, "AnaliseDeVinculos_Cor",
                    miEnviarDadosOrigemDestino, Ferramenta.AnaliseDeVinculos);

                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), mnuEnviarPara, "Mapa_Cor",
                    miEnviarDadosOrigemDestino, Ferramenta.Mapa);

                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), mnuEnviarPara, "Grafico_Cor",
                    miEnviarDadosOrigemDestino, Ferramenta.Grafico);

                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), mnuEnviarPara, "Conjuntos_Cor",
                    miEnviarDadosOrigemDestino, Ferramenta.Conjuntos);

                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), mnuEnviarPara, "PadroesTemporais_Cor",
                    miEnviarDadosOrigemDestino, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;

                #endregion ContexMenu
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão direito na tela de transações
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void dtTransacoes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtTransacoes.SelectedItems.Count == 0)
                    return;

                #region ContexMenu

                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Style = Application.Current.Resources["MDContextMenu"] as Style;

                // Menu - Enviar para
                MenuItem mnuEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos");

                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), mnuEnviarPara, "AnaliseDeVinculos_Cor",
                    miEnviarDadosTransacoes, Ferramenta.AnaliseDeVinculos);

                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), mnuEnviarPara, "Mapa_Cor",
                    miEnviarDadosTransacoes, Ferramenta.Mapa);

                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), mnuEnviarPara, "Grafico_Cor",
                    miEnviarDadosTransacoes, Ferramenta.Grafico);

                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), mnuEnviarPara, "Conjuntos_Cor",
                    miEnviarDadosTransacoes, Ferramenta.Conjuntos);

                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), mnuEnviarPara, "PadroesTemporais_Cor",
                    miEnviarDadosTransacoes, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;

                #endregion ContexMenu
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão enviar dados selecionados da analise de transações por envolvido
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void miEnviarDadosTransacoes(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                    return;

                MessageBoxResult resultado = CbMessageBox.Show(
                    Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                    Lang.Label("Simba"),
                    MessageBoxBotao.ConfirmacaoCancelar,
                    MessageBoxImagem.Pergunta);
                if (resultado == MessageBoxResult.Cancel)
                    return;

                // The cast requires each menu item's Tag to hold a Ferramenta, as passed to
                // ContextMenuHelper.CriarItem.
                Ferramenta ferramenta = (Ferramenta)menuItem.Tag;

                // Monta as conta
                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contas = new List<ContaSimba>();
                // Holdings are built for every loaded person, not only the selected ones, so the
                // accounts of any selected transaction can be resolved.
                foreach (PessoaSimba pessoa in ListaPessoas)
                {
                    // Titularidades da pessoa analisada
                    IEnumerable<Titularidade> titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (ContaSimba conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contas.Any(c => c.ID == conta.ID))
                                contas.Add(conta);
                        }
                    }
                }

                // Envia os dados das transações selecionadas para a ferramenta
                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(dtTransacoes.SelectedItems.Cast<TransacaoSimba>(), ListaPessoas, titularidades, contas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão enviar dados selecionados da analise de origem e destino
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void miEnviarDadosOrigemDestino(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                    return;

                Ferramenta ferramenta = (Ferramenta)menuItem.Tag;

                // Only the people selected in the main grid are used. The menu that opens this
                // handler belongs to a different grid.
                IEnumerable<PessoaSimba> pessoas = dtTransacoesInvestigados.SelectedItems.Cast<PessoaSimba>();

                // Monta a lista de pessoas com suas contas
                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contas = new List<ContaSimba>();
                foreach (PessoaSimba pessoa in pessoas)
                {
                    // Titularidades da pessoa analisada
                    IEnumerable<Titularidade> titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (ContaSimba conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contas.Any(c => c.ID == conta.ID))
                                contas.Add(conta);
                        }
                    }
                }

                // Monta a lista de transações apenas com as contas dos investigados da lista
                IEnumerable<TransacaoSimba> transacoes = ListaTransacoes.Where(t =>
                {
                    // A transaction is kept when it belongs to one of these accounts and passes
                    // the same "identified counterparty" rule used for the summaries.
                    if (contas.Select(c => c.ID).Contains(t.IdConta))
                        if ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                            !String.IsNullOrEmpty(t.CPF_CNPJ) || 
                            !String.IsNullOrEmpty(t.Nome))
                            return true;

                    return false;
                });

                int totalTransacoes = transacoes.Count();
                // Sending stops with a message when no transaction passes the filter.
                if (totalTransacoes.Equals(0))
                {
                    CbMessageBox.Show(
                        Lang.Message("Nenhuma_informacao_de_transacoes_para_enviar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(transacoes, ListaPessoas, titularidades, contas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão enviar dados selecionados da tela de tipos de transações de envolvido investigado
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void miEnviarDadosTiposDeTransacoes(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                    return;

                MessageBoxResult resultado = CbMessageBox.Show(
                    Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                    Lang.Label("Simba"),
                    MessageBoxBotao.ConfirmacaoCancelar,
                    MessageBoxImagem.Pergunta);
                if (resultado == MessageBoxResult.Cancel)
                    return;

                Ferramenta ferramenta = (Ferramenta)menuItem.Tag;

                // Recupera a lista de tipos de transações
                IEnumerable<TipoTransacao> tiposTransacoes = dtTiposTransacoes.SelectedItems.Cast<TipoTransacao>();

                // Recupera a lista de envolvidos
                IEnumerable<PessoaSimba> pessoas = Enumerable.Empty<PessoaSimba>();
                // With no person selected, the selected types are sent for everyone.
                if (dtTransacoesInvestigados.SelectedItems.Count > 0)
                    pessoas = dtTransacoesInvestigados.SelectedItems.Cast<PessoaSimba>();
                else
                    pessoas = Pessoas;

                // Monta a lista de pessoas com suas contas
                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contas = new List<ContaSimba>();
                foreach (PessoaSimba pessoa in pessoas)
                {
                    // Titularidades da pessoa analisada
                    IEnumerable<Titularidade> titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (ContaSimba conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contas.Any(c => c.ID == conta.ID))
                                contas.Add(conta);
                        }
                    }
                }

                // Recupera as transações e suas contas
                IEnumerable<TransacaoSimba> transacoes = ListaTransacoes.Where(t => contas.Select(c => c.ID).Contains(t.IdConta) && tiposTransacoes.Any(x => x.Nome == t.Tipo));

                // envia os dados pra ferramenta
                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(transacoes, ListaPessoas, titularidades, contas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de clique no botão enviar dados selecionados da tela de analise de transações por envolvido
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void miEnviarDadosInvestigados(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem == null)
                    return;

                Ferramenta ferramenta = (Ferramenta)menuItem.Tag;

                IEnumerable<PessoaSimba> pessoas = dtTransacoesInvestigados.SelectedItems.Cast<PessoaSimba>();

                // Monta a lista de pessoas com suas contas
                List<ItemTitularidadeSimba> titularidades = new List<ItemTitularidadeSimba>();
                List<ContaSimba> contas = new List<ContaSimba>();
                foreach (PessoaSimba pessoa in pessoas)
                {
                    // Titularidades da pessoa analisada
                    IEnumerable<Titularidade> titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);
                    foreach (ContaSimba conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                    {
                        Titularidade titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                        if (titularidade != null)
                        {
                            titularidades.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                            if (!contas.Any(c => c.ID == conta.ID))
                                contas.Add(conta);
                        }
                    }
                }

                // Every transaction on the selected people's accounts is sent, with no type or
                // counterparty filter.
                IEnumerable<TransacaoSimba> transacoes = ListaTransacoes.Where(t => contas.Select(c => c.ID).Contains(t.IdConta));

                ObjetoSimbaHelper.EnviarDadosSelecionadosParaFerramenta(transacoes, ListaPessoas, titularidades, contas, ferramenta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Trata o evento de click do botão "Exportar Extrato" na tela de analise de transações por envolvido
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void btnExportarExtrato_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exporting needs at least one selected row, and only selected rows are exported.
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
        /// Trata o evento de clique do botão 'Quantidade' na tela de transações por envolvido
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void rdQuantidade_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both radio buttons share this handler. Only the newly checked one raises
                // Checked, and the bound flags decide the chart mode.
                AtualizarDadosLinhaTemporal();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Retorna a lista de pessoas selecionadas para usar nas análises
        /// </summary>
        /// <returns> IEnumerable representando a lista de pessoas </returns>
        private IEnumerable<PessoaSimba> GetPessoasSelecionadas()
        {
            // No selection means the analysis covers everyone in Pessoas.
            if (dtTransacoesInvestigados.SelectedItems.Count == 0)
                return Pessoas;

            return dtTransacoesInvestigados.SelectedItems.Cast<PessoaSimba>();
        }

        /// <summary>
        /// Trata o evento de click do botão 'Limpar Seleção'
        /// </summary>
        /// <param name="sender">Representa o objeto que disparou o evento</param>
        /// <param name="e">Representa uma instância com os dados do evento</param>
        private void btnLimparSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection raises SelectionChanged, which restores the full data
                // set.
                dtTransacoesInvestigados.SelectedItems.Clear();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion Eventos
    }
}
