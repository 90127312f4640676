/*
 * Dialog that lets the user pick a leaf value in a request's stored response, shown as a tree, and
 * records it on a ChaveValor as a chained attribute. The constructor loads JsonResposta into the
 * tree through JsonParaTreview, as REST or, for any other type, as SOAP. Confirm succeeds only for
 * a node tagged "JValue". It then writes into the ChaveValor passed by the caller, which sees the
 * change through the shared reference.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ConfigurarAtributoEncadeado
    {
        public string jsonResposta;
        private JsonParaTreview jsonToTree;
        private ChaveValor ChaveValor;

        public string tagPai;

        public ConfigurarAtributoEncadeado(WsRequisicao requisicao, ChaveValor chaveValor)
        {
            InitializeComponent();
            jsonResposta = requisicao.JsonResposta;
            ChaveValor = chaveValor;
            CarregarDadosTreeview(requisicao.Tipo);
        }

        private void CarregarDadosTreeview(string tipo)
        {
            try
            {
                jsonToTree = new JsonParaTreview();

                if (tipo == "REST")
                {
                    jsonToTree.LoadJsonToTreeView(tvDados, jsonResposta, "REST");
                }
                else
                {
                    jsonToTree.LoadJsonToTreeView(tvDados, jsonResposta, "SOAP");
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!PegarSelecionado())
                    return;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                DialogResult = false;
            }
        }

        private bool PegarSelecionado()
        {
            TreeViewItem tviHeader = new TreeViewItem();
            if (tvDados.SelectedItem != null)
            {
                tviHeader = tvDados.SelectedItem as TreeViewItem;
                // A null tag or the "REST" tag returns false without any message, so confirm keeps
                // the dialog open silently.
                if (tviHeader.Tag == null || tviHeader.Tag == "REST")
                {
                    return false;
                }
                else if (tviHeader.Tag != "JValue")
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_nivel_abaixo_da_TreeView"), MessageBoxImagem.Aviso);
                    return false;
                }
                else
                {
                    // Example: header "id: 42" gives Valor "id". Only the text before the first
                    // colon is kept, trimmed.
                    string[] valor = tviHeader.Header.ToString().Split(":");
                    ChaveValor.Valor = valor[0].Trim();
                    ChaveValor.IsAtributoEncadeado = true;
                    // The parent node's header becomes the parent tag of the chained attribute.
                    ChaveValor.TagPaiAtributoEncadeado = (tviHeader.Parent as TreeViewItem).Header.ToString();
                    return true;
                }
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_item_da_TreeView"), MessageBoxImagem.Aviso);
                return false;
            }
        }
    }
}
