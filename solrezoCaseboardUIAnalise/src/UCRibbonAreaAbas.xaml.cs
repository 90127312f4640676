/*
 * Builds a ribbon from a list of Aba entries. On the first Loaded it adds a header to wpAbas for
 * each entry that shows one, and a horizontally scrolling row of button groups to column 1 of
 * gridRibbon for every entry; only the first row starts visible. Each entry's ItemMenu is walked
 * in order, and consecutive items are packed into labelled groups by their runtime type name and
 * NomeGrupoButton, with mini buttons stacked in columns of at most three. Left and right arrow
 * buttons appear only when a row's content is wider than its viewport. Pressing an arrow starts a
 * shared timer that nudges every visible row until neither arrow is pressed. A wheel handler moves
 * the ScrollViewer that raised the event by a fixed clamped step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCRibbonAreaAbas.xam
    /// </summary>
    public partial class UCRibbonAreaAbas
    {
        /// <summary>
        /// Direction flag read by timer_Tick: true moves rows left, false moves them right. The
        /// arrow handlers set it just before starting the timer, so a tick always sees the
        /// direction of the arrow last pressed.
        /// </summary>
        private bool ScrollLeft;
        /// <summary>
        /// One timer is shared by both arrows. It is started on each press and stops itself on the
        /// first tick where neither arrow reports IsPressed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// Guard for UserControl_Loaded: once true, CriarAbasERibbons is not called again for this
        /// instance.
        /// </summary>
        private bool abasCriadas;

        /// <summary>
        /// Base colour passed to every header. For entries with a non-empty CorTitulo it is also
        /// the input to ImagemHelper.EscurecerCor for that header's background.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Tab definitions, read in list order. With the parameterless constructor this must be
        /// assigned before Loaded fires, because CriarAbasERibbons reads Count and indexes the list
        /// directly.
        /// </summary>
        public List<Aba> Abas;

        public List<Button> buttonList = new List<Button>();

        public UCRibbonAreaAbas()
        {
            InitializeComponent();

            // The starting direction only matters until the first arrow press, which overwrites
            // it.
            ScrollLeft = true;
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(0.01);
            // Each tick moves a row by a fixed 0.5 units, so the scrolling speed depends on how
            // often the dispatcher runs the tick rather than on a set distance per press.
            timer.Tick += timer_Tick;
        }

        /// <summary>
        /// Same setup as the parameterless constructor, except that Abas is supplied here so the
        /// Loaded handler can build the tabs without a further assignment.
        /// </summary>
        public UCRibbonAreaAbas(List<Aba> abas)
        {
            InitializeComponent();
            ScrollLeft = true;
            Abas = abas;

            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(0.01);
            timer.Tick += timer_Tick;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The repeat ends by polling IsPressed rather than through a mouse-up handler, so
            // releasing the arrow stops scrolling on the next tick.
            if (!btnEsquerda.IsPressed && !btnDireita.IsPressed)
            {
                timer.Stop();
                return;
            }

            // Only the visible row moves; collapsed rows belonging to other tabs keep their own
            // offsets.
            foreach (var scrollViewer in gridRibbon.Children.OfType<ScrollViewer>())
            {
                if (scrollViewer.Visibility == Visibility.Visible)
                {
                    if (ScrollLeft)
                    {
                        // Example: an offset of 10 becomes 9.5 after one tick and 9 after two, so
                        // the row creeps half a unit per tick while the arrow is held.
                        scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 0.5);
                    }
                    else
                    {
                        scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 0.5);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one header in wpAbas and one ScrollViewer of button groups per entry in Abas, in
        /// list order. Called from Loaded, so Abas and CorJanela must be set before the control is
        /// shown, and Abas must not be null. A second Loaded (control re-parented) keeps the
        /// headers and panels already built.
        /// </summary>
        public void CriarAbasERibbons()
        {
            // True until the first ScrollViewer is added, whatever that entry's MostrarAba is. As
            // a result, the first entry's button row is the one left visible even when its header
            // is not created.
            var firstAba = true;
            for (var k = 0; k < Abas.Count; k++)
            {
                // An entry with MostrarAba false gets no header. Instead it collapses gridAbas and
                // sets the background image height to 50.
                if (Abas[k].MostrarAba)
                {
                    var uCRibbonTopoAba = new UCRibbonTopoAba
                    {
                        TextoAba = Abas[k].NomeAba,
                        CorJanela = CorJanela,
                        CorTexto = Abas[k].CorTitulo,
                    };

                    // A non-empty CorTitulo gives the header a background derived from CorJanela
                    // and starts it collapsed, so it stays hidden until other code changes its
                    // Visibility.
                    if (!string.IsNullOrEmpty(Abas[k].CorTitulo))
                    {
                        uCRibbonTopoAba.Background = ImagemHelper.EscurecerCor(CorJanela);
                        uCRibbonTopoAba.Visibility = Visibility.Collapsed;
                    }

                    wpAbas.Children.Add(uCRibbonTopoAba);

                    // Selection follows index 0, not firstAba. If the first entry has MostrarAba
                    // false, none of the headers added starts selected.
                    if (k == 0)
                    {
                        uCRibbonTopoAba.SelecionarTopoAba(uCRibbonTopoAba);
                    }
                    else
                    {
                        uCRibbonTopoAba.TirarSelecaoAba(uCRibbonTopoAba);
                    }
                }
                else
                {
                    gridAbas.Visibility = Visibility.Collapsed;
                    ImgBackground.Height = 50d;
                }

                // One ScrollViewer per entry is added to gridRibbon whether or not a header was
                // created. Its scrollbars are hidden, so the arrow buttons are the only visible
                // way to scroll it.
                var scrollViewerRibbonGrupoBotoes = new ScrollViewer
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    CanContentScroll = false
                };

                // Any row that resizes re-evaluates whether the shared arrows are needed.
                scrollViewerRibbonGrupoBotoes.SizeChanged += ScrollViewerOnSizeChanged;

                var stackPanelRibbonAba = new StackPanel
                {
                    Tag = Abas[k].NomeAba,
                    Orientation = Orientation.Horizontal
                };

                scrollViewerRibbonGrupoBotoes.Content = stackPanelRibbonAba;

                // Builder state carried from one item to the next within an entry: the current
                // group, its outer horizontal panel, the inner panel receiving items, the current
                // group name, the kind of the last item (tipoButton) and the number of mini
                // buttons in the current column (cCount). These are declared fresh for each entry,
                // so a group never spans two tabs.
                UCRibbonGridGrupoBotoes uCRibbonGridGrupoBotoes = null;
                StackPanel stackPanel = null;
                StackPanel stackPanelBotoesInterno = null;

                string nomeGrupoBotao = null;
                string tipoButton = null;

                var cCount = 0;
                for (var j = 0; j < Abas[k].ItemMenu.Count; j++)
                {
                    // Dispatch is on the exact runtime type name. An item whose type name is not
                    // listed below, including a subclass with a different name, matches no case
                    // and is never added to the ribbon.
                    var c = Abas[k].ItemMenu[j].GetType().Name;
                    switch (c)
                    {
                        case "UCRibbonButton":
                            // A NomeGrupoButton that differs from the previous item's opens a new
                            // labelled group with a horizontal inner panel. The same name after a
                            // different kind of item, such as a column of mini buttons, opens a
                            // new inner panel inside the current group, so large buttons sit
                            // beside the mini-button columns.
                            if (nomeGrupoBotao != ((UCRibbonButton)Abas[k].ItemMenu[j]).NomeGrupoButton)
                            {
                                nomeGrupoBotao = ((UCRibbonButton)Abas[k].ItemMenu[j]).NomeGrupoButton;

                                uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                                stackPanel = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };

                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };

                                uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = nomeGrupoBotao;

                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                                stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                            }
                            else if (c != tipoButton)
                            {
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                cCount = 0;
                            }
                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            break;
                        // Mini buttons go into vertical inner panels, so inside a group they form
                        // columns beside one another.
                        case "UCRibbonButtonMini":
                            if (nomeGrupoBotao != ((UCRibbonButtonMini)Abas[k].ItemMenu[j]).NomeGrupoButton)
                            {
                                nomeGrupoBotao = ((UCRibbonButtonMini)Abas[k].ItemMenu[j]).NomeGrupoButton;

                                uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                                stackPanel = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Vertical
                                };
                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                                stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                                uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = nomeGrupoBotao;
                            }
                            else
                            {
                                // A new column starts when the previous item was not a mini button
                                // or the current column already holds three. Example with four
                                // minis in group "X": the first opens the group and sets cCount to
                                // 1; the second and third join the same column, bringing cCount to
                                // 2 and then 3; the fourth sees 3 > 2, opens a new column, resets
                                // cCount to 0 and then increments it to 1.
                                if (c != tipoButton || cCount > 2)
                                {
                                    stackPanelBotoesInterno = new StackPanel
                                    {
                                        Orientation = Orientation.Vertical
                                    };
                                    stackPanel.Children.Add(stackPanelBotoesInterno);
                                    cCount = 0;
                                }
                            }
                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            cCount++;
                            break;
                        // The separator goes directly into the tab's row between groups. Clearing
                        // nomeGrupoBotao forces the next button to open a new group even if it
                        // repeats the previous group name.
                        case "UCRibbonSeparador":
                            stackPanelRibbonAba.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            nomeGrupoBotao = null;
                            cCount = 0;
                            break;
                        // Each of these editor controls always gets a group of its own, labelled
                        // through Lang.Label with a fixed key. It then resets the builder state,
                        // so the button that follows opens a fresh group.
                        case "UCFormatarFonte":
                        case "UCFormatarDestaqueEntidade":
                        case "UCTipoEntidade":
                        case "UCTamanhoIconeEntidade":
                        case "UCFormatarFormaGeometrica":
                        case "UCFormatarLinhaDeTema":
                        case "UCFormatarCaixaDeEvento":
                        case "UCFormatarLigacaoEstiloDirecao":
                        case "UCFormatarLigacaoDistancias":
                        case "UCFormatarLigacao":
                        case "UCFormatarMarcador":
                        case "UCSelecaoComParametrosDeEntidade":
                            uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                            stackPanel = new StackPanel();
                            stackPanelBotoesInterno = new StackPanel();
                            switch (c)
                            {
                                case "UCFormatarFonte":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Fonte");
                                    break;
                                case "UCFormatarDestaqueEntidade":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Destaque");
                                    break;
                                case "UCTipoEntidade":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Tipo_de_Entidade");
                                    break;
                                case "UCTamanhoIconeEntidade":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Icone");
                                    break;
                                case "UCFormatarFormaGeometrica":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Formatar_Forma");
                                    // For this editor and the two below it, the group's
                                    // gridGrupoBotoes is collapsed; the other editors leave it as
                                    // created.
                                    uCRibbonGridGrupoBotoes.gridGrupoBotoes.Visibility = Visibility.Collapsed;
                                    break;
                                case "UCFormatarLinhaDeTema":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Formatar_Linha_de_Tema");
                                    uCRibbonGridGrupoBotoes.gridGrupoBotoes.Visibility = Visibility.Collapsed;
                                    break;
                                case "UCFormatarCaixaDeEvento":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Formatar_Caixa_de_Evento");
                                    uCRibbonGridGrupoBotoes.gridGrupoBotoes.Visibility = Visibility.Collapsed;
                                    break;
                                case "UCFormatarLigacaoEstiloDirecao":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Estilo_Direcao");
                                    break;
                                case "UCFormatarLigacao":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Formatar_Ligacao");
                                    break;
                                case "UCFormatarLigacaoDistancias":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Distancias");
                                    break;
                                case "UCSelecaoComParametrosDeEntidade":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Selecionar_com_Parametros_de_Entidades");
                                    break;
                                case "UCFormatarMarcador":
                                    uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = Lang.Label("Marcador");
                                    break;
                            }

                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            stackPanel.Children.Add(stackPanelBotoesInterno);
                            uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                            stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                            tipoButton = c;
                            nomeGrupoBotao = null;
                            cCount = 0;
                            break;
                        // The drop-down is treated as "UCRibbonButton" before the checks. It
                        // therefore shares inner panels with plain buttons of the same group, and
                        // a plain button that follows it does not open a new panel.
                        case "UCRibbonButtonDropDown":
                            c = "UCRibbonButton";
                            if (nomeGrupoBotao != ((UCRibbonButtonDropDown)Abas[k].ItemMenu[j]).NomeGrupoButton)
                            {
                                nomeGrupoBotao = ((UCRibbonButtonDropDown)Abas[k].ItemMenu[j]).NomeGrupoButton;

                                uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                                stackPanel = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = nomeGrupoBotao;

                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                                stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                            }
                            else if (c != tipoButton)
                            {
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                cCount = 0;
                            }
                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            break;
                        // Handled exactly like UCRibbonButtonDropDown, including being treated as
                        // UCRibbonButton.
                        case "UCRibbonButtonDropDownRegressao":
                            c = "UCRibbonButton";
                            if (nomeGrupoBotao != ((UCRibbonButtonDropDownRegressao)Abas[k].ItemMenu[j]).NomeGrupoButton)
                            {
                                nomeGrupoBotao = ((UCRibbonButtonDropDownRegressao)Abas[k].ItemMenu[j]).NomeGrupoButton;

                                uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                                stackPanel = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = nomeGrupoBotao;

                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                                stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                            }
                            else if (c != tipoButton)
                            {
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                cCount = 0;
                            }
                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            break;
                        // Handled exactly like UCRibbonButtonDropDown, including being treated as
                        // UCRibbonButton.
                        case "UCRibbonButtonDropDownOrdenacao":
                            c = "UCRibbonButton";
                            if (nomeGrupoBotao != ((UCRibbonButtonDropDownOrdenacao)Abas[k].ItemMenu[j]).NomeGrupoButton)
                            {
                                nomeGrupoBotao = ((UCRibbonButtonDropDownOrdenacao)Abas[k].ItemMenu[j]).NomeGrupoButton;

                                uCRibbonGridGrupoBotoes = new UCRibbonGridGrupoBotoes();
                                stackPanel = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                uCRibbonGridGrupoBotoes.lbNomeGrupo.Content = nomeGrupoBotao;

                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                uCRibbonGridGrupoBotoes.spBotoes.Children.Add(stackPanel);
                                stackPanelRibbonAba.Children.Add(uCRibbonGridGrupoBotoes);
                            }
                            else if (c != tipoButton)
                            {
                                stackPanelBotoesInterno = new StackPanel
                                {
                                    Orientation = Orientation.Horizontal
                                };
                                stackPanel.Children.Add(stackPanelBotoesInterno);
                                cCount = 0;
                            }
                            stackPanelBotoesInterno.Children.Add(Abas[k].ItemMenu[j]);
                            tipoButton = c;
                            break;
                    }
                }

                scrollViewerRibbonGrupoBotoes.Content = stackPanelRibbonAba;
                // Every row is placed in column 1 of gridRibbon, so rows overlap there and
                // Visibility decides which one shows.
                Grid.SetColumn(scrollViewerRibbonGrupoBotoes, 1);
                gridRibbon.Children.Add(scrollViewerRibbonGrupoBotoes);

                // Only the first row built stays visible; later rows start collapsed until other
                // code switches their visibility.
                if (firstAba)
                {
                    firstAba = false;
                }
                else
                {
                    scrollViewerRibbonGrupoBotoes.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void ScrollViewerOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // A ScrollableWidth above 0 means the content is wider than the viewport. Both arrows
            // are shared by all rows, so their visibility follows whichever row raised this event
            // last.
            if ((sender as ScrollViewer).ScrollableWidth > 0)
            {
                btnDireita.Visibility = Visibility.Visible;
                btnEsquerda.Visibility = Visibility.Visible;
            }
            else
            {
                btnDireita.Visibility = Visibility.Collapsed;
                btnEsquerda.Visibility = Visibility.Collapsed;
            }
        }

        public ImageSource ImagemIcone
        {
            // Reads and writes ImgIcone.Source directly; no copy is kept in this class.
            get => ImgIcone.Source;
            set => ImgIcone.Source = value;
        }

        public ImageSource ImagemBackground
        {
            // Reads and writes ImgBackground.Source directly. CriarAbasERibbons may also change
            // that image's height.
            get => ImgBackground.Source;
            set => ImgBackground.Source = value;
        }

        private static double CalculateOffsetToScrollViewer(double distance, ScrollViewer scrollviewer)
        {
            // The target offset is clamped to the range 0 to ScrollableWidth. Example: offset 10
            // with distance -20 gives -10, which is returned as 0; offset 95 with ScrollableWidth
            // 100 and distance 20 gives 115, which is returned as 100.
            var offset = scrollviewer.HorizontalOffset + distance;
            if (offset < 0)
                offset = 0;
            if (offset > scrollviewer.ScrollableWidth)
                offset = scrollviewer.ScrollableWidth;
            return offset;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel up (positive Delta) moves 20 units left and wheel down moves 20 units right,
            // whatever the size of the wheel delta.
            if (sender is ScrollViewer scrollviewer)
                scrollviewer.ScrollToHorizontalOffset(e.Delta > 0
                    ? CalculateOffsetToScrollViewer(-20, scrollviewer)
                    : CalculateOffsetToScrollViewer(20, scrollviewer));
            // The event is marked handled even when the sender is not a ScrollViewer, so no other
            // element processes this wheel input.
            e.Handled = true;
        }

        /// <summary>
        /// The Preview event is used because Button handles its own MouseLeftButtonDown, which
        /// would stop a bubbling handler from running. The timer then repeats until the button is
        /// no longer pressed.
        /// </summary>
        private void BtnEsquerda_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ScrollLeft = true;
            timer.Start();
        }

        /// <summary>
        /// Same as the left arrow, with the direction reversed.
        /// </summary>
        private void BtnDireita_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ScrollLeft = false;
            timer.Start();
        }

        /// <summary>
        /// Building happens on Loaded rather than in a constructor, so Abas and CorJanela can still
        /// be assigned after construction.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (abasCriadas)
                return;
            abasCriadas = true;
            CriarAbasERibbons();
        }
    }
}
