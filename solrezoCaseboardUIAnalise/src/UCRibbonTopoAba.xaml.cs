/*
 * Drives one tab in a ribbon's top strip. Hovering an unselected tab darkens it with a shade
 * derived from the window brush. A click deselects every sibling tab in the parent WrapPanel,
 * highlights the clicked tab, then shows only the ribbon page whose StackPanel Tag equals the
 * tab's text. Whether a tab is selected is read from its background brush, which the hover
 * handlers compare by reference.
 */
using _solrezo.UTILS;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCRibbonTopoAba : UserControl
    {
        #region ATTRIBUTES
        public string TextoAba
        {
            get
            {
                return lbAba.Content.ToString();
            }
            set
            {
                lbAba.Content = value;
            }
        }
        public Brush CorJanela
        {
            get
            {
                return _corJanela;
            }
            set
            {
                _corJanela = value;
                // The hover shade is recomputed on every set, so it follows the latest window
                // brush; until CorJanela is set it stays null.
                _corJanelaEscura = ImagemHelper.EscurecerCor(_corJanela);
                spAba.Background = _corJanela;
            }
        }
        public bool Selecionada { get; set; }
        private Brush _corJanela { get; set; }
        private Brush _corJanelaEscura { get; set; }
        public string CorTexto { get; set; } = "";
        #endregion

        #region CONSTRUCTORS
        public UCRibbonTopoAba()
        {
            InitializeComponent();
        }
        #endregion

        #region MOUSE HANDLERS
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only a transparent background means unselected; a selected tab carries the #f3f3f3
            // brush, so hovering leaves it unchanged.
            if (spAba.Background == Brushes.Transparent)
            {
                spAba.Background = _corJanelaEscura;
            }
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores transparency only while the hover shade is still shown, so a tab selected
            // during the hover keeps its selection brush.
            if (spAba.Background == _corJanelaEscura)
            {
                spAba.Background = Brushes.Transparent;
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SelecionarAba((UCRibbonTopoAba)sender);
        }
        #endregion

        #region METHODS
        public void SelecionarAba(UCRibbonTopoAba abaSelecionar)
        {
            // The tab must sit directly in a WrapPanel; the loop clears every tab there, including
            // the one about to be selected.
            var wpAbas = (WrapPanel)Parent;
            foreach (var child in wpAbas.Children)
            {
                if (child is UCRibbonTopoAba aba)
                {
                    TirarSelecaoAba(aba);
                }
            }
            SelecionarTopoAba(abaSelecionar);

            // Climbs WrapPanel, Grid, StackPanel to the owning UCRibbonAreaAbas, so the tabs must
            // be nested exactly this way.
            var ribbonAbas = (UCRibbonAreaAbas)((StackPanel)((Grid)wpAbas.Parent).Parent).Parent;
            var scrollViewer = ribbonAbas.gridRibbon.Children.OfType<ScrollViewer>();
            foreach (var scrRib in scrollViewer)
            {
                var textoAba = abaSelecionar.lbAba.Content.ToString();
                var stPnl = scrRib.Content as StackPanel;
                // Matching is by exact text: a tab reading "Inicio" shows the page whose
                // StackPanel Tag is "Inicio" and collapses every other page.
                if (textoAba == stPnl.Tag.ToString())
                {
                    scrRib.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    scrRib.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        public void SelecionarTopoAba(UCRibbonTopoAba aba)
        {
            aba.Selecionada = true;
            aba.spAba.Background = ImagemHelper.GetBrushFromHex("#f3f3f3");
            // With no CorTexto, the selected label takes this control's window brush rather than
            // the passed tab's.
            if (string.IsNullOrEmpty(aba.CorTexto))
            {
                aba.lbAba.Foreground = _corJanela;
            }
            else
            {
                aba.lbAba.Foreground = ImagemHelper.GetBrushFromHex(aba.CorTexto);
            }
        }

        public void TirarSelecaoAba(UCRibbonTopoAba aba)
        {
            aba.Selecionada = false;
            aba.spAba.Background = Brushes.Transparent;
            if (string.IsNullOrEmpty(aba.CorTexto))
            {
                aba.lbAba.Foreground = ImagemHelper.GetBrushFromHex("#f3f3f3");
            }
            else
            {
                aba.lbAba.Foreground = ImagemHelper.GetBrushFromHex(aba.CorTexto);
            }

        }
        #endregion
    }
}
