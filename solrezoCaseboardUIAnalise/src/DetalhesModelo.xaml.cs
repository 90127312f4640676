/*
 * Shows read-only details of one workflow model: its name as the title, a rich-text block with
 * description, creator and creation date, and its structure drawn in a diagram. The constructor
 * stores the model and sets the diagram's theme and single-page mode. The Loaded handler fills the
 * text, then has GestorHelper build, lock and resize the diagram, in that order.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.Windows.Shared;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
	/// Lógica interna para DetalhesModelo.xaml
	/// </summary>
	public partial class DetalhesModelo : ChromelessWindow
    {
        #region PROERTIES

        private ModeloWorkFlow ModeloWorkFlow { get; set; }

        #endregion

        #region CONSTRUCTORS

        public DetalhesModelo(ModeloWorkFlow modeloWorkFlow)
        {
            InitializeComponent();
            ModeloWorkFlow = modeloWorkFlow;

            SfSkinManager.SetTheme(diagrama, new Theme("MaterialLight"));
            diagrama.PageSettings.MultiplePage = false;
        }

        #endregion

        #region METHODS

        private void CarregarInformacoesDoModelo()
        {
            tbTitulo.Text = ModeloWorkFlow.Nome;

            // Cleared first so that the inserted paragraphs are the only content.
            RichTextBoxHelper.LimparTexto(rtbDetalhes);

            // The description paragraph is left out when it is null or empty; the other two are
            // always added.
            if(!String.IsNullOrEmpty(ModeloWorkFlow.Descricao))
            {
                RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Descricao"), ModeloWorkFlow.Descricao, 11);
            }

            // The creator is looked up by id to get the full name.
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Usuario_de_Criacao"), new RegistroServidorLicencaHelper().GetUsuario(ModeloWorkFlow.UsuarioIdCriacao).NomeCompleto, 11);
            // The "G" format gives the general date with long time in the user's current culture.
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Data_de_Criacao"), ModeloWorkFlow.DataCriacao.ToString("G", CultureInfo.CurrentCulture), 11);
        }

        #endregion

        #region EVENT ACESSORS

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarInformacoesDoModelo();

                // The helper returns the diagram to use, and it replaces the field before being
                // made read-only and resized.
                this.diagrama = GestorHelper.MontarEstruturaDoModeloWorkFlow(ModeloWorkFlow, this.diagrama);
                GestorHelper.InicializarDiagramaSomenteLeitura(this.diagrama);

                GestorHelper.RedimensionarDiagrama(this.diagrama);
                
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        } 

        #endregion
    }
}
