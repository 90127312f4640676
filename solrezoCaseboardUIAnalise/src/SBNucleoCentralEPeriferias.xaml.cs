/*
 * Sorts the entities on a Caseboard board into a central core, first periphery, contrast elements
 * and second periphery, using each entity's degree and eigenvector centrality, and lets the user
 * restyle each group. The "detect" button rebuilds one NucleoCentral per entity, computes both
 * measures from a symmetric adjacency matrix, and binds up to four colour-coded groups to
 * dgGruposValores. The "highlight" button reads those grid rows, takes each row's size and colour,
 * and redraws the entities as a shape, a highlight or a recoloured icon. The formatting of every
 * entity and link is captured as JSON when the control is built, and restoring pastes it back.
 * Detection must run before highlighting, and highlighting always restores the captured formatting
 * first.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Collections;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SBNucleoCentralEPeriferias.xaml
    /// </summary>
    public partial class SBNucleoCentralEPeriferias : UserControl
    {
        /// <summary>
        /// Supplies the board and the paste-formatting routine used when restoring the captured
        /// JSON.
        /// </summary>
        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }

        private Board Board { get; set; }

        private List<EntidadeVisual> EntidadesVisuaisSelecionadas { get; set; } = new List<EntidadeVisual>();

        private List<LigacaoVisual> LigacoesVisuaisSelecionadas { get; set; } = new List<LigacaoVisual>();

        /// <summary>
        /// Cached at construction. Only these visuals are captured into the formatting snapshot, so
        /// only they are restored later.
        /// </summary>
        private List<EntidadeVisual> EntidadesVisuais { get; set; }
        private List<LigacaoVisual> LigacoesVisuais { get; set; }
        /// <summary>
        /// Brushes indexed by group position: the first group gets item 0, the second item 1, and
        /// so on. The palette combo replaces this list.
        /// </summary>
        private List<Brush> PaletaDeCores { get; set; }

        /// <summary>
        /// One entry per board entity, rebuilt on each detection. The list order is also the row
        /// and column order of the adjacency matrix, so indices in Eigenvector and
        /// GerarMatrizDeAdjacencia refer to the same entity.
        /// </summary>
        private List<NucleoCentral> NucleosCentraisCalculados { get; set; }

        /// <summary>
        /// Mean neighbour count across all entities, set by Degree.
        /// ProcessarMedidasNucleoCentralEPeriferias compares each entity against it.
        /// </summary>
        private double GrauMedio { get; set; }

        /// <summary>
        /// Maps each EntidadeVisual object to the JSON of its formatting as it was when the control
        /// was built.
        /// </summary>
        private Hashtable FormatacoesOriginaisEntidades = new Hashtable();

        /// <summary>
        /// Maps each LigacaoVisual object to the JSON of its visual properties, taken at the same
        /// moment as the entity snapshot.
        /// </summary>
        private Hashtable FormatacoesOriginaisLigacoes = new Hashtable();

        /// <summary>
        /// Inicializa a aba Núcleo Central e Periferias.
        /// </summary>
        /// <param name="analiseDeVinculos">Principal análise.</param>
        public SBNucleoCentralEPeriferias(AnaliseDeVinculos analiseDeVinculos)
        {
            InitializeComponent();
            AnaliseDeVinculos = analiseDeVinculos;
            Board = analiseDeVinculos.Board;

            // The visuals are read once here so the snapshot below covers the board as it stood
            // when the tab opened.
            EntidadesVisuais = Board.GetEntidadesVisuais();
            LigacoesVisuais = Board.GetLigacoesVisuais();

            // define a paleta de cores de acordo com Syncfusion app.xaml
            PaletaDeCores = (Application.Current.Resources["CustomColor"] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

            // Fills the two style combos. Their item order matters: btnDestacar_Click maps
            // selected indices to shapes and looks up highlight names by enum.
            CarregarDestaques();
            CarregarFormas();

            // Runs after the combos are loaded and before any restyling, so the snapshot holds the
            // untouched board formatting.
            GetFormatacoesOriginais();
        }

        /// <summary>
        /// Rebuilds the per-entity list from the board's current visuals on every call, so links
        /// added since the last detection are counted. It then fills in degree and eigenvector
        /// measures. Degree must run before classification because it sets GrauMedio.
        /// </summary>
        private void PrepararListaDeVizinhanca()
        {

            NucleosCentraisCalculados = new List<NucleoCentral> { };

            foreach (var visual in AnaliseDeVinculos.Board.GetEntidadesVisuais())
            {
                // Each entry keeps a reference to the visual and to its linked entities. Degree
                // reads NumeroVizinhos from the entry, and the matrix builder reads
                // EntidadesLigadas.
                NucleosCentraisCalculados.Add(new NucleoCentral { EntidadeVisual = visual, EntidadesLigadas = visual.EntidadesLigadas });
            }

            Degree();
            Eigenvector();
        }

        /// <summary>
        /// Sets each entity's raw degree to its neighbour count and normalizes it by the number of
        /// entities. For example, with 5 entities, degree 2 gives 2 / 5 = 0.4. It also computes the
        /// mean degree: degrees 1, 2 and 3 give GrauMedio = 6 / 3 = 2.
        /// </summary>
        private void Degree()
        {
            foreach (var nuc in NucleosCentraisCalculados)
            {
                nuc.Degree_Calculado = nuc.NumeroVizinhos;
            }

            double totalDeEntidades = NucleosCentraisCalculados.Count;

            if (totalDeEntidades > 0)
            {
                // The result is rounded to three decimals, so 1 / 3 is stored as 0.333.
                NucleosCentraisCalculados.ForEach(cen => cen.Degree_Normalizado = Math.Round(cen.Degree_Calculado / totalDeEntidades, 3));
            }
            else
            {
                NucleosCentraisCalculados.ForEach(cen => cen.Degree_Normalizado = 0);
            }

            // The sum is divided by a double count, so the mean keeps its fraction. Degrees 2 and
            // 3 give 2.5, not 2.
            GrauMedio = NucleosCentraisCalculados.Sum(nuc => nuc.Degree_Calculado) / totalDeEntidades;
        }

        /// <summary>
        /// Scores each entity by multiplying its adjacency row by the absolute values of the
        /// dominant eigenvector. The scores are then scaled so the largest becomes 1. Worked
        /// example: raw scores 2.4, 1.2 and 0.6 normalize to 1.0, 0.5 and 0.25. An entity with no
        /// links scores 0 because its matrix row is all zeros.
        /// </summary>
        private void Eigenvector()
        {
            Matrix<double> matrizDeAdjacencia = GerarMatrizDeAdjacencia();

            // The adjacency matrix is symmetric, so its eigen decomposition gives real eigenvalues
            // and eigenvectors. The loop below uses only the last eigenvector column.
            var evd = matrizDeAdjacencia.Evd();

            for (int x = 0; x < NucleosCentraisCalculados.Count; x++)
            {
                double medidaEigenvectorUnitaria = 0;

                for (int i = 0; i < NucleosCentraisCalculados.Count; i++)
                {
                    // Each score is row x of the adjacency matrix times the absolute value of the
                    // last eigenvector column (largest eigenvalue, as eigenvalues are ascending),
                    // which is one power-iteration step. The absolute
                    // value is taken because an eigenvector's sign is arbitrary.
                    medidaEigenvectorUnitaria += matrizDeAdjacencia[x, i] * Math.Abs(evd.EigenVectors[i, evd.EigenVectors.ColumnCount - 1]);
                }

                NucleosCentraisCalculados[x].Eigenvector_Calculado = medidaEigenvectorUnitaria;
            }

            // The largest raw score becomes the divisor. When no entity has a link, every score is
            // 0, and the else branch sets all normalized values to 0 instead of dividing by zero.
            double maiorCentralidade = NucleosCentraisCalculados.Max(cen => cen.Eigenvector_Calculado);

            if (maiorCentralidade > 0)
            {
                NucleosCentraisCalculados.ForEach(cen => cen.Eigenvector_Normalizado = Math.Round(cen.Eigenvector_Calculado / maiorCentralidade, 3));
            }
            else
            {
                NucleosCentraisCalculados.ForEach(cen => cen.Eigenvector_Normalizado = 0);
            }
        }

        /// <summary>
        /// Builds an n-by-n 0/1 matrix where n is the number of entities. Cell [i, j] and cell [j,
        /// i] are both 1 when the entities at those list positions are linked. The diagonal stays
        /// 0.
        /// </summary>
        private Matrix<double> GerarMatrizDeAdjacencia()
        {
            Matrix<double> m = new DenseMatrix(NucleosCentraisCalculados.Count);

            // Only pairs with i < j are visited, and each match writes both cells. This keeps the
            // matrix symmetric and checks each pair once.
            for (int i = 0; i < NucleosCentraisCalculados.Count - 1; i++)
            {
                for (int j = i + 1; j < NucleosCentraisCalculados.Count; j++)
                {
                    // Entities are matched by the Guid of the underlying Entidade, not by visual
                    // object. Only entity i's linked list is searched for entity j.
                    if (NucleosCentraisCalculados[i].EntidadesLigadas.Any(cen => cen.Entidade.Guid == NucleosCentraisCalculados[j].EntidadeVisual.Entidade.Guid))
                    {
                        m[i, j] = 1;
                        m[j, i] = 1;
                    }
                }
            }

            return m;
        }

        /// <summary>
        /// Assigns each entity to one of four bands, then groups the entities by band and binds the
        /// groups to the grid. The four conditions do not overlap. Example with GrauMedio = 2.5:
        /// degree 3 and eigenvector 0.8 is central core, degree 3 and 0.65 is first periphery,
        /// degree 3 and 0.5 is contrast element, and degree 3 and 0.3 or degree 2 with any
        /// eigenvector is second periphery.
        /// </summary>
        private void ProcessarMedidasNucleoCentralEPeriferias()
        {
            foreach (var nuc in NucleosCentraisCalculados)
            {
                if (nuc.Degree_Calculado >= GrauMedio && nuc.Eigenvector_Normalizado >= 0.75)
                {
                    nuc.TipoNucleoCentral = TipoNucleoCentral.NucleoCentral;
                }

                if (nuc.Degree_Calculado >= GrauMedio && nuc.Eigenvector_Normalizado >= 0.60 && nuc.Eigenvector_Normalizado < 0.75)
                {
                    nuc.TipoNucleoCentral = TipoNucleoCentral.PrimeiraPeriferia;
                }

                if (nuc.Degree_Calculado >= GrauMedio && nuc.Eigenvector_Normalizado >= 0.45 && nuc.Eigenvector_Normalizado < 0.60)
                {
                    nuc.TipoNucleoCentral = TipoNucleoCentral.ElementoDeContraste;
                }

                // A below-average degree puts an entity in the second periphery however high its
                // eigenvector score is.
                if ((nuc.Degree_Calculado < GrauMedio) || (nuc.Degree_Calculado >= GrauMedio && nuc.Eigenvector_Normalizado < 0.45))
                {
                    nuc.TipoNucleoCentral = TipoNucleoCentral.SegundaPeriferia;
                }
            }


            int i1 = 0;
            ObservableCollection<Nucleo> gruposDeNucleos = new ObservableCollection<Nucleo>();

            // Groups are ordered by the enum value of their band. Only bands that have at least
            // one entity produce a row, so there are at most four rows.
            foreach (var ng in NucleosCentraisCalculados.GroupBy(nuc => nuc.TipoNucleoCentral).OrderBy(nuc => nuc.Key))
            {
                Nucleo n = new Nucleo
                {
                    NomeGrupo = RetornaNucleoString(ng.Key),
                    EntidadesVisuais = ng.Select(ent => ent.EntidadeVisual).ToList(),
                    Cor = PaletaDeCores[i1]
                };
                gruposDeNucleos.Add(n);
                i1++;
            }

            // Clearing the source before reassigning it makes the grid rebuild its rows even when
            // the same collection type is bound again.
            dgGruposValores.ItemsSource = null;
            dgGruposValores.ItemsSource = gruposDeNucleos;
        }

        /// <summary>
        /// Turns a band into its localized label for the grid's group name. Any value outside the
        /// four bands falls back to the central-core label.
        /// </summary>
        private string RetornaNucleoString(TipoNucleoCentral tipo)
        {
            switch(tipo)
            {
                case TipoNucleoCentral.NucleoCentral:
                    return Languages.Lang.Label("Nucleo_central");
                case TipoNucleoCentral.PrimeiraPeriferia:
                    return Languages.Lang.Label("Primeira_periferia");
                case TipoNucleoCentral.ElementoDeContraste:
                    return Languages.Lang.Label("Elemento_de_contraste");
                case TipoNucleoCentral.SegundaPeriferia:
                    return Languages.Lang.Label("Segunda_periferia");
                default : 
                    return Languages.Lang.Label("Nucleo_central");
            }
        }

        /// <summary>
        /// Serializes each cached entity and link into its snapshot table, keyed by the visual
        /// object. Running it again overwrites entries for the same objects.
        /// </summary>
        private void GetFormatacoesOriginais()
        {
            foreach (var ent in EntidadesVisuais)
            {
                FormatacoesOriginaisEntidades[ent] = Serializador.SerializarEntidadeVisual(ent);
            }

            foreach (var lig in LigacoesVisuais)
            {
                FormatacoesOriginaisLigacoes[lig] = Serializador.SerializarLigacaoPropriedadesVisuais(lig);
            }
        }

        /// <summary>
        /// Restaura a formatação original do Caseboard
        /// </summary>
        public void SetFormatacoesOriginais()
        {
            // Pastes each saved JSON back through AnaliseDeVinculos and resets opacity to 1, since
            // opacity is set separately from the pasted formatting.
            foreach (DictionaryEntry item in FormatacoesOriginaisEntidades)
            {
                AnaliseDeVinculos.ColarFormatacao(((EntidadeVisual)item.Key), ((JObject)item.Value));
                ((EntidadeVisual)item.Key).Opacity = 1;
            }

            // Links are restored after entities, using the same paste routine with the link
            // overload.
            foreach (DictionaryEntry item in FormatacoesOriginaisLigacoes)
            {
                AnaliseDeVinculos.ColarFormatacao(((LigacaoVisual)item.Key), ((JObject)item.Value));
                ((LigacaoVisual)item.Key).Opacity = 1;
            }
        }

        /// <summary>
        /// Fills the highlight combo with eight styles, each with a localized name and an icon
        /// resource. Each item's DestaquesPadrao value is later prefixed with "Destaque_" to form
        /// the highlight name set on entities. The first item is preselected.
        /// </summary>
        private void CarregarDestaques()
        {
            try
            {
                ObservableCollection<DestaquesCBB> destaques = new ObservableCollection<DestaquesCBB>();

                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource });
                destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource });

                cbFormasDestaques.ItemsSource = null;
                cbFormasDestaques.ItemsSource = destaques;
                cbFormasDestaques.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // A failure while building the list is reported in a message box, and the combo
                // keeps whatever it had before.
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Fills the shape combo with circle, square and triangle in that order. btnDestacar_Click
        /// maps selected indices 0, 1 and 2 to exactly these shapes, so the two orders must match.
        /// </summary>
        private void CarregarFormas()
        {
            ObservableCollection<DestaquesCBB> destaques = new ObservableCollection<DestaquesCBB>();
            destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Circulo"] as ImageSource });
            destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Quadrado"] as ImageSource });
            destaques.Add(new DestaquesCBB { Nome = Languages.Lang.Label("Triangulo"), destaque = DestaquesPadrao.Triangulo, Icone = Application.Current.Resources["Triangulo"] as ImageSource });

            cbFormasGeometricas.ItemsSource = null;
            cbFormasGeometricas.ItemsSource = destaques;
            cbFormasGeometricas.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs detection and classification under a wait cursor. The grid is only rebound if both
        /// steps succeed.
        /// </summary>
        private void btnDetectar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var w = new WaitCursor())
                {
                    PrepararListaDeVizinhanca();
                    ProcessarMedidasNucleoCentralEPeriferias();
                }
            }
            catch (Exception ex)
            {
                // The cursor is forced back to the arrow before the error box is shown, so the
                // wait cursor does not stay visible.
                Mouse.OverrideCursor = Cursors.Arrow;
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Each grid row has its own size combo. The selected item's text is stored on that row's
        /// Nucleo and parsed as a number when highlighting.
        /// </summary>
        private void cbProporcao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ((Nucleo)((ComboBox)sender).DataContext).Proporcao = ((ComboBox)sender).SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the palette with the ChartColorModel resource named by the selected item's Tag,
        /// then recolours the existing grid rows in order. The new palette also applies to the next
        /// detection.
        /// </summary>
        private void cbPaletaDeCores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The null and type checks stop the handler when the grid is not built yet or no
                // detection has bound groups. The palette is still swapped in that case.
                if (cbPaletaDeCores.SelectedIndex < 0) return;

                PaletaDeCores = (Application.Current.Resources[((ComboBoxItem)cbPaletaDeCores.SelectedItem).Tag.ToString()] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

                // altera dgGruposValores colorpicker

                if (dgGruposValores == null) return;
                if (dgGruposValores.ItemsSource == null) return;
                if (!(dgGruposValores.ItemsSource is ObservableCollection<Nucleo>)) return;

                int i = 0;

                ObservableCollection<Nucleo> gruposDeNucleos = (ObservableCollection<Nucleo>)dgGruposValores.ItemsSource;

                foreach (Nucleo nucleo in gruposDeNucleos)
                {
                    // The index wraps back to 0 after 20 rows. For example, row 21 would reuse
                    // brush 0.
                    if (i == 20) i = 0;

                    nucleo.Cor = PaletaDeCores[i];
                    i++;
                }

                // The source is reassigned so the rows show their new colours.
                dgGruposValores.ItemsSource = null;
                dgGruposValores.ItemsSource = gruposDeNucleos;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Writes the brush chosen in a row's colour picker into that row's Nucleo. The colour is
        /// applied when the highlight button is pressed.
        /// </summary>
        private void cppCorItem_ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                ((Nucleo)((ColorPickerPalette)d).DataContext).Cor = ((ColorPickerPalette)d).SelectedBrush;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows only the options that fit the chosen highlight mode. The shape combo and the fill
        /// checkbox appear for the geometric-shape mode, the highlight combo for the
        /// entity-highlight mode, and neither for the other modes.
        /// </summary>
        private void cbDestacarPor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // These checks let the handler return when it fires before every named control
                // exists, or when nothing is selected.
                if (cbDestacarPor == null) return;
                if (cbFormasDestaques == null) return;
                if (cbFormasGeometricas == null) return;
                if (cbDestacarPor.SelectedItem == null) return;

                // The mode is found by comparing the item text with localized labels.
                // btnDestacar_Click instead switches on the selected index, so the item order in
                // the combo must match both.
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
        /// Puts back the formatting captured when the tab was built, under a wait cursor.
        /// </summary>
        private void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var w = new WaitCursor())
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
        /// Restyles every entity in every grid row using that row's size and colour and the mode
        /// chosen in cbDestacarPor. Index 0 draws a geometric shape, 1 applies a named highlight, 2
        /// a monochrome icon and 3 an outline icon.
        /// </summary>
        private void btnDestacar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgGruposValores == null) return;
                if (dgGruposValores.ItemsSource == null) return;
                if (!(dgGruposValores.ItemsSource is ObservableCollection<Nucleo>)) return;

                using (var w = new WaitCursor())
                {
                    // The captured formatting is restored first, so a second click starts from the
                    // original look instead of stacking on the previous highlight.
                    SetFormatacoesOriginais();

                    foreach (Nucleo nucleo in (ObservableCollection<Nucleo>)dgGruposValores.ItemsSource)
                    {
                        // The size values in the combo use a dot. They are parsed with the
                        // invariant culture.
                        double valorProporcao = Convert.ToDouble(nucleo.Proporcao.Replace(',', '.'), CultureInfo.InvariantCulture);

                        foreach (var entidadeV in nucleo.EntidadesVisuais)
                        {
                            // Every entity in the group gets the same display size, whatever mode
                            // is chosen.
                            entidadeV.ProporcaoImagemExibicao = valorProporcao;

                            switch (cbDestacarPor.SelectedIndex)
                            {
                                case 0:
                                    entidadeV.TipoDeEntidade = TipoEntidade.FormaGeometrica;

                                    // Indices 0 to 2 follow the item order set in CarregarFormas.
                                    // Any other index leaves the shape unchanged.
                                    switch (cbFormasGeometricas.SelectedIndex)
                                    {
                                        case 0:
                                            entidadeV.FormaGeometrica = FormaSimplificada.Circulo;
                                            break;
                                        case 1:
                                            entidadeV.FormaGeometrica = FormaSimplificada.Quadrado;
                                            break;
                                        case 2:
                                            entidadeV.FormaGeometrica = FormaSimplificada.Triangulo;
                                            break;
                                    }

                                    // When checked, the group colour fills the shape as well as
                                    // its outline. Otherwise the outline uses the group colour and
                                    // the interior is white.
                                    if (cbColorirInteriorDaForma.IsChecked == true)
                                    {
                                        entidadeV.CorContornoFormaGeometrica = nucleo.Cor;
                                        entidadeV.CorCentroFormaGeometrica = nucleo.Cor;
                                    }
                                    else
                                    {
                                        entidadeV.CorContornoFormaGeometrica = nucleo.Cor;
                                        entidadeV.CorCentroFormaGeometrica = Brushes.White;
                                    }

                                    // The highlight flag is cleared so the shape mode does not
                                    // also show a highlight.
                                    entidadeV.Destacado = false;

                                    break;
                                case 1:
                                    // Builds the highlight name from the selected style. For
                                    // example, the Estrela item gives "Destaque_Estrela", which
                                    // matches the resource key prefix used in CarregarDestaques.
                                    string nomeDestaque = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque.ToString();

                                    entidadeV.Destacado = true;
                                    entidadeV.NomeDestaque = nomeDestaque;
                                    entidadeV.CorDestaque = nucleo.Cor;

                                    break;
                                case 2:
                                    // An entity currently drawn as a shape is switched back to an
                                    // icon, because the icon style and colour below apply only to
                                    // icons.
                                    if (entidadeV.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        entidadeV.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    entidadeV.EstiloDeIcone = EstiloIcone.Monocromatico;
                                    // The entity's icon is replaced by the same icon in the newly
                                    // chosen style before the group colour is applied.
                                    entidadeV.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(entidadeV.Entidade.Icone, entidadeV.EstiloDeIcone);
                                    entidadeV.CorIcone = nucleo.Cor;
                                    entidadeV.Destacado = false;

                                    break;
                                case 3:
                                    if (entidadeV.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        entidadeV.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    // Same as the monochrome mode, but with the outline icon
                                    // style.
                                    entidadeV.EstiloDeIcone = EstiloIcone.Outline;
                                    entidadeV.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(entidadeV.Entidade.Icone, entidadeV.EstiloDeIcone);
                                    entidadeV.CorIcone = nucleo.Cor;
                                    entidadeV.Destacado = false;

                                    break;
                            }

                            // The visual is re-initialized and redrawn so the changed type, shape,
                            // colours and size take effect.
                            entidadeV.IniciarVisual();
                            entidadeV.Desenhar();

                            // The entity's links are redrawn too, since their endpoints depend on
                            // the entity's new size and shape.
                            entidadeV.LigacoesVisuais.ForEach(lig =>
                            {
                                lig.Desenhar(false);
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stops the grid from consuming the mouse wheel and re-raises the event on the enclosing
        /// ScrollViewer named svNucleoCentral, so the whole tab scrolls while the pointer is over
        /// the grid.
        /// </summary>
        private void dgGruposValores_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (e.Handled == false)
                {
                    e.Handled = true;

                    // If no ancestor with that name is found, the event is still marked handled
                    // and no scrolling happens.
                    var scrl = ObjetoVisualHelper.LocalizarParentPorNome<ScrollViewer>((DataGrid)sender, "svNucleoCentral");
                    if (scrl != null)
                    {
                        // A new event is built from the original device, time and delta, because
                        // the original event is the grid's preview event and cannot be raised as
                        // the viewer's MouseWheel event.
                        MouseWheelEventArgs eventarg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                        eventarg.RoutedEvent = UIElement.MouseWheelEvent;
                        eventarg.Source = sender;
                        scrl.RaiseEvent(eventarg);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
