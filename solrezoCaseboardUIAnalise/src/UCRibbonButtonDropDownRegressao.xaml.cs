/*
 * A ribbon button user control built in the same self-bound way as the sort button, with two combo
 * boxes added. cbOrdem offers the integers 2 to 6 and starts on 2. cbTipo is refilled with a blank
 * entry plus one entry per regression kind each time ddwConfiguracoes raises Loaded. Each entry's
 * label comes from Lang.Label applied to the enum name, and its Tag carries the
 * GraficoTipoRegressao value, so callers should read the choice from the selected item's Tag.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCRibbonButtonDropDownRegressao.xaml
    /// </summary>
    public partial class UCRibbonButtonDropDownRegressao : UserControl
    {

        public ImageSource ImagemIcone { get; set; }
        public string TextoBotao { get; set; }
        public string NomeGrupoButton { get; set; }
        public bool Icone { get; set; } = true;

        public List<string> objetosSelecioandos { get; set; } = new List<string>();

        ICommand btnClickEspecifico;

        /// <summary>
        /// These are the only values cbOrdem offers, and index 0 selects 2.
        /// </summary>
        private int[] listaValores { get; set; } = new int[5] { 2, 3, 4, 5, 6 };

        public UCRibbonButtonDropDownRegressao(string nomeGrupoButton, string nomeIcone, string textoBotao)
        {
            InitializeComponent();
            DataContext = this;
            NomeGrupoButton = nomeGrupoButton;
            ImagemIcone = Application.Current.Resources[nomeIcone] as System.Windows.Media.ImageSource;
            TextoBotao = textoBotao;

            cbOrdem.ItemsSource = listaValores;
            cbOrdem.SelectedIndex = 0;
        }

        private void ddwConfiguracoes_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so clearing first stops the six entries from piling
            // up.
            cbTipo.Items.Clear();
            // The blank entry is selected by default, so the selected item's Tag is Nenhuma until
            // the user picks another kind.
            cbTipo.Items.Add(new ComboBoxItem { Content = "", Tag = GraficoTipoRegressao.Nenhuma, IsSelected = true });
            cbTipo.Items.Add(new ComboBoxItem { Content = Lang.Label(GraficoTipoRegressao.Linear.ToString()), Tag = GraficoTipoRegressao.Linear });
            cbTipo.Items.Add(new ComboBoxItem { Content = Lang.Label(GraficoTipoRegressao.Logaritmica.ToString()), Tag = GraficoTipoRegressao.Logaritmica });
            cbTipo.Items.Add(new ComboBoxItem { Content = Lang.Label(GraficoTipoRegressao.Potencia.ToString()), Tag = GraficoTipoRegressao.Potencia });
            cbTipo.Items.Add(new ComboBoxItem { Content = Lang.Label(GraficoTipoRegressao.Polinomial.ToString()), Tag = GraficoTipoRegressao.Polinomial });
            cbTipo.Items.Add(new ComboBoxItem { Content = Lang.Label(GraficoTipoRegressao.Exponencial.ToString()), Tag = GraficoTipoRegressao.Exponencial });

            // Every time Loaded fires, the order goes back to 2 and any earlier choice is
            // discarded.
            cbOrdem.SelectedIndex = 0;

        }
    }
}
