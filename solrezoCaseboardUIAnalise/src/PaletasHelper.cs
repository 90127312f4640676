/*
 * Builds the selectable chart palettes, each as a name plus a list of colour strings. Every
 * Syncfusion ChartColorPalette value except None and Custom becomes one palette named after the
 * enum value, and these are sorted by name. Three palettes read from application resources are
 * then placed in front. Each brush becomes one colour: a solid brush gives its colour, a linear
 * gradient gives its first stop's colour, and both are written in the #AARRGGBB text form of
 * Color.ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class PaletasHelper
    {
        /// <summary>
        /// Cria Lista de Paletas Padrão.
        /// </summary>
        public static List<GraficoPaletaPersonalizada> CriarListaPaletasPadrao()
        {
            var ret = new List<GraficoPaletaPersonalizada>();

            var chartColorModel = new ChartColorModel();
            foreach (ChartColorPalette chartColorPalette in Enum.GetValues(typeof(ChartColorPalette)))
            {
                switch (chartColorPalette)
                {
                    // None and Custom produce no palette; every other enum value falls to default.
                    case ChartColorPalette.None:
                        break;
                    case ChartColorPalette.Custom:
                        break;
                    default:
                        // A model is created per palette, and its brushes are read for that same
                        // palette value.
                        var chartColorModelAtual = new ChartColorModel(chartColorPalette);
                        var paletaPersonalizada = new GraficoPaletaPersonalizada();
                        paletaPersonalizada.Nome = chartColorPalette.ToString();
                        paletaPersonalizada.Cores = new List<string>();
                        paletaPersonalizada.Default = false;
                        foreach (Brush brushAtual in chartColorModelAtual.GetBrushes(chartColorPalette))
                        {
                            paletaPersonalizada.Cores.Add(brushAtual is SolidColorBrush
                                ? ((SolidColorBrush)brushAtual).Color.ToString()
                                : ((LinearGradientBrush)brushAtual).GradientStops.First().Color.ToString());
                        }

                        ret.Add(paletaPersonalizada);
                        break;
                }
            }
            // Sorting happens before the inserts below, so the three resource palettes stay at
            // indexes 0 to 2, ahead of the alphabetical built-in list.
            ret = ret.OrderBy(x => x.Nome).ToList();

            // The resource must be a ChartColorModel. Otherwise "as" yields null and the
            // GetBrushes call below throws. Its colours come from the model's Custom palette.
            var coresCaseboard = Application.Current.Resources["CustomColor"] as ChartColorModel;
            var p = new GraficoPaletaPersonalizada();
            p.Nome = "Caseboard";
            p.Cores = new List<string>();
            // This is the only palette in the list marked Default.
            p.Default = true;
            foreach (Brush brushAtual in coresCaseboard.GetBrushes(ChartColorPalette.Custom))
            {
                p.Cores.Add(brushAtual is SolidColorBrush
                            ? ((SolidColorBrush)brushAtual).Color.ToString()
                            : ((LinearGradientBrush)brushAtual).GradientStops.First().Color.ToString());
            }
            ret.Insert(0, p);

            var coresCaseboardPastelClaro = Application.Current.Resources["CustomColorPastelClaro"] as ChartColorModel;
            var p1 = new GraficoPaletaPersonalizada();
            // The two pastel palettes take localized names, while the first one keeps a fixed
            // literal name.
            p1.Nome = Lang.Label("Caseboard_Pastel_Claro");
            p1.Cores = new List<string>();
            p1.Default = false;
            foreach (Brush brushAtual in coresCaseboardPastelClaro.GetBrushes(ChartColorPalette.Custom))
            {
                p1.Cores.Add(brushAtual is SolidColorBrush
                            ? ((SolidColorBrush)brushAtual).Color.ToString()
                            : ((LinearGradientBrush)brushAtual).GradientStops.First().Color.ToString());
            }
            // Inserting at 1 and then at 2 gives the order: main resource palette, light pastel,
            // dark pastel, then the sorted built-in palettes.
            ret.Insert(1, p1);

            var coresCaseboardPastelEscuro = Application.Current.Resources["CustomColorPastelEscuro"] as ChartColorModel;
            var p2 = new GraficoPaletaPersonalizada();
            p2.Nome = Lang.Label("Caseboard_Pastel_Escuro");
            p2.Cores = new List<string>();
            p2.Default = false;
            foreach (Brush brushAtual in coresCaseboardPastelEscuro.GetBrushes(ChartColorPalette.Custom))
            {
                p2.Cores.Add(brushAtual is SolidColorBrush
                            ? ((SolidColorBrush)brushAtual).Color.ToString()
                            : ((LinearGradientBrush)brushAtual).GradientStops.First().Color.ToString());
            }
            ret.Insert(2, p2);

            return ret;
        }

    }
}
