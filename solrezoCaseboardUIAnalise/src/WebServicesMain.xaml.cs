using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Configuração de Web Services: the user's REST and SOAP services, their requests and each request's fields,
    /// stored in the analysis base through WebServicesBO in the form AmbientePesquisaWebService reads back.
    /// </summary>
    public partial class WebServicesMain : ChromelessWindow
    {
        const string ChaveArquivo = "<SENHA_ARQUIVOS_WEB_SERVICES>";

        public WebServices webServices = new WebServices();
        public ArquivoCaseboard arquivo;
        public WebService webServiceSelecionado;
        public WsRequisicao requisicaoSelecionada;

        /// <summary>
        /// Opens the given stored configuration; with null, the logged user's first one, or a new one when he has none.
        /// </summary>
        public WebServicesMain(ArquivoCaseboard arquivoWebServices)
        {
            InitializeComponent();
            arquivo = arquivoWebServices ?? WebServicesBO.GetWebServicesDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao).FirstOrDefault();
            if (arquivo != null)
                Serializador.DesserializarWebServices(webServices, JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(arquivo.ArquivoBinario), ChaveArquivo)), new Board());
            CarregarServicos();
        }

        /// <summary>
        /// Each service goes under the node of its protocol (tviRest / tviSoap), with its requests below it.
        /// </summary>
        private void CarregarServicos()
        {
            tviRest.Items.Clear();
            tviSoap.Items.Clear();
            foreach (var servico in webServices.ListaDeServicos.OrderBy(s => s.Nome))
            {
                var itemServico = new TreeViewItem { Header = servico.Nome, Tag = servico };
                foreach (var requisicao in servico.Requisicoes)
                    itemServico.Items.Add(new TreeViewItem { Header = requisicao.Nome, Tag = requisicao });
                (servico.Tipo == "SOAP" ? tviSoap : tviRest).Items.Add(itemServico);
            }
        }

        private void tvServicos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = tvServicos.SelectedItem as TreeViewItem;
            requisicaoSelecionada = item?.Tag as WsRequisicao;
            webServiceSelecionado = requisicaoSelecionada != null ? (item.Parent as TreeViewItem)?.Tag as WebService : item?.Tag as WebService;
            CarregarCamposDaRequisicao();
        }

        /// <summary>
        /// One row control per key/value pair of the selected request; each row removes itself from these lists.
        /// </summary>
        private void CarregarCamposDaRequisicao()
        {
            lbxUrlParam.Items.Clear();
            lbxParams.Items.Clear();
            lbxHeader.Items.Clear();
            lbxFormData.Items.Clear();
            if (requisicaoSelecionada == null)
                return;
            foreach (var chaveValor in requisicaoSelecionada.UrlParams)
                lbxUrlParam.Items.Add(new UCCamposUrlParam(chaveValor, this, requisicaoSelecionada));
            foreach (var chaveValor in requisicaoSelecionada.Params)
                lbxParams.Items.Add(new UCCamposParams(chaveValor, this, requisicaoSelecionada));
            foreach (var chaveValor in requisicaoSelecionada.Headers)
                lbxHeader.Items.Add(new UCCamposHeaders(chaveValor, this, requisicaoSelecionada));
            foreach (var chaveValor in requisicaoSelecionada.FormDatas)
                lbxFormData.Items.Add(new UCCamposFormData(chaveValor, this, requisicaoSelecionada));
        }

        /// <summary>
        /// The button's Tag names the request's list that gets the new pair: UrlParams, Params, Headers or FormDatas.
        /// </summary>
        private void btnAdicionarCampo_Click(object sender, RoutedEventArgs e)
        {
            if (requisicaoSelecionada == null)
                return;
            var lista = (ObservableCollection<ChaveValor>)typeof(WsRequisicao).GetProperty((string)((Button)sender).Tag).GetValue(requisicaoSelecionada);
            lista.Add(new ChaveValor());
            CarregarCamposDaRequisicao();
        }

        private void btnAdicionarServico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janela = new AdicionarWebService((tvServicos.SelectedItem as TreeViewItem)?.Name, webServices, this) { Owner = this };
                if (janela.ShowDialog() == true)
                {
                    webServices.ListaDeServicos.Add(janela.novoWebService);
                    CarregarServicos();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarRequisicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (webServiceSelecionado == null)
                    return;
                if (new AdicionarRequisicao(webServiceSelecionado) { Owner = this }.ShowDialog() == true)
                    CarregarServicos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The services are serialised and ciphered into the stored file: a new row the first time, then that row.
        /// </summary>
        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                byte[] conteudo = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(Serializador.SerializarWebServices(webServices).ToString(), ChaveArquivo));
                if (arquivo == null)
                {
                    arquivo = new ArquivoCaseboard
                    {
                        Tipo = Ferramenta.ConfiguracaoWebService,
                        NomeArquivo = webServices.Nome ?? Lang.Label("Web_Services"),
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        DataCriacao = DateTime.Now,
                        ArquivoBinario = conteudo
                    };
                    arquivo.ID = WebServicesBO.InserirWebServices(arquivo, App.UsuarioLogado, Ferramenta.ConfiguracaoWebService, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    arquivo.ArquivoBinario = conteudo;
                    arquivo.DataUltimaAlteracao = DateTime.Now;
                    arquivo.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                    WebServicesBO.AlterarWebServices(arquivo, App.UsuarioLogado, Ferramenta.ConfiguracaoWebService, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reads the service description at the url; null (after telling the user) when it can't be read or isn't a WSDL.
        /// </summary>
        public XDocument ValidarUrlServicoSoap(string url)
        {
            try
            {
                using var cliente = new HttpClient();
                var wsdl = XDocument.Parse(cliente.GetStringAsync(url).Result);
                if (wsdl.Root?.Name.LocalName == "definitions")
                    return wsdl;
                CbMessageBox.Show(Lang.Message("URL_invalida"), Lang.Label("Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            return null;
        }
    }
}
