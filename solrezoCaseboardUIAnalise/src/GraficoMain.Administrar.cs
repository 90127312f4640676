/*
 * Fills a chart control's series-management dropdown with a description and icon for each
 * configured series, and wires its invert and delete buttons. The settings come from the Tag of
 * the SfChart found inside the control's main grid, so that Tag must already hold a
 * ConfiguracoesGrafico. The first X series row is always filled. The second X series and Y series
 * rows are shown only when their objects are set. Click handlers are attached once per button
 * instance and tracked in a shared set, so repeated calls do not stack handlers.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Microsoft.Win32;
using System.Collections.Generic;
using Syncfusion.UI.Xaml.Charts;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain
    {
        /// <summary>
        /// Buttons that already have a click handler. HashSet.Add returns false for a button seen
        /// before, which stops later calls from attaching a duplicate. The attached lambda keeps
        /// the ucGrafico from the call that first added the button.
        /// </summary>
        private readonly HashSet<object> _botoesAdministrarLigados = new HashSet<object>();
        private void PreencherDropDownAdministrar(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            SfChart grafico = ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            // The cast throws InvalidCastException if Tag holds another type. A null Tag gives
            // null, and the property reads below then throw NullReferenceException.
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;

            ObjetoModelo objetoEixoXPrimeiraSerie = (ObjetoModelo)configuracoesGrafico.ObjetoEixoXPrimeiraSerie;
            AtributoModelo atributoModeloEixoXPrimeriaSerie = configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie;

            ObjetoModelo objetoEixoXSegundaSerie = (ObjetoModelo)configuracoesGrafico.ObjetoEixoXSegundaSerie;
            AtributoModelo atributoModeloEixoXSegundaSerie = configuracoesGrafico.AtributoModeloEixoXSegundaSerie;

            ObjetoModelo objetoEixoY = (ObjetoModelo)configuracoesGrafico.ObjetoEixoY;
            AtributoModelo atributoModeloEixoY = configuracoesGrafico.AtributoModeloEixoY;

            UCDropDownAdministrarSeries ucDDA = (UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content;
            string primeiraLinhaTexto = GetDescricaoAtributoObjetoModeloXa(configuracoesGrafico);
            // EntidadeModelo objects get the EntidadeAzul icon; any other object, including null,
            // gets LigacaoAzul.
            string iconeEixoPrimeiraSerie = configuracoesGrafico.ObjetoEixoXPrimeiraSerie is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";
            // The as cast leaves Source null when the resource is missing or is not an
            // ImageSource.
            ucDDA.icoPrimeiraSerieEixoX.Source = Application.Current.Resources[iconeEixoPrimeiraSerie] as System.Windows.Media.ImageSource;
            ucDDA.tbPrimeiraSerieEixoX.Text = primeiraLinhaTexto;
            // These elements are only made visible here. When the second series is absent, they
            // keep whatever visibility they already had.
            if (configuracoesGrafico.ObjetoEixoXSegundaSerie != null)
            {
                string iconeSegundaSerie = configuracoesGrafico.ObjetoEixoXSegundaSerie is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";

                ucDDA.btnInverterSeries.Visibility = Visibility.Visible;
                // For example, on the first call Add returns true and the handler is attached; on
                // a reopen it returns false and the handler is not added again.
                if (_botoesAdministrarLigados.Add(ucDDA.btnInverterSeries))
                    ucDDA.btnInverterSeries.Click += (x, y) => BtnInverterSeries_Click(x, y, ucGrafico);

                ucDDA.btnExcluirPrimeiraSerieEixoX.Visibility = Visibility.Visible;
                if (_botoesAdministrarLigados.Add(ucDDA.btnExcluirPrimeiraSerieEixoX))
                    ucDDA.btnExcluirPrimeiraSerieEixoX.Click += (x, y) => BtnExcluirPrimeiraSerieEixoX_Click(x, y, ucGrafico);

                ucDDA.grdSegundaSerieEixoX.Visibility = Visibility.Visible;
                ucDDA.tbSegundaSerieEixoX.Text = GetDescricaoAtributoObjetoModeloXb(configuracoesGrafico);
                ucDDA.icoSegundaSerieEixoX.Source = Application.Current.Resources[iconeSegundaSerie] as System.Windows.Media.ImageSource;
                if (_botoesAdministrarLigados.Add(ucDDA.btnExcluirSegundaSerieEixoX))
                    ucDDA.btnExcluirSegundaSerieEixoX.Click += (x, y) => BtnExcluirSegundaSerieEixoX_Click(x, y, ucGrafico);
            }

            // The Y series row follows the same rules: the icon is chosen by type, and the delete
            // handler is attached only on the first call for that button.
            if (configuracoesGrafico.ObjetoEixoY != null)
            {
                string iconeSerieEixoY = configuracoesGrafico.ObjetoEixoY is EntidadeModelo ? "EntidadeAzul" : "LigacaoAzul";

                ucDDA.tbSerieEixoY.Text = GetDescricaoAtributoObjetoModeloY(configuracoesGrafico);
                ucDDA.icoSerieEixoY.Source = Application.Current.Resources[iconeSerieEixoY] as System.Windows.Media.ImageSource;
                ucDDA.grdSerieEixoY.Visibility = Visibility.Visible;
                if (_botoesAdministrarLigados.Add(ucDDA.btnExcluirSerieEixoY))
                    ucDDA.btnExcluirSerieEixoY.Click += (x, y) => BtnExcluirSerieEixoY_Click(x, y, ucGrafico);
            }
        }
    }
}
