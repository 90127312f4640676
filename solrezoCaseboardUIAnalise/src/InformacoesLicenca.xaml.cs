/*
 * Shows the current license's details once the window loads. It reads the license through
 * App.LicencaHelper, fills the text blocks with culture-formatted dates and text for the contract
 * type and version, then has each tool control in stkFerramentas load its own parameters. Any
 * exception is shown in a message box instead of propagating.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class InformacoesLicenca : ChromelessWindow
    {
        public InformacoesLicenca()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var licenca = App.LicencaHelper.GetLicencaBancoDeLicencas();

                tbTipoDeContrato.Text = EnumsTransform.RetornaStringTipoDeContrato(licenca.TipoContrato);
                // "d" gives the short date pattern of the user's current culture, so only the date
                // is shown.
                tbDataDeValidade.Text = licenca.DataValidade.ToString("d", CultureInfo.CurrentCulture);
                tbExpiracaoContrato.Text = licenca.DataFimContrato.ToString("d", CultureInfo.CurrentCulture);
                // "G" adds the time to the date, because the creation moment keeps its time of
                // day.
                tbDataCriacao.Text = licenca.DataHoraCriacao.ToString("G", CultureInfo.CurrentCulture);
                tbQuantidadeDeLicencas.Text = licenca.QuantidadeLicencas.ToString();
                tbVersaoCaseboard.Text = EnumsTransform.RetornaStringVersaoCaseboard(licenca.VersaoCaseboard);

                // OfType passes over children of stkFerramentas that are not UCFerramentasLicenca
                // controls.
                foreach (var ferramentaLicencaUC in stkFerramentas.Children.OfType<UCFerramentasLicenca>())
                {
                    ferramentaLicencaUC.CarregarParametrosFerramentas();
                }
            }
            catch (Exception exception)
            {
                // Text blocks filled before the failure keep their values.
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
