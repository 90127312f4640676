/*
 * Scores every unordered pair of entities on a link-analysis board with eleven neighbourhood-based
 * link-prediction measures, and opens a window to show the scores. The constructor builds one
 * neighbourhood record per visual entity and one Predicao per pair of records. Each measure method
 * writes a raw value and a normalized value into its own pair of fields on those shared Predicao
 * objects. A grid button runs the measure for its row, another button runs all of them, and a
 * results button passes the same Predicao objects to a results window owned by the analysis
 * window.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SBPredicaoDeLigacoes.xaml
    /// </summary>
    public partial class SBPredicaoDeLigacoes : UserControl
    {
        public SBPredicaoDeLigacoes(AnaliseDeVinculos analiseDeVinculos)
        {
            // InitializeComponent must run first because loading the methods sets
            // dgPredicoes.ItemsSource, and that grid exists only after the XAML is loaded.
            InitializeComponent();
            // Must be assigned before PrepararListaDeVizinhanca, which reads the entities from
            // AnaliseDeVinculos.Board.
            AnaliseDeVinculos = analiseDeVinculos;
            CarregarListaDeMoetodosDePredicao();
            PrepararListaDeVizinhanca();
        }

        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        private List<Predicao> Predicoes { get; set; }
        /// <summary>
        /// Rows of the dgPredicoes grid, one per measure, each pairing a localized label with the
        /// enum value that btnExecutarMetodo_Click switches on.
        /// </summary>
        private List<MetodoPredicaoLigacao> ModelosPredicao { get; set; } = new List<MetodoPredicaoLigacao>();
        /// <summary>
        /// Filled once from the board's visual entities; PrepararListaDeVizinhanca only fills it
        /// while it is empty.
        /// </summary>
        private List<Vizinhanca> Vizinhos { get; set; } = new List<Vizinhanca>();
        /// <summary>
        /// Holds the most recent results window, so opening results again can close the previous
        /// one first.
        /// </summary>
        public PredicaoDeLigacaoResultados Resultados;

        /// <summary>
        /// Carrega todos os métodos de predição de ligações
        /// </summary>
        private void CarregarListaDeMoetodosDePredicao()
        {
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Vizinhos_Comuns"), PredicaoDeLigacao = PredicaoDeLigacao.VizinhosComuns });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Coeficiente_de_Jaccard"), PredicaoDeLigacao = PredicaoDeLigacao.CoeficienteDeJaccard });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Indice_de_Sorensen"), PredicaoDeLigacao = PredicaoDeLigacao.IndiceDeSorensen });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Semelhanca_do_Cosseno_de_Salton"), PredicaoDeLigacao = PredicaoDeLigacao.SemelhancaDoCossenoDeSalton });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Hub_Promovido"), PredicaoDeLigacao = PredicaoDeLigacao.HubPromovido });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Hub_Deprimido"), PredicaoDeLigacao = PredicaoDeLigacao.HubDeprimido });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Leicht_Holme_Nerman"), PredicaoDeLigacao = PredicaoDeLigacao.LeichtHolmeNerman });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Dependente_de_Parametro"), PredicaoDeLigacao = PredicaoDeLigacao.DependenteDeParametro });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Coeficiente_Adamic_Adar"), PredicaoDeLigacao = PredicaoDeLigacao.CoeficienteAdamicAdar });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Anexo_Preferencial"), PredicaoDeLigacao = PredicaoDeLigacao.AnexoPreferencial });
            ModelosPredicao.Add(new MetodoPredicaoLigacao { NomeMetodo = Lang.Label("Alocacao_de_Recursos"), PredicaoDeLigacao = PredicaoDeLigacao.AlocacaoDeRecursos });
            // Clearing ItemsSource before assigning the list makes the grid rebind even if the
            // same list instance was already its source.
            dgPredicoes.ItemsSource = null;
            dgPredicoes.ItemsSource = ModelosPredicao;
        }

        private void PrepararListaDeVizinhanca()
        {
            // The guard keeps the neighbourhood records from being added a second time if this
            // method is called again.
            if (!Vizinhos.Any())
            {
                foreach (var v in AnaliseDeVinculos.Board.GetEntidadesVisuais())
                {
                    Vizinhos.Add(new Vizinhanca { EntidadeVisual = v, EntidadesLigadas = v.EntidadesLigadas });
                }
            }

            // The pair list is rebuilt from scratch on each call, so scores computed on an earlier
            // list are lost.
            Predicoes = new List<Predicao>();
            // Starting j at i + 1 yields each unordered pair exactly once, with no entity paired
            // with itself. For example, 5 entities give 4+3+2+1 = 10 pairs.
            for (int i = 0; i < Vizinhos.Count(); i++)
            {
                for (int j = i + 1; j < Vizinhos.Count(); j++)
                {
                    Predicoes.Add(new Predicao { VizinhancaEntidadeA = Vizinhos.ElementAt(i), VizinhancaEntidadeB = Vizinhos.ElementAt(j) });
                }
            }
        }

        private void VizinhosComuns()
        {
            foreach (var prediction in Predicoes)
            {
                // The common-neighbour count is the number of distinct elements found in both
                // linked-entity collections, compared with the element type's equality.
                prediction.CN_Calculado = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
            }
            // Every measure normalizes the same way: each pair's raw value is divided by the
            // largest raw value over all pairs and rounded to 3 decimals, so the top pair gets 1.
            // For example, a max of 0.8 and a raw value of 0.5 give 0.625. A max of 0 sets every
            // normalized value to 0 instead of dividing.
            var indice_max = Predicoes.Max(pre => pre.CN_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.CN_Normalizado = Math.Round(pre.CN_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.CN_Normalizado = 0);
            }
        }

        private void CoeficienteDeJaccard()
        {
            foreach (var prediction in Predicoes)
            {
                // Jaccard divides the shared neighbours by all distinct neighbours of either
                // entity. For example, 2 shared out of a union of 5 gives 0.4.
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                double denominador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Union(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // A zero union means neither entity has links; such pairs score 0 instead of
                // dividing by zero.
                if (denominador > 0)
                {
                    prediction.JC_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.JC_Calculado = 0;
                }
            }
            var indice_max = Predicoes.Max(pre => pre.JC_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.JC_Normalizado = Math.Round(pre.JC_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.JC_Normalizado = 0);
            }
        }

        private void IndiceDeSorensen()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // Sorensen divides the shared count by the sum of both NumeroVizinhos values. For
                // example, 2 shared with 3 and 5 neighbours gives 2 / 8 = 0.25.
                double denominador = prediction.VizinhancaEntidadeA.NumeroVizinhos + prediction.VizinhancaEntidadeB.NumeroVizinhos;
                if (denominador > 0)
                {
                    prediction.SI_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.SI_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.SI_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.SI_Normalizado = Math.Round(pre.SI_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.SI_Normalizado = 0);
            }
        }

        private void SemelhancaDoCossenoDeSalton()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // Salton divides by the square root of the product of NumeroVizinhos. For example,
                // 2 shared with 4 and 9 neighbours gives 2 / 6 ≈ 0.333. If either value is 0, the
                // product is 0 and the pair scores 0.
                var denominador = Math.Sqrt(prediction.VizinhancaEntidadeA.NumeroVizinhos * prediction.VizinhancaEntidadeB.NumeroVizinhos);
                if (denominador > 0)
                {
                    prediction.SC_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.SC_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.SC_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.SC_Normalizado = Math.Round(pre.SC_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.SC_Normalizado = 0);
            }
        }

        private void HubPromovido()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // Hub-promoted divides by the smaller NumeroVizinhos, so a low-degree entity whose
                // neighbours are all shared reaches 1. For example, 2 shared with 2 and 10
                // neighbours gives 1.
                double denominador = Math.Min(prediction.VizinhancaEntidadeA.NumeroVizinhos, prediction.VizinhancaEntidadeB.NumeroVizinhos);
                if (denominador > 0)
                {
                    prediction.HP_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.HP_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.HP_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.HP_Normalizado = Math.Round(pre.HP_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.HP_Normalizado = 0);
            }
        }

        private void HubDeprimido()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // Hub-depressed divides by the larger NumeroVizinhos. The same example, 2 shared
                // with 2 and 10 neighbours, gives 0.2.
                double denominador = Math.Max(prediction.VizinhancaEntidadeA.NumeroVizinhos, prediction.VizinhancaEntidadeB.NumeroVizinhos);
                if (denominador > 0)
                {
                    prediction.HD_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.HD_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.HD_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.HD_Normalizado = Math.Round(pre.HD_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.HD_Normalizado = 0);
            }
        }

        private void LeichtHolmeNerman()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // Leicht-Holme-Newman divides by the plain product of NumeroVizinhos. For example,
                // 2 shared with 4 and 5 neighbours gives 2 / 20 = 0.1.
                double denominador = prediction.VizinhancaEntidadeA.NumeroVizinhos * prediction.VizinhancaEntidadeB.NumeroVizinhos;
                if (denominador > 0)
                {
                    prediction.LHN_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.LHN_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.LHN_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.LHN_Normalizado = Math.Round(pre.LHN_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.LHN_Normalizado = 0);
            }
        }

        private void DependenteDeParametro()
        {
            foreach (var prediction in Predicoes)
            {
                double numerador = (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)).Count();
                // A fixed exponent of 0.75 on the degree product places this measure between
                // Salton (exponent 0.5) and Leicht-Holme-Newman (exponent 1).
                double alpha = 0.75;
                // For example, 4 and 4 neighbours give 16^0.75 = 8, so 2 shared neighbours score
                // 0.25.
                var denominador = Math.Pow(prediction.VizinhancaEntidadeA.NumeroVizinhos * prediction.VizinhancaEntidadeB.NumeroVizinhos, alpha);
                if (denominador > 0)
                {
                    prediction.PD_Calculado = numerador / denominador;
                }
                else
                {
                    prediction.PD_Calculado = 0;
                }
            }

            var indice_max = Predicoes.Max(pre => pre.PD_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.PD_Normalizado = Math.Round(pre.PD_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.PD_Normalizado = 0);
            }
        }

        private void CoeficienteAdamicAdar()
        {
            foreach (var prediction in Predicoes)
            {
                double sumatorio = 0;
                // Adamic-Adar adds 1 / ln(degree) for each shared neighbour, so a shared neighbour
                // with few links counts more than a widely linked one. For example, degrees 3 and
                // 10 add about 0.910 + 0.434.
                foreach (var c in (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)))
                {
                    var degree = c.QuantidadeDeEntidadesLigadas;
                    // Skips shared neighbours whose log is not positive, which means a degree of 1
                    // or less, since ln(1) = 0 and would divide by zero.
                    if (Math.Log(degree) > 0)
                    {
                        sumatorio = sumatorio + (1.0 / Math.Log(degree));
                    }
                }
                prediction.AA_Calculado = sumatorio;
            }

            var indice_max = Predicoes.Max(pre => pre.AA_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.AA_Normalizado = Math.Round(pre.AA_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.AA_Normalizado = 0);
            }
        }

        private void AnexoPreferencial()
        {
            foreach (var prediction in Predicoes)
            {
                // Preferential attachment ignores shared neighbours and scores only the product of
                // the two NumeroVizinhos values. For example, 3 and 4 give 12.
                var numerador = prediction.VizinhancaEntidadeA.NumeroVizinhos * prediction.VizinhancaEntidadeB.NumeroVizinhos;
                prediction.PA_Calculado = numerador;
            }

            var indice_max = Predicoes.Max(pre => pre.PA_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.PA_Normalizado = Math.Round(pre.PA_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.PA_Normalizado = 0);
            }
        }

        private void AlocacaoDeRecursos()
        {
            foreach (var prediction in Predicoes)
            {
                double sumatorio = 0;
                // Resource allocation adds 1 / degree for each shared neighbour. For example,
                // shared neighbours with 2 and 4 links give 0.5 + 0.25 = 0.75.
                foreach (var c in (prediction.VizinhancaEntidadeA.EntidadesLigadas.Intersect(prediction.VizinhancaEntidadeB.EntidadesLigadas)))
                {
                    var degree = c.QuantidadeDeEntidadesLigadas;
                    sumatorio = sumatorio + (1.0 / degree);
                }
                prediction.RA_Calculado = sumatorio;
            }

            var indice_max = Predicoes.Max(pre => pre.RA_Calculado);
            if (indice_max > 0)
            {
                Predicoes.ForEach(pre => pre.RA_Normalizado = Math.Round(pre.RA_Calculado / indice_max, 3));
            }
            else
            {
                Predicoes.ForEach(pre => pre.RA_Normalizado = 0);
            }
        }
        private void btnExecutarMetodo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no pairs the method returns early; without this check the Max call inside
                // each measure would fail on an empty list.
                if (!Predicoes.Any()) return;
                var btn = (Button)sender;
                if (btn == null) return;
                // Each button sits in a grid row, so its DataContext is the MetodoPredicaoLigacao
                // bound to that row.
                var predicion = (MetodoPredicaoLigacao)btn.DataContext;
                if (predicion == null) return;
                // WaitCursor is disposed when the using block ends, including when a measure
                // throws, so the busy cursor is restored either way.
                using (new WaitCursor())
                {
                    switch (predicion.PredicaoDeLigacao)
                    {
                        case PredicaoDeLigacao.VizinhosComuns:
                            VizinhosComuns();
                            break;
                        case PredicaoDeLigacao.CoeficienteDeJaccard:
                            CoeficienteDeJaccard();
                            break;
                        case PredicaoDeLigacao.IndiceDeSorensen:
                            IndiceDeSorensen();
                            break;
                        case PredicaoDeLigacao.SemelhancaDoCossenoDeSalton:
                            SemelhancaDoCossenoDeSalton();
                            break;
                        case PredicaoDeLigacao.HubPromovido:
                            HubPromovido();
                            break;
                        case PredicaoDeLigacao.HubDeprimido:
                            HubDeprimido();
                            break;
                        case PredicaoDeLigacao.LeichtHolmeNerman:
                            LeichtHolmeNerman();
                            break;
                        case PredicaoDeLigacao.DependenteDeParametro:
                            DependenteDeParametro();
                            break;
                        case PredicaoDeLigacao.CoeficienteAdamicAdar:
                            CoeficienteAdamicAdar();
                            break;
                        case PredicaoDeLigacao.AnexoPreferencial:
                            AnexoPreferencial();
                            break;
                        case PredicaoDeLigacao.AlocacaoDeRecursos:
                            AlocacaoDeRecursos();
                            break;
                        default:
                            break;
                    }
                    // The button's content is replaced with a green check icon to show that this
                    // row's measure has been computed.
                    PackIcon i = new PackIcon { Kind = PackIconKind.CheckDecagram, Foreground = System.Windows.Media.Brushes.MediumSeaGreen, Width = 16, Height = 16 };
                    btn.Content = i;
                }
            }
            catch (Exception ex)
            {
                // Any failure during the calculation is shown to the user as an error message
                // instead of propagating out of the click handler.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnVisualizarResultados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A previous results window is closed only if the application still lists an open
                // window of that type, so only one results window is shown at a time.
                if (Resultados != null && Application.Current.Windows.OfType<PredicaoDeLigacaoResultados>().Any())
                {
                    Resultados.Close();
                }
                // ToList gives the window its own list, but it holds the same Predicao objects, so
                // scores computed later also change what that window refers to. Setting Owner ties
                // the results window to the analysis window.
                Resultados = new PredicaoDeLigacaoResultados(AnaliseDeVinculos, Predicoes.ToList()) { Owner = AnaliseDeVinculos };
                Resultados.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnExecutarTodos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    // Runs every measure in sequence on the same pairs. Each measure writes only
                    // its own fields, so the order does not change any score.
                    VizinhosComuns();
                    CoeficienteDeJaccard();
                    IndiceDeSorensen();
                    SemelhancaDoCossenoDeSalton();
                    HubPromovido();
                    HubDeprimido();
                    LeichtHolmeNerman();
                    DependenteDeParametro();
                    CoeficienteAdamicAdar();
                    AnexoPreferencial();
                    AlocacaoDeRecursos();
                    // Recolours only buttons already showing an icon; buttons whose content was
                    // never replaced by btnExecutarMetodo_Click keep their original content.
                    foreach (Button b in ObjetoVisualHelper.FindVisualChildren<Button>(dgPredicoes).Where(btn => (btn.Content is PackIcon)))
                    {
                        ((PackIcon)b.Content).Foreground = System.Windows.Media.Brushes.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from any measure or from the recolouring are reported in a single error
                // message, and the measures after the failing one do not run.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
