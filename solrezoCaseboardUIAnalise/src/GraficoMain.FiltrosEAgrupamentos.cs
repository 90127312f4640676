/*
 * Fills and wires the chart window's two drop-down menus: the series and value filter menu, and
 * the ordering and grouping menu. Each builder finds the SfChart inside the UCGrafico, reads the
 * ConfiguracoesGrafico held in the chart's Tag, and sets the menu's controls from it. It then
 * attaches handlers that write the user's choices back into that same config object. The chart is
 * then rebuilt through RemontarGrafico or reprocessed through AplicarFiltros. Handlers are tracked
 * per control in _handlersMenus, so reopening a menu detaches the earlier lambda (DesligarHandler)
 * before attaching a new one (GuardarHandler).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;


namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        #region DropDowns/Agrupamentos/Filtros

        /// <summary>
        /// Builds the filter dropdown from the chart's current state. Runs each time the menu
        /// opens, so the series checkboxes are cleared and rebuilt, while the radio and button
        /// handlers attached at the end replace those of the previous call.
        /// </summary>
        private void PreencherDropDownDosMenusFiltros(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            // First throws if the control holds no SfChart. The Tag must be a ConfiguracoesGrafico
            // or the cast fails.
            var grafico = _solrezo.UTILS.ObjetoVisualHelper.FindVisualChildren<SfChart>(ucGrafico).First();
            ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);
            UCDropDownGraficoFiltros ucFiltros = (UCDropDownGraficoFiltros)ucGrafico.ddwFiltro.Content;
            // The later handlers call Add, Remove and Clear on this list without null checks, so
            // it is created here when absent.
            if (config.FiltrosRemocao == null) config.FiltrosRemocao = new List<string>();
            ucFiltros.stkSeries.Children.Clear();
            List<string> series = ((ChartAxis)grafico.PrimaryAxis).VisibleLabels.ToList().OrderBy(x => x.LabelContent.ToString()).Select(x => x.LabelContent.ToString()).ToList();
            series.AddRange(config.FiltrosRemocao.Where(x => !series.Contains(x)));
            // The list is sorted again because the appended labels sit at the end. In the example
            // the boxes appear as A, B, C, with B unchecked.
            foreach (string s1 in series.OrderBy(x => x))
            {
                CheckBox c = new CheckBox();
                c.Content = s1;
                c.Margin = new Thickness(0, 5, 0, 5);
                c.Style = Application.Current.Resources["MaterialDesignDarkCheckBox"] as Style;
                // IsChecked is set before the handlers below are attached, so building the boxes
                // does not trigger a rebuild of the chart.
                c.IsChecked = !config.FiltrosRemocao.Contains(s1);
                // Checked and Unchecked both go to one handler. That handler reads IsChecked to
                // decide between adding and removing the label.
                c.Checked += (a, g) => CkSerie_Checked(a, g, grafico, ucFiltros);
                c.Unchecked += (i, j) => CkSerie_Checked(i, j, grafico, ucFiltros);
                ucFiltros.stkSeries.Children.Add(c);
            }


            // When a second X series is configured, the XMaiores and XMenores options are hidden
            // and disabled. The two threshold options stay available.
            if (config.ObjetoEixoXSegundaSerie != null)
            {
                ucFiltros.rdXMaiores.IsEnabled = false;
                ucFiltros.rdXMaiores.Visibility = Visibility.Collapsed;
                ucFiltros.rdXMenores.IsEnabled = false;
                ucFiltros.rdXMenores.Visibility = Visibility.Collapsed;
            }
            else
            {
                ucFiltros.rdXMaiores.IsEnabled = true;
                ucFiltros.rdXMaiores.Visibility = Visibility.Visible;
                ucFiltros.rdXMenores.IsEnabled = true;
                ucFiltros.rdXMenores.Visibility = Visibility.Visible;
            }

            // The input filters are added on every opening; the radio and button handlers replace
            // the ones attached by the previous opening.
            ucFiltros.tbMaioresQue.PreviewTextInput += SomenteNumeros_PreviewTextInput;
            ucFiltros.tbMenoresQue.PreviewTextInput += SomenteNumeros_PreviewTextInput;
            ucFiltros.tbXMaiores.PreviewTextInput += SomenteNumeros_PreviewTextInput;
            ucFiltros.tbXMenores.PreviewTextInput += SomenteNumeros_PreviewTextInput;
            // Each DesligarHandler call removes the delegate stored for that control, and
            // GuardarHandler stores the new one. Without this pair, every opening would add
            // another lambda, and one click would run BtnAplicar_Click once per opening.
            DesligarHandler<RoutedEventHandler>(ucFiltros.rdMaioresQue, h => ucFiltros.rdMaioresQue.Checked -= h);
            ucFiltros.rdMaioresQue.Checked += GuardarHandler<RoutedEventHandler>(ucFiltros.rdMaioresQue, (k, l) => RadioButton_Checked(k, l, ucFiltros));
            DesligarHandler<RoutedEventHandler>(ucFiltros.rdMenoresQue, h => ucFiltros.rdMenoresQue.Checked -= h);
            ucFiltros.rdMenoresQue.Checked += GuardarHandler<RoutedEventHandler>(ucFiltros.rdMenoresQue, (m, n) => RadioButton_Checked(m, n, ucFiltros));
            DesligarHandler<RoutedEventHandler>(ucFiltros.rdXMaiores, h => ucFiltros.rdXMaiores.Checked -= h);
            ucFiltros.rdXMaiores.Checked += GuardarHandler<RoutedEventHandler>(ucFiltros.rdXMaiores, (o, p) => RadioButton_Checked(o, p, ucFiltros));
            DesligarHandler<RoutedEventHandler>(ucFiltros.rdXMenores, h => ucFiltros.rdXMenores.Checked -= h);
            ucFiltros.rdXMenores.Checked += GuardarHandler<RoutedEventHandler>(ucFiltros.rdXMenores, (q, r) => RadioButton_Checked(q, r, ucFiltros));
            DesligarHandler<RoutedEventHandler>(ucFiltros.btnLimpar, h => ucFiltros.btnLimpar.Click -= h);
            // These lambdas capture the grafico found at this opening, so the buttons always act
            // on the chart found most recently.
            ucFiltros.btnLimpar.Click += GuardarHandler<RoutedEventHandler>(ucFiltros.btnLimpar, (u, v) => BtnLimpar_Click(u, v, grafico, ucFiltros));
            DesligarHandler<RoutedEventHandler>(ucFiltros.btnAplicar, h => ucFiltros.btnAplicar.Click -= h);
            ucFiltros.btnAplicar.Click += GuardarHandler<RoutedEventHandler>(ucFiltros.btnAplicar, (y, z) => BtnAplicar_Click(y, z, grafico, ucFiltros));
        }

        /// <summary>
        /// Keeps only the checked radio's value box usable. The boxes of every other radio are
        /// emptied and disabled, so only one typed value can be left for BtnAplicar_Click to read.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e, UCDropDownGraficoFiltros ucFiltro)
        {
            try
            {
                foreach (RadioButton rd in ucFiltro.stkRadios.Children.OfType<RadioButton>())
                {
                    // Each radio must hold a TextBox in its visual tree. First throws otherwise,
                    // and the catch below shows that message.
                    TextBox t = rd.FindVisualChildren<TextBox>().First();
                    if (rd != (RadioButton)sender)
                    {
                        t.Text = string.Empty;
                        t.IsEnabled = false;
                    }
                    else
                    {
                        t.IsEnabled = true;
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }

        }

        /// <summary>
        /// The if-chain takes the first checked radio in this order: MaioresQue, MenoresQue,
        /// XMaiores, XMenores. The two threshold filters only recompute values through
        /// AplicarFiltros, while the XMaiores and XMenores filters rebuild the chart. An empty box
        /// shows a message and leaves the config unchanged.
        /// </summary>
        private void BtnAplicar_Click(object sender, RoutedEventArgs e, SfChart grafico, UCDropDownGraficoFiltros ucFiltro)
        {
            try
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);
                if (ucFiltro.rdMaioresQue.IsChecked == true)
                {
                    if (string.IsNullOrEmpty(ucFiltro.tbMaioresQue.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_valor_informado_para_o_filtro"));
                        return;
                    }
                    config.Filtro = GraficoFiltro.MaiorQueX;
                    // Convert.ToInt32 throws for text outside the Int32 range, for example
                    // "99999999999", and the catch shows that message. By then Filtro has already
                    // been set, while ValorFiltro keeps its earlier value.
                    config.ValorFiltro = Convert.ToInt32(ucFiltro.tbMaioresQue.Text);
                    this.AplicarFiltros(grafico);
                }
                else if (ucFiltro.rdMenoresQue.IsChecked == true)
                {
                    if (string.IsNullOrEmpty(ucFiltro.tbMenoresQue.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_valor_informado_para_o_filtro"));
                        return;
                    }

                    config.Filtro = GraficoFiltro.MenorQueX;
                    config.ValorFiltro = Convert.ToInt32(ucFiltro.tbMenoresQue.Text);
                    this.AplicarFiltros(grafico);
                }
                else if (ucFiltro.rdXMaiores.IsChecked == true)
                {
                    if (string.IsNullOrEmpty(ucFiltro.tbXMaiores.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_valor_informado_para_o_filtro"));
                        return;
                    }
                    config.Filtro = GraficoFiltro.XMaiores;
                    config.ValorFiltro = Convert.ToInt32(ucFiltro.tbXMaiores.Text);
                    this.RemontarGrafico(grafico, config.TipoGrafico, false);
                }
                else if (ucFiltro.rdXMenores.IsChecked == true)
                {
                    if (string.IsNullOrEmpty(ucFiltro.tbXMenores.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_valor_informado_para_o_filtro"));
                        return;
                    }
                    config.Filtro = GraficoFiltro.XMenores;
                    config.ValorFiltro = Convert.ToInt32(ucFiltro.tbXMenores.Text);
                    this.RemontarGrafico(grafico, config.TipoGrafico, false);
                }
                else
                {
                    // With no radio checked, the filter settings in the config are reset, but the
                    // chart is not redrawn in this method.
                    config.Filtro = GraficoFiltro.SemFiltro;
                    config.ValorFiltro = 0;
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Puts the filter menu back to its defaults. Re-checking a box that was unchecked raises
        /// Checked, which runs CkSerie_Checked, so the chart may be rebuilt once per such box
        /// before the final rebuild at the end.
        /// </summary>
        private void BtnLimpar_Click(object sender, RoutedEventArgs e, SfChart grafico, UCDropDownGraficoFiltros ucFiltro)
        {
            try
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);
                foreach (CheckBox c in ucFiltro.stkSeries.Children.OfType<CheckBox>())
                {
                    c.IsChecked = true;
                }
                // The list is cleared here as well, after the per-box handlers, so labels that
                // have no box still shown are also dropped.
                config.FiltrosRemocao.Clear();
                config.Filtro = GraficoFiltro.SemFiltro;
                config.ValorFiltro = 0;
                foreach (RadioButton rd in ucFiltro.stkRadios.Children.OfType<RadioButton>())
                {
                    // A null IsChecked puts the radio in its indeterminate state. This raises no
                    // Checked event, so RadioButton_Checked does not run, and the value boxes are
                    // cleared and disabled by hand below.
                    rd.IsChecked = null;
                    TextBox t = rd.FindVisualChildren<TextBox>().First();
                    t.Text = string.Empty;
                    t.IsEnabled = false;
                }
                this.RemontarGrafico(grafico, config.TipoGrafico, false);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }
        }

      
        /// <summary>
        /// A series box of the filter drop-down: unchecking puts its label in FiltrosRemocao,
        /// checking takes it out, and the chart is rebuilt without the removed labels.
        /// </summary>
        private void CkSerie_Checked(object sender, RoutedEventArgs e, SfChart grafico, UCDropDownGraficoFiltros ucFiltros)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                CheckBox caixa = (CheckBox)sender;
                string rotulo = caixa.Content.ToString();
                // List.Remove only returns false for a label that is not in the list. The Contains
                // check keeps a label from being added twice. Example: unchecking "B" twice still
                // leaves one "B" in the list.
                if (caixa.IsChecked == true)
                    config.FiltrosRemocao.Remove(rotulo);
                else if (!config.FiltrosRemocao.Contains(rotulo))
                    config.FiltrosRemocao.Add(rotulo);
                this.RemontarGrafico(grafico, config.TipoGrafico, false);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Recomputes the chart's calculated values under the current Filtro and ValorFiltro. Any
        /// exception is shown in a message box rather than passed to the caller.
        /// </summary>
        private void AplicarFiltros(SfChart grafico)
        {
            try
            {
                this.ProcessarValoresCalculadosGrafico(grafico);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }
        }

        private void SomenteNumeros_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true stops the typed text from reaching the TextBox. This event
            // covers typed text only, not text that is pasted in.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private static bool IsTextAllowed(string text)
        {
            // Text is allowed only when _regex finds no match in it, so the pattern describes the
            // input that is rejected.
            return !_regex.IsMatch(text);
        }

        /// <summary>
        /// Holds one handler per control, keyed by the control object. The filter menu and the
        /// grouping menu both use it, and their keys differ because the controls differ.
        /// </summary>
        private readonly Dictionary<object, Delegate> _handlersMenus = new Dictionary<object, Delegate>();

        /// <summary>
        /// The event itself cannot be passed as an argument, so the caller passes a lambda that
        /// does the -=. If the stored delegate is not a T, the as-cast gives null and nothing is
        /// detached. The entry is removed either way.
        /// </summary>
        private void DesligarHandler<T>(object controle, Action<T> remover) where T : class
        {
            Delegate d;
            T anterior = _handlersMenus.TryGetValue(controle, out d) ? d as T : null;
            if (anterior != null) remover(anterior);
            _handlersMenus.Remove(controle);
        }

        private T GuardarHandler<T>(object controle, T handler) where T : class
        {
            // Any earlier entry is overwritten. The handler is returned unchanged so the call can
            // sit on the right side of +=.
            _handlersMenus[controle] = handler as Delegate;
            return handler;
        }

        /// <summary>
        /// Rebuilds the grouping menu from the config. An EntidadeModelo gets the "EntidadeAzul"
        /// icon resource, and any other object gets "LigacaoAzul".
        /// </summary>
        private void PreencherDropDownAgrupamentos(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            SfChart grafico = ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);
            object objetoEixoX2 = config.ObjetoEixoXSegundaSerie;
            object objetoEixoY = config.ObjetoEixoY;
            var atributoModeloEixoY = config.AtributoModeloEixoY;
            UCDropDownAgrupamentoSerie ucFiltros = (UCDropDownAgrupamentoSerie)ucGrafico.ddwOpcoesAgrupamento.Content;
            string nomeResourceImagemObjetoX = config.ObjetoEixoXPrimeiraSerie is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";
            ucFiltros.tbPrimeiraSerieEixoX.Text = GetDescricaoAtributoObjetoModeloXa(config);
            ucFiltros.icoEixoXPrimeiraSerie.Source = Application.Current.Resources[nomeResourceImagemObjetoX] as ImageSource;
            // The handlers attached by the previous call are detached before the selections are
            // restored.
            DesligarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoOrdenacao, h => ucFiltros.cbEixoOrdenacao.SelectionChanged -= h);
            DesligarHandler<SelectionChangedEventHandler>(ucFiltros.cbOrdenacao, h => ucFiltros.cbOrdenacao.SelectionChanged -= h);
            // Setting SelectedItem raises SelectionChanged, which is why the handlers were
            // detached first. Only the value "X" selects the Eixo_X item, found by its localized
            // label; any other value, null included, selects Eixo_Y. Both branches assign the same
            // ordering list.
            if (config.EixoOrdenacao == "X")
            {
                ucFiltros.cbEixoOrdenacao.SelectedItem = ucFiltros.cbEixoOrdenacao.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == Lang.Label("Eixo_X"));
                ucFiltros.cbOrdenacao.ItemsSource = GraficoOrdenacao.GetOrdenacao();

            }
            else
            {
                ucFiltros.cbEixoOrdenacao.SelectedItem = ucFiltros.cbEixoOrdenacao.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == Lang.Label("Eixo_Y"));
                ucFiltros.cbOrdenacao.ItemsSource = GraficoOrdenacao.GetOrdenacao();

            }
            ucFiltros.cbOrdenacao.DisplayMemberPath = "Titulo";
            // FirstOrDefault gives null when no option matches config.Ordenacao, which leaves
            // nothing selected.
            ucFiltros.cbOrdenacao.SelectedItem = ucFiltros.cbOrdenacao.Items.OfType<GraficoOrdenacao>().FirstOrDefault(x => x.Ordenacao == config.Ordenacao);
            ucFiltros.cbEixoOrdenacao.SelectionChanged += GuardarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoOrdenacao, (m, n) => CbEixoOrdenacao_SelectionChanged(m, n, grafico));
            ucFiltros.cbOrdenacao.SelectionChanged += GuardarHandler<SelectionChangedEventHandler>(ucFiltros.cbOrdenacao, (o, p) => CbOrdenacao_SelectionChanged(o, p, grafico));

            //Serie eixo x 1
            DesligarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoXPrimeiraSerieAgrupamento, h => ucFiltros.cbEixoXPrimeiraSerieAgrupamento.SelectionChanged -= h);
            // Date attributes get the date grouping list, and every other type gets the text list.
            // AtributoModeloEixoXPrimeriaSerie is used without a null check, so it must be set.
            if (TiposData.Contains(config.AtributoModeloEixoXPrimeriaSerie.Tipo))
            {
                ucFiltros.cbEixoXPrimeiraSerieAgrupamento.ItemsSource = ListaAgrupamentoData;
            }
            else
            {
                ucFiltros.cbEixoXPrimeiraSerieAgrupamento.ItemsSource = ListaAgrupamentoTexto;
            }
            ucFiltros.cbEixoXPrimeiraSerieAgrupamento.SelectedItem = ucFiltros.cbEixoXPrimeiraSerieAgrupamento.Items.OfType<GraficoAgrupamentos>().FirstOrDefault(x => x.Agrupamento == config.AgrupamentoEixoXPrimeriaSerie);
            ucFiltros.cbEixoXPrimeiraSerieAgrupamento.SelectionChanged += GuardarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoXPrimeiraSerieAgrupamento, (q, t) => CbEixoXPrimeiraSerieAgrupamento_SelectionChanged(q, t, grafico));

            //Serie eixo x 2
            if (objetoEixoX2 != null)
            {

                // The second-series panel is filled, and its combo handler is detached and
                // re-attached, only when the config has a second X object.
                string nomeObjeto = GetDescricaoAtributoObjetoModeloXb(config);
                string nomeResourceImagemObjeto = objetoEixoX2 is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";
                ucFiltros.grdEixoXSegundaSerie.Visibility = Visibility.Visible;
                ucFiltros.tbSegundaSerieEixoX.Text = nomeObjeto;
                ucFiltros.icoEixoXSegundaSerie.Source = Application.Current.Resources[nomeResourceImagemObjeto] as ImageSource;
                DesligarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoXSegundaSerieAgrupamento, h => ucFiltros.cbEixoXSegundaSerieAgrupamento.SelectionChanged -= h);
                if (TiposData.Contains(config.AtributoModeloEixoXSegundaSerie.Tipo))
                {
                    ucFiltros.cbEixoXSegundaSerieAgrupamento.ItemsSource = ListaAgrupamentoData;
                }
                else
                {
                    ucFiltros.cbEixoXSegundaSerieAgrupamento.ItemsSource = ListaAgrupamentoTexto;
                }
                ucFiltros.cbEixoXSegundaSerieAgrupamento.SelectedItem = ucFiltros.cbEixoXSegundaSerieAgrupamento.Items.OfType<GraficoAgrupamentos>().FirstOrDefault(x => x.Agrupamento == config.AgrupamentoEixoXSegundaSerie);
                ucFiltros.cbEixoXSegundaSerieAgrupamento.SelectionChanged += GuardarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoXSegundaSerieAgrupamento, (u, v) => CbEixoXSegundaSerieAgrupamento_SelectionChanged(u, v, grafico));
            }


            //Eixo Y
            if (objetoEixoY != null)
            {
                // nomeObjetoX holds the description of the Y attribute.
                string nomeObjetoX = GetDescricaoAtributoObjetoModeloY(config);
                string nomeResourceImagemObjetoY = objetoEixoY is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";
                ucFiltros.tbSerieEixoY.Text = nomeObjetoX;
                ucFiltros.icoSerieEixoY.Source = Application.Current.Resources[nomeResourceImagemObjetoY] as ImageSource;
                ucFiltros.grdEixoY.Visibility = Visibility.Visible;
            }


            // The Y grouping combo is wired whether or not objetoEixoY is set. Numeric grouping is
            // offered only here, for numeric Y attributes; date types get the date list and other
            // types the text list.
            DesligarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoYAgrupamento, h => ucFiltros.cbEixoYAgrupamento.SelectionChanged -= h);
            if (atributoModeloEixoY != null)
            {
                if (TiposData.Contains(config.AtributoModeloEixoY.Tipo))
                {
                    ucFiltros.cbEixoYAgrupamento.ItemsSource = ListaAgrupamentoData;
                }
                else if (TiposNumericos.Contains(config.AtributoModeloEixoY.Tipo))
                {
                    ucFiltros.cbEixoYAgrupamento.ItemsSource = ListaAgrupamentoNumerico;
                }
                else
                {
                    ucFiltros.cbEixoYAgrupamento.ItemsSource = ListaAgrupamentoTexto;
                }
                ucFiltros.cbEixoYAgrupamento.SelectedItem = ucFiltros.cbEixoYAgrupamento.Items.OfType<GraficoAgrupamentos>().FirstOrDefault(x => x.Agrupamento == config.AgrupamentoEixoY);
            }
            else
            {
                // With no Y attribute, the first text option is selected. The handler is still
                // detached at this point, so this selection runs no handler.
                ucFiltros.cbEixoYAgrupamento.ItemsSource = ListaAgrupamentoTexto;
                ucFiltros.cbEixoYAgrupamento.SelectedIndex = 0;
            }

            // The handler is attached last so that the selections restored above do not trigger
            // it.
            ucFiltros.cbEixoYAgrupamento.SelectionChanged += GuardarHandler<SelectionChangedEventHandler>(ucFiltros.cbEixoYAgrupamento, (y, z) => CbEixoYAgrupamento_SelectionChanged(y, z, grafico));
        }
        #endregion
    }
}
