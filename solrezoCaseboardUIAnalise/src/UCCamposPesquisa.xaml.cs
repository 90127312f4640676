/*
 * Builds a vertical set of text boxes, one for each part of a WsRequisicao that is flagged as a
 * search item. The constructor stores the request and then runs the builder, so CamposConfigurados
 * already holds its count when construction returns. The builder visits URL params, params, the
 * chosen authorization scheme, headers, form data and the raw body, in that order. For each
 * flagged part it calls one helper that creates and styles a box, adds it to the stack panel and
 * increments the count. Any exception raised during the walk is shown in a localized error message
 * box instead of being thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCCamposPesquisa.xaml
    /// </summary>
    public partial class UCCamposPesquisa : UserControl
    {
        WsRequisicao RequisicaoRecebida;
        /// <summary>
        /// Number of boxes added so far. UCTreeviewRequisicao reads it right after construction,
        /// and it counts only names that are not blank.
        /// </summary>
        public int CamposConfigurados = 0;
        public UCCamposPesquisa(WsRequisicao requisicao)
        {
            InitializeComponent();
            RequisicaoRecebida = requisicao;
            CriarCamposItemsDePesquisa();
        }
        private void CriarCamposItemsDePesquisa()
        {
            try
            {
                // Nothing is built unless the request has at least one bind. A null BindsWs throws
                // here and ends in the catch with the error message.
                if (RequisicaoRecebida.BindsWs.Count > 0)
                {
                    if (RequisicaoRecebida.UrlParams != null)
                    {
                        foreach (var urlParam in RequisicaoRecebida.UrlParams)
                        {
                            if (urlParam.ItemDePesquisa)
                                CriarTextBoxAtributo(urlParam.Chave);
                        }
                    }

                    if (RequisicaoRecebida.Params != null)
                    {
                        foreach (var param in RequisicaoRecebida.Params)
                        {
                            if (param.ItemDePesquisa)
                                CriarTextBoxAtributo(param.Chave);
                        }
                    }

                    // Autorization picks one scheme: 1 is API key (two boxes), 2 is token (one
                    // box), and any other positive value means basic auth (two boxes). Zero or a
                    // negative value creates no authorization fields.
                    if (RequisicaoRecebida.Autorization > 0)
                    {
                        if (RequisicaoRecebida.Autorization == 1)
                        {
                            if (RequisicaoRecebida.ApiKey != null)
                            {
                                if (RequisicaoRecebida.ApiKey.ItemDePesquisa)
                                {
                                    CriarTextBoxAtributo(Lang.Label("Chave"));
                                    CriarTextBoxAtributo(Lang.Label("Valor"));
                                }
                            }
                        }
                        else if (RequisicaoRecebida.Autorization == 2)
                        {
                            if (!string.IsNullOrEmpty(RequisicaoRecebida.Token))
                            {
                                if (RequisicaoRecebida.TokenItemDePesquisa)
                                    CriarTextBoxAtributo("Token");
                            }
                        }
                        else
                        {
                            if (RequisicaoRecebida.BasicAuth != null)
                            {
                                if (RequisicaoRecebida.BasicAuth.ItemDePesquisa)
                                {
                                    CriarTextBoxAtributo(Lang.Label("Usuario"));
                                    CriarTextBoxAtributo(Lang.Label("Senha"));
                                }
                            }
                        }
                    }

                    if (RequisicaoRecebida.Headers != null)
                    {
                        foreach (var header in RequisicaoRecebida.Headers)
                        {
                            if (header.ItemDePesquisa)
                                CriarTextBoxAtributo(header.Chave);
                        }
                    }
                    // Form-data entries count only when the FormData flag is set, even if
                    // FormDatas has flagged items.
                    if (RequisicaoRecebida.FormData)
                    {
                        if (RequisicaoRecebida.FormDatas != null)
                        {
                            foreach (var formData in RequisicaoRecebida.FormDatas)
                            {
                                if (formData.ItemDePesquisa)
                                    CriarTextBoxAtributo(formData.Chave);
                            }
                        }
                    }
                    // The body gives at most one box, "Body-Raw", and only when both Body and
                    // BodyRawItemDePesquisa are true.
                    if (RequisicaoRecebida.Body)
                    {
                        {
                            if (RequisicaoRecebida.BodyRawItemDePesquisa)
                                CriarTextBoxAtributo("Body-Raw");
                        }
                    }
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Erro_ao_montar_campos_da_pesquisa"), MessageBoxImagem.Erro);
            }
        }

        private void CriarTextBoxAtributo(string campo)
        {
            // A null, empty or whitespace name adds no box and does not increment the count. A
            // flagged param with an empty Chave therefore contributes nothing.
            if (!string.IsNullOrWhiteSpace(campo))
            {
                var textbox = new TextBox();
                textbox.Style = Application.Current.Resources["MDTextBox"] as Style;
                textbox.Padding = new Thickness(0, 3, 1, 0);
                textbox.Margin = new Thickness(20, 0, 20, 10);
                textbox.IsEnabled = true;
                textbox.AcceptsReturn = true;
                textbox.Height = 35;
                textbox.Width = 250;
                // Each box carries the whole request in Tag and its field name in DataContext. The
                // same name is also shown as the hint.
                textbox.Tag = RequisicaoRecebida;
                textbox.DataContext = campo;
                // This literal has to match the name passed for the raw body above. That box is
                // 100 high instead of 35.
                if (campo == "Body-Raw")
                {
                    textbox.Height = 100;
                }
                HintAssist.SetHint(textbox, campo);
                stkCamposPesquisaUC.Children.Add(textbox);
                CamposConfigurados++;
            }
        }
    }
}
