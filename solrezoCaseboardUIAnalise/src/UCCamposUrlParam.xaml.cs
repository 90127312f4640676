/*
 * Shows and edits one key/value pair of a request's URL parameters as a row in the main
 * web-services window. The constructor stores the pair, the window and the request, then fills the
 * controls. A chained-attribute pair gets a disabled search checkbox, attribute text and a select
 * button whose Tag names the request to pick from. A plain pair shows its value and search flag
 * instead. The handlers write text, checkbox and dialog results straight into the shared
 * ChaveValor instance. Deleting the row removes it from the window's list box and removes the pair
 * from the selected request's UrlParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCCamposUrlParam.xaml
    /// </summary>
    public partial class UCCamposUrlParam : UserControl
    {
        public ChaveValor _ChaveValor;
        public WebServicesMain MainWindow;
        public WsRequisicao Requisicao;
        public UCCamposUrlParam(ChaveValor chaveValor, WebServicesMain mainWindow, WsRequisicao requisicao)
        {
            InitializeComponent();
            _ChaveValor = chaveValor;
            MainWindow = mainWindow;
            Requisicao = requisicao;

            CriarItem();
        }

        private void CriarItem()
        {
            try
            {
                txtChave.Text = _ChaveValor.Chave;
                if (_ChaveValor.IsAtributoEncadeado)
                {
                    // A chained attribute cannot be a search item, so the checkbox is cleared and
                    // locked.
                    cbItemPesquisa.IsChecked = false;
                    cbItemPesquisa.IsEnabled = false;
                    txtValor.Visibility = Visibility.Collapsed;
                    txtValorAtributo.Visibility = Visibility.Visible;
                    btnSelecionarAtributo.Visibility = Visibility.Visible;
                    // The pair points to another request when RequisicaoID is positive and a
                    // service is selected; that request is looked up in the service's list. If no
                    // match is found, Tag stays unset and the dialog later gets null. With
                    // RequisicaoID 0, Tag is the current request.
                    if (_ChaveValor.RequisicaoID > 0 && MainWindow.webServiceSelecionado != null)
                    {
                        var req = MainWindow.webServiceSelecionado.Requisicoes.Where(x => x.IdRequisicao == _ChaveValor.RequisicaoID).FirstOrDefault();
                        if (req != null)
                        {
                            btnSelecionarAtributo.Tag = req;
                        }
                    }
                    else
                    {
                        btnSelecionarAtributo.Tag = Requisicao;
                    }
                    if (!String.IsNullOrEmpty(_ChaveValor.Valor))
                    {
                        txtValorAtributo.Text = _ChaveValor.Valor;
                    }
                }
                else
                {
                    txtValor.Text = _ChaveValor.Valor;
                    cbItemPesquisa.IsChecked = _ChaveValor.ItemDePesquisa;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _ChaveValor.ItemDePesquisa = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _ChaveValor.ItemDePesquisa = false;
        }

        private void btnExcluirItemListaUrlParam_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.lbxUrlParam.Items.Remove(this);
            // The pair is removed from the window's currently selected request, not from the
            // Requisicao field.
            MainWindow.requisicaoSelecionada.UrlParams.Remove(_ChaveValor);
        }

        private void txtChave_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // SelectionChanged fires on caret moves as well as edits, so the key is recopied from
            // the text each time.
            _ChaveValor.Chave = txtChave.Text;
        }

        private void txtValor_SelectionChanged(object sender, RoutedEventArgs e)
        {
            _ChaveValor.Valor = txtValor.Text;
        }

        private void btnSelecionarAtributo_Click(object sender, RoutedEventArgs e)
        {
            var configurarAtributos = new ConfigurarAtributoEncadeado(btnSelecionarAtributo.Tag as WsRequisicao, _ChaveValor);
            configurarAtributos.Owner = MainWindow.Owner;
            configurarAtributos.ShowDialog();
            // Only a true dialog result refreshes the text, which is reread from the _ChaveValor
            // the dialog was given.
            if (configurarAtributos.DialogResult == true)
            {
                txtValorAtributo.Text = _ChaveValor.Valor;
            }
        }
    }
}
