/*
 * Sets up three collections of chart points in the constructor. When the apply button is clicked,
 * it builds three 100% stacked column series, labelled Gold, Silver and Bronze, and binds each
 * series to one collection. Each collection holds the same five country names in the same order,
 * with one count per country. The click handler rebuilds the series from scratch each time, while
 * the data itself is created only once. StackingColumn100Chart is the chart control declared in
 * the XAML.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoCem.xaml
    /// </summary>
    public partial class GraficoCem : ChromelessWindow
    {



        /// <summary>
        /// The three collections are matched to the series by position in btnAplicar_Click:
        /// MedalDetails1 feeds Gold, MedalDetails2 feeds Silver and MedalDetails3 feeds Bronze.
        /// Replacing a collection through its setter does not update a series that was already
        /// built.
        /// </summary>
        public ObservableCollection<StackingBarChartModel> MedalDetails1 { get; set; }
        public ObservableCollection<StackingBarChartModel> MedalDetails2 { get; set; }
        public ObservableCollection<StackingBarChartModel> MedalDetails3 { get; set; }


        public GraficoCem()
        {
            this.InitializeComponent();
            this.MedalDetails1 = new ObservableCollection<StackingBarChartModel>();
            // A 100% stacked chart shows each value as a share of its country's total. For URS the
            // values are 49, 31 and 100, which total 180. That gives Gold about 27.2%, Silver
            // about 17.2% and Bronze about 55.6% of the column.
            MedalDetails1.Add(new StackingBarChartModel()
            {
                CountryName = "URS",
                ValorYContagem = 49
            });
            MedalDetails1.Add(new StackingBarChartModel()
            {
                CountryName = "Germany",
                ValorYContagem = 34
            });
            MedalDetails1.Add(new StackingBarChartModel()
            {
                CountryName = "Britain",
                ValorYContagem = 30
            });
            MedalDetails1.Add(new StackingBarChartModel()
            {
                CountryName = "France",
                ValorYContagem = 29
            });
            MedalDetails1.Add(new StackingBarChartModel()
            {
                CountryName = "Italy",
                ValorYContagem = 29
            });

            this.MedalDetails2 = new ObservableCollection<StackingBarChartModel>();
            MedalDetails2.Add(new StackingBarChartModel()
            {
                CountryName = "URS",
                ValorYContagem = 31
            });
            MedalDetails2.Add(new StackingBarChartModel()
            {
                CountryName = "Germany",
                ValorYContagem = 28
            });
            MedalDetails2.Add(new StackingBarChartModel()
            {
                CountryName = "Britain",
                ValorYContagem = 25
            });
            MedalDetails2.Add(new StackingBarChartModel()
            {
                CountryName = "France",
                ValorYContagem = 21
            });
            MedalDetails2.Add(new StackingBarChartModel()
            {
                CountryName = "Italy",
                ValorYContagem = 15
            });

            this.MedalDetails3 = new ObservableCollection<StackingBarChartModel>();
            MedalDetails3.Add(new StackingBarChartModel()
            {
                CountryName = "URS",
                ValorYContagem = 100
            });
            MedalDetails3.Add(new StackingBarChartModel()
            {
                CountryName = "Germany",
                ValorYContagem = 41
            });
            MedalDetails3.Add(new StackingBarChartModel()
            {
                CountryName = "Britain",
                ValorYContagem = 42
            });
            MedalDetails3.Add(new StackingBarChartModel()
            {
                CountryName = "France",
                ValorYContagem = 43
            });
            MedalDetails3.Add(new StackingBarChartModel()
            {
                CountryName = "Italy",
                ValorYContagem = 44
            });
        }

        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            // All three series bind X to CountryName and Y to ValorYContagem, and differ only in
            // label and data source. Segments stack in the same column only when their CountryName
            // values match across the collections, so the three collections must keep the same
            // country names.
            StackingColumn100Series stackingColumn100GoldSeries = new StackingColumn100Series
            {
                EnableAnimation = true,
                Label = "Gold",
                XBindingPath = "CountryName",
                YBindingPath = "ValorYContagem",
                AdornmentsInfo = new ChartAdornmentInfo
                {
                    AdornmentsPosition = AdornmentsPosition.TopAndBottom,
                    ShowLabel = true
                }
            };
            StackingColumn100Series stackingColumn100SilverSeries = new StackingColumn100Series
            {
                EnableAnimation = true,
                Label = "Silver",
                XBindingPath = "CountryName",
                YBindingPath = "ValorYContagem",
                AdornmentsInfo = new ChartAdornmentInfo
                {
                    AdornmentsPosition = AdornmentsPosition.TopAndBottom,
                    ShowLabel = true
                }
            };
            StackingColumn100Series stackingColumn100BronzeSeries = new StackingColumn100Series
            {
                EnableAnimation = true,
                Label = "Bronze",
                XBindingPath = "CountryName",
                YBindingPath = "ValorYContagem",
                AdornmentsInfo = new ChartAdornmentInfo
                {
                    AdornmentsPosition = AdornmentsPosition.TopAndBottom,
                    ShowLabel = true
                }
            };

            // Without the Clear, every click would add three more series, and the chart would
            // stack duplicate segments on top of the old ones.
            StackingColumn100Chart.Series.Clear();
            StackingColumn100Chart.Series.Add(stackingColumn100GoldSeries);
            StackingColumn100Chart.Series.Add(stackingColumn100SilverSeries);
            StackingColumn100Chart.Series.Add(stackingColumn100BronzeSeries);

            // Each series is given its collection only after all three series have joined the
            // chart.
            stackingColumn100GoldSeries.ItemsSource = null;
            stackingColumn100GoldSeries.ItemsSource = MedalDetails1;
            stackingColumn100SilverSeries.ItemsSource = null;
            stackingColumn100SilverSeries.ItemsSource = MedalDetails2;
            stackingColumn100BronzeSeries.ItemsSource = null;
            stackingColumn100BronzeSeries.ItemsSource = MedalDetails3;
        }
    }
}
