/*
 * Wires the export dropdown's clipboard, save-image and print buttons to the chart currently shown
 * in a chart control. Each call first detaches the handlers it attached last time for the same
 * dropdown. It then attaches new ones that capture the current control and chart, so a click acts
 * only on the latest chart and fires once.
 */
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain
    {
        /// <summary>
        /// Per dropdown, the handlers last attached, in the fixed order clipboard, save image,
        /// print. The indices used to detach must match those used to attach.
        /// </summary>
        private readonly Dictionary<UCDropDownExportar, RoutedEventHandler[]> handlersDropDownExportar = new Dictionary<UCDropDownExportar, RoutedEventHandler[]>();
        private void PreencherDropDownExportar(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            SfChart grafico = ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            var objetoEixoXPrimeiraSerie = configuracoesGrafico.ObjetoEixoXPrimeiraSerie;
            var atributoModeloEixoXPrimeriaSerie = configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie;

            var objetoEixoXSegundaSerie = configuracoesGrafico.ObjetoEixoXSegundaSerie;
            var atributoModeloEixoXSegundaSerie = configuracoesGrafico.AtributoModeloEixoXSegundaSerie;

            var objetoEixoY = configuracoesGrafico.ObjetoEixoY;
            var atributoModeloEixoY = configuracoesGrafico.AtributoModeloEixoY;

            UCDropDownExportar ucDE = (UCDropDownExportar)ucGrafico.ddwExportar.Content;
            RoutedEventHandler[] handlersAnteriores;
            // On the first call for a dropdown there is nothing to detach. Removal needs the same
            // delegate instances that were added, which is why they are kept.
            if (handlersDropDownExportar.TryGetValue(ucDE, out handlersAnteriores))
            {
                ucDE.btnAreaTransferencia.Click -= handlersAnteriores[0];
                ucDE.btnSalvarImagem.Click -= handlersAnteriores[1];
                ucDE.btnImprimir.Click -= handlersAnteriores[2];
            }
            RoutedEventHandler[] handlersNovos =
            {
                (x, z) => BtnAreaTransferencia_Click(x, z, ucGrafico),
                (x, z) => BtnSalvarImagem_Click(x, z, grafico),
                (x, z) => BtnImprimir_Click(x, z, grafico)
            };
            // Stored before attaching, so the next call removes exactly these instances.
            handlersDropDownExportar[ucDE] = handlersNovos;
            ucDE.btnAreaTransferencia.Click += handlersNovos[0];
            ucDE.btnSalvarImagem.Click += handlersNovos[1];
            ucDE.btnImprimir.Click += handlersNovos[2];
        }
    }
}
