/*
 * A dialog that edits a text watermark drawn on a chart canvas that the caller owns, and keeps a
 * settings object in step with the preview. The constructor takes the canvas and the shared
 * settings. Loading fills the option lists and pushes the saved settings into the controls. After
 * that, every control handler writes its value into ConfigMarcaDagua and applies it straight to
 * the MarcaDagua TextBlock. Edits to the text rebuild that TextBlock on the canvas, and any change
 * to text, position or margin runs SetPosicao to place it again.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Grafico_MarcaDaguaTexto.xaml
    /// </summary>
    public partial class Grafico_MarcaDaguaTexto : Syncfusion.Windows.Shared.ChromelessWindow
    {

        /// <summary>
        /// Replaced in the constructor by the caller's canvas, so the preview is drawn on the live
        /// chart.
        /// </summary>
        public Canvas CanvasGraficos { get; set; } = new Canvas();
        /// <summary>
        /// Until the text handler or Loaded replaces it, this is a TextBlock that is not on any
        /// canvas, so style changes made before then affect nothing visible.
        /// </summary>
        public TextBlock MarcaDagua { get; set; } = new TextBlock();

        /// <summary>
        /// When the caller's settings have a watermark, this holds that same object, so every edit
        /// here goes straight into the caller's configuration.
        /// </summary>
        public MarcaDaguaCanvas ConfigMarcaDagua { get; set; } = new MarcaDaguaCanvas();

        /// <summary>
        /// Sizes offered in the size combo; a saved size outside this list leaves the combo with no
        /// selection.
        /// </summary>
        public int[] TamanhosFonte = 
            new int[] { 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 36, 48, 72, 100, 110, 120, 130, 140, 150};
        public Grafico_MarcaDaguaTexto(Canvas cnv, GraficoConfiguracoesGerais configGerais)
        {
            InitializeComponent();
            CanvasGraficos = cnv;
            // Without saved settings, the fresh MarcaDaguaCanvas default is kept.
            if (configGerais.MarcaDagua != null) ConfigMarcaDagua = configGerais.MarcaDagua;

            // The position combos must hold their items before the saved position can be matched
            // against their Tags.
            CarregarPosicaoHorizontal();
            CarregarPosicaoVertical();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each loader clears its combo first, so running it again here after the constructor
            // leaves exactly three items.
            CarregarPosicaoHorizontal();
            CarregarPosicaoVertical();

            if (CanvasGraficos.Children.OfType<TextBlock>().Any(x => x.Name == "tbMarcaDagua"))
            {
                MarcaDagua = CanvasGraficos.Children.OfType<TextBlock>().FirstOrDefault(x => x.Name == "tbMarcaDagua");
            }
            // Sizes and fonts are filled before the saved settings are selected in them.
            cbMarcaDaguaTamanhoFonte.ItemsSource = TamanhosFonte;
            PreencherFontes();
            // Setting control values can raise the same handlers a user would. The text is set
            // first, so the TextBlock that later handlers style already exists.
            CarregaConfiguracoesExistentesNosControles(ConfigMarcaDagua);
        }


        private void tbMarcaDaguaTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any earlier watermark with this name is removed, image or text, so the canvas holds
            // at most one.
            if (CanvasGraficos.Children.OfType<Image>().Any(x => x.Name == "canvasMarcaDAgua"))
            {
                CanvasGraficos.Children.Remove(CanvasGraficos.Children.OfType<Image>().First(x => x.Name == "canvasMarcaDAgua"));
            }

            if (CanvasGraficos.Children.OfType<TextBlock>().Any(x => x.Name == "canvasMarcaDAgua"))
            {
                CanvasGraficos.Children.Remove(CanvasGraficos.Children.OfType<TextBlock>().First(x => x.Name == "canvasMarcaDAgua"));
            }

            ConfigMarcaDagua.Texto = ((TextBox)sender).Text;
            // A blank Image replaces any image watermark in the settings, since text and image are
            // kept apart.
            ConfigMarcaDagua.Imagem = new Image();
            // The TextBlock is rebuilt from every current setting, so style chosen before the text
            // is kept.
            MarcaDagua = new TextBlock
            {
                Name = "canvasMarcaDAgua",
                Text = ConfigMarcaDagua.Texto,
                TextAlignment = TextAlignment.Center,
                Opacity = ConfigMarcaDagua.Opacidade / 100d,
                FontFamily = ConfigMarcaDagua.TextoFonte,
                FontStyle = ConfigMarcaDagua.TextoItalico ? FontStyles.Italic : FontStyles.Normal,
                FontWeight = ConfigMarcaDagua.TextoNegrito ? FontWeights.Bold : FontWeights.Normal,
                FontSize = ConfigMarcaDagua.TextoTamanhoFonte,
                Foreground = ConfigMarcaDagua.TextoCor
                
            };
            MarcaDagua.HorizontalAlignment = HorizontalAlignment.Center;
            MarcaDagua.VerticalAlignment = VerticalAlignment.Center;
            CanvasGraficos.Children.Add(MarcaDagua);
            // Placement needs the new block's measured size, so it runs after the block is added.
            SetPosicao();
        }


        private void cbMarcaDaguaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The font name shown as the item's Content is turned back into a FontFamily.
            ConfigMarcaDagua.TextoFonte = new FontFamily(((ComboBoxItem)cbMarcaDaguaFonte.SelectedItem).Content.ToString());
            MarcaDagua.FontFamily = ConfigMarcaDagua.TextoFonte;
        }


        private void cbMarcaDaguaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items come from the int array, so the boxed selection converts straight back to the
            // size.
            ConfigMarcaDagua.TextoTamanhoFonte = Convert.ToInt32(cbMarcaDaguaTamanhoFonte.SelectedItem);
            MarcaDagua.FontSize = ConfigMarcaDagua.TextoTamanhoFonte;
        }


        private void btnMarcaDaguaNegrito_Click(object sender, RoutedEventArgs e)
        {
            // Toggles by comparing with the shared Brushes.Transparent instance. A transparent
            // button means bold was off, so it turns on and the button is shaded LightGray.
            ConfigMarcaDagua.TextoNegrito = ((Button)sender).Background == Brushes.Transparent ? true : false;
            ((Button)sender).Background = ConfigMarcaDagua.TextoNegrito ? Brushes.LightGray : Brushes.Transparent;
            MarcaDagua.FontWeight = ConfigMarcaDagua.TextoNegrito ? FontWeights.Bold : FontWeights.Normal;
        }


        private void btnMarcaDaguaItalico_Click(object sender, RoutedEventArgs e)
        {
            // The same toggle as bold: a transparent background means italic is off and is now
            // switched on.
            ConfigMarcaDagua.TextoItalico = ((Button)sender).Background == Brushes.Transparent ? true : false;
            ((Button)sender).Background = ConfigMarcaDagua.TextoItalico ? Brushes.LightGray : Brushes.Transparent;
            MarcaDagua.FontStyle = ConfigMarcaDagua.TextoItalico ? FontStyles.Italic : FontStyles.Normal;
        }


        private void cppCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            // The palette's brush is stored and used as the text foreground.
            ConfigMarcaDagua.TextoCor = ((ColorPickerPalette)sender).SelectedBrush;
            MarcaDagua.Foreground = ConfigMarcaDagua.TextoCor;
        }


        /// <summary>
        /// Matches any run of characters that are not ASCII digits.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+"); //regex that matches disallowed text
        private void tbMarcaDaguaOpacidade_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels typed input with any non-digit, so "-" or "." never reaches the box, for
            // example.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void tbMarcaDaguaOpacidade_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box counts as 0. Text that does not parse, such as a number too large for
            // int, keeps the previous value.
            if (string.IsNullOrEmpty(((TextBox)sender).Text)) ConfigMarcaDagua.Opacidade = 0;
            else if (int.TryParse(((TextBox)sender).Text, out int valor)) ConfigMarcaDagua.Opacidade = valor;
            
            // Clamped to 0–100, so typing "150" stores 100 and gives Opacity 1.0.
            if(ConfigMarcaDagua.Opacidade > 100) ConfigMarcaDagua.Opacidade = 100;
            if (ConfigMarcaDagua.Opacidade < 0) ConfigMarcaDagua.Opacidade = 0;
            ((TextBox)sender).Text = ConfigMarcaDagua.Opacidade.ToString();
            MarcaDagua.Opacity = ConfigMarcaDagua.Opacidade / 100d;
        }

        private void btnMarcaDaguaOpacidadeMenos_Click(object sender, RoutedEventArgs e)
        {
            // A failed parse leaves atual at 0, so the step then clamps to 0.
            int.TryParse(tbMarcaDaguaOpacidade.Text, out int atual);
            ConfigMarcaDagua.Opacidade = atual;
            // Steps by 5, for example 42 becomes 37 and Opacity becomes 0.37.
            ConfigMarcaDagua.Opacidade -= 5;
            if (ConfigMarcaDagua.Opacidade < 0) ConfigMarcaDagua.Opacidade = 0;
            tbMarcaDaguaOpacidade.Text = ConfigMarcaDagua.Opacidade.ToString();
            MarcaDagua.Opacity = ConfigMarcaDagua.Opacidade / 100d;
        }

        private void btnMarcaDaguaOpacidadeMais_Click(object sender, RoutedEventArgs e)
        {
            int.TryParse(tbMarcaDaguaOpacidade.Text, out int atual);
            ConfigMarcaDagua.Opacidade = atual;
            // For example 98 becomes 103, is clamped to 100, and Opacity becomes 1.0.
            ConfigMarcaDagua.Opacidade += 5;
            if (ConfigMarcaDagua.Opacidade > 100) ConfigMarcaDagua.Opacidade = 100;
            tbMarcaDaguaOpacidade.Text = ConfigMarcaDagua.Opacidade.ToString();
            MarcaDagua.Opacity = ConfigMarcaDagua.Opacidade / 100d;
        }

        private void cbMarcaDaguaPosicaoHorizontal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each item's Tag holds the enum value, so the selection maps straight back to a
            // position.
            ConfigMarcaDagua.PosicaoHorizontal =
                (GraficoPosicaoMarcaDaguaHorizontal)
                (((ComboBoxItem)cbMarcaDaguaPosicaoHorizontal.SelectedItem).Tag);
            SetPosicao();
        }

        private void cbMarcaDaguaPosicaoVertical_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConfigMarcaDagua.PosicaoVertical =
                (GraficoPosicaoMarcaDaguaVertical)
                (((ComboBoxItem)cbMarcaDaguaPosicaoVertical.SelectedItem).Tag);
            SetPosicao();
        }

        private void btnMarcaDaguaMargemSuperiorMenos_Click(object sender, RoutedEventArgs e)
        {
            // Margins move in steps of 2 with no bounds, so they can go negative. SetPosicao
            // applies them as Margin on top of the anchor.
            ConfigMarcaDagua.MargemSuperior -= 2;
            SetPosicao();
        }

        private void btnMarcaDaguaMargemSuperiorMais_Click(object sender, RoutedEventArgs e)
        {
            ConfigMarcaDagua.MargemSuperior += 2;
            SetPosicao();
        }

        private void btnMarcaDaguaMargemLateralMenos_Click(object sender, RoutedEventArgs e)
        {
            ConfigMarcaDagua.MargemLateral -= 2;
            SetPosicao();
        }

        private void btnMarcaDaguaMargemLateralMais_Click(object sender, RoutedEventArgs e)
        {
            ConfigMarcaDagua.MargemLateral += 2;
            SetPosicao();
        }
        private void CarregarPosicaoVertical()
        {
            // Items carry localized labels and the enum in Tag, which the load step and the
            // selection handler both rely on.
            cbMarcaDaguaPosicaoVertical.Items.Clear();
            ComboBoxItem top = new ComboBoxItem();
            top.Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Acima.ToString());
            top.Tag = GraficoPosicaoMarcaDaguaVertical.Acima;
            cbMarcaDaguaPosicaoVertical.Items.Add(top);

            ComboBoxItem middle = new ComboBoxItem();
            middle.Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Centro.ToString());
            middle.Tag = GraficoPosicaoMarcaDaguaVertical.Centro;
            cbMarcaDaguaPosicaoVertical.Items.Add(middle);

            ComboBoxItem bottom = new ComboBoxItem();
            bottom.Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Abaixo.ToString());
            bottom.Tag = GraficoPosicaoMarcaDaguaVertical.Abaixo;
            cbMarcaDaguaPosicaoVertical.Items.Add(bottom);
        }

        private void CarregarPosicaoHorizontal()
        {
            cbMarcaDaguaPosicaoHorizontal.Items.Clear();
            ComboBoxItem left = new ComboBoxItem();
            left.Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Esquerda.ToString());
            left.Tag = GraficoPosicaoMarcaDaguaHorizontal.Esquerda;
            cbMarcaDaguaPosicaoHorizontal.Items.Add(left);

            ComboBoxItem center = new ComboBoxItem();
            center.Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Centro.ToString());
            center.Tag = GraficoPosicaoMarcaDaguaHorizontal.Centro;
            cbMarcaDaguaPosicaoHorizontal.Items.Add(center);

            ComboBoxItem right = new ComboBoxItem();
            right.Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Direita.ToString());
            right.Tag = GraficoPosicaoMarcaDaguaHorizontal.Direita;
            cbMarcaDaguaPosicaoHorizontal.Items.Add(right);
        }
        private void CarregaConfiguracoesExistentesNosControles(MarcaDaguaCanvas config)
        {
            tbMarcaDaguaTexto.Text = config.Texto;
            // Compares the font name text. If no installed font matches the saved one, nothing is
            // selected.
            cbMarcaDaguaFonte.SelectedItem = cbMarcaDaguaFonte.Items.OfType<ComboBoxItem>()
                .FirstOrDefault(x => x.Content.ToString() == config.TextoFonte.ToString());
            cbMarcaDaguaTamanhoFonte.SelectedItem = config.TextoTamanhoFonte;
            btnMarcaDaguaNegrito.Background = config.TextoNegrito ? Brushes.LightGray : Brushes.Transparent;
            btnMarcaDaguaItalico.Background = config.TextoItalico ? Brushes.LightGray : Brushes.Transparent;
            cppCorFonte.SelectedBrush = config.TextoCor;
            tbMarcaDaguaOpacidade.Text = config.Opacidade.ToString();
            // Tag holds a boxed enum, so Equals compares by value where == on object would compare
            // references.
            cbMarcaDaguaPosicaoHorizontal.SelectedItem = cbMarcaDaguaPosicaoHorizontal.Items.OfType<ComboBoxItem>()
                .FirstOrDefault(x => config.PosicaoHorizontal.Equals(x.Tag));
            cbMarcaDaguaPosicaoVertical.SelectedItem = cbMarcaDaguaPosicaoVertical.Items.OfType<ComboBoxItem>()
                .FirstOrDefault(x => config.PosicaoVertical.Equals(x.Tag));
        }

        private void SetPosicao()
        {
            // Forces a layout pass so ActualWidth and ActualHeight reflect the current text and
            // font before they are used.
            MarcaDagua.UpdateLayout();
            MarcaDagua.InvalidateMeasure();

            switch (ConfigMarcaDagua.PosicaoHorizontal) {
                case GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                    Canvas.SetLeft(MarcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Centro:
                    // Centers using both widths, for example a canvas 400 wide and text 120 wide
                    // gives Left 140.
                    Canvas.SetLeft(MarcaDagua, CanvasGraficos.ActualWidth/2 - MarcaDagua.ActualWidth/2);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Direita:
                    // Leaves 30 units at the right edge, for example 400 − 30 − 120 = 250.
                    Canvas.SetLeft(MarcaDagua, CanvasGraficos.ActualWidth - 30 - MarcaDagua.ActualWidth);
                    break;
            }

            switch (ConfigMarcaDagua.PosicaoVertical)
            {
                case GraficoPosicaoMarcaDaguaVertical.Acima:
                    Canvas.SetTop(MarcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Centro:
                    // With a canvas 300 high and text 40 high, Top is 130.
                    Canvas.SetTop(MarcaDagua, CanvasGraficos.ActualHeight/2 - MarcaDagua.ActualHeight/2);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Abaixo:
                    // For example 300 − 40 − 4 = 256.
                    Canvas.SetTop(MarcaDagua, CanvasGraficos.ActualHeight - MarcaDagua.ActualHeight - 4);
                    break;
            }

            // Only the left and top margins come from the settings; they shift the block away from
            // the anchor set above.
            MarcaDagua.Margin = new Thickness(ConfigMarcaDagua.MargemLateral, ConfigMarcaDagua.MargemSuperior,
                MarcaDagua.Margin.Right, MarcaDagua.Margin.Bottom);
            // A ZIndex of −1 draws the watermark behind canvas children left at the default of 0.
            Canvas.SetZIndex(MarcaDagua, -1);
        }
        private static bool IsTextAllowed(string text)
        {
            // True only when no non-digit is present, so an empty string is allowed.
            return !_regex.IsMatch(text);
        }

        private void PreencherFontes()
        {
            cbMarcaDaguaFonte.Items.Clear();
            // Lists every font family known to System.Drawing, and each item is shown in its own
            // font at size 14.
            foreach (System.Drawing.FontFamily font in System.Drawing.FontFamily.Families)
            {
                cbMarcaDaguaFonte.Items.Add(new ComboBoxItem
                {
                    Content = font.Name,
                    FontFamily = new System.Windows.Media.FontFamily(font.Name),
                    FontSize = 14
                });
            }
            // Roboto is added after the installed fonts. The selected font comes from the saved
            // settings, whose default is Roboto.
            cbMarcaDaguaFonte.Items.Add(new ComboBoxItem
            {
                Content = "Roboto",
                FontFamily = new System.Windows.Media.FontFamily("Roboto"),
                FontSize = 14
            });
        }
    }
}
