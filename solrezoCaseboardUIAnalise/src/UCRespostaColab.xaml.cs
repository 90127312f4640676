using System.Collections.Generic;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One answer in RequisicaoVisualizar.lvRespostas: who answered, when, the text and its attachments. Its context
    /// menu saves the attachments and, for the answer's author, deletes it, through the viewer's handlers.
    /// </summary>
    public partial class UCRespostaColab : UserControl
    {
        public RespostaColab Resposta { get; set; }
        public List<Arquivo> ArquivosAnexos { get; set; }

        public UCRespostaColab(RespostaColab resposta, List<Arquivo> arquivosAnexos, RequisicaoVisualizar requisicaoVisualizar, int usuarioAtivoID)
        {
            InitializeComponent();
            Resposta = resposta;
            ArquivosAnexos = arquivosAnexos;

            tbUsuario.Text = ColabHelper.GetUsuarioColab(resposta.UsuarioRespostaID).Nome;
            tbDataCriacao.Text = resposta.DataCriacao.ToString("G");
            tbResposta.Text = resposta.Resposta;
            icAnexos.ItemsSource = arquivosAnexos;

            ContextMenu = new ContextMenu();
            ContextMenuHelper.CriarItem(Lang.Label("Salvar_Arquivos_ML"), ContextMenu, "Salvar", (s, e) => requisicaoVisualizar.MenuItemSalvarArquivosResposta_Click(s, e, ArquivosAnexos));
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), ContextMenu, "Excluir", requisicaoVisualizar.MenuItemExcluir_Click).IsEnabled = resposta.UsuarioRespostaID == usuarioAtivoID;
        }
    }
}
