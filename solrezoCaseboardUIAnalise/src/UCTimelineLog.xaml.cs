/*
 * Draws a per-user activity chart from a list of log records, either as a timeline with one
 * horizontal row per user or as columns counting each user's records per grouping period.
 * CarregarControle is the entry point: it stores the full record list, optionally narrows it with
 * chart selection filters, and then CarregarParametrosTimeline either rebuilds every series
 * (atualizar false) or swaps the data of the existing series by position (atualizar true).
 * Changing the grouping combo forces a rebuild, while changing the tool combo or applying chart
 * filters only refreshes, so series types always match the current grouping. A side list of
 * ItemUsuario entries, one per user and in that user's colour, drives per-user show/hide through
 * CheckBox_Checked.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTimelineLog.xaml
    /// </summary>
    public partial class UCTimelineLog : UserControl
    {
        //DependencyProperty
        public static readonly DependencyProperty TituloBinding = DependencyProperty.Register("Titulo", typeof(String), typeof(UCTimelineLog));

        //Properties
        public string Titulo                                                      { get => (string)base.GetValue(TituloBinding); set => base.SetValue(TituloBinding, value); }
        /// <summary>
        /// Read from the application resources on every access, so each series and legend item
        /// takes its brush from the same palette, indexed by the user's position in the list.
        /// </summary>
        private ChartColorModel _coresGrafico                                     => Application.Current.Resources["CustomColorPastelEscuro"] as ChartColorModel;
        /// <summary>
        /// Holds the full, unfiltered record set from the last CarregarControle call, so later tool
        /// or chart filters always start from every record.
        /// </summary>
        private ObservableCollection<Log> _registros                              { get; set; }
        /// <summary>
        /// AsEnumerable returns its argument, so this is null until CarregarControle has run; the
        /// selection handlers use that as their "not loaded yet" check.
        /// </summary>
        private IEnumerable<Log> _listaLog                                        => _registros.AsEnumerable();
        private AmbienteRegistros _ambienteLog                                    { get; set; }
        private FiltroPeriodo _filtro                                             { get; set; }
        private RegistroServidorLicencaHelper _licencaHelper                      { get; set; } = new RegistroServidorLicencaHelper();
        /// <summary>
        /// Legend items bound to lbUsuarios; cleared only on a full rebuild and otherwise reused
        /// across refreshes.
        /// </summary>
        private ObservableCollection<ItemUsuario> _usuarios                      { get; set; } = new ObservableCollection<ItemUsuario>();
        private ObservableCollection<ComboBoxItem> _ferramentas                  { get; set; } = new ObservableCollection<ComboBoxItem>();


        public UCTimelineLog()
        {
            InitializeComponent();
            // Setting the combo sources and SelectedIndex here can raise the SelectionChanged
            // handlers, which return early because _listaLog is still null.
            CarregarListaDeFerramentas();
            CarregarListaDeAgrupamento();
            
        }

        /// <summary>
        /// Fills the grouping combo with one item per AgrupamentoRegistrosLog value, carrying the
        /// enum value in Tag; later code casts that Tag directly, so every item here must have one.
        /// </summary>
        private void CarregarListaDeAgrupamento()
        {
            var itens = Enumerable.Empty<ComboBoxItem>();

            foreach (var item in (AgrupamentoRegistrosLog[])Enum.GetValues(typeof(AgrupamentoRegistrosLog)))
            {
                var cbItem = new ComboBoxItem();
                cbItem.Content = LogHelper.GetStringAgrupamento(item);
                cbItem.Tag = item;
                itens = itens.Append(cbItem);
                
            }

            // Index 0 selects the first enum value, which becomes the initial grouping on the
            // first load.
            cbAgrupamentoData.ItemsSource = itens;
            cbAgrupamentoData.SelectedIndex = 0;
        }
        /// <summary>
        /// Builds the tool filter combo: a leading "all tools" item with no Tag, then one item per
        /// Ferramenta value sorted by the enum name rather than the translated text.
        /// </summary>
        private void CarregarListaDeFerramentas()
        {
            //Adicionando o todas as ferramentas
            ComboBoxItem cbItemTodasFerramentas = new ComboBoxItem();
            cbItemTodasFerramentas.Content = Lang.Label("Todas_as_Ferramentas");
            // Leaving Tag unset on this item is what makes GetFiltroSelecionadoDeFerramenta return
            // null, meaning no tool filter.
            _ferramentas.Add(cbItemTodasFerramentas);

            //criando os itens em ordem alfabetica
            var ferramentas = ((Ferramenta[])Enum.GetValues(typeof(Ferramenta))).Cast<Ferramenta>().OrderBy(x=>x.ToString());

            //adicionando os itens restante na ordem definida
            foreach (var item in ferramentas)
            {
                CriarComboBoxItemFerramenta(item);
            }

            cbFiltroFerramenta.ItemsSource = _ferramentas;
            cbFiltroFerramenta.SelectedIndex = 0;
        }

        /// <summary>
        /// Stores the enum value in Tag so the selected tool can be read back without parsing the
        /// display text.
        /// </summary>
        private void CriarComboBoxItemFerramenta(Ferramenta ferramenta)
        {
            var cbItemFerramenta = new ComboBoxItem();
            cbItemFerramenta.Content = EnumsTransform.RetornaStringFerramenta(ferramenta);
            cbItemFerramenta.Tag = ferramenta;
            _ferramentas.Add(cbItemFerramenta);
        }

        /// <summary>
        /// Carrega a configuracao da timeline
        /// </summary>
        internal void CarregarControle(ObservableCollection<Usuario> listaUsuarios, FiltroPeriodo filtro, AmbienteRegistros ambiente,
                                        List<Log> registros, bool atualizar, Dictionary<string, IEnumerable<string>> filtrosGrafico = null)
        {
            // Filter and environment are kept so the selection handlers can call this method again
            // with the same values.
            _filtro = filtro;
            _ambienteLog = ambiente;
            // Copied before the chart filters below are applied, so _registros keeps every record
            // and only the local registros is narrowed.
            _registros = new ObservableCollection<Log>(registros);

            //aplicando o filtro de selecao
            if(filtrosGrafico is not null)
            {
                // Only the records passed on to the chart are filtered; a later tool change calls
                // this without filters, which shows all records again.
                registros = LogHelper.GetListaFiltrada(registros, filtrosGrafico);
            }

            //Desativando os filtros de selecao caso exista
            foreach (var item in _usuarios)
            {
                // Every legend item is set to false before the series are rebuilt or refreshed; on
                // a full rebuild these are the old items, since _usuarios is cleared and refilled
                // inside the call below.
                item.Selecionado = false;
            }

            CarregarParametrosTimeline(listaUsuarios, registros, atualizar);

            //Restaurando os filtros de selecao caso exista
            foreach (var item in _usuarios)
            {
                // Runs over the items present after the reload, so every current legend entry ends
                // with Selecionado true.
                item.Selecionado = true;
            }
        }

        /// <summary>
        /// On a full rebuild, clears the users, the series and the strip lines of both Y axes
        /// before recreating them; on a refresh it keeps everything and only reassigns data by
        /// position.
        /// </summary>
        private void CarregarParametrosTimeline(ObservableCollection<Usuario> listaUsuarios, List<Log> registros, bool atualizar)
        {
            if (!atualizar)
            {
                _usuarios.Clear();

                chtGrafico.Series.Clear();

                (chtGrafico.Resources["eixoYTimeline"] as NumericalAxis).StripLines = new ChartStripLines();
                (chtGrafico.Resources["eixoYTimeline"] as NumericalAxis).Visibility = Visibility.Collapsed;

                (chtGrafico.Resources["eixoYColuna"] as NumericalAxis).StripLines.Clear();                

                // Forces the chart to re-layout after its series and axis strip lines were
                // removed.
                chtGrafico.InvalidateMeasure();
                chtGrafico.InvalidateVisual();

                //Alterando o ZoomPan para permitir o usuario dar zoom apenas na linha do tempo
                var agrupamento = (AgrupamentoRegistrosLog)((cbAgrupamentoData.SelectedItem as ComboBoxItem).Tag);
                // Zoom by mouse wheel and by selection is allowed only for the date-based
                // timeline; the column groupings use category axes where it is turned off.
                switch (agrupamento)
                {
                    case AgrupamentoRegistrosLog.Timeline:
                        zoomBehavior.EnableMouseWheelZooming = true;
                        zoomBehavior.EnableSelectionZooming = true;
                        break;
                    case AgrupamentoRegistrosLog.DiaDaSemana:
                    case AgrupamentoRegistrosLog.Hora:
                    case AgrupamentoRegistrosLog.Mes:
                        zoomBehavior.EnableMouseWheelZooming = false;
                        zoomBehavior.EnableSelectionZooming = false;
                        break;
                    default:
                        break;
                }
            }

            //Script que preenche os dados da timeline
            var filtro = GetFiltroSelecionadoDeFerramenta();
            // Y positions count down from the user count, so with three users the first gets row
            // 3, the second row 2 and the last row 1, putting the first user in the list at the
            // top.
            var contador = listaUsuarios.Count;

            for (var i = 0; i < listaUsuarios.Count; i++)
            {
                // i picks both the palette brush and, on a refresh, the existing series at
                // chtGrafico.Series[i], so the user list must arrive in the same order as when the
                // series were built; callers sort by NomeCompleto for that reason.
                CriarGraficoDoUsuario(i, listaUsuarios[i], registros, filtro, contador, atualizar);
                contador--;
            }
            

            // Rebinding also covers a full rebuild, where _usuarios was cleared and refilled.
            lbUsuarios.ItemsSource = _usuarios;
        }

        /// <summary>
        /// Returns the selected tool, or null when nothing is selected or the "all tools" item
        /// without a Tag is selected.
        /// </summary>
        private Ferramenta? GetFiltroSelecionadoDeFerramenta()
        {
            var selecionado = cbFiltroFerramenta.SelectedItem as ComboBoxItem;

            if(selecionado is null)
            {
                return null;
            }

            if(selecionado.Tag is null)
            {
                return null;
            }

            return (Ferramenta)selecionado.Tag;
        }

        /// <summary>
        /// Builds one column series per user whose X values are the group keys from LogHelper and
        /// whose Y values are record counts, filtered by user and, when chosen, by tool.
        /// </summary>
        private ChartSeries CriarGraficoColunaDoUsuario(int index, Usuario usuario, List<Log> registros, Ferramenta? filtro, AgrupamentoRegistrosLog agrupamento)
        {
            var registrosDoUsuario = Enumerable.Empty<Log>();

            if (!filtro.HasValue)
            {
                registrosDoUsuario = registros.Where(x => x.UsuarioID == usuario.UsuarioID);
            }
            else
            {
                registrosDoUsuario = registros.Where(x => x.UsuarioID == usuario.UsuarioID && x.Ferramenta == filtro);
            }

            //comparar a referencia para obter o agrupamento
            var agrupamentoDeRegistros = LogHelper.GetAgrupamentoDeRegistros(registrosDoUsuario, agrupamento);

            // Dictionary.Add throws on a repeated key, so this relies on the grouping producing
            // distinct keys; a key shared by three of the user's records becomes a column of
            // height 3.
            Dictionary<string, int> DictRegistros = new Dictionary<string, int>();

            foreach (var item in agrupamentoDeRegistros)
            {
                DictRegistros.Add(item.Key, item.Count());
            }

            // Tag holds the user id so AlterarVisibilidadeSerieDoUsuario can find this series; the
            // label shows the Y value, so each column is labelled with its count.
            var colunaDoUsuarioNaTimeline = new ColumnSeries()
            {
                Margin = new Thickness(0),
                EnableAnimation = true,
                SegmentSpacing = 4,
                Interior = _coresGrafico.CustomBrushes[index],
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    ShowLabel = true,
                    Background = Brushes.Transparent,
                    FontSize = 12,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    LabelPosition = AdornmentsLabelPosition.Auto,
                    LabelTemplate = grdMaster.Resources["templateLabelColuna"] as DataTemplate,
                    SegmentLabelContent = LabelContent.YValue,
                    Foreground = Brushes.Black
                },
                XAxis = chtGrafico.Resources["eixoXColuna"] as CategoryAxis,
                YAxis = chtGrafico.Resources["eixoYColuna"] as NumericalAxis,
                XBindingPath = "Key",
                YBindingPath = "Value",
                Tag = usuario.UsuarioID,
                ItemsSource = DictRegistros
            };

            return colunaDoUsuarioNaTimeline;
        }

        /// <summary>
        /// Prepares one user's records, adds the legend entry on a full rebuild, and then creates
        /// or refreshes that user's series according to the selected grouping.
        /// </summary>
        private void CriarGraficoDoUsuario(int index, Usuario usuario, List<Log> registros, Ferramenta? filtro, int contador, bool atualizando)
        {
            //Atualizando a cor de preenchimento do ponto dependendo da acao realizada
            registros.Where(x => x.UsuarioID == usuario.UsuarioID).ToList().ForEach(x =>
            {
                // Colour is set per action on all of the user's records, regardless of the tool
                // filter, before any series binds to them.
                x.Cor = LogHelper.GetCorAcao(x.Acao);
            });

            //Alterando a referencia dos registros para a posicao do usuario no eixo Y
            registros.Where(x => x.UsuarioID == usuario.UsuarioID).ToList().ForEach(x =>
              {
                  // Referencia is the line series' Y binding, so every point of this user is drawn
                  // on the same horizontal row, matching the strip line placed at contador.
                  x.Referencia = contador;
              });

            // On a refresh the legend items already exist and keep their order, so none are added.
            if (!atualizando)
            {
                //Parametriza a lista de usuarios que e utilizada como legenda lateral de navegacao
                var itemUsuario = new ItemUsuario();
                itemUsuario.SetUsuario(usuario, _coresGrafico.CustomBrushes[index] as SolidColorBrush);
                _usuarios.Add(itemUsuario);

            }

            // The grouping is read again per user; since a grouping change always triggers a full
            // rebuild, a refresh finds series of the type the current grouping expects.
            var agrupamento = (AgrupamentoRegistrosLog)((cbAgrupamentoData.SelectedItem as ComboBoxItem).Tag);
            switch (agrupamento)
            {    
                case AgrupamentoRegistrosLog.Timeline:
                    if (!atualizando)
                    {
                        //Parametriza a linha do tempo de registros do usuario
                        chtGrafico.Series.Add(CriarGraficoLinhaDoUsuario(index, usuario, registros, filtro, contador));
                    }
                    else
                    {
                        // Replaces the data of the existing line series at this index instead of
                        // recreating it.
                        AlterarSerieDoUsuario(index, usuario, registros, filtro);
                    }
                    break;

                case AgrupamentoRegistrosLog.DiaDaSemana:
                case AgrupamentoRegistrosLog.Hora:
                case AgrupamentoRegistrosLog.Mes:
                    if (!atualizando)
                    {
                        //Parametriza a coluna de registros do usuario
                        chtGrafico.Series.Add(CriarGraficoColunaDoUsuario(index, usuario, registros, filtro, agrupamento));
                    }
                    else
                    {
                        // Replaces the counts of the existing column series at this index instead
                        // of recreating it.
                        AlterarSerieDeAgrupamento(index, usuario, registros, filtro, agrupamento);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recomputes the same per-group counts as CriarGraficoColunaDoUsuario and puts them into
        /// the column series found at position index.
        /// </summary>
        private void AlterarSerieDeAgrupamento(int index, Usuario usuario, List<Log> registros, Ferramenta? filtro, AgrupamentoRegistrosLog agrupamento)
        {
            var registrosDoUsuario = Enumerable.Empty<Log>();

            if (!filtro.HasValue)
            {
                registrosDoUsuario = registros.Where(x => x.UsuarioID == usuario.UsuarioID);
            }
            else
            {
                registrosDoUsuario = registros.Where(x => x.UsuarioID == usuario.UsuarioID && x.Ferramenta == filtro);
            }

            //comparar a referencia para obter o agrupamento
            var agrupamentoDeRegistros = LogHelper.GetAgrupamentoDeRegistros(registrosDoUsuario, agrupamento);

            Dictionary<string, int> DictRegistros = new Dictionary<string, int>();

            foreach (var item in agrupamentoDeRegistros)
            {
                DictRegistros.Add(item.Key, item.Count());
            }

            var serieEscolhida = (chtGrafico.Series[index] as ColumnSeries);
            serieEscolhida.ItemsSource = DictRegistros;
        }

        private void AlterarSerieDoUsuario(int index, Usuario usuario, List<Log> registros, Ferramenta? filtro)
        {
            // Found by position, not by Tag, so index must match the order the series were added
            // in.
            var linhaDoTempoDoUsuario = chtGrafico.Series[index] as FastLineSeries;

            // The range spans all users' records passed in, after chart filters; with no records,
            // the previous range stays. Each user's call sets the same range because the X axis is
            // shared.
            if (registros.Count > 0)
            {
                (linhaDoTempoDoUsuario.XAxis as DateTimeAxis).Maximum = registros.Max(x => x.Data);
                (linhaDoTempoDoUsuario.XAxis as DateTimeAxis).Minimum = registros.Min(x => x.Data);
            }

            if (!filtro.HasValue)
            {
                linhaDoTempoDoUsuario.ItemsSource = registros.Where(x => x.UsuarioID == usuario.UsuarioID);
            }
            else
            {
                linhaDoTempoDoUsuario.ItemsSource = registros.Where(x => x.UsuarioID == usuario.UsuarioID && x.Ferramenta == filtro);
            }

            // ItemsSource is a deferred query, so Count runs it; a user with no matching records
            // gets their legend item set to false.
            var possuiRegistros = !((IEnumerable<Log>)(linhaDoTempoDoUsuario.ItemsSource)).Count().Equals(0);
            AlterarSelecaoDoItemUsuario(usuario, possuiRegistros);
        }

        /// <summary>
        /// Sets the legend item of the user with the same id; the item is looked up by id, not by
        /// position.
        /// </summary>
        private void AlterarSelecaoDoItemUsuario(Usuario usuario, bool mostrar)
        {
            var item = _usuarios.FirstOrDefault(x => x.UsuarioID == usuario.UsuarioID);
            item.Selecionado = mostrar;
        }

        /// <summary>
        /// Builds one user's timeline: points at (Data, Referencia), all on the user's row, plus a
        /// one-pixel strip line in the user's colour at that row on the shared Y axis.
        /// </summary>
        private ChartSeries CriarGraficoLinhaDoUsuario(int index, Usuario usuario, List<Log> registros, Ferramenta? filtro, int contador)
        {
            var linhaDoTempoDoUsuario = new FastLineSeries() 
            {
                Tag = usuario.UsuarioID,
                ShowTooltip = true,
                TooltipTemplate = grdMaster.Resources["templateToolTip"] as DataTemplate,
                Margin = new Thickness(0),
                EnableAnimation = false,
                Interior = Brushes.Transparent,
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    ShowMarker = true,
                    ShowLabel = true,
                    Background = Brushes.Transparent,
                    FontSize = 12,
                    LabelTemplate = grdMaster.Resources["templateLabel"] as DataTemplate,
                    SegmentLabelContent = LabelContent.LabelContentPath,
                    Foreground = Brushes.Black,
                    SymbolTemplate = grdMaster.Resources["templateSymbol"] as DataTemplate
                },
                XAxis = chtGrafico.Resources["eixoXTimeline"] as DateTimeAxis,
                YAxis = chtGrafico.Resources["eixoYTimeline"] as NumericalAxis,
            };

            // Tooltip stays open longer than the default and is shifted up and left relative to
            // the pointer.
            ChartTooltip.SetShowDuration(linhaDoTempoDoUsuario, 10000);
            ChartTooltip.SetHorizontalOffset(linhaDoTempoDoUsuario, -100);
            ChartTooltip.SetVerticalOffset(linhaDoTempoDoUsuario, -50);

            //Parametrizando a linha filha do eixo y
            (((CartesianSeries)linhaDoTempoDoUsuario).YAxis as NumericalAxis).StripLines.Add(new ChartStripLine()
            {
                Background = _coresGrafico.CustomBrushes[index],
                Width = 1,
                IsPixelWidth = true,
                Start = contador,
                Tag = usuario.UsuarioID
            });
            
            //Alterando os limites do eixo X para o periodo dos registros
            if (registros.Count > 0)
            {
                (((CartesianSeries)linhaDoTempoDoUsuario).XAxis as DateTimeAxis).Maximum = registros.Max(x => x.Data);
                (((CartesianSeries)linhaDoTempoDoUsuario).XAxis as DateTimeAxis).Minimum = registros.Min(x => x.Data);
            }


            // Binding paths are set before ItemsSource so the series reads Data as X and the
            // Referencia value assigned in CriarGraficoDoUsuario as Y.
            linhaDoTempoDoUsuario.XBindingPath = "Data";
            linhaDoTempoDoUsuario.YBindingPath = "Referencia";
            // As with the column series, a null filter keeps all of the user's records and a tool
            // narrows them to that tool.
            if (!filtro.HasValue)
            {
                linhaDoTempoDoUsuario.ItemsSource = registros.Where(x => x.UsuarioID == usuario.UsuarioID);
            }
            else
            {
                linhaDoTempoDoUsuario.ItemsSource = registros.Where(x => x.UsuarioID == usuario.UsuarioID && x.Ferramenta == filtro);
            }

            return linhaDoTempoDoUsuario;
        }

        /// <summary>
        /// Shows or hides one user's series by its Tag; a line series also has its strip line
        /// toggled, and when none exists the column series with that id is toggled instead.
        /// </summary>
        private void AlterarVisibilidadeSerieDoUsuario(int usuarioID, bool selecionado)
        {

            // Convert.ToInt32 is needed because Tag is typed as object even though it holds the
            // user id.
            var serieDoUsuario = chtGrafico.Series.OfType<FastLineSeries>().FirstOrDefault(x => Convert.ToInt32(x.Tag) == usuarioID);

            if (serieDoUsuario == null)
            {
                // No line series means the chart is in a column grouping, so the column series
                // with this id is used.
                chtGrafico.Series.OfType<ColumnSeries>().FirstOrDefault(x => Convert.ToInt32(x.Tag) == usuarioID).Visibility = selecionado ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // The strip line shares the user's Tag, so the coloured row line hides together
                // with its points.
                serieDoUsuario.Visibility = selecionado ? Visibility.Visible : Visibility.Collapsed;
                (((CartesianSeries)serieDoUsuario).YAxis as NumericalAxis).StripLines.FirstOrDefault(x => Convert.ToInt32(x.Tag) == usuarioID).Visibility = selecionado ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reapplies chart selection filters to the stored full record set as a refresh, keeping
        /// the existing series; it does nothing before the first load.
        /// </summary>
        internal void AplicarFiltrosDeSelecaoDosGraficos(Dictionary<string, IEnumerable<string>> filtrosGraficos)
        {
            if (_listaLog is null)
            {
                return;
            }
            // Obtendo lista de usuarios ordenada por nome
            var usuarios = new ObservableCollection<Usuario>(_licencaHelper.GetUsuarios().OrderBy(x => x.NomeCompleto));

            // ToList gives CarregarControle a new list, and _registros is then rebuilt from it
            // while the filters narrow only the local copy.
            CarregarControle(usuarios, _filtro, _ambienteLog, _listaLog.ToList(), true, filtrosGraficos);
        }

        /// <summary>
        /// Returns the grouping to the first enum value; WPF raises SelectionChanged only when the
        /// index actually changes, and that handler performs the full rebuild.
        /// </summary>
        internal void RestaurarTimeline()
        {
            cbAgrupamentoData.SelectedIndex = 0;
        }
        #region eventos
        /// <summary>
        /// Uses IsChecked rather than the event type, so the same handler can both show and hide a
        /// user's series.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The CheckBox's DataContext is the ItemUsuario from the legend list; a missing
                // one throws here and is shown in the message box.
                var usuarioID = ((sender as CheckBox).DataContext as ItemUsuario).UsuarioID;
                var selecionado = (sender as CheckBox).IsChecked.Value;
                AlterarVisibilidadeSerieDoUsuario(usuarioID, selecionado);
            }
            catch (Exception ex)
            {
                // Each event handler reports failures to the user instead of letting them reach
                // the dispatcher.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            
        }
        /// <summary>
        /// A tool change refreshes the existing series in place; because no chart filters are
        /// passed, any earlier chart selection filter is dropped.
        /// </summary>
        private void cbFiltroFerramenta_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is null)
                {
                    return;
                }

                // Covers the selection change raised from the constructor before any records are
                // loaded.
                if (_listaLog is null)
                {
                    return;
                }

                // Obtendo lista de usuarios ordenada por nome
                var licencaHelper = new RegistroServidorLicencaHelper();
                var usuarios = new ObservableCollection<Usuario>(licencaHelper.GetUsuarios().OrderBy(x => x.NomeCompleto));

                // The user list is fetched again and sorted by name, so its order matches the one
                // used when the series were built.
                CarregarControle(usuarios, _filtro, _ambienteLog, _listaLog.ToList(), true);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            
        }

        /// <summary>
        /// A grouping change needs different series types and axes, so it passes atualizar false
        /// and everything is rebuilt.
        /// </summary>
        private void cbAgrupamentoData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is null)
                {
                    return;
                }

                if (_listaLog is null)
                {
                    return;
                }

                // Obtendo lista de usuarios ordenada por nome
                var licencaHelper = new RegistroServidorLicencaHelper();
                var usuarios = new ObservableCollection<Usuario>(licencaHelper.GetUsuarios().OrderBy(x => x.NomeCompleto));

                // Full rebuild: legend, series, strip lines and zoom settings are all recreated
                // for the new grouping.
                CarregarControle(usuarios, _filtro, _ambienteLog, _listaLog.ToList(), false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            
        }


        /// <summary>
        /// Evento para aplicar o zoom de acordo com o campo visualmente selecionado pelo usuario
        /// </summary>
        private void chtGrafico_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Zoom logic lives in GraficoHelper; this handler only forwards the chart as
                // sender.
                GraficoHelper.AplicarZoomPorSelecaoNoGrafico(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        private void chtGrafico_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The same zoom call runs on key presses, which reach the chart only while it has
                // keyboard focus.
                GraficoHelper.AplicarZoomPorSelecaoNoGrafico(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        private void chtGrafico_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var grafico = sender as SfChart;
                if (grafico is null)
                {
                    return;
                }
                // Focusing on mouse entry lets the chart receive PreviewKeyDown, which the
                // key-based zoom above depends on.
                grafico.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }
        #endregion
    }
}
