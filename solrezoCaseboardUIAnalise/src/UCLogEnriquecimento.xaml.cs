/*
 * Shows a dashboard of enrichment log records, made of three value cards, a consultations chart
 * and a per-service chart. MontarDashboardDeConsultas must run first: it fills the period combo
 * box, subscribes its selection handler, draws the six-month view and stores the full list in
 * _registros. Later, the period selection, the x-axis radio choice and segment selections passed
 * to AplicarSelecaoDeSegmentoNoDashboard each refilter _registros by the selected period. They
 * then push the result to the cards and charts.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCLogEnriquecimento : UserControl
    {
        #region Propriedades e Construtor

        /// <summary>
        /// Full, unfiltered list. It stays null until MontarDashboardDeConsultas assigns it, and
        /// every later filter starts from it.
        /// </summary>
        private List<LogEnriquecimento> _registros { get; set; }

        public UCLogEnriquecimento()
        {
            InitializeComponent();
        }

        #endregion

        #region Métodos
        internal void MontarDashboardDeConsultas(List<LogEnriquecimento> registros)
        {
            // SelectedIndex 1 in CarregarComboBoxPeriodos picks the second enum value, so the
            // enum's order decides whether the combo box shows this same window.
            var registrosPeriodo = EnriquecimentoHelper.FiltrarPorPeriodo(registros, PeriodoRegistrosConsulta.Ultimos6Meses);

            CarregarComboBoxPeriodos();
            CarregarValoresNosCards(registrosPeriodo);

            ucConsultas.MontarGraficoDeConsultas(registrosPeriodo.ToList());
            ucConsultasPorServico.MontarGraficoDeConsultas(registrosPeriodo.ToList());

            // Stored after the first render, so later filters work on all records and not on this
            // six-month subset.
            this._registros = registros;

            // Set after _registros is assigned, so any Checked handler that filters it already has
            // data.
            rbUsuarios.IsChecked = true;
        }

        private void CarregarComboBoxPeriodos()
        {
            var listComboboxItem = new List<ComboBoxItem>();
            foreach (var item in Enum.GetValues<PeriodoRegistrosConsulta>())
            {
                listComboboxItem.Add(new ComboBoxItem()
                {
                    Content = GetStringPeriodo(item),
                    Tag = item,
                });
            }

            cbPeriodo.ItemsSource = listComboboxItem;
            cbPeriodo.SelectedIndex = 1;
            // Subscribed after SelectedIndex is set, so the initial selection does not trigger a
            // filter. Each further call adds one more subscription.
            cbPeriodo.SelectionChanged += CbPeriodo_SelectionChanged;
        }

        /// <summary>
        /// Any enum value not listed gets an empty string as its combo box content.
        /// </summary>
        private object GetStringPeriodo(PeriodoRegistrosConsulta item)
        {
            return item switch
            {
                PeriodoRegistrosConsulta.Ultimos30Dias => Lang.Label("Ultimos_30_Dias"),
                PeriodoRegistrosConsulta.Ultimos6Meses => Lang.Label("Ultimos_6_Meses"),
                _ => "",
            };
        }

        /// <summary>
        /// Enumerates registros three times, so a deferred query passed in is evaluated once for
        /// each card.
        /// </summary>
        private void CarregarValoresNosCards(IEnumerable<LogEnriquecimento> registros, PeriodoRegistrosConsulta periodo = PeriodoRegistrosConsulta.Ultimos30Dias)
        {
            var totalConsultas = registros.Count();
            ucTotalConsultas.SetValor(totalConsultas.ToString());

            var servicoMaisUsado = EnriquecimentoHelper.GetServicoMaisUsado(registros);
            ucServicoMaisUsado.SetValor(servicoMaisUsado);

            var itemMaisConsultado = EnriquecimentoHelper.GetItemMaisConsultado(registros);
            ucItemMaisConsultado.SetValor(itemMaisConsultado);
        }

        private void FiltrarDashboard(PeriodoRegistrosConsulta periodo)
        {
            var registrosPeriodo = EnriquecimentoHelper.FiltrarPorPeriodo(_registros, periodo);
            var listaDeRegistros = registrosPeriodo.ToList();

            CarregarValoresNosCards(registrosPeriodo, periodo);

            // The radio button's displayed text is passed to the chart as the x-axis key.
            var xEixoPesquisas = rbUsuarios.IsChecked == true ? rbUsuarios.Content.ToString() : rbMes.Content.ToString();

            ucConsultas.AtualizarSource(listaDeRegistros, xEixoPesquisas);
            ucConsultasPorServico.AtualizarSource(listaDeRegistros, "");
        }

        internal void AplicarSelecaoDeSegmentoNoDashboard(IEnumerable<ItemGraficoConsulta> itensSelecionados, GraficoConsulta tipo)
        {
            var periodoTag = ((cbPeriodo.SelectedItem as ComboBoxItem).Tag);
            var periodo = (PeriodoRegistrosConsulta)periodoTag;
            // An empty selection clears the segment filter and falls back to the period-only view.
            if (itensSelecionados.Count().Equals(0))
            {
                FiltrarDashboard(periodo);
                return;
            }

            var xEixoPesquisas = rbUsuarios.IsChecked == true ? rbUsuarios.Content.ToString() : rbMes.Content.ToString();
            var registrosPeriodo = EnriquecimentoHelper.FiltrarPorPeriodo(_registros, periodo);

            switch (tipo)
            {
                case GraficoConsulta.Geral:
                    // Compares against the localized "Usuario" label, so the users radio's content
                    // must equal that label. Otherwise records match when their month name from
                    // GetStringMes equals a selected item.
                    if (xEixoPesquisas == Lang.Label("Usuario"))
                        registrosPeriodo = registrosPeriodo.Where(x => itensSelecionados.Select(a => a.Item).Contains(x.Usuario));
                    else
                        registrosPeriodo = registrosPeriodo.Where(x => itensSelecionados.Select(a => a.Item).Contains(StringHelper.GetStringMes(x.DataHora.Month)));
                    break;
                case GraficoConsulta.Servico:
                    registrosPeriodo = registrosPeriodo.Where(x => itensSelecionados.Select(a => a.Item).Contains(x.Servico));
                    break;
            }

            CarregarValoresNosCards(registrosPeriodo, periodo);

            // Only the other chart is refreshed, so the clicked chart keeps all its segments. For
            // example, selecting a service segment limits the cards and the consultations chart to
            // that service's records, while the service chart stays unchanged.
            switch (tipo)
            {
                case GraficoConsulta.Geral:
                    ucConsultasPorServico.AtualizarSource(registrosPeriodo, "");
                    break;
                default:
                    ucConsultas.AtualizarSource(registrosPeriodo, xEixoPesquisas);
                    break;
            }
        }
        #endregion

        #region Eventos

        private void CbPeriodo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem can be null while the items source is being replaced.
                if (cbPeriodo.SelectedItem == null)
                    return;

                var periodoTag = ((cbPeriodo.SelectedItem as ComboBoxItem).Tag);
                var periodo = (PeriodoRegistrosConsulta)periodoTag;

                FiltrarDashboard(periodo);
            }
            catch (Exception ex)
            {
                // Any exception while filtering is shown to the user instead of propagating out of
                // the event.
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rbEixoXConsultas_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender == null)
                    return;

                var xEixoPesquisas = (sender as RadioButton).Content.ToString();

                var periodoTag = ((cbPeriodo.SelectedItem as ComboBoxItem).Tag);
                var periodo = (PeriodoRegistrosConsulta)periodoTag;

                var registrosPeriodo = EnriquecimentoHelper.FiltrarPorPeriodo(_registros, periodo);

                // Only the consultations chart is redrawn. Changing the axis filters nothing, so
                // the cards and the service chart stay as they are.
                ucConsultas.AlterarEixoX(xEixoPesquisas, registrosPeriodo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
