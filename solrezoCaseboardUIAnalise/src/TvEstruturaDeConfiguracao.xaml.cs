/*
 * Shows a JSON response as a tree in a modal dialog and lets the user pick the node whose fields
 * will be used. When Confirm is pressed, PegarSelecionado reads the chosen node. It fills
 * listaDeCampos with ChaveValor pairs, sets tagPai and keeps itemSelecionado, and the caller reads
 * these public fields once DialogResult is true. Field names come from node names shaped like
 * "name: value", keeping the trimmed text before the colon.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para TvEstruturaDeConfiguracao.xaml
    /// </summary>
    public partial class TvEstruturaDeConfiguracao : ChromelessWindow
    {
        /// <summary>
        /// Cleared and refilled on each successful selection, so it holds only the fields of the
        /// last confirmed node.
        /// </summary>
        public List<ChaveValor> listaDeCampos = new List<ChaveValor>();
        public List<string> camposTvi;
        public string jsonResposta;
        public JParChaveValor itemSelecionado;
        public string tagPai;
        private JsonParaTreview jsonToTree;

        public TvEstruturaDeConfiguracao(List<string> campos, string json, string tipo)
        {
            InitializeComponent();
            camposTvi = campos;
            jsonResposta = json;
            CarregarDadosTreeview(tipo);
        }

        private void CarregarDadosTreeview(string tipo)
        {
            try
            {
                jsonToTree = new JsonParaTreview();
                // A top-level array is wrapped as an object under Root, so the tree always has a
                // named root; for example "[1,2]" becomes "{'Root':[1,2]}".
                if (jsonResposta.StartsWith('[') && jsonResposta.EndsWith(']'))
                {
                    jsonResposta = "{'Root':" + jsonResposta;
                    jsonResposta += "}";
                }
                // Any tipo other than "REST" is loaded as SOAP.
                if (tipo == "REST")
                {
                    jsonToTree.LoadJsonToTreeView(tvDados, jsonResposta, "REST");
                }
                else
                {
                    jsonToTree.LoadJsonToTreeView(tvDados, jsonResposta, "SOAP");
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When nothing usable is chosen, the method returns and the dialog stays open, so
                // the user can pick again.
                if (PegarSelecionado() == false)
                {
                    return;
                }
                this.DialogResult = true;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                // An exception while reading the selection closes the dialog as cancelled, so the
                // caller does not get partly filled fields.
                this.DialogResult = false;
            }
        }

        private bool PegarSelecionado()
        {
            if (tvDados.SelectedItem != null)
            {
                itemSelecionado = tvDados.SelectedItem as JParChaveValor;
                // A node with a Tipo follows the REST or JSON-token rules. A node without one is
                // treated as a container whose first child lists the fields.
                if (itemSelecionado.Tipo != null)
                {
                    if (itemSelecionado.Tipo != "REST")
                    {
                        // Leaf values are refused because they have no child fields to list.
                        if (itemSelecionado.Tipo == "JValue")
                        {
                            CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_nivel_acima_da_TreeView"), MessageBoxImagem.Aviso);
                            return false;
                        }

                        tagPai = itemSelecionado.Parent.Nome;
                        listaDeCampos.Clear();
                        // For an array, the fields are taken from its first element, and each
                        // field's Chave is that child's own Tipo.
                        if (itemSelecionado.Tipo == "JArray")
                        {
                            if (itemSelecionado.TokensFilhos.Any())
                            {
                                foreach (var item in itemSelecionado.TokensFilhos.First().TokensFilhos)
                                {
                                    // Split(":") keeps the whole name when there is no colon, so
                                    // in this branch names without a value are still added; for
                                    // example "id: 5" gives "id".
                                    var nomeSeparado = item.Nome.Split(":");
                                    ChaveValor cv = new ChaveValor();
                                    cv.Chave = item.Tipo;
                                    cv.Valor = nomeSeparado[0].Trim();
                                    listaDeCampos.Add(cv);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in itemSelecionado.TokensFilhos)
                            {
                                var nomeSeparado = item.Nome.Split(":");
                                ChaveValor cv = new ChaveValor();
                                // For a non-array node, every field gets the selected node's Tipo
                                // as its Chave.
                                cv.Chave = itemSelecionado.Tipo;
                                cv.Valor = nomeSeparado[0].Trim();
                                listaDeCampos.Add(cv);
                            }
                        }
                    }
                    else if (itemSelecionado.Tipo == "REST")
                    {
                        tagPai = "REST";
                        listaDeCampos.Clear();
                        foreach (var item in itemSelecionado.TokensFilhos)
                        {
                            // Only leaf children with a colon in their name are kept as fields;
                            // nested nodes are skipped.
                            if (!item.TokensFilhos.Any() && item.Nome.Contains(":"))
                            {
                                var nomeSeparado = item.Nome.Split(":");
                                ChaveValor cv = new ChaveValor();
                                cv.Chave = itemSelecionado.Tipo;
                                cv.Valor = nomeSeparado[0].Trim();
                                listaDeCampos.Add(cv);
                            }
                        }
                    }
                }
                else
                {
                    // A node without Tipo and without children returns false with no message, so
                    // pressing Confirm appears to do nothing.
                    if (itemSelecionado.TokensFilhos.Count >= 1)
                    {
                        tagPai = itemSelecionado.Nome;
                        listaDeCampos.Clear();
                        foreach (var item in itemSelecionado.TokensFilhos[0].TokensFilhos)
                        {
                            if (item.TokensFilhos.Count <= 0 && item.Nome.Contains(":"))
                            {
                                var nomeSeparado = item.Nome.Split(":");
                                ChaveValor cv = new ChaveValor();
                                // Here the Chave is the container's own name, which is also stored
                                // as tagPai.
                                cv.Chave = tagPai;
                                cv.Valor = nomeSeparado[0].Trim();
                                listaDeCampos.Add(cv);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_item_da_TreeView"), MessageBoxImagem.Aviso);
                return false;
            }
        }
    }
}
