/*
 * Shows one query-parameter key/value entry as an editable row and keeps that entry in step with
 * the row. The constructor stores the entry, the main window and the owning request, then
 * CriarItem fills the controls. A chained-attribute entry gets a read-only value box and a picker
 * button whose Tag holds the request passed to the attribute dialog. The checkbox and text
 * handlers write straight back to the shared entry, and the delete button removes both the row and
 * the parameter.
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
    /// Interaction logic for UCCamposParams.xaml
    /// </summary>
    public partial class UCCamposParams : UserControl
    {
        public ChaveValor _ChaveValor;
        public WebServicesMain MainWindow;
        public WsRequisicao Requisicao;

        public UCCamposParams(ChaveValor chaveValor, WebServicesMain mainWindow, WsRequisicao requisicao)
        {
            InitializeComponent();
            _ChaveValor = chaveValor;
            MainWindow = mainWindow;
            Requisicao = requisicao;
            // The fields must be assigned first because CriarItem reads them.
            CriarItem();
        }

        private void CriarItem()
        {
            try
            {
                txtChave.Text = _ChaveValor.Chave;
                // A chained parameter draws its value from another request, so the search checkbox
                // is cleared and disabled, and the attribute box and picker replace the free-text
                // box.
                if (_ChaveValor.IsAtributoEncadeado)
                {
                    cbItemPesquisa.IsChecked = false;
                    cbItemPesquisa.IsEnabled = false;
                    txtValor.Visibility = Visibility.Collapsed;
                    txtValorAtributo.Visibility = Visibility.Visible;
                    btnSelecionarAtributo.Visibility = Visibility.Visible;
                    // For example, RequisicaoID 3 with a selected service makes the picker use the
                    // service request whose IdRequisicao is 3, and no match leaves Tag unassigned.
                    // An ID of zero or less, or no selected service, falls back to the row's own
                    // request.
                    if (_ChaveValor.RequisicaoID > 0 && MainWindow.webServiceSelecionado != null)
                    {
                        WsRequisicao reqEncadeada = MainWindow.webServiceSelecionado.Requisicoes.Where(x => x.IdRequisicao == _ChaveValor.RequisicaoID).FirstOrDefault();
                        if (reqEncadeada != null)
                            btnSelecionarAtributo.Tag = reqEncadeada;
                    }
                    else
                    {
                        btnSelecionarAtributo.Tag = Requisicao;
                    }

                    // The attribute box is filled only when the stored value is non-empty.
                    if (!string.IsNullOrEmpty(_ChaveValor.Valor))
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
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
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

        private void btnExcluirItemListaParams_Click(object sender, RoutedEventArgs e)
        {
            // The parameter is removed from the main window's currently selected request rather
            // than from the Requisicao field.
            MainWindow.lbxParams.Items.Remove(this);
            MainWindow.requisicaoSelecionada.Params.Remove(_ChaveValor);
        }

        private void txtChave_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Because caret moves also raise this event, the key is copied back as the user types.
            _ChaveValor.Chave = txtChave.Text;
        }

        private void txtValor_SelectionChanged(object sender, RoutedEventArgs e)
        {
            _ChaveValor.Valor = txtValor.Text;
        }

        private void btnSelecionarAtributo_Click(object sender, RoutedEventArgs e)
        {
            // The request for the dialog comes from Tag, and the as cast yields null if Tag holds
            // no request.
            Window atributoEncadeado = new ConfigurarAtributoEncadeado(btnSelecionarAtributo.Tag as WsRequisicao, _ChaveValor);
            atributoEncadeado.Owner = this.MainWindow.Owner;
            atributoEncadeado.ShowDialog();

            // Only a true result updates the box, and it reads the value from the entry shared
            // with the dialog.
            if (atributoEncadeado.DialogResult == true)
            {
                txtValorAtributo.Text = _ChaveValor.Valor;
            }
        }
    }
}
