using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One request of the Colab list (CaseboardColab.lvRequisicoes): its name, description, date, status and new
    /// answers, with the addressees and attachments that the request's details and viewer show. The open button's
    /// Click bubbles to the list, where CaseboardColab.btnAbrirRequisicao_Click handles it.
    /// </summary>
    public partial class UCRequisicaoColab : UserControl
    {
        public RequisicaoColab Requisicao { get; set; }
        public ObservableCollection<UsuarioColab> UsuariosRequisicao { get; set; }
        public List<Arquivo> ListaAnexos { get; set; }

        public UCRequisicaoColab(int usuarioColabID, RequisicaoColab requisicao)
        {
            InitializeComponent();
            Requisicao = requisicao;
            UsuariosRequisicao = ColabHelper.GetUsuariosColabDaRequisicao(requisicao.ID, App.ConfiguracaoCaseboard.ConexaoColab);
            ListaAnexos = ColabHelper.GetAnexosRequisicao(requisicao.ID, App.ConfiguracaoCaseboard.ConexaoColab);

            tbNome.Text = requisicao.Nome;
            tbDescricao.Text = requisicao.Descricao;
            tbDataCriacao.Text = requisicao.DataCriacao.ToString("G");
            tbStatus.Text = ColabHelper.FormatarStatusRequisicaoAberta(requisicao.ID, requisicao.Status);
            tbRespostas.Text = ColabHelper.GetNotificacaoRespostasColab(usuarioColabID, requisicao.ID);
            tbRespostas.Visibility = string.IsNullOrEmpty(tbRespostas.Text) ? Visibility.Collapsed : Visibility.Visible;
            btnAbrirRequisicao.Content = Lang.Label("Abrir");
        }
    }
}
