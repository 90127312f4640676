using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain
    {
        /// <summary>
        /// Wires the export dropdown's clipboard, save and print buttons to the chart found inside
        /// ucGrafico.grdPrincipal.
        /// </summary>
        private void PreencherDropDownExportar(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            SfChart grafico = ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            // Same contract as the series dropdown: the chart's Tag must hold a
            // ConfiguracoesGrafico, or this cast throws.
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            var objetoEixoXPrimeiraSerie = configuracoesGrafico.ObjetoEixoXPrimeiraSerie;
            var atributoModeloEixoXPrimeriaSerie = configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie;

            var objetoEixoXSegundaSerie = configuracoesGrafico.ObjetoEixoXSegundaSerie;
            var atributoModeloEixoXSegundaSerie = configuracoesGrafico.AtributoModeloEixoXSegundaSerie;

            var objetoEixoY = configuracoesGrafico.ObjetoEixoY;
            var atributoModeloEixoY = configuracoesGrafico.AtributoModeloEixoY;

            UCDropDownExportar ucDE = (UCDropDownExportar)ucGrafico.ddwExportar.Content;
            // The clipboard copy receives the whole UCGrafico, while saving and printing receive
            // only the SfChart.
            ucDE.btnAreaTransferencia.Click += (x, z) => BtnAreaTransferencia_Click(x, z, ucGrafico);
            ucDE.btnSalvarImagem.Click += (x, z) => BtnSalvarImagem_Click(x, z, grafico);
            ucDE.btnImprimir.Click += (x, z) => BtnImprimir_Click(x, z, grafico);
        }
    }
}
