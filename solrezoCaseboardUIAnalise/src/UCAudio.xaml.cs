/*
 * Copies the fields of the file selected in dgAudio into six text boxes. When the selection is
 * cleared or is not an ArquivosExplorador, the handler returns early and the boxes keep the
 * previous file's values.
 */
using System.Windows.Controls;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCAudio.xaml
    /// </summary>
    public partial class UCAudio : UserControl
    {
        public UCAudio()
        {
            InitializeComponent();
        }

        private void dgAudio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Entities.ArquivosExplorador arquivoSelecionado = dgAudio.SelectedItem as Entities.ArquivosExplorador;
            if (arquivoSelecionado == null)
                return;
            this.txb_Nome.Text = arquivoSelecionado.Nome;
            this.txb_Path.Text = arquivoSelecionado.Caminho;
            // Tamanho, Criado and Alterado are assigned straight to Text, so the entity already
            // holds them as strings.
            this.txb_Tamanho.Text = arquivoSelecionado.Tamanho;
            this.txb_Formato.Text = arquivoSelecionado.Extensao;
            this.txb_Criado.Text = arquivoSelecionado.Criado;
            this.txb_Alterado.Text = arquivoSelecionado.Alterado;
        }
    }
}
