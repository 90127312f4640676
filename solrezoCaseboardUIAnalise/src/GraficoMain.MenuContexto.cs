/*
 * Turns a chart's summed Y values into percentages and builds the chart's right-click menu,
 * including the expand command that reads the menu's own checkboxes. Each series' Tag holds its
 * List<ValoresGrafico> and the chart's Tag holds its ConfiguracoesGrafico, so both must be set
 * before these methods run. The two percentage methods total the sums, write ValorYCalculado on
 * every point, then remove each series and recreate it from the same list and label. The menu
 * handlers capture the chart, and the expand handler finds its checkbox submenu through the
 * clicked item's Parent.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Single;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain
    {
        #region Eventos
        #region Processar valores
        private void ProcessarValoresSomaPercentualGrupo(SfChart grafico)
        {
            // Snapshot the series because the second loop removes and recreates series on
            // grafico.Series while walking this list.
            List<ChartSeries> listaDeSeries = grafico.Series.ToList();
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            // Totals keyed by display label across all series, so each point becomes its share of
            // its label's group.
            Dictionary<string, double> valoresLabelSoma = new Dictionary<string, double>();

            foreach (var serie in listaDeSeries)
            {
                foreach (ValoresGrafico valorGrafico in (List<ValoresGrafico>)serie.Tag)
                {
                    // The first point seen for a label starts its total and later points add to
                    // it.
                    if (!valoresLabelSoma.ContainsKey(valorGrafico.ValorLabelExibicao.ToString()))
                        valoresLabelSoma[valorGrafico.ValorLabelExibicao.ToString()] = valorGrafico.ValorYSoma;
                    else
                        valoresLabelSoma[valorGrafico.ValorLabelExibicao.ToString()] += valorGrafico.ValorYSoma;
                }
            }
            foreach (var serie in listaDeSeries)
            {
                List<ValoresGrafico> valoresGrafico = (List<ValoresGrafico>)serie.Tag;
                foreach (var valorGrafico in valoresGrafico)
                {
                    // Example: label "A" sums to 30 in one series and 10 in another, giving a
                    // total of 40, so the points become 30*100/40 = 75 and 10*100/40 = 25.
                    valorGrafico.ValorYCalculado = (valorGrafico.ValorYSoma * 100) / valoresLabelSoma[valorGrafico.ValorLabelExibicao.ToString()];
                }
                // The label is read before Remove so the rebuilt series keeps it.
                string serieLabel = serie.Label;
                grafico.Series.Remove(serie);
                // The rebuilt series gets the same ValoresGrafico list, now carrying
                // ValorYCalculado, with each point's ListaObjetos passed alongside.
                CriarSerieParaGrafico(grafico, configuracoesGrafico.TipoGrafico, valoresGrafico, valoresGrafico.Select(x => x.ListaObjetos).ToList(), serieLabel, RetornaStringTipoAgrupamentoEixoY(configuracoesGrafico));
            }
            // The percent suffix is set once, after every series has been rebuilt.
            SetSufixoPercentualGrafico(grafico);
        }

        private void ProcessarValoresSomaPercentualGeral(SfChart grafico)
        {
            List<ChartSeries> listaDeSeries = grafico.Series.ToList();
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            // One grand total over every point of every series, unlike the per-label totals above.
            double valorGeral = 0;

            foreach (var serie in listaDeSeries)
            {
                foreach (ValoresGrafico valorGrafico in (List<ValoresGrafico>)serie.Tag)
                {
                    valorGeral += valorGrafico.ValorYSoma;
                }
            }
            foreach (var serie in listaDeSeries)
            {
                List<ValoresGrafico> valoresGrafico = (List<ValoresGrafico>)serie.Tag;
                foreach (var valorGrafico in valoresGrafico)
                {
                    // Example: series sums of 20 and 60 give a total of 80, so the point with 20
                    // becomes 20*100/80 = 25.
                    valorGrafico.ValorYCalculado = (valorGrafico.ValorYSoma * 100) / valorGeral;
                }
                string serieLabel = serie.Label;
                grafico.Series.Remove(serie);
                CriarSerieParaGrafico(grafico, configuracoesGrafico.TipoGrafico, valoresGrafico, valoresGrafico.Select(x => x.ListaObjetos).ToList(), serieLabel, RetornaStringTipoAgrupamentoEixoY(configuracoesGrafico));
            }
            SetSufixoPercentualGrafico(grafico);
        }
        #endregion
        #region ContextMenu
        /// <summary>
        /// Any exception is swallowed, and grafico.ContextMenu is only assigned at the end, so a
        /// failure leaves the chart's existing menu unchanged.
        /// </summary>
        private void CriarContextMenu(SfChart grafico)
        {
            try
            {
                ContextMenu cmContexto = ContextMenuHelper.CriarMenuDeContexto();
                // This item has no handler and only serves as the parent of the send-to targets
                // below.
                MenuItem miEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecioados_para"), cmContexto, "Grafico_Cor", null, null);
                // Each lambda captures grafico so the shared handlers know which chart the
                // selection comes from.
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarPara, "Grafico_Cor", (s, e) => CmItemEnviarParaGrafico_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Board"), miEnviarPara, "AnaliseDeVinculos_Cor", (s, e) => CmItemEnviarParaBoard_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarPara, "Mapa_Cor", (s, e) => cmItemEnviarParaMapa_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarPara, "PadroesTemporais_Cor", (s, e) => cmItemEnviarParaPadroesTemporais_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Conjunto"), miEnviarPara, "Conjuntos_Cor", (s, e) => cmItemEnviarParaConjunto_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Checkin"), miEnviarPara, "Checkin", (s, e) => cmItemEnviarParaCheckin_Click(s, e, grafico));
                ContextMenuHelper.CriarItem(Lang.Label("Banco_Temporario"), miEnviarPara, "Checkin_Banco_Temporario", (s, e) => cmItemEnviarParaBancoTemporario_Click(s, e, grafico));
                ContextMenuHelper.CriarSeparador(cmContexto);
                ContextMenuHelper.CriarItem(Lang.Label("Duplicar"), cmContexto, "Checkin_Banco_Temporario", (s, e) => cmDuplicar_Click(s, e, grafico));
                ContextMenuHelper.CriarSeparador(cmContexto);
                // The parent of the source checkboxes and of the execute item.
                // MiExecutarExplodir_Click reaches it through the clicked item's Parent.
                MenuItem miExplodir = ContextMenuHelper.CriarItem(Lang.Label("Explodir"), cmContexto, "Explodir", null);
                // The data-source checkboxes keep their own state, which
                // GetOpcoesSelecionarBancosExplodir reads when the expand runs.
                ContextMenuHelper.CriarItemCheckBox(Lang.Label("Base_de_Inteligencia"), "BaseInteligencia", miExplodir, "Logomarca_Caseboard", null, true);
                // The checkbox Name must match a case in GetOpcoesSelecionarBancosExplodir or its
                // state is ignored.
                ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bases_Integradas"), "BasesIntegradas", miExplodir, "BasesIntegradas_Cor", null, true);
                ContextMenuHelper.CriarItemCheckBox(Lang.Label("Banco_Temporario"), "BancoTemporario", miExplodir, "BancoTemporario_Cor", null, true);
                ContextMenuHelper.CriarSeparador(miExplodir);
                ContextMenuHelper.CriarItem(Lang.Label("Explodir"), miExplodir, "Explodir", (s, e) => MiExecutarExplodir_Click(s, e, grafico));
                // This item sits on the top-level menu, not under miExplodir.
                ContextMenuHelper.CriarItem(Lang.Label("Explodir_com_filtro"), cmContexto, "Explodir_ComFiltro", (s, e) => MiExplodirComFiltro_Click(s, e, grafico));
                grafico.ContextMenu = cmContexto;
              }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches checkboxes by Name. A flag stays false if its checkbox is missing, unchecked or
        /// has a null IsChecked value.
        /// </summary>
        private (bool baseDeInteligencia, bool basesIntegradas, bool bancoTemporario, bool enriquecimentoDeDados) GetOpcoesSelecionarBancosExplodir(MenuItem miExplodir)
        {
            bool buscarBaseDeInteligencia = false;
            bool buscarBasesIntegradas = false;
            bool buscarBancosTemporarios = false;
            bool buscarBancosEnriquecimento = false;

            // Only items whose Header is a CheckBox are kept, so the foreach cast of the object
            // Header cannot fail. The separator and the plain execute item are skipped.
            foreach (CheckBox cb in miExplodir.Items.OfType<MenuItem>().Where(mi => mi.Header is CheckBox).Select(mi => mi.Header))
            {
                switch (cb.Name)
                {
                    case "BaseInteligencia":
                        // IsChecked is a nullable bool, and the comparison with true treats null
                        // as unchecked.
                        if (cb.IsChecked == true)
                            buscarBaseDeInteligencia = true;
                        break;
                    case "BasesIntegradas":
                        if (cb.IsChecked == true)
                            buscarBasesIntegradas = true;
                        break;
                    case "BancoTemporario":
                        if (cb.IsChecked == true)
                            buscarBancosTemporarios = true;
                        break;
                    case "EnriquecimentoDeDados":
                        if (cb.IsChecked == true)
                            buscarBancosEnriquecimento = true;
                        break;
                }
            }
            return (buscarBaseDeInteligencia, buscarBasesIntegradas, buscarBancosTemporarios, buscarBancosEnriquecimento);
        }

        private void MiExecutarExplodir_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                List<Entidade> listaNovasEntidades = new List<Entidade>();
                List<Ligacao> listaNovasLigacoes = new List<Ligacao>();

                // The selection is read before the wait cursor and progress display start. The
                // link list is discarded because expanding works from entities.
                var (listaEntidadesSelecionadas, _) = GetListasEntidadeELigacoesSelecionadas(grafico);
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    // The clicked item must sit directly under miExplodir. Otherwise the handler
                    // returns before the progress control is shown.
                    if (((MenuItem)sender).Parent is not MenuItem miExplodir)
                        return;

                    ucProgress.Visibility = Visibility.Visible;
                    // The fourth flag is discarded because only three sources are handled here.
                    var (buscarBaseDeInteligencia, buscarBasesIntegradas, buscarBancosTemporarios, _) = GetOpcoesSelecionarBancosExplodir(miExplodir);

                    // Each checked source reassigns both lists, so a later source replaces an
                    // earlier one's result. With all three checked, only the temporary-bank result
                    // reaches InserirDados.
                    if (buscarBaseDeInteligencia)
                        (listaNovasEntidades, listaNovasLigacoes) = ExplodirHelper.ExplodirSelecionados(listaEntidadesSelecionadas, "", "", Multiplicidade.Todas, false, false, false, false);
                    if (buscarBasesIntegradas)
                        (listaNovasEntidades, listaNovasLigacoes) = ExplodirHelper.ExplodirSelecionadosBasesIntegradas(listaEntidadesSelecionadas, new List<string>(), new List<string>(), Multiplicidade.Todas, false, false, false, false);
                    if (buscarBancosTemporarios)
                        (listaNovasEntidades, listaNovasLigacoes) = ExplodirHelper.ExplodirSelecionadosBancoTemporario(listaEntidadesSelecionadas, "", "", Multiplicidade.Todas, false, false, false, false);

                    // With no source checked, the two empty lists created at the start are passed.
                    InserirDados(listaNovasEntidades, listaNovasLigacoes);
                    ucProgress.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // An error shows only the exception message to the user.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            finally
            {
                // Runs on every path, including the early return, and resets the global cursor
                // override to the arrow.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        #endregion
        #endregion
    }
}
