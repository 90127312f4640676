/*
 * Dialog that creates a request for a web service or edits an existing one. The constructor
 * pre-fills the URL with the service's base URL. If an existing request is passed, its URL and
 * name replace those values and the URL is made read-only. On confirm, a new request is built with
 * type "REST" and appended to the service's Requisicoes list, or the existing object is updated in
 * place. In both cases the caller sees the changes through the shared references.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarRequisicao
    {
        /// <summary>
        /// Static, so it is shared by all instances. When null is passed as wsSelecionado, it keeps
        /// the service set by an earlier dialog.
        /// </summary>
        public static WebService _webService;
        public WsRequisicao _requisicao;
        public AdicionarRequisicao(WebService wsSelecionado, WsRequisicao requisicaoSelecionada = null)
        {
            InitializeComponent();
            if (wsSelecionado != null)
            {
                _webService = wsSelecionado;
                txtUrl.Text = _webService.UrlBase.ToString();
            }
            if (requisicaoSelecionada != null)
            {
                _requisicao = requisicaoSelecionada;
                txtUrl.Text = _requisicao.Url;
                txtUrl.IsReadOnly = true;
                txtNome.Text = _requisicao.Nome;
                txbTituloJanela.Text = Lang.Label("Editar_Requisicao");
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtNome.Text) || string.IsNullOrWhiteSpace(txtUrl.Text))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_todos_os_campos"), Lang.Label("Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (_requisicao == null)
                {
                    _requisicao = new WsRequisicao();
                    _requisicao.Nome = txtNome.Text;
                    // The id is taken from the object's own hash code and is recomputed on every
                    // save, in edit mode too.
                    _requisicao.IdRequisicao = _requisicao.GetHashCode();
                    _requisicao.Url = txtUrl.Text;
                    _requisicao.Tipo = "REST";
                    _webService.Requisicoes.Add(_requisicao);
                }
                else
                {
                    _requisicao.Nome = txtNome.Text;
                    _requisicao.IdRequisicao = _requisicao.GetHashCode();
                    _requisicao.Url = txtUrl.Text;
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                DialogResult = false;
            }
        }

        private void btnCancela_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
