/*
 * Holds one chart point, with a country name as the category and several numeric values. The
 * series in GraficoCem bind only CountryName and ValorYContagem.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public class StackingBarChartModel
    {
        public string CountryName { get; set; }
        public double GoldMedals { get; set; }
        public double SilverMedals { get; set; }
        public double BronzeMedals { get; set; }
        public double ValorYContagem { get; set; }
    }

    public class StackingColumnCemSeries : Syncfusion.UI.Xaml.Charts.StackingBar100Series
    {

    }
}
