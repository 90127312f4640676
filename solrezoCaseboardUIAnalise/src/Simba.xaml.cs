/*
 * Shows SIMBA case dashboards in a WPF window: an overview with counts, totals and charts across
 * all cases, and a selection dashboard that sums up people, accounts and transaction volumes for
 * one or more chosen cases. On Loaded it builds the ribbon, adds a root of cases ordered by number
 * below the "Visão Geral" item, and hooks a SelectedItemChanged handler that keeps
 * ItensSelecionados and CasosSelecionados up to date for plain, Left Ctrl and Left Shift clicks.
 * Loads run on a thread-pool task through CarregarDadosDashboards, which branches on the shared
 * field operacao and sends every UI change through the dispatcher. A new CancellationTokenSource
 * is made before loads and its callback ends the progress bar. Ribbon commands open explorer or
 * detail windows, or render whichever dashboard is visible to an image file or the clipboard.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static _solrezo.UTILS.ImagemHelper;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Simba : ChromelessWindow
    {
        #region "Propriedades"

        /// <summary>
        /// Static routed commands that the ribbon buttons created in PreencherAbasERibbons invoke;
        /// they do nothing until CarregarEventosRoteados binds each one to its _Executed handler on
        /// this window.
        /// </summary>
        public static RoutedCommand btnSelecionarCaso = new RoutedCommand();
        public static RoutedCommand btnDetalhesCaso = new RoutedCommand();
        public static RoutedCommand btnExportarParaImagem = new RoutedCommand();
        public static RoutedCommand btnExportarParaClipboard = new RoutedCommand();

        // variáveis locais
        private CancellationTokenSource CancellationToken { get; set; }
        /// <summary>
        /// Set to true by CancelarProcessamento when the token is cancelled, and set back to false
        /// by the load methods when they see a cancellation request and stop early.
        /// </summary>
        private bool cancelado { get; set; }
        /// <summary>
        /// Picks the branch in CarregarDadosDashboards: "loaded" loads the overview and always
        /// fetches the case grid, "geral" loads the overview and fetches the grid only when it is
        /// empty, and any other value (the code sets "CasoSelecionado") loads the selection
        /// dashboard. The worker reads it when it runs, so it must be assigned before Task.Run.
        /// </summary>
        private string operacao { get; set; }

        // variáveis propriedades de tela
        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }
        /// <summary>
        /// Resource key looked up in Application resources on Loaded to get the ribbon icon; Topo
        /// below is the key for the ribbon background image.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        /// <summary>
        /// Taken from the "CorSimba" application resource in the constructor and applied to the
        /// window, the status bar and the ribbon area.
        /// </summary>
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Computed again on each read by passing CorJanela to ImagemHelper.EscurecerCor; nothing
        /// is cached, so a change to CorJanela shows up on the next read.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(this.CorJanela);
            }
        }

        private DataTable ExtratoDoCaso;

        // variáveis locais para armazenar informações relevantes
        private List<CasoSimba> CasosSelecionados = new List<CasoSimba>();
        /// <summary>
        /// Tree items the handler treats as selected, kept next to CasosSelecionados, which holds
        /// the CasoSimba objects from those items' Tag. The ribbon commands and the selection
        /// dashboard read CasosSelecionados only.
        /// </summary>
        private List<TreeViewItem> ItensSelecionados = new List<TreeViewItem>();

        // variáveis de carregamento da lista de itens do DataGrid dos Casos do SIMBA
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// Rows for the dtCasosSimba grid. The loads replace the whole collection rather than
        /// editing it, and a Count of zero is read as "grid not loaded yet" by the tree handler and
        /// by the "geral" branch.
        /// </summary>
        public ObservableCollection<CasoSimbaDataGrid> ListaCasos { get; set; } = new ObservableCollection<CasoSimbaDataGrid>();

        // abas e botões do ribbon da janela
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Reflection handle on the TreeView's non-public instance property
        /// IsSelectionChangeActive. The handler sets it to true while it sets IsSelected on items
        /// in code, then puts back the value it read first. If the lookup gives null,
        /// PermitirMultiSelecao attaches no handler at all.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);


        #endregion


        /// <summary>
        /// Sets the title, colours and the first tree item, and creates the token source. "Visão
        /// Geral" is always added here, so it comes before the cases root that is added on Loaded.
        /// </summary>
        public Simba()
        {
            InitializeComponent();
            CarregarEventosRoteados();

            // TituloJanela only forwards to Window.Title, so this sets the window caption from the
            // localized label.
            this.TituloJanela = Lang.Label("Simba");
            this.IconeJanela = "Simba";
            this.Topo = "Topo_Simba";

            // The cast uses as, so if the resource is missing or is not a SolidColorBrush,
            // CorJanela and every background set from it are null.
            this.CorJanela = (System.Windows.Application.Current.Resources["CorSimba"] as SolidColorBrush);
            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;
            // The Name "tviVisaoGeral" is the key that the selection handler and the FindChild
            // lookups compare against; if it is renamed, clicking this item no longer loads the
            // overview.
            this.tvCasosSimba.Items.Add(new TreeViewItem { Header = new UCTreeViewItem(Lang.Label("Visao_Geral"), "Simba_Cor"), Name = "tviVisaoGeral" });

            // Created here so that btnCarregarVisaoGeral_Click and
            // CarregarDashboardCasoSimbaSelecionado find a source to cancel or pass on even before
            // any tree click has made a new one.
            InicializarCancellationToken();

        }

        /// <summary>
        /// One CommandBinding per routed command; without these the ribbon buttons built from the
        /// same commands have no handler to run.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnSelecionarCaso, btnSelecionarCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(btnDetalhesCaso, btnDetalhesCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportarParaImagem, btnExportarParaImagem_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportarParaClipboard, btnExportarParaClipboard_Executed));
        }

        /// <summary>
        /// Builds one ribbon tab: two case buttons, a separator and two export buttons, each tied
        /// to one of the static commands. It runs on Loaded before UCRibbonAreaAbas receives abas,
        /// and a second call would add a second tab to the list.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            var aba = new Aba("", false, false, "");
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Cor", Lang.Label("Caso"), Lang.Label("Explorador_SIMBA_ML"), btnSelecionarCaso, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Casos", Lang.Label("Caso"), Lang.Label("Analises_Prontas_ML"), btnDetalhesCaso, false, 0, null);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Exportar_Imagem", Lang.Label("Exportar_Imagem"), Lang.Label("Para_Arquivo_ML"), btnExportarParaImagem, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Copiar", Lang.Label("Exportar_Imagem"), Lang.Label("Para_Clipboard_ML"), btnExportarParaClipboard, false, 0, null);
            abas.Add(aba);
        }

        /// <summary>
        /// Registered on each token source by InicializarCancellationToken. A cancellation callback
        /// runs on the thread that calls Cancel, which in this file is the UI thread, so the
        /// progress bar can be touched directly.
        /// </summary>
        private void CancelarProcessamento()
        {
            cancelado = true;
            ucProgressBar.FinalizarProgresso();
        }

        /// <summary>
        /// Attaches one async SelectedItemChanged handler that sorts the clicked item into four
        /// cases: "tviVisaoGeral" starts an overview load, "tviCasosSimba" does nothing, a child of
        /// a tree item goes through the Ctrl, Shift or plain click selection logic, and any other
        /// top-level item resets the tracked items. It is called once from Loaded, and each further
        /// call would attach another handler.
        /// </summary>
        private void PermitirMultiSelecao(TreeView treeView)
        {
            try
            {
                // Check if the property exists before using it
                if (IsSelectionChangeActiveProperty == null)
                {
                    // With no reflection property the method leaves without attaching the handler,
                    // so tree clicks load no dashboard and track no selection.
                    return;
                }

                var selectedTreeViewItems = new List<TreeViewItem>();

                // The handler reads treeView.SelectedItem instead of the event arguments; the tree
                // is filled with TreeViewItem objects directly, so the selected object is the item
                // itself.
                treeView.SelectedItemChanged += async (sender, e) =>
                {
                    var tvItem = treeView.SelectedItem as TreeViewItem;
                    // SelectedItem becomes null when the selection is cleared, for example after
                    // the selected item is set to IsSelected = false, and nothing is done then.
                    if (tvItem == null)
                    {
                        return;
                    }

                    // Shows the dashboard area in place of the splash grid. Choosing "loaded" when
                    // the grid is still empty makes the load fetch the case list as well as the
                    // overview, while "geral" keeps the list that is already there.
                    if (tvItem.Name == "tviVisaoGeral")
                    {
                        this.grdSplash.Visibility = Visibility.Collapsed;
                        this.grdDashboard.Visibility = Visibility.Visible;
                        this.ucProgressBar.InicializarProgressBar(Lang.Label("Carregando_TP"), 0, true);
                        this.operacao = ListaCasos.Count == 0 ? "loaded" : "geral";
                        this.ucProgressBar.InicializarProgressBar(Lang.Label("Carregando_TP"), 0, true);
                        // A new source is made for this load without cancelling the current one.
                        // The worker checks the CancellationToken property each time, so it always
                        // reads whichever source is current at that moment.
                        InicializarCancellationToken();
                        try
                        {
                            // The token given to Task.Run only stops the task from starting if it
                            // is already cancelled; after that, cancellation is seen only through
                            // the IsCancellationRequested checks inside the load methods.
                            // Exceptions from the worker come back through this await.
                            await System.Threading.Tasks.Task.Run(new Action(CarregarDadosDashboards), CancellationToken.Token);
                        }
                        catch (Exception ex)
                        {
                            CbMessageBox.Show(ex.Message);
                        }
                        // Runs after a successful load and also after an error has been shown, so
                        // the progress bar is always closed for this path.
                        ucProgressBar.FinalizarProgresso();
                    }

                    else if (tvItem.Name == "tviCasosSimba")
                    {

                    }

                    else
                    {
                        // Case items are children of the "tviCasosSimba" root and have a
                        // TreeViewItem as Parent; top-level items have the TreeView itself as
                        // Parent and take the final else.
                        if (tvItem.Parent is TreeViewItem)
                        {
                            // Left Ctrl toggles the clicked case: it is removed if it is already
                            // tracked and added otherwise, and the dashboard is reloaded with the
                            // result. Right Ctrl is not checked, so it acts like a plain click.
                            if (Keyboard.IsKeyDown(Key.LeftCtrl))
                            {
                                // verifica se o item visão geral está na lista de itens selecionados e se for verdade limpa a lista para adicionar o caso selecionado, "desmarcando" qualquer coisa anterior
                                var itemPadraoVisaoGeral = ObjetoVisualHelper.FindChild(tvCasosSimba, "tviVisaoGeral", typeof(TreeViewItem)) as TreeViewItem;
                                var itemPadraoCasosSimba = ObjetoVisualHelper.FindChild(tvCasosSimba, "tviCasosSimba", typeof(TreeViewItem)) as TreeViewItem;
                                // If a default item was the last thing tracked, the list is reset
                                // to just the clicked case so that the default item is no longer
                                // part of the selection.
                                if (ItensSelecionados.Contains(itemPadraoVisaoGeral) || ItensSelecionados.Contains(itemPadraoCasosSimba))
                                {
                                    ItensSelecionados.Clear();
                                    ItensSelecionados.Add(tvItem);
                                }

                                // verifica se é um dos item padrões(Visão Geral e Casos SIMBA) e se o item já está selecionado
                                if (tvItem.Name == "tviVisaoGeral" || tvItem.Name == "tviCasosSimba")
                                {
                                    ItensSelecionados.Clear();
                                    ItensSelecionados.Add(tvItem);
                                    return;
                                }

                                // pausa o evento SelectedItemChanged da treeview
                                var property = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                                IsSelectionChangeActiveProperty.SetValue(treeView, true, null);

                                // verifica se o item clicado já está na lista de itens selecionados
                                CasoSimba casoSimba;
                                var itemSelecionado = tvItem.Tag as CasoSimba;
                                // A second Ctrl click on a tracked item unselects it and takes it
                                // out of both lists.
                                if (ItensSelecionados.Contains(tvItem))
                                {
                                    // desseleciona o item escolhido
                                    tvItem.IsSelected = false;

                                    // remove o item clicado da lista de itens selecionados
                                    ItensSelecionados.Remove(tvItem);

                                    // remove o item clicado da lista de casos selecionados
                                    casoSimba = CasosSelecionados.Find(x => x.NumeroCaso == (tvItem.Tag as CasoSimba).NumeroCaso);
                                    CasosSelecionados.Remove(casoSimba);

                                    // marca os itens selecionados novamente
                                    ItensSelecionados.ForEach(item => { item.IsSelected = true; });

                                    // carrega o dashboard com os casos selecionados
                                    CarregarDashboardCasoSimbaSelecionado();

                                    // restora o event SelectedItemChanged da treeview
                                    IsSelectionChangeActiveProperty.SetValue(treeView, property, null);
                                    return;
                                }

                                // marca os itens selecionados novamente
                                ItensSelecionados.ForEach(item => { item.IsSelected = true; });

                                // adiciona o item clicado nos caso a lista de casos selecionados
                                casoSimba = itemSelecionado;
                                // The case object comes from the Tag set in
                                // CarregarListaDeCasosSimba; the item itself is added to
                                // ItensSelecionados at the end of the branch.
                                CasosSelecionados.Add(casoSimba);

                                // carrega o dashboard com os casos selecionados
                                CarregarDashboardCasoSimbaSelecionado();

                                // restora o event SelectedItemChanged da treeview
                                IsSelectionChangeActiveProperty.SetValue(treeView, property, null);
                            }
                            else if (Keyboard.IsKeyDown(Key.LeftShift))
                            {
                                // verifica se o item visão geral está na lista de itens selecionados e se for verdade limpa a lista para adicionar o caso selecionado, "desmarcando" qualquer coisa anterior
                                var itemPadraoVisaoGeral = ObjetoVisualHelper.FindChild(tvCasosSimba, "tviVisaoGeral", typeof(TreeViewItem)) as TreeViewItem;
                                var itemPadraoCasosSimba = ObjetoVisualHelper.FindChild(tvCasosSimba, "tviCasosSimba", typeof(TreeViewItem)) as TreeViewItem;
                                // Same reset as in the Ctrl branch. Once the clicked item is the
                                // only one tracked, the range found below is empty and only that
                                // item is selected.
                                if (ItensSelecionados.Contains(itemPadraoVisaoGeral) || ItensSelecionados.Contains(itemPadraoCasosSimba))
                                {
                                    ItensSelecionados.Clear();
                                    ItensSelecionados.Add(tvItem);
                                }

                                // pausa o evento SelectedItemChanged da treeview
                                var property = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                                // Saves and raises the flag as in the Ctrl branch; the saved value
                                // is restored at the end of this branch.
                                IsSelectionChangeActiveProperty.SetValue(treeView, true, null);

                                // The range is taken from positions in the cases root's Items: the
                                // anchor is the last item in ItensSelecionados and the other end
                                // is the clicked item. With the anchor at 2 and a click at 6, the
                                // loop adds 3, 4 and 5 and 6 is added after it; clicking upward
                                // from 6 to 2 gives the same 3, 4 and 5.
                                int indexItemSelecionado = itemPadraoCasosSimba.Items.IndexOf(tvItem);
                                if (ItensSelecionados.Count >= 1)
                                {
                                    // If the anchor is not a child of the cases root, IndexOf
                                    // gives -1, and every item above the clicked one falls inside
                                    // the range; a click at 3 then adds 0, 1 and 2.
                                    int indexUltimoItemSelecionado = itemPadraoCasosSimba.Items.IndexOf(ItensSelecionados.Last());
                                    foreach (var casoSelecionado in itemPadraoCasosSimba.Items.OfType<TreeViewItem>())
                                    {
                                        int indexCasoOut = itemPadraoCasosSimba.Items.IndexOf(casoSelecionado);

                                        // The strict comparisons leave out both ends: the anchor
                                        // is already tracked and the clicked item is added after
                                        // the loop.
                                        bool isCasoBetweenIndexSelected = (indexCasoOut > indexUltimoItemSelecionado && indexCasoOut < indexItemSelecionado)
                                                                       || (indexCasoOut < indexUltimoItemSelecionado && indexCasoOut > indexItemSelecionado);

                                        if (isCasoBetweenIndexSelected)
                                        {
                                            if (!ItensSelecionados.Contains(casoSelecionado))
                                                ItensSelecionados.Add(casoSelecionado);
                                            // Cases already in CasosSelecionados from an earlier
                                            // Ctrl selection are not added again.
                                            if (!CasosSelecionados.Contains((CasoSimba)casoSelecionado.Tag))
                                                CasosSelecionados.Add(((CasoSimba)casoSelecionado.Tag));
                                        }
                                    }
                                }

                                // adiciona o item clicado nos itens e casos selecionados
                                if (!ItensSelecionados.Contains(tvItem))
                                    ItensSelecionados.Add(tvItem);
                                // Contains uses the type's own equality check, not the NumeroCaso
                                // match used when a Ctrl click removes a case.
                                if (!CasosSelecionados.Contains((CasoSimba)tvItem.Tag))
                                    CasosSelecionados.Add(((CasoSimba)tvItem.Tag));

                                // carrega o dashboard
                                CarregarDashboardCasoSimbaSelecionado();

                                // marca os itens selecionados novamente
                                ItensSelecionados.ForEach(item => { item.IsSelected = true; });

                                // restora o event SelectedItemChanged da treeview
                                IsSelectionChangeActiveProperty.SetValue(treeView, property, null);
                            }
                            else
                            {
                                // limpa os itens e casos selecionados e depois adiciona o item clicado
                                CasosSelecionados.Clear();
                                // A plain click clears every earlier highlight except the clicked
                                // item, then starts the selection again with this single case. The
                                // flag is not raised on this path.
                                ItensSelecionados.ForEach(item => { item.IsSelected = item == tvItem; });
                                // The Tag is cast with as, so an item whose Tag is not a CasoSimba
                                // adds null to CasosSelecionados.
                                var casoSimba = tvItem.Tag as CasoSimba;
                                CasosSelecionados.Add(casoSimba);
                                // The load is started before ItensSelecionados is cleared; the
                                // worker reads only CasosSelecionados, so the later bookkeeping on
                                // the item list does not change what it loads.
                                CarregarDashboardCasoSimbaSelecionado();
                                ItensSelecionados.Clear();
                            }

                            // Shared by all three click branches: after a Ctrl add, a Shift range
                            // or a plain click, the clicked item becomes the last tracked entry,
                            // which is the anchor the next Shift click uses. The paths that return
                            // early never reach this line.
                            if (!ItensSelecionados.Contains(tvItem))
                            {
                                ItensSelecionados.Add(tvItem);
                            }
                        }
                        else
                        {
                            // pausa o evento SelectedItemChanged da treeview
                            var property = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                            // A top-level item other than the two default ones unselects every
                            // tracked item and becomes the only one tracked. CasosSelecionados is
                            // left as it was.
                            IsSelectionChangeActiveProperty.SetValue(treeView, true, null);

                            ItensSelecionados.ForEach(item => { item.IsSelected = false; });
                            ItensSelecionados.Clear();
                            ItensSelecionados.Add(tvItem);

                            // restora o event SelectedItemChanged da treeview
                            IsSelectionChangeActiveProperty.SetValue(treeView, property, null);

                        }
                    }

                };

            }
            catch (Exception)
            {
                // The catch covers only the attaching of the handler; exceptions thrown later
                // inside the async handler are not caught here.
                throw;
            }
        }

        /// <summary>
        /// Replaces the source held in the property without cancelling or disposing the old one,
        /// and registers CancelarProcessamento so that a Cancel on the new source resets the
        /// progress bar.
        /// </summary>
        private void InicializarCancellationToken()
        {
            CancellationToken = new System.Threading.CancellationTokenSource();
            CancellationToken.Token.Register(CancelarProcessamento);
        }

        /// <summary>
        /// Picks a scale by dividing by powers of one thousand and formats the scaled value as
        /// currency in the current culture, adding a fixed Portuguese suffix. 2,500,000 is not
        /// below 1 after dividing by a million but is below 1 after dividing by a billion, so it
        /// prints as 2.50 with the currency symbol followed by "Mi". Values under a thousand still
        /// go to "Mil" (500 gives 0.50 Mil), negative values always land in the "Mil" branch, and
        /// only trillions use three decimals.
        /// </summary>
        private string FormatarTextoMonetario(double valor)
        {
            string retorno = string.Empty;
            if (valor / 1000000 < 1)
            {
                string temp = (valor / 1000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Mil", temp);
            }
            else if (valor / 1000000000 < 1)
            {
                string temp = (valor / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Mi", temp);
            }
            else if (valor / 1000000000000 < 1)
            {
                string temp = (valor / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Bi", temp);
            }
            else
            {
                string temp = (valor / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Tri", temp);
            }

            return retorno;
        }

        /// <summary>
        /// Prints the raw value with thousands separators and its share of the total with two
        /// decimals; 250 of 1000 gives "250 (25.00%)" with the separators of the current culture.
        /// The division is done in double, so a total of zero gives NaN or infinity text instead of
        /// an exception.
        /// </summary>
        private string CalcularPorcentagem(double valor, double valorTotal)
        {
            double porcentagem = (valor * 100) / valorTotal;
            return string.Format("{0} ({1}%)", valor.ToString("N0"), porcentagem.ToString("F2", CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Uses the same scales and suffixes as FormatarTextoMonetario, but the percentage is
        /// worked out from the unscaled values first. 1,200,000 of 4,800,000 prints as 1.20 with
        /// the currency symbol, then "Mi (25.00%)".
        /// </summary>
        private string FormatarTextoMonetarioComPorcentagem(double valor, double valorTotal)
        {
            double porcentagem = (valor * 100) / valorTotal;
            string retorno = string.Empty;
            if (valor / 1000000 < 1)
            {
                string temp = (valor / 1000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Mil ({1}%)", temp, porcentagem.ToString("F2", CultureInfo.CurrentCulture));
            }
            else if (valor / 1000000000 < 1)
            {
                string temp = (valor / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Mi ({1}%)", temp, porcentagem.ToString("F2", CultureInfo.CurrentCulture));
            }
            else if (valor / 1000000000000 < 1)
            {
                string temp = (valor / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Bi ({1}%)", temp, porcentagem.ToString("F2", CultureInfo.CurrentCulture));
            }
            else
            {
                string temp = (valor / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                retorno = string.Format("{0} Tri ({1}%)", temp, porcentagem.ToString("F2", CultureInfo.CurrentCulture));
            }

            return retorno;
        }

        /// <summary>
        /// Empties exactly the six grids that CarregarDashboardVisaoGeral fills, so a reload does
        /// not stack a second set of tiles on top of the first.
        /// </summary>
        private void LimparDashboardGeral()
        {
            this.grdDados01.Children.Clear();
            this.grdDados02.Children.Clear();
            this.grdDados03.Children.Clear();
            this.grdDados04.Children.Clear();
            this.grdDados07.Children.Clear();
            this.grdDados08.Children.Clear();
        }

        /// <summary>
        /// Runs on the worker thread. It opens one connection, runs the count, summary, per-year
        /// and per-bank queries in that order, and builds all the tiles in one dispatcher call only
        /// after every query has returned. Dispatcher.Invoke is synchronous, so each progress text
        /// is shown before its query starts. If cancellation is seen, the grids are left empty.
        /// </summary>
        private void CarregarDashboardVisaoGeral()
        {
            var db = new DBHelper(App.ConfiguracaoCaseboard.ConexaoSimba);
            try
            {
                // The overview panel is shown and cleared before any query runs, so a failed or
                // cancelled load leaves empty grids rather than stale ones.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    grbDashboardGeral.Visibility = Visibility.Visible;
                    grbDashboardCaso.Visibility = Visibility.Hidden;
                    LimparDashboardGeral();
                });

                db.ConexaoAbrir();

                Application.Current.Dispatcher.Invoke(() => { ucProgressBar.AtualizarProgresso(Lang.Message("Processando_p0", Lang.Label("Numero_de_Casos")) ); });
                int totalCasos = SimbaBO.GetQuantidadeDeCasos(db, App.ConfiguracaoCaseboard.ConexaoSimba);

                Application.Current.Dispatcher.Invoke(() => { ucProgressBar.AtualizarProgresso(Lang.Message("Processando_p0", Lang.Label("Extrato"))); });
                int totalInvestigados = SimbaBO.GetQuantidadeDeInvestigados(db, App.ConfiguracaoCaseboard.ConexaoSimba);
                var simbaResumo = SimbaBO.GetResumoDeExtrato(db, App.ConfiguracaoCaseboard.ConexaoSimba);

                // First cancellation checkpoint, after the three summary queries. The connection
                // is still open at this point, so this path closes it itself.
                if (CancellationToken.IsCancellationRequested)
                {
                    cancelado = false;
                    db.ConexaoFechar();
                    return;
                }

                Application.Current.Dispatcher.Invoke(() => { ucProgressBar.AtualizarProgresso(Lang.Message("Processando_p0", Lang.Label("Quantidade_de_Casos_por_Ano")) ); });
                var casosAno = SimbaBO.GetCasosPorAno(db, App.ConfiguracaoCaseboard.ConexaoSimba);

                Application.Current.Dispatcher.Invoke(() => { ucProgressBar.AtualizarProgresso(Lang.Message("Processando_p0", Lang.Label("Volume_de_Movimentacoes_por_Banco"))); });
                var movimentacoesPorBanco = SimbaBO.GetMovimentacoesPorBanco(db, App.ConfiguracaoCaseboard.ConexaoSimba);

                // Closed once the last query has run, before the UI work, so the connection is not
                // held while controls are built.
                if (db.ConexaoStatus == ConnectionState.Open)
                {
                    db.ConexaoFechar();
                }

                // Second checkpoint; the connection is already closed here, so only the flag is
                // reset before returning.
                if (CancellationToken.IsCancellationRequested)
                {
                    cancelado = false;
                    return;
                }

                // All tiles and charts are created inside one dispatcher call because they are UI
                // elements; UpdateLayout at the end makes the new content measured before anything
                // renders it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.grdDados01.Children.Add(new UCItemDashboard(Lang.Label("Numero_de_Casos"), totalCasos, "Simba_Casos"));
                    this.grdDados02.Children.Add(new UCItemDashboard(Lang.Label("Pessoas_Investigadas"), totalInvestigados, "Simba_Alvos_Cor"));

                    this.grdDados03.Children.Add(new UCItemDashboard(Lang.Label("Total_de_Entradas"), simbaResumo.TotalEntradas, simbaResumo.PorcentagemEntrada, "Simba_Entrada"));
                    this.grdDados04.Children.Add(new UCItemDashboard(Lang.Label("Total_de_Saidas"), simbaResumo.TotalSaidas, simbaResumo.PorcentagemSaida, "Simba_Saida"));
                    this.grdDados07.Children.Add(new UCItemGraficoColunaDashboard(Lang.Label("Quantidade_de_Casos_por_Ano"), casosAno, "Ano", "Casos", Lang.Label("Ano"), Lang.Label("Casos")));
                    this.grdDados08.Children.Add(new UCItemGraficoBarraCategoriaDashboard(Lang.Label("Volume_de_Movimentacoes_por_Banco"), movimentacoesPorBanco, "Banco", "Debito", "Credito", Lang.Label("Debito"), Lang.Label("Credito"), Lang.Label("Bancos"), Lang.Label("Volume_Em_Milhoes"), "C2", true));
                    grbDashboardGeral.UpdateLayout();
                });

            }
            catch (Exception)
            {
                // Closes the connection if it is still open and rethrows, so the awaiting caller
                // shows the message and the connection is not left open.
                if (db.ConexaoStatus == ConnectionState.Open)
                {
                    db.ConexaoFechar();
                }
                throw;
            }
            
        }

        /// <summary>
        /// Runs on the UI thread during Loaded and queries synchronously. It adds the
        /// "tviCasosSimba" root after "Visão Geral" and one child per case ordered by NumeroCaso,
        /// with the header "number - name" and the CasoSimba in Tag, which the selection handler
        /// reads. OfType drops any element that is not a CasoSimba, null included.
        /// </summary>
        private void CarregarListaDeCasosSimba()
        {
            var itemRaiz = new TreeViewItem { Header = new UCTreeViewItem(Lang.Label("Casos_SIMBA"), "Simba_Caso_Azul"), Name = "tviCasosSimba", IsExpanded = true };
            this.tvCasosSimba.Items.Add(itemRaiz);

            var data1 = SimbaBO.GetCasosSimba(App.ConfiguracaoCaseboard.ConexaoSimba);
            List<CasoSimba> casosSimba = data1.OfType<CasoSimba>().OrderBy(x => x.NumeroCaso).ToList() ;
            foreach (var caso in casosSimba)
            {
                itemRaiz.Items.Add(new TreeViewItem { Header = new UCTreeViewItem($"{caso.NumeroCaso} - {caso.NomeCaso}", "Simba_Caso_Amarelo"), Tag = caso });
            }
        }

        /// <summary>
        /// Resets the selection dashboard before a new load: count boxes become empty, transaction
        /// boxes show "NaN" until CalcularResumoDeExtratoDaSelecao writes them, and the three chart
        /// grids are emptied so new charts are not added next to old ones.
        /// </summary>
        private void LimparDashboardCasoSelecionado()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                tbDados01.Text = "";
                tbDados02.Text = "";
                tbDados03.Text = "";
                tbDados04.Text = "";
                tbDados05.Text = "";
                tbDados06.Text = "";
                tbDados07.Text = "";
                tbDados08.Text = "";
                tbQuantidadeBancos.Text = "";
                tbQuantidadeAgencias.Text = "";
                tbQuantidadeContas.Text = "";
                tbQuantidadeContaCorrente.Text = "";
                tbQuantidadeContaPoupanca.Text = "";
                tbQuantidadeContaInvestimento.Text = "";
                tbQuantidadeContaOutros.Text = "";
                tbQuantidadeContaCorrenteComMovimentacao.Text = "";
                tbQuantidadeContaCorrenteSemMovimentacao.Text = "";
                tbQuantidadeContaPoupancaComMovimentacao.Text = "";
                tbQuantidadeContaPoupancaSemMovimentacao.Text = "";
                tbQuantidadeContaInvestimentoComMovimentacao.Text = "";
                tbQuantidadeContaInvestimentoSemMovimentacao.Text = "";
                tbQuantidadeContaOutrosComMovimentacao.Text = "";
                tbQuantidadeContaOutrosSemMovimentacao.Text = "";
                tbVolumeTotalTransacoes.Text = "NaN";
                tbVolumeTransacoesCredito.Text = "NaN";
                tbVolumeTransacoesDebito.Text = "NaN";
                tbVolumeCreditoIdentificado.Text = "NaN";
                tbVolumeDebitoIdentificado.Text = "NaN";
                tbCreditoEntreInvestigados.Text = "NaN";
                tbDebitoEntreInvestigados.Text = "NaN";
                tbQuantidadeTotalTransacoes.Text = "NaN";
                tbQuantidadeTransacoesCredito.Text = "NaN";
                tbQuantidadeTransacoesDebito.Text = "NaN";
                tbQuantidadeCreditoIdentificado.Text = "NaN";
                tbQuantidadeDebitoIdentificado.Text = "NaN";
                tbQuantidadeCreditoEntreInvestigados.Text = "NaN";
                tbQuantidadeDebitoEntreInvestigados.Text = "NaN";
                grdGrafico1.Children.Clear();
                grdGrafico2.Children.Clear();
                grdGrafico3.Children.Clear();
            });

        }

        /// <summary>
        /// Switches the worker to the selection branch and runs it off the UI thread. Callers
        /// cannot await this async void method, so errors are only shown here. It uses the current
        /// token source without making a new one; if that source is already cancelled, the await
        /// throws and the message box shows that exception instead of running the load.
        /// </summary>
        private async void CarregarDashboardCasoSimbaSelecionado()
        {
            try
            {
                this.ucProgressBar.InicializarProgressBar(Lang.Label("Carregando_TP"), 0, true);
                this.operacao = "CasoSelecionado";
                await System.Threading.Tasks.Task.Run(new Action(CarregarDadosDashboards), CancellationToken.Token);
                ucProgressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #region "Métodos da Janela"

        /// <summary>
        /// Builds the ribbon before the tree, then fills the cases root and attaches the selection
        /// handler. Any exception, including a failed case query, is shown and the window is
        /// closed.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                var ucRibbonAreaAbas = new UCRibbonAreaAbas(abas);
                ucRibbonAreaAbas.CorJanela = this.CorJanela;
                // IconeJanela and Topo were set in the constructor; the as casts give null if a
                // key is missing or is not an ImageSource.
                ucRibbonAreaAbas.ImagemIcone = System.Windows.Application.Current.Resources[this.IconeJanela] as ImageSource;
                ucRibbonAreaAbas.ImagemBackground = System.Windows.Application.Current.Resources[this.Topo] as ImageSource;
                this.borderTopo.Child = ucRibbonAreaAbas;

                CarregarListaDeCasosSimba();
                PermitirMultiSelecao(tvCasosSimba);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                this.Close();
            }

        }

        /// <summary>
        /// The splash button always uses "loaded", so the case grid is fetched again. The current
        /// source is cancelled first, which runs CancelarProcessamento, and then replaced before
        /// the new task starts.
        /// </summary>
        private async void btnCarregarVisaoGeral_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.grdSplash.Visibility = Visibility.Collapsed;
                this.grdDashboard.Visibility = Visibility.Visible;
                this.operacao = "loaded";

                CancellationToken.Cancel();
                InicializarCancellationToken();
                await Task.Run(new Action(CarregarDadosDashboards), CancellationToken.Token);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region "Ribbon Buttons"

        /// <summary>
        /// Opens one SimbaExplorador per selected case. A model default item with Provedor "Simba"
        /// and a non-empty selection are required first. Each window is owned by this one, and
        /// every attempt writes an audit entry marked success or error; a failure on one case does
        /// not stop the others. An exception from the audit call itself ends up in the outer catch.
        /// </summary>
        private void btnSelecionarCaso_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // One log accessor is created per command and used for every case in the loop.
            var dbLog = new LogDAL(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
            try
            {
                if (App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Simba") == null)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_tem_uma_configuracao_para_os_itens_padrao_da_ferramenta_SIMBA_Configure_os_itens_padrao_do_Modelo_para_continuar"));
                    return;
                }

                // copia da lista de casos selecionados - usada para controlar a abertura dos janelas do explorados do SIMBA
                var listaCopiaCasosSelecionados = new List<CasoSimba>();

                // verifica se existem itens selecionados na tela
                if (CasosSelecionados.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_Caso_Simba_para_analise_no_explorador_SIMBA"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // The loop walks this snapshot; changing a List<T> while a foreach runs over it
                // throws, so a change to CasosSelecionados while the windows open cannot break the
                // loop.
                listaCopiaCasosSelecionados.AddRange(CasosSelecionados);

                // percorre a lista de casos selecionados para abrir as janelas do explorador ...
                foreach (var item in listaCopiaCasosSelecionados)
                {
                    // Envolvidos as abertura de janela num try, para caso de a janela não abrir, seja possível registrar o LOG
                    try
                    {
                        // cria uma nova janela de exploração - SimbaExplorador
                        Window explSimba = new SimbaExplorador(item);
                        explSimba.Owner = this;
                        explSimba.Show();

                        //Grava a ação de abertura do caso no log de auditoria
                        dbLog.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, item.IdCaso, Lang.Label("Caso_SIMBA"), Lang.Label("Abrir"), Lang.Message("Abrir_caso_no_Explorador_SIMBA"), Convert.ToInt32(Ferramenta.Simba), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    }
                    catch (Exception exp)
                    {
                        //Grava a falha de abertura do caso no log de auditoria
                        dbLog.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, item.IdCaso, Lang.Label("Caso_SIMBA"), Lang.Label("Abrir"), Lang.Message("Abrir_caso_no_Explorador_SIMBA"), Convert.ToInt32(Ferramenta.Simba), Lang.Label("Erro"), App.IPMaquina, exp.Message, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    }
                }
            }
            catch (Exception exp)
            {
                CbMessageBox.Show(exp.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Runs the same model and selection checks as the explorer command, then opens a single
        /// window for the whole selection. The window receives CasosSelecionados itself rather than
        /// a snapshot, has no Owner set, and no audit entry is written.
        /// </summary>
        private void btnDetalhesCaso_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Simba") == null)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_tem_uma_configuracao_para_os_itens_padrao_da_ferramenta_SIMBA_Configure_os_itens_padrao_do_Modelo_para_continuar"));
                    return;
                }

                if (CasosSelecionados.Count.Equals(0))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_Caso_Simba_para_visualizar_as_analises_prontas"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }


                Window dadosSimba = new SimbaDadosCaso(CasosSelecionados);
                dadosSimba.Show();
            }
            catch (Exception exp)
            {
                CbMessageBox.Show(exp.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Needs a tree selection, then renders whichever dashboard is visible: grdDashboard at its
        /// actual size when the overview panel is visible, otherwise the case grid. The image is
        /// written as PNG or JPEG depending on the chosen extension.
        /// </summary>
        private void btnExportarParaImagem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvCasosSimba.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_Caso_SIMBA_ou_o_item_Visao_Geral_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (grbDashboardGeral.IsVisible)
                {
                    // Calcula o tamanho da área desenhada
                    Visual visual = grdDashboard;
                    Rect renderBounds;
                    renderBounds = VisualTreeHelper.GetContentBounds(visual);

                    // Bitmap size comes from the grid's ActualWidth and ActualHeight;
                    // Convert.ToInt32 rounds to the nearest whole number, with halves going to the
                    // even one.
                    var rtb = new RenderTargetBitmap(Convert.ToInt32(grdDashboard.ActualWidth), Convert.ToInt32(grdDashboard.ActualHeight), 0, 0, PixelFormats.Pbgra32);

                    rtb.Render(grdDashboard);

                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
                    {
                        Title = Lang.Label("Exportar"),
                        Filter = Lang.Label("Imagem_PNG") + " (*.png)|*.png|" + Lang.Label("Imagem_JPEG") + " (*.jpg)|*.jpg",
                    };

                    // ShowDialog returns a nullable bool; comparing with true leaves out both a
                    // cancelled dialog and a null result.
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        
                        FileInfo f = new FileInfo(saveFileDialog.FileName);

                        if (File.Exists(saveFileDialog.FileName))
                            File.Delete(saveFileDialog.FileName);

                        // Only an exact lowercase ".png" extension picks the PNG encoder; any
                        // other extension, ".PNG" included, is written as JPEG.
                        if (f.Extension == ".png")
                        {
                            var pngImage = new PngBitmapEncoder();
                            pngImage.Frames.Add(BitmapFrame.Create(rtb));

                            using (Stream fileStream = File.Create(f.FullName))
                            {
                                pngImage.Save(fileStream);
                            }
                        }
                        else
                        {
                            var jpegImage = new JpegBitmapEncoder();
                            jpegImage.Frames.Add(BitmapFrame.Create(rtb));

                            using (Stream fileStream = File.Create(f.FullName))
                            {
                                jpegImage.Save(fileStream);
                            }
                        }
                        CbMessageBox.Show(Lang.Message("Imagem_exportada_com_sucesso"));
                    }
                }
                else
                {
                    // Calcula o tamanho da área dentro do scroll
                    scvScrollViewer.ScrollToTop();
                    // Scrolls to the top and forces a layout pass so that the case grid's sizes
                    // and positions are up to date before it is rendered.
                    grdDashBoardCaso.UpdateLayout();

                    Rect contents = VisualTreeHelper.GetDescendantBounds(grdDashBoardCaso);
                    // The bitmap is made 200 pixels wider than the case grid's ActualWidth; the
                    // height is the grid's ActualHeight.
                    var rtb = new RenderTargetBitmap(Convert.ToInt32(grdDashBoardCaso.ActualWidth) + 200, Convert.ToInt32(grdDashBoardCaso.ActualHeight), 0, 0, PixelFormats.Pbgra32);
                    rtb.Render(grdDashBoardCaso);

                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
                    {
                        Title = Lang.Label("Exportar"),
                        Filter = Lang.Label("Imagem_PNG") +" (*.png)|*.png|" + Lang.Label("Imagem_JPEG") + " (*.jpeg)|*.jpeg",
                        AddExtension = true
                    };

                    // This dialog offers ".jpeg" with AddExtension on, while the overview branch
                    // offers ".jpg"; either way anything other than ".png" goes to the JPEG
                    // encoder.
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        FileInfo f = new FileInfo(saveFileDialog.FileName);

                        if (File.Exists(saveFileDialog.FileName))
                            File.Delete(saveFileDialog.FileName);

                        if (f.Extension == ".png")
                        {
                            var pngImage = new PngBitmapEncoder();
                            pngImage.Frames.Add(BitmapFrame.Create(rtb));

                            using (Stream fileStream = File.Create(f.FullName))
                            {
                                pngImage.Save(fileStream);
                            }
                        }
                        else
                        {
                            var jpegImage = new JpegBitmapEncoder();
                            jpegImage.Frames.Add(BitmapFrame.Create(rtb));

                            using (Stream fileStream = File.Create(f.FullName))
                            {
                                jpegImage.Save(fileStream);
                            }
                        }
                        CbMessageBox.Show(Lang.Message("Imagem_exportada_com_sucesso"));
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Same choice of dashboard as the image export, but the bitmap goes to the clipboard. The
        /// case branch sizes it from RenderSize, without the 200 extra pixels that the file export
        /// adds.
        /// </summary>
        private void btnExportarParaClipboard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvCasosSimba.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_Caso_SIMBA_ou_o_item_Visao_Geral_para_continuar"), Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // verifica se dashboard visão geral ou de caso está sendo exibido na tela
                if (grbDashboardGeral.IsVisible)
                {
                    // cria uma renderização do dashboard geral da tela e a envia para o clipboard
                    Visual visual = grdDashboard;
                    Rect renderBounds;
                    renderBounds = VisualTreeHelper.GetDescendantBounds(visual);

                    // Cria um bitmap com a renderização do Dashboard geral
                    var rtb = new RenderTargetBitmap(Convert.ToInt32(grdDashboard.ActualWidth), Convert.ToInt32(grdDashboard.ActualHeight), 0, 0, PixelFormats.Pbgra32);
                    rtb.Render(grdDashboard);

                    // envia pro Clipboard
                    Clipboard.SetImage(rtb);
                }
                else
                {
                    // Calcula o tamanho da área dentro do scroll
                    scvScrollViewer.ScrollToTop();
                    grdDashBoardCaso.UpdateLayout();

                    // RenderSize is read right after UpdateLayout, so it reflects the layout pass
                    // above.
                    var rtb = new RenderTargetBitmap(Convert.ToInt32(grdDashBoardCaso.RenderSize.Width), Convert.ToInt32(grdDashBoardCaso.RenderSize.Height), 0, 0, PixelFormats.Pbgra32);
                    rtb.Render(grdDashBoardCaso);

                    // envia pro Clipboard
                    Clipboard.SetImage(rtb);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region "Senhas Extratos"

        private void ScrollViewer_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Only when Left Ctrl is held as the pointer enters and the source is a Grid: it focuses
        /// the first bar chart in that grid, turns on mouse-wheel zooming for it, and scrolls the
        /// viewer to the left edge while keeping the current vertical offset.
        /// </summary>
        private void grdGrafico1_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (e.Source is Grid)
                    {
                        var itemGrafico = ((Grid)e.Source).Children.OfType<UCItemGraficoBarraCategoriaDashboard>().FirstOrDefault();
                        itemGrafico.chtGrafico.Focus();
                        itemGrafico.crtBehavior.EnableMouseWheelZooming = true;

                        scvScrollViewer.InvalidateScrollInfo();
                        scvScrollViewer.ScrollToLeftEnd();
                        scvScrollViewer.ScrollToVerticalOffset(scvScrollViewer.ContentVerticalOffset);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void grdGrafico1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        #endregion

        #region "BackgroundWorkers"

        /// <summary>
        /// Shows the worker's UserState text in the progress bar label; a report without a state
        /// leaves the label as it was.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
                ucProgressBar.tbLabel.Text = e.UserState.ToString();
        }

        /// <summary>
        /// Binds the grid to whatever ListaCasos holds at the end and hides the progress bar.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dtCasosSimba.ItemsSource = ListaCasos;
            ucProgressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs the same dispatch as the tree and button paths, synchronously on the
        /// BackgroundWorker thread, so it reads operacao like they do.
        /// </summary>
        private async void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            CarregarDadosDashboards();
        }
        

        #endregion

        /// <summary>
        /// Central load dispatch, run on a background thread; it reads operacao and
        /// CasosSelecionados at the time it runs. Every control change goes through
        /// Application.Current.Dispatcher, while queries and calculations stay on the worker
        /// thread.
        /// </summary>
        private void CarregarDadosDashboards()
        {
            if (operacao == "loaded")
            {
                // Carrega o Dashboard Geral
                CarregarDashboardVisaoGeral();

                // Carrega a lista de casos
                ListaCasos = SimbaBO.GetCasosSimbaDataGrid(App.ConfiguracaoCaseboard.ConexaoSimba ,Worker);
                // ListaCasos is assigned on the worker thread, but the grid's ItemsSource is a UI
                // property and is set through the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    dtCasosSimba.ItemsSource = ListaCasos;
                });
                return;
            }
            
            // verifica se o operador clicou no TreeViewItem Visão Geral
            if (operacao == "geral")
            {
                CarregarDashboardVisaoGeral();

                // Reuses the list that is already loaded, so going back to the overview does not
                // query the cases again.
                if (ListaCasos.Count == 0)
                {
                    ListaCasos = SimbaBO.GetCasosSimbaDataGrid(App.ConfiguracaoCaseboard.ConexaoSimba, Worker);
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    dtCasosSimba.ItemsSource = ListaCasos;
                });
                return;
            }

            // Habilita a visualização do Dashboard do Caso
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The case panel replaces the overview panel before clearing, so its placeholders
                // are visible during the load.
                grbDashboardGeral.Visibility = Visibility.Hidden;
                grbDashboardCaso.Visibility = Visibility.Visible;
            });

            // Limpa o Dashboard do Caso
            LimparDashboardCasoSelecionado();
            // CasosSelecionados must not be empty here: First() throws otherwise, and the
            // exception reaches the awaiting caller. With more than one case this header is later
            // replaced by a count.
            Application.Current.Dispatcher.Invoke(() =>
            {
                grbDashboardCaso.Header = Lang.Label("Dashboard") + " - " + CasosSelecionados.First().NomeCaso;
                ucProgressBar.AtualizarProgresso(Lang.Label("Calculando_dados"));
            });

            // Recupera o extrato dos casos selecionados
            var data = SimbaBO.GetResumoDosCasosSelecionados(CasosSelecionados, App.ConfiguracaoCaseboard.ConexaoSimba);
            // Cancellation checkpoint after the summary query; the dashboard stays cleared.
            if (CancellationToken.IsCancellationRequested)
            {
                cancelado = false;
                return;
            }

            SimbaHelper.GetInformacoesDoExtratoDashboardCaso(CasosSelecionados, data);

            int qtdSemIdentificacao = SimbaBO.GetQuantidadeDePessoasSemIdentificacaoNoCaso(CasosSelecionados, App.ConfiguracaoCaseboard.ConexaoSimba);

            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.AtualizarProgresso(Lang.Message("Calculando_p0", Lang.Label("Extrato")));
            });
            if (CancellationToken.IsCancellationRequested)
            {
                cancelado = false;
                return;
            }

            // Counts are filled first and amounts second; each call makes its own dispatcher call.
            PreencherControlesComResumoDaSelecao(data, qtdSemIdentificacao);

            // Calcula os resumos de crédito, debito, identificados, entre investigados
            CalcularResumoDeExtratoDaSelecao(data);

            // With several cases the header becomes a fixed Portuguese text with the count; three
            // cases give "3 Casos SIMBA Selecionados". It is not taken from Lang.
            if (CasosSelecionados.Count > 1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    grbDashboardCaso.Header = $"{CasosSelecionados.Count} Casos SIMBA Selecionados";
                });
            }
        }

        /// <summary>
        /// Fills the people and account counts from the summary lists. People are split by the
        /// Investigado flag and by Tipo "PF" or "PJ"; five people with three investigated (two PF,
        /// one PJ) and two not investigated (both PF) give 5, 3, 2, 2, 1, 2, 0. A person of any
        /// other Tipo is counted only in the first three boxes.
        /// </summary>
        private void PreencherControlesComResumoDaSelecao(SimbaResumoCaso resumoCaso, int envolvidosSemIdentificacao)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                //Preenche o Dashboard do Caso com seus dados
                tbDados01.Text = resumoCaso.ListaPessoas.Count.ToString();
                tbDados02.Text = resumoCaso.ListaPessoas.Count(p => p.Investigado).ToString();
                tbDados03.Text = resumoCaso.ListaPessoas.Count(p => !p.Investigado).ToString();
                tbDados04.Text = resumoCaso.ListaPessoas.Count(p => p.Investigado && p.Tipo == "PF").ToString();
                tbDados05.Text = resumoCaso.ListaPessoas.Count(p => p.Investigado && p.Tipo == "PJ").ToString();
                tbDados06.Text = resumoCaso.ListaPessoas.Count(p => !p.Investigado && p.Tipo == "PF").ToString();
                tbDados07.Text = resumoCaso.ListaPessoas.Count(p => !p.Investigado && p.Tipo == "PJ").ToString();
                tbDados08.Text = envolvidosSemIdentificacao.ToString("N0");

                tbQuantidadeBancos.Text = resumoCaso.ListaBancos.Count.ToString();
                // Agencies are counted as distinct Agencia values over all accounts, so the same
                // agency code at two banks counts once.
                tbQuantidadeAgencias.Text = resumoCaso.ListaContas.GroupBy(c => c.Agencia).Count().ToString();
                tbQuantidadeContas.Text = resumoCaso.ListaContas.Count().ToString();
                // Account types must match these exact upper-case strings; an account of any other
                // Tipo is counted only in the total account box.
                tbQuantidadeContaCorrente.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "CONTA CORRENTE").ToString();
                tbQuantidadeContaPoupanca.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "POUPANÇA").ToString();
                tbQuantidadeContaInvestimento.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "INVESTIMENTO").ToString();
                tbQuantidadeContaOutros.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "OUTROS").ToString();
                tbQuantidadeContaCorrenteComMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "CONTA CORRENTE" && c.ComMovimentacao).ToString();
                tbQuantidadeContaCorrenteSemMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "CONTA CORRENTE" && !c.ComMovimentacao).ToString();
                tbQuantidadeContaPoupancaComMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "POUPANÇA" && c.ComMovimentacao).ToString();
                tbQuantidadeContaPoupancaSemMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "POUPANÇA" && !c.ComMovimentacao).ToString();
                tbQuantidadeContaInvestimentoComMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "INVESTIMENTO" && c.ComMovimentacao).ToString();
                tbQuantidadeContaInvestimentoSemMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "INVESTIMENTO" && !c.ComMovimentacao).ToString();
                tbQuantidadeContaOutrosComMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "OUTROS" && c.ComMovimentacao).ToString();
                tbQuantidadeContaOutrosSemMovimentacao.Text = resumoCaso.ListaContas.Count(c => c.Tipo == "OUTROS" && !c.ComMovimentacao).ToString();
            });
        }

        /// <summary>
        /// Reads all totals before the dispatcher call and then fills the amount and count boxes
        /// and the three charts. Credit and debit are shown as shares of the overall total;
        /// identified and between-investigated amounts are shares of credit or debit. With a total
        /// of 10,000,000 and credit of 4,000,000, the credit box shows 4.00 with the currency
        /// symbol, then "Mi (40.00%)".
        /// </summary>
        private void CalcularResumoDeExtratoDaSelecao(SimbaResumoCaso resumoCaso)
        {
            var volumeMovimentacoes = resumoCaso.MontanteTotalTransacoes;
            var quantidadeMovimentacoes = resumoCaso.ContagemTotalTransacoes;
            var volumeMovimentacoesCredito = resumoCaso.MontanteTotalTransacoesCredito;
            var quantidadeMovimentacoesCredito = resumoCaso.ContagemTotalTransacoesCredito;
            var volumeMovimentacoesDebito = resumoCaso.MontanteTotalTransacoesDebito;
            var quantidadeMovimentacoesDebito = resumoCaso.ContagemTotalTransacoesDebito;

            var volumeCreditoIdentificado = resumoCaso.MontanteTotalTransacoesCreditoIdentificado;
            var quantidadeCreditoIdentificado = resumoCaso.ContagemTotalCreditoIdentificado;
            var volumeDebitoIdentificado = resumoCaso.MontanteTotalTransacoesDebitoIdentificado;
            var quantidadeDebitoIdentificado = resumoCaso.ContagemTotalDebitoIdentificado;

            var creditoEntreInvestigados = resumoCaso.MontanteTotalTransacoesCreditoEntreInvestigados;
            var quantidadeCreditoEntreInvestigados = resumoCaso.ContagemTotalCreditoEntreInvestigados;
            var debitoEntreInvestigados = resumoCaso.MontanteTotalTransacoesDebitoEntreInvestigados;
            var quantidadeDebitoEntreInvestigados = resumoCaso.ContagemTotalDebitoEntreInvestigados;


            // Charts are added without clearing first; the clearing is done by
            // LimparDashboardCasoSelecionado earlier in CarregarDadosDashboards.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Preenche os blocos de resumo do dashboard caso
                tbVolumeTotalTransacoes.Text = FormatarTextoMonetario(volumeMovimentacoes);
                tbVolumeTransacoesCredito.Text = FormatarTextoMonetarioComPorcentagem(volumeMovimentacoesCredito, volumeMovimentacoes);
                tbVolumeTransacoesDebito.Text = FormatarTextoMonetarioComPorcentagem(volumeMovimentacoesDebito, volumeMovimentacoes);
                tbVolumeCreditoIdentificado.Text = FormatarTextoMonetarioComPorcentagem(volumeCreditoIdentificado, volumeMovimentacoesCredito);
                tbVolumeDebitoIdentificado.Text = FormatarTextoMonetarioComPorcentagem(volumeDebitoIdentificado, volumeMovimentacoesDebito);
                tbCreditoEntreInvestigados.Text = FormatarTextoMonetarioComPorcentagem(creditoEntreInvestigados, volumeMovimentacoesCredito);
                tbDebitoEntreInvestigados.Text = FormatarTextoMonetarioComPorcentagem(debitoEntreInvestigados, volumeMovimentacoesDebito);

                tbQuantidadeTotalTransacoes.Text = quantidadeMovimentacoes.ToString("N0");
                tbQuantidadeTransacoesCredito.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeMovimentacoesCredito), Convert.ToDouble(quantidadeMovimentacoes));
                tbQuantidadeTransacoesDebito.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeMovimentacoesDebito), Convert.ToDouble(quantidadeMovimentacoes));
                tbQuantidadeCreditoIdentificado.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeCreditoIdentificado), Convert.ToDouble(quantidadeMovimentacoesCredito));
                tbQuantidadeDebitoIdentificado.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeDebitoIdentificado), Convert.ToDouble(quantidadeMovimentacoesDebito));
                tbQuantidadeCreditoEntreInvestigados.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeCreditoEntreInvestigados), Convert.ToDouble(quantidadeMovimentacoesCredito));
                tbQuantidadeDebitoEntreInvestigados.Text = CalcularPorcentagem(Convert.ToDouble(quantidadeDebitoEntreInvestigados), Convert.ToDouble(quantidadeMovimentacoesDebito));

                // Preenche a área de gráfico com os gráficos do caso
                this.grdGrafico1.Children.Add(new UCItemGraficoBarraCategoriaDashboard(Lang.Label("Volume_de_Transacoes_por_Investigado"), resumoCaso.ListaPessoas, "ResumoTransacoes.MontanteTotalTransacoesCredito", "ResumoTransacoes.MontanteTotalTransacoesDebito", Lang.Label("Investigado"), Lang.Label("Volume_Em_Milhoes"), Lang.Label("Debito"), Lang.Label("Credito"), true));

                this.grdGrafico2.Children.Add(new UCItemGraficoBarraCategoriaDashboard(Lang.Label("Quantidade_de_Origem_Destino_por_Investigado"), resumoCaso.ListaPessoas, "ResumoTransacoes.ContagemTotalCreditoIdentificado", "ResumoTransacoes.ContagemTotalDebitoIdentificado", Lang.Label("Investigados"), Lang.Label("Quantidade"), Lang.Label("Origem"), Lang.Label("Destino"), false));

                this.grdGrafico3.Children.Add(new UCItemGraficoBarraCategoriaDashboard(Lang.Label("Volume_de_Transacoes_por_Conta"), resumoCaso.ListaContas, "ResumoTransacoes.MontanteTotalTransacoesCredito", "ResumoTransacoes.MontanteTotalTransacoesDebito", Lang.Label("Conta"), Lang.Label("Volume_Em_Milhoes"), Lang.Label("Debito"), Lang.Label("Credito"), true));
            });
        }



    }

}
