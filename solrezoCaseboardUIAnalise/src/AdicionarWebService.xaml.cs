/*
 * Dialog for adding or editing a web service entry. The first constructor starts a new service and
 * preselects REST or SOAP from the tree item name it is given. The second constructor edits an
 * existing service, locks the protocol choice and keeps the object in novoWebService, so
 * confirming updates it in place. Confirm validates the fields, points SOAP URLs at the WSDL and
 * asks WebServicesMain to check them. It then writes type, URL and name into novoWebService, which
 * the caller reads when DialogResult is true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarWebService
    {
        public WebService novoWebService;
        public WebServices _webservices;
        public WebServicesMain wbMain;

        public AdicionarWebService(string tipo, WebServices listaWebServices, WebServicesMain WebServicesMain)
        {
            InitializeComponent();

            rbRest.IsEnabled = true;
            rbSoap.IsEnabled = true;

            // Any other tipo leaves both options unchecked, and validation then makes the user
            // choose one.
            if (tipo == "tviRest")
            {
                rbRest.IsChecked = true;
            }
            else if (tipo == "tviSoap")
            {
                rbSoap.IsChecked = true;
            }

            wbMain = WebServicesMain;
            _webservices = listaWebServices;

            txtNome.Focus();
        }

        public AdicionarWebService(WebService webService, WebServices listaWebServices, WebServicesMain WebServicesMain)
        {
            InitializeComponent();
            txbTituloJanela.Text = Lang.Label("Editar_Web_Service");
            wbMain = WebServicesMain;

            if (webService.Tipo.ToString() == "REST")
                rbRest.IsChecked = true;
            else if (webService.Tipo.ToString() == "SOAP")
                rbSoap.IsChecked = true;

            rbRest.IsEnabled = false;
            rbSoap.IsEnabled = false;

            txtNome.Text = webService.Nome.ToString();
            txtUrl.Text = webService.UrlBase.ToString();
            novoWebService = webService;
            _webservices = listaWebServices;
        }


        public void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = "";

                #region Valida se os campos estão preenchidos

                // Validation runs before a new object is created because it treats a null
                // novoWebService as add mode.
                if (!ValidarPreenchimentoDosCampos()) return;

                #endregion

                if (novoWebService == null)
                {
                    novoWebService = new WebService();
                }

                if (rbSoap.IsChecked == true)
                {

                    url = txtUrl.Text;
                    if (url.Contains(".asmx") && !url.Contains(".asmx?wsdl"))
                    {
                        url = url + "?wsdl";
                    }
                    else if (!url.Contains(".asmx") && !url.Contains("?wsdl"))
                    {
                        url = url + "/?wsdl";
                    }

                    // A null result leaves the dialog open and the service's fields unchanged.
                    if (wbMain.ValidarUrlServicoSoap(url) == null)
                        return;

                    novoWebService.Tipo = "SOAP";
                }
                else if (rbRest.IsChecked == true)
                {
                    novoWebService.Tipo = "REST";
                    url = txtUrl.Text;
                }

                // In edit mode with a Tipo other than REST or SOAP, neither option is checked, so
                // url stays empty and Tipo is kept.
                novoWebService.UrlBase = url;
                novoWebService.Nome = txtNome.Text;


                DialogResult = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                DialogResult = false;
            }
        }

        /// <summary>
        /// Returns false after warning the user. Name and URL must be non-blank, a protocol must be
        /// chosen when adding, and the name must not match any other listed service.
        /// </summary>
        private bool ValidarPreenchimentoDosCampos()
        {
            if (string.IsNullOrWhiteSpace(txtNome.Text) || string.IsNullOrWhiteSpace(txtUrl.Text)
                || (novoWebService == null && rbRest.IsChecked != true && rbSoap.IsChecked != true))
            {
                CbMessageBox.Show(Lang.Message("Preencha_todos_os_campos"), Lang.Label("Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            if (_webservices != null)
            {
                // ReferenceEquals excludes the service being edited, so it may keep its own name.
                // The match is an exact, case-sensitive string comparison.
                if (_webservices.ListaDeServicos.Where(p => p.Nome == txtNome.Text && !ReferenceEquals(p, novoWebService)).FirstOrDefault() != null)
                {
                    CbMessageBox.Show(Lang.Message("O_nome_do_servico_ja_existe"), Lang.Label("Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            return true;
        }

        private void btnCancela_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
