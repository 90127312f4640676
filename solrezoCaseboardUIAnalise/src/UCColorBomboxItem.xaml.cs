/*
 * Provides a color picker whose combo holds one CorVisual per color name from ImagemHelper, with
 * Black selected at start. If a looked-up name is absent, FirstOrDefault yields null and the
 * selection is cleared.
 */
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCColorBomboxItem : UserControl
    {
        public UCColorBomboxItem()
        {
            InitializeComponent();

            cbCores.ItemsSource = CarregarCores();
            cbCores.SelectedItem = (cbCores.ItemsSource as ObservableCollection<CorVisual>).Where(cor => cor.NomeCor == "Black").FirstOrDefault();
        }


        public ObservableCollection<CorVisual> CarregarCores()
        {
            var ling = ImagemHelper.GetListaDeCores();

            ObservableCollection<CorVisual> lista = new ObservableCollection<CorVisual>();
            
            foreach (var nomeCor in ling)
            {
                lista.Add(new CorVisual(nomeCor, ImagemHelper.GetCorPeloNome(nomeCor)));
            }

            return lista;
        }

        /// <summary>
        /// Same lookup as the constructor, so a list without Transparent leaves nothing selected.
        /// </summary>
        public void SelecionarTransparente()
        {
            cbCores.SelectedItem = (cbCores.ItemsSource as ObservableCollection<CorVisual>).Where(cor => cor.NomeCor == "Transparent").FirstOrDefault();
        }

    }

    public class CorVisual
    {

        /// <summary>
        /// The brush is frozen when possible, so it can no longer change; a brush later assigned
        /// through the Cor setter is not frozen.
        /// </summary>
        public CorVisual(string nomeCor, Brush cor)
        {
            NomeCor = nomeCor;
            this.Cor = cor;
            if (Cor.CanFreeze)
                Cor.Freeze();
        }

        public string NomeCor { get; set; }
        public Brush Cor { get; set; }

    }
}
