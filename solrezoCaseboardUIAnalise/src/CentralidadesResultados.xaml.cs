/*
 * Shows centrality results for the entities of a link-analysis board and lets the user restyle
 * those entities by a chosen centrality. The constructor filters the supplied list, sets which
 * grid columns and metric choices are visible, fills the two shape pickers and saves each entity's
 * and link's formatting as JSON. Applying first pastes that saved formatting back, then groups
 * entities by equal values of the chosen metric (raw or normalized, by selected tab), orders the
 * groups from highest to lowest and gives each group a gradient colour and, optionally, a size
 * weight. The restore button uses the same saved formatting, and so does closing when the user
 * declines to keep the changes.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for CentralidadesResultados.xaml
    /// </summary>
    public partial class CentralidadesResultados : ChromelessWindow
    {
        /// <summary>
        /// Reads and writes the window's Title directly, so the two can never disagree.
        /// </summary>
        public string TituloJanela
        {
            get
            {
                return Title;
            }
            set
            {
                Title = value;

            }
        }
        /// <summary>
        /// Resource key used in ChromelessWindow_Loaded to look up the header icon image.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key used in ChromelessWindow_Loaded to look up the header background image.
        /// </summary>
        public string Topo { get; set; }
        public Brush CorJanela { get;set; }
        /// <summary>
        /// Computed from CorJanela through ImagemHelper.EscurecerCor on every read, so it follows
        /// any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get => ImagemHelper.EscurecerCor(CorJanela);
        }

        /// <summary>
        /// Passed to the header control built in ChromelessWindow_Loaded; nothing in this class
        /// adds to it.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// The list given to the constructor, after PrepararDados has removed entries from it; the
        /// grids, the grouping in AgruparCentralidades and the restyling in btnAplicar_Click all
        /// read this one list.
        /// </summary>
        private List<Centralidade> CentralidadesCalculadas { get; set; }
        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        /// <summary>
        /// Maps each EntidadeVisual object on the board to its formatting as serialized when the
        /// window opened; SetFormatacoesOriginais pastes these values back.
        /// </summary>
        private System.Collections.Hashtable FormatacoesOriginaisEntidades = new System.Collections.Hashtable();
        /// <summary>
        /// Same as the entity table but for LigacaoVisual objects, filled and replayed alongside
        /// it.
        /// </summary>
        private System.Collections.Hashtable FormatacoesOriginaisLigacoes = new System.Collections.Hashtable();

        /// <summary>
        /// The order matters: PrepararDados must filter the list before anything else reads it. The
        /// formatting snapshot is taken last, so it records the board as it looked when the window
        /// opened, before any styling from this window.
        /// </summary>
        public CentralidadesResultados(AnaliseDeVinculos analiseDeVinculos, List<Centralidade> centralidadesCalculadas)
        {
            InitializeComponent();
            // The window title is the localized label text, not a literal string.
            TituloJanela = Languages.Lang.Label("Centralidades");
            IconeJanela = "AnaliseDeVinculos";
            Topo = "Topo_Analise_de_Vinculos";
            // If the resource is missing or is not a SolidColorBrush, the "as" cast yields null,
            // and the window background, the status bar and the header get no colour.
            CorJanela = Application.Current.Resources["CorAnaliseVinculos"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            this.AnaliseDeVinculos = analiseDeVinculos;
            CentralidadesCalculadas = centralidadesCalculadas;
            // Filters the list and binds the grids; the later steps depend on the filtered list.
            PrepararDados();
            CarregarDestaques();
            CarregarFormas();
            // Snapshot of the current board formatting, used later by restore, apply and close.
            GetFormatacoesOriginais();
        }

        /// <summary>
        /// Removes entities whose normalized sum is zero, then shows only the columns and
        /// reference-metric items whose metric has a non-zero total. For example, if every
        /// remaining entity has Katz_Calculado = 0, the raw Katz column is collapsed. Each grid is
        /// bound to a LINQ ordering that is evaluated when the grid reads it.
        /// </summary>
        private void PrepararDados()
        {
            //Remove alguns dados que não serão exibidos/calculados
            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                // Entries are removed from the caller's list itself, not from a copy, so the
                // caller sees the shorter list as well.
                if (CentralidadesCalculadas[i].SomaDasMetricasNormalizadas == 0)
                {
                    // After RemoveAt the next item shifts down into index i.
                    CentralidadesCalculadas.RemoveAt(i);
                    // Stepping back one keeps the loop from skipping that shifted item. With
                    // values [0, 0, 5], both zeros are removed and 5 is kept.
                    i--;
                }
            }

            //calculadas
            col_DegreeC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Degree_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_ClosenessC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Closeness_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Page_RankC.Visibility = CentralidadesCalculadas.Sum(cen => cen.PageRank_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_EccentricityC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eccentricity_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            // For Leverage the test is "not zero" rather than "greater than zero", so a negative
            // total also shows the column. With every other metric a negative or zero total hides
            // the column.
            col_LeverageC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Leverage_Calculado) != 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Neighborhood_CorenessC.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCoreness_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Neighborhood_Coreness_ExtendedC.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCorenessExtended_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_BetweennessC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Betweenness_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_StressC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Stress_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_InformationC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Information_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_KatzC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Katz_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_NeighborhoodC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Neighborhood_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_EigenvectorC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eigenvector_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_SubgraphC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Subgraph_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_FunctionalC.Visibility = CentralidadesCalculadas.Sum(cen => cen.Functional_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_KShellC.Visibility = CentralidadesCalculadas.Sum(cen => cen.KShell_Calculado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Raw grid rows run from highest SomaDasMetricasCalculadas to lowest.
            dgCentralidadesCalculadas.ItemsSource = CentralidadesCalculadas.OrderByDescending(pre => pre.SomaDasMetricasCalculadas);

            //normalizadas
            col_DegreeN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Degree_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_ClosenessN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Closeness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Page_RankN.Visibility = CentralidadesCalculadas.Sum(cen => cen.PageRank_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_EccentricityN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eccentricity_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Same "not zero" test for Leverage as in the raw columns above.
            col_LeverageN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Leverage_Normalizado) != 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Neighborhood_CorenessN.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCoreness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_Neighborhood_Coreness_ExtendedN.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCorenessExtended_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_BetweennessN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Betweenness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_StressN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Stress_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_InformationN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Information_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_KatzN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Katz_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_NeighborhoodN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Neighborhood_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_EigenvectorN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eigenvector_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_SubgraphN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Subgraph_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_FunctionalN.Visibility = CentralidadesCalculadas.Sum(cen => cen.Functional_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            col_KShellN.Visibility = CentralidadesCalculadas.Sum(cen => cen.KShell_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Normalized grid rows run from highest SomaDasMetricasNormalizadas to lowest,
            // regardless of how the raw grid is ordered.
            dgCentralidadesNormalizadas.ItemsSource = CentralidadesCalculadas.OrderByDescending(pre => pre.SomaDasMetricasNormalizadas);

            //cbb
            cbiDegree.Visibility = CentralidadesCalculadas.Sum(cen => cen.Degree_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiCloseness.Visibility = CentralidadesCalculadas.Sum(cen => cen.Closeness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiPage_Rank.Visibility = CentralidadesCalculadas.Sum(cen => cen.PageRank_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiEccentricity.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eccentricity_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Items in the reference-metric combo follow the normalized totals, even when the raw
            // tab is selected. Their Name values are the keys that AgruparCentralidades switches
            // on.
            cbiLeverage.Visibility = CentralidadesCalculadas.Sum(cen => cen.Leverage_Normalizado) != 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiNeighborhood_Coreness.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCoreness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiNeighborhood_Coreness_Extended.Visibility = CentralidadesCalculadas.Sum(cen => cen.NeighborhoodCorenessExtended_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiBetweenness.Visibility = CentralidadesCalculadas.Sum(cen => cen.Betweenness_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiStress.Visibility = CentralidadesCalculadas.Sum(cen => cen.Stress_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiInformation.Visibility = CentralidadesCalculadas.Sum(cen => cen.Information_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiKatz.Visibility = CentralidadesCalculadas.Sum(cen => cen.Katz_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiNeighborhood.Visibility = CentralidadesCalculadas.Sum(cen => cen.Neighborhood_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiEigenvector.Visibility = CentralidadesCalculadas.Sum(cen => cen.Eigenvector_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiSubgraph.Visibility = CentralidadesCalculadas.Sum(cen => cen.Subgraph_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiFunctional.Visibility = CentralidadesCalculadas.Sum(cen => cen.Functional_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbiKShell.Visibility = CentralidadesCalculadas.Sum(cen => cen.KShell_Normalizado) > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the highlight-style picker. Each item's destaque value is later turned into the
        /// entity's NomeDestaque in btnAplicar_Click. Any error is shown in a message box instead
        /// of being thrown, so the window still opens.
        /// </summary>
        private void CarregarDestaques()
        {
            try
            {
                var destaques = new ObservableCollection<DestaquesCBB>();
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource });
                // Clearing the source first forces the combo to rebind even if the same collection
                // type was set before.
                cbFormasDestaques.ItemsSource = null;
                cbFormasDestaques.ItemsSource = destaques;
                // The first style starts out selected, so btnAplicar_Click always finds a
                // SelectedItem to cast when highlight mode is used.
                cbFormasDestaques.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills the shape picker with three items. Their order must match the index switch in
        /// btnAplicar_Click: 0 circle, 1 square, 2 triangle.
        /// </summary>
        private void CarregarFormas()
        {
            ObservableCollection<DestaquesCBB> formasGeometricas = new ObservableCollection<DestaquesCBB>();
            formasGeometricas.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Circulo"] as ImageSource });
            formasGeometricas.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Quadrado"] as ImageSource });
            formasGeometricas.Add(new DestaquesCBB() { Nome = Languages.Lang.Label("Triangulo"), destaque = DestaquesPadrao.Triangulo, Icone = Application.Current.Resources["Triangulo"] as ImageSource });
            cbFormasGeometricas.ItemsSource = null;
            cbFormasGeometricas.ItemsSource = formasGeometricas;
            // Selecting the first item by default means shape mode starts with a circle.
            cbFormasGeometricas.SelectedIndex = 0;
        }

        /// <summary>
        /// Saves the formatting of every entity and link currently on the board, keyed by the
        /// visual object. Running it again would overwrite the saved values with the board's
        /// current look.
        /// </summary>
        private void GetFormatacoesOriginais()
        {
            foreach (EntidadeVisual ev in AnaliseDeVinculos.Board.GetEntidadesVisuais())
            {
                // The indexer adds or replaces, so a visual returned twice by the board keeps only
                // one entry.
                FormatacoesOriginaisEntidades[ev] = Serializador.SerializarEntidadeVisual(ev);
            }

            foreach (LigacaoVisual lv in AnaliseDeVinculos.Board.GetLigacoesVisuais())
            {
                FormatacoesOriginaisLigacoes[lv] = Serializador.SerializarLigacaoPropriedadesVisuais(lv);
            }
        }

        /// <summary>
        /// Pastes each saved formatting back onto its visual through
        /// AnaliseDeVinculos.ColarFormatacao. It touches only the visuals saved in the snapshot;
        /// visuals added to the board later are left as they are.
        /// </summary>
        public void SetFormatacoesOriginais()
        {
            foreach (System.Collections.DictionaryEntry formatacao in FormatacoesOriginaisEntidades)
            {
                AnaliseDeVinculos.ColarFormatacao((EntidadeVisual)formatacao.Key, (JObject)formatacao.Value);
            }

            foreach (System.Collections.DictionaryEntry formatacao in FormatacoesOriginaisLigacoes)
            {
                AnaliseDeVinculos.ColarFormatacao((LigacaoVisual)formatacao.Key, (JObject)formatacao.Value);
            }
        }

        /// <summary>
        /// Groups the entities by one metric, picked by the ComboBoxItem name passed in. The raw
        /// value is used when the first tab (index 0) is selected, otherwise the normalized value.
        /// Entities with exactly equal double values share a group. For example, Degree values 3, 3
        /// and 1 give two groups, which later get two colours. An unknown name falls to the default
        /// case, which groups by the sum of all metrics.
        /// </summary>
        public IEnumerable<IGrouping<double, Centralidade>> AgruparCentralidades(string centralidade)
        {

            switch (centralidade)
            {
                case "cbiDegree":
                    //calculadas
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Degree_Calculado);
                    }

                    //normalizadas
                    return CentralidadesCalculadas.GroupBy(cen => cen.Degree_Normalizado);
                case "cbiCloseness":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Closeness_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Closeness_Normalizado);
                case "cbiPage_Rank":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.PageRank_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.PageRank_Normalizado);
                case "cbiEccentricity":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Eccentricity_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Eccentricity_Normalizado);
                case "cbiLeverage":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Leverage_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Leverage_Normalizado);
                case "cbiNeighborhood_Coreness":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.NeighborhoodCoreness_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.NeighborhoodCoreness_Normalizado);
                case "cbiNeighborhood_Coreness_Extended":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.NeighborhoodCorenessExtended_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.NeighborhoodCorenessExtended_Normalizado);
                case "cbiBetweenness":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Betweenness_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Betweenness_Normalizado);
                case "cbiStress":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Stress_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Stress_Normalizado);
                case "cbiInformation":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Information_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Information_Normalizado);
                case "cbiKatz":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Katz_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Katz_Normalizado);
                case "cbiNeighborhood":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Neighborhood_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Neighborhood_Normalizado);
                case "cbiEigenvector":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Eigenvector_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Eigenvector_Normalizado);
                case "cbiSubgraph":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Subgraph_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Subgraph_Normalizado);
                case "cbiFunctional":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.Functional_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.Functional_Normalizado);
                case "cbiKShell":
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {

                        return CentralidadesCalculadas.GroupBy(cen => cen.KShell_Calculado);
                    }

                    return CentralidadesCalculadas.GroupBy(cen => cen.KShell_Normalizado);
                // Any name not listed above, including an empty or null one, groups by the total
                // of the raw or normalized metrics.
                default:
                    if (tcPainelCentralidades.SelectedIndex == 0)
                    {
                        return CentralidadesCalculadas.GroupBy(cen => cen.SomaDasMetricasCalculadas);
                    }
                    return CentralidadesCalculadas.GroupBy(cen => cen.SomaDasMetricasNormalizadas);
            }
        }

        //funções para interpolar cores
        public int LinearInterp(int start, int end, double percentage)
        {
            return start + (int)Math.Round((percentage * (end - start)));
        }

        /// <summary>
        /// Interpolates alpha, red, green and blue separately with LinearInterp. Example: black to
        /// white at 0.25 gives each colour channel 0 + Math.Round(63.75) = 64. Color.FromArgb
        /// throws if a channel falls outside 0 to 255.
        /// </summary>
        public System.Drawing.Color ColorInterp(System.Drawing.Color start,
                                                System.Drawing.Color end,
                                                double percentage)
        {
            return System.Drawing.Color.FromArgb(
                LinearInterp(start.A, end.A, percentage),
                LinearInterp(start.R, end.R, percentage),
                LinearInterp(start.G, end.G, percentage),
                LinearInterp(start.B, end.B, percentage));
        }

        /// <summary>
        /// The percentage is mapped directly onto the start-to-end range.
        /// Example: 0.25 maps to 0.25 and 0.75 maps to 0.75.
        /// </summary>
        public System.Drawing.Color GradientPick(double percentage, System.Drawing.Color Start, System.Drawing.Color End)
        {
            // All three branches call ColorInterp with the percentage unchanged, so the result is
            // the same whichever branch runs.
            if (percentage < 0.5)
            {
                return ColorInterp(Start, End, percentage);
            }
            else if (percentage == 0.5)
            {
                return ColorInterp(Start, End, 0.5);
            }
            return ColorInterp(Start, End, percentage);
        }

        /// <summary>
        /// Shows the pickers that fit the chosen highlight mode. The options are matched by their
        /// localized Content text. Geometric shape shows the shape picker and the fill checkbox,
        /// entity highlight shows the highlight-style picker, and any other option hides all three.
        /// </summary>
        private void cbDestacarPor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The handler can fire while the window is still being built, before the other
                // controls exist; returning early avoids a null dereference.
                if (cbDestacarPor == null || cbFormasDestaques == null || cbFormasGeometricas == null)
                {
                    return;
                }

                if (cbDestacarPor.SelectedItem == null)
                {
                    return;
                }

                if (((ComboBoxItem)cbDestacarPor.SelectedItem).Content.ToString() == Languages.Lang.Label("Forma_Geometrica"))
                {
                    cbFormasDestaques.Visibility = Visibility.Collapsed;
                    cbFormasGeometricas.Visibility = Visibility.Visible;
                    cbColorirInteriorDaForma.Visibility = Visibility.Visible;
                }
                else if (((ComboBoxItem)cbDestacarPor.SelectedItem).Content.ToString() == Languages.Lang.Label("Destaque_da_Entidade"))
                {
                    cbFormasDestaques.Visibility = Visibility.Visible;
                    cbFormasGeometricas.Visibility = Visibility.Collapsed;
                    cbColorirInteriorDaForma.Visibility = Visibility.Collapsed;
                }
                else
                {
                    cbFormasDestaques.Visibility = Visibility.Collapsed;
                    cbFormasGeometricas.Visibility = Visibility.Collapsed;
                    cbColorirInteriorDaForma.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Repaints the preview rectangle whenever either colour picker changes, using the same
        /// start and end colours that btnAplicar_Click reads.
        /// </summary>
        private void cppCorItem_ColorChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Either picker can raise this event while the window is still being built, before
                // the other picker or the rectangle exists.
                if (cppCorInicio == null || cppCorFim == null || rectCor == null)
                {
                    return;
                }

                // An angle of 0 draws the gradient left to right, from the start colour to the end
                // colour.
                LinearGradientBrush linearGradient = new LinearGradientBrush(cppCorInicio.Color, cppCorFim.Color, 0);

                rectCor.Fill = linearGradient;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Puts every entity and link back to the formatting saved when the window opened,
        /// discarding all restyling since then.
        /// </summary>
        private void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (WaitCursor wc = new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    SetFormatacoesOriginais();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Restyles the entities by the chosen reference metric. The groups run from highest to
        /// lowest value and are spread evenly along a 0 to 105 scale. The first group gets the
        /// start colour, any group at or past 105 gets the end colour, and groups in between get a
        /// gradient colour. Example with four groups: the step is 105/3 = 35, so the positions 0,
        /// 35, 70 and 105 give the start colour, fractions 0.333 and 0.667, then the end colour.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected metric, the cast of SelectedItem below would fail, so the
                // user is warned instead.
                if (cbCentralidadeReferencia.SelectedIndex < 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_uma_centralidade_antes_de_aplicar"), Languages.Lang.Label("Centralidades"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                using (WaitCursor wc = new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    // Going back to the saved look first means repeated applies do not build on
                    // each other. For example, a shape set by an earlier apply does not survive a
                    // later highlight-only apply.
                    SetFormatacoesOriginais();
                    // The ComboBoxItem's Name, not its text, chooses the metric, so it must match
                    // a case label in AgruparCentralidades.
                    IEnumerable<IGrouping<double, Centralidade>> centralidades = AgruparCentralidades(((ComboBoxItem)cbCentralidadeReferencia.SelectedItem).Name).OrderByDescending(gru => gru.Key);
                    // With one group the divisor is zero and the step becomes infinite, but that
                    // group still gets the start colour because its position is 0. Later positions
                    // would be at or past 105.
                    double intervalo = 105 / Convert.ToDouble(centralidades.Count() - 1);
                    double media = 0;
                    var lstPesos = new List<double>();

                    // The second size option gives each group a scale weight. The first group gets
                    // 2.0, and each later one gets 0.25 less down to a floor of 0.25. Ten groups
                    // give 2.0, 1.75, 1.5, 1.25, 1.0, 0.75, 0.5, 0.25, 0.25, 0.25. With any other
                    // size option the list stays empty and sizes are left unchanged.
                    if (cbTamanhoObjetos.SelectedIndex == 1)
                    {
                        double peso = 2.25;

                        for (int i = 0; i < centralidades.Count(); i++)
                        {
                            // The weight stops dropping once it reaches 0.25, so every group past
                            // the eighth keeps that value.
                            if (peso > 0.25)
                            {
                                peso -= 0.25;
                            }
                            lstPesos.Add(peso);
                        }
                    }

                    // Counts groups, so lstPesos[j] is the weight for the current group; both
                    // follow the same descending order.
                    var j = 0;
                    foreach(var centralidade in centralidades)
                    {
                        Brush cor;
                        // The first group's position is exactly 0, so it takes the picker's own
                        // brush instead of an interpolated one.
                        if (media == 0)
                        {
                            cor = cppCorInicio.SelectedBrush;
                        }
                        else if (media >= 105)
                        {
                            cor = cppCorFim.SelectedBrush;
                        }
                        else
                        {
                            // The position divided by 105 gives a fraction between 0 and 1 along
                            // the start-to-end gradient. The colours are converted to
                            // System.Drawing values for the interpolation and back to a brush
                            // afterwards.
                            cor = ImagemHelper.ConverterCor(GradientPick(media / 105, ImagemHelper.ConverterCor(cppCorInicio.Color), ImagemHelper.ConverterCor(cppCorFim.Color)));
                        }

                        // The position moves one step after the colour is chosen, so the next
                        // group sits one interval further along the gradient.
                        media += intervalo;
                        foreach (Centralidade centralidadeItem in centralidade)
                        {
                            if(lstPesos.Any())
                            {
                                centralidadeItem.EntidadeVisual.ProporcaoImagemExibicao = lstPesos[j];
                            }

                            // The highlight mode is read by index: 0 geometric shape, 1 entity
                            // highlight, 2 monochrome icon, 3 outline icon. Any other index
                            // changes neither style nor colour, but the entity is still redrawn.
                            switch (cbDestacarPor.SelectedIndex)
                            {
                                case 0:
                                    centralidadeItem.EntidadeVisual.TipoDeEntidade = TipoEntidade.FormaGeometrica;
                                    // A shape index other than 0 to 2 leaves the entity's current
                                    // shape in place.
                                    switch (cbFormasGeometricas.SelectedIndex)
                                    {
                                        case 0:
                                            centralidadeItem.EntidadeVisual.FormaGeometrica = FormaSimplificada.Circulo;
                                            break;
                                        case 1:
                                            centralidadeItem.EntidadeVisual.FormaGeometrica = FormaSimplificada.Quadrado;
                                            break;
                                        case 2:
                                            centralidadeItem.EntidadeVisual.FormaGeometrica = FormaSimplificada.Triangulo;
                                            break;
                                    }
                                    // When checked, the fill uses the group colour too; otherwise
                                    // only the outline gets it and the fill is white.
                                    if (cbColorirInteriorDaForma.IsChecked == true)
                                    {
                                        centralidadeItem.EntidadeVisual.CorContornoFormaGeometrica = cor;
                                        centralidadeItem.EntidadeVisual.CorCentroFormaGeometrica = cor;
                                    }
                                    else
                                    {
                                        centralidadeItem.EntidadeVisual.CorContornoFormaGeometrica = cor;
                                        centralidadeItem.EntidadeVisual.CorCentroFormaGeometrica = Brushes.White;
                                    }
                                    // The shape carries the colour, so any highlight on the entity
                                    // is switched off.
                                    centralidadeItem.EntidadeVisual.Destacado = false;
                                    break;
                                case 1:
                                    centralidadeItem.EntidadeVisual.Destacado = true;
                                    // The highlight name is "Destaque_" followed by the string
                                    // form of the chosen item's destaque value, and the group
                                    // colour goes to the highlight. The entity type and icon are
                                    // not changed in this mode.
                                    centralidadeItem.EntidadeVisual.NomeDestaque = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque;
                                    centralidadeItem.EntidadeVisual.CorDestaque = cor;
                                    break;
                                case 2:
                                    // A geometric-shape entity is turned into an icon first, so
                                    // the icon style and colour set below take effect.
                                    if (centralidadeItem.EntidadeVisual.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        centralidadeItem.EntidadeVisual.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    centralidadeItem.EntidadeVisual.EstiloDeIcone = EstiloIcone.Monocromatico;
                                    // The entity's icon is replaced with its counterpart in the
                                    // new style, so the icon itself changes along with the colour.
                                    centralidadeItem.EntidadeVisual.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(centralidadeItem.EntidadeVisual.Entidade.Icone, centralidadeItem.EntidadeVisual.EstiloDeIcone);
                                    centralidadeItem.EntidadeVisual.CorIcone = cor;
                                    centralidadeItem.EntidadeVisual.Destacado = false;
                                    break;
                                case 3:
                                    // Same shape-to-icon conversion as the monochrome case, here
                                    // for the outline style.
                                    if (centralidadeItem.EntidadeVisual.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        centralidadeItem.EntidadeVisual.TipoDeEntidade = TipoEntidade.Icone;
                                    }
                                
                                    centralidadeItem.EntidadeVisual.EstiloDeIcone = EstiloIcone.Outline;
                                    centralidadeItem.EntidadeVisual.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(centralidadeItem.EntidadeVisual.Entidade.Icone, centralidadeItem.EntidadeVisual.EstiloDeIcone);
                                    centralidadeItem.EntidadeVisual.CorIcone = cor;
                                    centralidadeItem.EntidadeVisual.Destacado = false;
                                    break;
                            }

                            // Each entity's visual is rebuilt and redrawn after its properties
                            // change, and then its links are redrawn so they match the updated
                            // entity.
                            centralidadeItem.EntidadeVisual.IniciarVisual();
                            centralidadeItem.EntidadeVisual.Desenhar(-1, -1);
                            centralidadeItem.EntidadeVisual.LigacoesVisuais.ForEach(lig => lig.Desenhar(false));
                        }
                        j += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the window header from the resource keys set in the constructor. Only the icon
        /// area stays visible, because the ribbon and tab areas are collapsed.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The header gets the abas list, which this class never fills, and the tab area is
            // collapsed just below.
            UCRibbonAreaAbas ribbonAreaAbas = new UCRibbonAreaAbas(abas);
            ribbonAreaAbas.CorJanela = CorJanela;
            ribbonAreaAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
            ribbonAreaAbas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
            borderTopo.Child = ribbonAreaAbas;
            ribbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
            ribbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;
            ribbonAreaAbas.gridIcone.Height = 40;
            ribbonAreaAbas.ImgBackground.Width = 400;
        }

        /// <summary>
        /// Before closing, asks whether to keep the restyling. Answering No pastes back the
        /// formatting saved when the window opened; any other answer leaves the board as it is. The
        /// close is never cancelled here, and an error is only shown, not rethrown.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Languages.Lang.Message("Deseja_manter_as_alteracoes_visuais_dos_objetos"), Languages.Lang.Label("Centralidades"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    SetFormatacoesOriginais();
                }

                // Clears the owner as the window closes, after the formatting question has been
                // answered.
                Owner = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
