/*
 * Builds one tree-view row for a request: a label with its name and a checkbox carrying the
 * search-field panel in Tag, the request in DataContext and the web service as ToolTip.
 */
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeviewRequisicao.xaml
    /// </summary>
    public partial class UCTreeviewRequisicao : UserControl
    {
        PesquisaWebServicesMain MainWindow;
        public int CamposEncontrados = 0;

        public UCTreeviewRequisicao(WsRequisicao wsReq, PesquisaWebServicesMain main, WebService wsServico)
        {
            MainWindow = main;
            InitializeComponent();
            // A null request leaves the label empty and CamposEncontrados at 0.
            if(wsReq != null)
            {
                this.txtTreeviewLabel.Text = wsReq.Nome;
                // The panel is built here only to be stored in Tag; its box count is copied right
                // away.
                UCCamposPesquisa camposDePesquisa = new UCCamposPesquisa(wsReq);
                CamposEncontrados = camposDePesquisa.CamposConfigurados;
                checkRequisicao.Tag = camposDePesquisa;
                checkRequisicao.DataContext = wsReq;
                checkRequisicao.ToolTip = wsServico;
            }
            
        }
    }
}
