using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The FonteDeDados step of ReconhecimentoFacial: the sources whose faces are searched or grouped (the
    /// intelligence base, folders, videos), each ticked in the list and set up in its own control.
    /// </summary>
    public partial class UCSelecionarFonteDeDados : UserControl
    {
        public List<FonteDeDadosFaces> Fontes { get; } = new[] { Caseboard.Entities.FonteDeDadosFaces.BancoDeDados, Caseboard.Entities.FonteDeDadosFaces.Pasta, Caseboard.Entities.FonteDeDadosFaces.Video }
            .Select(tipo => new FonteDeDadosFaces { Tipo = tipo }).ToList();

        public UCSelecionarFonteDeDados()
        {
            InitializeComponent();
            lstFontes.ItemsSource = Fontes;
        }

        internal void CarregarDadosBaseDeInteligencia()
        {
            ucFonteBaseDeInteligencia.CarregarDadosDoControle();
        }

        internal bool ValidarSelecaoDeFontesDeDados()
        {
            if (Fontes.Any(fonte => fonte.Selecionado))
            {
                return true;
            }
            CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_fonte_de_dados"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
            return false;
        }

        internal async Task<List<ItemFotoFace>> GetFacesDasFontesDeDados()
        {
            var itens = new List<ItemFotoFace>();
            foreach (var fonte in Fontes.Where(fonte => fonte.Selecionado))
            {
                switch (fonte.Tipo)
                {
                    case Caseboard.Entities.FonteDeDadosFaces.BancoDeDados:
                        itens.AddRange(await ucFonteBaseDeInteligencia.GetFaces());
                        break;
                    case Caseboard.Entities.FonteDeDadosFaces.Pasta:
                        itens.AddRange(ucFontePastas.GetFaces());
                        break;
                    case Caseboard.Entities.FonteDeDadosFaces.Video:
                        itens.AddRange(ucFonteVideos.GetFaces());
                        break;
                }
            }
            return itens;
        }

        internal void LimparControles()
        {
            ucFontePastas.LimparControles();
            ucFonteVideos.LimparControles();
        }

        private void lstFontes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tipo = (lstFontes.SelectedItem as FonteDeDadosFaces)?.Tipo;
            ucFonteBaseDeInteligencia.Visibility = tipo == Caseboard.Entities.FonteDeDadosFaces.BancoDeDados ? Visibility.Visible : Visibility.Collapsed;
            ucFontePastas.Visibility = tipo == Caseboard.Entities.FonteDeDadosFaces.Pasta ? Visibility.Visible : Visibility.Collapsed;
            ucFonteVideos.Visibility = tipo == Caseboard.Entities.FonteDeDadosFaces.Video ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
